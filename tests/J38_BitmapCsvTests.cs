/*
 * Checks the 800 x 800 drawing of a shape scaled to fit and centred, with or without a white
 * background, and the CSV writer.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using AGE;
using Xunit;

public class J38_BitmapCsvTests
{
    [Fact]
    public void RectangleDrawnOnAWhite800Bitmap()
    {
        // scale 7: the 700 x 350 drawing sits at x 50..750 and, Y up, rows 225..575
        var bmp = AGENGINE.AGE_BITMAP(Support.Rect(0, 0, 100, 50), 255, 0, 0, 3, true);
        Assert.Equal(new Size(800, 800), bmp.Size);
        foreach (var (x, y) in new[] { (400, 575), (400, 225), (50, 400), (750, 400) })
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(x, y).ToArgb());
        // Inside the outline, a far corner and below the drawing all stay white.
        foreach (var (x, y) in new[] { (400, 400), (10, 10), (400, 600) })
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(x, y).ToArgb());
    }

    [Fact]
    public void TallShapeScaledByHeightWithoutBackground()
    {
        // 50 x 100 at scale 7 gives 350 x 700, centred at x 225..575 and y 50..750.
        var bmp = AGENGINE.AGE_BITMAP(Support.Rect(0, 0, 50, 100), 0, 0, 255, 3, false);
        foreach (var (x, y) in new[] { (225, 400), (575, 400), (400, 50), (400, 750) })
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(x, y).ToArgb());
        // Without background the unfilled centre is transparent.
        Assert.Equal(0, bmp.GetPixel(400, 400).A);
    }

    [Fact]
    public void CsvRowsJoinedBySemicolonsOverwrite()
    {
        File.WriteAllText("j38.csv", "old\nold\nold\nold\n");
        AGENGINE.AGE_SAVE_CSV(new List<List<string>> { new List<string> { "a", "1.5" }, new List<string>(), new List<string> { "b" } }, "j38.csv");
        // Four old lines become three, so the file is replaced; the empty row becomes an empty
        // line.
        Assert.Equal(new[] { "a;1.5", "", "b" }, File.ReadAllLines("j38.csv"));
    }
}
