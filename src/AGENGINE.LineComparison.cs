/*
 * Offers standalone planar geometry routines over NetTopologySuite coordinates. They sweep evenly
 * spaced parallel lines across a polygon at every whole degree, split a segment into equal steps,
 * divide lines by their distance from reference lines, trace a midline between two polylines, pair
 * lines that run side by side, and measure overlaps among polygons. The methods share no state:
 * each builds NTS geometries from its coordinate lists, runs buffer, intersection or distance
 * operations, and returns plain coordinate lists with totals. AGE_MIDLIN calls
 * AGE_LINES_INTERSECTION, and most methods use the PolarPoint and angpts helpers of this partial
 * class. Some methods change the lists passed to them, as noted where it happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace AGE
{
    public partial class AGENGINE
    {

        /// <summary>
        /// For each whole angle from 0 to 179 degrees, cuts the polygon bounded by LLIM with
        /// parallel lines ESP apart and measures the pieces. Both returned lists hold one entry per
        /// angle in ascending order, so index k of either is angle k. Each lengths entry is [angle
        /// in degrees, total piece length, mean piece length, piece count], and each polygons entry
        /// holds the coordinates of that angle's pieces.
        /// </summary>
        public static (List<List<double>> lengths, List<List<List<NetTopologySuite.Geometries.Coordinate>>> polygons) AGE_OPTIMIZE_LINES(List<NetTopologySuite.Geometries.Coordinate> LLIM, double ESP)
        {
            // Closes the ring by appending the first point to the caller's own list when the ends
            // are more than 0.0001 apart, since a LinearRing needs matching ends.
            if (LLIM.Last().Distance(LLIM.First()) > .0001)
            {
                LLIM.Add(LLIM.First());
            }
            var LARGURAS = new List<List<double>> { };
            var PARALELAS = new List<List<List<NetTopologySuite.Geometries.Coordinate>>> { };
            var GPOLY = new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(LLIM.ToArray()));
            var ENVELOPE = GPOLY.Envelope;
            if (ENVELOPE != null)
            {
                // Every sweep pivots on the centre of the bounding box, so all angles start from
                // the same point.
                var BASE = ENVELOPE.Centroid.Coordinate;
                for (Double I_ANG = 0; I_ANG < 180; I_ANG++)
                {
                    double NPARTS = 0;
                    double TOTLARG = 0;
                    var G_LINHAS = new List<NetTopologySuite.Geometries.LineString>();
                    // Degrees to radians, e.g. 90 gives PI/2.
                    Double ANGULO = I_ANG / 180 * Math.PI;
                    // The base line reaches 10000 units each way from the centre, so only polygon
                    // parts within that reach along the line can be cut.
                    var C1 = AGENGINE.PolarPoint(BASE, ANGULO, 10000);
                    var C2 = AGENGINE.PolarPoint(BASE, ANGULO, -10000);
                    var CM1 = C1;
                    var CM2 = C2;
                    var EXECUTE = true;
                    // This sweep tests the base line itself, then shifts both ends ESP at +90
                    // degrees each round. It stops at the first line that misses the polygon, so a
                    // gap wider than ESP ends the sweep on that side.
                    while (EXECUTE)
                    {
                        var LINHA = new NetTopologySuite.Geometries.LineString(new NetTopologySuite.Geometries.Coordinate[] { CM1, CM2 });
                        if (GPOLY.Intersects(LINHA))
                        {
                            G_LINHAS.Add(LINHA);
                        }
                        else
                        {
                            EXECUTE = false;
                        }

                        CM1 = AGENGINE.PolarPoint(CM1, (ANGULO + (Math.PI / 2)), ESP);
                        CM2 = AGENGINE.PolarPoint(CM2, (ANGULO + (Math.PI / 2)), ESP);
                    }
                    CM1 = C1;
                    CM2 = C2;
                    EXECUTE = true;

                    // This sweep goes to the -90 degree side and shifts before testing, so the
                    // base line is not added a second time.
                    while (EXECUTE)
                    {
                        CM1 = AGENGINE.PolarPoint(CM1, (ANGULO - (Math.PI / 2)), ESP);
                        CM2 = AGENGINE.PolarPoint(CM2, (ANGULO - (Math.PI / 2)), ESP);
                        var LINHA = new NetTopologySuite.Geometries.LineString(new NetTopologySuite.Geometries.Coordinate[] { CM1, CM2 });
                        if (GPOLY.Intersects(LINHA))
                        {
                            G_LINHAS.Add(LINHA);
                        }
                        else
                        {
                            EXECUTE = false;
                        }
                    }
                    var M_LINHAS = new NetTopologySuite.Geometries.MultiLineString(G_LINHAS.ToArray());
                    var NLIN = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
                    // Clipping the whole bundle against the polygon keeps only the inside pieces;
                    // one line can give several pieces where the polygon is concave.
                    var INTER = GPOLY.Intersection(M_LINHAS);
                    if (INTER != null)
                    {
                        if (INTER.NumGeometries > 0)
                        {
                            for (int G = 0; G < INTER.NumGeometries; G++)
                            {
                                var IG = INTER.GetGeometryN(G);
                                NLIN.Add(IG.Coordinates.ToList());
                                TOTLARG += IG.Length;
                                NPARTS += 1;
                            }
                        }
                    }
                    // With no pieces, the mean is 0/0 and is stored as NaN.
                    LARGURAS.Add(new List<double> { I_ANG, TOTLARG, TOTLARG / NPARTS, NPARTS });
                    PARALELAS.Add(NLIN);
                }
            }
            return (LARGURAS, PARALELAS);
        }

        /// <summary>
        /// Splits segment P1-P2 into equal steps no longer than MAXD and returns every step point,
        /// starting with P1. If the segment is already no longer than MAXD, only the two ends come
        /// back.
        /// </summary>
        public static List<NetTopologySuite.Geometries.Coordinate> AGE_SUBDIVIDE(NetTopologySuite.Geometries.Coordinate P1, NetTopologySuite.Geometries.Coordinate P2, double MAXD)
        {
            var NSEG = new List<NetTopologySuite.Geometries.Coordinate> { };
            var DIST = P1.Distance(P2);
            if (DIST <= MAXD)
            {
                NSEG = new List<NetTopologySuite.Geometries.Coordinate> { P1, P2 };
                return NSEG;
            }
            // Rounds DIST/MAXD up to a whole step count; e.g. DIST 10 and MAXD 3 give 3, then 4
            // since 9 < 10, so PDIS is 2.5.
            var NUMPTS = Math.Truncate(DIST / MAXD);
            if (NUMPTS * MAXD < DIST)
            {
                NUMPTS += 1;
            }
            var PDIS = DIST / NUMPTS;
            var ANG = angpts(P1, P2);
            var PCOR = P1;
            // The inclusive bound yields NUMPTS+1 points, e.g. five at 0, 2.5, 5, 7.5 and 10 for
            // the case above. The last point is reached by stepping from P1, not copied from P2,
            // so it can differ from P2 by rounding.
            for (double I = 0; I <= NUMPTS; I++)
            {
                NSEG.Add(PCOR);
                PCOR = PolarPoint(PCOR, ANG, PDIS);
            }
            return NSEG;
        }

        /// <summary>
        /// Splits the LEXE lines by their distance from the LPRO lines. LEXE pieces within MAXDES
        /// of any LPRO line come back first, with their summed length as the third value; LEXE
        /// pieces farther out come second, with their length as the fourth. Both lists hold LEXE
        /// pieces only; LPRO serves just to build the corridor.
        /// </summary>
        public static (List<List<NetTopologySuite.Geometries.Coordinate>>, List<List<NetTopologySuite.Geometries.Coordinate>>, double, double) AGE_ADHERE(List<List<NetTopologySuite.Geometries.Coordinate>> LPRO, List<List<NetTopologySuite.Geometries.Coordinate>> LEXE, double MAXDES)
        {
            double L_TOT_PRO = 0;
            double L_TOT_EXE = 0;
            var GENPRO = new List<NetTopologySuite.Geometries.LineString> { };
            foreach (var LPRO_ in LPRO)
            {
                var GLINPRO = new NetTopologySuite.Geometries.LineString(LPRO_.ToArray());
                GENPRO.Add(GLINPRO);
            }
            var MLINPRO = new NetTopologySuite.Geometries.MultiLineString(GENPRO.ToArray());
            // Buffering the joined lines gives one corridor reaching MAXDES out on each side of
            // every LPRO line, so zones where neighbouring lines overlap are counted once.
            var MBUF = MLINPRO.Buffer(MAXDES);
            var GENEXE = new List<NetTopologySuite.Geometries.LineString> { };
            foreach (var LEXE_ in LEXE)
            {
                var GLINEXE = new NetTopologySuite.Geometries.LineString(LEXE_.ToArray());
                GENEXE.Add(GLINEXE);
            }
            var MLINEXE = new NetTopologySuite.Geometries.MultiLineString(GENEXE.ToArray());
            var Ainter_GBUF = MBUF.Intersection(MLINEXE);
            var NLIN_PRO = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            if (Ainter_GBUF != null)
            {
                for (int G = 0; G < Ainter_GBUF.NumGeometries; G++)
                {
                    var IG = Ainter_GBUF.GetGeometryN(G);
                    L_TOT_PRO += IG.Length;
                    NLIN_PRO.Add(IG.Coordinates.ToList());
                }
            }

            // The difference is the part of LEXE left outside the corridor, so the two lengths
            // together add up to the total LEXE length.
            var Asem_GBUF = MLINEXE.Difference(MBUF);
            var NLIN_EXE = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            if (Asem_GBUF != null)
            {
                for (int G = 0; G < Asem_GBUF.NumGeometries; G++)
                {
                    var IG = Asem_GBUF.GetGeometryN(G);
                    L_TOT_EXE += IG.Length;
                    NLIN_EXE.Add(IG.Coordinates.ToList());
                }
            }
            return (NLIN_PRO, NLIN_EXE, L_TOT_PRO, L_TOT_EXE);
        }
        public static List<NetTopologySuite.Geometries.Coordinate> AGE_MIDLIN(List<NetTopologySuite.Geometries.Coordinate> COORDS1, List<NetTopologySuite.Geometries.Coordinate> COORDS2, double MAXDIS)
        {
            var LCOORD = new List<NetTopologySuite.Geometries.Coordinate> { };
            // A two-point line is replaced by a new three-point list holding its midpoint, so the
            // extension below works on that new list.
            if (COORDS1.Count == 2)
            {
                COORDS1 = new List<NetTopologySuite.Geometries.Coordinate> { COORDS1.First(), new NetTopologySuite.Geometries.Coordinate((COORDS1.First().X + COORDS1.Last().X) / 2, (COORDS1.First().Y + COORDS1.Last().Y) / 2), COORDS1.Last() };
            }

            if (COORDS2.Count == 2)
            {
                COORDS2 = new List<NetTopologySuite.Geometries.Coordinate> { COORDS2.First(), new NetTopologySuite.Geometries.Coordinate((COORDS2.First().X + COORDS2.Last().X) / 2, (COORDS2.First().Y + COORDS2.Last().Y) / 2), COORDS2.Last() };
            }

            // Each line is lengthened by 0.25 past both ends along its end segments. Nearest
            // points that land on these added ends (within 1e-6) are then discarded as end effects.
            Double ANGULO = angpts(COORDS1[1], COORDS1[0]);
            var PNEW = PolarPoint(COORDS1[0], ANGULO, .25);
            ANGULO = angpts(COORDS1[COORDS1.Count - 2], COORDS1[COORDS1.Count - 1]);
            var PNEE = PolarPoint(COORDS1.Last(), ANGULO, .25);
            // Reverse, Add, Reverse puts PNEW at the front, and PNEE then goes at the back; e.g.
            // [A,B,C] becomes [PNEW,A,B,C,PNEE].
            COORDS1.Reverse();
            COORDS1.Add(PNEW);
            COORDS1.Reverse();
            COORDS1.Add(PNEE);

            ANGULO = angpts(COORDS2[1], COORDS2[0]);
            PNEW = PolarPoint(COORDS2[0], ANGULO, .25);
            ANGULO = angpts(COORDS2[COORDS2.Count - 2], COORDS2[COORDS2.Count - 1]);
            PNEE = PolarPoint(COORDS2.Last(), ANGULO, .25);
            COORDS2.Reverse();
            COORDS2.Add(PNEW);
            COORDS2.Reverse();
            COORDS2.Add(PNEE);

            try
            {
                var geometryFactory = new NetTopologySuite.Geometries.GeometryFactory();
                var LINHA1 = new NetTopologySuite.Geometries.LineString(COORDS1.ToArray());

                // NearestPoints gives the point on LINHA1 at index 0 and the COORDS2 vertex at
                // index 1, and their midpoint is the midline candidate. Candidates are kept in
                // COORDS2 order, which sets the starting order of the midline.
                for (int I_PTO1 = 0; I_PTO1 < COORDS2.Count; I_PTO1++)
                {
                    var PONTO1 = new NetTopologySuite.Geometries.Point(COORDS2[I_PTO1]);
                    var DIST1 = new NetTopologySuite.Operation.Distance.DistanceOp(LINHA1, PONTO1);
                    var NPNT = DIST1.NearestPoints();
                    if (DIST1.Distance() < MAXDIS)
                    {
                        if ((!NPNT[0].Equals2D(COORDS1[0], 1e-6)) && (!NPNT[0].Equals2D(COORDS1.Last(), 1e-6)))
                        {
                            if ((!NPNT[1].Equals2D(COORDS1[0], 1e-6)) && (!NPNT[1].Equals2D(COORDS1.Last(), 1e-6)))
                            {
                                var PINT = new NetTopologySuite.Geometries.Coordinate((NPNT[0].X + NPNT[1].X) / 2, (NPNT[0].Y + NPNT[1].Y) / 2);
                                LCOORD.Add(PINT);
                            }
                        }
                    }

                }
                var LINHA2 = new NetTopologySuite.Geometries.LineString(COORDS2.ToArray());
                for (int I_PTO2 = 0; I_PTO2 < COORDS1.Count; I_PTO2++)
                {
                    var PONTO2 = new NetTopologySuite.Geometries.Point(COORDS1[I_PTO2]);
                    var DIST2 = new NetTopologySuite.Operation.Distance.DistanceOp(LINHA2, PONTO2);
                    var NPNT2 = DIST2.NearestPoints();
                    var PINT2 = new NetTopologySuite.Geometries.Coordinate((NPNT2[0].X + NPNT2[1].X) / 2, (NPNT2[0].Y + NPNT2[1].Y) / 2);
                    if (DIST2.Distance() < MAXDIS)
                    {
                        if ((!NPNT2[0].Equals2D(COORDS2[0], 1e-6)) && (!NPNT2[0].Equals2D(COORDS2.Last(), 1e-6)))
                        {
                            if ((!NPNT2[1].Equals2D(COORDS2[0], 1e-6)) && (!NPNT2[1].Equals2D(COORDS2.Last(), 1e-6)))
                            {
                                // Rebuilds the list and puts PINT2 into the first LCOORD segment
                                // that crosses the link NPNT2[0]-NPNT2[1]. If the first pass gave
                                // no points, LCOORD[0] throws, and the catch then returns LCOORD
                                // as it stands.
                                var NLCOORD = new List<NetTopologySuite.Geometries.Coordinate> { LCOORD[0] };
                                var INTERS = false;
                                var INS = false;
                                var NPT = new NetTopologySuite.Geometries.Coordinate(0, 0);
                                for (int I = 1; I < LCOORD.Count; I++)
                                {
                                    // Once INS is set, no further segments are tested, so PINT2
                                    // goes in at most once and the remaining points are only
                                    // copied.
                                    if (INS == false)
                                    {
                                        (INTERS, NPT) = AGENGINE.AGE_LINES_INTERSECTION(LCOORD[I - 1], LCOORD[I], NPNT2[0], NPNT2[1]);
                                    }

                                    if (INTERS == true)
                                    {
                                        // PINT2 is left out when it lies within 0.25 of either
                                        // segment end; e.g. LCOORD [A,B,C] with segment B-C
                                        // crossed gives [A,B,PINT2,C].
                                        if ((PINT2.Distance(LCOORD[I - 1]) > .25) && (PINT2.Distance(LCOORD[I]) > .25))
                                        {
                                            NLCOORD.Add(PINT2);
                                        }
                                        NLCOORD.Add(LCOORD[I]);
                                        INS = true;
                                    }
                                    else
                                    {
                                        NLCOORD.Add(LCOORD[I]);
                                    }
                                    // The reset keeps a crossing found on one segment from
                                    // carrying over to the next.
                                    INTERS = false;
                                }

                                LCOORD = NLCOORD;
                                // If no segment crossed the link, PINT2 joins whichever end of the
                                // list is nearer to it, again only when it is more than 0.25 from
                                // that end.
                                if (INS == false)
                                {
                                    if (LCOORD[0].Distance(PINT2) < LCOORD.Last().Distance(PINT2))
                                    {
                                        if (PINT2.Distance(LCOORD[0]) > .25)
                                        {
                                            LCOORD.Insert(0, PINT2);
                                        }
                                    }
                                    else
                                    {
                                        if (PINT2.Distance(LCOORD.Last()) > .25)
                                        {
                                            LCOORD.Add(PINT2);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            catch (Exception )
            {
            }
            return LCOORD;
        }


        /// <summary>
        /// Tests segments P1-P2 and P3-P4. On a hit, it returns true and the first coordinate of
        /// the intersection geometry, which for collinear overlapping segments is one end of the
        /// shared part. Otherwise it returns false with (0,0).
        /// </summary>
        public static (bool inters, NetTopologySuite.Geometries.Coordinate pinter) AGE_LINES_INTERSECTION(NetTopologySuite.Geometries.Coordinate P1, NetTopologySuite.Geometries.Coordinate P2, NetTopologySuite.Geometries.Coordinate P3, NetTopologySuite.Geometries.Coordinate P4)
        {
            var INTERS = false;
            var PI = new NetTopologySuite.Geometries.Coordinate(0, 0);
            var LINHA1 = new NetTopologySuite.Geometries.LineString(new List<NetTopologySuite.Geometries.Coordinate> { P1, P2 }.ToArray());
            var LINHA2 = new NetTopologySuite.Geometries.LineString(new List<NetTopologySuite.Geometries.Coordinate> { P3, P4 }.ToArray());
            if (LINHA1.Intersects(LINHA2))
            {
                INTERS = true;
                var PINT = LINHA1.Intersection(LINHA2);
                if (PINT != null)
                {
                    PI = PINT.Coordinate;
                }
            }

            return (inters: INTERS, pinter: PI);
        }

        /// <summary>
        /// Finds pairs of lines that run alongside each other within DIST and returns, for each
        /// pair and each near zone, the clipped pieces of both lines. Each unordered pair is
        /// compared once, with the lower index first in the result. A progress window is shown for
        /// the run and closed at the end.
        /// </summary>
        public static List<List<List<NetTopologySuite.Geometries.Coordinate>>> AGE_PROCESSA(List<List<NetTopologySuite.Geometries.Coordinate>> LINHAS, double DIST)
        {
            var PARALELAS = new List<List<List<NetTopologySuite.Geometries.Coordinate>>> { };
            var GLINHAS = new List<NetTopologySuite.Geometries.LineString> { };
            var LPOS = new List<int> { };


            PROGRESS AND = new PROGRESS();
            AND.Show();
            AND.andamento.BackColor = System.Drawing.Color.White;
            AND.andamento.Style = ProgressBarStyle.Continuous;
            AND.andamento.Maximum = LINHAS.Count;
            AND.andamento.Minimum = 0;
            AND.andamento.Value = 0;
            AND.txtAndamento.Text = "MONTANDO PARES...";
            AND.txtAndamento.Refresh();
            for (int I1 = 0; I1 < LINHAS.Count; I1++)
            {
                AND.andamento.Value = I1;
                var LINHA1 = new NetTopologySuite.Geometries.LineString(LINHAS[I1].ToArray());
                // The middle segment is taken at indices Count/2-1 and Count/2, so each line needs
                // at least two points; e.g. five points give indices 1 and 2.
                NetTopologySuite.Geometries.Coordinate PON2 = LINHAS[I1][LINHAS[I1].Count / 2];
                NetTopologySuite.Geometries.Coordinate PON1 = LINHAS[I1][(LINHAS[I1].Count / 2) - 1];
                Double ANGULO = angpts(PON2, PON1);
                var PONTO_M = new NetTopologySuite.Geometries.Coordinate((PON2.X + PON1.X) / 2, (PON2.Y + PON1.Y) / 2);
                // A probe of length 2*DIST crosses the middle segment at right angles through its
                // midpoint. A pair counts as side by side when either line's probe hits the other
                // line.
                var PP1 = PolarPoint(PONTO_M, ANGULO + (Math.PI / 2), DIST);
                var PP2 = PolarPoint(PONTO_M, ANGULO - (Math.PI / 2), DIST);
                var P1BUF = new NetTopologySuite.Geometries.LineString(new List<NetTopologySuite.Geometries.Coordinate> { PP1, PP2 }.ToArray());
                for (int I2 = I1 + 1; I2 < LINHAS.Count; I2++)
                {
                    var LINHA2 = new NetTopologySuite.Geometries.LineString(LINHAS[I2].ToArray());
                    PON2 = LINHAS[I2][LINHAS[I2].Count / 2];
                    PON1 = LINHAS[I2][(LINHAS[I2].Count / 2) - 1];
                    ANGULO = angpts(PON2, PON1);
                    PONTO_M = new NetTopologySuite.Geometries.Coordinate((PON2.X + PON1.X) / 2, (PON2.Y + PON1.Y) / 2);
                    PP1 = PolarPoint(PONTO_M, ANGULO + (Math.PI / 2), DIST);
                    PP2 = PolarPoint(PONTO_M, ANGULO - (Math.PI / 2), DIST);
                    var P2BUF = new NetTopologySuite.Geometries.LineString(new List<NetTopologySuite.Geometries.Coordinate> { PP1, PP2 }.ToArray());

                    if ((P1BUF.Intersects(LINHA2)) || (P2BUF.Intersects(LINHA1)))
                    {
                        var GBUF1 = LINHA1.Buffer(DIST / 2);
                        var GBUF2 = LINHA2.Buffer(DIST / 2);
                        var GBUFI = GBUF1.Intersection(GBUF2);
                        // The two DIST/2 buffers overlap only where the lines come within DIST of
                        // each other. Growing that overlap by DIST lets the clipping reach up to
                        // DIST beyond the close stretch.
                        GBUFI = GBUFI.Buffer(DIST);

                        if (GBUFI != null)
                        {
                            for (int G = 0; G < GBUFI.NumGeometries; G++)
                            {
                                var AREA = GBUFI.GetGeometryN(G).Intersection(LINHA1);
                                if (AREA != null)
                                {
                                    // Coordinates flattens the clipped result, so separate pieces
                                    // of one line inside the same zone come back joined in one
                                    // list. Fewer than two coordinates means no usable line piece.
                                    var LIN1 = AREA.Coordinates.ToList();
                                    if (LIN1.Count > 1)
                                    {
                                        var AREA2 = GBUFI.GetGeometryN(G).Intersection(LINHA2);
                                        if (AREA2 != null)
                                        {
                                            var LIN2 = AREA2.Coordinates.ToList();
                                            if (LIN2.Count > 1)
                                            {
                                                PARALELAS.Add(new List<List<NetTopologySuite.Geometries.Coordinate>> { LIN1, LIN2 });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            AND.Close();
            return PARALELAS;
        }

        /// <summary>
        /// Treats each coordinate list as a polygon, totals their areas, and collects every
        /// pairwise overlap larger than 0.1 in area. The third value, though named as a length,
        /// sums the overlap areas, and an overlap shared by three or more polygons is counted once
        /// per pair.
        /// </summary>
        public static (List<List<NetTopologySuite.Geometries.Coordinate>> INTERSECCOES, double AREA_TOTAL_CORREDOR, double COMPRIMENTO_TOTAL) AGE_OVERLAP_APP(List<List<NetTopologySuite.Geometries.Coordinate>> AREAS)
        {
            var GINTER = new List<List<NetTopologySuite.Geometries.Coordinate>> { };
            double TOTCOMPRIMENTO = 0;
            double TOTAREACORRE = 0;
            var GPOLYS = new List<NetTopologySuite.Geometries.Polygon> { };
            for (int I = 0; I < AREAS.Count; I++)
            {
                try
                {
                    // Lists that cannot form a valid ring, such as open or too-short ones, throw
                    // and are dropped, so later indices no longer match AREAS.
                    var LP = new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(AREAS[I].ToArray()));
                    GPOLYS.Add(LP);
                }
                catch
                {
                }
            }
            for (int J = 0; J < GPOLYS.Count; J++)
            {
                // Each polygon's whole area is added, so overlaps are included in this total.
                TOTAREACORRE += GPOLYS[J].Area;
                for (int I = J + 1; I < GPOLYS.Count; I++)
                {
                    if (GPOLYS[J].Intersects(GPOLYS[I]))
                    {
                        try
                        {
                            // Buffer(0) rebuilds each polygon, which commonly repairs
                            // self-crossing rings before intersecting. Any failure skips just this
                            // pair.
                            var INTER = GPOLYS[J].Buffer(0).Intersection(GPOLYS[I].Buffer(0));
                            if (INTER != null)
                            {
                                // Overlaps of 0.1 or less, such as slivers along shared edges, are
                                // ignored. A larger overlap is split into its parts, and each part
                                // is added separately.
                                if (INTER.Area > .1)
                                {
                                    for (int G = 0; G < INTER.NumGeometries; G++)
                                    {
                                        TOTCOMPRIMENTO += INTER.GetGeometryN(G).Area;
                                        GINTER.Add(INTER.GetGeometryN(G).Coordinates.ToList());
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return (GINTER, TOTAREACORRE, TOTCOMPRIMENTO);
        }

    }
}
