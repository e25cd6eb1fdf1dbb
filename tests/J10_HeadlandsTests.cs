/*
 * Tests headland generation in AGENGINE: offset passes around a field, optional crop rows beside
 * each pass, the pfa ring, side extension, the transition that joins rings into one line and the
 * shortest path along a headland. Edges keeps the first value of each ring's box. On the 0 to 100
 * square that value is the offset itself: 2 for a ring 2 m in, -2 for a ring 2 m out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J10_HeadlandsTests
{
    static double[] Edges(List<List<Coordinate>> rings) => rings.Select(r => Box(r)[0]).ToArray();
    static List<List<Coordinate>> Square() => new List<List<Coordinate>> { Rect(0, 0, 100, 100) };

    [Fact]
    public void NegativeSpacingPutsPassesInside()
    {
        var (passes, crops, pfa, pfaCrop) = AGENGINE.AGE_HEADLANDS(Square(), 2, -4, false, 0, 0, false);
        // With spacing -4 the first pass lies half a spacing in, at 2, and the next lies 4 m
        // further in, at 6. The pfa ring lies at 8, two full spacings in.
        Assert.Equal(new double[] { 2, 2, 98, 98 }, Box(passes[0]));
        Assert.Equal(new double[] { 6, 6, 94, 94 }, Box(passes[1]));
        Assert.Equal(new double[] { 8 }, Edges(pfa));
        // No crop rows were asked for, so both crop lists are empty.
        Assert.Empty(crops);
        Assert.Empty(pfaCrop);
    }

    [Fact]
    public void PositiveSpacingGrowsOutwardWithCropRowsOnBothSides()
    {
        var (passes, crops, pfa, pfaCrop) = AGENGINE.AGE_HEADLANDS(Square(), 1, 4, true, 3, 1, false);
        // A positive spacing puts the pass 2 m out. Three rows 1 m apart take the pass line and 1
        // m on either side of it, at -3 and -1. With crop on, the pfa ring 4 m out goes to the
        // crop list.
        Assert.Equal(new double[] { -2 }, Edges(passes));
        Assert.Equal(new double[] { -2, -3, -1 }, Edges(crops));
        Assert.Empty(pfa);
        Assert.Equal(new double[] { -4 }, Edges(pfaCrop));
        // An even number of rows leaves the pass itself out and starts half a spacing from it.
        Assert.Equal(new double[] { -2.5, -1.5 }, Edges(AGENGINE.AGE_HEADLANDS(Square(), 1, 4, true, 2, 1, false).Item2));
    }

    [Fact]
    public void ExtendHeadlandsSplitsAtCornersAndDropsShortSides()
    {
        var sides = AGENGINE.AGE_EXTEND_HEADLANDS(Pts(0, 0, 100, 0, 100, 10, 0, 10), 120, 20, 5);
        // The open 100 × 10 outline splits at its corners and the 10 m sides are dropped. Each
        // long side is stretched 5 m past both ends and keeps its own vertices.
        Assert.Equal(2, sides.Count);
        Assert.Equal(Pts(-5, 0, 0, 0, 100, 0, 105, 0), Rd(sides[0]));
        Assert.Equal(Pts(105, 10, 100, 10, 0, 10, -5, 10), Rd(sides[1]));
    }

    [Fact]
    public void TransitionCutsTheHeadlandsAtTheCurveAndBridgesThemIntoOneSpiral()
    {
        var rings = new List<List<Coordinate>> { Rect(0, 0, 100, 100), Rect(4, 4, 96, 96) };
        // A single line bridges the two rings where the curve crosses them. It runs from about
        // (50.25, 0) on the outer ring to about (49.75, 4) on the inner one.
        var line = Assert.Single(AGENGINE.AGE_HEADLAND_TRANSITION(rings, Pts(48, -10, 50, 0, 50, 10)));
        Assert.Equal(50.25, line[0].X, 0.05);
        Assert.Equal(0, line[0].Y, 6);
        Assert.Equal(49.75, line.Last().X, 0.05);
        Assert.Equal(4, line.Last().Y, 6);
    }

    [Fact]
    public void ShortestSegmentRunsAlongTheHeadlandToTheNearerEnd()
    {
        // Both ends lie on the bottom side. The result runs along y = 0 from about 50 to about 60
        // rather than around the other three sides.
        var seg = AGENGINE.AGE_GET_SHORTEST_SEGMENT(Pts(0, 0, 100, 0, 100, 100, 0, 100), Pts(50, 50, 50, 0), Pts(60, 0, 60, 50));
        Assert.Equal(50.05, seg[0].X, 0.01);
        Assert.Equal(59.95, seg.Last().X, 0.01);
        Assert.All(seg, c => Assert.Equal(0, c.Y, 6));
    }

    [Fact]
    public void PfaGoesToTheCropListOnlyWithCrop()
    {
        var (_, _, pfa, pfaCrop) = AGENGINE.AGE_HEADLANDS(Square(), 1, 4, false, 0, 0, false);
        // Without crop, the pfa ring 4 m out lands in pfa rather than in pfaCrop as it does in the
        // crop case.
        Assert.Equal(new double[] { -4 }, Edges(pfa));
        Assert.Empty(pfaCrop);
    }

    // Two 40 m squares joined by a 6 m neck.
    static List<List<Coordinate>> Dumbbell() => new List<List<Coordinate>> { Pts(0, 0, 40, 0, 40, 17, 60, 17, 60, 0, 100, 0, 100, 40, 60, 40, 60, 23, 40, 23, 40, 40, 0, 40, 0, 0) };

    [Fact]
    public void CropRowsFollowTheFieldWhereTheirOffsetSplitsOrJoinsIt()
    {
        // The pass 2 m in is one piece; the row 3 m in splits in two.
        Assert.Equal(new double[] { 2, 1, 3, 60 }, Edges(AGENGINE.AGE_HEADLANDS(Dumbbell(), 1, -4, true, 3, 1, false).Item2));
        // The pass 4 m in splits; the row 2 m in is one piece and comes once.
        Assert.Equal(new double[] { 4, 2, 6, 62.619, 65.167 }, Edges(AGENGINE.AGE_HEADLANDS(Dumbbell(), 1, -8, true, 3, 2, false).Item2));
    }

    [Fact]
    public void PassesBeyondTheMiddleOfTheFieldAreLeftOut()
    {
        // Passes 4, 12, ..., 44 m in fit in the 100 m square; 52 and 60 m in do not.
        var (passes, _, pfa, _) = AGENGINE.AGE_HEADLANDS(Square(), 8, -8, false, 0, 0, false);
        // The passes stop at 44 m in, and no pfa ring comes back.
        Assert.Equal(new double[] { 4, 12, 20, 28, 36, 44 }, Edges(passes));
        Assert.Empty(pfa);
    }
}
