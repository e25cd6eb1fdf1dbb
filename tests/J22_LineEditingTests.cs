/*
 * Checks the line-editing routines of AGENGINE on small hand-built coordinate lists: inward
 * offsets of outlines, buffers, tie points, end extraction, segment removal, trimming and cutting
 * by boundaries, splitting, extending, stretching, and measuring along a line. Each test gives its
 * input as flat x, y pairs and compares the result with the exact coordinates it expects, so each
 * case can be traced by hand.
 */
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J22_LineEditingTests
{
    [Fact]
    public void ShrinkingASquareByTenGivesTheInnerSquare()
    {
        // The square is given open: four corners, without the first one repeated at the end.
        var square = Pts(0, 0, 100, 0, 100, 100, 0, 100);
        // Each side moves 10 inward, so the corners land at 10 and 90. The result starts at
        // (10,10), goes up the left side, and repeats (10,10) at the end, five points in all.
        Assert.Equal(Pts(10, 10, 10, 90, 90, 90, 90, 10, 10, 10), Rd(AGENGINE.AGE_AFASTA(square, 10)));
        // The call appends the closing point to the caller's own list, so its count goes from 4 to
        // 5.
        Assert.Equal(5, square.Count); // closed in place

        // A shrink that splits the outline gives one list per part.
        var parts = AGENGINE.AGE_AFASTA_BDY(Pts(0, 0, 100, 0, 100, 30, 60, 30, 60, 4, 40, 4, 40, 30, 0, 30), 5);
        // The strip is 100 by 30, with a notch from x 40 to 60 that reaches down to y 4. Shrinking
        // by 5 removes the 4-unit floor under the notch, leaving parts from x 5 to 35 and from 65
        // to 95, each between y 5 and 25.
        Assert.Equal(new[] { "5 5 35 25", "65 5 95 25" }, parts.Select(p => $"{p.Min(c => c.X)} {p.Min(c => c.Y)} {p.Max(c => c.X)} {p.Max(c => c.Y)}"));
    }

    [Fact]
    public void BufferOfARingClosedByAnEqualCopyIsAPolygon()
    {
        var ring = Pts(0, 0, 10, 0, 10, 10, 0, 10, 0, 0); // the closing point is a separate object
        // With false the shapes stay unmerged. The ring must still come back as one outline.
        var outline = Assert.Single(AGENGINE.AGE_BUFFER(Lines(ring), 1, false));
        // No outline point lies strictly inside the square, so the ring was buffered as a filled
        // polygon and not as a hollow band along its edge.
        Assert.DoesNotContain(outline, p => p.X > 0 && p.X < 10 && p.Y > 0 && p.Y < 10);
        // Every outline point must lie near the buffer distance 1 from the filled square, within
        // the tolerance given.
        Assert.All(outline, p => Assert.InRange(new Polygon(new LinearRing(ring.ToArray())).Distance(new Point(p)), 0.95, 1.01));

        // Two overlapping line buffers and a point's disc: merged they give two outlines.
        var shapes = Lines(Pts(0, 0, 10, 0), Pts(5, 0, 20, 0), Pts(50, 50));
        // Unmerged, each of the three shapes keeps its own outline.
        Assert.Equal(3, AGENGINE.AGE_BUFFER(shapes, 1, false).Count);
        // Merged, the buffers of the lines from 0 to 10 and from 5 to 20 overlap and join into one
        // outline, while the disc at (50,50) stays apart, giving 2.
        Assert.Equal(2, AGENGINE.AGE_BUFFER(shapes, 1, true).Count);
    }

    [Fact]
    public void TiePointsGoInsideTheLineFromEachEnd()
    {
        // Tie points go 5 inside each end of the 100-long line, at x 5 and x 95.
        Assert.Equal(Pts(0, 0, 5, 0, 95, 0, 100, 0), Rd(AGENGINE.AGE_TIE_ENDPOINTS(Pts(0, 0, 100, 0), 5)));
        // A line of length 8 is shorter than 2 × 5, so it comes back unchanged.
        Assert.Equal(Pts(0, 0, 8, 0), Rd(AGENGINE.AGE_TIE_ENDPOINTS(Pts(0, 0, 8, 0), 5)));
    }

    [Fact]
    public void ExtractExtTakesThePieceAtTheChosenEnd()
    {
        // true takes the last 10 units of the line, from 90 to 100.
        Assert.Equal(Pts(90, 0, 100, 0), Rd(AGENGINE.AGE_EXTRACT_EXT(Pts(0, 0, 50, 0, 100, 0), 10, true)));
        // false takes the first 10 units instead.
        Assert.Equal(Pts(0, 0, 10, 0), Rd(AGENGINE.AGE_EXTRACT_EXT(Pts(0, 0, 50, 0, 100, 0), 10, false)));
        // A length of 60 runs past the vertex at 50, so that vertex is kept and the piece has
        // three points.
        Assert.Equal(Pts(0, 0, 50, 0, 60, 0), Rd(AGENGINE.AGE_EXTRACT_EXT(Pts(0, 0, 50, 0, 100, 0), 60, false)));
    }

    [Fact]
    public void RemoveSegmentKeepsThePartBeforeOrAfterThePoint()
    {
        var line = Pts(0, 0, 10, 0, 20, 0);
        // Mode 0 keeps the line from its start up to (15,0), including the vertex at 10.
        Assert.Equal(Pts(0, 0, 10, 0, 15, 0), Rd(AGENGINE.AGE_REMOVE_SEGMENT(line, new Coordinate(15, 0), 0)));
        // Mode 1 keeps the line from (15,0) to its end.
        Assert.Equal(Pts(15, 0, 20, 0), Rd(AGENGINE.AGE_REMOVE_SEGMENT(line, new Coordinate(15, 0), 1)));
        // The point (15,5) lies 5 off the line, and no piece is returned.
        Assert.Empty(AGENGINE.AGE_REMOVE_SEGMENT(line, new Coordinate(15, 5), 1));
    }

    [Fact]
    public void LinesAreCutAndTrimmedByBoundaries()
    {
        var lines = Lines(Pts(-10, 5, 110, 5), Pts(200, 0, 300, 0));
        // With false, only the part inside the 100 by 100 square survives, and the line lying
        // wholly outside is dropped.
        Assert.Equal(Lines(Pts(0, 5, 100, 5)), AGENGINE.AGE_TRIM(Lines(Rect(0, 0, 100, 100)), lines, false));
        // With true, only the outside parts survive: both ends of the first line and all of the
        // second.
        Assert.Equal(Lines(Pts(-10, 5, 0, 5), Pts(100, 5, 110, 5), Pts(200, 0, 300, 0)), AGENGINE.AGE_TRIM(Lines(Rect(0, 0, 100, 100)), lines, true));

        // AGE_CUT_LINE closes an open boundary and drops pieces of length 1 or less.
        var cut = AGENGINE.AGE_CUT_LINE(Pts(-10, 5, 110, 5, 110, 99.5, 99.5, 99.5, 99.5, 101, -10, 101), Lines(Pts(0, 0, 100, 0, 100, 100, 0, 100)));
        // The cut line is first line, and the boundary is the open square. Inside it the line
        // leaves a 100-long piece along y 5 and a bent piece through (99.5,99.5) of 0.5 plus 0.5.
        // That second piece has length exactly 1 and is dropped.
        Assert.Equal(Lines(Pts(0, 5, 100, 5)), cut);
    }

    [Fact]
    public void SplittingARingJoinsThePiecesAtItsStart()
    {
        var pieces = AGENGINE.AGE_SPLIT_LS_BYPOINTS(Rect(0, 0, 10, 10), new[] { new Coordinate(5, 0), new Coordinate(5, 10) });
        // Rect runs (0,0), (10,0), (10,10), (0,10), (0,0). The piece that crosses the start corner
        // comes back whole, from (5,10) through (0,0) to (5,0), and is not split into two.
        Assert.Equal(Lines(Pts(5, 0, 10, 0, 10, 10, 5, 10), Pts(5, 10, 0, 10, 0, 0, 5, 0)), pieces);
        // Even the split point (15,1), which lies 1 off the line, still yields a third piece.
        Assert.Equal(3, AGENGINE.AGE_SPLIT_LS_BYPOINTS(Pts(0, 0, 10, 0, 20, 0), new[] { new Coordinate(5, 0), new Coordinate(15, 1) }).Count);
    }

    [Fact]
    public void CurvesAreExtendedAtTheEndNearerThePoint()
    {
        // (-1,1) is nearer the start, so only the start is extended, by 5 to (-5,0).
        Assert.Equal(Pts(-5, 0, 0, 0, 10, 0), Rd(AGENGINE.AGE_EXTEND_CURVE(Pts(0, 0, 10, 0), 5, new Coordinate(-1, 1))));
        // A point exactly at the start is expected to extend both ends by 5.
        Assert.Equal(Pts(-5, 0, 0, 0, 10, 0, 15, 0), Rd(AGENGINE.AGE_EXTEND_CURVE(Pts(0, 0, 10, 0), 5, new Coordinate(0, 0))));
        // A negative distance shortens both ends by 3.
        Assert.Equal(Pts(3, 0, 7, 0), Rd(AGENGINE.AGE_EXTEND_CURVE(Pts(0, 0, 10, 0), -3, new Coordinate(0, 0))));
        // (20,40) is nearer the end, so the last segment grows by 5 along its own direction, from
        // y 30 to y 35.
        Assert.Equal(Pts(10, 10, 20, 10, 20, 35), Rd(AGENGINE.AGE_STRETCH_LINE(Pts(10, 10, 20, 10, 20, 30), 5, new Coordinate(20, 40))));
        // Both ends run on to the open square's sides at x 0 and x 100, and the original end
        // vertices are kept.
        Assert.Equal(Pts(0, 50, 10, 50, 90, 50, 100, 50), Rd(AGENGINE.AGE_STRETCH_CUT(Pts(10, 50, 90, 50), Pts(0, 0, 100, 0, 100, 100, 0, 100))));
    }

    [Fact]
    public void PointsAndDistancesAlongALine()
    {
        // An L shape of total length 20: 10 along x, then 10 up.
        var l = Pts(0, 0, 10, 0, 10, 10);
        // A distance of 15 is 10 along the first segment plus 5 up the second.
        Assert.Equal(new Coordinate(10, 5), AGENGINE.AGE_POINTATDIST(l, 15));
        // A distance of 25 is more than the length of 20, and the expected point is the start.
        Assert.Equal(new Coordinate(0, 0), AGENGINE.AGE_POINTATDIST(l, 25));
        // The reverse lookup gives 15, checked to 9 decimal places.
        Assert.Equal(15, AGENGINE.AGE_DISTATPOINT(l, new Coordinate(10, 5)), 9);
        // (14,3) projects onto the vertical segment at x 10.
        Assert.Equal(new Coordinate(10, 3), AGENGINE.AGE_CLOSEST_POINT(l, new Coordinate(14, 3)));
        // The new start (10,5) both opens and closes the ring. The old start (0,0) shows up twice:
        // once as the old closing point and once as the old first point.
        Assert.Equal(Pts(10, 5, 10, 10, 0, 10, 0, 0, 0, 0, 10, 0, 10, 5), Rd(AGENGINE.AGE_MUDA_INICIO(Rect(0, 0, 10, 10), new Coordinate(10, 5))));
        // 5 from the 3-4-5 line plus 10 from the other line.
        Assert.Equal(15, AGENGINE.AE_LENGTH_FEATURES(Lines(Pts(0, 0, 3, 4), Pts(0, 0, 10, 0))), 9);
    }

    [Fact]
    public void EnclosedAreasAreThePiecesOfAFieldSplitByACurve()
    {
        // The cut at x 4 crosses the whole 10 by 10 field, splitting it into parts of 4 × 10 and 6
        // × 10.
        var (pieces, areas) = AGENGINE.AGE_ENCLOSED_AREAS(Lines(Rect(0, 0, 10, 10)), Lines(Pts(4, -1, 4, 11)));
        Assert.Equal(2, pieces.Count);
        // Areas are rounded to 3 decimals and sorted, so the order of the pieces does not matter.
        Assert.Equal(new[] { 40.0, 60 }, areas.Select(a => System.Math.Round(a, 3)).OrderBy(a => a));
    }

    [Fact]
    public void SplitPointsOnTheEndsOrRepeatedStillSplit()
    {
        // The split points on the two ends add no empty pieces. Both off-line points near x 10
        // give a single split there.
        var pieces = AGENGINE.AGE_SPLIT_LS_BYPOINTS(Pts(0, 0, 10, 0, 20, 0), new[] { new Coordinate(0, 0), new Coordinate(10, 1), new Coordinate(10, -1), new Coordinate(20, 0) });
        Assert.Equal(Lines(Pts(0, 0, 10, 0), Pts(10, 0, 20, 0)), pieces);
    }
}
