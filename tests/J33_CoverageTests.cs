/*
 * Checks the coverage of a field by passes: the applied, overlapping, unapplied and external areas
 * as piece lists, hectares and shapefiles, and the helpers that draw passes as quads, pick covers
 * and flag empty ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using DS = DotSpatial.Topology;

public class J33_CoverageTests
{
    static List<DS.Coordinate> D(params double[] xy) => Support.Pts(xy).Select(c => new DS.Coordinate(c.X, c.Y)).ToList();

    static double ShpArea(string name)
    {
        // Reads back one shapefile written by the coverage call, which must hold a single polygon.
        var (type, _, shapes, _, _) = AGENGINE.AGE_LOAD_SHP("c:\\geolab\\agrocad\\data\\" + name + ".shp");
        Assert.Equal("Polygon", type);
        return new Polygon(new LinearRing(Assert.Single(shapes).ToArray())).Area;
    }

    [Fact]
    public void CoveredAreaWritesFourShapefilesAndAreas()
    {
        // Deleting the overlap file first makes the area read below come from this call.
        File.Delete("c:\\geolab\\agrocad\\data\\Sobreposta.shp");
        var field = new List<List<DS.Coordinate>> { D(0, 0, 100, 0, 100, 20, 0, 20, 0, 0) };
        // two passes overlapping 10x10, the second running 10 m out of the field; an open ring is skipped
        var cover = new List<List<DS.Coordinate>> { D(0, 0, 60, 0, 60, 10, 0, 10, 0, 0), D(50, 0, 110, 0, 110, 10, 50, 10, 50, 0), D(0, 10, 50, 10, 50, 20) };
        var r = AGENGINE.AGE_COVEREDAREA(field, cover);
        // Field 100 x 20 = 2000 m². Applied: 100 x 10 = 1000 m² = 0.1 ha; overlap 10 x 10 = 0.01
        // ha; unapplied 2000 - 1000 = 0.1 ha; external, the second pass from x 100 to 110, 0.01
        // ha.
        Assert.Equal((0.1, 0.01, 0.1, 0.01), (r.Item2, r.Item4, r.Item6, r.Item8));
        Assert.Equal(1000, ShpArea("Aplicada"), 6);
        Assert.Equal(100, ShpArea("Sobreposta"), 6);
        Assert.Equal(1000, ShpArea("Não Aplicada"), 6);
        Assert.Equal(100, ShpArea("Externa"), 6);
    }

    [Fact]
    public void PassInsideAnotherOrRecordedTwiceIsOverlap()
    {
        var field = new List<List<DS.Coordinate>> { D(0, 0, 100, 0, 100, 40, 0, 40, 0, 0) };
        var pass = D(0, 0, 100, 0, 100, 20, 0, 20, 0, 0);
        // The 40 x 10 pass lies inside the first, so its 400 m² = 0.04 ha is overlap.
        Assert.Equal(0.04, AGENGINE.AGE_COVEREDAREA(field, new List<List<DS.Coordinate>> { pass, D(30, 5, 70, 5, 70, 15, 30, 15, 30, 5) }).Item4, 9);
        Assert.Equal(400, ShpArea("Sobreposta"), 6);
        // One pass recorded twice overlaps entirely: 2000 m² = 0.2 ha.
        Assert.Equal(0.2, AGENGINE.AGE_COVEREDAREA(field, new List<List<DS.Coordinate>> { pass, pass }).Item4, 9);
    }

    [Fact]
    public void AnimationQuadsAndGaps()
    {
        var (quads, gaps, area) = AGENGINE.AGE_ANIMATION(new List<List<Coordinate>> { Support.Pts(0, 10, 100, 10) }, Support.Pts(0, 0, 100, 0, 100, 20, 0, 20), 10, 10, true, true);
        Assert.Equal(10, quads.Count);
        // The first quad spans 10 m along the path and 5 m either side, so the band y 5..15 covers
        // 1000 m², with field left above and below it.
        Assert.Equal(Support.Pts(0, 15, 10, 15, 10, 5, 0, 5), quads[0].Select(c => new Coordinate(Math.Round(c.X, 9), Math.Round(c.Y, 9))));
        Assert.Equal(2, gaps.Count);
        Assert.Equal(1000, area, 6);
    }

    [Fact]
    public void AnimationSpreadsStepsAndSkipsRepeatedPoints()
    {
        var (quads, gaps, area) = AGENGINE.AGE_ANIMATION(new List<List<Coordinate>> { Support.Pts(0, 0, 25, 0, 25, 0, 25, 5) }, new List<Coordinate>(), 10, 2, false, false);
        Assert.Equal(3, quads.Count);
        // The repeated (25, 0) is skipped: the 25 m leg gives two quads of 12.5 m and the 5 m leg
        // one; with no field the area is 0.
        Assert.Equal(12.5, quads[0][1].X, 9);
        Assert.Equal(5, quads[2][1].Y, 9);
        Assert.Empty(gaps);
        Assert.Equal(0, area);
    }

    [Fact]
    public void SmallestCoverHoldingThePointAndContact()
    {
        var big = Support.Rect(0, 0, 100, 100);
        var small = Support.Rect(0, 0, 10, 10);
        // Both squares hold (5, 5); the smaller, index 1, is chosen.
        Assert.Equal(1, AGENGINE.AGE_SELECT_COVERED(new List<List<Coordinate>> { big, small }, new Coordinate(5, 5)).Item1);
        var (none, list) = AGENGINE.AGE_SELECT_COVERED(new List<List<Coordinate>> { big, small }, new Coordinate(500, 5));
        Assert.Equal(-1, none);
        Assert.Empty(list);
        Assert.True(AGENGINE.AGE_COVERED_CONTAINS(small, Support.Pts(5, 5, 50, 5)));
        Assert.False(AGENGINE.AGE_COVERED_CONTAINS(small, Support.Pts(20, 5, 50, 5)));
    }

    [Fact]
    public void EmptyCoversAreFlaggedAndOpenRingsLeftOut()
    {
        var covers = new List<List<Coordinate>> { Support.Rect(0, 0, 10, 10), Support.Pts(0, 0, 10, 0, 10, 10), Support.Rect(20, 0, 30, 10) };
        // Two flags for three covers, the open ring left out; the square at 20..30 holds neither
        // point and is flagged.
        Assert.Equal(new[] { false, true }, AGENGINE.AGE_INDEX_EMPTY_COVERED(Support.Pts(5, 5, 50, 50), covers));
    }

    [Fact]
    public void CoveredAreaReturnsThePiecesOfEachArea()
    {
        var field = new List<List<DS.Coordinate>> { D(0, 0, 100, 0, 100, 20, 0, 20, 0, 0) };
        var cover = new List<List<DS.Coordinate>> { D(0, 0, 60, 0, 60, 10, 0, 10, 0, 0), D(50, 0, 110, 0, 110, 10, 50, 10, 50, 0) };
        var r = AGENGINE.AGE_COVEREDAREA(field, cover);
        double Area(List<List<DS.Coordinate>> l) => new Polygon(new LinearRing(Assert.Single(l).Select(c => new Coordinate(c.X, c.Y)).ToArray())).Area;
        Assert.Equal(new[] { 1000.0, 100, 1000, 100 }, new[] { Area(r.Item1), Area(r.Item3), Area(r.Item5), Area(r.Item7) });
    }
}
