/*
 * Checks how AGENGINE splits polylines by vertex count, corner angle and length, flags short,
 * long, sharp and tight spots on a curve, and clips a line to a polygon shrunk by a buffer. Ten
 * and Xs give a straight test line and compare results by rounded x values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J15_BreakingLinesTests
{
    /// <summary>
    /// Ten vertices on the x axis at x = 0 to 9, one apart.
    /// </summary>
    static List<Coordinate> Ten() => Enumerable.Range(0, 10).Select(i => new Coordinate(i, 0)).ToList();
    /// <summary>
    /// Rounding to 6 decimals keeps floating noise from the cuts out of array equality.
    /// </summary>
    static double[] Xs(List<Coordinate> c) => c.Select(p => Math.Round(p.X, 6)).ToArray();

    [Fact]
    public void BreakByVerticesMakesPiecesSharingTheirEnds()
    {
        // With a count of 4 each piece starts on the previous piece's last vertex, so 0–3, 3–6,
        // 6–9; 9 leaves a remainder 8–9, 10 keeps the whole line, and 1 gives nothing.
        var cuts = AGENGINE.AGE_BREAK_BYVERTICES(Ten(), 4);
        Assert.Equal(new[] { new double[] { 0, 1, 2, 3 }, new double[] { 3, 4, 5, 6 }, new double[] { 6, 7, 8, 9 } }, cuts.Select(Xs));
        Assert.Equal(new[] { new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, new double[] { 8, 9 } }, AGENGINE.AGE_BREAK_BYVERTICES(Ten(), 9).Select(Xs));
        Assert.Equal(new[] { Xs(Ten()) }, AGENGINE.AGE_BREAK_BYVERTICES(Ten(), 10).Select(Xs));
        Assert.Empty(AGENGINE.AGE_BREAK_BYVERTICES(Ten(), 1));
    }

    [Fact]
    public void BreakByAngleSplitsAtSharpCorners()
    {
        // With 100 as the limit, the right-angle corners at (10,0) and (10,10) split the line,
        // while the straight vertex at (20,10) does not.
        var cuts = AGENGINE.AGE_BREAK_BYANGLE(Pts(0, 0, 10, 0, 10, 10, 20, 10, 30, 10), 100);
        Assert.Equal(new[] { Pts(0, 0, 10, 0), Pts(10, 0, 10, 10), Pts(10, 10, 20, 10, 30, 10) }, cuts);
        var two = Pts(0, 0, 1, 0);
        // A two-point line comes back as the same list instance, not a copy.
        Assert.Same(two, Assert.Single(AGENGINE.AGE_BREAK_BYANGLE(two, 100)));
    }

    [Fact]
    public void BreakByDistanceMakesEqualPiecesNoLongerThanAsked()
    {
        // 25 long with a limit of 10 gives 3 equal pieces of about 8.333; 45 long gives 5 pieces
        // of 9, starting at -20, -11, -2, 7, 16.
        var cuts = AGENGINE.AGE_BREAK_BYDIST(Pts(0, 0, 25, 0), 10);
        Assert.Equal(3, cuts.Count);
        Assert.All(cuts, c => Assert.Equal(25 / 3.0, new LineString(c.ToArray()).Length, 0.003));
        Assert.Single(AGENGINE.AGE_BREAK_BYDIST(Pts(0, 0, 5, 0), 10));
        // The cuts fall between the pieces, not on the origin the line passes through.
        Assert.Equal(new double[] { -20, -11, -2, 7, 16 }, AGENGINE.AGE_BREAK_BYDIST(Pts(-20, 0, 25, 0), 10).Select(c => System.Math.Round(c[0].X, 2)));
    }

    [Fact]
    public void EvalCurveFlagsShortLongSharpAndTightSpots()
    {
        // Segment lengths are 1, 10, 10: the first is under 2, the others over 5, and the 90°
        // corner at (11,0) is caught by both the angle and the radius check.
        var (shortSeg, longSeg, angle, radius) = AGENGINE.AGE_EVAL_CURVE(Pts(0, 0, 1, 0, 11, 0, 11, 10), 2, 5, 120, 10);
        Assert.Equal(new[] { Pts(0, 0, 1, 0) }, shortSeg);
        Assert.Equal(new[] { Pts(1, 0, 11, 0), Pts(11, 0, 11, 10) }, longSeg);
        Assert.Equal(Pts(11, 0), angle);
        Assert.Equal(Pts(11, 0), radius);
        // A length equal to the limit counts as short.
        Assert.True(AGENGINE.AGE_IS_LINE_SHORT(Pts(0, 0, 10, 0), 10));
        Assert.False(AGENGINE.AGE_IS_LINE_SHORT(Pts(0, 0, 10, 0), 9.9));
    }

    [Fact]
    public void CutByBufferKeepsThePartInsideTheShrunkPolygon()
    {
        // Shrinking the 100 square by 5 clips the line to x 5..95; shrinking by 60 exceeds its
        // half width of 50 and leaves nothing.
        var cut = AGENGINE.AGE_CUT_BYBUFFER(Pts(-10, 50, 110, 50), Pts(0, 0, 100, 0, 100, 100, 0, 100), 5);
        Assert.Equal(new double[] { 5, 95 }, Xs(cut));
        Assert.Empty(AGENGINE.AGE_CUT_BYBUFFER(Pts(-10, 50, 110, 50), Rect(0, 0, 100, 100), 60));
    }

    [Fact]
    public void CutByBufferJoinsPiecesAlongTheLineItself()
    {
        // A bent line through both arms of a U: the stretch between the arms keeps its bend.
        var u = Pts(0, 0, 40, 0, 40, 80, 60, 80, 60, 0, 100, 0, 100, 100, 0, 100, 0, 0);
        // The line falls from (-10,50) with slope -0.5, so it meets the inset edge x = 5 at y
        // 42.5; the bend at (50,20) lies in the notch yet is kept.
        Assert.Equal(Pts(5, 42.5, 50, 20, 95, 42.5), Rd(AGENGINE.AGE_CUT_BYBUFFER(Pts(-10, 50, 50, 20, 110, 50), u, 5)));
    }
}
