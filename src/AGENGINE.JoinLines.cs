/*
 * Joins, reorders, bridges, densifies, resamples and measures coordinate lists that stand for
 * polylines. AGK_EASY_JOIN grows one line by attaching pieces whose ends lie within 0.01. The
 * AGK_JOIN_LINES variants wrap each list in a LineString and let NetTopologySuite's LineMerger
 * chain lines at shared ends. AGK_JOIN_LINES_SPACE first adds short two-point bridges between
 * nearby ends of different lines, then merges everything. AGK_SPL_BY_POINTS densifies points
 * through CubicInterpolate, AGK_CURVE_SAMPLE places points at equal distances along a polyline,
 * and AE_LENGTH_FEATURES totals lengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Linemerge;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Joins pieces into one line, treating ends closer than 0.01 as touching. LLCOORDS must
        /// hold at least one list and is emptied, except for pieces that never touch the line,
        /// which stay in it. Its first list is extended in place and returned.
        /// </summary>
        public static List<Coordinate> AGK_EASY_JOIN(List<List<Coordinate>> LLCOORDS)
        {
            var RESULT = LLCOORDS[0];
            // Removing the seed up front keeps it from being matched against itself in the loop.
            LLCOORDS.RemoveAt(0);
            while (LLCOORDS.Count > 0)
            {
                // Each pass attaches at most one piece and then rescans, because the result's ends
                // may have moved; COUNT lets the pass detect that nothing was attached.
                int COUNT = LLCOORDS.Count;
                for (int i = 0; i < LLCOORDS.Count; i++)
                {
                    // Pairings are tried as piece start or end against result start, then against
                    // result end. A match at the result's start reverses the result so the joint
                    // sits at its tail, and the piece's first point after orientation is dropped
                    // as a copy of that joint. For example, result (0,0),(1,0) and piece
                    // (0,0),(0,1) become (1,0),(0,0),(0,1).
                    if (LLCOORDS[i].First().Distance(RESULT.First()) < 0.01)
                    {
                        RESULT.Reverse();
                        LLCOORDS[i].RemoveAt(0);
                        RESULT.AddRange(LLCOORDS[i]);
                        LLCOORDS.RemoveAt(i);
                        break;
                    }
                    else if (LLCOORDS[i].Last().Distance(RESULT.First()) < 0.01)
                    {
                        RESULT.Reverse();
                        // Reversing the piece puts its touching end first, so the point removed
                        // next is the joint.
                        LLCOORDS[i].Reverse();
                        LLCOORDS[i].RemoveAt(0);
                        RESULT.AddRange(LLCOORDS[i]);
                        LLCOORDS.RemoveAt(i);
                        break;
                    }
                    else if (LLCOORDS[i].First().Distance(RESULT.Last()) < 0.01)
                    {
                        LLCOORDS[i].RemoveAt(0);
                        RESULT.AddRange(LLCOORDS[i]);
                        LLCOORDS.RemoveAt(i);
                        break;
                    }
                    else if (LLCOORDS[i].Last().Distance(RESULT.Last()) < 0.01)
                    {
                        LLCOORDS[i].Reverse();
                        LLCOORDS[i].RemoveAt(0);
                        RESULT.AddRange(LLCOORDS[i]);
                        LLCOORDS.RemoveAt(i);
                        break;
                    }
                }
                // A pass with no removal means no remaining piece touches either end, so the loop
                // stops instead of repeating forever.
                if (LLCOORDS.Count == COUNT) break;
            }
            return RESULT;
        }

        public static List<List<Coordinate>> AGK_JOIN_LINES(List<List<CoordinateZ>> LCOORDS)
        {
            var RESULT = new List<List<Coordinate>>();
            if (LCOORDS.Count > 0)
            {
                var GL_LINES = new List<LineString>();
                foreach (var COORD in LCOORDS)
                {
                    var tmpSeg = new LineString(COORD.ToArray());
                    GL_LINES.Add(tmpSeg);
                }
                // LineMerger joins lines only where exactly two line ends meet at the same
                // coordinate; ends shared by three or more lines stay separate, and a merged line
                // may run against the direction of some of its parts.
                var MERGER = new LineMerger();
                MERGER.Add(GL_LINES);
                foreach (var item in MERGER.GetMergedLineStrings())
                {
                    RESULT.Add(item.Coordinates.ToList());
                }
            }
            return RESULT;
        }
        /// <summary>
        /// Returns a new list holding the same inner lists, ordered ascending by the X of their
        /// last point. Empty inner lists sort first through double.MinValue, and OrderBy keeps
        /// input order on ties. For example, last X values 5, 2 and an empty list come out as
        /// empty, 2, 5.
        /// </summary>
        public static List<List<Coordinate>> AGK_JOIN_LINES_CREATIVE(List<List<Coordinate>> LCOORDS)
        {
            var RESULT = new List<List<Coordinate>>();
            if (LCOORDS.Count > 0)
            {
                RESULT = LCOORDS.OrderBy(x => x.Count > 0 ? x.Last().X : double.MinValue).ToList();
            }
            return RESULT;
        }

        /// <summary>
        /// Follows the same steps as AGK_JOIN_LINES, but for lists of plain Coordinate.
        /// </summary>
        public static List<List<Coordinate>> AGK_JOIN_LINES_SIMPLE(List<List<Coordinate>> LCOORDS)
        {
            var RESULT = new List<List<Coordinate>>();
            if (LCOORDS.Count > 0)
            {
                var GL_LINES = new List<LineString>();
                foreach (var COORD in LCOORDS)
                {                    
                    var tmpSeg = new LineString(COORD.ToArray());
                    GL_LINES.Add(tmpSeg);
                }
                var MERGER = new LineMerger();
                MERGER.Add(GL_LINES);
                foreach (var item in MERGER.GetMergedLineStrings())
                {
                    RESULT.Add(item.Coordinates.ToList());
                }
            }
            return RESULT;
        }

        /// <summary>
        /// LHANDLES runs parallel to LCOORDS and needs at least as many entries. Besides the merged
        /// lines, this returns the handle of every line that received a bridge, each handle once,
        /// in order of its first bridge.
        /// </summary>
        public static (List<List<Coordinate>>, List<string>) AGK_JOIN_LINES_SPACE(List<List<Coordinate>> LCOORDS, List<string> LHANDLES, double MAXSP)
        {
            var LINES_RESULT = new List<List<Coordinate>>();
            var RESULT_HANDLES = new List<string>();
            var NODES = new List<NODES>();

            var GL_LINES = new List<LineString>();
            for (int i = 0; i < LCOORDS.Count; i++)
            {
                var tmpSeg = new LineString(LCOORDS[i].ToArray());
                GL_LINES.Add(tmpSeg);

                // Codes start at 1 so that 0 can mark a used end. Both ends of a line share a
                // code, so a line is never bridged to itself; its start and end nodes sit at 2i
                // and 2i+1.
                var CODE = i + 1;
                var COORD = tmpSeg.Coordinates[0];
                var COORD_END = tmpSeg.Coordinates.Last();
                NODES.Add(new NODES
                {
                    CODE = CODE,
                    COORD = COORD,
                    HANDLE = LHANDLES[i]
                });
                NODES.Add(new NODES
                {
                    CODE = CODE,
                    COORD = COORD_END,
                    HANDLE = LHANDLES[i]
                });              
            }
            // Nodes are visited in order, and each one takes its nearest free partner. An end
            // already claimed by an earlier node is unavailable later, even if it is closer to
            // that later node.
            for (int i = 0; i < NODES.Count; i++)
            {
                double DIST = double.MaxValue;
                int L = -1;
                for (int v = 0; v < NODES.Count; v++)
                {
                    // A code of 0 marks a node already used by a bridge, at either end. The distance must be
                    // strictly below MAXSP, and on ties the earlier node wins. With MAXSP 0.5,
                    // ends 0.3 and 0.4 away lead to the one at 0.3, and an end exactly 0.5 away is
                    // never chosen.
                    if (NODES[v].CODE != 0 && NODES[i].CODE != 0 && NODES[i].CODE != NODES[v].CODE)
                    {
                        var tmp_dist = NODES[i].COORD.Distance(NODES[v].COORD);
                        if (tmp_dist < MAXSP)
                        {
                            if (tmp_dist < DIST)
                            {
                                DIST = tmp_dist;
                                L = v;
                            }
                        }
                    }
                }
                if (L != -1)
                {
                    // Marking both ends as used limits each end to one bridge and stops the
                    // partner from bridging back when its own turn comes.
                    NODES[L].CODE = 0;
                    NODES[i].CODE = 0;
                    Coordinate[] tmpPts = new Coordinate[2];
                    tmpPts[0] = NODES[i].COORD;
                    tmpPts[1] = NODES[L].COORD;
                    // The bridge's ends coincide exactly with the two line ends, so LineMerger can
                    // chain both input lines through it.
                    var tmpSeg = new LineString(tmpPts);
                    GL_LINES.Add(tmpSeg);
                    if (!RESULT_HANDLES.Contains(NODES[i].HANDLE))
                    {
                        RESULT_HANDLES.Add(NODES[i].HANDLE);
                    }
                    if (!RESULT_HANDLES.Contains(NODES[L].HANDLE))
                    {
                        RESULT_HANDLES.Add(NODES[L].HANDLE);
                    }
                }
            }
            // Merging runs once, after all bridges exist; lines without bridges still join
            // wherever their ends coincide exactly.
            var MERGER = new LineMerger();
            MERGER.Add(GL_LINES);
            foreach (var item in MERGER.GetMergedLineStrings())
            {
                LINES_RESULT.Add(item.Coordinates.ToList());
            }
            return (LINES_RESULT, RESULT_HANDLES);
        }
        /// <summary>
        /// Each neighbouring pair yields points at t = 0 and 0.5, and the last input point ends the
        /// list, so 4 input points give 7 output points. Output has X and Y only, and fewer than
        /// two inputs give an empty list.
        /// </summary>
        public static List<Coordinate> AGK_SPL_BY_POINTS(List<Coordinate> PONTOS)
        {
            List<Coordinate> LPTS = new List<Coordinate>();
            double x = 0;
            double y = 0;
            for (int k = 0; k < PONTOS.Count - 1; k++) //Para cada 2 puntos
            {
                try
                {
                    int p0;
                    int p1;
                    int p2;
                    int p3;
                    // Neighbour indices clamp at the list ends. With 4 points, k=0 uses 0,0,1,2
                    // and k=2 uses 1,2,3,3, so an end point stands in for the neighbour that does
                    // not exist.
                    p0 = k - 1;
                    if (k - 1 < 0)
                    {
                        p0 = 0;
                    }
                    p1 = k;
                    p2 = k + 1;
                    p3 = k + 2;
                    if (k + 2 > PONTOS.Count - 1)
                    {
                        p3 = PONTOS.Count - 1;
                    }


                    //add point start
                    for (double t = 0; t < 1; t += 0.5)
                    {
                        //Aqui tengo los puntos intermedios.
                        x = CubicInterpolate(PONTOS[p0].X, PONTOS[p1].X, PONTOS[p2].X, PONTOS[p3].X, t);
                        y = CubicInterpolate(PONTOS[p0].Y, PONTOS[p1].Y, PONTOS[p2].Y, PONTOS[p3].Y, t);
                        LPTS.Add(new Coordinate(x, y));
                    }
                    //add point end                
                    if (p2 == PONTOS.Count - 1) LPTS.Add(new Coordinate(PONTOS[p2].X, PONTOS[p2].Y));
                }
                catch (Exception ex)
                {
                    // A failure on one pair is stored in _exception, and the loop moves to the
                    // next pair, so that pair's points are absent from the output.
                    _exception = ex;
                }


            }
            return LPTS;
        }
        /// <summary>
        /// Needs at least two points. The first point is always kept, and the last point is
        /// appended if the sampling did not produce it exactly.
        /// </summary>
        public static List<Coordinate> AGK_CURVE_SAMPLE(List<Coordinate> LPTS, double SPC)
        {
            var TOTLEN = 0.0;
            var allProps = new List<List<double>>();

            for (int i = 0; i < LPTS.Count - 1; i++)
            {
                // Each entry holds the running length at the segment's end, the segment's Atan2
                // angle, and its end X and Y.
                var segmentLength = Math.Sqrt(Math.Pow((LPTS[i + 1].X - LPTS[i].X), 2) + Math.Pow((LPTS[i + 1].Y - LPTS[i].Y), 2));
                TOTLEN += segmentLength;
                var angle = Math.Atan2(LPTS[i + 1].Y - LPTS[i].Y, LPTS[i + 1].X - LPTS[i].X);
                allProps.Add(new List<double> { TOTLEN, angle, LPTS[i + 1].X, LPTS[i + 1].Y });
            }
            var LCOORDS_RESULT = new List<Coordinate> { LPTS[0] };
            // The step is widened so the total length splits into whole steps: TOTLEN 10 with SPC
            // 3 gives 3 steps of 3.333. When SPC exceeds TOTLEN, the step count is 0 and SPC
            // becomes infinity, so the loop never runs.
            SPC = TOTLEN / Math.Truncate(TOTLEN / SPC);
            var spacing = SPC;
            for (var sps = SPC; sps <= allProps.Last()[0]; sps += SPC)
            {
                // The first segment whose running length reaches sps is passed to PolarPoint with
                // its end point, its angle and spacing minus that running length, an offset of
                // zero or less. Segments ending at 4 and 10 with a 3.333 step give offsets of
                // -0.667 and -3.333.
                for (int i = 0; i < allProps.Count; i++)
                {
                    if (sps <= allProps[i][0])
                    {
                        LCOORDS_RESULT.Add(PolarPoint(new Coordinate(allProps[i][2], allProps[i][3]), allProps[i][1], spacing - allProps[i][0]));
                        spacing += SPC;
                        break;
                    }
                }
            }
            // Floating-point steps may stop just short of the end or land on it exactly; the end
            // is added only if no result point equals it.
            if (!LCOORDS_RESULT.Contains(LPTS.Last()))
            {
                LCOORDS_RESULT.Add(LPTS.Last());
            }
            return LCOORDS_RESULT;
        }

        /// <summary>
        /// Sums the LineString length of each list; an empty outer list gives 0.
        /// </summary>
        public static double AE_LENGTH_FEATURES(List<List<Coordinate>> LCOORDS)
        {
            var RESULT = 0.0;
            foreach (var COORD in LCOORDS)
            {
                LineString tmpSeg = new LineString(COORD.ToArray());
                RESULT += tmpSeg.Length;

            }
            return RESULT;
        }
    }
}
