/*
 * Drives the memorial dialog and the tools it feeds: each dialog test writes a rows file,
 * registers a handler that clicks a button once the form is open, and then reads _memorialRet and
 * the static MEMORIAL fields. Other tests turn directions into bearing and azimuth text, build the
 * vertex table of a ring in a chosen sense, and fill a document template. These tests share files
 * on disk and static state.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using AGE;
using static AGE.AGENGINE;
using NetTopologySuite.Geometries;
using Xunit;

public class J21_MemorialTests
{
    /// <summary>
    /// The dialog loads its rows from this file, and ShowMemorial rewrites it before each run.
    /// </summary>
    const string Mem = @"C:\Tecgraf\AgEngine\CONFIG\MEM\default.mem";

    /// <summary>
    /// Each test gets a new instance, so the projection code is set before every test.
    /// </summary>
    public J21_MemorialTests() => COORDINATES.AE_EPSG_CODE = "32723";

    // Opens the dialog on the grid restored from ROWS, lets SEE look at it, then presses BUTTON.
    static void ShowMemorial(string rows, string button, Action<Form> see = null)
    {
        // The first two lines give the origin, 1000 and 2000, ahead of the semicolon-separated
        // rows.
        File.WriteAllText(Mem, "1000.00\n2000.00\nAZM\n" + rows);
        // Clearing the result keeps an earlier test's result from passing these assertions.
        _memorialRet = null;
        // The handler is registered before ShowDialog, which blocks; it ignores other forms, lets
        // see read the open form, then clicks.
        Support.Answer(f => { if (!(f is MEMORIAL)) return false; see?.Invoke(f); return Support.Click(f, button); });
        new MEMORIAL().ShowDialog();
    }

    [Fact]
    public void DrawnRowsGiveTheVertices()
    {
        // Azimuth 90 for 100 moves east to (1100,2000), and azimuth 0 for 50 moves north to
        // (1100,2050).
        ShowMemorial("1;2;AZM;90;100;\n2;3;AZM;0;50;\n", "Desenhar");
        Assert.Equal(1, _memorialRet.RETURN);
        var pts = AGE_MEMORIAL_COORDS(_memorialRet.DADOS, _memorialRet.ORIGEM);
        Assert.Equal(new[] { 1000.0, 2000, 1100, 2000, 1100, 2050 }, pts.SelectMany(p => new[] { p.X, p.Y }).Select(v => Math.Round(v, 6)));
    }

    [Fact]
    public void AngleRulesMarkBadCellsAndSairSaves()
    {
        var colors = new Color[6, 5];
        // Colours are read inside see because the grid only exists while the dialog is open.
        ShowMemorial("1;2;RUM;30 no;100;\n2;3;RUM;10 30 0 se;50;\n3;4;AZM;120;10;\n4;5;AZM;10 30 0;10;\n5;6;RUM;95 NE;10;\nx;7;AZM;400;abc;\n", "Sair",
            f => { var g = Support.Controls(f).OfType<DataGridView>().First(); for (int r = 0; r < 6; r++) for (int c = 0; c < 5; c++) colors[r, c] = g.Rows[r].Cells[c].Style.BackColor; });
        Assert.Equal(0, _memorialRet.RETURN);
        var d = MEMORIAL.DADOS;
        // Six rows go in, but only four are kept; the saved values are padded to four decimals,
        // with the quadrant in upper case.
        Assert.Equal(4, d.Count);
        Assert.Equal(new[] { "1", "2", "RUM", "30.0000 NO", "100.0000", "120.0000", "100.00 m", "30.00° NO" }, d[0]);
        Assert.Equal(new[] { "10 30 0 SE", "280.5000", "10°30'0\" SE", "330.0000", "79.5000" }, new[] { d[1][3], d[1][5], d[1][7], d[2][5], d[3][5] });
        // Cells holding 95 NE, x, 400 and abc are coloured LightPink.
        Assert.Equal(new[] { Color.White, Color.LightGreen, Color.LightPink }, new[] { colors[0, 3], colors[4, 0], colors[4, 3] });
        Assert.Equal(new[] { Color.LightPink, Color.LightGreen, Color.LightPink, Color.LightPink }, new[] { colors[5, 0], colors[5, 1], colors[5, 3], colors[5, 4] });
        // Sair writes the normalised rows back to the file.
        Assert.Contains("1;2;RUM;30.0000 NO;100.0000;", File.ReadAllLines(Mem));
    }

    [Fact]
    public void ClicarAsksForAnOriginAndAGivenOriginWins()
    {
        decimal x = 0;
        // The preset origin shows in nrX as 5, and after Clicar >> the return is 2 and the origin
        // is reset to -999.
        MEMORIAL.ORIGEM[0] = 5; MEMORIAL.ORIGEM[1] = 6;
        ShowMemorial("", "Clicar >>", f => x = Support.Controls(f).OfType<NumericUpDown>().First(n => n.Name == "nrX").Value);
        Assert.Equal((2, 5m), (_memorialRet.RETURN, x));
        Assert.Equal(new[] { -999.0, -999 }, MEMORIAL.ORIGEM);
    }

    static (double, string, string) Bearing(double deg)
    {
        // The point is placed at a polar angle from the x axis, so a polar 60° reads as azimuth
        // 30°.
        var (d, q, a) = AGE_BEARING_AZIMUTH(new Coordinate(0, 0), PolarPoints(new Coordinate(0, 0), deg * Math.PI / 180, 100));
        return (Math.Round(d, 6), q, a);
    }

    [Fact]
    public void BearingInEachQuadrantAndDueEast()
    {
        // Polar 100 gives azimuth 350 (N 10 W), 200 gives 250 (S 70 W), 300 gives 150 (S 30 E),
        // and a due-east direction is written as E alone.
        Assert.Equal((60.0, "N 30d 0' 0\" E", "30d 0' 0\""), Bearing(60));
        Assert.Equal((100.0, "N 10d 0' 0\" W", "350d 0' 0\""), Bearing(100));
        Assert.Equal((200.0, "S 70d 0' 0\" W", "250d 0' 0\""), Bearing(200));
        Assert.Equal((300.0, "S 30d 0' 0\" E", "150d 0' 0\""), Bearing(300));
        Assert.Equal((0.0, "E", "90d 0' 0\""), Bearing(0));
    }

    /// <summary>
    /// A 100 m square in projected metres under the code set by the constructor.
    /// </summary>
    static System.Collections.Generic.List<Coordinate> Square() => Support.Pts(500000, 7800000, 500100, 7800000, 500100, 7800100, 500000, 7800100);

    [Fact]
    public void TableStartsAtTheNearestVertexInTheAskedSense()
    {
        var pt = new Coordinate(500090, 7800090);
        // The vertex nearest (500090,7800090) is (500100,7800100), which leads; "h" then runs
        // west, south, east, north, and "A" runs the other way.
        var (coords, table, points) = AGE_VERTICES_TABLE(Square(), pt, "h");
        Assert.Equal(new Coordinate(500100, 7800100), coords[0]);
        Assert.Equal(new[] { "1 - 2", "100.00", "180.00", "W", "270d 0' 0\"" }, table[0]);
        Assert.Equal(new[] { "3 - 4", "100.00", "0.00", "E", "90d 0' 0\"" }, table[2]);
        Assert.Equal(new[] { "S", "N", "4 - 1" }, new[] { table[1][3], table[3][3], table[3][0] });
        Assert.Equal(new[] { "2", "7800100.00", "500000.00", "-19d 53' 43\"", "-45d 0' 0\"" }, points[1]);
        (_, table, _) = AGE_VERTICES_TABLE(Square(), pt, "A");
        Assert.Equal(new[] { "S", "W", "N", "E" }, table.Select(r => r[3]));
    }

    [Fact]
    public void SenseIsTheWholeRingsNotItsFirstCorners()
    {
        // A counter-clockwise L whose second vertex is the reflex corner: "H" keeps it as it is.
        var ring = Support.Pts(520, 7400510, 510, 7400510, 510, 7400520, 500, 7400520, 500, 7400500, 520, 7400500);
        // The ring as a whole runs counter-clockwise, so "H" keeps it and "A" reverses it, making
        // (520,7400500) the second vertex.
        var (coords, _, _) = AGE_VERTICES_TABLE(ring.ToList(), new Coordinate(520, 7400510), "H");
        Assert.Equal(ring, coords);
        (coords, _, _) = AGE_VERTICES_TABLE(ring.ToList(), new Coordinate(520, 7400510), "A");
        Assert.Equal(new Coordinate(520, 7400500), coords[1]);
    }

    [Fact]
    public void MemorialFillsTheTemplateOnlyWhenItExists()
    {
        // A minimal document is a zip holding word/document.xml with the @VERTICES, @AREAHA and
        // @PERIM placeholders.
        File.Delete(@"C:\tecgraf\agrocad\config\j21.docx");
        using (var zip = ZipFile.Open(@"C:\tecgraf\agrocad\config\j21.docx", ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                w.Write("<w:document><w:body><w:p><w:r><w:t>@VERTICES area @AREAHA ha, @PERIM m</w:t></w:r></w:p></w:body></w:document>");
        var (coords, table, _) = AGE_VERTICES_TABLE(Square(), new Coordinate(500000, 7800000), "H");
        string doc = Path.GetFullPath("j21_out.docx"), none = Path.GetFullPath("j21_none.docx");
        File.Delete(doc);
        // The save answer is queued first because the save dialog blocks the call.
        SaveAs(doc);
        AGE_MEMORIAL(table, coords, "j21.docx");
        // Each side lists azimuth, 100.00 m and the next vertex; the square gives 10000 m² = 1.00
        // ha and a perimeter of 400.
        using (var zip = ZipFile.OpenRead(doc))
            Assert.Contains("<w:t>90d 0' 0\" e 100.00 m até o vértice 2; 0d 0' 0\" e 100.00 m até o vértice 3; 270d 0' 0\" e 100.00 m até o vértice 4; 180d 0' 0\" e 100.00 m até o vértice 1;  area 1.00 ha, 400.00 m</w:t>",
                new StreamReader(zip.GetEntry("word/document.xml").Open()).ReadToEnd());
        SaveAs(none);
        // With no template, nothing is written, even though a save answer was queued.
        AGE_MEMORIAL(table, coords, "missing.docx");
        Assert.False(File.Exists(none));
    }

    /// <summary>
    /// Types the path into the editable combo box and clicks Save; the assignment yields the path,
    /// which is not null, so the click always runs.
    /// </summary>
    static void SaveAs(string path) => Support.Answer(f => Support.Controls(f).OfType<ComboBox>().FirstOrDefault(b => b.DropDownStyle == ComboBoxStyle.DropDown) is ComboBox c && (c.Text = path) != null && Support.Click(f, "Save"));
}
