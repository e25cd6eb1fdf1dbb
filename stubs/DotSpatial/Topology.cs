// Stand-in for DotSpatial.Topology (DotSpatial 1.x API) for AGENGINE, delegating to NetTopologySuite.
// Only the members AGENGINE calls are provided; every geometry wraps an NTS geometry.
using System;
using System.Collections.Generic;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace DotSpatial.Topology
{
    /// <summary>Kind of features a feature set holds.</summary>
    public enum FeatureType
    {
        Unspecified,
        Point,
        Line,
        Polygon,
        MultiPoint,
    }

    /// <summary>A 2D or 3D position. Z is NaN when not given.</summary>
    public class Coordinate
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; } = double.NaN;

        public Coordinate() { }
        public Coordinate(double x, double y) { X = x; Y = y; }
        public Coordinate(double x, double y, double z) { X = x; Y = y; Z = z; }

        internal Nts.Coordinate ToNts() =>
            double.IsNaN(Z) ? new Nts.Coordinate(X, Y) : new Nts.CoordinateZ(X, Y, Z);

        internal static Coordinate FromNts(Nts.Coordinate c) => new Coordinate(c.X, c.Y, c.Z);

        public override string ToString() => double.IsNaN(Z) ? $"({X}, {Y})" : $"({X}, {Y}, {Z})";
    }

    /// <summary>The minimal geometry surface: coordinates and parts.</summary>
    public interface IBasicGeometry
    {
        IList<Coordinate> Coordinates { get; }
        int NumGeometries { get; }
        IBasicGeometry GetBasicGeometryN(int index);
    }

    /// <summary>Overlay operations (the caller casts geometries to this).</summary>
    public interface IOverlay
    {
        IGeometry Intersection(IGeometry other);
        IGeometry Difference(IGeometry other);
    }

    public interface IGeometry : IBasicGeometry, IOverlay
    {
        double Area { get; }
        bool IsEmpty { get; }
        IGeometry Buffer(double distance);
        bool Overlaps(IGeometry other);
        bool Contains(IGeometry other);
        IGeometry GetGeometryN(int index);
    }

    /// <summary>Any geometry; a thin wrapper around an NTS geometry.</summary>
    public class Geometry : IGeometry
    {
        internal static readonly Nts.GeometryFactory Factory = Nts.GeometryFactory.Default;

        internal Nts.Geometry Inner { get; }

        internal Geometry(Nts.Geometry nts)
        {
            Inner = nts ?? throw new ArgumentNullException(nameof(nts));
        }

        /// <summary>Wraps an NTS geometry in the matching stand-in type.</summary>
        internal static Geometry Wrap(Nts.Geometry g)
        {
            switch (g)
            {
                case null: return null;
                case Nts.Point p: return new Point(p);
                case Nts.LinearRing r: return new LinearRing(r);
                case Nts.Polygon p: return new Polygon(p);
                case Nts.MultiPolygon m: return new MultiPolygon(m);
                default: return new Geometry(g);
            }
        }

        /// <summary>Gets the NTS geometry behind any stand-in geometry.</summary>
        internal static Nts.Geometry ToNts(IBasicGeometry g)
        {
            if (g == null) throw new ArgumentNullException(nameof(g));
            if (g is Geometry w) return w.Inner;
            throw new ArgumentException("Geometry was not created by this DotSpatial stand-in.", nameof(g));
        }

        public IList<Coordinate> Coordinates => Inner.Coordinates.Select(Coordinate.FromNts).ToList();
        public int NumGeometries => Inner.NumGeometries;
        public double Area => Inner.Area;
        public bool IsEmpty => Inner.IsEmpty;

        public IGeometry GetGeometryN(int index) => Wrap(Inner.GetGeometryN(index));
        public IBasicGeometry GetBasicGeometryN(int index) => Wrap(Inner.GetGeometryN(index));
        public IGeometry Buffer(double distance) => Wrap(Inner.Buffer(distance));
        public bool Overlaps(IGeometry other) => Inner.Overlaps(ToNts(other));
        public bool Contains(IGeometry other) => Inner.Contains(ToNts(other));
        public IGeometry Intersection(IGeometry other) => Wrap(Inner.Intersection(ToNts(other)));
        public IGeometry Difference(IGeometry other) => Wrap(Inner.Difference(ToNts(other)));

        public override string ToString() => Inner.AsText();
    }

    public class Point : Geometry
    {
        public Point(Coordinate c) : base(Factory.CreatePoint(c.ToNts())) { }
        internal Point(Nts.Point p) : base(p) { }

        public double X => ((Nts.Point)Inner).X;
        public double Y => ((Nts.Point)Inner).Y;
    }

    /// <summary>Closed ring. Throws (as NTS does) when the ring is not closed or has too few points.</summary>
    public class LinearRing : Geometry
    {
        public LinearRing(Coordinate[] coordinates)
            : base(Factory.CreateLinearRing(coordinates.Select(c => c.ToNts()).ToArray())) { }
        internal LinearRing(Nts.LinearRing r) : base(r) { }
    }

    public class Polygon : Geometry
    {
        public Polygon(LinearRing shell) : base(Factory.CreatePolygon((Nts.LinearRing)shell.Inner)) { }
        internal Polygon(Nts.Polygon p) : base(p) { }
    }

    public class MultiPolygon : Geometry
    {
        public MultiPolygon(Polygon[] polygons)
            : base(Factory.CreateMultiPolygon(polygons.Select(p => (Nts.Polygon)p.Inner).ToArray())) { }
        internal MultiPolygon(Nts.MultiPolygon m) : base(m) { }
    }
}
