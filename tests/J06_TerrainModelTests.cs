/*
 * Tests the terrain model that AGENGINE keeps in static state. A point list and a maximum edge
 * length go in, and AGE_DTM_CREATE triangulates them. The queries that take no triangle list
 * (boundary, cut) answer from the surface left by the latest create call, so each test calls
 * create first. xUnit builds a new instance for every fact, so the constructor resets both statics
 * before each test, and a point added in one test never reaches the next. The points lie on a
 * known plane, so expected elevations come from Plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J06_TerrainModelTests
{
    // The five points lie on the plane z = 10 + 0.1x + 0.2y.
    static double Plane(double x, double y) => 10 + 0.1 * x + 0.2 * y;

    public J06_TerrainModelTests()
    {
        // The sixth point lies a millionth from (0, 0) with Z 99, far off the plane. Create merges
        // it into the first point, so elevations that still match Plane show the first Z was kept.
        AGENGINE.AGE_TERRAIN_POINTS = new List<CoordinateZ> {
            new CoordinateZ(0, 0, 10), new CoordinateZ(100, 0, 20), new CoordinateZ(0, 100, 30),
            new CoordinateZ(100, 100, 40), new CoordinateZ(50, 50, 25), new CoordinateZ(0.000001, 0, 99) };
        AGENGINE.AGE_TERRAIN_MAXEDGE = 50;
    }

    [Fact]
    public void SurfaceGivesElevationsInsideAndZeroOutside()
    {
        // The square's four corners and its centre give four triangles.
        Assert.Equal(4, AGENGINE.AGE_DTM_CREATE(false).Count);
        // Points sharing X and Y after rounding are merged; the first keeps its Z.
        Assert.Equal(5, AGENGINE.AGE_TERRAIN_POINTS.Count);
        // On the plane, (25, 25) gives 10 + 2.5 + 5 = 17.5.
        Assert.Equal(17.5, AGENGINE.AGE_DTM_ELE_FROM_PT(new Coordinate(25, 25)), 9);
        // Outside the hull the elevation is 0, and the triangle query below gives null.
        Assert.Equal(0, AGENGINE.AGE_DTM_ELE_FROM_PT(new Coordinate(200, 200)));
        // (50, 10) falls in the lower triangle (0,0), (100,0), (50,50), hence the Y values 0, 0,
        // 50.
        var tri = AGENGINE.AGE_DTM_TRI_FROM_PT(new Coordinate(50, 10));
        Assert.Equal(new[] { 0.0, 0, 50 }, Enumerable.Range(0, 3).Select(i => tri.GetCoordinate(i).Y).OrderBy(y => y));
        Assert.Null(AGENGINE.AGE_DTM_TRI_FROM_PT(new Coordinate(200, 200)));
    }

    [Fact]
    public void LimitedTrianglesDropLongEdges()
    {
        // The point at (300, 50) adds one triangle with edges of about 206 m. A 150 m limit drops
        // just that one. A 50 m limit also drops the square's four, whose centre-to-corner edges
        // are about 70.7 m.
        AGENGINE.AGE_TERRAIN_POINTS.Add(new CoordinateZ(300, 50, 0));
        Assert.Equal(5, AGENGINE.AGE_DTM_CREATE(false).Count);
        AGENGINE.AGE_TERRAIN_MAXEDGE = 150;
        Assert.Equal(4, AGENGINE.AGE_DTM_CREATE(true).Count);
        AGENGINE.AGE_TERRAIN_MAXEDGE = 50;
        Assert.Empty(AGENGINE.AGE_DTM_CREATE(true));
        Assert.Empty(AGENGINE.AGE_DTM_BOUNDARY());
    }

    [Fact]
    public void BoundaryIsTheOutline()
    {
        AGENGINE.AGE_DTM_CREATE(false);
        var line = Assert.Single(AGENGINE.AGE_DTM_BOUNDARY());
        // The outline is the closed square, five points with the first repeated. The centre vertex
        // is inside, so it is not on the outline.
        Assert.Equal(5, line.Count);
        Assert.Equal(10000, new Polygon(new LinearRing(line.ToArray())).Area, 6);
    }

    [Fact]
    public void NaturalSlopeFollowsSteepestDescent()
    {
        AGENGINE.AGE_DTM_CREATE(false);
        var s = AGENGINE.AGE_DTM_TRIANGLE_NATURAL_SLOPE(AGENGINE.AGE_DTM_TRI_FROM_PT(new Coordinate(50, 10)));
        // The plane's gradient is (0.1, 0.2), so steepest descent points along (-0.1, -0.2). Its
        // length, sqrt(0.05) ≈ 0.2236, gives a slope of about -22.36.
        Assert.Equal(Math.Atan2(-0.2, -0.1), s.DIR, 6);
        Assert.Equal(-100 * Math.Sqrt(0.05), s.DECLIVIDADE, 6);
        Assert.Equal(10, s.FAIXA, 6);
        var foot = AGENGINE.AGE_POINT_PERPTO_LINE(new Coordinate(0, 0), new Coordinate(10, 0), new Coordinate(3, 4));
        Assert.Equal((3.0, 0.0), (foot.X, foot.Y));
    }

    [Fact]
    public void SamplesAndCutKeepPlaneElevations()
    {
        var tris = AGENGINE.AGE_DTM_CREATE(false);
        // At y = 5 the line enters and leaves the hull at x = 0 and 100 and crosses the diagonals
        // at 5 and 95. The part outside the hull adds nothing.
        var samples = AGENGINE.AGE_DTM_SAMPLE_ELEVATIONS(tris, Support.Pts(-10, 5, 110, 5));
        Assert.Equal(new[] { 0.0, 5, 95, 100 }, samples.Select(p => Math.Round(p.X, 6)).Distinct().OrderBy(x => x));
        Assert.All(samples, p => Assert.Equal(Plane(p.X, p.Y), p.Z, 6));
        var cut = AGENGINE.AGE_DTM_CUT_SURFACE(Support.Rect(30, 45, 70, 55));
        // The rectangle's edges cross the two diagonals at (45,45), (55,45), (55,55) and (45,55).
        // Together with the vertex (50,50) they make five points, and the rectangle's corners are
        // not among them.
        Assert.Equal(5, cut.Select(p => (Math.Round(p.X, 6), Math.Round(p.Y, 6))).Distinct().Count());
        Assert.All(cut, p => Assert.Equal(Plane(p.X, p.Y), p.Z, 6));
        Assert.Contains(cut, p => p.X == 50 && p.Y == 50);
    }

    [Fact]
    public void DtmDialogButtonsFillItsAnswer()
    {
        // The dialog reads this static list, so it must be set before new AGE.DTM(); the answer is
        // read from _dtmRet once ShowDialog returns.
        AGE.DTM.AGE_DTM_PARAMETERS = new List<string> { "1", "0", "1", "", "", "", "", "1", "20", "1", "2.5", "10", "1", "3" };
        Support.Press("Atualizar");
        Assert.Equal(DialogResult.OK, new AGE.DTM().ShowDialog());
        var r = AGENGINE._dtmRet;
        Assert.Equal((1, true, 20.0, 2.5, 10, true, true, false, true, true, 3),
            (r.RETURN, r.LIMTRI, r.MAXTRI, r.DVCURVAS, r.IMESTRAS, r.SELLIM, r.SHOW_LIM, r.SHOW_PTS, r.SHOW_TRI, r.FIXARROWSZ, r.ARROWSZ));
        // Resetar asks first: No leaves the dialog open (closed here by Sair), Yes closes it with RETURN 2.
        bool declined = false;
        Support.Press("Resetar");
        Support.Answer(f => declined = Support.Click(f, "No"));
        Support.Answer(f => declined && Support.Click(f, "Sair"));
        Assert.Equal(DialogResult.Cancel, new AGE.DTM().ShowDialog());
        Assert.Equal(0, AGENGINE._dtmRet.RETURN);
        Support.Press("Resetar");
        Support.Press("Yes");
        Assert.Equal(DialogResult.OK, new AGE.DTM().ShowDialog());
        Assert.Equal(2, AGENGINE._dtmRet.RETURN);
    }

    [Fact]
    public void FractionalArrowSizeIsKept()
    {
        // Only the last two entries are set. Even when Sair closes the dialog with Cancel, ARROWSZ
        // comes back from the list with its fraction.
        AGE.DTM.AGE_DTM_PARAMETERS = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "1", "1.25" };
        Support.Press("Sair");
        Assert.Equal(DialogResult.Cancel, new AGE.DTM().ShowDialog());
        Assert.Equal(1.25, AGENGINE._dtmRet.ARROWSZ);
    }
}
