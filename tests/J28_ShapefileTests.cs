/*
 * Writes small shapefiles with NetTopologySuite and loads them with AGE_LOAD_SHP. It checks the
 * geometry type, the column names, the coordinates, the attribute records and the centre of each
 * feature, plus the result for a missing file.
 */
using System.IO;
using AGE;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using Xunit;

public class J28_ShapefileTests
{
    static void Write(string path, params Geometry[] shapes)
    {
        var features = new Feature[shapes.Length];
        for (int i = 0; i < shapes.Length; i++)
            features[i] = new Feature(shapes[i], new AttributesTable { { "NAME", "F" + i }, { "VALUE", 10 + i } });
        Shapefile.WriteAllFeatures(features, path);
    }

    [Fact]
    public void PointShapefileGivesItsTypeColumnsAndOneCoordinatePerFeature()
    {
        Write("j28_points.shp", new Point(1, 2), new Point(3, 4));
        var (type, columns, coords, records, centres) = AGENGINE.AGE_LOAD_SHP("j28_points.shp");
        Assert.Equal("Point", type);
        Assert.Equal(new[] { "NAME", "VALUE" }, columns.ConvertAll(c => c[0]));
        Assert.Equal(2, coords.Count);
        Assert.Equal(new Coordinate(3, 4), Assert.Single(coords[1]));
        Assert.Equal(new[] { "F1", "11" }, records[1]);
        // A point's centre is the point itself.
        Assert.Equal(new Coordinate(1, 2), centres[0]);
    }

    [Fact]
    public void PolygonsGiveTheirCentroidAndAMissingFileGivesNull()
    {
        Write("j28_polygons.shp", new GeometryFactory().CreatePolygon(Support.Rect(0, 0, 10, 4).ToArray()));
        var (type, _, coords, _, centres) = AGENGINE.AGE_LOAD_SHP("j28_polygons.shp");
        Assert.Equal("Polygon", type);
        // The rectangle's ring holds five points: four corners plus the closing one.
        Assert.Equal(5, coords[0].Count);
        // The centroid of a 10 by 4 rectangle at the origin is (5,2).
        Assert.Equal(new Coordinate(5, 2), centres[0]);
        File.Delete("j28_none.shp");
        // A missing file gives the type NULL.
        Assert.Equal("NULL", AGENGINE.AGE_LOAD_SHP("j28_none.shp").Item1);
    }
}
