// Stand-in for the maker's Tecgraf.FieldData library: only the members AGENGINE calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tecgraf.FieldData
{
    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point() { }
        public Point(double x, double y) { X = x; Y = y; }
    }

    public static class CoordinateSystemConversion
    {
        /// <summary>UTM zone number (1 to 60) and hemisphere letter "N" or "S" of a WGS 84 point.</summary>
        public static void FindUTMZone(double lon, double lat, out int zone, out string h)
        {
            zone = Math.Min(60, Math.Max(1, (int)Math.Floor((lon + 180) / 6) + 1));
            h = lat < 0 ? "S" : "N";
        }
    }

    public static class PointExtensions
    {
        public static List<NetTopologySuite.Geometries.Coordinate> ToCoordinateList_NTS(this List<Point> points)
        {
            return points.Select(p => new NetTopologySuite.Geometries.Coordinate(p.X, p.Y)).ToList();
        }
    }
}
