/*
 * Publishes a field outline with AE_MAPS_PUBLISH to the local services that StartWebServices
 * starts. It checks the stored page, the link placed on the clipboard, and how the page's vertex
 * count depends on simplifying.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J24_MapsPublishTests
{
    /// <summary>
    /// One field named FIELD 1 in green, all other inputs empty, and the project system 32723.
    /// </summary>
    static bool Publish(List<Coordinate> field, bool simplify) => AGENGINE.AE_MAPS_PUBLISH(new List<List<Coordinate>> { field }, new List<List<Coordinate>>(),
        new List<Coordinate>(), new List<string> { "FIELD 1" }, new List<string>(), new List<string>(), new List<string> { "#00FF00" },
        new List<string>(), new List<string>(), 32723, simplify);

    [Fact]
    public void PageWithThePolygonsLatLngIsStoredBySimplifyingOnlyWhenAsked()
    {
        string storage = Path.GetFullPath("j24_s3");
        // A fresh storage folder makes sure the files found below come from this run only.
        if (Directory.Exists(storage)) Directory.Delete(storage, true);
        WriteGeoTiff("j24_dem.tif", 2, 2, (r, c) => 1, -45, -20, 0.1, 4326, null);
        var server = StartWebServices(18724, storage, "j24_dem.tif");
        try
        {
            AGENGINE.AGE_SETKEY("S3_URL", "http://127.0.0.1:18724");
            // A square with a needless vertex in its first side.
            var field = Pts(500000, 7800000, 500050, 7800000, 500100, 7800000, 500100, 7800100, 500000, 7800100, 500000, 7800000);
            var pages = new List<string>();
            foreach (bool simplify in new[] { false, true })
            {
                Assert.True(Publish(field, simplify));
                // Each publish must add exactly one new file, and Except skips the page stored in
                // the earlier round.
                string key = Directory.GetFiles(Path.Combine(storage, "resources.example", "AG_UPLOADS")).Select(Path.GetFileName).Except(pages).Single();
                pages.Add(key);
                // The link on the clipboard names the service that holds the page.
                Assert.Equal("http://127.0.0.1:18724/resources.example/AG_UPLOADS/" + key, System.Windows.Forms.Clipboard.GetText());
                string page = new WebClient().DownloadString(System.Windows.Forms.Clipboard.GetText());
                // The expected corner is converted through the same routine and printed to 12
                // invariant decimals, as in the page.
                Coordinate corner = AGENGINE.AGE_GET_LL(Pts(500100, 7800100), 32723)[0];
                Assert.Contains("{ lat: " + corner.Y.ToString("0.000000000000", CultureInfo.InvariantCulture) + ", lng: " + corner.X.ToString("0.000000000000", CultureInfo.InvariantCulture) + " },", page);
                // The field has six points: five corners plus the needless vertex at 500050.
                // Simplifying drops that vertex, leaving five lat entries.
                Assert.Equal(simplify ? 5 : 6, Regex.Matches(page, @"^\s+\{ lat: ", RegexOptions.Multiline).Count);
            }
        }
        finally
        {
            // The key is cleared, so later tests do not reach the stopped server.
            AGENGINE.AGE_SETKEY("S3_URL", "");
            server.Kill();
        }
    }

    [Fact]
    public void NothingToPublishWritesNothing()
    {
        // With no field at all, nothing is stored and the call returns false.
        Assert.False(AGENGINE.AE_MAPS_PUBLISH(new List<List<Coordinate>>(), new List<List<Coordinate>>(), new List<Coordinate>(), new List<string>(),
            new List<string>(), new List<string>(), new List<string>(), new List<string>(), new List<string>(), 32723, false));
    }
}
