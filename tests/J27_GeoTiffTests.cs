/*
 * Writes GeoTIFFs in UTM 23S and runs AGE_IMAGE_PROCESSING on them. The flags choose among sampled
 * points, CSV, shapefile and a scaled JPG with its world file. The tests check the sampled values,
 * the dropped no-data pixels, the output of the project's coordinate system, the world file format
 * under a decimal-comma culture, and AGE_READ_IMAGE_INFO.
 */
using System;
using System.IO;
using System.Linq;
using AGE;
using static AGE.AGENGINE;
using NetTopologySuite.IO.Esri;
using Xunit;

public class J27_GeoTiffTests
{
    // A GeoTIFF in EPSG 32723, 1 m pixels, top-left corner at (500000, 7800000).
    static void WriteTif(string path, float[,] v, string noData, int bits = 32) =>
        Support.WriteGeoTiff(path, v.GetLength(1), v.GetLength(0), (r, c) => v[r, c], 500000, 7800000, 1, 32723, noData, bits);

    static float[,] Grid(Func<int, int, float> f)
    {
        var v = new float[100, 100];
        for (int r = 0; r < 100; r++) for (int c = 0; c < 100; c++) v[r, c] = f(r, c);
        return v;
    }
    /// <summary>
    /// 100 + row + column / 100. For example, row 20, column 10 gives 120.1.
    /// </summary>
    static float[,] Ramp() => Grid((r, c) => 100 + r + c / 100f);

    [Fact]
    public void SampledPointsGoToCsvAndShapefile()
    {
        COORDINATES.AE_EPSG_CODE = "32723";
        WriteTif("j27.tif", Ramp(), "-9999");
        var (jpg, epsg, corner, sx, sy, wx, wy, (azimuth, pts)) = AGE_IMAGE_PROCESSING("j27.tif", true, true, false, true, 10, 50, "JPG");
        Assert.Equal(100, pts.Count);
        // Sampling every 10 pixels gives 10 × 10 points, listed column by column, so index 12 is
        // column 10, row 20. Its pixel centre is 500000 + 10.5 across and 7800000 - 20.5 down.
        Assert.Equal(new[] { 500010.5, 7799979.5, 120.1 }, pts[12].Select(d => Math.Round(d, 4)));   // column 10, row 20
        var csv = File.ReadAllLines(@"\j27_OUT.CSV");
        Assert.Equal(100, csv.Length);
        // 120.1 stored as a float prints as 120.09999847.
        Assert.Contains("500010.50000000;7799979.50000000;120.09999847", csv);
        var shp = Shapefile.ReadAllGeometries(@"\j27_OUT.shp").Cast<NetTopologySuite.Geometries.Point>().ToList();
        Assert.Equal(100, shp.Count);
        Assert.Equal(new[] { 500010.5, 7799979.5, 120.1 }, new[] { shp[12].X, shp[12].Y, shp[12].Z }.Select(d => Math.Round(d, 4)));
        // No JPG was asked for, so the name is NULL and the sizes are zero.
        Assert.Equal(("NULL", 32723, 0u, 0.0), (jpg, epsg, sx, wx));
    }

    // A float image would go through Magick.NET, which cannot run in the test process: an 8-bit one takes LibTiff's RGBA path.
    [Fact]
    public void ByteImageBecomesAScaledJpgWithItsWorldFile()
    {
        COORDINATES.AE_EPSG_CODE = "32723";
        WriteTif("j27b.tif", Grid((r, c) => 2 * r), null, 8);
        var (jpg, epsg, corner, sx, sy, wx, wy, (azimuth, pts)) = AGE_IMAGE_PROCESSING("j27b.tif", false, false, true, false, 10, 50, "JPG");
        // The 100-pixel image shrinks to 50 × 50, so each output pixel covers 2 m.
        Assert.Equal((@"\j27b_OUT.jpg", 32723, 50u, 50u, 100.0, 100.0, 0.0, 0), (jpg, epsg, sx, sy, wx, wy, azimuth, pts.Count));
        Assert.Equal(new[] { 500000.0, 7800000 }, corner.Take(2));
        // A pixel size of 2 and -2, then the top-left corner.
        Assert.Equal(new[] { "2", "0.0", "0.0", "-2", "500000", "7800000" }, File.ReadAllLines(@"\j27b_OUT.jgw"));
        using (var bmp = new System.Drawing.Bitmap(jpg))
        {
            Assert.Equal((50, 50), (bmp.Width, bmp.Height));
            // Output row 10 is source row 20, which holds 2 × 20 = 40. Output row 40 is source row
            // 80, which holds 160.
            Assert.InRange(bmp.GetPixel(5, 10).R, 34, 46);
            Assert.InRange(bmp.GetPixel(5, 40).R, 154, 166);
        }
    }

