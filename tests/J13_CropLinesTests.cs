/*
 * Tests crop rows laid parallel to a curve and clipped to a 100 m field. Crop passes a single
 * curve and the field to AGE_CROP_LINES, so each test gives only the row count and spacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J13_CropLinesTests
{
    static List<List<Coordinate>> Field() => new List<List<Coordinate>> { Rect(100, 100, 200, 200) };
    static List<List<Coordinate>> Crop(List<Coordinate> curve, int n, double spc) =>
        AGENGINE.AGE_CROP_LINES(new List<List<Coordinate>> { curve }, Field(), n, spc, false);

    [Fact]
    public void OddCountKeepsTheCurveAndAddsRowsOnBothSidesClippedToTheField()
    {
        var rows = Crop(Pts(90, 150, 210, 150), 3, 1);
        // Three rows: the curve itself, then 1 m above it and 1 m below it, each clipped to x 100
        // to 200.
        Assert.Equal(new[] { new double[] { 100, 150, 200, 150 }, new double[] { 100, 151, 200, 151 }, new double[] { 100, 149, 200, 149 } }, rows.Select(Box));
    }

    [Fact]
    public void EvenCountShiftsRowsHalfASpacingOffTheCurve()
    {
        // Two rows sit 0.5 m on either side of the curve, with none on the curve itself.
        Assert.Equal(new[] { 150.5, 149.5 }, Crop(Pts(90, 150, 210, 150), 2, 1).Select(r => Box(r)[1]));
    }

    [Fact]
    public void ClosedCurveGetsRingsInsideAndOutsideOnlyWithASelectedLimit()
    {
        AGENGINE.AGE_ALLOWED_LIMITS_SELECTED = new List<List<Tecgraf.FieldData.Point>>();
        Assert.Equal(new[] { new double[] { 140, 140, 160, 160 } }, Crop(Rect(140, 140, 160, 160), 3, 2).Select(Box));
        AGENGINE.AGE_ALLOWED_LIMITS_SELECTED = new List<List<Tecgraf.FieldData.Point>> { new List<Tecgraf.FieldData.Point>() };
        // Without a selected limit only the curve's own ring comes back. With one, rings 2 m
        // inside and 2 m outside follow it, with max X 158 and 162.
        Assert.Equal(new[] { 160.0, 158, 162 }, Crop(Rect(140, 140, 160, 160), 3, 2).Select(r => Box(r)[2]));
    }
}
