/*
 * Checks which points, lines and polygons are flagged as duplicates, which marks are returned to
 * show them, and that no progress window stays open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J35_DuplicatesTests
{
    static readonly List<Coordinate> None = new List<Coordinate>();

    [Fact]
    public void IdenticalLinesFlagTheFirst()
    {
        var lines = new List<List<Coordinate>> { Support.Pts(0, 0, 100, 0), Support.Pts(0, 0, 100, 0) };
        var r = AGENGINE.AGE_REMOVE_DUPLICATES(1, None, lines, new List<List<Coordinate>>(), 0.1, 0.5, 0.5, 1, 2);
        // Of two identical lines the first is flagged and the second kept.
        Assert.Equal(new[] { true, false }, r.LLIN_RMV);
        Assert.Empty(r.LPTS_RMV);
        Assert.Empty(r.LPOL_RMV);
        Assert.Empty(r.LPTS_BUF);
        Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is PROGRESS);
    }

    [Fact]
    public void PointsContainedLinesPolygonsAndMarks()
    {
        var points = Support.Pts(1, 1, 1, 1, 1, 1, 5, 5);
        // a line, a half of it, and two lines sharing only 40 m
        var lines = new List<List<Coordinate>> { Support.Pts(0, 50, 100, 50), Support.Pts(0, 50, 50, 50), Support.Pts(0, 0, 100, 0), Support.Pts(60, 0, 200, 0) };
        var open = Support.Pts(0, 0, 10, 0, 10, 10, 0, 10);
        var r = AGENGINE.AGE_REMOVE_DUPLICATES(2, points, lines, new List<List<Coordinate>> { open, Support.Rect(0, 0, 10, 10) }, 0.1, 0.5, 0.5, 1, 2);
        // Of three equal points the first two are flagged; (5, 5) has no copy.
        Assert.Equal(new[] { true, true, false, false }, r.LPTS_RMV);
        // The half line lies inside the full one and is flagged; lines sharing only 40 m of their
        // lengths are both kept.
        Assert.Equal(new[] { false, true, false, false }, r.LLIN_RMV);
        // The open square matches the closed one and is flagged.
        Assert.Equal(new[] { true, false }, r.LPOL_RMV);
        // The call closes the caller's open list in place, 4 points becoming 5.
        Assert.Equal(5, open.Count);
        // three point marks (one per later match), the contained line, the polygon; the shared 40 m apart
        Assert.Equal(5, r.LPTS_BUF.Count);
        Assert.Equal(5, r.LPTS_BUF[0].Count);
        Assert.Single(r.LPOL_BUF);
    }
}
