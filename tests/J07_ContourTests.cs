/*
 * Checks contour extraction from terrain heights along two paths: the terrain model built from the
 * static terrain point list, and contours taken directly from a point list. Fixtures with known
 * heights give expected lines whose vertices are worked out by hand. The cases cover levels that
 * pass through a vertex, sides shared by two triangles, a side lying on a level, flat input, and
 * fine intervals. Tests that use the terrain model must set the static point list before building
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J07_ContourTests
{
    // Five points on the plane z = 10 + 0.1x + 0.2y: its level-z line is x + 2y = 10(z - 10).
    static List<CoordinateZ> Points() => new List<CoordinateZ> {
        new CoordinateZ(0, 0, 10), new CoordinateZ(100, 0, 20), new CoordinateZ(0, 100, 30),
        new CoordinateZ(100, 100, 40), new CoordinateZ(50, 50, 25) };

    static void AssertLine(List<AGENGINE.CNIVEL> contours, double level, params double[] xy)
    {
        // Assert.Single fails if a level comes back missing or split into more than one line.
        var line = Assert.Single(contours, c => c.COTA == level).COORDS;
        // Orients each line to run from smaller to larger X, so the check does not depend on
        // tracing direction.
        if (line[0].X > line.Last().X) line.Reverse();
        Assert.Equal(xy.Length / 2, line.Count);
        for (int i = 0; i < line.Count; i++)
        {
            Assert.Equal(xy[2 * i], line[i].X, 6);
            Assert.Equal(xy[2 * i + 1], line[i].Y, 6);
        }
    }

    // Level 30 passes through the vertex (0,100): its segment in the top triangle must not be lost.
    static void AssertLevels20And30(List<AGENGINE.CNIVEL> contours)
    {
        // Level 20 on this plane is x + 2y = 100; (100/3, 100/3) is where that line crosses the
        // diagonal x = y.
        AssertLine(contours, 20, 0, 50, 100 / 3.0, 100 / 3.0, 100, 0);
        AssertLine(contours, 30, 0, 100, 200 / 3.0, 200 / 3.0, 100, 50);
    }

    [Fact]
    public void TerrainContoursEveryTenMetres()
    {
        AGENGINE.AGE_TERRAIN_POINTS = Points();
        var contours = AGENGINE.AGE_DTM_CONTOURS(AGENGINE.AGE_DTM_CREATE(false), 10);
        // Contours must come back sorted by ascending level.
        Assert.Equal(contours.Select(c => c.COTA).OrderBy(z => z), contours.Select(c => c.COTA));
        AssertLevels20And30(contours);
    }

    [Fact]
    public void ContoursFromPoints()
    {
        AssertLevels20And30(AGENGINE.AGE_CREATE_CONTOURS(Points(), 10, 0));
    }

    [Fact]
    public void NoContourWarnsAndGivesNothing()
    {
        // All heights are 15, between the levels 10 and 20, so no level is crossed.
        var flat = Points().Select(p => new CoordinateZ(p.X, p.Y, 15)).ToList();
        // Press is queued before the call because the call blocks on the warning dialog until the
        // timer clicks OK.
        Support.Press("OK");
        Assert.Empty(AGENGINE.AGE_CREATE_CONTOURS(flat, 10, 0));
    }

    [Fact]
    public void PointAtLevelInterpolatesAlongTheEdge()
    {
        // Level 15 lies halfway between heights 10 and 20, so t = 0.5 gives (2, 1.5).
        var p = AGENGINE.Ponto_na_Cota(new CoordinateZ(0, 0, 10), new CoordinateZ(4, 3, 20), 15);
        Assert.Equal(2, p.X, 9);
        Assert.Equal(1.5, p.Y, 9);
        Assert.Equal(15, p.Z);
    }

    // A hill at (60,40): crossings of a side shared by two triangles must meet, so that each
    // level comes back as one line. Level 50 passes through the vertex (0,0).
    static List<CoordinateZ> Hill() => new List<CoordinateZ> {
        new CoordinateZ(0, 0, 50), new CoordinateZ(120, 0, 56), new CoordinateZ(120, 90, 47),
        new CoordinateZ(0, 90, 41), new CoordinateZ(60, 40, 62), new CoordinateZ(200, 45, 58) };

    static void AssertOneLineEachLevel(List<AGENGINE.CNIVEL> contours)
    {
        Assert.Equal(new double[] { 45, 50, 55, 60 }, contours.Select(c => c.COTA));
        // Levels 45, 50 and 55 come back as open lines with 3, 5 and 6 vertices.
        Assert.Equal(new[] { 3, 5, 6 }, contours.Take(3).Select(c => c.COORDS.Count));
        var ring = contours[3].COORDS;
        // Level 60 circles the peak of height 62, so it is a closed ring whose first and last
        // points coincide.
        Assert.True(ring[0].Equals2D(ring.Last()));
        Assert.Equal(4, ring.Distinct().Count());
    }

    [Fact]
    public void EachLevelOfAHillIsOneLine()
    {
        AGENGINE.AGE_TERRAIN_POINTS = Hill();
        AssertOneLineEachLevel(AGENGINE.AGE_DTM_CONTOURS(AGENGINE.AGE_DTM_CREATE(false), 5));
        AssertOneLineEachLevel(AGENGINE.AGE_CREATE_CONTOURS(Hill(), 5, 1000));
    }

    // Integer heights: the side (0,0)-(100,0) lies on level 10, between a triangle above and one below.
    static List<CoordinateZ> LevelSide() => new List<CoordinateZ> {
        new CoordinateZ(0, 0, 10), new CoordinateZ(100, 0, 10), new CoordinateZ(50, 80, 20), new CoordinateZ(50, -80, 0) };

    [Fact]
    public void ASideOnALevelIsThatLevelsLineOnce()
    {
        AGENGINE.AGE_TERRAIN_POINTS = LevelSide();
        // The level-10 line must be exactly the two ends of the shared side, not a copy from each
        // adjoining triangle.
        AssertLine(AGENGINE.AGE_DTM_CONTOURS(AGENGINE.AGE_DTM_CREATE(false), 5), 10, 0, 0, 100, 0);
        AssertLine(AGENGINE.AGE_CREATE_CONTOURS(LevelSide(), 5, 0), 10, 0, 0, 100, 0);
    }

    [Fact]
    public void EachLevelATenthApartIsOneLine()
    {
        // The plane of Points() with heights divided by ten, contoured every 0.1.
        var pts = Points().Select(p => new CoordinateZ(p.X, p.Y, p.Z / 10)).ToList();
        AGENGINE.AGE_TERRAIN_POINTS = pts;
        foreach (var contours in new[] { AGENGINE.AGE_DTM_CONTOURS(AGENGINE.AGE_DTM_CREATE(false), 0.1), AGENGINE.AGE_CREATE_CONTOURS(pts, 0.1, 0) })
        {
            Assert.Equal(29, contours.Count);
            // Levels are rounded to 6 decimals so that floating-point drift from summing 0.1 does
            // not split one level into two values.
            Assert.Equal(29, contours.Select(c => System.Math.Round(c.COTA, 6)).Distinct().Count());
        }
    }
}
