// Stand-in for DotSpatial.Data (DotSpatial 1.x API) for AGENGINE, delegating to NetTopologySuite
// (geometry) and NetTopologySuite.IO.Esri.Shapefile (.shp/.shx/.dbf files).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DotSpatial.Topology;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Nts = NetTopologySuite.Geometries;

namespace DotSpatial.Data
{
    /// <summary>Which ordinates the shapes of a feature set carry besides X and Y.</summary>
    public enum CoordinateType
    {
        Regular,
        M,
        Z,
    }

    /// <summary>
    /// Unlike DotSpatial's IFeature, this one has no DataRow member, so a feature's attributes are
    /// reached only through the owning set's DataTable.
    /// </summary>
    public interface IFeature
    {
        IBasicGeometry BasicGeometry { get; }
        /// <summary>All vertices of the geometry, in order.</summary>
        IList<Coordinate> Coordinates { get; }
    }

    public class Feature : IFeature
    {
        public Feature(IBasicGeometry geometry)
        {
            Geometry.ToNts(geometry); // checks it is one of ours
            BasicGeometry = geometry;
        }

        public IBasicGeometry BasicGeometry { get; }
        public IList<Coordinate> Coordinates => BasicGeometry.Coordinates;
    }

    public static class FeatureExtensions
    {
        /// <summary>The centroid of the feature's geometry, as a point feature.</summary>
        public static IFeature Centroid(this IFeature feature) =>
            new Feature(Geometry.Wrap(Geometry.ToNts(feature.BasicGeometry).Centroid));
    }

    public interface IFeatureSet
    {
        FeatureType FeatureType { get; }
        CoordinateType CoordinateType { get; set; }
        /// <summary>Features in order; row i of DataTable belongs to feature i.</summary>
        IReadOnlyList<IFeature> Features { get; }
        DataTable DataTable { get; }
        string Filename { get; }
        IFeature AddFeature(IBasicGeometry geometry);
        IFeature AddFeature(IFeature feature);
        /// <summary>Writes fileName (.shp) with its .shx and .dbf beside it.</summary>
        void SaveAs(string fileName, bool overwrite);
    }

    public class FeatureSet : IFeatureSet
    {
        private readonly List<IFeature> _features = new List<IFeature>();

        public FeatureSet(FeatureType featureType)
        {
            FeatureType = featureType;
        }

        public FeatureType FeatureType { get; private set; }
        public CoordinateType CoordinateType { get; set; } = CoordinateType.Regular;
        /// <summary>
        /// Read-only here, so features can be added only through AddFeature, which also adds the
        /// matching row; DotSpatial's Features list takes Add directly.
        /// </summary>
        public IReadOnlyList<IFeature> Features => _features;
        public DataTable DataTable { get; } = new DataTable();
        public string Filename { get; private set; }

        public IFeature AddFeature(IBasicGeometry geometry) => AddFeature(new Feature(geometry));

        public IFeature AddFeature(IFeature feature)
        {
            if (feature == null) throw new ArgumentNullException(nameof(feature));
            Geometry.ToNts(feature.BasicGeometry);
            _features.Add(feature);
            DataTable.Rows.Add(DataTable.NewRow()); // keeps one row per feature, in order
            return feature;
        }

        /// <summary>Opens a shapefile (with its .dbf) and reads all of it into memory.</summary>
        public static IFeatureSet Open(string fileName)
        {
            using (ShapefileReader reader = Shapefile.OpenRead(fileName, new ShapefileReaderOptions()))
            {
                var set = new FeatureSet(ToFeatureType(reader.ShapeType))
                {
                    CoordinateType = ToCoordinateType(reader.ShapeType),
                    Filename = fileName,
                };
                foreach (DbfField field in reader.Fields)
                    set.DataTable.Columns.Add(field.Name, ColumnType(field));

                while (reader.Read(out bool deleted))
                {
                    if (deleted) continue;
                    set._features.Add(new Feature(Geometry.Wrap(reader.Geometry)));
                    DataRow row = set.DataTable.NewRow();
                    for (int i = 0; i < reader.Fields.Count; i++)
                        row[i] = reader.Fields[i].Value ?? DBNull.Value;
                    set.DataTable.Rows.Add(row);
                }
                return set;
            }
        }

        public void SaveAs(string fileName, bool overwrite)
        {
            if (!overwrite && File.Exists(fileName))
                throw new IOException("File already exists: " + fileName);

            // A .dbf needs at least one field; a set without attributes gets a feature index.
            bool addFid = DataTable.Columns.Count == 0;
            var options = new ShapefileWriterOptions(ToShapeType(FeatureType, CoordinateType));
            if (addFid)
                options.AddNumericInt32Field("FID");
            foreach (DataColumn column in DataTable.Columns)
                options.AddField(column.ColumnName, column.DataType);

            using (ShapefileWriter writer = Shapefile.OpenWrite(fileName, options))
            {
                for (int i = 0; i < _features.Count; i++)
                {
                    writer.Geometry = ForShapeType(Geometry.ToNts(_features[i].BasicGeometry), FeatureType);
                    int first = 0;
                    if (addFid)
                    {
                        writer.Fields[0].Value = i;
                        first = 1;
                    }
                    DataRow row = DataTable.Rows[i];
                    for (int c = 0; c < DataTable.Columns.Count; c++)
                        writer.Fields[first + c].Value = row.IsNull(c) ? null : row[c];
                    writer.Write();
                }
            }
            if (_features.Count == 0)
            {
                // The NTS writer leaves the file length at 0 when no record was written;
                // a valid empty .shp/.shx is the 100-byte header alone (50 16-bit words).
                SetHeaderFileLength(fileName);
                SetHeaderFileLength(Path.ChangeExtension(fileName, ".shx"));
            }
            Filename = fileName;
        }

