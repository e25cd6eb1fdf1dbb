/*
 * Writes fields, line categories and labels to KML with AE_WRITE_KMZ and reads KML and KMZ back
 * with AE_READ_KML, all in UTM zone 23S. The dialogs the write and read raise are answered before
 * the call through the Support helpers. The first test puts a script named xdg-open first on PATH,
 * so it can see which file the write asks the desktop to open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using AGE;
using static AGE.AGENGINE;
using NetTopologySuite.Geometries;
using Xunit;

public class J23_KmlTests
{
    public J23_KmlTests()
    {
        // The project system is reset for each test, since the refused-zone test checks afterwards
        // that it is still 32723.
        COORDINATES.AE_EPSG_CODE = "32723";
        COORDINATES.AE_EPSG_DESCRIPTION = "WGS 84 / UTM zone 23S";
    }

    /// <summary>
    /// Packs lists into one list; L() gives an empty category.
    /// </summary>
    static List<List<Coordinate>> L(params List<Coordinate>[] x) => x.ToList();
    /// <summary>
    /// n copies of the colour string, one for each shape in a category.
    /// </summary>
    static List<string> C(int n) => Enumerable.Repeat("ff0000ff", n).ToList();
    /// <summary>
    /// Types the path into the next file dialog's editable combo box, then clicks Save. The != null
    /// test only serves to chain the assignment into the condition.
    /// </summary>
    static void SaveAs(string path) => Support.Answer(f => Support.Controls(f).OfType<ComboBox>().FirstOrDefault(b => b.DropDownStyle == ComboBoxStyle.DropDown) is ComboBox c && (c.Text = path) != null && Support.Click(f, "Save"));

    [Fact]
    public void SquareIsWrittenCopiedAndReadBack()
    {
        string file = Path.GetFullPath("j23.kml"), copy = Path.GetFullPath("j23_copy.kml"), opened = Path.GetFullPath("j23_opened.txt");
        string bin = Path.GetFullPath("j23bin"), path = Environment.GetEnvironmentVariable("PATH");
        File.Delete(copy); File.Delete(opened);
        Directory.CreateDirectory(bin);   // a desktop opener, first on PATH, notes what it is asked to open
        // The script writes its first argument into the opened file.
        File.WriteAllText(bin + "/xdg-open", "#!/bin/sh\necho \"$1\" > " + opened);
        Process.Start("/bin/chmod", "+x " + bin + "/xdg-open").WaitForExit();
        // Putting bin first makes this script win over any real opener.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        // Yes and the copy's path are given before the write. The checks below show the file being
        // opened and copied.
        Support.Press("Yes");
        SaveAs(copy);
        var sq = Support.Rect(500000, 7800000, 500100, 7800100);
        // Arguments: one field (sq) with one colour, five empty line categories, no labels and no
        // generic lines, each with no colours, and no simplifying.
        try { Assert.True(AE_WRITE_KMZ(file, 32723, L(sq), L(), L(), L(), L(), new List<List<object>>(), L(), C(1), C(0), C(0), C(0), C(0), C(0), false)); }
        finally { Environment.SetEnvironmentVariable("PATH", path); }
        // The script runs as its own process, so the test waits up to 50 × 100 ms for it.
        for (int i = 0; i < 50 && !File.Exists(opened); i++) Thread.Sleep(100);
        Assert.Equal(file, File.ReadAllText(opened).Trim());
        string kml = File.ReadAllText(file);
        Assert.Contains("<Placemark id =\"FIELD_0\">", kml);
        // Five triples, the four corners plus the closing point, each with longitude -44 or -45
        // and latitude -19 to 13 decimals, and height 0.
        Assert.Matches(@"<coordinates> (-4[45]\.\d{13},-19\.\d{13},0 ){5} </coordinates>", kml);
        Assert.Equal(kml, File.ReadAllText(copy));
        var back = AE_READ_KML(file, 32723);
        Assert.Single(back);
        // Every vertex read back lies within 0.02 of the vertex that was written.
        Assert.All(back[0].Zip(sq, (a, b) => a.Distance(b)), d => Assert.True(d < 0.02));
    }

    [Fact]
    public void EachCategoryGetsItsFolderAndSimplifyingDropsStraightVertices()
    {
        string file = "j23b.kml";
        // No is given this time, so no opener is needed.
        Support.Press("No");
        var line = Support.Pts(500000, 7800000, 500050, 7800000, 500100, 7800000);
        var label = new List<object> { new Coordinate(500000, 7800000), "A & B" };
        // The same line goes into each of the four middle line categories and the generic one,
        // with a label at the line's start and simplifying on.
        AE_WRITE_KMZ(file, 32723, L(), L(line), L(line), L(line), L(line), new List<List<object>> { label }, L(line), C(0), C(1), C(1), C(1), C(1), C(1), true);
        string kml = File.ReadAllText(file);
        Assert.Equal(new[] { "PROJECT", "GEOMETRY", "TERRACES", "GUIDELINES", "CROPLINES", "OPTIMIZED_LINES", "LABELS", "GENERIC" },
            Regex.Matches(kml, @"<name>(\w+)</name>").Cast<Match>().Select(m => m.Groups[1].Value));
        // Five line strings with only two triples each: simplifying drops the collinear middle
        // vertex at 500050.
        Assert.Equal(5, Regex.Matches(kml, @"<LineString>\s*<coordinates> \S+ \S+  </coordinates>").Count);
        // The ampersand is escaped. Easting 500000 lies on zone 23's central meridian, so the
        // longitude is exactly -45.
        Assert.Matches(@"<name> A &amp; B </name>(.|\n)*<Point>\s*<coordinates> -45\.0+,-19\.\d+,0  </coordinates>", kml);
    }

    [Fact]
    public void KmzIsReadFromItsDocKmlAndARefusedZoneGivesNothing()
    {
        string kmz = "j23.kmz";
        File.Delete(kmz);
        // The KML sits under files/doc.kml inside the archive, not at its root.
        using (var zip = ZipFile.Open(kmz, ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("files/doc.kml").Open()))
                w.Write("<kml><coordinates>-45,-20 -44.99,-20</coordinates></kml>");
        var back = AE_READ_KML(kmz, 32723);
        // Longitude -45 is the central meridian, so it maps to easting 500000.
        Assert.Equal(500000, back[0][0].X, 2);
        // 0.01° of longitude at latitude -20 is about 111.32 km × cos 20° × 0.01 ≈ 1046.1 m,
        // checked within 1 m.
        Assert.Equal(1046.1, back[0][0].Distance(back[0][1]), 1.0);

        Support.ShipCoordinateSystems();
        // Longitude -39 falls in UTM zone 24, not in the project's zone 23.
        File.WriteAllText("j23_24s.kml", "<kml><coordinates>-39,-20,0</coordinates></kml>");
        Support.Press("Cancel");
        Support.Press("OK");
        // With the zone refused, nothing is read and the project system stays unchanged.
        Assert.Empty(AE_READ_KML("j23_24s.kml", 32723));
        Assert.Equal("32723", COORDINATES.AE_EPSG_CODE);
    }

    [Fact]
    public void FieldOutlineTakesItsColour()
    {
        Support.Press("No");
        Assert.True(AE_WRITE_KMZ("j23c.kml", 32723, L(Support.Rect(500000, 7800000, 500100, 7800100)), L(), L(), L(), L(), new List<List<object>>(), L(), C(1), C(0), C(0), C(0), C(0), C(0), false));
        // The field's colour shows up in its line style.
        Assert.Matches(@"<LineStyle>\s*<color> ff0000ff </color>", File.ReadAllText("j23c.kml"));
    }

    [Fact]
    public void AFailedWriteReturnsFalse()
    {
        // The write fails because the folder is missing, and the failure comes back as false
        // rather than as an exception.
        Assert.False(AE_WRITE_KMZ("no_such_folder/j23.kml", 32723, L(Support.Rect(500000, 7800000, 500100, 7800100)), L(), L(), L(), L(), new List<List<object>>(), L(), C(1), C(0), C(0), C(0), C(0), C(0), false));
    }

    [Fact]
    public void ReadingLetsGoOfTheFile()
    {
        File.WriteAllText("j23r.kml", "<kml><coordinates>-45,-20 -44.99,-20</coordinates></kml>");
        Assert.Single(AE_READ_KML("j23r.kml", 32723));
        // After reading, the file must no longer be held open.
        Assert.False(Support.HeldOpen("j23r.kml"));
    }
}
