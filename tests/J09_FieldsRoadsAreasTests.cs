/*
 * Tests field operations in AGENGINE on NetTopologySuite geometry: cutting fields with road
 * buffers, joining nearby fields, merging the strip between neighbouring lines, placing area
 * labels and subtracting islands. The inputs are rectangles and U shapes, so every expected box
 * and area can be worked out by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J09_FieldsRoadsAreasTests
{
    static List<MultiPolygon> Square() => AGENGINE.AE_MPOLYGONS(new List<List<Coordinate>> { Rect(0, 0, 100, 100) });

    [Fact]
    public void RoadCutsTheFieldIntoTwoParts()
    {
        var (parts, tracks) = AGENGINE.AGE_ROAD(Square(), new List<LineString> { AGENGINE.AGE_LINESTRING(Pts(50, -10, 50, 110)) }, 6);
        parts = parts.OrderBy(p => p.Min(c => c.X)).ToList();
        // The 6 m road at x = 50 takes 3 m from each side, leaving x 0 to 47 and x 53 to 100.
        Assert.Equal(new double[] { 0, 0, 47, 100 }, Box(parts[0]));
        Assert.Equal(new double[] { 53, 0, 100, 100 }, Box(parts[1]));
        // AGE_SUM_AREAS lists each part's area (47 × 100 = 4700) and then their total.
        Assert.Equal(new[] { 4700.0, 4700, 9400 }, AGENGINE.AGE_SUM_AREAS(parts).Select(a => Math.Round(a, 3)));
        Assert.Empty(tracks);
    }

    [Fact]
    public void RoadMissingTheFieldOrNoRoadLeavesItWhole()
    {
        var (parts, _) = AGENGINE.AGE_ROAD(Square(), new List<LineString> { AGENGINE.AGE_LINESTRING(Pts(150, -10, 150, 110)) }, 6);
        Assert.Equal(new double[] { 0, 0, 100, 100 }, Box(Assert.Single(parts)));
        // With no road at all the parts list is empty. A road that misses the field gives the
        // field back whole instead.
        Assert.Empty(AGENGINE.AGE_ROAD(Square(), new List<LineString>(), 6).Item1);
    }

    [Fact]
    public void UnionJoinsFieldsCloserThanTwiceMaxw()
    {
        List<MultiPolygon> Two(double gap) => AGENGINE.AE_MPOLYGONS(new List<List<Coordinate>> { Rect(0, 0, 10, 10), Rect(10 + gap, 0, 20 + gap, 10) });
        // With maxw 5, fields 8 m apart join because 8 < 2 × 5. At 12 m apart they stay as two.
        Assert.Single(AGENGINE.AGE_UNION(Two(8), 5).Item1);
        Assert.Equal(2, AGENGINE.AGE_UNION(Two(12), 5).Item1.Count);
    }

    [Fact]
    public void MergeKeepsTheAreaBetweenNeighbouringLinesOnly()
    {
        var area = Assert.Single(AGENGINE.AGE_MERGE(new List<List<Coordinate>> { Pts(0, 0, 100, 0), Pts(0, 4, 100, 4) }, 3));
        Assert.Equal(new double[] { 0, 4 }, new[] { Box(area)[1], Box(area)[3] });
        // The strip spans y 0 to 4 between the lines, but its area is 390, a little under the full
        // 100 × 4. A single line gives no strip.
        Assert.Equal(390, AGENGINE.AGE_SUM_AREAS(new List<List<Coordinate>> { area })[0], 0);
        Assert.Empty(AGENGINE.AGE_MERGE(new List<List<Coordinate>> { Pts(0, 0, 100, 0) }, 3));
    }

    [Fact]
    public void LabelOfAConcaveFieldLiesInsideIt()
    {
        // A U shape: its centroid (15, 13.57) falls in the notch; the label goes to the middle of an arm.
        List<Coordinate> U() => Pts(0, 0, 30, 0, 30, 30, 20, 30, 20, 10, 10, 10, 10, 30, 0, 30);
        // The area is 30 × 30 less the 10 × 20 notch, which is 700. The label keeps the centroid's
        // Y of 95/7 and moves X to the middle of an arm, 5 or 25.
        var (label, area) = AGENGINE.AGE_LABEL_AREA(U());
        Assert.Equal(700, area, 6);
        Assert.Contains(Math.Round(label.X, 6), new[] { 5.0, 25.0 });
        Assert.Equal(95.0 / 7, label.Y, 6);
        // AGE_CENTROID returns this same inside point, not the raw centroid.
        Assert.True(label.Equals2D(AGENGINE.AGE_CENTROID(U())));
    }

    [Fact]
    public void IslandsAreSubtractedOnlyWhereTheyLieInTheField()
    {
        var isl = new List<List<Coordinate>> { Rect(10, 10, 20, 20), Rect(95, 50, 105, 60) };
        // The inner island removes 100. The island across the x = 100 edge removes only its 5 × 10
        // part inside the field, which is 50. That leaves 150 removed and 9850 kept.
        var (left, removed) = AGENGINE.AGE_SUBTRACT_ISLANDS(Rect(0, 0, 100, 100), isl);
        Assert.Equal(9850, left, 6);
        Assert.Equal(150, removed, 6);
    }

    [Fact]
    public void RoadInsideTheFieldComesBackAsARingOfItsOwn()
    {
        var (parts, _) = AGENGINE.AGE_ROAD(Square(), new List<LineString> { AGENGINE.AGE_LINESTRING(Pts(30, 50, 70, 50)) }, 6);
        // A road wholly inside the field does not split it. Its buffer comes back as a second
        // closed ring that reaches 3 m past the line's ends and sides.
        Assert.Equal(new[] { new double[] { 0, 0, 100, 100 }, new double[] { 27, 47, 73, 53 } }, parts.Select(Box));
        Assert.All(parts, p => Assert.True(p[0].Equals2D(p.Last())));
    }

    [Fact]
    public void FieldsAroundAYardJoinIntoAnOutlineAndTheYardsRing()
    {
        var fields = AGENGINE.AE_MPOLYGONS(new List<List<Coordinate>> { Rect(0, 0, 100, 30), Rect(0, 70, 100, 100), Rect(0, 32, 30, 68), Rect(70, 32, 100, 68) });
        var union = AGENGINE.AGE_UNION(fields, 5).Item1;
        // The four fields have 2 m gaps around a yard at 30 to 70. Union gives the outer outline
        // and the yard's ring as two items.
        Assert.Equal(2, union.Count);
        Assert.Equal(new double[] { 30, 30, 70, 70 }, Box(union[1]));
        var loops = new List<List<Coordinate>> { Rect(0, 0, 100, 100), Rect(4, 4, 96, 96) };
        // For rings 4 m apart, merge returns both rings unchanged.
        Assert.Equal(new[] { new double[] { 0, 0, 100, 100 }, new double[] { 4, 4, 96, 96 } }, AGENGINE.AGE_MERGE(loops, 3).Select(Box));
    }
}