    [Fact]
    public void NoDataZeroAnd255AreDroppedAndPointsFollowTheProjectSystem()
    {
        var v = Ramp();
        // All four marked pixels lie on the 10-pixel sampling grid.
        v[0, 0] = 500; v[0, 10] = 255; v[0, 20] = 0; v[0, 30] = -1;
        WriteTif("j27n.tif", v, "500");
        COORDINATES.AE_EPSG_CODE = "4326";
        var pts = AGE_IMAGE_PROCESSING("j27n.tif", false, false, false, true, 10, 100, "JPG").Item8.Item2;
        // All four marked pixels are dropped, leaving 96 of the 100.
        Assert.Equal(96, pts.Count);
        // With the project in 4326 the points come out in degrees, near the zone's central
        // meridian at -45 and near -19.9 latitude.
        Assert.All(pts, p => Assert.True(Math.Abs(p[0] + 45) < 0.001 && Math.Abs(p[1] + 19.9) < 0.01));
        // The CSV flag is off, so no CSV is written.
        Assert.False(File.Exists(@"\j27n_OUT.CSV"));

        AGE_READ_IMAGE_INFO("j27n.tif");
        Assert.Equal(new[] { "32723", "EPSG 32723|", "Meter", "Projected", "IEEEFloatingPoint" }, IMGCSYSDATA);
        Assert.Equal(new[] { 100.0, 100, 100, 100, 1, -1, new FileInfo("j27n.tif").Length }, IMGBASICINFO);
    }

    [Fact]
    public void ProcessingLetsGoOfTheImage()
    {
        COORDINATES.AE_EPSG_CODE = "32723";
        WriteTif("j27h.tif", Ramp(), "-9999");
        Assert.Equal(100, AGE_IMAGE_PROCESSING("j27h.tif", false, false, false, true, 10, 50, "JPG").Item8.Item2.Count);
        Assert.False(Support.HeldOpen("j27h.tif"));
    }

    [Fact]
    public void ACsvThatCannotBeWrittenIsReported()
    {
        COORDINATES.AE_EPSG_CODE = "32723";
        WriteTif("j27e.tif", Ramp(), "-9999");
        // The CSV's write fails because a folder already has its name.
        Directory.CreateDirectory(@"\j27e_OUT.CSV");   // a folder holds the CSV's name
        bool reported = false;
        Support.Answer(f => reported = Support.Click(f, "OK"));
        AGE_IMAGE_PROCESSING("j27e.tif", true, false, false, false, 10, 50, "JPG");
        Assert.True(reported);
    }

    [Fact]
    public void WorldFileKeepsDecimalPointsUnderADecimalCommaCulture()
    {
        COORDINATES.AE_EPSG_CODE = "32723";
        WriteTif("j27w.tif", Grid((r, c) => 2 * r), null, 8);
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
        try { AGE_IMAGE_PROCESSING("j27w.tif", false, false, true, false, 10, 40, "JPG"); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        // 100 pixels over 40 gives 2.5 m, written with a point even under pt-BR.
        Assert.Equal(new[] { "2.5", "0.0", "0.0", "-2.5", "500000", "7800000" }, File.ReadAllLines(@"\j27w_OUT.jgw"));
    }
}
