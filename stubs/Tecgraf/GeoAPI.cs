// Stand-in for the maker's Tecgraf.GeoAPI library: reprojection between EPSG 4326 and the
// WGS 84 UTM zones (326zz north, 327zz south), computed by ProjNET.
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Tecgraf.GeoAPI
{
    public static class CS_Convertion
    {
        static CoordinateSystem CoordinateSystemOf(int epsg)
        {
            if (epsg == 4326)
                return GeographicCoordinateSystem.WGS84;
            int zone = epsg % 100;
            if ((epsg / 100 == 326 || epsg / 100 == 327) && zone >= 1 && zone <= 60)
                return ProjectedCoordinateSystem.WGS84_UTM(zone, epsg / 100 == 326);
            throw new NotSupportedException("EPSG " + epsg);
        }

        static MathTransform Transform(int fromEpsg, int toEpsg)
        {
            return new CoordinateTransformationFactory().CreateFromCoordinateSystems(CoordinateSystemOf(fromEpsg), CoordinateSystemOf(toEpsg)).MathTransform;
        }

        public static List<Coordinate> Reproject(List<Coordinate> points, int fromEpsg, int toEpsg)
        {
            MathTransform mt = Transform(fromEpsg, toEpsg);
            return points.Select(p => { var (x, y) = mt.Transform(p.X, p.Y); return new Coordinate(x, y); }).ToList();
        }

        /// <summary>Each point is [x, y, z]; z is kept. The fourth argument is not used.</summary>
        public static List<List<double>> Reproject(List<List<double>> points, int fromEpsg, int toEpsg, object options)
        {
            MathTransform mt = Transform(fromEpsg, toEpsg);
            return points.Select(p => { var (x, y) = mt.Transform(p[0], p[1]); return new List<double> { x, y }.Concat(p.Skip(2)).ToList(); }).ToList();
        }
    }
}