        private static void SetHeaderFileLength(string path)
        {
            if (!File.Exists(path)) return;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
            {
                int words = (int)(stream.Length / 2);
                stream.Position = 24;
                stream.Write(new[] { (byte)(words >> 24), (byte)(words >> 16), (byte)(words >> 8), (byte)words }, 0, 4);
            }
        }

        // Keeps only the parts a shape of this type can hold (an overlay result can mix
        // polygons with lines or points); what is left may be empty, written as a null shape.
        private static Nts.Geometry ForShapeType(Nts.Geometry g, FeatureType type)
        {
            var f = g.Factory;
            var parts = new List<Nts.Geometry>();
            CollectParts(g, parts);
            switch (type)
            {
                case FeatureType.Polygon:
                    if (g is Nts.Polygon || g is Nts.MultiPolygon) return g;
                    return f.CreateMultiPolygon(parts.OfType<Nts.Polygon>().ToArray());
                case FeatureType.Line:
                    if (g is Nts.LineString || g is Nts.MultiLineString) return g;
                    return f.CreateMultiLineString(parts.OfType<Nts.LineString>().ToArray());
                case FeatureType.MultiPoint:
                    if (g is Nts.MultiPoint) return g;
                    return f.CreateMultiPoint(parts.OfType<Nts.Point>().ToArray());
                default:
                    return parts.OfType<Nts.Point>().FirstOrDefault() ?? f.CreatePoint();
            }
        }

        private static void CollectParts(Nts.Geometry g, List<Nts.Geometry> parts)
        {
            if (!(g is Nts.GeometryCollection)) { parts.Add(g); return; }
            for (int i = 0; i < g.NumGeometries; i++)
                CollectParts(g.GetGeometryN(i), parts);
        }

        private static ShapeType ToShapeType(FeatureType type, CoordinateType coords)
        {
            switch (type)
            {
                case FeatureType.Point:
                    return coords == CoordinateType.Z ? ShapeType.PointZM : coords == CoordinateType.M ? ShapeType.PointM : ShapeType.Point;
                case FeatureType.Line:
                    return coords == CoordinateType.Z ? ShapeType.PolyLineZM : coords == CoordinateType.M ? ShapeType.PolyLineM : ShapeType.PolyLine;
                case FeatureType.Polygon:
                    return coords == CoordinateType.Z ? ShapeType.PolygonZM : coords == CoordinateType.M ? ShapeType.PolygonM : ShapeType.Polygon;
                case FeatureType.MultiPoint:
                    return coords == CoordinateType.Z ? ShapeType.MultiPointZM : coords == CoordinateType.M ? ShapeType.MultiPointM : ShapeType.MultiPoint;
                default:
                    throw new NotSupportedException("Cannot save a feature set of type " + type);
            }
        }

        private static FeatureType ToFeatureType(ShapeType type)
        {
            switch (type)
            {
                case ShapeType.Point: case ShapeType.PointM: case ShapeType.PointZM: return FeatureType.Point;
                case ShapeType.PolyLine: case ShapeType.PolyLineM: case ShapeType.PolyLineZM: return FeatureType.Line;
                case ShapeType.Polygon: case ShapeType.PolygonM: case ShapeType.PolygonZM: return FeatureType.Polygon;
                case ShapeType.MultiPoint: case ShapeType.MultiPointM: case ShapeType.MultiPointZM: return FeatureType.MultiPoint;
                default: return FeatureType.Unspecified;
            }
        }

        private static CoordinateType ToCoordinateType(ShapeType type)
        {
            switch (type)
            {
                case ShapeType.PointZM: case ShapeType.PolyLineZM: case ShapeType.PolygonZM: case ShapeType.MultiPointZM:
                    return CoordinateType.Z;
                case ShapeType.PointM: case ShapeType.PolyLineM: case ShapeType.PolygonM: case ShapeType.MultiPointM:
                    return CoordinateType.M;
                default:
                    return CoordinateType.Regular;
            }
        }

        private static Type ColumnType(DbfField field)
        {
            switch (field)
            {
                case DbfNumericInt32Field _: return typeof(int);
                case DbfNumericInt64Field _: return typeof(long);
                case DbfNumericDecimalField _: return typeof(decimal);
                case DbfNumericDoubleField _: return typeof(double);
                case DbfFloatField _: return typeof(double);
                case DbfLogicalField _: return typeof(bool);
                case DbfDateField _: return typeof(DateTime);
                default: return typeof(string);
            }
        }
    }
}
