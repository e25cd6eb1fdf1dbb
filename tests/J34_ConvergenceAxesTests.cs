/*
 * Checks the centre line and band built between two axes, the axis drawn through a row of cells,
 * and the moving of a line's vertices onto nearby crossing segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J34_ConvergenceAxesTests
{

    [Fact]
    public void MidlineAndBandBetweenAxes()
    {
        var (mid, band) = AGENGINE.AGE_POLYGONBYAXIS(Support.Pts(0, 0, 100, 0), Support.Pts(0, 20, 100, 20));
        // Midway between y 0 and y 20, with a point added at x 50.
        Assert.Equal(Support.Pts(0, 10, 50, 10, 100, 10), Support.Rd(mid));
        var poly = new Polygon(new LinearRing(band.ToArray()));
        Assert.All(band, c => Assert.InRange(c.Y, 5 - 1e-9, 15 + 1e-9));
        Assert.InRange(poly.Area, 1077, 1078.6); // 100 x 10 and two half discs of radius 5
    }

    [Fact]
    public void TouchingAxesGiveNoBand()
    {
        // The axes meet at (0, 0), so no band is built.
        Assert.Empty(AGENGINE.AGE_POLYGONBYAXIS(Support.Pts(0, 0, 100, 0), Support.Pts(0, 0, 100, 20)).REF2);
    }

    [Fact]
    public void AxesOfTheFamilyWithFewerLines()
    {
        var sideBySide = new List<List<Coordinate>> { Support.Rect(0, 0, 10, 10), Support.Rect(10, 0, 20, 10) };
        // Side by side, the single axis runs through both centres at y 5; stacked, it runs at x 5.
        Assert.Equal(Support.Pts(20, 5, 10, 5, 0, 5), Assert.Single(AGENGINE.AGE_CVG2AXS(sideBySide, 0)));
        var stacked = new List<List<Coordinate>> { Support.Rect(0, 0, 10, 10), Support.Rect(0, 10, 10, 20) };
        Assert.Equal(Support.Pts(5, 0, 5, 10, 5, 20), Assert.Single(AGENGINE.AGE_CVG2AXS(stacked, 0)));
    }

    [Fact]
    public void FixGapsMovesVerticesOnlyToASingleCrossing()
    {
        var segs = new List<List<Coordinate>> { Support.Pts(-1, 3, 1, 3), Support.Pts(19, 2, 21, 2), Support.Pts(19, -2, 21, -2) };
        // (0, 0) has one crossing segment, at y 3, and moves there; (20, 0) has two, at y 2 and
        // -2, and stays.
        Assert.Equal(Support.Pts(0, 3, 10, 0, 20, 0), Support.Rd(AGENGINE.AGE_FIXGAPS(Support.Pts(0, 0, 10, 0, 20, 0, 30, 0), segs)));
    }
}
