/*
 * Checks that arcs and circles of radius 10 around the origin become points on that circle at
 * equal angle steps, and that a list of pieces joins into one polyline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J30_ArcSegmentsTests
{
    static readonly Coordinate O = new Coordinate(0, 0);

    /// <summary>
    /// Both directions share the end points at angles 0 and π/2, so the flag alone picks a 90° or a
    /// 270° sweep.
    /// </summary>
    static AGENGINE.AGE_GEOMETRY Arc(bool ccw) =>
        new AGENGINE.AGE_GEOMETRY { TIPO = "A", CENTRO = O, RAIO = 10, ANGINI = 0, ANGFIN = Math.PI / 2, CCW = ccw };

    static void OnCircle(List<Coordinate> l) => Assert.All(l, c => Assert.Equal(10, c.Distance(O), 6));

    [Fact]
    public void CounterClockwiseQuarterArc()
    {
        var r = AGENGINE.AGE_ARC2SEGS(Arc(true), 0.1, 0);
        // 16 points are 15 steps of (π/2)/15 = π/30, the angle expected at the second point.
        Assert.Equal(16, r.Count);
        Assert.True(r[0].Equals2D(new Coordinate(10, 0), 1e-9) && r[15].Equals2D(new Coordinate(0, 10), 1e-9));
        OnCircle(r);
        Assert.Equal(Math.PI / 30, Math.Atan2(r[1].Y, r[1].X), 6);
    }

    [Fact]
    public void ClockwiseArcGoesTheLongWayRound()
    {
        var r = AGENGINE.AGE_ARC2SEGS(Arc(false), 0.1, 0);
        // Clockwise from 0 to π/2 sweeps 3π/2: 47 steps of 1.5π/47, negative because the angle
        // falls.
        Assert.Equal(48, r.Count);
        OnCircle(r);
        Assert.Equal(-1.5 * Math.PI / 47, Math.Atan2(r[1].Y, r[1].X), 6);
        Assert.True(r[47].Equals2D(new Coordinate(0, 10), 1e-9));
    }

    [Fact]
    public void CircleInEqualSteps()
    {
        var r = AGENGINE.AGE_CIRC2SEGS(Arc(true), 0.5, 0);
        Assert.Equal(12, r.Count);
        OnCircle(r);
        Assert.Equal(Math.PI / 6, Math.Atan2(r[1].Y, r[1].X), 6);
    }

    [Fact]
    public void PolylineJoinsArcsAndLinesAndSkipsOtherTypes()
    {
        var line = new AGENGINE.AGE_GEOMETRY { TIPO = "L", COORDS = Support.Pts(0, 10, -10, 10) };
        var other = new AGENGINE.AGE_GEOMETRY { TIPO = "X", COORDS = Support.Pts(50, 50, 60, 60) };
        var r = AGENGINE.AGE_POLY2SEGS(new List<AGENGINE.AGE_GEOMETRY> { Arc(true), line, other }, 0.1, 0);
        // 16 arc points and 2 line points would make 18; 17 means the shared (0, 10) is kept once
        // and the "X" piece adds none.
        Assert.Equal(17, r.Count);
        Assert.True(r[0].Equals2D(new Coordinate(10, 0), 1e-9) && r.Last().Equals2D(new Coordinate(-10, 10), 1e-9));
    }
}
