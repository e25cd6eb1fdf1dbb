/*
 * Checks the tools that compare planned and executed lines: the midline between two lines, segment
 * intersection, splitting an executed line by a planned corridor, pairing neighbours, summing
 * overlapping areas, and finding near, far and too-close stretches. Lines, Pts and Rect from
 * Support build the inputs.
 */
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J18_PlannedExecutedTests
{
    [Fact]
    public void MidlineLiesHalfwayBetweenTwoCloseLines()
    {
        Assert.Equal(Pts(0, 5, 50, 5, 100, 5), Rd(AGENGINE.AGE_MIDLIN(Pts(0, 0, 100, 0), Pts(0, 10, 100, 10), 20)));
        Assert.Empty(AGENGINE.AGE_MIDLIN(Pts(0, 0, 100, 0), Pts(0, 10, 100, 10), 5));
        // The 0.25 m end extensions are dropped: the midline of two 100 m axes runs 100 m.
        Assert.Equal(100, new LineString(AGENGINE.AGE_MIDLIN(Pts(0, 0, 80, 60), Pts(-9.6, 12.8, 70.4, 72.8), 20).ToArray()).Length, 6);

        // The diagonals of a 10 square meet at (5,5); parallel lines report false with (0,0).
        Assert.Equal((true, new Coordinate(5, 5)), AGENGINE.AGE_LINES_INTERSECTION(new Coordinate(0, 0), new Coordinate(10, 10), new Coordinate(0, 10), new Coordinate(10, 0)));
        Assert.Equal((false, new Coordinate(0, 0)), AGENGINE.AGE_LINES_INTERSECTION(new Coordinate(0, 0), new Coordinate(10, 0), new Coordinate(0, 1), new Coordinate(10, 1)));
    }

    [Fact]
    public void AdhereSplitsTheExecutedLineAtThePlannedCorridor()
    {
        // The corridor of 2 ends at y 2, so the inside part is 50 + 1 = 51 long and the outside
        // part 8 + 50 = 58.
        var (inside, outside, lenIn, lenOut) = AGENGINE.AGE_ADHERE(Lines(Pts(0, 0, 100, 0)), Lines(Pts(0, 1, 50, 1, 50, 10, 100, 10)), 2);
        Assert.Equal(Pts(0, 1, 50, 1, 50, 2), Assert.Single(inside));
        Assert.Equal(Pts(50, 2, 50, 10, 100, 10), Assert.Single(outside));
        Assert.Equal(51, lenIn, 9);
        Assert.Equal(58, lenOut, 9);
    }

    [Fact]
    public void ProcessaPairsOnlyNeighbouringLines()
    {
        // Only y 0 and y 10 lie within 15 of each other, and the pair keeps the input order.
        var pair = Assert.Single(AGENGINE.AGE_PROCESSA(Lines(Pts(0, 0, 100, 0), Pts(0, 10, 100, 10), Pts(0, 100, 100, 100)), 15));
        Assert.Equal(Pts(0, 0, 100, 0), pair[0]);
        Assert.Equal(Pts(0, 10, 100, 10), pair[1]);
    }

    [Fact]
    public void OverlapAppSumsEveryAreaAndEachOverlapOnce()
    {
        // A U of 250 m2 crossed by an 80 m2 bar through both arms: two overlaps of 20 m2.
        var u = Pts(0, 0, 30, 0, 30, 10, 20, 10, 20, 5, 10, 5, 10, 10, 0, 10, 0, 0);
        // The U is 300 - 50 = 250 m² and the bar 40 × 2 = 80, so 330 in all; the bar crosses each
        // 10-wide arm over 2 m, giving two overlaps of 20.
        var (overlaps, areas, overlapArea) = AGENGINE.AGE_OVERLAP_APP(Lines(u, Rect(-5, 6, 35, 8)));
        Assert.Equal(2, overlaps.Count);
        Assert.Equal(330, areas, 9);
        Assert.Equal(40, overlapArea, 9);
    }

    [Fact]
    public void ParallelismFindsNearAndFarStretches()
    {
        // Lines at y 0 and 3 are within 4 of each other and count as near; the line at 13 is 10
        // from its neighbour and counts as far.
        var (far, near, _, _) = AGENGINE.AGE_PARALLELISM(Lines(Pts(0, 0, 100, 0), Pts(0, 3, 100, 3), Pts(0, 13, 100, 13)), 4, 8);
        Assert.Equal(Pts(0, 13, 100, 13), Assert.Single(far, l => l.Count > 0));
        Assert.Equal(Lines(Pts(0, 0, 100, 0), Pts(0, 3, 100, 3)), near.Where(l => l.Count > 0));

        var centre = AGENGINE.AGE_PARALLELISM(Pts(0, 0, 100, 0), Pts(0, 1, 100, 1), 0, 0, 3);
        Assert.All(centre, p => Assert.Equal(0.5, p.Y, 9));
        Assert.Equal(0.25, centre[0].X, 9);
        Assert.Equal(99.75, centre.Last().X, 9);
    }

    [Fact]
    public void TooCloseStretchesAreReportedAndCutFromTheEarlierLine()
    {
        List<List<Coordinate>> Input() => Lines(Pts(0, 0, 100, 0), Pts(50, 3, 100, 3));
        // Line 0 comes within 4.98 of line 1 from x = 50 - sqrt(4.98^2 - 3^2), about 46.

        var close = AGENGINE.AGE_TOO_CLOSE(Input(), 5);
        Assert.Equal(2, close.Count);
        Assert.InRange(close[0][0].X, 46, 46.1);
        Assert.Equal(Pts(50, 3, 100, 3), close[1]);

        var cut = AGENGINE.AGE_CUT_TOO_CLOSE(Input(), 5);
        Assert.InRange(Assert.Single(cut[0]).Last().X, 46, 46.1);
        Assert.Equal(Pts(50, 3, 100, 3), Assert.Single(cut[1]));
    }

    [Fact]
    public void OverlapAppNamesEachTotal()
    {
        var r = AGENGINE.AGE_OVERLAP_APP(Lines(Rect(0, 0, 10, 10), Rect(5, 0, 15, 10)));
        // Two 100 m² squares give 200, and 50 matches the 5 × 10 strip they share.
        Assert.Equal(200, r.AREA_TOTAL_CORREDOR, 9);
        Assert.Equal(50, r.COMPRIMENTO_TOTAL, 9);
    }

    [Fact]
    public void ParallelismAddsItsInnerVerticesInsideTheEnds()
    {
        var a = Pts(0, 0, 100, 0);
        // The call inserts vertices at x 0.25 and 99.75 into the caller's first line in place.
        AGENGINE.AGE_PARALLELISM(a, Pts(0, 1, 100, 1), 0, 0, 3);
        Assert.Equal(Pts(0, 0, 0.25, 0, 99.75, 0, 100, 0), Rd(a));
    }
}
