using System.Collections.Generic;
using System.Linq;
using AGE;
using static AGE.AGENGINE;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;

public class J28_ShapefileTests
{
    static void Write(string path, ShapeType type, params Geometry[] shapes)
    {
        var options = new ShapefileWriterOptions(type);
        options.AddCharacterField("NAME", 10);
        options.AddNumericInt32Field("ID");
        using (var w = Shapefile.OpenWrite(path, options))
            for (int i = 0; i < shapes.Length; i++)
            {
                w.Geometry = shapes[i];
                w.Fields[0].Value = "P" + i;
                w.Fields[1].Value = i + 1;
                w.Write();
            }
    }

    [Fact]
    public void PointsComeWithTheirColumnsAndOneCoordinateEach()
    {
        Write("j28.shp", ShapeType.Point, new Point(10, 20), new Point(30, 40));
        var (type, cols, coords, rows, centres) = AGE_LOAD_SHP("j28.shp");
        Assert.Equal("Point", type);
        Assert.Equal(new[] { "NAME", "System.String", "ID", "System.Int32" }, cols.SelectMany(c => c));
        Assert.Equal(new[] { "P0", "1", "P1", "2" }, rows.SelectMany(r => r));
        Assert.Equal(new[] { 1, 1 }, coords.Select(c => c.Count));
        Assert.Equal(new[] { new Coordinate(10, 20), new Coordinate(30, 40) }, coords.Select(c => c[0]));
        Assert.Equal(coords.Select(c => c[0]), centres);
    }

    [Fact]
    public void PolygonsGiveTheirCentroidAndAMissingFileGivesNothing()
    {
        var ring = new LinearRing(new[] { new CoordinateZ(0, 0, 5), new CoordinateZ(0, 10, 5), new CoordinateZ(10, 10, 5), new CoordinateZ(10, 0, 5), new CoordinateZ(0, 0, 5) });
        Write("j28p.shp", ShapeType.PolygonZM, new Polygon(ring));
        var (type, _, coords, _, centres) = AGE_LOAD_SHP("j28p.shp");
        Assert.Equal("Polygon", type);
        Assert.Equal(5, coords[0].Count);
        Assert.All(coords[0], c => Assert.True(double.IsNaN(c.Z)));
        Assert.Equal(new Coordinate(5, 5), centres.Single());

        var none = AGE_LOAD_SHP("j28_missing.shp");
        Assert.Equal(("NULL", 0, 0, 0, 0), (none.Item1, none.Item2.Count, none.Item3.Count, none.Item4.Count, none.Item5.Count));
    }
}
