/*
 * Tests furrow generation in AGENGINE: furrows offset from a guide curve at a fixed spacing across
 * a 100 m field towards the point PT, with covered areas left out and crop rows beside each
 * furrow. Some calls also use static state. AGK_CVR_SBUFFER sets DIST_FURROWS, and the result of
 * AGK_FURROWS depends on AGE_ALLOWED_LIMITS_SELECTED, which the tests set before the calls that
 * need it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J12_FurrowsTests
{
    static List<List<Coordinate>> Field() => new List<List<Coordinate>> { Rect(100, 100, 200, 200) };
    static readonly Coordinate PT = new Coordinate(150, 190);

    [Fact]
    public void FurrowsFillTheFieldTowardsThePoint()
    {
        var r = AGENGINE.AGE_FURROWS(Field(), new List<List<Coordinate>>(), Pts(0, 95, 300, 95), PT, 10, false, 0, 0, 1, false, 0, 0);
        // The guide at y = 95 lies just below the field. Furrows come every 10 m from 105 to 185,
        // clipped to x 100 to 200, and stop before PT at 190, so no furrow is made at 195.
        Assert.Equal(Enumerable.Range(1, 9).Select(k => new double[] { 100, 95 + 10 * k, 200, 95 + 10 * k }), r.Item1.Select(Box));
        // The fourth item is 1 for this open guide and -1 for the closed guide below.
        Assert.Equal(1, r.Item4);
        Assert.All(r.Item3, Assert.True);
        Assert.Empty(r.Item2);
    }

    [Fact]
    public void ClosedCurveFurrowsShrinkTowardsAPointInside()
    {
        var r = AGENGINE.AGE_FURROWS(Field(), new List<List<Coordinate>>(), Rect(120, 120, 180, 180), new Coordinate(150, 150), 10, false, 0, 0, 1, false, 0, 0);
        // The closed ring shrinks by 10 each round: 60, 40, then 20 m wide. One more step would
        // close it at 150.
        Assert.Equal(new[] { new double[] { 120, 120, 180, 180 }, new double[] { 130, 130, 170, 170 }, new double[] { 140, 140, 160, 160 } }, r.Item1.Select(Box));
        Assert.Equal(-1, r.Item4);
    }

    [Fact]
    public void CoveredAreaIsLeftOutWithItsMarginAndCropRowsFlankEachFurrow()
    {
        var r = AGENGINE.AGE_FURROWS(Field(), new List<List<Coordinate>> { Rect(100, 100, 150, 200) }, Pts(0, 95, 300, 95), PT, 10, true, 2, 1, 1, false, 2, 0);
        Assert.Equal(9, r.Item1.Count);
        // The cover holds x 100 to 150, so each furrow starts 2 m past it, at 152.
        Assert.All(r.Item1, l => Assert.Equal(new double[] { 152, 200 }, new[] { Box(l)[0], Box(l)[2] }));
        var rows = r.Item2.Select(l => Box(l)[1]).OrderBy(y => y);
        // Each furrow has two crop rows, 0.5 m on either side of it.
        Assert.Equal(Enumerable.Range(1, 9).SelectMany(k => new[] { 94.5 + 10 * k, 95.5 + 10 * k }), rows);
        Assert.All(r.Item2, l => Assert.Equal(152, Box(l)[0]));
    }

    [Fact]
    public void CoverBuffersWidenBySpacingEachRound()
    {
        var bands = AGENGINE.AGK_CVR_MBUFFER(AGENGINE.AGE_MPOLYGON(Field()), AGENGINE.AGE_LINESTRING(Pts(150, 90, 150, 210)), 10);
        // The buffers around x = 150 widen by 10 on each side per round. The clipped bands are 20,
        // 40, 60 and 80 m wide by 100 m high, and each contains the one before.
        Assert.Equal(new double[] { 2000, 4000, 6000, 8000 }, bands.Select(b => Math.Round(b.Area, 3)));
    }

    [Fact]
    public void OffsetFurrowsAreClippedToTheCoverOnlyWithASelectedLimit()
    {
        AGENGINE.AGK_CVR_SBUFFER(AGENGINE.AGE_LINESTRING(Pts(0, 95, 300, 95)), PT);
        // DIST_FURROWS is PT's distance to the guide, 190 - 95.
        Assert.Equal(95, AGENGINE.DIST_FURROWS, 6);
        AGENGINE.AGK_COVER_OFFSET(Pts(0, 95, 300, 95), 10);
        var cover = AGENGINE.AGE_COVER(Pts(0, 95, 300, 95), PT, 10);
        Assert.Equal(new double[] { 95, 185 }, new[] { Box(cover)[1], Box(cover)[3] });
        AGENGINE.AGE_ALLOWED_LIMITS_SELECTED = new List<List<Tecgraf.FieldData.Point>>();
        // With no selected limit no furrows come back. One entry, even an empty one, lets the nine
        // lines through.
        Assert.Empty(AGENGINE.AGK_FURROWS(cover, Field(), PT));
        AGENGINE.AGE_ALLOWED_LIMITS_SELECTED = new List<List<Tecgraf.FieldData.Point>> { new List<Tecgraf.FieldData.Point>() };
        var lines = AGENGINE.AGK_FURROWS(cover, Field(), PT);
        Assert.Equal(Enumerable.Range(1, 9).Select(k => new double[] { 100, 95 + 10 * k, 200, 95 + 10 * k }), lines.Select(Box).OrderBy(b => b[1]));
    }

    [Fact]
    public void ClosedCurveFurrowsKeepEachPartOfASplitOffsetApart()
    {
        // Two 40 m squares joined by a 6 m neck: from 5 m in, each offset is two rings.
        var dumbbell = Pts(0, 0, 40, 0, 40, 17, 60, 17, 60, 0, 100, 0, 100, 40, 60, 40, 60, 23, 40, 23, 40, 40, 0, 40, 0, 0);
        var r = AGENGINE.AGE_FURROWS(new List<List<Coordinate>> { Rect(-10, -10, 110, 50) }, new List<List<Coordinate>>(), dumbbell, new Coordinate(20, 20), 5, true, 1, 1, 1, false, 0, 0);
        // Split offsets stay as separate rings. Only one furrow and one crop row span the neck at
        // x = 50.
        Assert.Equal(7, r.Item1.Count);
        Assert.Single(r.Item1, l => Box(l)[0] < 50 && Box(l)[2] > 50);
        Assert.Single(r.Item2, l => Box(l)[0] < 50 && Box(l)[2] > 50);
    }
}
