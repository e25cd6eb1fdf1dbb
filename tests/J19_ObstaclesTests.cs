/*
 * Checks how work lines meet obstacle polygons: AGE_OBSTACLES either cuts a line around a widened
 * obstacle or routes it around the side facing a reference point, and AGE_OBSTACLES_EXTRA builds
 * the path along the outline between the join points, plus turning circles. Box and Line give a 20
 * × 10 obstacle across a 100-long line.
 */
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J19_ObstaclesTests
{
    /// <summary>
    /// Spans x 40..60 and y -5..5, so the line y = 0 runs through its middle.
    /// </summary>
    static List<List<Coordinate>> Box() => new List<List<Coordinate>> { Rect(40, -5, 60, 5) };
    static List<List<Coordinate>> Line() => new List<List<Coordinate>> { Pts(0, 0, 100, 0) };

    [Fact]
    public void LineIsCutAroundTheWidenedObstacle()
    {
        // Widened by 2, the obstacle cuts the line at 40 - 2 = 38 and 60 + 2 = 62.
        var (lines, extra) = AGENGINE.AGE_OBSTACLES(Box(), Line(), null, 2, 3, true, false, new Coordinate(0, 0));
        Assert.Equal(new[] { Pts(0, 0, 38, 0), Pts(62, 0, 100, 0) }, lines);
        Assert.Empty(extra);
    }

    [Fact]
    public void DetourGoesRoundTheSideOfTheReferencePoint()
    {
        foreach (var side in new[] { 1, -1 })
        {
            // The reference point at y ±20 picks the side; the detour peaks at 5 + 2 = 7 on that
            // side and never crosses to the other one.
            var (lines, _) = AGENGINE.AGE_OBSTACLES(Box(), Line(), null, 2, 3, false, false, new Coordinate(50, 20 * side));
            var path = Assert.Single(lines);
            Assert.Equal(new[] { 0.0, 100 }, new[] { path.Min(p => p.X), path.Max(p => p.X) });
            Assert.Equal(7, path.Max(p => p.Y * side), 9);
            Assert.All(path, p => Assert.True(p.Y * side >= -1e-9));
            var widened = new Polygon(new LinearRing(Rect(40, -5, 60, 5).ToArray())).Buffer(2);
            // The widened box is shrunk by 0.01 so that a path touching its edge does not count as
            // crossing it.
            Assert.False(new LineString(path.ToArray()).Crosses(widened.Buffer(-0.01)));
        }
    }

    [Fact]
    public void ExtraPathFollowsTheObstacleOutlineBetweenItsJoinPoints()
    {
        var outline = new LineString(Rect(40, -5, 60, 5).ToArray());
        // Join points are 3 off the line, at (60,3) and (40,3), and the main path climbs to the
        // top side y 5, which faces the reference point.
        var (paths, points) = AGENGINE.AGE_OBSTACLES_EXTRA(Rect(40, -5, 60, 5), Pts(0, 0, 100, 0), 3, new Coordinate(50, 20));
        Assert.Equal(Pts(60, 3, 40, 3), Rd(points));
        Assert.Equal(3, paths.Count);
        var main = paths[0];
        Assert.Equal(Pts(60, 3, 60, 5, 40, 5), Rd(main).Take(3));
        Assert.Equal(new Coordinate(40, 3), Rd(main).Last());
        for (int i = 1; i < main.Count; i++)
        {
            // The midpoint of each segment must lie on the outline, so no segment cuts across the
            // box.
            var mid = new Point((main[i - 1].X + main[i].X) / 2, (main[i - 1].Y + main[i].Y) / 2);
            Assert.True(outline.Distance(mid) < 1e-9, $"segment {i} leaves the outline");
        }
        // Each join point starts a closed turning circle.
        Assert.Equal(Pts(40, 3, 60, 3), Rd(paths.Skip(1).Select(c => c[0]).OrderBy(c => c.X).ToList()));
        Assert.All(paths.Skip(1), c => Assert.Equal(c[0], c.Last()));

        // A line at y 10 misses the box, so neither paths nor points come back.
        var miss = AGENGINE.AGE_OBSTACLES_EXTRA(Rect(40, -5, 60, 5), Pts(0, 10, 100, 10), 3, new Coordinate(50, 20));
        Assert.Empty(miss.CORDSSAIDA);
        Assert.Empty(miss.PONTOS);
    }

    [Fact]
    public void LineIsKeptWhenNoObstacleIsLeftToCut()
    {
        // An outline whose last point is not its first leaves the line whole, the same as an empty
        // obstacle list.
        var open = new List<List<Coordinate>> { Pts(40, -5, 60, -5, 60, 5, 40, 5) };
        Assert.Equal(Line(), AGENGINE.AGE_OBSTACLES(new List<List<Coordinate>>(), Line(), null, 2, 3, true, false, new Coordinate(0, 0)).Item1);
        Assert.Equal(Line(), AGENGINE.AGE_OBSTACLES(open, Line(), null, 2, 3, true, false, new Coordinate(0, 0)).Item1);
    }

    [Fact]
    public void ExtraPathIsEmptyWhenNoCircleMeetsTheKeptPiece()
    {
        // The line dips into the obstacle through its top side, with the reference point above it.
        var (paths, points) = AGENGINE.AGE_OBSTACLES_EXTRA(Rect(40, -5, 60, 5), Pts(45, 20, 50, 0, 55, 20), 3, new Coordinate(50, 20));
        Assert.Empty(paths);
        Assert.Empty(points);
    }
}
