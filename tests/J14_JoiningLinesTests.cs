/*
 * Checks the polyline joiners in AGENGINE: AGE_CONNECT merges lines whose ends lie within a gap
 * limit and an angle limit, and the space, simple, Z, 2D, easy and old joiners are compared on
 * small layouts. L and Len are local helpers that build inputs and measure results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J14_JoiningLinesTests
{
    /// <summary>
    /// Packs the lines into the list of lines that every joiner takes.
    /// </summary>
    static List<List<Coordinate>> L(params List<Coordinate>[] lines) => lines.ToList();
    /// <summary>
    /// Planar length through NetTopologySuite lets a merged line be checked whatever its vertex
    /// order.
    /// </summary>
    static double Len(List<Coordinate> c) => new LineString(c.ToArray()).Length;

    [Fact]
    public void TwoTouchingSegmentsBecomeOneLineInEitherOrder()
    {
        // Both orders merge at the shared vertex (10,0): the first gives a line from (0,0) to
        // (20,0), and the reversed input still totals 20.
        var ab = Assert.Single(AGENGINE.AGE_CONNECT(L(Pts(0, 0, 10, 0), Pts(10, 0, 20, 0)), 0.01, Math.PI / 2));
        Assert.True(ab[0].Equals2D(new Coordinate(0, 0)) && ab.Last().Equals2D(new Coordinate(20, 0)));
        var ba = Assert.Single(AGENGINE.AGE_CONNECT(L(Pts(10, 0, 20, 0), Pts(0, 0, 10, 0)), 0.01, Math.PI / 2));
        Assert.Equal(20, Len(ba), 9);
    }

    [Fact]
    public void GapsAreBridgedOnlyWithinMaxdisAndAtWideAngles()
    {
        // The 1-wide gap between (10,0) and (11,0) is bridged with a limit of 2 but not with 0.5.
        Assert.Single(AGENGINE.AGE_CONNECT(L(Pts(0, 0, 10, 0), Pts(11, 0, 20, 0)), 2, Math.PI / 2));
        Assert.Equal(2, AGENGINE.AGE_CONNECT(L(Pts(0, 0, 10, 0), Pts(11, 0, 20, 0)), 0.5, Math.PI / 2).Count);
        // The second line heads back towards x = 9, so the angle limit of π/2 refuses the join and
        // two lines remain.
        Assert.Equal(2, AGENGINE.AGE_CONNECT(L(Pts(0, 0, 10, 0), Pts(11, 0, 9, 5)), 2, Math.PI / 2).Count);
        Assert.Equal(new List<int> { -1, -1 }, AGENGINE.AGE_BEST_CONNECTION(0, L(Pts(0, 0, 10, 0), Pts(11, 0, 20, 0)), new List<int> { 1 }, 2, Math.PI / 2));
    }

    [Fact]
    public void FirstLineCanBeJoinedLaterAsAPartnerAndIsNotRepeated()
    {
        // Line 0's best match (1) prefers line 2, so 0 waits; once 1 and 2 are joined, line 3 takes it.
        var lines = L(Pts(0, 0, 10, 0), Pts(10, 0, 20, 0), Pts(20, 0, 30, 0), Pts(-10, 0.5, -0.1, 0.1));
        var res = AGENGINE.AGE_CONNECT(lines, 0.5, Math.PI / 2);
        Assert.Equal(2, res.Count);
        Assert.Contains(res, l => l.Count == 4 && l[0].Equals2D(new Coordinate(-10, 0.5)) && l[3].Equals2D(new Coordinate(10, 0)));
        Assert.Contains(res, l => l.Count == 4 && Len(l) == 20);
    }

    [Fact]
    public void SpaceJoinBridgesEachEndOnlyOnce()
    {
        var (lines, handles) = AGENGINE.AGK_JOIN_LINES_SPACE(L(Pts(0, 0, 10, 0), Pts(10.2, 0, 20, 0), Pts(10.2, 0.4, 10.2, 10)), new List<string> { "A", "B", "C" }, 0.5);
        Assert.Equal(2, lines.Count);
        Assert.Contains(lines, l => l.Count == 4 && Math.Abs(Len(l) - 20) < 1e-9);
        Assert.Equal(new[] { "A", "B" }, handles);
    }

    [Fact]
    public void JoinersDifferInTheirEndTolerance()
    {
        List<List<Coordinate>> Three() => L(Pts(0, 0, 10, 0), Pts(10, 0, 20, 0), Pts(20.001, 0, 30, 0));
        Assert.Equal(2, AGENGINE.AGK_JOIN_LINES_SIMPLE(Three()).Count);
        Assert.Equal(2, AGENGINE.AGK_JOIN_LINES(Three().Select(l => l.Select(c => new CoordinateZ(c.X, c.Y, 1)).ToList()).ToList()).Count);
        Assert.Equal(30, Len(Assert.Single(AGENGINE.AGK_JOIN_LINES_2D(Three()))), 6);
        // The 0.005 gap is closed and shared ends appear once, so the chain runs 20, 10, 0, -10.
        var easy = AGENGINE.AGK_EASY_JOIN(L(Pts(0, 0, 10, 0), Pts(20, 0, 10.005, 0), Pts(-10, 0, 0, 0)));
        Assert.Equal(new double[] { 20, 10, 0, -10 }, easy.Select(c => c.X));
    }

    [Fact]
    public void EasyJoinStopsWhenAPieceTouchesNeitherEnd()
    {
        var pieces = L(Pts(0, 0, 10, 0), Pts(10, 0, 20, 0), Pts(50, 0, 60, 0));
        // The 10-second wait turns a join that never ends into a failure instead of a hung run.
        var join = System.Threading.Tasks.Task.Run(() => AGENGINE.AGK_EASY_JOIN(pieces));
        Assert.True(join.Wait(10000));
        Assert.Equal(new double[] { 0, 10, 20 }, join.Result.Select(c => c.X));
        // Joined pieces are removed from the caller's list, so only the piece at x 50 is left in
        // it.
        Assert.Equal(50, Assert.Single(pieces)[0].X);
    }

    [Fact]
    public void OldConnectKeepsEveryLineOnceWhenAChainOfThreeIsFollowedByAnother()
    {
        var res = AGENGINE.AGE_CONNECT_OLD(L(Pts(0, 0, 10, 0), Pts(10.5, 0, 20, 0), Pts(20.5, 0, 30, 0), Pts(0, 50, 10, 50)), 1, Math.PI / 2);
        Assert.Equal(new[] { 20.0, 9.5, 10 }, res.Select(l => Math.Round(Len(l), 6)));
    }
}
