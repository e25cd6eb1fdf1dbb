/*
 * Tests how AGENGINE clips a square grid to a polygon, keeps one sample per cell, builds bounding
 * boxes, produces grid line coordinates and samples by step. Cell areas are measured with
 * NetTopologySuite polygons, so a test can see how each cell was cut. The grid coordinate test
 * sets the current culture so the formatted strings compare the same on any machine.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J08_GridSamplingTests
{
    static double Area(List<Coordinate> c) => new Polygon(new LinearRing(c.ToArray())).Area;

    [Fact]
    public void SquareGridIsClippedToThePolygon()
    {
        // A 250 m square with 100 m spacing gives nine pieces: four whole cells of 10000, four 50
        // by 100 edge strips and one 50 by 50 corner.
        var cells = AGENGINE.AGE_POLYGON_GRID(Support.Rect(0, 0, 250, 250), 100);
        Assert.Equal(9, cells.Count);
        Assert.Equal(new[] { 2500.0, 5000, 5000, 5000, 5000, 10000, 10000, 10000, 10000 }, cells.Select(Area).OrderBy(a => a));
    }

    [Fact]
    public void GridKeepsOnlyPiecesWithAreaAndBadInputGivesNothing()
    {
        // The third column and row only touch the 200 m square: they give no cells.
        Assert.Equal(new[] { 10000.0, 10000, 10000, 10000 }, AGENGINE.AGE_POLYGON_GRID(Support.Rect(0, 0, 200, 200), 100).Select(Area));
        // A U shape: the upper left 250 m cell holds the tops of both arms, two pieces.
        var u = Support.Pts(0, 0, 300, 0, 300, 300, 200, 300, 200, 100, 100, 100, 100, 300, 0, 300, 0, 0);
        var cells = AGENGINE.AGE_POLYGON_GRID(u, 250);
        Assert.Equal(5, cells.Count);
        // The pieces add up to the U's area, 300 × 300 less the 100 × 200 notch, so nothing is
        // lost or counted twice.
        Assert.Equal(70000, cells.Sum(Area), 6);
        // An unclosed ring gives an empty list, and so does a zero spacing.
        Assert.Empty(AGENGINE.AGE_POLYGON_GRID(Support.Pts(0, 0, 250, 0, 250, 250), 100));
        Assert.Empty(AGENGINE.AGE_POLYGON_GRID(Support.Rect(0, 0, 250, 250), 0));
    }

    [Fact]
    public void SamplesOnePointPerCell()
    {
        var pts = new List<CoordinateZ> { new CoordinateZ(30, 30, 3), new CoordinateZ(10, 10, 1), new CoordinateZ(20, 20, 2), new CoordinateZ(150, 150, 5) };
        // The first cell holds three points, and only (20, 20, 2) is kept from it. Cells without
        // points add nothing.
        var s = AGENGINE.AGE_SAMPLES_BYGRID(Support.Rect(0, 0, 190, 190), pts, 100);
        Assert.Equal(new[] { (20.0, 2.0), (150.0, 5.0) }, s.Select(p => (p.X, p.Z)).OrderBy(p => p));
    }

    [Fact]
    public void BoundingBoxNeedsAClosedRing()
    {
        // The box of a closed triangle comes back as a closed ring of five points. Without the
        // closing point the result is empty.
        var bb = AGENGINE.AGE_GET_BBOX(Support.Pts(0, 0, 100, 20, 40, 80, 0, 0));
        Assert.Equal(5, bb.Count);
        Assert.Equal((0.0, 0.0, 100.0, 80.0), (bb.Min(c => c.X), bb.Min(c => c.Y), bb.Max(c => c.X), bb.Max(c => c.Y)));
        Assert.Empty(AGENGINE.AGE_GET_BBOX(Support.Pts(0, 0, 100, 20, 40, 80)));
    }

    [Fact]
    public void GridCoordsSnapInnerLinesToTheSpacing()
    {
        // Invariant culture makes the formatted coordinates use a dot as the decimal separator.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var g = AGENGINE.AGE_GRID_COORDS(new Coordinate(1500, 2300), new Coordinate(1234.5, 2050), 100, 100, 2, 6);
        // The X strings start at the box edge 1234.5, go through the inner multiples of 100 and
        // end at 1500. In this call the high corner is passed first.
        Assert.Equal(new[] { "1234.50", "1300.00", "1400.00", "1500.00" }, g.pontosh.Select(l => l[0]));
        Assert.Equal(new[] { "2050.00", "2100.00", "2200.00", "2300.00" }, g.pontosv.Select(l => l[0]));
        Assert.Equal(Support.Pts(1300, 2050, 1300, 2300), g.coordslv[1]);
        Assert.Equal(Support.Pts(1234.5, 2100, 1500, 2100), g.coordslh[1]);
    }

    [Fact]
    public void SamplingByStepKeepsEveryStepthPoint()
    {
        var pts = Enumerable.Range(0, 10).Select(i => new CoordinateZ(i, 0, 0)).ToList();
        // Step 3 over ten points keeps indexes 0, 3, 6 and 9. A step as long as the list gives
        // nothing.
        Assert.Equal(new[] { 0.0, 3, 6, 9 }, AGENGINE.AGE_POINTS_SAMPLING_BYSTEP(pts, 3).Select(p => p.X));
        Assert.Empty(AGENGINE.AGE_POINTS_SAMPLING_BYSTEP(pts, 10));
    }

    [Fact]
    public void GridCoordsSnapDownBelowZero()
    {
        // Here the low corner comes first, and the lines still run upward: -1234.5, then -1200 and
        // -1100, then -1000.
        var g = AGENGINE.AGE_GRID_COORDS(new Coordinate(-1234.5, -150), new Coordinate(-1000, 0), 100, 100, 2, 6);
        Assert.Equal(new[] { -1234.5, -1200, -1100, -1000 }, g.coordslv.Select(l => l[0].X));
        Assert.Equal(new[] { -150.0, -100, 0 }, g.coordslh.Select(l => l[0].Y));
    }
}
