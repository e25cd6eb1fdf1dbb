/*
 * Tests AGENGINE's allowed-limit checks against a 100 by 100 square: finding the limit that holds
 * a point, sorting candidates into selected and rejected limits, AGE_CHECK in its line, boundary
 * and point cases, and point-in-polygon and touch tests. It also checks writing coordinates as
 * JSON. AGE_CHECK receives the limit, the outline, a distance, a required share and two flags,
 * which the test names call boundary and flexible. The asserts pin how each argument changes the
 * outcome.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using FPoint = Tecgraf.FieldData.Point;

public class J04_AllowedLimitsTests
{
    static readonly List<Coordinate> Square = Support.Rect(0, 0, 100, 100);

    static List<FPoint> FP(List<Coordinate> c) => c.Select(p => new FPoint(p.X, p.Y)).ToList();

    [Fact]
    public void FieldAtPointAndCandidatesFiltered()
    {
        var limit = FP(Square);
        AGENGINE.AGE_ALLOWED_LIMITS = new List<List<FPoint>> { limit };
        // (50,50) is inside and (150,50) outside; (100,50) on the edge also finds nothing, so a
        // border point counts as outside.
        var field = Assert.Single(AGENGINE.AGE_GET_FIELD(50, 50));
        Assert.Equal(Square, field.Take(5));
        Assert.Empty(AGENGINE.AGE_GET_FIELD(150, 50));
        Assert.Empty(AGENGINE.AGE_GET_FIELD(100, 50));

        var far = FP(Support.Rect(500, 0, 600, 100));
        // The inner 10..90 square lies within the limit and selects it. The 500..600 square is far
        // off and is rejected as the very same list object.
        Assert.True(AGENGINE.AGE_FILTER_CANDIDATES(new List<List<FPoint>> { FP(Support.Rect(10, 10, 90, 90)), far }, 1, 0.5, true, true));
        Assert.Same(limit, Assert.Single(AGENGINE.AGE_ALLOWED_LIMITS_SELECTED));
        Assert.Same(far, Assert.Single(AGENGINE.AGE_ALLOWED_LIMITS_REJECTED));
        // An empty candidate list returns false and leaves the selected list empty, so nothing
        // from the previous call remains.
        Assert.False(AGENGINE.AGE_FILTER_CANDIDATES(new List<List<FPoint>>(), 1, 0.5, true, true));
        Assert.Empty(AGENGINE.AGE_ALLOWED_LIMITS_SELECTED);
    }

    [Fact]
    public void CheckLineStrictAndFlexible()
    {
        // Half of this line (51 m of 100) lies within 1 m of the limit area.
        Assert.True(AGENGINE.AGE_CHECK(Square, Support.Pts(50, 50, 150, 50), 1, 0.5, false, true));
        // A share of 0.6 fails because only 0.51 of the length is near enough.
        Assert.False(AGENGINE.AGE_CHECK(Square, Support.Pts(50, 50, 150, 50), 1, 0.6, false, true));
        // With the last flag false the same line fails even at 0.5, while a line wholly inside the
        // square passes.
        Assert.False(AGENGINE.AGE_CHECK(Square, Support.Pts(50, 50, 150, 50), 1, 0.5, false, false));
        Assert.True(AGENGINE.AGE_CHECK(Square, Support.Pts(10, 10, 90, 90), 1, 0.5, false, false));
    }

    [Fact]
    public void CheckAsBoundary()
    {
        // Contained outlines pass when their vertices keep an even distance from the limit.
        Assert.True(AGENGINE.AGE_CHECK(Square, Support.Pts(10, 10, 90, 10, 90, 90, 10, 90), 1, 0.5, true, false));
        // The vertex (50,50) is 50 from the limit while the others are 10 away, so this outline
        // fails even with the flexible flag.
        Assert.False(AGENGINE.AGE_CHECK(Square, Support.Pts(10, 10, 90, 10, 50, 50), 1, 0.5, true, true));
        // An outline crossing the limit passes by its share within TOLERANCE of the limit line.
        Assert.True(AGENGINE.AGE_CHECK(Square, Support.Rect(0.5, 0, 100.5, 100), 1, 0.9, true, true));
    }

    [Fact]
    public void CheckByContactPointAndEmpty()
    {
        // With share 0, the start at 100.5 is 0.5 outside the edge and within distance 1; at 102
        // it is 2 away and fails.
        Assert.True(AGENGINE.AGE_CHECK(Square, Support.Pts(100.5, 50, 200, 50), 1, 0, false, false));
        Assert.False(AGENGINE.AGE_CHECK(Square, Support.Pts(102, 50, 200, 50), 1, 0, false, false));
        // A single point is judged by the same distance, here with share 0.5.
        Assert.True(AGENGINE.AGE_CHECK(Square, Support.Pts(100.5, 50), 1, 0.5, false, false));
        Assert.False(AGENGINE.AGE_CHECK(Square, Support.Pts(102, 50), 1, 0.5, false, false));
        // An empty outline gives false.
        Assert.False(AGENGINE.AGE_CHECK(Square, new List<Coordinate>(), 1, 0.5, false, false));
    }

    [Fact]
    public void PointInPolygonAndTouches()
    {
        var ell = Support.Pts(0, 0, 100, 0, 100, 50, 50, 50, 50, 100, 0, 100).ToArray();
        // (25,75) lies in the upper arm of the L, and (75,75) lies in the notch cut out of it, so
        // the concave corner is covered.
        Assert.True(AGENGINE.IsPointInPolygon4(ell, new Coordinate(25, 75)));
        Assert.False(AGENGINE.IsPointInPolygon4(ell, new Coordinate(75, 75)));
        // Under CURVA, a line from inside across the edge touches. Under PONTO, the same segment
        // given from outside does not, while a lone inside point does.
        Assert.True(AGENGINE.AGE_TOUCHES(Square, Support.Pts(50, 50, 150, 50), "CURVA"));
        Assert.False(AGENGINE.AGE_TOUCHES(Square, Support.Pts(150, 50, 50, 50), "PONTO"));
        Assert.True(AGENGINE.AGE_TOUCHES(Square, Support.Pts(50, 50), "PONTO"));
        // With only the first four points of the square, PONTO reports false for the same inside
        // point.
        Assert.False(AGENGINE.AGE_TOUCHES(Square.Take(4).ToList(), Support.Pts(50, 50), "PONTO"));
    }

    [Fact]
    public void WriteCoordsWritesJson()
    {
        // AGE_WRITE_COORDS is expected to write this fixed path, so its folder is made first, as
        // in the options tests.
        const string path = "c:\\tecgraf\\agrocad\\data\\thumb.js";
        string dir = Path.GetDirectoryName(path);
        if (dir != "") Directory.CreateDirectory(dir);
        AGENGINE.AGE_WRITE_COORDS(new List<FPoint> { new FPoint(1, 2), new FPoint(3.5, 4) });
        // The output is a JSON array of X/Y objects with no spaces, and whole numbers are written
        // with .0.
        Assert.Equal("[{\"X\":1.0,\"Y\":2.0},{\"X\":3.5,\"Y\":4.0}]", File.ReadAllText(path));
    }
}
