/*
 * Reroutes each line in LSUL around the closed obstacle rings in LOBS using NetTopologySuite
 * geometry. Each obstacle is buffered by AFA. Where a line crosses a buffer and INTER is false,
 * the code picks one side of the buffer boundary: the shorter side, or the side nearer PTLADO. It
 * builds seven-point arcs of distance RAIO at the crossings of the two RAIO-offset outlines and
 * adds either the side stretch between the tangent points or, with VOLTA, a loop round the
 * obstacle. The line minus the union of the cut strips and the obstacle buffers gives pieces that
 * AGK_JOIN_LINES_2D joins with the arcs and detours. Lines that need no change are copied through
 * as they are.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Distance;
using System;
using System.Collections.Generic;
using System.Linq;
namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// LOBS holds obstacle rings, LSUL the lines to reroute and AFA the buffer distance around
        /// each obstacle. RAIO is the arc distance. INTER true turns off the arcs and detours, so
        /// lines are only clipped by the buffers. VOLTA picks the loop form of the detour, and
        /// PTLADO, when both its coordinates are nonzero, picks the side. The first list returned
        /// holds the resulting lines.
        /// </summary>
        public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_OBSTACLES(List<List<Coordinate>> LOBS, List<List<Coordinate>> LSUL, List<List<Coordinate>> LPLA, double AFA, double RAIO, bool INTER, bool VOLTA, Coordinate PTLADO)
        {
            // Only rings whose ends meet are kept as obstacles; open lines in LOBS are dropped
            // here and play no part in any later step.
            List<List<Coordinate>> LOB = new List<List<Coordinate>>();
            for (int i = 0; i < LOBS.Count; i++)
            {
                List<Coordinate> COB;
                COB = LOBS[i];
                // The 0.001 tolerance accepts near-closed lists, for example a first point (0,0)
                // and a last point (0.0005,0). An empty coordinate list makes First throw here,
                // outside any try, so the exception leaves the method.
                if (COB.First().Distance(COB.Last()) < 0.001)
                {
                    LOB.Add(COB);
                }
            }
            // From here on LOBS refers to the filtered list, so both the detour loop and the later
            // union see closed rings only.
            LOBS = LOB;
            // LSUL2 gathers the output lines in input order; each input line adds zero, one or
            // several entries.
            List<List<Coordinate>> LSUL2 = new List<List<Coordinate>>();
            List<List<Coordinate>> LS3 = new List<List<Coordinate>>();
            for (int i = 0; i < LSUL.Count(); i++)
            {
                LineString SUL;
                List<Coordinate> COSUL = new List<Coordinate>();
                COSUL = LSUL[i];
                SUL = new LineString(COSUL.ToArray());
                // LSUW collects, for this one line, the arcs, the detour stretches and later the
                // surviving pieces of the line, all handed to AGK_JOIN_LINES_2D together. CLL
                // collects the strips to cut out of the line, one for each obstacle that produced
                // at least two tangent points.
                List<List<Coordinate>> LSUW = new List<List<Coordinate>>();
                List<Geometry> CLL = new List<Geometry>();
                for (int ii = 0; ii < LOBS.Count; ii++)
                {
                    // Any exception while handling this obstacle is swallowed and the rest of its
                    // steps are skipped, including the strip at the end. Arcs already added to
                    // LSUW stay there.
                    try
                    {
                        List<LineString> cl0 = new List<LineString>();
                        List<Coordinate> COE = new List<Coordinate>();
                        Geometry ge0 = null;
                        COE = LOBS[ii];
                        // LinearRing rejects a list that is not exactly closed or has too few
                        // points, so a ring that passed the 0.001 test can still throw here and be
                        // skipped by the catch.
                        Polygon e0 = new Polygon(new LinearRing(COE.ToArray()));
                        // ge0 is the obstacle grown by AFA; all the side and tangent work below is
                        // measured against this boundary, not the raw ring.
                        ge0 = e0.Buffer(AFA);
                        // With INTER true this block never runs, so CLL stays empty and the line
                        // is only clipped by the obstacle buffers further down.
                        if (ge0 != null && SUL.Intersects(ge0) && INTER == false)
                        {
                            // LN1 and g1 are the outlines of the line and of the buffered
                            // obstacle, each offset by RAIO. Their crossing points d2 lie about
                            // RAIO from both, so each one can serve as the centre of an arc that
                            // touches both the line and the buffer.
                            LineString LN1 = new LineString(SUL.Buffer(RAIO).Coordinates);
                            LineString g1 = new LineString(ge0.Buffer(RAIO).Coordinates);
                            Geometry d2 = LN1.Intersection(g1);
                            List<Coordinate> g1a = new List<Coordinate>();
                            List<Coordinate> g1b = new List<Coordinate>();
                            // dd is the part of the line inside the buffer; its first and last
                            // coordinates are taken as the entry and exit points on the buffer
                            // boundary.
                            Geometry dd = SUL.Intersection(ge0);
                            {
                                if (dd != null)
                                {
                                    
                                    // l2a and l2b are extracted between the same two points on the
                                    // ring, in its returned order and in reverse. The code treats
                                    // them as the two opposite ways round the buffer between entry
                                    // and exit.
                                    List<Coordinate> COSGM = AGE_MUDA_INICIO(ge0.Coordinates.ToList(), dd.Coordinates.Last());
                                    LineString LGM = new LineString(COSGM.ToArray());
                                    COSGM.Reverse();
                                    LineString POL2 = new LineString(COSGM.ToArray());
                                    LinearLocation i4 = LocationIndexOfPoint.IndexOf(LGM, dd.Coordinates[0]);
                                    LinearLocation i5 = LocationIndexOfPoint.IndexOf(LGM, dd.Coordinates.Last());
                                    LinearLocation i7 = LocationIndexOfPoint.IndexOf(POL2, dd.Coordinates[0]);
                                    LinearLocation i8 = LocationIndexOfPoint.IndexOf(POL2, dd.Coordinates.Last());
                                    Geometry l2a = ExtractLineByLocation.Extract(LGM, i4, i5);
                                    Geometry l2b = ExtractLineByLocation.Extract(POL2, i7, i8);
                                    if (l2a != null && l2b != null)
                                    {
                                        // By default the shorter side is used. For example, if l2a
                                        // is 40 long and l2b is 25, voltareta is true and l2b is
                                        // chosen.
                                        bool voltareta = l2a.Length > l2b.Length;
                                        // PTLADO replaces the length rule only when both
                                        // coordinates are nonzero; a point such as (5,0) leaves
                                        // the length rule in place.
                                        if (PTLADO.X != 0 && PTLADO.Y != 0)
                                        {
                                            Double d5 = 0;
                                            Double d6 = 0;
                                            if (l2a.Coordinates.Count() > 0)
                                            {
                                                foreach (var item in l2a.Coordinates)
                                                {
                                                    d5 = d5 + PTLADO.Distance(item);
                                                }

                                                // d5 is the mean vertex distance from PTLADO to l2a,
                                                // so a side with many close vertices counts as near
                                                // even if it also has far ones.
                                                d5 = d5 / Convert.ToDouble(l2a.Coordinates.Count());
                                            }
                                            if (l2b.Coordinates.Count() > 0)
                                            {
                                                foreach (var item in l2b.Coordinates)
                                                {
                                                    d6 = d6 + PTLADO.Distance(item);
                                                }

                                                d6 = d6 / Convert.ToDouble(l2b.Coordinates.Count());
                                            }
                                            // The side whose vertices are nearer PTLADO on average
                                            // wins. For example, d5 of 12 and d6 of 8 gives true
                                            // and selects l2b.
                                            voltareta = d5 > d6;
                                        }
                                        // True means l2b is the side followed; the else branch is
                                        // the same logic applied to l2a.
                                        if (voltareta == true)
                                        {
                                            // Without VOLTA, the detour is the arcs plus the
                                            // stretch of the chosen side between the first and
                                            // last tangent points.
                                            if (VOLTA == false)
                                            {

                                                // Distinct drops repeated coordinates, including a
                                                // repeated ring closing point, keeping the first
                                                // occurrence in order, so POL3 has no zero-length
                                                // segments.
                                                var nodup = l2b.Coordinates.Distinct().ToList();
                                                LineString POL3 = new LineString(nodup.ToArray());
                                                if (d2 != null)
                                                {
                                                    // Each crossing of the two offset outlines is a
                                                    // candidate arc centre; most will not border the
                                                    // chosen side.
                                                    for (int iq = 0; iq < d2.Coordinates.Length; iq++)
                                                    {
                                                        // A candidate is kept only if the closed coordinate
                                                        // list from AGE_CIRCLE around it comes within 0.1 of
                                                        // the chosen side. This discards centres that only
                                                        // touch the other side of the buffer.
                                                        LineString circle = new LineString(AGE_CIRCLE(d2.Coordinates[iq], RAIO, RAIO / 10).ToArray());
                                                        if (circle.IsWithinDistance(l2b, 0.1))
                                                        {
                                                            cl0.Add(circle);
                                                            Point p1 = new Point(d2.Coordinates[iq]);
                                                            GeometryFactory gf = new GeometryFactory();
                                                            // NearestPoints returns the point on the first
                                                            // geometry first, so na[0] lies on the line and is
                                                            // where the arc meets it. g1a gathers these points
                                                            // to bound the strip cut later.
                                                            DistanceOp DIS = new DistanceOp(SUL, p1);
                                                            Coordinate[] na = DIS.NearestPoints();
                                                            g1a.Add(na[0]);
                                                            // na1[0] is the matching point on the chosen side;
                                                            // g1b gathers these in the order the centres appear
                                                            // in d2.
                                                            DistanceOp DIS1 = new DistanceOp(POL3, p1);
                                                            Coordinate[] na1 = DIS1.NearestPoints();
                                                            g1b.Add(na1[0]);
                                                            double a1 = angpts(d2.Coordinates[iq], na[0]);
                                                            double a2 = (angpts(d2.Coordinates[iq], na1[0]) - a1) / 6;
                                                            // The arc is split into six equal steps of the
                                                            // included_angle result. For example, an angle of 90
                                                            // gives a step of 15, and points at a1, a1+15, up to
                                                            // a1+90.
                                                            a2 = (included_angle(na[0], d2.Coordinates[iq], na1[0]) / 6);
                                                            // When AGE_ORIENTATION returns 2, the step is
                                                            // negated so the arc sweeps the other way from a1.
                                                            if (AGE_ORIENTATION(na[0], d2.Coordinates[iq], na1[0]) == 2)
                                                            { a2 = -1 * a2; }
                                                            List<Coordinate> LCA = new List<Coordinate>();
                                                            // Seven points from zero to six steps, each at
                                                            // distance RAIO from the centre, so both ends of the
                                                            // sweep are included.
                                                            for (int ai = 0; ai <= 6; ai++)
                                                            {
                                                                LCA.Add(PolarPoint(d2.Coordinates[iq], a1, RAIO));
                                                                a1 = a1 + a2;
                                                            }
                                                            LSUW.Add(LCA);

                                                        }
                                                    }
                                                }
                                                // With two or more tangent points the side is
                                                // trimmed to run between the first and last of them.
                                                // With fewer, the whole side is added.
                                                List<Coordinate> g2 = nodup.ToList();
                                                if (g1b.Count > 1)
                                                {
                                                    LinearLocation l1 = LocationIndexOfPoint.IndexOf(POL3, g1b[0]);
                                                    LinearLocation l2 = LocationIndexOfPoint.IndexOf(POL3, g1b.Last());
                                                    g2 = ExtractLineByLocation.Extract(POL3, l1, l2).Coordinates.ToList();
                                                }
                                                LSUW.Add(g2);

                                            }
                                            else
                                            {
                                                // With VOLTA, the detour is instead a loop: out
                                                // along the chosen side to its end, round the other
                                                // side, then back along the chosen side to the other
                                                // tangent point.
                                                List<Coordinate> nodup = l2b.Coordinates.Distinct().ToList();
                                                LineString POL3 = new LineString(nodup.ToArray());
                                                if (d2 != null)
                                                {
                                                    for (int iq = 0; iq < d2.Coordinates.Length; iq++)
                                                    {
                                                        LineString circle = new LineString(AGE_CIRCLE(d2.Coordinates[iq], RAIO, RAIO / 10).ToArray());
                                                        if (circle.IsWithinDistance(l2b, 0.1))
                                                        {
                                                            cl0.Add(circle);
                                                            Point p1 = new Point(d2.Coordinates[iq]);
                                                            GeometryFactory gf = new GeometryFactory();
                                                            DistanceOp DIS = new DistanceOp(SUL, p1);
                                                            Coordinate[] na = DIS.NearestPoints();
                                                            g1a.Add(na[0]);
                                                            DistanceOp DIS1 = new DistanceOp(POL3, p1);
                                                            Coordinate[] na1 = DIS1.NearestPoints();
                                                            g1b.Add(na1[0]);
                                                            double a1 = angpts(d2.Coordinates[iq], na[0]);
                                                            double a2 = (angpts(d2.Coordinates[iq], na1[0]) - a1) / 6;
                                                            a2 = (included_angle(na[0], d2.Coordinates[iq], na1[0]) / 6);
                                                            if (AGE_ORIENTATION(na[0], d2.Coordinates[iq], na1[0]) == 2)
                                                            { a2 = -1 * a2; }
                                                            List<Coordinate> LCA = new List<Coordinate>();
                                                            for (int ai = 0; ai <= 6; ai++)
                                                            {
                                                                LCA.Add(PolarPoint(d2.Coordinates[iq], a1, RAIO));
                                                                a1 = a1 + a2;
                                                            }
                                                            LSUW.Add(LCA);

                                                        }
                                                    }
                                                }

                                                // gs1 and g4 default to the whole side and are
                                                // replaced only when there are at least two tangent
                                                // points.
                                                var gs1 = nodup.ToList();
                                                var g4 = nodup.ToList();
                                                if (g1b.Count > 1)
                                                {
                                                    // gs runs from the first tangent point to the end of
                                                    // the side; gt runs from the last tangent point back
                                                    // to its start.
                                                    LinearLocation l1 = LocationIndexOfPoint.IndexOf(POL3, g1b[0]);
                                                    LinearLocation l2 = LocationIndexOfPoint.IndexOf(POL3, nodup.Last());
                                                    Geometry gs = ExtractLineByLocation.Extract(POL3, l1, l2);
                                                    l1 = LocationIndexOfPoint.IndexOf(POL3, g1b.Last());
                                                    l2 = LocationIndexOfPoint.IndexOf(POL3, nodup[0]);
                                                    Geometry gt = ExtractLineByLocation.Extract(POL3, l1, l2);
                                                    // If the first tangent point is nearer the end of
                                                    // the side than its start, the roles swap so each
                                                    // piece uses the tangent point nearer its own end.
                                                    // For example, distances of 9 to the start and 3 to
                                                    // the end cause the swap.
                                                    if (g1b[0].Distance(nodup[0]) > g1b[0].Distance(nodup.Last()))
                                                    {
                                                        l1 = LocationIndexOfPoint.IndexOf(POL3, g1b[0]);
                                                        l2 = LocationIndexOfPoint.IndexOf(POL3, nodup[0]);
                                                        gt = ExtractLineByLocation.Extract(POL3, l1, l2);
                                                        l1 = LocationIndexOfPoint.IndexOf(POL3, g1b.Last());
                                                        l2 = LocationIndexOfPoint.IndexOf(POL3, nodup.Last());
                                                        gs = ExtractLineByLocation.Extract(POL3, l1, l2);
                                                    }
                                                    gs1 = gs.Coordinates.ToList();
                                                    g4 = gt.Coordinates.ToList();
                                                }
                                                // The other side is turned so it begins at the end
                                                // reached by gs1, keeping the loop continuous.
                                                var g2 = l2a.Coordinates.Distinct().ToList();
                                                if (nodup.Last().Distance(g2.First()) > nodup.Last().Distance(g2.Last()))
                                                {
                                                    g2.Reverse();
                                                }
                                                var go2 = gs1;

                                                // Both end points of the other side are dropped
                                                // because they coincide with points already on the
                                                // chosen side. For example, five points leave the
                                                // middle three. Fewer than two points make GetRange
                                                // throw, and the catch skips the rest of this
                                                // obstacle.
                                                var g3 = g2.ToList().GetRange(1, g2.Count - 2);
                                                var go = g4.ToList();
                                                go.Reverse();
                                                // go2 is gs1 itself, so gs1 grows in place: gs1,
                                                // then the inner points of the other side, then g4
                                                // reversed to finish at its tangent point.
                                                foreach (Coordinate xx in g3.ToList())
                                                {
                                                    go2.Add(xx);
                                                }
                                                foreach (Coordinate xx in go.ToList())
                                                {
                                                    go2.Add(xx);
                                                }
                                                LSUW.Add(go2);


                                            }
                                        }
                                        else
                                        {
                                            // Mirror of the branch above with l2a as the chosen
                                            // side; the arc test, tangent points and trimming
                                            // follow the same rules.
                                            if (VOLTA == false)
                                            {

                                                var nodup = l2a.Coordinates.Distinct().ToList();
                                                LineString POL3 = new LineString(nodup.ToArray());
                                                if (d2 != null)
                                                {
                                                    for (int iq = 0; iq < d2.Coordinates.Length; iq++)
                                                    {
                                                        LineString circle = new LineString(AGE_CIRCLE(d2.Coordinates[iq], RAIO, RAIO / 10).ToArray());
                                                        // Candidate centres are checked against l2a here
                                                        // because l2a is the side being followed.
                                                        if (circle.IsWithinDistance(l2a, 0.1))
                                                        {
                                                            cl0.Add(circle);
                                                            Point p1 = new Point(d2.Coordinates[iq]);
                                                            GeometryFactory gf = new GeometryFactory();
                                                            DistanceOp DIS = new DistanceOp(SUL, p1);
                                                            Coordinate[] na = DIS.NearestPoints();
                                                            g1a.Add(na[0]);
                                                            DistanceOp DIS1 = new DistanceOp(POL3, p1);
                                                            Coordinate[] na1 = DIS1.NearestPoints();
                                                            g1b.Add(na1[0]);
                                                            double a1 = angpts(d2.Coordinates[iq], na[0]);
                                                            double a2 = (angpts(d2.Coordinates[iq], na1[0]) - a1) / 6;
                                                            a2 = (included_angle(na[0], d2.Coordinates[iq], na1[0]) / 6);
                                                            if (AGE_ORIENTATION(na[0], d2.Coordinates[iq], na1[0]) == 2)
                                                            { a2 = -1 * a2; }
                                                            List<Coordinate> LCA = new List<Coordinate>();
                                                            for (int ai = 0; ai <= 6; ai++)
                                                            {
                                                                LCA.Add(PolarPoint(d2.Coordinates[iq], a1, RAIO));
                                                                a1 = a1 + a2;
                                                            }
                                                            LSUW.Add(LCA);

                                                        }
                                                    }
                                                }
                                                List<Coordinate> g2 = nodup.ToList();
                                                if (g1b.Count > 1)
                                                {
                                                    LinearLocation l1 = LocationIndexOfPoint.IndexOf(POL3, g1b[0]);
                                                    LinearLocation l2 = LocationIndexOfPoint.IndexOf(POL3, g1b.Last());
                                                    g2 = ExtractLineByLocation.Extract(POL3, l1, l2).Coordinates.ToList();
                                                }
                                                LSUW.Add(g2);


                                            }
                                            else
                                            {
                                                // Loop form for l2a, matching the VOLTA branch
                                                // above, with l2b as the side gone round.
                                                List<Coordinate> nodup = l2a.Coordinates.Distinct().ToList();
                                                LineString POL3 = new LineString(nodup.ToList().ToArray());
                                                if (d2 != null)
                                                {
                                                    for (int iq = 0; iq < d2.Coordinates.Length; iq++)
                                                    {
                                                        LineString circle = new LineString(AGE_CIRCLE(d2.Coordinates[iq], RAIO, RAIO / 10).ToArray());
                                                        if (circle.IsWithinDistance(l2a, 0.1))
                                                        {
                                                            cl0.Add(circle);
                                                            Point p1 = new Point(d2.Coordinates[iq]);
                                                            GeometryFactory gf = new GeometryFactory();
                                                            DistanceOp DIS = new DistanceOp(SUL, p1);
                                                            Coordinate[] na = DIS.NearestPoints();
                                                            g1a.Add(na[0]);
                                                            DistanceOp DIS1 = new DistanceOp(POL3, p1);
                                                            Coordinate[] na1 = DIS1.NearestPoints();
                                                            g1b.Add(na1[0]);
                                                            double a1 = angpts(d2.Coordinates[iq], na[0]);
                                                            double a2 = (angpts(d2.Coordinates[iq], na1[0]) - a1) / 6;
                                                            a2 = (included_angle(na[0], d2.Coordinates[iq], na1[0]) / 6);
                                                            if (AGE_ORIENTATION(na[0], d2.Coordinates[iq], na1[0]) == 2)
                                                            { a2 = -1 * a2; }
                                                            List<Coordinate> LCA = new List<Coordinate>();
                                                            for (int ai = 0; ai <= 6; ai++)
                                                            {
                                                                LCA.Add(PolarPoint(d2.Coordinates[iq], a1, RAIO));
                                                                a1 = a1 + a2;
                                                            }
                                                            LSUW.Add(LCA);

                                                        }
                                                    }
                                                }

                                                var gs1 = nodup.ToList();
                                                // As in the branch above, g4 becomes the stretch
                                                // from the last tangent back to the start of the side.
                                                var g4 = nodup.ToList();
                                                // gs4 has the same coordinates as POL3, and the
                                                // extractions below are taken from it.
                                                var gs4 = new LineString(nodup.ToList().ToArray());
                                                if (g1b.Count > 1)
                                                {
                                                    LinearLocation l2 = LocationIndexOfPoint.IndexOf(gs4, g1b[0]);
                                                    LinearLocation l3 = LocationIndexOfPoint.IndexOf(gs4, nodup.Last());
                                                    Geometry gs = ExtractLineByLocation.Extract(gs4, l2, l3);
                                                    l2 = LocationIndexOfPoint.IndexOf(gs4, g1b.Last());
                                                    l3 = LocationIndexOfPoint.IndexOf(gs4, g4[0]);
                                                    Geometry gt = ExtractLineByLocation.Extract(gs4, l2, l3);
                                                    // Same swap rule as above: if the first tangent
                                                    // point is nearer the end of the side, the two
                                                    // pieces trade tangent points.
                                                    if (g1b[0].Distance(g4[0]) > g1b[0].Distance(nodup.Last()))
                                                    {
                                                        l2 = LocationIndexOfPoint.IndexOf(gs4, g1b[0]);
                                                        l3 = LocationIndexOfPoint.IndexOf(gs4, g4[0]);
                                                        gt = ExtractLineByLocation.Extract(gs4, l2, l3);
                                                        l2 = LocationIndexOfPoint.IndexOf(gs4, g1b.Last());
                                                        l3 = LocationIndexOfPoint.IndexOf(gs4, nodup.Last());
                                                        gs = ExtractLineByLocation.Extract(gs4, l2, l3);
                                                    }
                                                    gs1 = gs.Coordinates.ToList();
                                                    g4 = gt.Coordinates.ToList();
                                                }
                                                // l2b is turned so it starts at the end of nodup
                                                // that gs1 reaches.
                                                var g2 = l2b.Coordinates.Distinct().ToList();
                                                if (nodup.Last().Distance(g2.First()) > nodup.Last().Distance(g2.Last()))
                                                {
                                                    g2.Reverse();
                                                }
                                                var go2 = gs1;

                                                var g3 = g2.ToList().GetRange(1, g2.Count - 2);
                                                var go = g4.ToList();
                                                go.Reverse();
                                                foreach (Coordinate xx in g3.ToList())
                                                {
                                                    go2.Add(xx);
                                                }
                                                foreach (Coordinate xx in go.ToList())
                                                {
                                                    go2.Add(xx);
                                                }
                                                LSUW.Add(go2);


                                            }
                                        }
                                    }
                                }
                            }
                            // The stretch of the line between the first and last points where the
                            // arcs meet it is turned into a strip, so the difference below removes
                            // just the part the detour replaces.
                            if (g1a.Count > 1)
                            {
                                LinearLocation l1 = LocationIndexOfPoint.IndexOf(SUL, g1a[0]);
                                LinearLocation l2 = LocationIndexOfPoint.IndexOf(SUL, g1a.Last());
                                Geometry r2 = ExtractLineByLocation.Extract(SUL, l1, l2);
                                // Flat caps stop the strip square at the tangent points instead of
                                // rounding past them, so the line ends where the arcs begin.
                                NetTopologySuite.Operation.Buffer.BufferParameters bufParams = new NetTopologySuite.Operation.Buffer.BufferParameters
                                {
                                    IsSingleSided = false,
                                    EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat,
                                    JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round,
                                    QuadrantSegments = 64
                                };
                                // The strip is 1 unit each side of the stretch; it only needs to
                                // cover the line itself.
                                Geometry bbl1 = r2.Buffer(1, bufParams);
                                CLL.Add(bbl1);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Lines with no strips are left alone unless INTER is set, in which case every
                // line is still clipped by the obstacle buffers.
                if (CLL.Count > 0 || INTER == true)
                {

                    Geometry gl1 = null;
                    if (CLL.Count > 0)
                    {
                        // All strips for this line are merged into one geometry before the
                        // obstacles are added.
                        gl1 = CLL[0];
                        for (int ii = 1; ii < CLL.Count; ii++)
                        {
                            gl1 = gl1.Union(CLL[ii]);
                        }
                    }
                    List<Polygon> lplo = new List<Polygon>();
                    // Every obstacle buffer is added to the cut area, not just the ones this line
                    // produced detours for, so the line is removed wherever it runs within AFA of
                    // any obstacle.
                    for (int ii = 0; ii < LOBS.Count; ii++)
                    {
                        try
                        {
                            Polygon poly2 = new Polygon(new LinearRing(LOBS[ii].ToArray()));
                            // Only the buffer's coordinates are used to rebuild a polygon; a
                            // buffer whose coordinates do not form one valid ring throws, and the
                            // catch leaves that obstacle out of the cut area.
                            Polygon poly4 = new Polygon(new LinearRing(poly2.Buffer(AFA).Coordinates));
                            lplo.Add(poly4);
                            if (gl1 != null)
                            {
                                gl1 = gl1.Union(poly4);
                            }
                            else
                            {
                                gl1 = poly4;
                            }
                        }
                        catch
                        {
                        }
                    }
                    MultiPolygon polys = new MultiPolygon(lplo.ToArray());

                    // If the cut area misses the line entirely, the original line is kept
                    // unchanged in the else branch.
                    if (gl1 != null && SUL.Intersects(gl1))
                    {



                        // Each part of the difference is one surviving piece of the line, added
                        // after the arcs and detours so all go to AGK_JOIN_LINES_2D together.
                        Geometry difpoly = SUL.Difference(gl1);
                        if (difpoly != null)
                        {
                            for (int ii = 0; ii < difpoly.NumGeometries; ii++)
                            {
                                LSUW.Add(difpoly.GetGeometryN(ii).Coordinates.ToList());
                            }
                        }
                        if (LSUW.Count > 0)
                        {
                            // The pieces, arcs and detours go to AGK_JOIN_LINES_2D, and its
                            // result replaces the original line, so one input line may yield
                            // several output lines.
                            List<List<Coordinate>> LSW = AGK_JOIN_LINES_2D(LSUW);
                            LSUL2.AddRange(LSW);
                        }




                    }
                    else
                    {
                        // The line does not touch any cut area, so it is copied unchanged.
                        LSUL2.Add(LSUL[i]);

                    }

                }
                else
                {
                    // No strips and INTER false: nothing touched this line, so it is copied
                    // unchanged.
                    LSUL2.Add(LSUL[i]);
                }

            }

            // Reassigning LSUL changes only the local variable; the caller's list still holds the
            // original lines.
            LSUL = LSUL2;

            return (LSUL, LS3);
        }
    }
}
