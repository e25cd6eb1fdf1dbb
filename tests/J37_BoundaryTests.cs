/*
 * Checks the outline drawn around scattered points, which leaves out inner points and cuts long
 * hull edges inward.
 */
using System.Collections.Generic;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J37_BoundaryTests
{
    [Fact]
    public void CornersAndCentreGiveTheSquare()
    {
        var b = AGENGINE.AGE_BOUNDARY(Support.Pts(0, 0, 10, 0, 10, 10, 0, 10, 5, 5));
        // The centre is dropped: four corners and the closing point.
        Assert.Equal(5, b.Count);
        Assert.Equal(100, new Polygon(new LinearRing(b.ToArray())).Area, 9);
    }

    [Fact]
    public void EdgesOver30AreCutInward()
    {
        // an L of points 20 apart: its convex hull holds 8200 m2, the L itself 6400
        var pts = new List<Coordinate>();
        for (int x = 0; x <= 100; x += 20)
            for (int y = 0; y <= 100; y += 20)
                if (x <= 40 || y <= 40) pts.Add(new Coordinate(x, y));
        var hull = new Polygon(new LinearRing(AGENGINE.AGE_BOUNDARY(pts).ToArray()));
        Assert.InRange(hull.Area, 6400, 6600);
        // The hull's 85 m diagonal from (40, 100) to (100, 40) is cut in, leaving the notch corner
        // (80, 80) outside.
        Assert.False(hull.Contains(new Point(80, 80)));
    }
}
