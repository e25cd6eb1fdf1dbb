/*
 * Holds the engine's shared state and the plain data classes its calls exchange. Every field here
 * is static, so the whole process shares one terrain point list, triangle list, furrow list, set
 * of allowed-limit lists, colour set and classification store. A value set by one caller is seen
 * by all others; the example assigns AGE_TERRAIN_POINTS this way before building the terrain
 * model. The nested classes carry public fields only, with no methods or checks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.Tri;

namespace AGE
{
   public partial class AGENGINE
   {
      #region estado
         public static CultureInfo INVARIANT = CultureInfo.InvariantCulture;
         public static List<CoordinateZ> AGE_TERRAIN_POINTS = new List<CoordinateZ>();
         public static List<Tri> AGE_TERRAIN_TRIANGLES = new List<Tri>();
         public static double AGE_TERRAIN_MAXEDGE = 50;
         public static List<Geometry> LST_FURROWS = new List<Geometry>();
         /// <summary>
         /// No initializer, so it reads 0 until something assigns it.
         /// </summary>
         public static double DIST_FURROWS;
         public static List<List<Tecgraf.FieldData.Point>> AGE_ALLOWED_LIMITS = new List<List<Tecgraf.FieldData.Point>>();
         public static List<List<Tecgraf.FieldData.Point>> AGE_ALLOWED_LIMITS_SELECTED = new List<List<Tecgraf.FieldData.Point>>();
         public static List<List<Tecgraf.FieldData.Point>> AGE_ALLOWED_LIMITS_REJECTED = new List<List<Tecgraf.FieldData.Point>>();
         public static List<string> AGE_ALLOWED_DESCRIPTIONS_SELECTED = new List<string>();
         public static bool CSSYS_UPDATE;
         /// <summary>
         /// All ten start as Color.Empty; their names match, in the same order, the ten string
         /// fields of AGE_OPTIONSCFG.
         /// </summary>
         public static Color RGB_FIELDS, RGB_GUIDELINES, RGB_CROPLINES, RGB_OPTIMIZED_GUIDELINES, RGB_TERRACES, RGB_COVERED, RGB_CONTOURS, RGB_FIELD_POINTS, RGB_FIELD_LINES, RGB_FIELD_POLYGONS;
         public static List<string> LTABELA_STATS = new List<string>();
         /// <summary>
         /// IMGCSYSDATA and IMGBASICINFO have no initializer and stay null until assigned, so using
         /// them first throws NullReferenceException.
         /// </summary>
         public static List<string> IMGCSYSDATA;
         public static List<double> IMGBASICINFO;
         public static CLASSIFICATION_DATA _CLA_DATA = new CLASSIFICATION_DATA();
         public static string AGE_CLA_FILENAME = "c:\\tecgraf\\agengine\\config\\classification.json";
      #endregion

      #region tipos
         public class AGE_OPTIONSCFG
         {
            public string COLOR_FIELDS, COLOR_GUIDELINES, COLOR_CROPLINES, COLOR_OPTIMIZED_GUIDELINES, COLOR_TERRACES, COLOR_COVERED, COLOR_CONTOURS, COLOR_FIELD_POINTS, COLOR_FIELD_LINES, COLOR_FIELD_POLYGONS;
         }

         public class DAP_INFO { }

         public class AGE_GEOMETRY
         {
            public string TIPO;
            public Coordinate CENTRO;
            public double RAIO, ANGINI, ANGFIN;
            public bool CCW;
            public List<Coordinate> COORDS;
         }

         /// <summary>
         /// Has the COTA and COORDS members that the example prints for each result of
         /// AGE_DTM_CONTOURS.
         /// </summary>
         public class CNIVEL
         {
            public List<Coordinate> COORDS;
            public double COTA;
         }

         public class TRECHO
         {
            public double COTA;
            public CoordinateZ P1, P2;
         }

         public class REFUEL_CAND
         {
            public Coordinate POINT;
            public double DIST;
         }

         public class NODES
         {
            public int CODE;
            public Coordinate COORD;
            public string HANDLE;
         }

         public class PolarVector
         {
            public double Radius, Angle;
         }

         public class CLASSIFICATION_DATA
         {
            /// <summary>
            /// Starts as an empty list, so a new instance, such as the one in _CLA_DATA, can take
            /// objects without a null check.
            /// </summary>
            public List<APObject> APObjects = new List<APObject>();
         }

         public class APObject
         {
            public string Code, Client, Farm, Field, Type, Group;
         }
      #endregion
   }
}
