/*
 * Reads a grid of heights with AE_READ_MAPS from a local elevation service that serves a generated
 * DEM. It checks that each point's height matches the DEM pixel under it, and that a failed
 * download is shown in a message box.
 */
using System;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J25_ElevationTests
{
    [Fact]
    public void BoxPointsTakeTheDemsHeights()
    {
        // A DEM in EPSG 4326 over the box, 0.0001 degree pixels, each 100 plus its column.
        WriteGeoTiff("j25_dem.tif", 400, 400, (r, c) => 100 + c, -45.01, -19.87, 0.0001, 4326, null);
        var server = StartWebServices(18725, "j25_s3", "j25_dem.tif");
        try
        {
            AGENGINE.AGE_SETKEY("ELEVATION_URL", "http://127.0.0.1:18725/maps/api/elevation/xml");
            var points = AGENGINE.AE_READ_MAPS(new Coordinate(500000, 7800000), new Coordinate(500300, 7800150), 32723);
            Assert.InRange(points.Count, 225, 256);
            var lonLat = AGENGINE.AGE_GET_LL(points.Select(p => new Coordinate(p.X, p.Y)).ToList(), 32723);
            for (int i = 0; i < points.Count; i++)
            {
                Assert.InRange(points[i].X, 499999.9, 500300.1);
                // The DEM value is 100 plus the pixel column, and the column is (longitude +
                // 45.01) / 0.0001 rounded down. A margin of ±1 allows for points near pixel edges.
                Assert.InRange(points[i].Z - (100 + Math.Floor((lonLat[i].X + 45.01) / 0.0001)), -1, 1);
            }
        }
        finally
        {
            // Restores the usual elevation address for the tests that follow.
            AGENGINE.AGE_SETKEY("ELEVATION_URL", "https://maps.google.com/maps/api/elevation/xml");
            server.Kill();
        }
    }

    [Fact]
    public void AFailedDownloadIsReported()
    {
        AGENGINE.AGE_SETKEY("ELEVATION_URL", "http://127.0.0.1:1/maps/api/elevation/xml");   // nothing listens there
        bool reported = false;
        // The OK click marks that the error box appeared.
        Answer(f => reported = Click(f, "OK"));
        try { Assert.Empty(AGENGINE.AE_READ_MAPS(new Coordinate(500000, 7800000), new Coordinate(500300, 7800150), 32723)); }
        finally { AGENGINE.AGE_SETKEY("ELEVATION_URL", "https://maps.google.com/maps/api/elevation/xml"); }
        System.Windows.Forms.Application.DoEvents();   // takes the quit message of the handler's Application.Exit, which the next dialog would get
        Assert.True(reported);
    }
}
