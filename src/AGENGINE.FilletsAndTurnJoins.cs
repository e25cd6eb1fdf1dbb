/*
 * Rebuilds vehicle paths with NetTopologySuite geometry. AGE_FILLET and AGE_FILLET2 each take one
 * polyline and replace its sharp bends with curves built from circles or buffers of radius RGiro.
 * AGE_CONNECT_TURNS first cuts path lines where manoeuvre polylines begin and end. When asked, it
 * then welds the paths and manoeuvres end to end into chains that run away from a start point. The
 * methods share no state and each returns new lists of coordinate lists, but AGE_CONNECT_TURNS
 * reverses, trims and extends the lists it receives. Distances such as the 0.1 endpoint tolerance
 * are in the units of the input coordinates.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Overlay;
using NetTopologySuite.Operation.Overlay.Snap;
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Algorithm.Locate;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Simplify;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Noding;

namespace AGE
{

    public partial class AGENGINE
    {

        /// <summary>
        /// Returns a list holding one rebuilt copy of CURVE, or an empty list when the buffer
        /// outline has two or fewer distinct vertices. Corners are found on the outline of CURVE
        /// buffered by RGiro. Around each corner the curve is replaced by an arc of radius RGiro
        /// centred on that corner, and the curve is rebuilt after every corner so the next corner
        /// works on the updated line.
        /// </summary>
        public static List<List<Coordinate>> AGE_FILLET(List<Coordinate> CURVE, double RGiro)
        {
            List<List<Coordinate>> NOVOCAMINHOS = new List<List<Coordinate>>();

            LineString CURVE1 = new LineString(CURVE.ToArray());

            // The default buffer has round ends and joins, so smooth arcs on its outline come out
            // as many short segments with wide vertex angles. Where two offset edges meet, the
            // outline keeps a sharper vertex.
            Geometry area = CURVE1.Buffer(RGiro);

            // Ver pontos do desvio;

            if (area != null)
            {
                List<Coordinate> INTERSEC = new List<Coordinate>();
                Coordinate[] coords1 = area.Coordinates;

                // Distinct drops the repeated closing vertex of the ring and any other repeated
                // coordinate, which is why the two wrap-around triples are checked separately
                // after the loop.
                coords1 = coords1.Distinct().ToArray();

                if (coords1.Length > 2)
                {
                    // Each triple (i-2, i-1, i) tests the angle at its middle vertex; the result
                    // of included_angle is treated as radians and converted to degrees. Under 160
                    // degrees marks the middle vertex as a corner: a 95-degree vertex is kept, a
                    // 170-degree step along a rounded arc is not.
                    for (int i = 2; i < coords1.Length; i++)
                    {
                        Coordinate coord = coords1[i - 2];
                        Coordinate coord1 = coords1[i - 1];
                        Coordinate coord2 = coords1[i];

                        double angulo = included_angle(coord, coord1, coord2) / Math.PI * 180;
                        if (angulo < 160)
                        {
                            INTERSEC.Add(coords1[i - 1]);

                        }
                    }

                    // The loop never tests the last or the first vertex as a middle point, so
                    // these two checks close the ring: the last vertex between its predecessor and
                    // the first, then the first vertex between the last and the second.
                    if (included_angle(coords1[coords1.Length - 2], coords1[coords1.Length - 1], coords1[0]) / Math.PI * 180 < 160)
                    {
                        INTERSEC.Add(coords1[coords1.Length - 1]);
                    }
                    if (included_angle(coords1[coords1.Length - 1], coords1[0], coords1[1]) / Math.PI * 180 < 160)
                    {
                        INTERSEC.Add(coords1[0]);
                    }

                    // One two-point segment per consecutive pair of CURVE, so each segment can be
                    // tested against a corner circle on its own.
                    List<LineString> CURVE2 = new List<LineString>();
                    for (int i = 1; i < CURVE.Count; i++)
                    {
                        LineString linestring = new LineString(new Coordinate[] { CURVE[i - 1], CURVE[i] });
                        CURVE2.Add(linestring);
                    }

                    foreach (Coordinate inter in INTERSEC)
                    {
                        Point PONTO1 = new Point(inter);
                        // The circle is slightly larger than RGiro, so the clipped entry and exit
                        // points sit 0.025 beyond the arc radius used below.
                        Geometry AREA1 = PONTO1.Buffer(RGiro + 0.025);

                        // COORDSinline gathers curve vertices before the circle, COORDSinline1
                        // those after it, and COORDSINTER the points where segments meet the
                        // circle, in segment order.
                        List<Coordinate> COORDSinline = new List<Coordinate>();
                        List<Coordinate> COORDSinline1 = new List<Coordinate>();
                        List<Coordinate> COORDSINTER = new List<Coordinate>();
                        for (int i = 0; i < CURVE2.Count; i++)
                        {
                            LineString LN = CURVE2[i];

                            if (AREA1.Intersects(LN))
                            {
                                // Only the first coordinate of each clipped piece is recorded.
                                // Once two or more pieces have been seen, the segment's end vertex
                                // goes to the after-list; before that, its start vertex goes to
                                // the before-list.
                                Geometry INT = AREA1.Intersection(LN);
                                if (INT.NumGeometries > 0)
                                {
                                    if (INT.Coordinates.ToList().Count() > 0)
                                    {
                                        COORDSINTER.Add(INT.Coordinates.ToList()[0]);
                                    }

                                    if (COORDSINTER.Count > 1)
                                    {
                                        COORDSinline1.Add(LN.Coordinates[1]);
                                    }
                                    else
                                    {
                                        COORDSinline.Add(LN.Coordinates[0]);
                                    }
                                }
                            }
                            else
                            {
                                // Segments that miss the circle go wholly to the before-list until
                                // the first hit, and wholly to the after-list once two hits exist;
                                // with exactly one hit recorded they are dropped.
                                if (COORDSINTER.Count == 0)
                                {
                                    COORDSinline.Add(LN.Coordinates[0]);
                                    COORDSinline.Add(LN.Coordinates[1]);
                                }
                                else
                                {
                                    if (COORDSINTER.Count > 1)
                                    {
                                        COORDSinline1.Add(LN.Coordinates[0]);
                                        COORDSinline1.Add(LN.Coordinates[1]);
                                    }
                                }
                            }
                        }

                        // An arc is built only if at least two segments touched the circle; with
                        // zero or one hit the curve is left as it is for this corner.
                        if (COORDSINTER.Count > 1)
                        {
                            // angpts gives the starting angle from the corner to P1. P3 and P4 lie
                            // 0.1 to either side of P1 across that direction, and whichever is
                            // nearer P2 sets the turning way: sign becomes -1 when P2 is closer to
                            // P4.
                            double angles = angpts(inter, COORDSINTER[0]);

                            Coordinate P1 = COORDSINTER[0];
                            Coordinate P2 = COORDSINTER.Last();
                            Coordinate P3 = PolarPoint(P1, angles + Math.PI / 2, 0.1);
                            Coordinate P4 = PolarPoint(P1, angles - Math.PI / 2, 0.1);

                            double sign = 1;
                            if (P2.Distance(P3) > P2.Distance(P4))
                            {
                                sign = -1;
                            }

                            // The angle P1-corner-P2 is split into tenths and nine inner points
                            // are placed at radius RGiro, then P2 closes the arc. Example: a
                            // 90-degree angle gives 9-degree steps, with points at 9, 18 … 81
                            // degrees from P1, then P2.
                            double segs = included_angle(P1, inter, P2) / 10;

                            List<Coordinate> coords = new List<Coordinate>();
                            coords.Add(P1);
                            for (int k = 0; k < 9; k++)
                            {
                                angles += segs * sign;
                                Coordinate pt_1a = PolarPoint(inter, angles, RGiro);
                                coords.Add(pt_1a);
                            }
                            coords.Add(P2);

                            // The new curve is before-vertices, arc, then after-vertices, and
                            // Distinct removes shared points. The segment list is rebuilt so the
                            // next corner is clipped against this new curve rather than the first
                            // one.
                            COORDSinline.AddRange(coords);
                            COORDSinline.AddRange(COORDSinline1);
                            CURVE = COORDSinline.Distinct().ToList();

                            CURVE2 = new List<LineString>();
                            for (int i = 1; i < CURVE.Count(); i++)
                            {
                                LineString linestring = new LineString(new Coordinate[] { CURVE[i - 1], CURVE[i] });
                                CURVE2.Add(linestring);
                            }
                        }
                    }

                    // Only the final curve, after all corners have been handled, is returned, as
                    // the single entry of the result.
                    NOVOCAMINHOS.Add(CURVE);
                }
            }
            return NOVOCAMINHOS;
        }

        /// <summary>
        /// Builds polylines from path lines (CAMINHOS) and manoeuvres (MANOBRAS). Paths are first
        /// cut where each manoeuvre starts and ends. With JOIN false, the cut pieces and the
        /// manoeuvres are returned side by side. With JOIN true, they are welded end to end
        /// wherever endpoints lie within 0.1, each chain is turned to start at its end nearer PINI,
        /// and the caller's lists are reversed and trimmed in place.
        /// </summary>
        public static List<List<Coordinate>> AGE_CONNECT_TURNS(List<List<Coordinate>> MANOBRAS, List<List<Coordinate>> CAMINHOS, Coordinate PINI, bool JOIN)
        {
            List<List<Coordinate>> VIAS = new List<List<Coordinate>>();
            List<LineString> MANOBRAS2 = new List<LineString>();
            List<LineString> CAMINHOS2 = new List<LineString>();

            foreach (List<Coordinate> MANOBRA in MANOBRAS)
            {
                // Manoeuvres of two or fewer points get no cutters. For longer ones, a 0.5-long
                // stub is made at each end, pointing along the first or last segment into the
                // manoeuvre.
                if (MANOBRA.Count > 2)
                {
                    double ang0 = angpts(MANOBRA[0], MANOBRA[1]);
                    double anginv = angpts(MANOBRA[MANOBRA.Count - 1], MANOBRA[MANOBRA.Count - 2]);

                    Coordinate p0 = MANOBRA[0];
                    Coordinate p0a = PolarPoints(p0, ang0, 0.5);
                    Coordinate p1 = MANOBRA[MANOBRA.Count - 1];
                    Coordinate p1a = PolarPoints(p1, anginv, 0.5);

                    MANOBRAS2.Add(new LineString(new List<Coordinate>() { p0, p0a }.ToArray()));
                    MANOBRAS2.Add(new LineString(new List<Coordinate>() { p1, p1a }.ToArray()));
                }
            }

            foreach (List<Coordinate> CAMINH in CAMINHOS)
            {
                CAMINHOS2.Add(new LineString(CAMINH.ToArray()));
            }

            MultiLineString MLANOBRAS = new MultiLineString(MANOBRAS2.ToArray());

            BufferParameters bufferParameters = new BufferParameters();
            bufferParameters.IsSingleSided = false;
            bufferParameters.EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat;
            bufferParameters.JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round;

            // Flat caps and a 0.1 buffer turn each stub into a 0.2-wide strip starting at the
            // manoeuvre endpoint, so subtracting it cuts any path passing through that strip. The
            // width matches the 0.1 endpoint tolerance used in the joins below.
            Geometry bufferline = new NetTopologySuite.Operation.Buffer.BufferOp(MLANOBRAS, bufferParameters).GetResultGeometry(0.1);

            foreach (LineString linhacaminho in CAMINHOS2)
            {
                // Difference can split one path into several parts; each part becomes its own
                // entry in VIAS.
                Geometry geometriaVias = linhacaminho.Difference(bufferline);

                if (geometriaVias != null)
                {
                    for (int i = 0; i < geometriaVias.NumGeometries; i++)
                    {
                        VIAS.Add(geometriaVias.GetGeometryN(i).Coordinates.ToList());
                    }
                }
            }

            List<List<Coordinate>> Vias_New = new List<List<Coordinate>>();

            if (JOIN == true)
            {
                // INDEXJOIN records which VIAS entries have been welded, so no path piece is used
                // twice; CONTJOIN tells whether the current manoeuvre found a partner.
                bool CONTJOIN = false;
                List<int> INDEXJOIN = new List<int>();

                for (int i = 0; i < MANOBRAS.Count; i++)
                {
                    List<Coordinate> MANOBRA = MANOBRAS[i];
                    CONTJOIN = false;
                    // Takes the first unused piece of two or more points with an endpoint within
                    // 0.1 of a manoeuvre endpoint. The four cases reverse the piece and/or the
                    // manoeuvre so the piece's tail meets the manoeuvre's head. The manoeuvre's
                    // first point is then dropped as a duplicate, and the rest is appended to the
                    // piece list, which goes into Vias_New.
                    for (int j = 0; j < VIAS.Count; j++)
                    {
                        if (VIAS[j].Count > 1)
                        {
                            if (INDEXJOIN.Contains(j) == false)
                            {
                                if (MANOBRA.Count > 1)
                                {
                                    List<Coordinate> VIA = VIAS[j];

                                    if (VIA.Last().Distance(MANOBRA[0]) < 0.1)
                                    {
                                        MANOBRA.RemoveAt(0);
                                        VIA.AddRange(MANOBRA);
                                        Vias_New.Add(VIA);
                                        INDEXJOIN.Add(j);
                                        CONTJOIN = true;
                                        break;
                                    }

                                    if (VIA.Last().Distance(MANOBRA.Last()) < 0.1)
                                    {
                                        MANOBRA.Reverse();
                                        MANOBRA.RemoveAt(0);
                                        VIA.AddRange(MANOBRA);
                                        Vias_New.Add(VIA);
                                        INDEXJOIN.Add(j);
                                        CONTJOIN = true;
                                        break;
                                    }

                                    if (VIA[0].Distance(MANOBRA[0]) < 0.1)
                                    {
                                        VIA.Reverse();
                                        MANOBRA.RemoveAt(0);
                                        VIA.AddRange(MANOBRA);
                                        Vias_New.Add(VIA);
                                        INDEXJOIN.Add(j);
                                        CONTJOIN = true;
                                        break;
                                    }

                                    if (VIA[0].Distance(MANOBRA.Last()) < 0.1)
                                    {
                                        VIA.Reverse();
                                        MANOBRA.Reverse();
                                        MANOBRA.RemoveAt(0);
                                        VIA.AddRange(MANOBRA);
                                        Vias_New.Add(VIA);
                                        INDEXJOIN.Add(j);
                                        CONTJOIN = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // A manoeuvre with no matching piece is kept alone so it can still be chained
                    // in the next pass.
                    if (CONTJOIN == false)
                    {
                        Vias_New.Add(MANOBRA);
                    }
                }

                List<List<Coordinate>> VIAS_New1 = new List<List<Coordinate>>();

                // Chains the combined lists repeatedly. Each pass removes the head VIA and scans
                // the rest; any list with an endpoint within 0.1 of the growing VIA absorbs it and
                // becomes the new VIA. If anything was absorbed or dropped, the rest plus the new
                // VIA are requeued; otherwise VIA is final. The queue shrinks by at least one on
                // every requeue, so the loop ends.
                while (Vias_New.Count > 0)
                {
                    List<Coordinate> VIA = Vias_New[0];
                    Vias_New.RemoveAt(0);

                    List<List<Coordinate>> VIAS1 = new List<List<Coordinate>>();
                    for (int i = 0; i < Vias_New.Count; i++)
                    {
                        bool CONT = true;

                        if (Vias_New[i].Count > 1)
                        {
                            var Vias_New1 = Vias_New[i];
                            // Example: VIA [a,b] against [b,c] matches only the fourth case. [b,c]
                            // becomes [c,b], VIA becomes [b,a] and loses its first point, giving
                            // [c,b,a]; direction is settled later against PINI.
                            if (Vias_New1.Last().Distance(VIA[0]) < 0.1)
                            {
                                VIA.RemoveAt(0);
                                Vias_New1.AddRange(VIA);
                                VIA = Vias_New1;
                                CONT = false;
                            }

                            else if (Vias_New1.Last().Distance(VIA.Last()) < 0.1)
                            {
                                VIA.Reverse();
                                VIA.RemoveAt(0);
                                Vias_New1.AddRange(VIA);
                                VIA = Vias_New1;
                                CONT = false;
                            }

                            else if (Vias_New1[0].Distance(VIA[0]) < 0.1)
                            {
                                Vias_New1.Reverse();
                                VIA.RemoveAt(0);
                                Vias_New1.AddRange(VIA);
                                VIA = Vias_New1;
                                CONT = false;
                            }

                            else if (Vias_New1[0].Distance(VIA.Last()) < 0.1)
                            {
                                Vias_New1.Reverse();
                                VIA.Reverse();
                                VIA.RemoveAt(0);
                                Vias_New1.AddRange(VIA);
                                VIA = Vias_New1;
                                CONT = false;
                            }

                            // Lists of one point or fewer are neither merged nor carried into
                            // VIAS1, so they leave the result.
                            if (CONT == true)
                            {
                                VIAS1.Add(Vias_New[i]);
                            }
                        }
                    }

                    // VIAS1 shorter than the remaining queue means something was merged or
                    // dropped, so the merged VIA goes to the back to be tried again against what
                    // is left.
                    if (VIAS1.Count < Vias_New.Count)
                    {

                        Vias_New = VIAS1;
                        Vias_New.Add(VIA);
                    }
                    else
                    {
                        VIAS_New1.Add(VIA);
                    }
                }

                Vias_New = VIAS_New1;

                // Each finished chain may pick up one more unused path piece: the first with an
                // endpoint within 0.1 of a chain end, using the same four orientation cases. Path
                // pieces welded in neither step do not appear in the JOIN output.
                for (int v = 0; v < Vias_New.Count; v++)
                {
                    List<Coordinate> Via = Vias_New[v];

                    for (int i = 0; i < VIAS.Count; i++)
                    {
                        if (INDEXJOIN.Contains(i) == false)
                        {
                            List<Coordinate> VIA = VIAS[i];

                            if (VIA.Last().Distance(Via[0]) < 0.1)
                            {
                                Via.RemoveAt(0);
                                VIA.AddRange(Via);
                                Vias_New[v] = VIA;
                                INDEXJOIN.Add(i);
                                break;
                            }

                            if (VIA.Last().Distance(Via.Last()) < 0.1)
                            {
                                Via.Reverse();
                                Via.RemoveAt(0);
                                VIA.AddRange(Via);
                                Vias_New[v] = VIA;
                                INDEXJOIN.Add(i);
                                break;
                            }

                            if (VIA[0].Distance(Via[0]) < 0.1)
                            {
                                VIA.Reverse();
                                Via.RemoveAt(0);
                                VIA.AddRange(Via);
                                Vias_New[v] = VIA;
                                INDEXJOIN.Add(i);
                                break;
                            }

                            if (VIA[0].Distance(Via.Last()) < 0.1)
                            {
                                VIA.Reverse();
                                Via.Reverse();
                                Via.RemoveAt(0);
                                VIA.AddRange(Via);
                                Vias_New[v] = VIA;
                                INDEXJOIN.Add(i);
                                break;
                            }
                        }
                    }
                }

                for (int i = 0; i < Vias_New.Count; i++)
                {
                    // Reverses any chain whose last point is nearer PINI than its first, so chains
                    // run away from PINI; on a tie the direction is kept.
                    if (Vias_New[i].Last().Distance(PINI) < Vias_New[i].First().Distance(PINI))
                    {
                        Vias_New[i].Reverse();
                    }
                }

            }
            else
            {
                // Without JOIN, VIAS itself is returned with the manoeuvre lists appended
                // unchanged.
                Vias_New = VIAS;
                Vias_New.AddRange(MANOBRAS);
            }

            return Vias_New;
        }

        /// <summary>
        /// Returns at most one polyline. It takes the part of a radius-RGiro buffer outline that
        /// lies inside the smallest side piece of the curve's corridor and outside an inward-shrunk
        /// copy of polygon COORDSH.
        /// </summary>
        public static List<List<Coordinate>> AGE_FILLET2(List<Coordinate> CURVE, List<Coordinate> COORDSH, double RGiro)
        {
            /// Curva Retificada (Entrada)
            /// 
            /// <param name="CURVE"> CORDENADAS DA CURVA </param>
            /// <param name="RGiro"> RAIO DE GIRO DO VEICULO </param>            
            /// <returns> CURVA RETIFICADA </returns>

            BufferParameters bufferParameters = new BufferParameters();
            // Three identical parameter sets: flat ends so corridors stop at the line's end
            // points, round joins, 64 segments per quarter circle for smooth arcs, and simplify
            // factor 0.1.
            bufferParameters.IsSingleSided = false;
            bufferParameters.EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat;
            bufferParameters.JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round;
            bufferParameters.SimplifyFactor = 0.1;
            bufferParameters.QuadrantSegments = 64;

            BufferParameters bufferParameters2 = new BufferParameters();
            bufferParameters2.IsSingleSided = false;
            bufferParameters2.EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat;
            bufferParameters2.JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round;
            bufferParameters2.SimplifyFactor = 0.1;
            bufferParameters2.QuadrantSegments = 64;

            BufferParameters bufferParameters3 = new BufferParameters();
            bufferParameters3.IsSingleSided = false;
            bufferParameters3.EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat;
            bufferParameters3.JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round;
            bufferParameters3.SimplifyFactor = 0.1;
            bufferParameters3.QuadrantSegments = 64;

            LineString linef = new LineString(CURVE.ToArray());
            // linef1 is CURVE passed through AE_ESTENDE_CURVA2 with RGiro/4. Its 0.01 buffer is a
            // thin strip subtracted from the RGiro corridor of linef, so the difference can come
            // out as several polygons.
            LineString linef1 = new LineString(AE_ESTENDE_CURVA2(CURVE, RGiro/4,true,true).ToArray());

            // A negative buffer shrinks the COORDSH polygon inward by 2*RGiro; subtracting it at
            // the end keeps only results within 2*RGiro of the polygon border or outside it.
            // LinearRing needs COORDSH closed, with its first point repeated at the end.
            Geometry AREA_RAIO = new Polygon(new LinearRing(COORDSH.ToArray())).Buffer(-RGiro * 2,64);

            List<List<Coordinate>> RESULT = new List<List<Coordinate>>();

            Geometry bufferline = new BufferOp(linef, bufferParameters2).GetResultGeometry(RGiro);
            Geometry bufferlinef1 = new BufferOp(linef1, bufferParameters3).GetResultGeometry(0.01);

            Geometry poly1 = null;

            Geometry area = bufferline.Difference(bufferlinef1);

            if (area != null)
            {
                // Picks the piece with the smallest area, keeping the earlier piece on ties
                // because of the strict comparison. Example: pieces of area 12.0 and 9.5 give
                // poly1 as the 9.5 piece.
                for (int i = 0; i < area.NumGeometries; i++)
                {
                    if (poly1 == null)
                    {
                        poly1 = area.GetGeometryN(i);
                    }
                    else
                    {
                        if (area.GetGeometryN(i).Area < poly1.Area)
                        {
                            poly1 = area.GetGeometryN(i);
                        }
                    }
                }
            }

            if (poly1 != null)
            {
                // area1 is poly1 grown by 0.1, so the final clip keeps outline points lying right
                // on poly1's border.
                Geometry area1 = new BufferOp(poly1, bufferParameters).GetResultGeometry(0.1);

                List<Coordinate> COORDSINTER1 = new List<Coordinate>();

                // Vertices of poly1 within 0.06 of the original line lie along the cut edge and
                // are dropped; the rest are kept.
                for (int i = 0; i < poly1.Coordinates.Count(); i++)
                {
                    Point p1= new Point(poly1.Coordinates[i]);
                    if (linef.Distance(p1) > 0.06)
                    {
                        COORDSINTER1.Add(poly1.Coordinates[i]);
                    }
                }

                // SELECIONAR OS PONTOS MAIS PROXIMOS POR ORDEM
                List<Coordinate> COORDSINTER2 = new List<Coordinate>();
                // For each CURVE vertex, in curve order, the nearest kept vertex is taken. The
                // result follows the curve's order and repeats a point when two curve vertices
                // share the same nearest one; if nothing was kept, COORDSINTER2 stays empty.
                for (int i = 0; i < CURVE.Count; i++)
                {
                    double dist = double.MaxValue;
                    Coordinate coord= new Coordinate(0,0);
                    for (int j = 0; j < COORDSINTER1.Count; j++)
                    {
                        double dist1 = CURVE[i].Distance(COORDSINTER1[j]);
                        if (dist1 < dist)
                        {
                            dist = dist1;
                            coord = COORDSINTER1[j];
                        }                      
                    }
                    if (dist < double.MaxValue)
                    {
                        COORDSINTER2.Add(coord);
                    }                    
                }

                COORDSINTER1 = COORDSINTER2;

                // verificar se o linestring é corerto

                if (COORDSINTER1.Count > 0 && COORDSINTER1[0].Distance(COORDSINTER1.Last()) < 0.1)
                {
                    if (new LineString(COORDSINTER1.ToArray()).IsSimple == false)
                    {
                        // reordenar coords
                        COORDSINTER1 = AGE_REORDENA_COORDS(COORDSINTER1);
                    }
                }
                // The ordered points are buffered by RGiro with round ends, and the buffer's
                // vertex list is used as a line, so the clip below works on the outline rather
                // than the area.
                if (COORDSINTER1.Count > 1)
                {
                    area = new LineString(COORDSINTER1.ToArray()).Buffer(RGiro, 64);
                    if (area != null)
                    {
                        List<Coordinate> COORDS = area.Coordinates.ToList();

                        LineString lin = new LineString(COORDS.ToArray());

                        // Keeps the part of that outline inside the grown poly1, then removes what
                        // lies in the shrunken COORDSH; each remaining part becomes one coordinate
                        // list.
                        var geometrycor = area1.Intersection(lin).Difference(AREA_RAIO);

                        if (geometrycor != null)
                        {
                            for (int i = 0; i < geometrycor.NumGeometries; i++)
                            {
                                RESULT.Add(geometrycor.GetGeometryN(i).Coordinates.ToList());
                            }
                        }
                    }
                }

            }

            // LineMerger joins parts that share end nodes into longer lines.
            LineMerger lineMerger = new LineMerger();

            foreach (List<Coordinate> COORDS in RESULT)
            {
                LineString line = new LineString(COORDS.ToArray());
                lineMerger.Add(line);
            }

            var merged = lineMerger.GetMergedLineStrings();

            // Merged lines are glued into one list. Each next line is appended after the tail when
            // its first point is nearer the tail than its last point; otherwise it is put in front
            // as is, without reversing. Example: with the tail at (10,0), a line from (10.2,0) to
            // (15,0) is appended.
            if (merged.Count > 0)
            {
                RESULT = new List<List<Coordinate>>();
                List<Coordinate> newcoords = merged[0].Coordinates.ToList();

                for (int i = 1; i < merged.Count; i++)
                {
                    List<Coordinate> coords = merged[i].Coordinates.ToList();

                    if (coords[0].Distance(newcoords.Last()) < coords.Last().Distance(newcoords.Last()))
                    {
                        newcoords.AddRange(coords);
                    }
                    else
                    {
                        newcoords.InsertRange(0, coords);
                    }
                }

                RESULT.Add(newcoords);
            }
            // When LineMerger yields no lines, RESULT is returned as built.
            return RESULT;
        }
    }
}
