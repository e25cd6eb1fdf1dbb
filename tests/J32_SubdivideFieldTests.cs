/*
 * Checks that a 400 x 250 m field of 10 ha is split into plots of a target area, with or without 6
 * m roads between them.
 */
using System.Collections.Generic;
using System.Linq;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J32_SubdivideFieldTests
{
    /// <summary>
    /// Shoelace area in m², divided by 10 000 m² per hectare.
    /// </summary>
    static double Ha(List<Coordinate> l) => new Polygon(new LinearRing(l.ToArray())).Area / 10000;

    static List<List<Coordinate>> Plots(double ha, bool road) =>
        AGENGINE.AGE_SUBDIVIDE_FIELD(Support.Rect(0, 0, 400, 250), new Coordinate(0, 0), new Coordinate(0, 250), ha, road, 6);

    [Fact]
    public void FourPlotsOfTheTargetArea()
    {
        var plots = Plots(2.5, false);
        Assert.Equal(4, plots.Count);
        Assert.All(plots, p => Assert.Equal(2.5, Ha(p), 3));
        Assert.Equal(10, plots.Sum(Ha), 6);
    }

    [Fact]
    public void RoadsBetweenPlotsAndTargetAboveFieldSize()
    {
        var plots = Plots(2.5, true);
        Assert.Equal(4, plots.Count);
        Assert.All(plots, p => Assert.InRange(Ha(p), 2.2, 2.5));
        // three 6 m roads across the 250 m width
        Assert.Equal(10 - 3 * 6 * 250 / 10000.0, plots.Sum(Ha), 3);

        // A 20 ha target exceeds the 10 ha field, so the whole field comes back as one plot.
        Assert.Equal(10, Ha(Assert.Single(Plots(20, false))), 6);
    }
}
