// The library as its host calls it: guidelines across a field, then a terrain model and its contours.
using System;
using System.Collections.Generic;
using AGE;
using NetTopologySuite.Geometries;

class Program
{
    static void Main()
    {
        // Closed 100 by 100 square: the last vertex repeats the first so the ring closes.
        var field = new List<Coordinate> { new Coordinate(100, 100), new Coordinate(200, 100), new Coordinate(200, 200), new Coordinate(100, 200), new Coordinate(100, 100) };
        // Straight reference curve along y = 95, which is 5 units below the field's lower edge.
        var curve = new List<Coordinate> { new Coordinate(100, 95), new Coordinate(200, 95) };
        var furrows = AGENGINE.AGE_FURROWS(new List<List<Coordinate>> { field }, new List<List<Coordinate>>(), curve, new Coordinate(150, 190), 10, false, 0, 0, 0, false, 0, 0);
        Console.WriteLine(furrows.Item1.Count + " guidelines");
        foreach (var line in furrows.Item1)
            Console.WriteLine("  " + string.Join(" ", line));

        // All five points lie on the plane z = 10 + 0.1x + 0.2y; for the centre, 10 + 5 + 10 = 25.
        // So linear interpolation within any triangle gives 10 + 2.5 + 5 = 17.5 at (25,25).
        AGENGINE.AGE_TERRAIN_POINTS = new List<CoordinateZ> { new CoordinateZ(0, 0, 10), new CoordinateZ(100, 0, 20), new CoordinateZ(0, 100, 30), new CoordinateZ(100, 100, 40), new CoordinateZ(50, 50, 25) };
        // The points are not passed as an argument; they sit in AGE_TERRAIN_POINTS, assigned just
        // before.
        var triangles = AGENGINE.AGE_DTM_CREATE(false);
        Console.WriteLine(triangles.Count + " triangles; elevation at (25,25): " + AGENGINE.AGE_DTM_ELE_FROM_PT(new Coordinate(25, 25)));
        foreach (var contour in AGENGINE.AGE_DTM_CONTOURS(triangles, 10))
            Console.WriteLine("  contour " + contour.COTA + ": " + string.Join(" ", contour.COORDS));
    }
}
