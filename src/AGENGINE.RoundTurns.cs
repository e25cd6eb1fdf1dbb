/*
 * Builds the turn path that joins the end of one pass line (LIN1) to the start of the next (LIN2)
 * inside a boundary polygon. It also provides helpers that split a polyline at a point, splice
 * headland lines around a curve and stretch a line out to a boundary. AGE_ROUND_GEOMETRY first
 * tries to fit a band around the connecting curve into the boundary after an inward-then-outward
 * buffer by the turn radius. If a piece survives, it trims that piece between the two lines and
 * may append a curve tail cut by AGE_REMOVE_SEGMENT. Otherwise it builds two tangent circular arcs
 * of that radius at 5° per point. The methods share no fields, though AGE_STRETCH_CUT appends to
 * the boundary list it receives when that list is open.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Simplify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class AGENGINE
    {
        #region Round

        //--> ROUND <-----------------------------------------------------------------------------------
        public static (List<List<Coordinate>> LPTSARC, List<List<Coordinate>> LLPTSGUIDLINER, Coordinate COUT, Coordinate CIN) AGE_ROUND_GEOMETRY(List<Coordinate> LPTS_ENC, double RAIO, List<Coordinate> LPTS_CON, List<Coordinate> LPTS_HEA, List<Coordinate> LPTS_LIN1, List<Coordinate> LPTS_LIN2)
        {
            // Collects the output paths; it is returned as the second tuple element, so the arcs
            // or trimmed curve reach the caller as LLPTSGUIDLINER.
            List<List<Coordinate>> llArcs = new List<List<Coordinate>>();

            // Set only by the small-mode fallback to the arc point near the curve that lies
            // farthest along it; while it stays (0,0), no curve tail is appended at the end.
            Coordinate PSPL = new Coordinate(0, 0);

            List<List<Coordinate>> llpts2 = new List<List<Coordinate>>();
            // LinearRing needs a closed ring, so an open LPTS_ENC throws here before any turn is
            // built.
            Polygon plENC = new Polygon(new LinearRing(LPTS_ENC.ToArray()));//lpts_enc is BND
            LineString lnLINE1 = new LineString(LPTS_LIN1.ToArray());
            LineString lnLINE2 = new LineString(LPTS_LIN2.ToArray());
            LineString lnHEAD = new LineString(LPTS_HEA.ToArray());
            LineString lnCURVE = new LineString(LPTS_CON.ToArray());

            List<Coordinate> lpts_fin = new List<Coordinate>();//Circumference with radio distance from lpts_con

            // Shrinking by RAIO and then growing the result by RAIO rounds every corner to at
            // least radius RAIO and drops any part of the field narrower than 2*RAIO, so what
            // remains is the area a turn of that radius can sweep.
            Geometry geoplInner = plENC.Buffer(-RAIO, 64);//Shrink boundary by radio
            if (geoplInner != null)
            {
                Geometry geoplOuter = geoplInner.Buffer(RAIO, 64);//Expand shrinked boundary by radio (Stretch shrinked boundary edges)
                if (geoplOuter != null)
                {
                    //Buffer line by 2 times radio, expand edges too, join by intersection of lines, remove points within boundary
                    Geometry geointer = lnCURVE.Buffer(2 * RAIO, 64, EndCapStyle.Square).Intersection(geoplOuter);
                    // Keeps only the part of a 2*RAIO band around the curve that lies in the
                    // opened field; with square caps the band also runs 2*RAIO past both curve
                    // ends.
                    if(geointer != null)
                    {
                        double minvaldist = double.MaxValue;

                        // When the band breaks into several pieces, the one closest to the first
                        // curve point is kept; its Coordinates give the outline of that piece, not
                        // a centre line.
                        for(int t1 = 0; t1 < geointer.NumGeometries; t1++)//Identify nearest line segment to original line
                        {
                            double val_dist = geointer.GetGeometryN(t1).Distance(new Point(LPTS_CON.First()));

                            if(val_dist < minvaldist)
                            {
                                minvaldist = val_dist;
                                lpts_fin = geointer.GetGeometryN(t1).Coordinates.ToList();
                            }
                        }

                        //Verify if has a line formed
                        if (lpts_fin.Count > 0)
                        {
                            // A non-empty lpts_fin sends the method into the small mode below,
                            // which trims this outline; an empty one selects the full round of two
                            // built arcs.
                            llArcs.Add(lpts_fin);
                        }

                    }
                }
            }

            // Turn exit point on LIN1 and entry point on LIN2, returned as COUT and CIN; (0,0)
            // means none was found.
            Coordinate lnprebOut = new Coordinate(0, 0);
            Coordinate lnprebIn = new Coordinate(0, 0);

            //Full round-> cur turn, no path match
            if (lpts_fin.Count == 0)
            {
                //Buffer with flat line endings, no scapular lines near path
                BufferParameters prs = new BufferParameters()
                {
                    IsSingleSided = false,
                    EndCapStyle = EndCapStyle.Flat,
                    JoinStyle = JoinStyle.Mitre,
                    MitreLimit = 0.1,
                    QuadrantSegments = 64
                };
                // Outline of a flat-ended RAIO buffer around LIN1, used as a line; points where it
                // crosses a headland outline lie RAIO from LIN1 and are candidate centres for the
                // first arc.
                LineString lnHEADBUFF = new LineString(lnLINE1.Buffer(RAIO, prs).Coordinates);
                LineString lnTAILBUFF = new LineString(lnLINE2.Buffer(RAIO, prs).Coordinates);

                List<Coordinate> lpts_heainner = new List<Coordinate>();
                List<Coordinate> lpts_heaouter = new List<Coordinate>();

                try
                {
                    // An open or too short headland list makes LinearRing throw, and lpts_heainner
                    // stays empty. Pass 0 then finds no centre and pass 1 tries the outer outline.
                    Polygon plHEA = new Polygon(new LinearRing(LPTS_HEA.ToArray()));
                    // Inner headland outline: points RAIO inside the headland polygon, so a circle
                    // of radius RAIO around any of them stays within the headland.
                    lpts_heainner = plHEA.Buffer(-RAIO).Coordinates.ToList();
                }
                catch
                {

                }

                // Fallback outline for pass 1: a square-capped RAIO buffer around the curve after
                // AE_ESTENDE_CURVA2 has extended it with RAIO at both ends.
                lpts_heaouter = new LineString(AE_ESTENDE_CURVA2(LPTS_CON, RAIO, true, true).ToArray()).Buffer(RAIO, EndCapStyle.Square).Coordinates.ToList(); 

                //;Define next line closed points from boundary (LNHEA inner edge, not covered by buffer: falling from LNCURVE internal edge to boundary), first = closest to path end

                Geometry geoPOSA = new LineString(lpts_heainner.ToArray()).Intersection(lnHEADBUFF);

                // Pass 0 looks for the first centre on the inner headland outline, pass 1 on the
                // outline around the extended curve. Setting k1 = 2 ends the loop after a finished
                // pass. An exception, no centre or a missed cut on pass 0 moves on to pass 1.
                for (int k1 = 0; k1 < 2; k1++)//Process twice, second time with differente line break point
                {
                    if (geoPOSA != null)
                    {
                        try
                        {
                            double MINVAL = double.MaxValue;
                            Coordinate MINVALPT = null;

                            // Takes the crossing point closest to the first point of LIN2 as
                            // MINVALPT, the centre of the first arc; a point whose distance throws
                            // is skipped.
                            foreach (Coordinate coord in geoPOSA.Coordinates)//Find nearest point from path end
                            {
                                try
                                {
                                    double pt_dist = coord.Distance(lnLINE2.Coordinates.First());
                                    if (pt_dist < MINVAL)
                                    {
                                        MINVAL = pt_dist;
                                        MINVALPT = coord;
                                    }
                                }
                                catch
                                {

                                }
                            }

                            if (MINVALPT != null)
                            {
                                //Get POSA closest point distance to lnHEAD 
                                Point MINVALPOINT = new Point(MINVALPT);
                                GeometryFactory mygfact = new GeometryFactory();
                                // Foot of the perpendicular from the first centre onto LIN1: the
                                // point where the first arc leaves LIN1.
                                lnprebOut = new DistanceOp(MINVALPOINT, lnLINE1).NearestPoints()[1];

                                Coordinate lnprebIn1 = new DistanceOp(new Point(lnprebOut), lnLINE2).NearestPoints()[1];

                                double partialval = lnprebOut.Distance(lnprebIn1);

                                // The two arcs touch, so their centres are 2*RAIO apart; with
                                // partialval across the lines, this leaves complementval along
                                // them. Example: RAIO 5 and partialval 6 give sqrt(100-36) = 8. If
                                // partialval exceeds 2*RAIO, the root is NaN.
                                double complementval = Math.Sqrt(Math.Pow(RAIO * 2, 2) - Math.Pow(partialval, 2));

                                // Direction from the last point of LIN1 back to the one before it,
                                // that is, back along LIN1.
                                double linetransAng = angpts(LPTS_LIN1.Last(), LPTS_LIN1[LPTS_LIN1.Count - 2]);

                                // Second arc centre: MINVALPT moved complementval back along LIN1,
                                // then partialval in the direction from lnprebOut to MINVALPT.
                                Coordinate pre_pt_aux = PolarPoints(PolarPoints(MINVALPT, linetransAng, complementval), angpts(lnprebOut, MINVALPT), partialval);

                                // Segment between the two centres; the contact point of the arcs
                                // lies on it, RAIO from each centre, so the first arc is cut where
                                // it meets this segment.
                                LineString lnprelnb = new LineString(new List<Coordinate> { MINVALPT, pre_pt_aux }.ToArray());//Calc output from Next Round

                                // Start angle of the first arc: from its centre to the exit point
                                // on LIN1.
                                double ANGOUTPOSAPT = angpts(MINVALPT, lnprebOut);

                                //Test pt in + and in -, verify which is nearest to line end
                                Coordinate TESTPT1 = PolarPoints(MINVALPT, ANGOUTPOSAPT + (2 * Math.PI / 72 / 2), RAIO);
                                // π/72 is 2.5°, half a step; the rotation sign picks the side
                                // whose trial point is nearer the last point of LIN1.
                                Coordinate TESTPT2 = PolarPoints(MINVALPT, ANGOUTPOSAPT - (2 * Math.PI / 72 / 2), RAIO);
                                double sign = 1;
                                if (LPTS_LIN1.Last().Distance(TESTPT1) > LPTS_LIN1.Last().Distance(TESTPT2))
                                {
                                    sign = -1;
                                }

                                List<Coordinate> lpts_fin2 = new List<Coordinate> { lnprebOut };
                                LineString lsGuide = null;

                                // Adds points every π/36 (5°) around MINVALPT at radius RAIO, up
                                // to 71 steps (355°). On the first crossing of the centre segment,
                                // the overshooting point is replaced by the crossing point and the
                                // arc ends; without a crossing, the arc stays a 355° ring.
                                for (double k = 1; k < 72; k++)//72->360 in 5graus
                                {
                                    lpts_fin2.Add(PolarPoints(MINVALPT, ANGOUTPOSAPT + (k * Math.PI / 36 * sign), RAIO));

                                    if (lpts_fin2.Count > 1)
                                    {
                                        lsGuide = new LineString(lpts_fin2.ToArray());
                                        if (lsGuide.Intersects(lnprelnb))
                                        {
                                            lpts_fin2.RemoveAt(lpts_fin2.Count - 1);

                                            Geometry inter2 = lsGuide.Intersection(lnprelnb);
                                            if (inter2 == null)
                                            {
                                                break;
                                            }
                                            lpts_fin2.Add(inter2.Coordinate);
                                            break;
                                        }
                                    }
                                }

                                //Calc next round

                                //Prepare next guideline/next round
                                List<Coordinate> ls_aux2 = new List<Coordinate> { lpts_fin2.Last() };

                                LineString llGuide2 = null;

                                // The second arc turns the opposite way from the first, as two
                                // circles touching from outside do at their contact point.
                                sign = sign * -1;//Reverse Rotation Input Round to Rotation Output

                                // Start angle of the second arc: from its centre pre_pt_aux to the
                                // contact point that ends the first arc.
                                ANGOUTPOSAPT = angpts(pre_pt_aux, lpts_fin2.Last());

                                bool linechange = false;
                                double linechangedist = 0;
                                double linechangedist1 = 0;

                                lnprebIn = null;

                                // Ray of length 2*RAIO from the second centre, parallel to the
                                // direction from the first centre to its exit point. The second
                                // arc stops where it meets this ray, and the ray's crossing with
                                // LIN2 becomes the entry point.
                                LineString lnaux = new LineString(new List<Coordinate> { pre_pt_aux, PolarPoints(pre_pt_aux, angpts(MINVALPT, lnprebOut), 2 * RAIO) }.ToArray());//that line for new cut line
                                // An empty cut means the ray misses LIN2: pass 0 retries with the
                                // outer outline, and pass 1 gives up and returns the plain curve.
                                Geometry geoCut = lnaux.Intersection(lnLINE2);
                                if (geoCut != null)
                                {
                                    if (geoCut.Coordinates.Count() > 0)
                                    {
                                        // linechangedist is the second arc's radius, about RAIO;
                                        // linechangedist1 is how much farther the cut on LIN2 lies
                                        // than that radius, and it is spread over the arc as a
                                        // spiral below.
                                        linechangedist = pre_pt_aux.Distance(lpts_fin2.Last());
                                        linechangedist1 = pre_pt_aux.Distance(geoCut.Coordinate) - linechangedist;

                                        linechange = true;
                                        lnprebIn = geoCut.Coordinate;
                                    }
                                    else
                                    {
                                        if (k1 == 0)
                                        {
                                            geoPOSA = new LineString(lpts_heaouter.ToArray()).Intersection(lnHEADBUFF);
                                            continue;
                                        }
                                        else
                                        {
                                            // Pass 1 fallback: the unmodified curve is returned as
                                            // the only path, with (0,0) turn points.
                                            llArcs.Add(LPTS_CON);
                                            lnprebOut = new Coordinate(0, 0);
                                            lnprebIn = new Coordinate(0, 0);
                                            return (llpts2, llArcs, lnprebOut, lnprebIn);
                                        }
                                    }
                                }
                                else
                                {
                                    Point lnprebA = new Point(pre_pt_aux);
                                    GeometryFactory mygfa = new GeometryFactory();
                                    // Without a cut geometry, the entry point is the point on LIN2
                                    // nearest the second centre.
                                    lnprebIn = new DistanceOp(lnprebA, lnLINE2).NearestPoints()[1];
                                }

                                double iterUNT = 0;
                                // Same 5° stepping as the first arc, around pre_pt_aux with the
                                // reversed sign; iterUNT records the step at which the arc met the
                                // ray, or stays 0 if it never did.
                                for (int l1 = 1; l1 < 72; l1++)//72->360 in 5graus
                                {
                                    ls_aux2.Add(PolarPoints(pre_pt_aux, ANGOUTPOSAPT + l1 * Math.PI / 36 * sign, RAIO));

                                    if (ls_aux2.Count > 1)
                                    {
                                        llGuide2 = new LineString(ls_aux2.ToArray());
                                        if (llGuide2.Intersects(lnaux))
                                        {
                                            ls_aux2.RemoveAt(ls_aux2.Count - 1);

                                            Geometry inter3 = lnaux.Intersection(llGuide2);
                                            // When LIN2 was cut, the exact end comes from the
                                            // spiral below, so the ray crossing is only kept for
                                            // the plain arc.
                                            if (inter3 != null && linechange == false)
                                            {
                                                ls_aux2.Add(inter3.Coordinate);
                                            }

                                            iterUNT = l1;

                                            break;
                                        }
                                    }
                                }


                                if (linechange == true)
                                {
                                    //Make Intermediate Round Beetween Next Rounds
                                    ls_aux2 = new List<Coordinate> { lpts_fin2.Last() };

                                    // Rebuilds the second arc as a spiral whose radius grows by an
                                    // equal amount at each 5° step, so it ends on LIN2. Example:
                                    // linechangedist 5, linechangedist1 3 and iterUNT 10 give
                                    // steps of 0.3 and radii 5.0 to 7.7; the last point is then
                                    // swapped for the cut point at 8.
                                    double lineUNTdist = linechangedist1 / iterUNT;
                                    for (int l3 = 0; l3 < iterUNT; l3++)
                                    {
                                        ls_aux2.Add(PolarPoints(pre_pt_aux, ANGOUTPOSAPT + l3 * Math.PI / 36 * sign, linechangedist + lineUNTdist * l3));
                                    }

                                    // If iterUNT is 0, the loop adds nothing and this removes the
                                    // start point, leaving only the cut point.
                                    ls_aux2.RemoveAt(ls_aux2.Count - 1);
                                    ls_aux2.Add(lnprebIn);
                                }

                                // Whichever branch ran, the last point of the second arc is the
                                // entry point returned as CIN.
                                lnprebIn = ls_aux2.Last();//Input point to Next Calc Round 

                                // The pieces are appended in path order: the first arc from LIN1,
                                // then the second arc.
                                llArcs.Add(lpts_fin2);
                                llArcs.Add(ls_aux2);
                            }
                            else if (k1 == 0)
                            {
                                geoPOSA = new LineString(lpts_heaouter.ToArray()).Intersection(lnHEADBUFF);
                                continue;
                            }
                            else
                            {
                                // No centre on pass 1 either: both turn points come back as (0,0).
                                lnprebOut = new Coordinate(0, 0);
                                lnprebIn = new Coordinate(0, 0);
                            }

                            // A finished pass sets k1 past the loop limit, so pass 1 does not run.
                            k1 = 2;

                        }
                        catch
                        {
                            // A pass that fails part way leaves no turn points behind.
                            lnprebOut = new Coordinate(0, 0);
                            lnprebIn = new Coordinate(0, 0);
                            // On pass 0, this lets pass 1 search the outer outline; after pass 1,
                            // the loop ends with (0,0) points.
                            geoPOSA = new LineString(lpts_heaouter.ToArray()).Intersection(lnHEADBUFF);
                        }
                    }
                }
            }
            //END FULL MODE
            //SMALL MODE
            else
            {//Geometries lpts_fin insert to list
                // countin and countout index the arc points matched to LIN1 and LIN2; the arc is
                // cut down to the points between them.
                int countin = 0;
                int countout = 0;

                for (int k = 0; k < llArcs.Count; k++)
                {
                    // Reverses the outline in place, so both indices refer to the reversed order.
                    llArcs[k].Reverse();

                    //Adjust from headland arcs: first arc coordinate pre-headland, last arc coordinate pos-path

                    countin = 0;

                    double max_dist_enc = double.MinValue;

                    bool do_enc = false;
                    // Widens the tolerance from 0.005 to 0.1 in 0.005 steps and stops at the first
                    // width at which any arc point lies that close to LIN1. Among those points,
                    // the one with the largest AGE_DISTATPOINT value on LPTS_LIN1 gives countin.
                    for (double j = 0.005; j <= 0.1; j += 0.005)
                    {
                        for (int l = 0; l < llArcs[k].Count; l++)
                        {
                            if (new Point(llArcs[k][l]).Distance(lnLINE1) < j)
                            {
                                double dist_enc = AGE_DISTATPOINT(LPTS_LIN1, llArcs[k][l]);
                                if (dist_enc > max_dist_enc)
                                {
                                    countin = l;
                                    max_dist_enc = dist_enc;
                                    do_enc = true;
                                }
                            }
                        }

                        if (do_enc)
                        {
                            break;
                        }
                    }
                    if (do_enc)
                    {
                        lnprebOut = llArcs[k][countin];
                        Point ptlnprebOut = new Point(lnprebOut);//Lennprebout is pontPOSA
                        GeometryFactory ptf = new GeometryFactory();
                        // Snaps the chosen arc point onto LIN1; NearestPoints()[0] belongs to the
                        // first geometry, lnLINE1.
                        lnprebOut = new DistanceOp(lnLINE1, ptlnprebOut).NearestPoints()[0];//Acerta line start
                    }

                    //Last Line point find on line2
                    countout = 0;
                    double min_dist = double.MaxValue;

                    bool do_end = false;
                    // Same widening search against LIN2, but this one keeps the point with the
                    // smallest AGE_DISTATPOINT value on LPTS_LIN2.
                    for (double j = 0.005; j <= 0.1; j += 0.005)
                    {
                        for (int l = 0; l < llArcs[k].Count; l++)
                        {
                            if (new Point(llArcs[k][l]).Distance(lnLINE2) < j)
                            {
                                double dist_end = AGE_DISTATPOINT(LPTS_LIN2, llArcs[k][l]);
                                if (dist_end < min_dist)
                                {
                                    countout = l;
                                    min_dist = dist_end;
                                    do_end = true;
                                }
                            }
                        }

                        if (do_end)
                        {
                            break;
                        }
                    }

                    // If no arc point comes within 0.1 of LIN2, the arc ends instead at the point
                    // within 0.01 of the curve with the largest AGE_DISTATPOINT value on LPTS_CON.
                    // PSPL records that point so the curve beyond it can be appended, and lnprebIn
                    // keeps its (0,0) start value.
                    if (do_end == false)
                    {
                        max_dist_enc = double.MinValue;

                        for (int l = 0; l < llArcs[k].Count; l++)
                        {
                            if (new Point(llArcs[k][l]).Distance(lnCURVE) < 0.01)
                            {
                                double dist_enc = AGE_DISTATPOINT(LPTS_CON, llArcs[k][l]);
                                if (dist_enc > max_dist_enc)
                                {
                                    countout = l;
                                    max_dist_enc = dist_enc;
                                    PSPL = llArcs[k][l];
                                }
                            }
                        }
                    }

                    if (do_end)
                    {
                        lnprebIn = llArcs[k][countout];
                        Point ptlnprebIn = new Point(lnprebIn);
                        GeometryFactory ptf = new GeometryFactory();
                        lnprebIn = new DistanceOp(lnLINE2, ptlnprebIn).NearestPoints()[0];
                    }

                    List<Coordinate> ls_arc_changed = new List<Coordinate>();

                    // GetRange keeps both end indices in either order. Example: countin 7 and
                    // countout 3 keep indices 3 to 7, five points.
                    if (countin > countout)
                    {
                        //Extend points to border
                        llArcs[k] = llArcs[k].GetRange(countout, (countin - countout) + 1);//Junta do fim em 2 pra 1
                    }
                    else
                    {
                        llArcs[k] = llArcs[k].GetRange(countin, (countout - countin) + 1);//Junta do começo em 1 pra 2
                    }
                }

                try//Adiciona caminho completo com projeção de fim no fim para compor o caminho no talhão
                {
                    // Both X and Y must be non-zero; then the part of the curve from PSPL onward
                    // is appended after the trimmed arc. A failure here only skips that tail.
                    if (PSPL.X != 0 && PSPL.Y != 0)
                    {
                        llArcs.Add(AGE_REMOVE_SEGMENT(LPTS_CON, PSPL, 1));
                    }
                }
                catch
                {

                }
            }

            return (llpts2, llArcs, lnprebOut, lnprebIn);
        }

        /// <summary>
        /// Splits a polyline at PT and returns the head up to PT when REF is 0, or the tail from PT
        /// for any other REF. Each segment is crossed with a 0.1-long line through PT at right
        /// angles to it (0.05 each side, built with PolarPoint), and the first segment
        /// AGE_LINES_INTERSECTION reports as crossed holds PT.
        /// </summary>
        public static List<Coordinate> AGE_REMOVE_SEGMENT(List<Coordinate> COORDS, Coordinate PT, int REF)
        {
            //Start
            List<Coordinate> output = new List<Coordinate>();
            // Fewer than two points give an empty list.
            if (COORDS.Count > 1)
            {
                if (REF == 0)
                {

                    // Head mode copies each segment start up to the crossed segment, then ends
                    // with PT; if no segment is crossed, every point except the last is returned.
                    for (int k1 = 1; k1 < COORDS.Count; k1++)
                    {
                        double dt = COORDS[k1 - 1].Distance(COORDS[k1]);
                        double ang = angpts(COORDS[k1 - 1], COORDS[k1]);

                        //intersect with normal lines
                        Coordinate ptI = PolarPoint(PT, ang + (Math.PI / 2), 0.05);
                        Coordinate ptF = PolarPoint(PT, ang - (Math.PI / 2), 0.05);

                        (bool, Coordinate) inter = AGE_LINES_INTERSECTION(COORDS[k1 - 1], COORDS[k1], ptI, ptF);

                        //Vale para qualquer angulo exceto 90
                        if (inter.Item1)//Intersect current test segment
                        {
                            output.Add(COORDS[k1 - 1]);
                            output.Add(PT);
                            break;
                        }
                        else
                        {
                            output.Add(COORDS[k1 - 1]);
                        }
                    }
                }
                else
                {
                    // Tail mode copies nothing before the crossed segment, then adds PT and every
                    // later point; without a crossing, the result is empty.
                    bool add_point = false;

                    for (int k1 = 1; k1 < COORDS.Count; k1++)
                    {
                        if (add_point == false)
                        {
                            double ang = angpts(COORDS[k1 - 1], COORDS[k1]);

                            //intersect with normal lines
                            Coordinate ptI = PolarPoint(PT, ang + (Math.PI / 2), 0.05);
                            Coordinate ptF = PolarPoint(PT, ang - (Math.PI / 2), 0.05);

                            (bool, Coordinate) inter = AGE_LINES_INTERSECTION(COORDS[k1 - 1], COORDS[k1], ptI, ptF);

                            //Vale para qualquer angulo exceto 90
                            if (inter.Item1)//Intersect current test segment
                            {
                                add_point = true;
                                output.Add(PT);
                                output.Add(COORDS[k1]);
                            }
                        }
                        else
                        {
                            output.Add(COORDS[k1]);
                        }
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Cuts each headland line away within 0.25 of the curve, joins the remaining pieces,
        /// bridges neighbouring pieces with two-point segments and joins everything again with
        /// AGK_JOIN_LINES_2D. Returns an empty list when nothing is left.
        /// </summary>
        public static List<List<Coordinate>> AGE_HEADLAND_TRANSITION(List<List<Coordinate>> LLCOORDSH, List<Coordinate> LCURVE)
        {
            List<List<Coordinate>> llpts3_final = new List<List<Coordinate>>();
            List<List<Coordinate>> llpts3_inter = new List<List<Coordinate>>();

            //Set curve buffer
            LineString linecurve = new LineString(LCURVE.ToArray());
            Geometry geocurve = linecurve.Buffer(0.25);

            if (geocurve != null)
            {
                //Remove headland coordinates inside curve buffer
                for (int k = 0; k < LLCOORDSH.Count; k++)
                {
                    List<List<Coordinate>> llpts3 = new List<List<Coordinate>>();

                    // Difference can split one headland line into several pieces; each piece
                    // becomes its own coordinate list.
                    Geometry geolnhead = new LineString(LLCOORDSH[k].ToArray()).Difference(geocurve);
                    if (geolnhead != null)
                    {
                        for (int l = 0; l < geolnhead.NumGeometries; l++)
                        {
                            llpts3.Add(geolnhead.GetGeometryN(l).Coordinates.ToList());
                        }
                    }
                    if (llpts3.Count > 0)
                    {
                        llpts3_inter.AddRange(AGK_JOIN_LINES_2D(llpts3));
                    }
                }

                //Join headland lines with round line
                List<List<Coordinate>> lpts_join = new List<List<Coordinate>>();

                for (int k = 1; k < llpts3_inter.Count; k++)//0 is original line
                {
                    // Each bridge runs from the end of the previous piece nearer the curve start
                    // to the end of the current piece farther from it.
                    Coordinate cout = llpts3_inter[k - 1].First();
                    if (LCURVE.First().Distance(llpts3_inter[k - 1].First()) > LCURVE.First().Distance(llpts3_inter[k - 1].Last()))
                    {
                        cout = llpts3_inter[k - 1].Last();
                    }

                    Coordinate cin = llpts3_inter[k].First();
                    if (LCURVE.First().Distance(llpts3_inter[k].First()) < LCURVE.First().Distance(llpts3_inter[k].Last()))
                    {
                        cin = llpts3_inter[k].Last();
                    }

                    lpts_join.Add(new List<Coordinate> { cout, cin });
                }

                if (lpts_join.Count > 0)
                {
                    llpts3_inter.AddRange(lpts_join);
                }

                if(llpts3_inter.Count > 0)
                {
                    // The join step receives pieces and bridges together, so bridges can link
                    // pieces into longer lines.
                    llpts3_final = AGK_JOIN_LINES_2D(llpts3_inter);

                    // Reverses the first line in place when its last point is nearer the curve
                    // start than its first point.
                    if (llpts3_final[0].First().Distance(LCURVE.First()) > llpts3_final[0].Last().Distance(LCURVE.First()))
                    {
                        llpts3_final[0].Reverse();
                    }
                }
            }

            return llpts3_final;
        }

        //Corta a extremidade da primeira linha (Linhas Formato Pista)
        public static List<Coordinate> AGE_STRETCH_CUT(List<Coordinate> COORDS_LIN, List<Coordinate> COORDS_BND)
        {
            // Without a cut, the caller's own list is returned, not a copy.
            List<Coordinate> ptsout = COORDS_LIN;

            LineString lnLIN = new LineString(COORDS_LIN.ToArray());

            //Makes it closed
            if (COORDS_BND.First().Distance(COORDS_BND.Last()) > 0.001)
            {
                // This appends to the caller's boundary list, which stays closed after the call.
                COORDS_BND.Add(COORDS_BND.First());
            }
            Polygon plGEO = new Polygon(new LinearRing(COORDS_BND.ToArray()));
            LineString lnBND = new LineString(COORDS_BND.ToArray());

            //Se a melga tiver outro es/di longe do contorno expande a reta para dimunuir o corte
            GeometryFactory mygfa = new GeometryFactory();
            double dist_first = new DistanceOp(new Point(COORDS_LIN.First()), lnBND).Distance();
            double dist_last = new DistanceOp(new Point(COORDS_LIN.Last()), lnBND).Distance();

            // Only when an end lies more than 0.00001 off the boundary outline is the line
            // extended by 1000 at both ends and clipped to the boundary polygon.
            if (dist_first > 0.00001 || dist_last > 0.00001)
            {
                LineString lnLIN2 = new LineString(AE_ESTENDE_CURVA2(COORDS_LIN, 1000, true, true).ToArray());

                if (plGEO.Intersects(lnLIN2))
                {
                    double val_dist = double.MaxValue;
                    Geometry geolinter = plGEO.Intersection(lnLIN2);

                    if (geolinter != null)
                    {
                        // Of the clipped pieces, the one nearest the original line replaces it.
                        for (int k = 0; k < geolinter.NumGeometries; k++)
                        {
                            if (geolinter.GetGeometryN(k).Distance(lnLIN) < val_dist)
                            {
                                val_dist = geolinter.GetGeometryN(k).Distance(lnLIN);
                                ptsout = geolinter.GetGeometryN(k).Coordinates.ToList();
                            }
                        }
                    }
                }
            }

            return ptsout;
        }


        #endregion
    }
}
