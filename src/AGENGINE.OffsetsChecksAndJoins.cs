/*
 * Turns a curve into parallel offset furrow lines and clips them to a picked region. It also gives
 * helpers that lengthen or shorten polylines, draw a polyline to a bitmap, test a curve, area or
 * point against a limit, test a point against a polygon and join line pieces into chains.
 * AGK_COVER_OFFSET fills the static LST_FURROWS, and AGK_FURROWS reads it, so the offset must run
 * before the furrows are clipped. Several methods change the lists their callers pass in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Builds one offset line per pass on the side set by the sign of DIST_FURROWS and stores
        /// each in LST_FURROWS. The returned OFFSET_CURVE list is not filled here.
        /// </summary>
        public static List<Geometry> AGK_COVER_OFFSET(List<Coordinate> LCURVE, double SPC)
        {
            var OFFSET_CURVE = new List<Geometry>();
            // LST_FURROWS is reset on every call, so the Count check below always passes and
            // earlier furrows are discarded.
            LST_FURROWS = new List<Geometry>();
            if (LST_FURROWS.Count == 0)
            {
                // A single-sided buffer grows only on one side of the line, and the sign of the
                // distance picks the side. Flat caps keep the buffer from reaching past the
                // curve's ends.
                var BUFFERPARAMETERS = new BufferParameters()
                {
                    IsSingleSided = true,
                    EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat,
                    JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round
                };

                // dirDist is +1 or -1 and carries the side. When DIST_FURROWS is zero, nPass below
                // is also zero, so no pass runs.
                var dirDist = DIST_FURROWS / Math.Abs(DIST_FURROWS);
                // nPass counts the whole spacings that fit in the distance. For example,
                // DIST_FURROWS = -10 and SPC = 3 give dirDist = -1 and nPass = 3, so the offsets
                // are -3, -6 and -9.
                var nPass = Convert.ToInt32(Math.Truncate(Math.Abs(DIST_FURROWS) / SPC));
                var LRESULT = new List<Geometry>();

                // The buffer operation is built once around the curve and asked for a new distance
                // on each pass.
                var BUFFEROP = new NetTopologySuite.Operation.Buffer.BufferOp(new LineString(LCURVE.ToArray()), BUFFERPARAMETERS);
                for (int p = 1; p <= nPass; p++)
                {
                    var RESULT = BUFFEROP.GetResultGeometry((p * SPC) * dirDist);
                    if (RESULT != null)
                    {
                        for (var i = 0; i < RESULT.NumGeometries; i++)
                        {
                            var LCOORDS = new List<Coordinate>();
                            foreach (var COORD in RESULT.GetGeometryN(i).Coordinates)
                            {
                                // The buffer polygon holds the original curve's vertices as well
                                // as the far edge. Dropping every coordinate equal in X and Y to a
                                // curve point leaves only the offset edge.
                                if (!LCURVE.Contains(COORD))
                                {
                                    LCOORDS.Add(COORD);
                                }
                            }

                            double dGap = Math.Sqrt(Math.Pow((LCOORDS[0].X - LCOORDS.Last().X), 2) + Math.Pow(LCOORDS[0].Y - LCOORDS.Last().Y, 2));

                            // When the leftover points start and end within 0.25 of each other,
                            // they form a nearly closed loop. The list is then rotated so it opens
                            // at its widest gap.
                            if (dGap < 0.25)
                            {
                                double dMax = 0;
                                int nMaxFIX = 0;

                                for (var j = 1; j < LCOORDS.Count; j++)
                                {
                                    dGap = Math.Sqrt(Math.Pow((LCOORDS[j].X - LCOORDS[j - 1].X), 2) + Math.Pow(LCOORDS[j].Y - LCOORDS[j - 1].Y, 2));
                                    if (dGap > dMax)
                                    {
                                        dMax = dGap;
                                        // nMaxFIX is the index just before the longest step
                                        // between neighbouring points.
                                        nMaxFIX = (j - 1);
                                    }
                                }

                                var NEWLCOORDS = new List<Coordinate>();
                                var LCOORDS1 = LCOORDS.GetRange(0, nMaxFIX + 1);
                                // For points A, B, C, D with the longest step between B and C,
                                // nMaxFIX is 1. LCOORDS1 is A, B and LCOORDS2 is C, D, so the new
                                // order C, D, A, B runs from C to B and no longer crosses the gap.
                                var LCOORDS2 = LCOORDS.GetRange(nMaxFIX + 1, LCOORDS.Count - (nMaxFIX + 1));

                                NEWLCOORDS.AddRange(LCOORDS2);
                                NEWLCOORDS.AddRange(LCOORDS1);

                                LCOORDS = NEWLCOORDS;
                            }

                            // Novo código voltado para Faixas
                            if (LCOORDS.Count > 0)
                            {
                                var EXTEND_CURVE = new LineString(LCOORDS.ToArray());
                                LST_FURROWS.Add(EXTEND_CURVE);
                            }
                        }
                    }
                }
            }

            return OFFSET_CURVE;
        }

        /// <summary>
        /// Returns the direction from p1 to p2 in radians, between -π and π.
        /// </summary>
        public static double angpts(Coordinate p1, Coordinate p2)
        {
            return Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
        }

        // Derivado de estende_curva no AGE_antigo
        public static List<Coordinate> AE_ESTENDE_CURVA(List<Coordinate> LPTS_ORI, double DELTA, bool INI, bool FIM)
        {
            // Estende uma curva na quantidade Delta (- ou +)
            // DELTA > 0 - Adiciona o curva a partir do inicio em Delta e/ou no fim em Delta
            // DELTA < 0 - Subctrai o curva a partir do inicio em Delta e/ou no fim em Delta

            List<Coordinate> LPTS = new List<Coordinate>();

            // Both angles point outward: the first from the second point past the start, the last
            // from the next-to-last point past the end. The list needs at least two points.
            var ANG_INI = angpts(LPTS_ORI[1], LPTS_ORI[0]);
            var ANG_FIM = angpts(LPTS_ORI[LPTS_ORI.Count - 2], LPTS_ORI[LPTS_ORI.Count - 1]);

            var pt_ini = PolarPoint(LPTS_ORI[0], ANG_INI, DELTA);
            var pt_fim = PolarPoint(LPTS_ORI[LPTS_ORI.Count - 1], ANG_FIM, DELTA);

            // The caller's list loses its first and last points, so the new end points replace the
            // old ones instead of being added before and after them. When INI or FIM is false,
            // that end's original point is still lost.
            LPTS_ORI.RemoveAt(0);
            LPTS_ORI.RemoveAt(LPTS_ORI.Count - 1);
            if (INI) { LPTS.Add(pt_ini); }
            if (LPTS_ORI.Count > 0) { LPTS.AddRange(LPTS_ORI); }
            if (FIM) { LPTS.Add(pt_fim); }
            
            return LPTS;
        }

        // Derivado de estende_curva no AGE_antigo
        public static List<Coordinate> AE_ESTENDE_CURVA2(List<Coordinate> LPTS_ORI, double DELTA, bool INI, bool FIM)
        {
            // Estende uma curva na quantidade Delta (- ou +)
            // DELTA > 0 - Adiciona o curva a partir do inicio em Delta e/ou no fim em Delta
            // DELTA < 0 - Subctrai o curva a partir do inicio em Delta e/ou no fim em Delta
            List<Coordinate> LPTS = new List<Coordinate>();

            // Only a positive DELTA adds points, and it keeps every original point. This version
            // leaves the caller's list unchanged.
            if (DELTA > 0)
            {
                var ANG_INI = angpts(LPTS_ORI[1], LPTS_ORI[0]);
                var ANG_FIM = angpts(LPTS_ORI[LPTS_ORI.Count - 2], LPTS_ORI[LPTS_ORI.Count - 1]);

                var pt_ini = PolarPoint(LPTS_ORI[0], ANG_INI, DELTA);
                var pt_fim = PolarPoint(LPTS_ORI[LPTS_ORI.Count - 1], ANG_FIM, DELTA);

                if (INI) { LPTS.Add(pt_ini); }
                if (LPTS_ORI.Count > 0) { LPTS.AddRange(LPTS_ORI); }
                if (FIM) { LPTS.Add(pt_fim); }
            }
            else
            {
                var LINE_x = new LineString(LPTS_ORI.ToArray());
                // TAM counts the ends to trim (0, 1 or 2). The line must be longer than the total
                // trim, or an empty list is returned.
                var TAM = new double();
                if (INI) { TAM = TAM + 1; }
                if (FIM) { TAM = TAM + 1; }

                // Example: length 10, DELTA -3 and both ends trimmed gives 10 > 6, so the part
                // from 3 to 7 along the line is kept.
                if (LINE_x.Length > Math.Abs(DELTA) * TAM)
                {
                    Coordinate ptTMP_INI = LPTS_ORI.First();
                    Coordinate ptTMP_FIM = LPTS_ORI.Last();
                    if (INI) { ptTMP_INI = AGE_POINTATDIST(LPTS_ORI, Math.Abs(DELTA)); }
                    if (FIM) { ptTMP_FIM = AGE_POINTATDIST(LPTS_ORI, LINE_x.Length - Math.Abs(DELTA)); }

                    // The cut points are projected back onto the line as linear locations, so
                    // ExtractLineByLocation can cut out the part between them.
                    var DIST_INI = NetTopologySuite.LinearReferencing.LocationIndexOfPoint.IndexOf(LINE_x, ptTMP_INI);
                    var DIST_FIM = NetTopologySuite.LinearReferencing.LocationIndexOfPoint.IndexOf(LINE_x, ptTMP_FIM);

                    LPTS = NetTopologySuite.LinearReferencing.ExtractLineByLocation.Extract(LINE_x, DIST_INI, DIST_FIM).Coordinates.ToList();
                }
            }
            return LPTS;
        }

        // Derivado de salvabitmap no AGE_antigo
        public static Bitmap AGE_BITMAP(List<Coordinate> COORDS, int R, int G, int B, int ESP, bool COMFUNDO)
        {
            // The bounding box of all coordinates sets the scale and the centring.
            var MAXX = double.MinValue;
            var MINX = double.MaxValue;

            var MAXY = double.MinValue;
            var MINY = double.MaxValue;

            foreach (Coordinate COORD in COORDS)
            {
                if (COORD.X > MAXX) { MAXX = COORD.X; }
                if (COORD.Y > MAXY) { MAXY = COORD.Y; }
                if (COORD.X < MINX) { MINX = COORD.X; }
                if (COORD.Y < MINY) { MINY = COORD.Y; }
            }

            var LARGURA = MAXX - MINX;
            var ALTURA = MAXY - MINY;

            // FATOR fits the larger side of the box into 700 pixels. That leaves a 50-pixel margin
            // on the 800 by 800 canvas.
            var FATOR = 700 / LARGURA;
            if (LARGURA < ALTURA) { FATOR = 700 / ALTURA; }
            // Without COMFUNDO, the new bitmap keeps its transparent pixels behind the lines. The
            // caller owns the returned bitmap and must dispose of it.
            var BITMAP = new Bitmap(800, 800);

            using (Graphics g = Graphics.FromImage(BITMAP))
            {
                //Paint the background color
                if (COMFUNDO)
                {
                    g.Clear(Color.White);
                }

                //invert the Y axis
                g.ScaleTransform(1, -1);
                // The scale runs first and the translate is prepended, so a drawn y lands at 800 -
                // y and larger Y values appear higher.
                g.TranslateTransform(0, -800);

                float OFFSET_X = (float)(50 + (700 - LARGURA * FATOR) / 2);
                // The shorter side is centred. Example: a width of 200 and a height of 100 give
                // FATOR = 3.5, OFFSET_X = 50 and OFFSET_Y = 50 + (700 - 350) / 2 = 225.
                float OFFSET_Y = (float)(50 + (700 - ALTURA * FATOR) / 2);

                float X1 = (float)((COORDS[0].X - MINX) * FATOR) + OFFSET_X;
                float Y1 = (float)((COORDS[0].Y - MINY) * FATOR) + OFFSET_Y;

                for (var i = 1; i < COORDS.Count; i++)
                {
                    float X2 = (float)((COORDS[i].X - MINX) * FATOR) + OFFSET_X;
                    float Y2 = (float)((COORDS[i].Y - MINY) * FATOR) + OFFSET_Y;

                    // A pen of width ESP in the given colour is made and disposed for each
                    // segment. Consecutive coordinates are joined, so the shape is drawn as an
                    // open polyline.
                    System.Drawing.Pen pen = new System.Drawing.Pen(Color.FromArgb(R, G, B), ESP);

                    //draw a line from p1 to p2 at R, G, B
                    g.DrawLine(pen, X1, Y1, X2, Y2);
                    pen.Dispose();

                    //reset the starting point
                    X1 = X2;
                    Y1 = Y2;
                }
            }

            return BITMAP;
        }

        // Funcao principal de qualidade de CHECK, verifica se a Curva/Area/Point se encontra dentro da curva/Area limite
        public static bool AGE_CHECK(List<Coordinate> COORDS_LIM, List<Coordinate> COORDS_OBJ, double TOLERANCE, double ACCEPTFACTOR, bool ASBND, bool FLEXIBLE)
        {
            // COORDS_LIM becomes a LinearRing, so it must be closed. With two or more object
            // points, the branch depends on ACCEPTFACTOR and ASBND. A single point is tested for
            // containment, and an empty list returns false.
            bool RESULT = false;
            Double CALC_DELTA = 0;
            if (COORDS_OBJ.Count > 1)
            {
                if (ASBND && COORDS_OBJ[0].Distance(COORDS_OBJ.Last()) > 0)
                {
                    // With ASBND, an open object is closed by adding its first point to the end of
                    // the caller's list.
                    COORDS_OBJ.Add(COORDS_OBJ[0]);
                }

                if (ACCEPTFACTOR != 0)
                {
                    if (ASBND)
                    {
                        var LINE_LIM = new LineString(COORDS_LIM.ToArray());
                        // Here the limit is a line, and its TOLERANCE buffer is a band around the
                        // limit's outline, not its interior.
                        var GEO_LIM_BUFFER = LINE_LIM.Buffer(TOLERANCE);

                        var POLYGON_LIM = new Polygon(new LinearRing(COORDS_LIM.ToArray()));
                        var LINE_OBJ = new LineString(COORDS_OBJ.ToArray());


                        // Variacao entre os pontos em relacao a curva LIM
                        if (POLYGON_LIM.Contains(LINE_OBJ))
                        {
                            // When the object lies wholly inside the limit polygon, it passes if
                            // the standard deviation of its vertices' distances to the limit line
                            // is below ACCEPTFACTOR. The closing point is counted twice.
                            var LDIST = new List<double>();
                            double dDIST = 0;
                            double dExp = 0;
                            double dExpExt = 1;

                            foreach (var CO in COORDS_OBJ)
                            {
                                var dDist = (new NetTopologySuite.Geometries.Point(CO)).Distance(LINE_LIM);
                                LDIST.Add(dDist);
                                dDIST = dDIST + dDist;
                            }

                            dExpExt = COORDS_OBJ.Count;
                            dExp = dDIST / dExpExt;

                            double dDELTA = 0;
                            foreach (var dDT in LDIST)
                            {
                                dDELTA = dDELTA + Math.Pow((dDT - dExp), 2);
                            }
                            // Example: distances 1, 1, 1 and 5 give a mean of 2, a variance of (1
                            // + 1 + 1 + 9) / 4 = 3 and a deviation of about 1.73. An ACCEPTFACTOR
                            // of 2 passes.
                            dDELTA = dDELTA / dExpExt;
                            if (Math.Sqrt(dDELTA) < ACCEPTFACTOR)
                            {
                                return true;
                            }

                            return false;
                        }

                        // Otherwise the score is the share of the object's length that lies inside
                        // the band around the limit line.
                        var LT_OBJ_BUFF = GEO_LIM_BUFFER.Intersection(LINE_OBJ);


                        var LENGTH = LINE_OBJ.Length;
                        var SUM = 0.0;

                        for (var i = 0; i < LT_OBJ_BUFF.NumGeometries; i++)
                        {
                            SUM = SUM + LT_OBJ_BUFF.GetGeometryN(i).Length;
                        }
                        // Example: 8 of 10 length units inside gives 0.8. FLEXIBLE passes when
                        // this is above ACCEPTFACTOR, so 0.75 passes. The strict mode needs
                        // exactly 1.
                        CALC_DELTA = (SUM / LENGTH);
                        if (FLEXIBLE)
                        {
                            if (CALC_DELTA > ACCEPTFACTOR) { return true; }
                            else { return false; }
                        }
                        else
                        {
                            if (CALC_DELTA == 1) { return true; }
                            else { return false; }
                        }
                    }

                    // Without ASBND, the same length share is measured against the buffered limit
                    // polygon, so the inside of the polygon counts as well as the band.
                    var GEOLIMBUFF = new Polygon(new LinearRing(COORDS_LIM.ToArray())).Buffer(TOLERANCE);
                    var LINEOBJ = new LineString(COORDS_OBJ.ToArray());

                    var LT_OBJs_BUFF = GEOLIMBUFF.Intersection(LINEOBJ);
                    var LENGTHLINEOBJ = LINEOBJ.Length;
                    var SUMM = 0.0;

                    for (var i = 0; i < LT_OBJs_BUFF.NumGeometries; i++)
                    {
                        SUMM = SUMM + LT_OBJs_BUFF.GetGeometryN(i).Length;
                    }

                    CALC_DELTA = (SUMM / LENGTHLINEOBJ);
                    if (FLEXIBLE)
                    {
                        if (CALC_DELTA > ACCEPTFACTOR) { return true; }
                        else { return false; }
                    }
                    else
                    {
                        if (CALC_DELTA == 1) { return true; }
                        else { return false; }
                    }
                }

                // With ACCEPTFACTOR zero, there is no share to measure, and any contact with the
                // buffered limit polygon passes.
                var LINE_TEMP = new Polygon(new LinearRing(COORDS_LIM.ToArray())).Buffer(TOLERANCE);
                var LINE_ = new LineString(COORDS_OBJ.ToArray());

                if (LINE_TEMP.Touches(LINE_) || LINE_TEMP.Intersects(LINE_) || LINE_TEMP.Contains(LINE_))
                {
                    return true;
                }

                return false;
            }

            if (COORDS_OBJ.Count > 0)
            {
                // A single point passes when it lies inside the limit polygon widened by
                // TOLERANCE.
                if (new Polygon(new LinearRing(COORDS_LIM.ToArray())).Buffer(TOLERANCE).Contains(new NetTopologySuite.Geometries.Point(COORDS_OBJ[0])))
                {
                    RESULT = true;
                }
            }

            return RESULT;
        }

        /// <summary>
        /// Needs LST_FURROWS from AGK_COVER_OFFSET. The region is the union of the candidates that
        /// contain COO, minus every other candidate, clipped to COVER.
        /// </summary>
        public static List<List<Coordinate>> AGK_FURROWS(List<Coordinate> COVER, List<List<Coordinate>> CANDIDATES, Coordinate COO)
        {
            var RESULT = new List<List<Coordinate>>();
            var GEO_POLY_COVER = new Polygon(new LinearRing(COVER.ToArray()));

            var POLYGONS = new List<Polygon>();
            var POLYGONS2 = new List<Polygon>();

            foreach (var CANDIDATE in CANDIDATES)
            {
                var POLYGON = new Polygon(new LinearRing(CANDIDATE.ToArray()));
                // Candidates are sorted by the ray-casting test below, not by the geometry
                // library's predicates.
                if (IsPointInPolygon4(CANDIDATE.ToArray(), COO))
                {
                    POLYGONS.Add(POLYGON);
                }
                else
                {
                    POLYGONS2.Add(POLYGON);
                }
            }

            // When no candidate contains COO, no furrows are clipped and the result is empty.
            if (POLYGONS.Count > 0)
            {
                Geometry POLYUNION = POLYGONS[0];
                for (var i = 1; i < POLYGONS.Count; i++)
                {
                    POLYUNION = POLYUNION.Union(POLYGONS[i]);
                }

                if (POLYGONS2.Count > 0)
                {
                    for (var i = 0; i < POLYGONS2.Count; i++)
                    {
                        POLYUNION = POLYUNION.Difference(POLYGONS2[i]);
                    }
                }

                POLYUNION = POLYUNION.Intersection(GEO_POLY_COVER);

                var LCOVER_INTERSECTED = new List<Coordinate>();

                foreach (var CO in POLYUNION.Coordinates)
                {
                    LCOVER_INTERSECTED.Add(new Coordinate(CO.X, CO.Y));
                }

                foreach (var LR in LST_FURROWS)
                { 
                    // Each stored furrow is clipped to the region. The parts of a multi-part
                    // result each become their own coordinate list.
                    var LCOS = LR.Intersection(POLYUNION);

                    if (LCOS != null)
                    {
                        for (var j = 0; j < LCOS.NumGeometries; j++)
                        {
                            RESULT.Add(LCOS.GetGeometryN(j).Coordinates.ToList());
                        }
                    }
                }                                
            }

            var RESULT_TEMP = new List<List<Coordinate>>();

            foreach (var GEOM in RESULT)
            {
                // The inner loop adds each geometry once and stops. The result is kept as is when
                // AGE_ALLOWED_LIMITS_SELECTED has any item and emptied when it has none.
                foreach (var ALLOWED_LIMIT in AGE_ALLOWED_LIMITS_SELECTED)
                {
                    RESULT_TEMP.Add(GEOM);
                    break;
                }
            }
            RESULT = RESULT_TEMP;

            return RESULT;
        }

        /// <summary>
        /// Casts a ray from the point toward negative X and flips the result at each edge crossing,
        /// so an odd count means inside. Points on the boundary may fall either way.
        /// </summary>
        public static bool IsPointInPolygon4(Coordinate[] polygon, Coordinate testPoint)
        {
            bool result = false;
            // j trails i, so the first edge tested is the closing edge from the last vertex to the
            // first.
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                // The half-open test counts an edge only when it straddles the point's Y. That
                // keeps a vertex on the ray from being counted twice and keeps the division below
                // nonzero.
                if (polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y || polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y)
                {
                    // Example: square (0,0), (2,0), (2,2), (0,2) and point (1,1). Edge (2,0)-(2,2)
                    // crosses at x = 2, which is not below 1. Edge (0,2)-(0,0) crosses at x = 0,
                    // so there is one flip and the result is inside.
                    if (polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < testPoint.X)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }

        /// <summary>
        /// Uses only the first two points of each entry as a segment and empties the caller's list
        /// as it goes. Endpoints match when X and Y, each formatted to four decimals, agree as
        /// text.
        /// </summary>
        public static List<List<Coordinate>> join_lines_old(List<List<Coordinate>> COORDS)
        {
            var LRET = new List<List<Coordinate>>();

            var k = new List<Coordinate>();

            while (COORDS.Count > 0)
            {
                if (k.Count == 0)
                {
                    // A new chain starts from the first remaining segment, which is taken out of
                    // the list.
                    k = new List<Coordinate>() { COORDS[0][0], COORDS[0][1] };
                    COORDS.RemoveAt(0);
                }

                bool REMOVIDO = false;
                for (var i = 0; i < COORDS.Count; i++)
                {
                    var l = new List<Coordinate>() { COORDS[i][0], COORDS[i][1] };
                    // The four tests try the chain's start first, then its end. A match adds the
                    // segment's other endpoint at that side.
                    if (l[0].X.ToString("0.0000") + l[0].Y.ToString("0.0000") == k[0].X.ToString("0.0000") + k[0].Y.ToString("0.0000"))
                    {
                        k.Insert(0, l[1]);
                        REMOVIDO = true;
                    }
                    else if (l[1].X.ToString("0.0000") + l[1].Y.ToString("0.0000") == k[0].X.ToString("0.0000") + k[0].Y.ToString("0.0000"))
                    {
                        k.Insert(0, l[0]);
                        REMOVIDO = true;
                    }
                    else if (l[0].X.ToString("0.0000") + l[0].Y.ToString("0.0000") == k.Last().X.ToString("0.0000") + k.Last().Y.ToString("0.0000"))
                    {
                        k.Add(l[1]);
                        REMOVIDO = true;
                    }
                    else if (l[1].X.ToString("0.0000") + l[1].Y.ToString("0.0000") == k.Last().X.ToString("0.0000") + k.Last().Y.ToString("0.0000"))
                    {
                        k.Add(l[0]);
                        REMOVIDO = true;
                    }

                    if (REMOVIDO)
                    {
                        COORDS.RemoveAt(i);
                        // After a match the scan starts over, because the chain's ends have moved
                        // and earlier segments may now fit.
                        break;
                    }
                }

                // A full scan with no match closes the chain. The next loop seeds a new chain from
                // the first remaining segment.
                if (!REMOVIDO)
                {
                    if (k.Count > 0) { LRET.Add(k); }
                    k = new List<Coordinate>();
                }
            }

            // The last chain is added here, because the loop ends as soon as the list is empty.
            if (k.Count > 0) { LRET.Add(k); }

            return LRET;
        }

        /// <summary>
        /// Expects at least one list. On its first pass it changes the caller's outer list and may
        /// reverse its inner lists. Ends within 0.01 count as joined.
        /// </summary>
        public static List<List<Coordinate>> AGK_JOIN_LINES_2D(List<List<Coordinate>> LLCOORDS)
        {
            var LRET = new List<List<Coordinate>>();

            var CONT = true;
            while (CONT)
            {
                bool b = false;
                var TMP = LLCOORDS[0].ToList();
                // The seed's slot is emptied so the scan below skips it.
                LLCOORDS[0] = new List<Coordinate>();

                if (TMP.Count > 1)
                {
                    b = true;
                }

                while (b)
                {
                    b = false;
                    for (var i = 0; i < LLCOORDS.Count; i++)
                    {
                        var LTMP1 = LLCOORDS[i];
                        if (LTMP1.Count > 0)
                        {
                            var j = 0;
                            if (LTMP1[0].Distance(TMP[0]) < 0.01) { j = j + 1; }
                            if (LTMP1[0].Distance(TMP.Last()) < 0.01) { j = j + 2; }
                            if (LTMP1.Last().Distance(TMP[0]) < 0.01) { j = j + 4; }
                            // j is a bit mask: 1 means start meets start, 2 start meets end, 4 end
                            // meets start and 8 end meets end. Only a single match is merged. A
                            // piece touching at several ends is left for later seeds.
                            if (LTMP1.Last().Distance(TMP.Last()) < 0.01) { j = j + 8; }

                            if (j == 1)
                            {
                                LTMP1.Reverse();
                                LTMP1.AddRange(TMP.ToList().GetRange(1, TMP.Count - 1));
                                // Reversing the piece puts its old start next to TMP's start.
                                // TMP's first point is skipped, because it repeats the joint.
                                TMP = LTMP1;
                            }

                            if (j == 2)
                            {
                                LTMP1.Reverse();
                                TMP.Reverse();
                                // Reversing both makes the piece end and TMP start at the shared
                                // point.
                                LTMP1.AddRange(TMP.ToList().GetRange(1, TMP.Count - 1));
                                TMP = LTMP1;
                            }
                            if (j == 4)
                            {
                                LTMP1.AddRange(TMP.ToList().GetRange(1, TMP.Count - 1));
                                // Example: piece (0,0)-(1,0) and TMP (1,0)-(2,0) give (0,0),
                                // (1,0), (2,0).
                                TMP = LTMP1;
                            }

                            if (j == 8)
                            {
                                TMP.Reverse();
                                LTMP1.AddRange(TMP.ToList().GetRange(1, TMP.Count - 1));
                                TMP = LTMP1;
                            }

                            if (j == 1 || j == 2 || j == 4 || j == 8)
                            {
                                LLCOORDS[i] = new List<Coordinate>();
                                // A merged piece is emptied, and b causes another full scan until
                                // a pass merges nothing.
                                b = true;
                            }
                        }
                    }
                }

                // A seed with fewer than two points skips merging and is added as it is.
                LRET.Add(TMP.ToList());

                CONT = false;

                var LFINAL = new List<List<Coordinate>>();

                foreach (var LTMP2 in LLCOORDS.ToList())
                {
                    if (LTMP2.Count > 0) { LFINAL.Add(LTMP2.ToList()); }
                }

                // Consumed pieces are dropped, and the next loop seeds from the first one left.
                // Each loop removes at least its seed, so the loop ends.
                LLCOORDS = LFINAL.ToList();

                if (LLCOORDS.Count > 0) { CONT = true; }
            }

            var LRETFINAL = new List<List<Coordinate>>();
            foreach (var LST in LRET)
            {
                if (LST.Count > 0)
                {
                    Coordinate COO1 = LST.First();
                    var TMP = new List<Coordinate>() { COO1 };
                    for (var i = 1; i < LST.Count; i++)
                    {
                        // Consecutive points closer than 0.0001 are collapsed, which removes
                        // repeated joints left by the merges.
                        if (COO1.Distance(LST[i]) > 0.0001)
                        {
                            TMP.Add(LST[i]);
                            COO1 = LST[i];
                        }
                    }
                    if (TMP.Count > 1) { LRETFINAL.Add(TMP); }
                }
            }

            // If every chain was dropped for having fewer than two distinct points, the unfiltered
            // chains are returned instead.
            if (LRETFINAL.Count > 0) { LRET = LRETFINAL; }

            return LRET;
        }
    }
}
