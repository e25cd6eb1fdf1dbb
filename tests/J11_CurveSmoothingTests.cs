/*
 * Tests AGENGINE's curve tools: spacing control, smoothing, vertex reduction, resampling, Bezier
 * and spline curves, and finding points along lines. Xs rounds X to six places, so results on
 * lines along the X axis compare exactly. One test runs its call in a task with a timeout, so a
 * call that never returns fails the test instead of stalling the run. Another reaches a private
 * method by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J11_CurveSmoothingTests
{
    static double[] Xs(List<Coordinate> c) => c.Select(p => Math.Round(p.X, 6)).ToArray();

    [Fact]
    public async Task ControlSpacesOfAClosedSquareReturnsPoints2_5Apart()
    {
        // The closing segment of the ring has zero length: the call must still return.
        var task = Task.Run(() => AGENGINE.AGE_CONTROL_SPACES(Rect(0, 0, 10, 10), 3, 3));
        // Racing the call against a 20 s delay turns a hang into a failed assertion. The task
        // itself is not cancelled.
        Assert.True(await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(20))) == task, "AGE_CONTROL_SPACES did not return");
        var pts = await task;
        // The perimeter of 40 with points 2.5 apart gives 16 points. Every consecutive pair is 2.5
        // apart, the corners included.
        Assert.Equal(16, pts.Count);
        Assert.Equal(new double[] { 0, 2.5, 5, 7.5 }, Xs(pts.GetRange(0, 4)));
        for (int i = 1; i < pts.Count; i++)
            Assert.Equal(2.5, pts[i].Distance(pts[i - 1]), 6);
    }

    [Fact]
    public void ControlSpacesKeepsShortSegmentsAndEndsAnOpenLineOnItsLastPoint()
    {
        // The 2 m segment is kept whole, and the 10 m segment becomes two 5 m steps ending on the
        // last point, 12.
        Assert.Equal(new double[] { 0, 2, 7, 12 }, Xs(AGENGINE.AGE_CONTROL_SPACES(Pts(0, 0, 2, 0, 12, 0), 3, 5)));
    }

    [Fact]
    public void SmoothCurveKeepsSectionsWithinTheSpacingLimits()
    {
        var pts = AGENGINE.AGE_SMOOTH_CURVE(Pts(0, 0, 50, 0, 100, 0), 10, 5, 10, 170, 0.9);
        Assert.True(pts[0].Equals2D(new Coordinate(0, 0)));
        Assert.Equal(100, pts.Last().X, 6);
        for (int i = 1; i < pts.Count; i++)
            Assert.InRange(pts[i].Distance(pts[i - 1]), 0.1, 10 + 1e-6);
        // A line a whole number of steps long ends on its end point once.
        Assert.Equal(new double[] { 90, 95, 100 }, Xs(AGENGINE.AddPlineSuave(Pts(0, 0, 100, 0), 5, 5, 170)).Skip(18));
    }

    [Fact]
    public void MinimizeAndSimplifyDropOnlyStraightOrFlatVertices()
    {
        var line = Pts(0, 0, 5, 0, 10, 0, 10, 10);
        // (5, 0) lies on a straight run and is dropped, while the corner (10, 0) stays. With
        // precision 0 only two points remain.
        Assert.Equal(new double[] { 0, 10, 10 }, Xs(AGENGINE.AGE_MINIMIZE_VERTICES(line)));
        Assert.Equal(new double[] { 0, 10 }, Xs(AGENGINE.AGE_MINIMIZE_VERTICES_PREC(line, 0)));
        // The middle point is 0.05 off the chord, which is within 0.1, so it goes.
        Assert.Equal(2, AGENGINE.AGE_SIMPLIFY_CURVE(Pts(0, 0, 5, 0.05, 10, 0), 0.1).Count);
        // When cut to four points, the vertex 0.02 off its neighbours' chord is dropped and (5, 1)
        // stays.
        Assert.Equal(new double[] { 0, 5, 10, 20 }, Xs(AGENGINE.AGE_SIMPLIFY_TONUM(Pts(0, 0, 5, 1, 10, 0, 15, 0.02, 20, 0), 4)));
        Assert.Equal(new double[] { 0, 2.5, 5, 7.5, 10 }, Xs(AGENGINE.AGE_DENSIFY_CURVE(Pts(0, 0, 10, 0), 2.5)));
    }

    [Fact]
    public void ResamplersSplitASegmentIntoEqualPieces()
    {
        // AGK_CURVE_SAMPLE with 3 makes three equal pieces. AGE_SUBDIVIDE with 3 gives four 2.5 m
        // pieces and with 10 only the two ends. AGE_MILTIVERTEX_LINE with 10 returns nothing at
        // all.
        Assert.Equal(new[] { 0, 10 / 3.0, 20 / 3.0, 10 }.Select(v => Math.Round(v, 6)), Xs(AGENGINE.AGK_CURVE_SAMPLE(Pts(0, 0, 10, 0), 3)));
        Assert.Equal(new double[] { 0, 2.5, 5, 7.5, 10 }, Xs(AGENGINE.AGE_SUBDIVIDE(new Coordinate(0, 0), new Coordinate(10, 0), 3)));
        Assert.Equal(2, AGENGINE.AGE_SUBDIVIDE(new Coordinate(0, 0), new Coordinate(10, 0), 10).Count);
        Assert.Equal(4, AGENGINE.AGE_MILTIVERTEX_LINE(new Coordinate(0, 0), new Coordinate(10, 0), 3).Count);
        Assert.Empty(AGENGINE.AGE_MILTIVERTEX_LINE(new Coordinate(0, 0), new Coordinate(10, 0), 10));
        // Without the flag four points come back. With the flag the 100 m line is cut evenly into
        // 25 m pieces.
        Assert.Equal(4, AGENGINE.AGE_ADJUST_SPACING(Pts(0, 0, 100, 0), 30, false).Count);
        Assert.Equal(new double[] { 0, 25, 50, 75, 100 }, Xs(AGENGINE.AGE_ADJUST_SPACING(Pts(0, 0, 100, 0), 30, true)));
    }

    [Fact]
    public void BezierOfTwoPointsIsStraightAndSpacedOnRequest()
    {
        var pts = AGENGINE.AGE_BEZIER_CURVE(Pts(0, 0, 10, 0), 1, true, 3);
        Assert.Equal(new double[] { 0, 2.5, 5, 7.5, 10 }, Xs(pts));
        Assert.All(pts, p => Assert.Equal(0, p.Y, 6));
        // The spline through four collinear points adds one point in each span, at 0.375, 1.5 and
        // 2.625.
        Assert.Equal(new[] { 0, 0.375, 1, 1.5, 2, 2.625, 3 }, Xs(AGENGINE.AGK_SPL_BY_POINTS(Pts(0, 0, 1, 0, 2, 0, 3, 0))));
    }

    [Fact]
    public void PointsOnCurves()
    {
        var (xs, ys) = AGENGINE.InterpolateXY(new double[] { 0, 3, 6 }, new double[] { 0, 4, 8 }, 5);
        Assert.Equal(new[] { 0, 1.5, 3, 4.5, 6 }, xs.Select(v => Math.Round(v, 6)));
        Assert.Equal(new double[] { 0, 2, 4, 6, 8 }, ys.Select(v => Math.Round(v, 6)));
        // X and Y arrays of different lengths throw ArgumentException.
        Assert.Throws<ArgumentException>(() => AGENGINE.InterpolateXY(new double[] { 0, 1 }, new double[] { 0 }, 5));
        // A distance of 15 covers 10 on the first leg and 5 up the second, which gives (10, 5).
        // Past the 10 m end of a single segment, the start (0, 0) comes back.
        Assert.True(new Coordinate(10, 5).Equals2D(AGENGINE.GetPointAtDist(Pts(0, 0, 10, 0, 10, 10), 15), 1e-9));
        Assert.True(new Coordinate(0, 0).Equals2D(AGENGINE.GetPointAtDist(Pts(0, 0, 10, 0), 15)));
        // A cubic Bezier at t = 0.5 weights its control points 1/8, 3/8, 3/8 and 1/8. That gives x
        // = (30 + 10) / 8 = 5 and y = (30 + 30) / 8 = 7.5.
        Assert.True(new Coordinate(5, 7.5).Equals2D(AGENGINE.GetPoint(0.5, new Coordinate(0, 0), new Coordinate(0, 10), new Coordinate(10, 10), new Coordinate(10, 0)), 1e-9));
        Assert.Equal(90, AGENGINE.RG2ANG(5, 10), 9);
    }

    [Fact]
    public void SampleCurveMeasuresEachTurnFromThePreviousVertex()
    {
        // On a straight line every step meets the angle, so each takes the shortest length.
        var sample = typeof(AGENGINE).GetMethod("AGKSampleCurve", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var pts = (List<Coordinate>)sample.Invoke(null, new object[] { Pts(100, 100, 200, 100), 2.0, 5.0, 170.0, 0.9 });
        // The steps from 100 use 2, the shortest length passed in.
        Assert.Equal(new double[] { 100, 102, 104, 106 }, Xs(pts.GetRange(0, 4)).Select(x => Math.Round(x, 1)));
    }
}
