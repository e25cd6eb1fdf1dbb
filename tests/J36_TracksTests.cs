/*
 * Checks the wheel strips drawn around an axis, and the sorting of strips into the bands of a
 * platform, with their areas.
 */
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J36_TracksTests
{
    static (double, double) Ys(List<Coordinate> l) => (l.Min(c => c.Y), l.Max(c => c.Y));

    [Fact]
    public void TwoStripsOneMetreEachSide()
    {
        var strips = AGENGINE.AGE_TRACKS(new List<List<Coordinate>> { Support.Pts(0, 0, 100, 0) }, 0.5, 2);
        // Strips 0.5 wide centred 1 m either side of the axis, the upper one first.
        Assert.Equal(new[] { (0.75, 1.25), (-1.25, -0.75) }, strips.Select(Ys));
        // 100 x 0.5 and the round caps
        Assert.All(strips, s => Assert.InRange(new Polygon(new LinearRing(s.ToArray())).Area, 50.1, 50.2));
    }

    [Fact]
    public void TramplingSortsStripsIntoPlatformBands()
    {
        var axis = new List<List<Coordinate>> { Support.Pts(0, 0, 100, 0) };
        // wheels at +-1 (inner band 0-2), -3 (middle band 2-4) and -5 (outer band 4-6)
        var roads = new List<List<Coordinate>> { Support.Pts(0, 0, 100, 0), Support.Pts(0, -4, 100, -4) };
        var (outer, middle, inner, platform, aPlatform, aOuter, aMiddle, aInner) = AGENGINE.AGE_TRAMPLING(axis, roads, 12, 0.5, 2);
        Assert.Equal((-5.25, -4.75), Ys(Assert.Single(outer)));
        Assert.Equal((-3.25, -2.75), Ys(Assert.Single(middle)));
        Assert.Equal(2, inner.Count);
        Assert.Equal((-6, 6), Ys(Assert.Single(platform)));
        // 12 x 100 m plus two half discs of radius 6: 1200 + 113.1 = 1313.1 m².
        Assert.InRange(aPlatform, 1310, 1313.1);
        Assert.Equal(50.2, aOuter, 1);
        Assert.Equal(50.2, aMiddle, 1);
        // Each strip is about 50.2 m², so the inner band's two strips give 100.4.
        Assert.Equal(100.4, aInner, 1);
    }
}
