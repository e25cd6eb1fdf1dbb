using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;
using NetTopologySuite.Geometries;
using Xunit;

// The engine keeps its state in static fields and shows modal dialogs: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Support
{
    static Support()
    {
        // Mono's file dialogs start in the folder they last showed, kept in this file; a folder since
        // removed makes them refuse every name.
        File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono", "mwf_config"));
    }

    /// <summary>Coordinates from x,y pairs.</summary>
    public static List<Coordinate> Pts(params double[] xy)
    {
        var l = new List<Coordinate>();
        for (int i = 0; i < xy.Length; i += 2)
            l.Add(new Coordinate(xy[i], xy[i + 1]));
        return l;
    }

    public static List<List<Coordinate>> Lines(params List<Coordinate>[] l) => l.ToList();

    /// <summary>The coordinates rounded to 6 decimals, for exact comparison.</summary>
    public static List<Coordinate> Rd(IEnumerable<Coordinate> l) => l.Select(c => new Coordinate(Math.Round(c.X, 6), Math.Round(c.Y, 6))).ToList();

    /// <summary>The bounding box (min x, min y, max x, max y) rounded to 3 decimals.</summary>
    public static double[] Box(List<Coordinate> c) => new[] { c.Min(p => p.X), c.Min(p => p.Y), c.Max(p => p.X), c.Max(p => p.Y) }.Select(v => Math.Round(v, 3)).ToArray();

    /// <summary>A closed axis-aligned rectangle, counter-clockwise from (x0, y0).</summary>
    public static List<Coordinate> Rect(double x0, double y0, double x1, double y1) => Pts(x0, y0, x1, y0, x1, y1, x0, y1, x0, y0);

    /// <summary>Runs ANSWER on each open form, from a timer on this thread, until it returns true once.</summary>
    public static void Answer(Func<Form, bool> answer)
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            timer.Stop(); // an answer may open another dialog, which other timers answer meanwhile
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f.Visible && answer(f)) { timer.Dispose(); return; }
            timer.Start();
        };
        timer.Start();
    }

    /// <summary>Presses the button captioned TEXT on whichever open form (a MessageBox too) shows it.</summary>
    public static void Press(string text) => Answer(f => Click(f, text));

    public static bool Click(Control form, string text)
    {
        var button = Controls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);
        button?.PerformClick();
        return button != null;
    }

    public static IEnumerable<Control> Controls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));

    /// <summary>Whether this process still holds FILE open.</summary>
    public static bool HeldOpen(string file)
    {
        var ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true });
        string fds = ls.StandardOutput.ReadToEnd();
        ls.WaitForExit();
        return fds.Contains(Path.GetFullPath(file));
    }

    /// <summary>Puts the shipped config/ file where the engine reads it, a plain file name in the working folder.</summary>
    public static void ShipCoordinateSystems()
    {
        string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        File.Copy(Path.Combine(repo, "config/coordinate_systems.txt"), "c:\\tecgraf\\agengine\\config\\coordinate_systems.txt", true);
    }

    static bool geoTiffTags;

    /// <summary>A one-band float32 (or 8-bit) north-up GeoTIFF; VALUE(row, col); (x0, y0) is the top-left corner.</summary>
    public static void WriteGeoTiff(string path, int width, int height, Func<int, int, float> value, double x0, double y0, double pixel, int epsg, string noData, int bits = 32)
    {
        if (!geoTiffTags)
        {
            // LibTiff.NET writes the GeoTIFF tags only once they are registered.
            geoTiffTags = true;
            TiffFieldInfo F(TiffTag tag, TiffType type) => new TiffFieldInfo(tag, -1, -1, type, FieldBit.Custom, true, type != TiffType.ASCII, tag.ToString());
            Tiff.TiffExtendProc parent = null;
            parent = Tiff.SetTagExtender(t => { t.MergeFieldInfo(new[] { F(TiffTag.GEOTIFF_MODELPIXELSCALETAG, TiffType.DOUBLE), F(TiffTag.GEOTIFF_MODELTIEPOINTTAG, TiffType.DOUBLE),
                F(TiffTag.GEOTIFF_GEOKEYDIRECTORYTAG, TiffType.SHORT), F(TiffTag.GEOTIFF_GEOASCIIPARAMSTAG, TiffType.ASCII), F(TiffTag.GDAL_NODATA, TiffType.ASCII) }, 5); parent?.Invoke(t); });
        }
        using (Tiff t = Tiff.Open(path, "w"))
        {
            t.SetField(TiffTag.IMAGEWIDTH, width); t.SetField(TiffTag.IMAGELENGTH, height); t.SetField(TiffTag.ROWSPERSTRIP, height);
            t.SetField(TiffTag.SAMPLESPERPIXEL, 1); t.SetField(TiffTag.BITSPERSAMPLE, bits); t.SetField(TiffTag.SAMPLEFORMAT, bits == 8 ? SampleFormat.UINT : SampleFormat.IEEEFP);
            t.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK); t.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            t.SetField(TiffTag.GEOTIFF_MODELPIXELSCALETAG, 3, new double[] { pixel, pixel, 0 });
            t.SetField(TiffTag.GEOTIFF_MODELTIEPOINTTAG, 6, new double[] { 0, 0, 0, x0, y0, 0 });
            // GeoKeys: model type 1024 (1 projected, 2 geographic), raster type 1025, the EPSG code (3072 or 2048).
            ushort[] keys = epsg == 4326 ? new ushort[] { 1, 1, 0, 3, 1024, 0, 1, 2, 1025, 0, 1, 1, 2048, 0, 1, 4326 }
                : new ushort[] { 1, 1, 0, 4, 1024, 0, 1, 1, 1025, 0, 1, 1, 3072, 0, 1, (ushort)epsg, 3076, 0, 1, 9001 };
            t.SetField(TiffTag.GEOTIFF_GEOKEYDIRECTORYTAG, keys.Length, keys);
            t.SetField(TiffTag.GEOTIFF_GEOASCIIPARAMSTAG, "EPSG " + epsg + "|");
            if (noData != null) t.SetField(TiffTag.GDAL_NODATA, noData);
            for (int r = 0; r < height; r++)
            {
                var row = new float[width];
                for (int c = 0; c < width; c++) row[c] = value(r, c);
                var bytes = new byte[width * bits / 8];
                if (bits == 8) for (int c = 0; c < width; c++) bytes[c] = (byte)row[c]; else Buffer.BlockCopy(row, 0, bytes, 0, bytes.Length);
                t.WriteScanline(bytes, r);
            }
        }
    }

    /// <summary>Starts the local S3 and elevation stand-in (stubs/WebServices) on 127.0.0.1:PORT.</summary>
    public static Process StartWebServices(int port, string storage, string dem)
    {
        var server = Process.Start(new ProcessStartInfo("mono", $"WebServices.exe {port} \"{storage}\" \"{dem}\"")
            { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true });
        Assert.Equal("listening", server.StandardOutput.ReadLine());
        return server;
    }
}
