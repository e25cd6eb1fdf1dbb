/*
 * Plans a turning path between the end of one pass and the start of the next inside a field
 * outline, using NetTopologySuite geometry. It measures how near the pass ends come, lengthens
 * both passes by 100 towards each other for a test, and decides whether a turn of radius RGiro
 * fits, widening the radius when the passes lie far apart. When a turn fits, a perpendicular probe
 * from one pass end finds the other pass, and an arc is swept around a centre w on the inset
 * outline, then a spiral around a touching centre. Otherwise the path follows the field outline.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Noding;
using NetTopologySuite.Operation.Polygonize;
using NetTopologySuite.Algorithm;
using NetTopologySuite.LinearReferencing;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Geometries.Prepared;


using System.Timers;
using System.Windows.Forms;


using System.Xml.Serialization;


using System.Collections.Concurrent;
using System.Net.Http;


namespace AGE
{
    public partial class AGENGINE
    {
       

        /// <summary>
        /// Plans the turn from the end of pass C1 to the start of pass C2 inside boundary CB with
        /// radius RGiro. The item order is path, error flag, then a list of lists that is returned
        /// with no entries. Error is true only when no turn fits and the path follows the boundary
        /// instead. An empty path with error false comes back when the inset boundary yields no
        /// shell, holds no arc centre or no stretch of a pass, or neither perpendicular probe meets
        /// the other pass. CV1 and CV2 are used only to place the arc centre w.
        /// </summary>
        public static (List<Coordinate>, bool, List<List<Coordinate>>) AGE_TURN(List<Coordinate> CV1, List<Coordinate> CV2, List<Coordinate> C1, List<Coordinate> C2, List<Coordinate> CB, double RGiro)
        {
            
            // SOLCURVE is the only list that gains points. Each return hands it back as it stands,
            // so an exit before any Add gives the empty path.
            List<Coordinate> SOLCURVE = new List<Coordinate>();
            bool error = false;
            List<List<Coordinate>> solution2 = new List<List<Coordinate>>();

            // The ring is closed by appending to CB itself, so the caller's list gains the point.
            // Later code expects CB to be closed: the polygon ring needs it, and the boundary walk
            // counts on the last vertex repeating the first.
            if (CB[0] != CB.Last())
            {
                CB.Add(CB[0]);
            }

            LineString L1 = new LineString(C1.ToArray());
            LineString L2 = new LineString(C2.ToArray());
            LineString LBO = new LineString(CB.ToArray());

            Polygon PCB = new Polygon(new LinearRing(CB.ToArray()));

            Coordinate LAST1 = C1.Last();
            // The argument 1000 is passed to AE_ESTENDE_CURVA2 for each pass. LL1 and LL2 are used
            // only by the smoothing stage, as the lines that the spiral probes measure distance to
            // and cast their ray against.
            LineString LL1 = new LineString(AE_ESTENDE_CURVA2(C1, 1000, true, true).ToArray());
            LineString LL2 = new LineString(AE_ESTENDE_CURVA2(C2, 1000, true, true).ToArray());

            Point PF = new Point(C1.Last());
            GeometryFactory GF = new GeometryFactory();

            // DistanceOp returns nearest points in argument order, so NEAR1[0] lies on L2 and
            // NEAR1[1] is the end of C1. dist1 is how close C2 comes to where C1 stops.
            DistanceOp DO1 = new DistanceOp(L2, PF);
            Coordinate[] NEAR1 = DO1.NearestPoints();
            double dist1 = DO1.Distance();

            double ang1 = angpts(NEAR1[0], NEAR1[1]);

            Point PF2 = new Point(C2[0]);
            GeometryFactory GF2 = new GeometryFactory();

            // Mirror of the previous probe: NEAR2[0] lies on L1 and NEAR2[1] is the start of C2,
            // and dist2 is their gap.
            DistanceOp DO2 = new DistanceOp(L1, PF2);
            Coordinate[] NEAR2 = DO2.NearestPoints();
            double dist2 = DO2.Distance();

            double ang2 = angpts(NEAR2[0], NEAR2[1]);

            double minDist = Math.Min(dist1, dist2);

            // nearEnd records which measurement was shorter. The test below uses equality with
            // dist2, so a tie selects case 2. In both cases ang runs from the point found on the
            // other pass towards the near end, and p1 and p2 are the two nearest points each moved
            // 100 along that angle.
            int nearEnd = 1;
            double ang = angpts(NEAR1[0], C2[0]);
            Coordinate p1 = PolarPoints(NEAR1[0], ang, 100);
            Coordinate p2 = PolarPoints(NEAR1[1], ang, 100);

            if (minDist == dist2)
            {
                nearEnd = 2;
                ang = angpts(NEAR2[0], C1.Last());
                p1 = PolarPoints(NEAR2[0], ang, 100);
                p2 = PolarPoints(NEAR2[1], ang, 100);
            }

            // These are references to the caller's lists, not copies. The lengthening below builds
            // new lists, so the originals stay unchanged and can be restored once the fit test is
            // done.
            List<Coordinate> copyC1 = C1;
            List<Coordinate> copyC2 = C2;

            // Case 1: C1 gains p2, which is moved out from C1's own end, and C2 gets p1, moved out
            // from its nearest point, in front of its first point. Case 2 swaps the roles of p1
            // and p2. Either way both passes reach 100 further towards each other for the overlap
            // test.
            if (nearEnd == 1)
            {
                List<Coordinate> Coords;
                Coords = new List<Coordinate>();
                if (C1.Count > 0)
                {
                    Coords.AddRange(C1.ToList());
                }
                Coords.Add(p2);
                C1 = Coords;

                Coords = new List<Coordinate>();
                Coords.Add(p1);
                if (C2.Count > 0)
                {
                    Coords.AddRange(C2.ToList());
                }
                C2 = Coords;
            }

            else
            {
                List<Coordinate> Coords;
                Coords = new List<Coordinate>();
                if (C1.Count > 0)
                {
                    Coords.AddRange(C1.ToList());
                }
                Coords.Add(p1);
                C1 = Coords;

                Coords = new List<Coordinate>();
                Coords.Add(p2);
                if (C2.Count > 0)
                {
                    Coords.AddRange(C2.ToList());
                }
                C2 = Coords;
            }

            L1 = new LineString(C1.ToArray());
            L2 = new LineString(C2.ToArray());

            // CAN means a turn will be attempted. Each lengthened pass is clipped to the field
            // polygon and grown by RGiro, and CAN becomes true only if the two grown shapes meet.
            // Any exception from the overlay is swallowed and leaves CAN false, which leads to the
            // boundary-following path.
            bool CAN = false;
            try
            {
                var inters = PCB.Intersection(L1).Buffer(RGiro);
                var inters_2 = PCB.Intersection(L2).Buffer(RGiro);
                if (inters != null && inters_2 != null)
                {
                    if (inters.Intersects(inters_2))
                        CAN = true;
                }


            }
            catch
            {
                ;
            }

            // The lengthened lists were only for the fit test. From here on C1, C2, L1 and L2
            // describe the passes as given.
            C1 = copyC1;
            C2 = copyC2;
            L1 = new LineString(C1.ToArray());
            L2 = new LineString(C2.ToArray());

            // The flag is set true and not changed in this method, so the smoothing stage runs
            // each time an arc is built.
            bool see_if_similar = true;

            if (CAN == true && minDist > RGiro * 2)
            {
                // When the passes are more than two radii apart but their in-field buffers meet,
                // the radius is widened to fit the gap. For example, minDist 30 and RGiro 10 gives
                // 16.5, so 2 * RGiro = 33 exceeds the gap and the check below keeps CAN true.
                // Every later buffer, arc and inset uses this new radius. A pass with no stretch
                // left inside the field inset by the new diameter gives an empty path.
                RGiro = (minDist / 2) * 1.1;
                // AGE_CUT_BYBUFFER is called with the closed boundary and the new diameter. If
                // fewer than two points come back, the method returns at once with an empty path.
                var copy = C1;
                C1 = AGE_CUT_BYBUFFER(C1, CB, RGiro * 2);
                if (C1.Count < 2) return (SOLCURVE, error, solution2);

                // The cut result may come back in either direction. If its last point lies nearer
                // the old first point than its first point does, it is reversed, so C1 keeps its
                // original direction and C1.Last() is still the end where the turn begins. C2 gets
                // the same treatment below.
                if (C1.Last().Distance(copy[0]) < C1[0].Distance(copy[0]))
                {
                    C1.Reverse();
                }




                copy = C2;
                C2 = AGE_CUT_BYBUFFER(C2, CB, RGiro * 2);
                if (C2.Count < 2) return (SOLCURVE, error, solution2);

                if (C2.Last().Distance(copy[0]) < C2[0].Distance(copy[0]))
                {
                    C2.Reverse();
                }



            }

            // Ends within one diameter of each other always get a turn attempt, even when the
            // buffer overlap test failed or threw.
            if (minDist <= RGiro * 2)
            {
                CAN = true;
            }

            // dist_s is the straight gap between the end of C1 and the start of C2, which can be
            // far larger than minDist. For nearEnd 1 only, a gap over ten radii cancels the turn:
            // with RGiro 10, a gap of 120 exceeds 100 and sends the path along the boundary.
            double dist_s = C1.Last().Distance(C2[0]);

            if (nearEnd == 1)
            {
                if (CAN == true && dist_s > RGiro * 10) 
                {
                    CAN = false;
                }
            }


            // The field shrunk inward by RGiro. Its outline holds every allowed arc centre, since
            // a circle of that radius centred on it just touches the field edge.
            var POL_CONST = PCB.Buffer(-RGiro);

            if (CAN)
            {
                error = false;

                if (POL_CONST != null && !POL_CONST.IsEmpty)
                {

                    // Only the first part of the inset is used, so if the shrink splits the field
                    // into pieces, candidates in the other pieces are ignored. The ring is closed
                    // again before it becomes a line, so it can be intersected as an outline.
                    List<Coordinate> shell_coords = POL_CONST.GetGeometryN(0).Coordinates.ToList();
                    if (shell_coords.Last() != shell_coords[0]) shell_coords.Add(shell_coords[0]);
                    LineString shell = new LineString(shell_coords.ToArray());




                    // PH1 is the heading of C1's last segment. END1 and END2 lie 50 to either side
                    // of C1's end at right angles to it, so gh is a 100-long cross probe that
                    // finds C2 beside that end.
                    double PH1 = angpts(C1[C1.Count - 2], C1[C1.Count - 1]);
                    Coordinate END1 = PolarPoint(C1[C1.Count - 1], PH1 + (Math.PI / 2), 50);
                    Coordinate END2 = PolarPoint(C1[C1.Count - 1], PH1 - (Math.PI / 2), 50);
                    LineString gh = new LineString(new List<Coordinate>() { END1, END2 }.ToArray());

                    // L2 here is built from C2 as passed in, even when the widening step has since
                    // cut C2 shorter.
                    Geometry IGH = gh.Intersection(L2);
                    if (IGH != null)
                    {
                        if (IGH.NumPoints > 0)
                        {
                            // ang2_2 points from C1's end to where the probe met C2. It is both
                            // the starting angle of the arc around w and the axis along which the
                            // second centre is placed.
                            double ang2_2 = angpts(C1[C1.Count - 1], IGH.Coordinate);
                            Coordinate P1 = PolarPoints(C2[0], ang2_2 + Math.PI, RGiro);
                            Coordinate P2 = PolarPoints(P1, PH1, 50);
                            LineString linecoma = new LineString(new List<Coordinate>() { P1, P2 }.ToArray());

                         
                            // Candidates for the arc centre are where the inset shell meets the
                            // outline of CV2 grown by RGiro. Of these, w is the one nearest the
                            // end of C1. If there are none, the path comes back empty.
                            Geometry IOI = shell.Intersection(
                                 new LineString(new LineString(CV2.ToArray()).Buffer(RGiro).Coordinates)
                                );

                            if (IOI != null && !IOI.IsEmpty)
                            {
                                // Ties keep the earliest candidate, because only a strictly
                                // smaller distance replaces w.
                                Coordinate w = IOI.Coordinates[0];
                                double mind = double.MaxValue;
                                foreach (var x in IOI.Coordinates)
                                {
                                    if (x.Distance(C1[C1.Count - 1]) < mind)
                                    {
                                        mind = x.Distance(C1[C1.Count - 1]);
                                        w = x;
                                    }
                                }


                                // maxdist is the gap from C2's start to w. A2 is the length of a
                                // tangent from a point at that distance to a circle of radius
                                // RGiro: maxdist 13 and RGiro 5 give A2 = 12.
                                double maxdist = C2[0].Distance(w);


                                double A1 = RGiro;
                                double A2 = Math.Sqrt(maxdist * maxdist - A1 * A1);

                                double angmm1 = included_angle(w, C1[C1.Count - 1], C2[0]);

                                double angeew = angpts(C1[C1.Count - 1], w);

                                Coordinate c = PolarPoint(C1[C1.Count - 1], angeew + angmm1, A2);
                                Coordinate cc = PolarPoint(C1[C1.Count - 1], angeew - angmm1, A2);

                                // c and cc lie A2 from C1's end, on either side of the line
                                // towards w. com keeps whichever is farther from C2's start and is
                                // then moved onto the circle of radius RGiro around w, so only its
                                // direction from w, angwcom, matters after this.
                                Coordinate com = c;

                                if (c.Distance(C2[0]) < cc.Distance(C2[0])) com = cc;

                                double angwcom = angpts(w, com);
                                com = PolarPoint(w, angwcom, RGiro);

                                // This branch writes the path from C2's start back towards C1's
                                // end. The second branch writes it from C1's end to C2's start.
                                SOLCURVE.Add(C2[0]);
                                // ww and wwe lie on the circle around w, 9 degrees either side of
                                // angwcom. Which one lies farther from C1's end decides which way
                                // the arcs turn and which of the two second centres is used.
                                Coordinate ww = PolarPoint(w, angwcom + (Math.PI / 2 / 10) * 1, RGiro);
                                Coordinate wwe = PolarPoint(w, angwcom - (Math.PI / 2 / 10) * 1, RGiro);

                                // distval is how far the probe hit lies from C1's end. distcalc is
                                // the leg that completes a right triangle whose hypotenuse is
                                // twice the radius. If PolarPoint steps the given length at the
                                // given angle, each candidate centre ends up exactly 2 * RGiro
                                // from w: RGiro 10 and distval 12 give distcalc 16, and 16 and 12
                                // make 20.
                                double distval = C1[C1.Count - 1].Distance(IGH.Coordinate);

                                //Distancia final
                                double distcalc = Math.Sqrt(Math.Pow(RGiro * 2, 2) - Math.Pow(distval, 2));

                                
                                Coordinate ChosenCVD = PolarPoint(w, ang2_2 + (Math.PI / 2), distcalc);

                                ChosenCVD = PolarPoint(ChosenCVD, ang2_2 + (Math.PI), distval);

                                Coordinate ChosenCVD2 = PolarPoint(w, ang2_2 - (Math.PI / 2), distcalc);

                                ChosenCVD2 = PolarPoint(ChosenCVD2, ang2_2 + (Math.PI), distval);

                                // linecvd joins w to the second centre. The circle of RGiro around
                                // w crosses it at its midpoint, where the two circles touch, so
                                // the arc below stops at that point.
                                LineString linecvd = new LineString(
                                    new List<Coordinate>() { w, ChosenCVD2 }.ToArray());




                                double angcvd = angpts(ChosenCVD2, w);

                                Coordinate comcvd = ChosenCVD2;

                                // When ww is farther from C1's end, the other candidate,
                                // ChosenCVD, becomes the second centre. angcvd is always the
                                // heading from the second centre back to w, and the spiral below
                                // starts from it.
                                if (ww.Distance(C1[C1.Count - 1]) > wwe.Distance(C1[C1.Count - 1]))
                                {
                                    linecvd = new LineString(
                                    new List<Coordinate>() { w, ChosenCVD }.ToArray());

                                    angcvd = angpts(ChosenCVD, w );

                                    comcvd = ChosenCVD;
                                }

                                

                                double kPH = angcvd;
                                double kanglecorr = angpts(w, C2[0]);


                                kanglecorr = ang2_2;

                                if (ww.Distance(C1[C1.Count - 1]) > wwe.Distance(C1[C1.Count - 1]))
                                {


                                    int i = 0;
                                    // The arc steps 9 degrees at a time around w at radius RGiro,
                                    // clockwise or anticlockwise by branch, for up to 361 steps.
                                    // From the second point on, each new chord is tested against
                                    // linecvd. The first chord that touches it has its end point
                                    // removed, so the arc ends just short of where the two circles
                                    // touch.
                                    for (double kk = 0; kk <= 360; kk += 1)
                                    {
                                        kanglecorr = kanglecorr - (Math.PI / 2 / 10) * 1;

                                        Coordinate cok = PolarPoint(w, kanglecorr, RGiro);
                                        SOLCURVE.Add(cok);

                                        if (i > 0)
                                        {
                                            LineString lcok = new LineString(
                                                new List<Coordinate>() { SOLCURVE[SOLCURVE.Count - 2], SOLCURVE[SOLCURVE.Count - 1] }.ToArray());

                                            if (linecvd.Intersects(lcok))
                                            {
                                                SOLCURVE.RemoveAt(SOLCURVE.Count-1);
                                                break;
                                            }

                                        }

                                        i++;
                                    }

                                    if (see_if_similar)
                                    {
                                        List<Coordinate> Final = new List<Coordinate>();
                                        double minDistt = double.MaxValue;
                                        int fc=0;
                                        // The probe walks up to 21 points, 5 degrees apart, around
                                        // the second centre at radius RGiro. It keeps them only
                                        // while each one is strictly nearer LL1 than the last, so
                                        // fc is the index of the last point that still got closer.
                                        for (int ll = 0; ll <= 20; ll++) 
                                        {
                                            
                                            kPH += (Math.PI / 180) * 5;
                                            Coordinate NewC = PolarPoint(comcvd, kPH, RGiro);

                                            Point PNORTE = new Point(NewC);

                                            if (!(PNORTE.Distance(LL1) < minDistt))
                                            {
                                                break;
                                            }

                                            minDistt = PNORTE.Distance(LL1);
                                            Final.Add(NewC);
                                            fc = ll;

                                        }

                                        // After the probe, kPH points one step past the last kept
                                        // point, or 21 steps on if none was rejected. A ray of
                                        // length 1000 cast from the second centre along that
                                        // heading looks for LL1.
                                        LineString lnorte = new LineString(new List<Coordinate>() { comcvd, PolarPoint(comcvd, kPH, 1000) }.ToArray());

                                        Geometry iflnorte = lnorte.Intersection(LL1);
                                        
                                        if (iflnorte != null && !iflnorte.IsEmpty)
                                        {
                                            // SP_dist is how far the hit lies beyond the circle of
                                            // RGiro, and may be negative. SP_step spreads that
                                            // difference over the fc + 1 gaps between the fc + 2
                                            // rebuilt points.
                                            double SP_dist = comcvd.Distance(iflnorte.Coordinate)-RGiro;
                                       
                                            double SP_step = Math.Abs(SP_dist / (fc + 1));

                                            Final = new List<Coordinate>();
                                            kPH = angcvd;
                                            double constdist = RGiro;
                                            // The rebuilt points spiral out from angcvd in 5
                                            // degree steps, and each point's radius moves one
                                            // SP_step towards the hit distance. With RGiro 10, a
                                            // hit 16 away and fc 3, the radii are 10, 11.5, 13,
                                            // 14.5 and 16. When the probe stopped early, the last
                                            // point falls on the ray's hit.
                                            for (int ii = 0; ii <= fc+1; ii++)
                                            {
                                                kPH += (Math.PI / 180) * 5;
                                                Coordinate NewC = PolarPoint(comcvd, kPH, constdist);
                                                Final.Add(NewC);

                                                if (SP_dist > 0) constdist += SP_step;
                                                else constdist -= SP_step;

                                                SOLCURVE.Add(NewC);
                                            }
                                        }

                                        else
                                        {
                                            // If the ray misses LL1, the plain arc points kept by
                                            // the probe, 0 through fc, are added instead.
                                            for (int ii = 0; ii <= fc; ii++)
                                            {
                                                SOLCURVE.Add(Final[ii]);
                                            }
                                        }

                                        // The tail skips the first point, C2's start. If that tail
                                        // does not cross the field shrunk by two radii, C1's end
                                        // is added to finish the path. Otherwise the path stops at
                                        // the last spiral point.
                                        LineString LSOLTAIL = new LineString(
                                                SOLCURVE.GetRange(1, SOLCURVE.Count-1 ).ToArray());

                                        if (!LSOLTAIL.Crosses(PCB.Buffer(-RGiro*2)))
                                        {
                                            SOLCURVE.Add(C1[C1.Count-1]);
                                        }
                                    }
                                }

                                else
                                {
                                    int i = 0;
                                    for (double kk = 0; kk <= 360; kk += 1)
                                    {
                                        kanglecorr = kanglecorr + (Math.PI / 2 / 10) * 1;

                                        Coordinate cok = PolarPoint(w, kanglecorr, RGiro);
                                        SOLCURVE.Add(cok);

                                        if (i > 0)
                                        {
                                            LineString lcok = new LineString(
                                                new List<Coordinate>() { SOLCURVE[SOLCURVE.Count - 2], SOLCURVE[SOLCURVE.Count - 1] }.ToArray());

                                            if (linecvd.Intersects(lcok))
                                            {
                                                SOLCURVE.RemoveAt(SOLCURVE.Count-1);
                                                break;
                                            }

                                        }

                                        i++;
                                    }

                                    if (see_if_similar)
                                    {
                                        List<Coordinate> Final = new List<Coordinate>();
                                        double minDistt = double.MaxValue;
                                        int fc = 0;
                                        for (int ll = 0; ll <= 20; ll++)
                                        {
                                            
                                            kPH -= (Math.PI / 180) * 5;
                                            Coordinate NewC = PolarPoint(comcvd, kPH, RGiro);

                                            Point PNORTE = new Point(NewC);

                                            if (!(PNORTE.Distance(LL1) < minDistt))
                                            {
                                                break;
                                            }

                                            minDistt = PNORTE.Distance(LL1);
                                            Final.Add(NewC);
                                            fc = ll;

                                        }

                                        LineString lnorte = new LineString(new List<Coordinate>() { comcvd, PolarPoint(comcvd, kPH, 1000) }.ToArray());

                                        Geometry iflnorte = lnorte.Intersection(LL1);
                                        if (iflnorte != null && !iflnorte.IsEmpty)
                                        {
                                            double SP_dist = comcvd.Distance(iflnorte.Coordinate)-RGiro;
                                      
                                            double SP_step = Math.Abs(SP_dist / (fc + 1));

                                            Final = new List<Coordinate>();
                                            kPH = angcvd;
                                            double constdist = RGiro;
                                            for (int ii = 0; ii <= fc+1; ii++)
                                            {
                                                kPH -= (Math.PI / 180) * 5;
                                                Coordinate NewC = PolarPoint(comcvd, kPH, constdist);
                                                Final.Add(NewC);

                                                if (SP_dist > 0) constdist += SP_step;
                                                else constdist -= SP_step;

                                                SOLCURVE.Add(NewC);
                                            }
                                        }

                                        else
                                        {
                                            for (int ii = 0; ii <= fc; ii++)
                                            {
                                                SOLCURVE.Add(Final[ii]);
                                            }
                                        }


                                        LineString LSOLTAIL = new LineString(
                                                SOLCURVE.GetRange(1, SOLCURVE.Count - 1).ToArray());

                                        if (!LSOLTAIL.Crosses(PCB.Buffer(-RGiro * 2)))
                                        {
                                            SOLCURVE.Add(C1[C1.Count - 1]);
                                        }
                                    }
                                }
                            }

                            // Once the first probe has met C2, the method returns here even if no
                            // centre candidate was found, so the second probe is tried only when
                            // the first misses.
                            return (SOLCURVE, error, solution2);
                        }

                        // Second probe: a 100-long cross line at C2's start, square to its first
                        // segment, looking for L1. The steps that follow mirror the first branch
                        // with the two passes' roles swapped.
                        PH1 = angpts (C2[1], C2[0]);
                        END1 = PolarPoint(C2[0], PH1 + (Math.PI / 2), 50);
                        END2 = PolarPoint(C2[0], PH1 - (Math.PI / 2), 50);
                        gh = new LineString(new List<Coordinate>() { END1, END2 }.ToArray());

                        IGH = gh.Intersection(L1);
                        if (IGH != null && IGH.NumPoints > 0)
                        {
                            
                            double ang2_2 = angpts(C2[0], IGH.Coordinate);
                            Coordinate P1 = PolarPoints(C1[C1.Count - 1], ang2_2 + Math.PI, RGiro);
                            Coordinate P2 = PolarPoints(P1, PH1, 50);
                            LineString linecoma = new LineString(new List<Coordinate>() { P1, P2 }.ToArray());


                            // Centre candidates now come from CV1 grown by RGiro, and w is the one
                            // nearest C2's start.
                            Geometry IOI = shell.Intersection(
                                new LineString(new LineString(CV1.ToArray()).Buffer(RGiro).Coordinates)
                                );

                            if (IOI != null && !IOI.IsEmpty)
                            {
                                Coordinate w = IOI.Coordinates[0];
                                double mind = double.MaxValue;
                                foreach (var x in IOI.Coordinates)
                                {
                                    if (x.Distance(C2[0]) < mind)
                                    {
                                        mind = x.Distance(C2[0]);
                                        w = x;
                                    }
                                }
                                
                                
                                

                                // maxdist is measured from C1's end here. angmm1, c, cc and com
                                // still use C1's end and C2's start in the same roles as in the
                                // first branch.
                                double maxdist = C1[C1.Count - 1].Distance(w);

                                //Se calcula la distancia máxima

                                double A1 = RGiro;
                                double A2 = Math.Sqrt(maxdist * maxdist - A1 * A1);

                                //Se calcula el angulo incluido

                                double angmm1 = included_angle(w, C1[C1.Count - 1], C2[0]);

                                //Se calcula el angulo del punto a la distancia máxima
                                double angeew = angpts(C1[C1.Count - 1], w);

                                //Se calcula los puntos correspondientes
                                Coordinate c = PolarPoint(C1[C1.Count - 1], angeew + angmm1, A2);
                                Coordinate cc = PolarPoint(C1[C1.Count - 1], angeew - angmm1, A2);


                                //Punto de Control

                                Coordinate com = c;

                                if (c.Distance(C2[0]) < cc.Distance(C2[0])) com = cc;


                                double angwcom = angpts(w, com);
                                com = PolarPoint(w, angwcom, RGiro);


                                //Añadir primer punto de la solución
                                SOLCURVE.Add(C1[C1.Count - 1]);
                                // The path starts at C1's end, so this branch's points run in pass
                                // order.
                                Coordinate ww = PolarPoint(w, angwcom + (Math.PI / 2 / 10) * 1, RGiro);
                                Coordinate wwe = PolarPoint(w, angwcom - (Math.PI / 2 / 10) * 1, RGiro);


                                double distval = C2[0].Distance(IGH.Coordinate);

                                //Distancia final
                                double distcalc = Math.Sqrt(Math.Pow(RGiro * 2, 2) - Math.Pow(distval, 2));

                                
                                Coordinate ChosenCVD = PolarPoint(w, ang2_2 + (Math.PI / 2), distcalc);

                                ChosenCVD = PolarPoint(ChosenCVD, ang2_2 + (Math.PI), distval);

                                Coordinate ChosenCVD2 = PolarPoint(w, ang2_2 - (Math.PI / 2), distcalc);

                                ChosenCVD2 = PolarPoint(ChosenCVD2, ang2_2 + (Math.PI), distval);

                                LineString linecvd = new LineString(
                                    new List<Coordinate>() { w, ChosenCVD2 }.ToArray());

                                double angcvd = angpts(ChosenCVD2, w);

                                Coordinate comcvd = ChosenCVD2;

                                // The comparison is against C2's start and uses less-than, which
                                // chooses between the two centres and the two turning directions
                                // the same way the first branch does from C1's end.
                                if (ww.Distance(C2[0] )< wwe.Distance(C2[0]))
                                {
                                    linecvd = new LineString(
                                    new List<Coordinate>() { w, ChosenCVD }.ToArray());

                                    angcvd = angpts(ChosenCVD, w);

                                    comcvd = ChosenCVD;
                                }
                                

                                double kPH = angcvd;
                                double kanglecorr = angpts(w, C1[C1.Count - 1]);
                                kanglecorr = ang2_2;

                                if (ww.Distance(C2[0]) < wwe.Distance(C2[0]))
                                {
                                    int i = 0;
                                    for (double kk = 0; kk <= 360; kk += 1)
                                    {
                                        kanglecorr = kanglecorr - (Math.PI / 2 / 10) * 1;

                                        Coordinate cok = PolarPoint(w, kanglecorr, RGiro);
                                        SOLCURVE.Add(cok);

                                        if (i > 0)
                                        {
                                            LineString lcok = new LineString(
                                                new List<Coordinate>() { SOLCURVE[SOLCURVE.Count - 2], SOLCURVE[SOLCURVE.Count - 1] }.ToArray());

                                            if (linecvd.Intersects(lcok))
                                            {
                                                SOLCURVE.RemoveAt(SOLCURVE.Count - 1);
                                                break;
                                            }

                                        }

                                        i++;
                                    }

                                    if (see_if_similar)
                                    {
                                        List<Coordinate> Final = new List<Coordinate>();
                                        double minDistt = double.MaxValue;
                                        int fc = 0;
                                        // The spiral stage matches the first branch, but measures
                                        // and casts its ray against LL2, the line built from C2.
                                        for (int ll = 0; ll <= 20; ll++)
                                        {
                                            
                                            kPH += (Math.PI / 180) * 5;
                                            Coordinate NewC = PolarPoint(comcvd, kPH, RGiro);

                                            Point PNORTE = new Point(NewC);

                                            if (!(PNORTE.Distance(LL2) < minDistt))
                                            {
                                                break;
                                            }

                                            minDistt = PNORTE.Distance(LL2);
                                            Final.Add(NewC);
                                            fc = ll;

                                        }

                                        LineString lnorte = new LineString(new List<Coordinate>() { comcvd, PolarPoint(comcvd, kPH, 1000) }.ToArray());

                                        Geometry iflnorte = lnorte.Intersection(LL2);
                                        if (iflnorte != null && !iflnorte.IsEmpty)
                                        {
                                            double SP_dist = comcvd.Distance(iflnorte.Coordinate)-RGiro;
                                       
                                            double SP_step = Math.Abs(SP_dist / (fc + 1));

                                            Final = new List<Coordinate>();
                                            kPH = angcvd;
                                   
                                            double constdist = RGiro;
                                            for (int ii = 0; ii <= fc+1; ii++)
                                            {
                                                kPH += (Math.PI / 180) * 5;
                                                Coordinate NewC = PolarPoint(comcvd, kPH, constdist);
                                                Final.Add(NewC);

                                                if (SP_dist > 0) constdist += SP_step;
                                                else constdist -= SP_step;

                                                SOLCURVE.Add(NewC);
                                            }
                                        }

                                        else
                                        {
                                            for (int ii = 0; ii <= fc; ii++)
                                            {
                                                SOLCURVE.Add(Final[ii]);
                                            }
                                        }

                                        LineString LSOLTAIL = new LineString(
                                                SOLCURVE.GetRange(1, SOLCURVE.Count - 1).ToArray());

                                        // The finishing point here is C2's start, added only if
                                        // the tail does not cross the field shrunk by two radii.
                                        if (!LSOLTAIL.Crosses(PCB.Buffer(-RGiro * 2)))
                                        {
                                            SOLCURVE.Add(C2[0]);
                                        }
                                    }

                                }

                                else
                                {
                                    int i = 0;
                                    for (double kk = 0; kk <= 360; kk += 1)
                                    {
                                        kanglecorr = kanglecorr + (Math.PI / 2 / 10) * 1;

                                        Coordinate cok = PolarPoint(w, kanglecorr, RGiro);
                                        SOLCURVE.Add(cok);

                                        if (i > 0)
                                        {
                                            LineString lcok = new LineString(
                                                new List<Coordinate>() { SOLCURVE[SOLCURVE.Count - 2], SOLCURVE[SOLCURVE.Count - 1] }.ToArray());

                                            if (linecvd.Intersects(lcok))
                                            {
                                                SOLCURVE.RemoveAt(SOLCURVE.Count - 1);
                                                break;
                                            }

                                        }

                                        i++;
                                    }

                                    if (see_if_similar)
                                    {
                                        List<Coordinate> Final = new List<Coordinate>();
                                        double minDistt = double.MaxValue;
                                        int fc = 0;
                                        for (int ll = 0; ll <= 20; ll++)
                                        {
                                           
                                            kPH -= (Math.PI / 180) * 5;
                                            Coordinate NewC = PolarPoint(comcvd, kPH, RGiro);

                                            Point PNORTE = new Point(NewC);

                                            if (!(PNORTE.Distance(LL2) < minDistt))
                                            {
                                                break;
                                            }

                                            minDistt = PNORTE.Distance(LL2);
                                            Final.Add(NewC);
                                            fc = ll;

                                        }

                                        LineString lnorte = new LineString(new List<Coordinate>() { comcvd, PolarPoint(comcvd, kPH, 1000) }.ToArray());

                                        Geometry iflnorte = lnorte.Intersection(LL2);
                                        if (iflnorte != null && !iflnorte.IsEmpty)
                                        {
                                            double SP_dist = comcvd.Distance(iflnorte.Coordinate)-RGiro;
                                       
                                            double SP_step = Math.Abs(SP_dist / (fc + 1));

                                            Final = new List<Coordinate>();
                                            kPH = angcvd;
                                            double constdist = RGiro;
                                            for (int ii = 0; ii <= fc+1; ii++)
                                            {
                                                kPH -= (Math.PI / 180) * 5;
                                                Coordinate NewC = PolarPoint(comcvd, kPH, constdist);
                                                Final.Add(NewC);

                                                if (SP_dist > 0) constdist += SP_step;
                                                else constdist -= SP_step;

                                                SOLCURVE.Add(NewC);
                                            }
                                        }

                                        else
                                        {
                                            for (int ii = 0; ii <= fc; ii++)
                                            {
                                                SOLCURVE.Add(Final[ii]);
                                            }
                                        }

                                        LineString LSOLTAIL = new LineString(
                                                SOLCURVE.GetRange(1, SOLCURVE.Count - 1).ToArray());

                                        if (!LSOLTAIL.Crosses(PCB.Buffer(-RGiro * 2)))
                                        {
                                            SOLCURVE.Add(C2[0]);
                                        }
                                    }

                                }
                            }



                            // Reached when the second probe has met C1. A miss here falls through
                            // to the final return with an empty path.
                            return (SOLCURVE, error, solution2);

                        }


                    }



                       
                }
            }
            else
            {
                // No turn fits, so the path follows the field outline between the two passes and
                // is reported with error true.
                error = true;

                // C1 and C2 here may already have been cut by the widening step, if a later check
                // cancelled the turn. They are lengthened again by p1 and p2 as in the fit test,
                // so that they reach the boundary line.
                copyC1 = C1;
                copyC2 = C2;
                if (nearEnd == 1)
                {
                    List<Coordinate> Coords;
                    Coords = new List<Coordinate>();
                    if (C1.Count > 0)
                    {
                        Coords.AddRange(C1.ToList());
                    }
                    Coords.Add(p2);
                    C1 = Coords;

                    Coords = new List<Coordinate>();
                    Coords.Add(p1);
                    if (C2.Count > 0)
                    {
                        Coords.AddRange(C2.ToList());
                    }
                    C2 = Coords;
                }

                else
                {
                    List<Coordinate> Coords;
                    Coords = new List<Coordinate>();
                    if (C1.Count > 0)
                    {
                        Coords.AddRange(C1.ToList());
                    }
                    Coords.Add(p1);
                    C1 = Coords;

                    Coords = new List<Coordinate>();
                    Coords.Add(p2);
                    if (C2.Count > 0)
                    {
                        Coords.AddRange(C2.ToList());
                    }
                    C2 = Coords;
                }

                L1 = new LineString(C1.ToArray());
                L2 = new LineString(C2.ToArray());

                // P1 becomes the crossing of the lengthened C1 with the boundary that lies nearest
                // C1's real end. If there is no crossing, it stays at the origin.
                double MND1 = double.MaxValue;
                Coordinate P1 = new Coordinate(0, 0);
                
                if (L1.Intersects(LBO))
                {
                    var hits = L1.Intersection(LBO);

                    if (hits != null)
                    {
                        for (int h = 0; h < hits.NumGeometries; h++)
                        {
                            var geom = hits.GetGeometryN(h).Coordinates.ToList();
                            for (int i2 = 0; i2 < geom.Count; i2++)
                            {
                                if (copyC1.Last().Distance(geom[i2]) < MND1)
                                {
                                    P1 = geom[i2];
                                    MND1 = copyC1.Last().Distance(geom[i2]);
                                }
                            }
                        }
                    }
                }

                // The distance minimum is reset so that P2 gets its own search: the crossing of
                // the lengthened C2 with the boundary nearest C2's real start, also left at the
                // origin when none is found.
                MND1 = double.MaxValue;
                Coordinate P2 = new Coordinate(0, 0);

                if (L2.Intersects(LBO))
                {
                    var hits = L2.Intersection(LBO);

                    if (hits != null)
                    {
                        for (int h = 0; h < hits.NumGeometries; h++)
                        {
                            var geom = hits.GetGeometryN(h).Coordinates.ToList();
                            for (int i2 = 0; i2 < geom.Count; i2++)
                            {
                                if (copyC2[0].Distance(geom[i2]) < MND1)
                                {
                                    P2 = geom[i2];
                                    MND1 = copyC2[0].Distance(geom[i2]);
                                }
                            }
                        }
                    }
                }


                var a = LengthIndexOfPoint.IndexOf(LBO, P1);
                var b = LengthIndexOfPoint.IndexOf(LBO, P2);

                // These are positions along the closed boundary line, and the two stretches are
                // cut out between them.
                var lli = LocationIndexOfPoint.IndexOf(LBO, P1);
                var lli2 = LocationIndexOfPoint.IndexOf(LBO, P2);


                // LL runs along the boundary from P1's position to P2's, and LLR is extracted with
                // the two positions swapped.
                Geometry LL = ExtractLineByLocation.Extract(LBO, lli, lli2);
                Geometry LLR = ExtractLineByLocation.Extract(LBO, lli2, lli);

                // When both stretches exceed half the perimeter, the path is built from the ring
                // vertices that lie outside LL's coordinates, passing through the ring's first
                // vertex.
                if (LL.Length > LBO.Length / 2 && LLR.Length > LBO.Length / 2)
                {
                    List<Coordinate> coords = LL.Coordinates.ToList().Distinct().ToList();

                    List<Coordinate> startcontour = new List<Coordinate>();

                    // startcontour collects CB's vertices from the first one up to, but not
                    // including, the first vertex that also appears in LL.
                    for (int i = 0; i < CB.Count; i++)
                    {
                        Coordinate x = CB[i];
                        if (coords.Contains(x))
                        {
                            break;
                        }

                        startcontour.Add(x);
                    }

                    List<Coordinate> endcontour = new List<Coordinate>();

                    // endcontour collects vertices backward from CB's closing point, which repeats
                    // CB[0], until it meets one in LL. Once startcontour is reversed, the two
                    // lists join at the closing vertex.
                    for (int i = CB.Count  - 1; i >= 0; i--)
                    {
                        Coordinate x = CB[i];
                        if (coords.Contains(x))
                        {
                            break;
                        }

                        endcontour.Add(x);
                    }

                    startcontour.Reverse();
                    SOLCURVE.AddRange(startcontour);
                    SOLCURVE.AddRange(endcontour);

                    // LL's two end points are put at the path's ends: whichever end lies nearer
                    // the path's current first point goes first, and the other goes last.
                    if (LL.Coordinates[0].Distance(SOLCURVE[0]) < LL.Coordinates[0].Distance(SOLCURVE.Last()))
                    {
                        SOLCURVE.Reverse();
                        SOLCURVE.Add(LL.Coordinates[0]);
                        SOLCURVE.Reverse();
                        SOLCURVE.Add(LL.Coordinates.Last());
                    }

                    else
                    {
                        SOLCURVE.Reverse();
                        SOLCURVE.Add(LL.Coordinates.Last());
                        SOLCURVE.Reverse();
                        SOLCURVE.Add(LL.Coordinates[0]);
                    }

                    // Distinct keeps the first occurrence of each coordinate, which also drops the
                    // repeat of the closing vertex where the two contours meet.
                    SOLCURVE = SOLCURVE.Distinct().ToList();
                }
                

                else
                {
                    if (LL != null)
                    {

                        // The stretch that is not longer is used, and LL is chosen on a tie.
                        if (LL.Length <= LLR.Length)
                        {
                            SOLCURVE = LL.Coordinates.ToList();
                        }
                        else
                        {
                            SOLCURVE = LLR.Coordinates.ToList();
                        }
                    }

                    else
                    {
                        SOLCURVE = new List<Coordinate>();
                    }

                }


            }

            // Also reached when a turn was allowed but the inset field was empty or neither probe
            // met the other pass. SOLCURVE is then still empty.
            return (SOLCURVE, error, solution2);
        }


    }


}
