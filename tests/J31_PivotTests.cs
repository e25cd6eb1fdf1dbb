/*
 * Checks the pivot layouts for a 500 m radius with a 50 m inner circle (circles, lines, or both)
 * and the field ring, either cut by a road or kept whole with its hole.
 */
using System;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J31_PivotTests
{
    static readonly Coordinate O = new Coordinate(0, 0);

    [Fact]
    public void CirclesAndRingCutByRoad()
    {
        var (sprinklers, ring) = AGENGINE.AGE_PIVOT("C", O, 500, 50, 30, 5, 0, true, 90, 6, 2);
        // 14 circles at 80, 110, … 470 m: 30 m apart, from 30 m past the inner circle to 30 m
        // inside the edge.
        Assert.Equal(Enumerable.Range(0, 14).Select(i => 80.0 + 30 * i), sprinklers.Select(c => Math.Round(c[0].Distance(O), 6)));
        var piece = Assert.Single(ring);
        double area = new Polygon(new LinearRing(piece.ToArray())).Area;
        // The annulus less a 6 x 450 m strip, the 450 m running from inner to outer circle, within
        // 0.5%.
        Assert.Equal(Math.PI * (500 * 500 - 50 * 50) - 6 * 450, area, 0.005 * area);
        Assert.DoesNotContain(piece, c => Math.Abs(c.X) < 2.9 && c.Y > 0);
    }

    [Fact]
    public void LinesAndMixedLayouts()
    {
        var (lines, ring) = AGENGINE.AGE_PIVOT("L", O, 500, 50, 30, 5, 0, false, 90, 6, 2);
        Assert.Equal(33, lines.Count);
        Assert.All(lines, l => Assert.True(l.All(c => Math.Abs(c.Y - l[0].Y) < 1e-6 && c.Distance(O) <= 500.001)));
        Assert.Equal(17, lines.Select(l => Math.Round(Math.Abs(l[0].Y))).Distinct().Count());
        // With no road the ring keeps its hole: the outer circle and the inner one, each on its own.
        Assert.Equal(new[] { 500.0, 50 }, ring.Select(r => Math.Round(r.Max(c => c.Distance(O)), 3)));

        var (mixed, _) = AGENGINE.AGE_PIVOT("M", O, 500, 50, 30, 5, 0, false, 90, 6, 2);
        // In the mixed layout the first 12 are circles from 140 to 470 m; the remaining 7 are
        // lines, all within 110 m.
        Assert.Equal(Enumerable.Range(0, 12).Select(i => 140.0 + 30 * i), mixed.Take(12).Select(c => Math.Round(c[0].Distance(O), 6)));
        Assert.Equal(7, mixed.Skip(12).Count(l => l.All(c => c.Distance(O) <= 110.001)));
        Assert.Equal(19, mixed.Count);
    }
}
