using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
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
        // The host calls AGE_SPLASH on its UI thread, so the close comes back to that thread.
        // Mono's WinForms context posts to the first thread that used it instead, so this loop
        // stands in for the UI thread's context, and showing the form must not replace it.
        var old = SynchronizationContext.Current;
        var loop = new LoopContext();
        SynchronizationContext.SetSynchronizationContext(loop);
        WindowsFormsSynchronizationContext.AutoInstall = false;
        try
        {
            AGENGINE.AGE_SPLASH();
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is SPLASH && f.Visible);
            var clock = Stopwatch.StartNew();
            while (Application.OpenForms.OfType<SPLASH>().Any() && clock.Elapsed.TotalSeconds < 30)
            {
                while (loop.Posted.TryDequeue(out var post)) post.Item1(post.Item2);
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.Empty(Application.OpenForms.OfType<SPLASH>());
            Assert.InRange(clock.Elapsed.TotalSeconds, 2.5, 30); // a loaded machine may be late
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(old);
            WindowsFormsSynchronizationContext.AutoInstall = true;
        }
    }

    class LoopContext : SynchronizationContext
    {
        public readonly ConcurrentQueue<(SendOrPostCallback, object)> Posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) => Posted.Enqueue((d, state));
    }
}
