/*
 * Fills a statistics report with AE_STATISTICS, checking both the RichTextBox and the
 * LTABELA_STATS table, and saves the report as RTF. It also saves and loads the statistics,
 * smoothing and line presets through their default files and file dialogs. The preset tests run
 * under both the invariant and pt-BR cultures.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AGE;
using static AGE.AGENGINE;
using NetTopologySuite.Geometries;
using Xunit;

public class J26_StatisticsTests
{
    /// <summary>
    /// Types the path into the next file dialog's editable combo box, then clicks the given button.
    /// </summary>
    static void FileDialog(string path, string button) => Support.Answer(f => Support.Controls(f).OfType<ComboBox>().FirstOrDefault(b => b.DropDownStyle == ComboBoxStyle.DropDown) is ComboBox c && (c.Text = path) != null && Support.Click(f, button));
    /// <summary>
    /// A 100 by 100 square field of 1 ha, with its left side at x0.
    /// </summary>
    static MultiPolygon Field(double x0) => new MultiPolygon(new[] { new Polygon(new LinearRing(Support.Rect(x0, 0, x0 + 100, 100).ToArray())) });
    /// <summary>
    /// n spinners holding v0, v0 + 1 and so on, with 4 decimals and a maximum of 1000.
    /// </summary>
    static NumericUpDown[] N(int n, decimal v0) => Enumerable.Range(0, n).Select(i => new NumericUpDown { Maximum = 1000, DecimalPlaces = 4, Value = v0 + i }).ToArray();

    [Fact]
    public void ReportShowsTheAverageAndSavesAsRtf()
    {
        var rtb = new RichTextBox();
        AE_STATISTICS(rtb, 10, 1800, 50, 12000, 0, 0, 0, 0, 0, 0, new List<MultiPolygon> { Field(0) }, new List<LineString>(),
            4, 12, 2, 4, 300000, 80, 0.5, 250, 200, 15);
        // 12000 divided by 50 gives the 240.00 m average.
        Assert.Contains("240.00 m", rtb.Text);
        var lines = LTABELA_STATS;
        // The average is read from the table cell that follows the key coming after the 12000.00 m
        // entry.
        Assert.Equal("240.00 m", lines[lines.IndexOf("@AGENGINE_014", lines.IndexOf("12000.00 m")) + 1]);
        // 1.0000 ha is the single 100 by 100 field.
        Assert.Subset(new HashSet<string>(lines), new HashSet<string> { "15.00%", "@AGENGINE_0181 h 6 min ", "@AGENGINE_019\t3 h 0 min ", "@AGENGINE_0204 h 6 min ", "13.33@AGENGINE_022", "1.0000 ha" });
        string rtf = Path.GetFullPath("j26.rtf");
        File.Delete(rtf);
        FileDialog(rtf, "Save");
        AE_SAVE_STATS(rtb);
        Assert.Matches(@"^{\\rtf(.|\n)*240\.00 m", File.ReadAllText(rtf));
    }

    [Fact]
    public void AreasRoadsTerracesSeedsAndEmptyCounts()
    {
        var terrace = new LineString(Support.Pts(0, 50, 100, 50).ToArray());
        // Two 1 ha fields, 6 apart, and one 100-long terrace. The zeros in the first inputs feed
        // the NaN check below.
        AE_STATISTICS(new RichTextBox(), 0, 0, 0, 0, 10, 200000, 0, 0, 1, 100, new List<MultiPolygon> { Field(0), Field(106) },
            new List<LineString> { terrace }, 5, 12, 2, 4, 300000, 80, 0.5, 250, 200, 15);
        var l = LTABELA_STATS;
        // The two fields give 2.0000 ha.
        Assert.Equal(new[] { "2.0000 ha", "0.0589 ha", "0.0400 ha" }, l.Where(s => s.EndsWith(" ha")));
        // Takes every other entry of the last seven table entries.
        Assert.Equal(new[] { "3750000", "750.00 kg", "4", "1 h 0 min" }, l.Skip(l.Count - 7).Where((s, i) => i % 2 == 0));
        Assert.Contains("NaN m", l);
    }

    [Theory, InlineData(""), InlineData("pt-BR")]
    public void StatisticsAndSmoothingPresetsSaveAndLoad(string culture) => Under(culture, () =>
    {
        var a = N(11, 1.5m);
        var b = N(11, 0);
        string sts = Path.GetFullPath("j26.STS"), smo = Path.GetFullPath("j26.SMO");
        File.Delete(sts); File.Delete(smo);
        Support.Press("OK");
        AE_DEFAULT_STATISTICS(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10]);
        // Eleven values from 1.5 upward, written with two decimals and separated by semicolons.
        Assert.Equal("1.50;2.50;3.50;4.50;5.50;6.50;7.50;8.50;9.50;10.50;11.50", File.ReadAllText(@"c:\teltano\agengine\config\sts\DEFAULT.STS").Trim());
        FileDialog(sts, "Save");
        AE_SAVE_STATISTICS(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10]);
        FileDialog(sts, "Open");
        AE_LOAD_STATISTICS(b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], b[8], b[9], b[10]);
        // b starts at zero and must end up with a's values after loading the saved file.
        Assert.Equal(a.Select(n => n.Value), b.Select(n => n.Value));

        var chk = new CheckBox { Checked = true };
        var chk2 = new CheckBox();
        Support.Press("OK");
        AE_DEFAULT_SMOOTHING(a[0], a[1], a[2], a[3], a[4], chk);
        // Five values, followed by the checked checkbox written as 1.
        Assert.Equal("1.50;2.50;3.50;4.50;5.50;1", File.ReadAllText(@"c:\teltano\agengine\config\smo\DEFAULT.SMO").Trim());
        FileDialog(smo, "Save");
        AE_SAVE_SMOOTHING(a[5], a[6], a[7], a[8], a[9], chk);
        FileDialog(smo, "Open");
        AE_LOAD_SMOOTHING(b[0], b[1], b[2], b[3], b[4], chk2);
        // a[5] to a[9] are saved and loaded into b[0] to b[4], so the values carry over by
        // position, not by which spinner wrote them.
        Assert.Equal(a.Skip(5).Take(5).Select(n => n.Value), b.Take(5).Select(n => n.Value));
        Assert.True(chk2.Checked);
    });

    [Theory, InlineData(""), InlineData("pt-BR")]
    public void LinePresetsSaveLoadAndEnableTheirFields(string culture) => Under(culture, () =>
    {
        var r = Enumerable.Range(0, 6).Select(i => new RadioButton { Checked = i == 1 || i == 5 }).ToArray();
        var n = N(6, 2.5m);
        var c = Enumerable.Range(0, 3).Select(i => new CheckBox { Checked = true }).ToArray();
        string file = Path.GetFullPath("j26.LIN");
        File.Delete(file);
        Support.Press("OK");
        AE_DEFAULT_LINES(r[0], r[1], r[2], n[0], n[1], n[2], n[3], n[4], c[0], c[1], n[5], c[2], r[3], r[4], r[5]);
        // The three leading radios give 0;1;0. Spinners give 2.5 to 7.5, some with four decimals
        // and some with two, and the checkboxes give 1. The final 2 is the index of the checked
        // radio among r[3] to r[5].
        Assert.Equal("0;1;0;2.5000;3.50;4.5000;5.50;6.50;1;1;1;7.50;2", File.ReadAllText(@"c:\teltano\agengine\config\lin\DEFAULT.LIN").Trim());
        FileDialog(file, "Save");
        AE_SAVE_LINES(r[0], r[1], r[2], n[0], n[1], n[2], n[3], n[4], c[0], c[1], n[5], c[2], r[3], r[4], r[5]);

        var r2 = Enumerable.Range(0, 6).Select(i => new RadioButton()).ToArray();
        var n2 = N(6, 0);
        var c2 = Enumerable.Range(0, 3).Select(i => new CheckBox()).ToArray();
        void Load() { FileDialog(file, "Open"); AE_LOAD_LINES(r2[0], r2[1], r2[2], n2[0], n2[1], n2[2], n2[3], n2[4], c2[0], c2[1], n2[5], c2[2], r2[3], r2[4], r2[5]); }
        // Both are disabled beforehand, so the load must enable them.
        n2[4].Enabled = n2[5].Enabled = false;
        Load();
        Assert.Equal(r.Select(x => x.Checked), r2.Select(x => x.Checked));
        Assert.Equal(n.Select(x => x.Value), n2.Select(x => x.Value));
        Assert.True(c2.All(x => x.Checked) && n2[4].Enabled && n2[5].Enabled);

        File.WriteAllText(file, "1;0;0;1;1;1;1;1;0\n");   // the older, shorter layout leaves the later fields as they are
        Load();
        // Only the first three radios come from the file. r2[5] keeps its value from the earlier
        // load.
        Assert.Equal(new[] { true, false, false, false, false, true }, r2.Select(x => x.Checked));
        // The ninth field unchecks c2[0], and n2[4] is disabled with it. c2[1], c2[2] and n2[5]
        // keep their earlier state.
        Assert.Equal(new[] { false, true, true, false, true }, new[] { c2[0].Checked, c2[1].Checked, c2[2].Checked, n2[4].Enabled, n2[5].Enabled });
    });

    // Presets written under a culture with decimal commas (pt-BR) load back the same.
    static void Under(string culture, System.Action run)
    {
        var old = Thread.CurrentThread.CurrentCulture;
        // An empty name gives the invariant culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
        try { run(); }
        finally { Thread.CurrentThread.CurrentCulture = old; }
    }
}
