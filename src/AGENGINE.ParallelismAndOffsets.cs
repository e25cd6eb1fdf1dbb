/*
 * Works on NetTopologySuite coordinate lists. It finds where polylines run alongside each other
 * within distance bands and builds a midline between two near-parallel polylines. It also rotates
 * or restarts the vertex order of rings, shrinks closed rings inward with a negative buffer, and
 * clips a line to boundary polygons. All methods are static and none calls another method here.
 * Several of them change the lists passed in, inserting vertices or appending a closing vertex,
 * before building geometries from those lists.
 */
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using System.Linq;
using System;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Algorithm;


namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// For each line, the neighbours are the other lines whose buffer of 1.5 × DMAX touches it.
        /// L1 collects the pieces of the line lying between DMAX and 1.5 × DMAX from those
        /// neighbours, and L2 collects the pieces within DMIN. D1 and D2 are returned as zero.
        /// </summary>
        public static (List<List<Coordinate>> L1, List<List<Coordinate>> L2, double D1, double D2) AGE_PARALLELISM(List<List<Coordinate>> LCOORDS, double DMIN, double DMAX)
        {
            BufferParameters bp = new BufferParameters();
            bp.IsSingleSided = false;
            bp.EndCapStyle = EndCapStyle.Flat;
            bp.JoinStyle = JoinStyle.Round;

            List<List<Coordinate>> L1 = new List<List<Coordinate>>();
            List<List<Coordinate>> L2 = new List<List<Coordinate>>();

            double DDIS1 = 0;
            double DDIS2 = 0;

            List<LineString> LINES = new List<LineString>();
            List<Geometry> LBUFFERS = new List<Geometry>();
            foreach (List<Coordinate> COORDS1 in LCOORDS)
            {
                LineString ls = new LineString(COORDS1.ToArray());
                LINES.Add(ls);
                // With DMAX = 4 the search radius is 4 + 2 = 6.
                LBUFFERS.Add(ls.Buffer(DMAX + (DMAX * 0.5)));
            }
            for (int i = 0; i < LINES.Count; i++)
            {
                List<LineString> NEIGHBOURS = new List<LineString>();
                for (int j = 0; j < LINES.Count; j++)
                {
                    // The i != j test keeps a line from counting as its own neighbour. All
                    // neighbours of one line are merged into a single MultiLineString below.
                    if (i != j && LBUFFERS[j].Intersects(LINES[i]))
                    {
                        NEIGHBOURS.Add(LINES[j]);
                    }
                }
                if (NEIGHBOURS.Count > 0)
                {
                    MultiLineString mls = new MultiLineString(NEIGHBOURS.ToArray());
                    Geometry buf1 = mls.Buffer(DMAX + (DMAX * 0.5));
                    Geometry buf2 = mls.Buffer(DMAX);
                    Geometry buf3 = mls.Buffer(DMIN);

                    // Subtracting the DMAX buffer from the 1.5 × DMAX buffer leaves a band. With
                    // DMAX = 2 this band holds the points 2 to 3 units from the neighbours.
                    buf1 = buf1.Difference(buf2);
                    Geometry ls1 = LINES[i].Intersection(buf1);
                    if (ls1 != null)
                    {
                        for (int j = 0; j < ls1.NumGeometries; j++)
                        {
                            // A multi-part intersection becomes one coordinate list per part.
                            L1.Add(ls1.GetGeometryN(j).Coordinates.ToList());
                        }
                    }

                    // L2 uses the DMIN buffer on its own, so its pieces are independent of the L1
                    // band.
                    buf1 = mls.Buffer(DMIN);
                    ls1 = LINES[i].Intersection(buf1);
                    if (ls1 != null)
                    {
                        for (int j = 0; j < ls1.NumGeometries; j++)
                        {
                            L2.Add(ls1.GetGeometryN(j).Coordinates.ToList());
                        }
                    }
                }
            }
            return (L1, L2, DDIS1, DDIS2);
        }


        /// <summary>
        /// Builds a midline between two polylines from midpoints of vertex-to-nearest-point pairs.
        /// First, each vertex of COORDS2 contributes in order. Then each vertex of COORDS1 is
        /// spliced into that chain where it belongs. Both input lists must have at least two
        /// coordinates, and both are modified.
        /// </summary>
        public static List<Coordinate> AGE_PARALLELISM(List<Coordinate> COORDS1, List<Coordinate> COORDS2, double DPROX, double DDIST, double MAXDIS)
        {
            List<Coordinate> LCS = new List<Coordinate>();
            // When the first segment is longer than 0.25, a vertex is inserted 0.25 along it, so
            // the near-end parts of the lines also yield samples.
            if (COORDS1[0].Distance(COORDS1[1]) > 0.25) { COORDS1.Insert(1, PolarPoint(COORDS1[0], angpts(COORDS1[0], COORDS1[1]), 0.25)); }
            if (COORDS2[0].Distance(COORDS2[1]) > 0.25) { COORDS2.Insert(1, PolarPoint(COORDS2[0], angpts(COORDS2[0], COORDS2[1]), 0.25)); }
            // The same densification at the far end: the new vertex goes just before the last one,
            // 0.25 back along the final segment.
            if (COORDS1.Last().Distance(COORDS1[COORDS1.Count - 2]) > 0.25) { COORDS1.Insert(COORDS1.Count - 1, PolarPoint(COORDS1.Last(), angpts(COORDS1.Last(), COORDS1[COORDS1.Count - 2]), 0.25)); }
            if (COORDS2.Last().Distance(COORDS2[COORDS2.Count - 2]) > 0.25) { COORDS2.Insert(COORDS2.Count - 1, PolarPoint(COORDS2.Last(), angpts(COORDS2.Last(), COORDS2[COORDS2.Count - 2]), 0.25)); }

            try
            {
                LineString LIN1 = new LineString(COORDS1.ToArray());
                //nearest coordinates L2 -> L1
                for (int i = 0; i < COORDS2.Count; i++)
                {
                    Point p1 = new Point(COORDS2[i]);

                    DistanceOp distOp = new DistanceOp(LIN1, p1);
                    Coordinate[] ptPair = distOp.NearestPoints();
                    // Keeps the midpoint between a vertex and its nearest point on the other line
                    // when that distance is below 2 and no end vertex is involved (within 0.001).
                    if ((distOp.Distance() < 2) && !ptPair[0].Equals2D(COORDS1[0], 0.001) && !ptPair[0].Equals2D(COORDS1.Last(), 0.001) && !ptPair[1].Equals2D(COORDS1[0], 0.001) && !ptPair[1].Equals2D(COORDS1.Last(), 0.001))
                    {
                        Coordinate c = new Coordinate((ptPair[0].X + ptPair[1].X) / 2, (ptPair[0].Y + ptPair[1].Y) / 2);
                        LCS.Add(c);
                    }
                }

                //nearest coordinates L1 -> L2
                LineString LIN2 = new LineString(COORDS2.ToArray());
                for (int i = 0; i < COORDS1.Count; i++)
                {
                    Point p1 = new Point(COORDS1[i]);

                    DistanceOp distOp = new DistanceOp(LIN2, p1);
                    Coordinate[] ptPair = distOp.NearestPoints();
                    // c2 is the midpoint between a COORDS1 vertex and its nearest point on
                    // COORDS2. Its distance limit is MAXDIS × 1.33333 rather than the fixed 2 used
                    // above.
                    Coordinate c2 = new Coordinate((ptPair[0].X + ptPair[1].X) / 2, (ptPair[0].Y + ptPair[1].Y) / 2);
                    if (distOp.Distance() < MAXDIS * 1.33333 && !ptPair[0].Equals2D(COORDS2[0], 0.001) && !ptPair[0].Equals2D(COORDS2.Last(), 0.001) && !ptPair[1].Equals2D(COORDS2[0], 0.001) && !ptPair[1].Equals2D(COORDS2.Last(), 0.001))
                    {
                        // The rebuilt chain starts from the current first midpoint. If the first
                        // pass produced none, LCS[0] throws and the catch returns the empty list.
                        List<Coordinate> LCS2 = new List<Coordinate>() { LCS[0] };
                        bool cut = false;
                        bool inserted = false;
                        Coordinate ci = new Coordinate(0, 0);
                        // c2 is inserted before LCS[j] for every chain segment that the connector
                        // between the two nearest points crosses. It is skipped when it lies
                        // within 0.25 of either end of that segment.
                        for (int j = 1; j < LCS.Count; j++)
                        {
                            (cut, ci) = AGE_LINES_INTERSECTION(LCS[j - 1], LCS[j], ptPair[0], ptPair[1]);
                            if (cut)
                            {
                                if (c2.Distance(LCS[j - 1]) > 0.25 && c2.Distance(LCS[j]) > 0.25) { LCS2.Add(c2); }
                                LCS2.Add(LCS[j]);
                                inserted = true;
                            }
                            else { LCS2.Add(LCS[j]); }
                        }
                        LCS = LCS2;
                        // When no crossing was found, c2 extends whichever end of the chain is
                        // nearer. For example, with distances 1 to the first point and 5 to the
                        // last, it is prepended, unless it lies within 0.25 of that end.
                        if (!inserted)
                        {
                            if (LCS[0].Distance(c2) < LCS.Last().Distance(c2))
                            {
                                if (c2.Distance(LCS[0]) > 0.25) { LCS.Insert(0, c2); }
                            }
                            else { if (c2.Distance(LCS.Last()) > 0.25) { LCS.Add(c2); } }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }


            return LCS;
        }

        /// <summary>
        /// Rotates the list so it starts at the end vertex of the longest segment. For A, B, C, D
        /// with B–C longest, the result is C, D, A, B. On ties, the strict &gt; keeps the first
        /// longest segment. Distinct then removes exact repeats, including a ring's closing vertex.
        /// </summary>
        public static List<Coordinate> AGE_REORDENA_COORDS(List<Coordinate> COORDS)
        {
            List<Coordinate> LCOORDS = new List<Coordinate>();
            double DDIST = 0;
            int IND_MAX = 0;
            for (int i = 1; i < COORDS.Count; i++)
            {
                double DD = COORDS[i - 1].Distance(COORDS[i]);
                if (DD > DDIST) { DDIST = DD; IND_MAX = i; }
            }
            for (int i = IND_MAX; i < COORDS.Count; i++) { LCOORDS.Add(COORDS[i]); }
            for (int i = 0; i < IND_MAX; i++) { LCOORDS.Add(COORDS[i]); }
            return LCOORDS.Distinct().ToList();
        }

        /// <summary>
        /// Restarts a ring at PTO. A 0.02-long probe segment through PTO locates the first ring
        /// segment passing through it. The result is PTO, the vertices from that segment's end
        /// onward, the vertices before it, and then PTO again. For A, B, C, D, A with PTO on B–C
        /// the output is PTO, C, D, A, A, B, PTO. If no segment meets the probe, the last vertex is
        /// dropped.
        /// </summary>
        public static List<Coordinate> AGE_MUDA_INICIO(List<Coordinate> COORDS, Coordinate PTO)
        {
            Coordinate PTO1 = PolarPoint(PTO, 44, -0.01);
            Coordinate PTO2 = PolarPoint(PTO, 44, 0.01);
            LineString LSTART = new LineString(new List<Coordinate>() { PTO1, PTO2 }.ToArray());

            List<Coordinate> L_OTHER = new List<Coordinate>();
            List<Coordinate> C = new List<Coordinate>() { PTO };
            bool INTR = false;
            for (int j = 1; j < COORDS.Count; j++)
            {
                if (new LineString(new List<Coordinate>() { COORDS[j - 1], COORDS[j] }.ToArray()).Intersects(LSTART)) { INTR = true; }
                if (!INTR) { L_OTHER.Add(COORDS[j - 1]); }
                else
                {
                    if (C.Count == 1) { L_OTHER.Add(COORDS[j - 1]); }
                    C.Add(COORDS[j]);
                }
            }
            C.AddRange(L_OTHER);
            C.Add(PTO);
            return C;
        }



        /// <summary>
        /// Closes the ring in place if its ends are more than 0.001 apart, then offsets it inward
        /// by AFA. The distinct result coordinates are returned closed again. Coordinates of all
        /// result parts end up in a single list.
        /// </summary>
        public static List<Coordinate> AGE_AFASTA(List<Coordinate> COORDS, double AFA)
        {
            if (COORDS[0].Distance(COORDS.Last()) > 0.001) { COORDS.Add(COORDS[0]); }

            // Only when Buffer returns null is the caller's closed list itself returned.
            List<Coordinate> LCOORDS = COORDS;


            Polygon p = new Polygon(new LinearRing(COORDS.ToArray()));
            Geometry buf = p.Buffer(-AFA);
            if (buf != null)
            {
                LCOORDS = buf.Coordinates.Distinct().ToList();
                LCOORDS.Add(LCOORDS.First());
            }
            return LCOORDS;
        }

        /// <summary>
        /// Same inward offset as AGE_AFASTA, but each result part is kept as its own list. Parts
        /// with two or fewer coordinates are skipped.
        /// </summary>
        public static List<List<Coordinate>> AGE_AFASTA_BDY(List<Coordinate> COORDS, double AFA)
        {
            if (COORDS[0].Distance(COORDS.Last()) > 0.001) { COORDS.Add(COORDS[0]); }
            List<List<Coordinate>> LLCOORDS = new List<List<Coordinate>>();

            Polygon p = new Polygon(new LinearRing(COORDS.ToArray()));
            Geometry buf = p.Buffer(-AFA);
            if (buf != null)
            {
                for (int i = 0; i < buf.NumGeometries; i++)
                {
                    if (buf.GetGeometryN(i).Coordinates.Count() > 2)
                    {
                        LLCOORDS.Add(buf.GetGeometryN(i).Coordinates.ToList());
                    }
                }
            }

            return LLCOORDS;
        }

        /// <summary>
        /// Clips the line to each boundary polygon in turn, and appends the parts in the order of
        /// LBDY. Each boundary list is closed in place when its ends are more than 0.1 apart. Only
        /// parts longer than 1 are kept, so point touches and short slivers are dropped.
        /// </summary>
        public static List<List<Coordinate>> AGE_CUT_LINE(List<Coordinate> COORDS, List<List<Coordinate>> LBDY)
        {
            List<List<Coordinate>> LLC = new List<List<Coordinate>>();
            LineString ls1 = new LineString(COORDS.ToArray());
            foreach (List<Coordinate> COORDSBDY in LBDY)
            {
                if (COORDSBDY.Last().Distance(COORDSBDY.First()) > 0.1) { COORDSBDY.Add(COORDSBDY.First()); }
                Geometry ls2 = new Polygon(new LinearRing(COORDSBDY.ToArray())).Intersection(ls1);
                if (ls2 != null)
                {
                    for (int i = 0; i < ls2.NumGeometries; i++)
                    {
                        if (ls2.GetGeometryN(i).Length > 1 && ls2.GetGeometryN(i).Coordinates.Count() > 1) { LLC.Add(ls2.GetGeometryN(i).Coordinates.ToList()); }
                    }
                }
            }
            return LLC;
        }
    }
}
