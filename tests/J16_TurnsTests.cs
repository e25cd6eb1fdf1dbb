using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J16_TurnsTests
{
    static void Near(double x, double y, Coordinate c, double tol = 1e-6)
    {
        Assert.InRange(c.X, x - tol, x + tol);
        Assert.InRange(c.Y, y - tol, y + tol);
    }

    // Passes x=0 (up, ends at 100) and x=12 (down, starts at C2START) in a field reaching y=120;
    // CV1 and CV2 are the passes drawn to the boundary.
    static (List<Coordinate>, bool, List<List<Coordinate>>) Turn(double c2Start, double r) =>
        AGENGINE.AGE_TURN(Pts(0, 0, 0, 120), Pts(12, 120, 12, 0), Pts(0, 0, 0, 100), Pts(12, c2Start, 12, 0), Rect(-19, 0, 31, 120), r);

    [Fact]
    public void TurnIsASemicircleFromTheNextPassToTheEndOfThisOne()
    {
        var (path, error, _) = Turn(100, 6);
        Assert.False(error);
        Near(12, 100, path[0]);
        Near(0, 100, path.Last());
        Assert.Equal(120, path.Max(p => p.Y), 2);
        Assert.All(path.Skip(1).Take(path.Count - 2), p => Assert.InRange(p.Distance(new Coordinate(6, 114)), 5.95, 6.15));
    }

    [Fact]
    public void TurnFromTheProbeOfTheNextPassStaysBetweenThePasses()
    {
        // The end of C1 (y 100) faces no point of C2 (y 0..90), so the second probe builds the turn.
        var (path, error, _) = Turn(90, 6);
        Assert.False(error);
        Near(0, 100, path[0]);
        Near(12, 90, path.Last());
        Assert.Equal(120, path.Max(p => p.Y), 2);
        Assert.All(path, p => Assert.InRange(p.X, -0.1, 12.1));
    }

    [Fact]
    public void TurnThatDoesNotFitFollowsTheBoundary()
    {
        var (path, error, _) = Turn(90, 5);
        Assert.True(error);
        Assert.Equal(2, path.Count);
        Near(0, 120, path[0]);
        Near(12, 120, path[1]);
    }

    [Fact]
    public void RoundGeometryPutsTheExitAndEntryPointsOnTheWorkLines()
    {
        var r = AGENGINE.AGE_ROUND_GEOMETRY(Rect(0, 0, 100, 100), 10, Pts(0, 80, 0, 100, 20, 100), Rect(10, 10, 90, 90),
            Pts(0.05, 0, 0.05, 100), Pts(100, 99.95, 0, 99.95));
        var arc = Assert.Single(r.LLPTSGUIDLINER);
        Assert.All(arc, p => Assert.InRange(p.Distance(new Coordinate(10, 90)), 9.99, 10.01));
        Near(0.05, 90.98, r.COUT, 0.01);
        Near(9.02, 99.95, r.CIN, 0.01);
        Assert.Equal(0.05, r.COUT.X, 9);
        Assert.Equal(99.95, r.CIN.Y, 9);
    }

    [Fact]
    public void FilletsRoundTheCornerWithTheTurnRadius()
    {
        var curve = Pts(0, 0, 100, 0, 100, 100);
        var corner = new Coordinate(90, 10);
        var f1 = Assert.Single(AGENGINE.AGE_FILLET(curve, 10));
        Near(0, 0, f1[0]);
        Near(100, 100, f1.Last());
        Assert.DoesNotContain(new Coordinate(100, 0), f1);
        Assert.All(f1.GetRange(1, f1.Count - 2), p => Assert.InRange(p.Distance(corner), 9.99, 10.03));

        var f2 = Assert.Single(AGENGINE.AGE_FILLET2(curve, Rect(-10, -10, 110, 110), 10));
        Assert.DoesNotContain(new Coordinate(100, 0), f2);
        Assert.Contains(f2, p => p.X > 91 && p.Y < 9 && System.Math.Abs(p.Distance(corner) - 10) < 0.01);

        var f3 = AGENGINE.AGE_FILLET3(Pts(0, 0, 100, 0, 100, 100, 0, 100), curve, Rect(-10, -10, 110, 110), 10);
        Assert.Equal(6, f3.Count);
        Assert.All(f3[0], p => Assert.Equal(10, p.Y, 9));
        Assert.All(f3[1], p => Assert.Equal(-10, p.Y, 9));
        Assert.All(f3[4], p => Assert.Equal(90, p.X, 9));
    }

    [Fact]
    public void ConnectTurnsJoinsPassesAndTurnsIntoOneRouteFromTheStart()
    {
        List<List<Coordinate>> Turns() => new List<List<Coordinate>> { Pts(0, 100, 6, 106, 12, 100), Pts(12, 0, 18, -6, 24, 0) };
        List<List<Coordinate>> Passes() => new List<List<Coordinate>> { Pts(0, 0, 0, 100), Pts(12, 0, 12, 100), Pts(24, 0, 24, 100) };

        var route = Assert.Single(AGENGINE.AGE_CONNECT_TURNS(Turns(), Passes(), new Coordinate(0, 0), true));
        Assert.Equal(Pts(0, 0, 0, 100, 6, 106, 12, 100, 12, 0, 18, -6, 24, 0, 24, 100), route);
        route = Assert.Single(AGENGINE.AGE_CONNECT_TURNS(Turns(), Passes(), new Coordinate(24, 100), true));
        Near(24, 100, route[0]);

        // Without joining, passes running past a turn are cut there and the turns follow them.
        var parts = AGENGINE.AGE_CONNECT_TURNS(Turns(), new List<List<Coordinate>> { Pts(0, 0, 0, 110) }, new Coordinate(0, 0), false);
        Assert.Equal(4, parts.Count);
        Near(0, 100, parts[0].Last());
        Assert.InRange(parts[1][0].Y, 100.05, 100.2);
        Assert.Equal(Pts(0, 100, 6, 106, 12, 100), parts[2]);
    }

    [Fact]
    public void TurnFromTheProbeOfTheNextPassArcsOverTheTopInsideTheField()
    {
        // Passes 10 apart, C2 starting 5 below the end of C1: the arc side is chosen against C2[0].
        var (path, error, _) = AGENGINE.AGE_TURN(Pts(0, 0, 0, 120), Pts(10, 120, 10, 0), Pts(0, 0, 0, 100), Pts(10, 95, 10, 0), Rect(-19, 0, 29, 120), 6);
        Assert.False(error);
        Near(0, 100, path[0]);
        Assert.Equal(120, path.Max(p => p.Y), 6);
    }

    [Fact]
    public void TurnWithNoInsetFieldOrNoArcCentreIsEmpty()
    {
        // A field narrower than two radii; then passes whose grown outlines never reach the inset field.
        var (path, error, _) = AGENGINE.AGE_TURN(Pts(0, 0, 0, 120), Pts(10, 120, 10, 0), Pts(0, 0, 0, 100), Pts(10, 100, 10, 0), Rect(-1, 0, 11, 120), 7);
        Assert.False(error);
        Assert.Empty(path);
        foreach (double start in new[] { 100.0, 90 })
        {
            (path, error, _) = AGENGINE.AGE_TURN(Pts(0, 20, 0, 100), Pts(12, start, 12, 20), Pts(0, 20, 0, 100), Pts(12, start, 12, 20), Rect(-19, 0, 31, 120), 6);
            Assert.False(error);
            Assert.Empty(path);
        }
        // Passes 26 apart with R 2: the radius widened to the gap leaves no stretch of C1 inside the
        // field inset by its diameter.
        (path, error, _) = AGENGINE.AGE_TURN(Pts(0, 0, 0, 100), Pts(26, 100, 26, 0), Pts(0, 0, 0, 80), Pts(26, 80, 26, 0), Rect(-9, 0, 35, 100), 2);
        Assert.False(error);
        Assert.Empty(path);
    }

    [Fact]
    public void TurnWhoseSpiralRayMissesThePassKeepsItsProbePoints()
    {
        var (path, error, _) = AGENGINE.AGE_TURN(Pts(0, 0, 0, 120), Pts(-3, 120, -15, 0), Pts(0, 0, 0, 86), Pts(-6.1, 89, -15, 0), Rect(-17, 0, 24, 120), 6);
        Assert.False(error);
        Near(-6.1, 89, path[0]);
        Near(0, 86, path.Last());
    }

    [Fact]
    public void ConnectTurnsGivesEachRouteItsAdjoiningPass()
    {
        var turns = new List<List<Coordinate>> { Pts(0, 100, 6, 106, 12, 100), Pts(100, 100, 106, 106, 112, 100) };
        var passes = new List<List<Coordinate>> { Pts(0, 0, 0, 100), Pts(12, 0, 12, 100), Pts(100, 0, 100, 100), Pts(112, 0, 112, 100) };
        var routes = AGENGINE.AGE_CONNECT_TURNS(turns, passes, new Coordinate(0, 0), true);
        Assert.Equal(2, routes.Count);
        Assert.Equal(Pts(0, 0, 0, 100, 6, 106, 12, 100, 12, 0), routes[0]);
        Assert.Equal(Pts(100, 0, 100, 100, 106, 106, 112, 100, 112, 0), routes[1]);
    }

    [Fact]
    public void RoundTurnTriesTheCurveOutlineWhenTheHeadlandGivesNoCentre()
    {
        // Passes 12 apart in a 20-wide strip, R 10: a full turn. The open headland list gives no
        // centre, so the outline around the curve gives the same one as the closed headland.
        (List<List<Coordinate>>, List<List<Coordinate>>, Coordinate, Coordinate) Round(List<Coordinate> head, List<Coordinate> curve, List<Coordinate> line2) =>
            AGENGINE.AGE_ROUND_GEOMETRY(Rect(-4, 0, 16, 120), 10, curve, head, Pts(0, 0, 0, 100), line2);
        var closed = Round(Rect(-30, -30, 42, 110), Pts(-4, 110, 16, 110), Pts(12, 100, 12, 0));
        var open = Round(Pts(-30, -30, 42, -30, 42, 110, -30, 110), Pts(-4, 110, 16, 110), Pts(12, 100, 12, 0));
        Near(0, 100, open.Item3);
        Near(12, 84, open.Item4);
        Assert.Equal(closed.Item2.Count, open.Item2.Count);

        // Pass 0 misses the short next line and pass 1 finds no centre; or the lines are more than
        // two radii apart, so both passes fail: no turn points.
        foreach (var none in new[] { Round(Rect(-30, -30, 42, 110), Pts(-4, 300, 16, 300), Pts(12, 100, 12, 90)),
            Round(Rect(-30, -30, 42, 110), Pts(-4, 110, 16, 110), Pts(30, 100, 30, 0)) })
        {
            Near(0, 0, none.Item3);
            Near(0, 0, none.Item4);
        }
    }
}
