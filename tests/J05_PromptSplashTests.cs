using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using AGE;
using AGENGINE_DISTRIBUTION;
using Xunit;

public class J05_PromptSplashTests
{
    static Control Find(Form f, string name) => Support.Controls(f).First(c => c.Name == name);

    // Answers the ENTRADA dialog: optionally types a value, then presses BUTTON.
    static void AnswerPrompt(decimal? type, string button) => Support.Answer(f =>
    {
        if (!(f is ENTRADA)) return false;
        var nr = (NumericUpDown)Find(f, "nrValor");
        if (type.HasValue) nr.Value = type.Value;
        ((Button)Find(f, button)).PerformClick();
        return true;
    });

    [Fact]
    public void PromptReturnsTheTypedNumber()
    {
        AnswerPrompt(7, "btnOK");
        Assert.Equal("7", AGENGINE.AGE_PROMPT("N", "Title", "Number?", 0, 0, 10, 5, false));
    }

    [Fact]
    public void PromptClampsTheStartValueAndCancelGivesEmpty()
    {
        AnswerPrompt(null, "btnOK");
        Assert.Equal("10", AGENGINE.AGE_PROMPT("N", "Title", "Number?", 0, 0, 10, 15, false));
        AnswerPrompt(null, "btnOK");
        Assert.Equal("2", AGENGINE.AGE_PROMPT("N", "Title", "Number?", 0, 2, 10, -3, false));
        AnswerPrompt(7, "btnCancelar");
        Assert.Equal("", AGENGINE.AGE_PROMPT("N", "Title", "Number?", 0, 0, 10, 5, false));
    }

    [Fact]
    public void SplashShowsAndClosesItself()
    {
        AGENGINE.AGE_SPLASH();
        Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is SPLASH && f.Visible);
        var clock = Stopwatch.StartNew();
        while (Application.OpenForms.OfType<SPLASH>().Any() && clock.Elapsed.TotalSeconds < 30)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        Assert.Empty(Application.OpenForms.OfType<SPLASH>());
        Assert.InRange(clock.Elapsed.TotalSeconds, 2.5, 30); // a loaded machine may be late
    }
}
