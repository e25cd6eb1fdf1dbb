using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;
using static Support;

public class J20_RefuelTests
{

    static void Stops(List<Coordinate> got, params double[] xy)
    {
        Assert.Equal(xy.Length / 2, got.Count);
        for (int i = 0; i < got.Count; i++)
            Assert.True(got[i].Distance(new Coordinate(xy[2 * i], xy[2 * i + 1])) < 1e-6, $"stop {i} is {got[i]}");
    }

    [Fact]
    public void StopsEveryDistanceFromTheRouteStart()
    {
        Stops(AGENGINE.AGE_REFUELPTS(Lines(Pts(100, 0, 100, 2500)), Lines(), 1000, 80), 100, 0, 100, 1000, 100, 2000);
    }

    [Fact]
    public void CrossingWithinTheWindowBeforeADueStopTakesItsPlace()
    {
        // Crossings at 500 (before 80% of 1000) and 900 (inside it): the stop moves to 900 and
        // the spacing restarts there.
        var limits = Lines(Pts(0, 500, 200, 500), Pts(0, 900, 200, 900));
        Stops(AGENGINE.AGE_REFUELPTS(Lines(Pts(100, 0, 100, 2500)), limits, 1000, 80), 100, 0, 100, 900, 100, 1900);
    }

    [Fact]
    public void LastCrossingOfALineGetsAStopAfterTheLastDueOne()
    {
        Stops(AGENGINE.AGE_REFUELPTS(Lines(Pts(100, 0, 100, 2500)), Lines(Pts(0, 2400, 200, 2400)), 1000, 80),
            100, 0, 100, 1000, 100, 2000, 100, 2400);
    }

    [Fact]
    public void DistanceCarriesOverLinesShorterThanTheNextStop()
    {
        // 500 left after the first line, the 300 m line takes no stop, the next is due 200 into
        // the third line.
        var route = Lines(Pts(100, 0, 100, 2500), Pts(200, 2500, 200, 2200), Pts(300, 2200, 300, 200));
        Stops(AGENGINE.AGE_REFUELPTS(route, Lines(), 1000, 80), 100, 0, 100, 1000, 100, 2000, 300, 2000, 300, 1000);
    }

    [Fact]
    public void StopDueAtALinesEndIsKept()
    {
        Stops(AGENGINE.AGE_REFUELPTS(Lines(Pts(100, 0, 100, 1200), Pts(200, 1200, 200, 0)), Lines(), 600, 80), 100, 0, 100, 600, 100, 1200, 200, 600, 200, 0);
    }

    [Fact]
    public void LastCrossingWithinTheWindowTakesTheStop()
    {
        // Crossings at 850 and 950 both lie in [800, 1000): the later one takes the stop.
        var limits = Lines(Pts(0, 850, 200, 850), Pts(0, 950, 200, 950));
        Stops(AGENGINE.AGE_REFUELPTS(Lines(Pts(100, 0, 100, 2500)), limits, 1000, 80), 100, 0, 100, 950, 100, 1950);
    }
}
