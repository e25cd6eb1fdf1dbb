/*
 * Works on polygons and polylines held as NetTopologySuite coordinate lists. AGE_COVERED cuts
 * covered areas out of field rings and clips what is left to a cover ring. AGE_CROP_LINES builds
 * lines parallel to guide curves at a fixed spacing. AGE_CONNECT and AGE_BEST_CONNECTION join line
 * pieces end to end when their ends are close and meet at a wide enough angle. Offset lines come
 * from single-sided BufferOp results with the guide curve's own points filtered out, and the
 * remaining methods wrap lists in geometries or grow buffers around a curve. Shared state is
 * limited to AGE_ALLOWED_LIMITS_SELECTED, read by AGE_CROP_LINES, and DIST_FURROWS, written by
 * AGK_CVR_SBUFFER; the connect methods edit the caller's lists in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Returns, as coordinate lists, what remains of each field ring after removing every
        /// coverage ring that touches it and keeping only the part inside COORDS_COVER. Each part
        /// of a multi-part result becomes its own list, so one field can yield several entries or
        /// none.
        /// </summary>
        public static List<List<Coordinate>> AGE_COVERED(List<List<Coordinate>> LFIELDS,
            List<Coordinate> COORDS_COVER,
            List<List<Coordinate>> LCOBERTURAS)
        {
            List<List<Coordinate>> rsp = new List<List<Coordinate>>();

            // Any exception outside the inner try blocks, such as a ring whose first and last
            // coordinates differ, ends the whole loop, and the method returns the parts gathered
            // so far.
            try
            {
                Polygon cvr_poly = new Polygon(new LinearRing(COORDS_COVER.ToArray()));

                foreach (List<Coordinate> plt in LFIELDS)
                {
                    Polygon fld_poly = new Polygon(new LinearRing(plt.ToArray()));
                    Geometry fld_achar = fld_poly;

                    foreach (List<Coordinate> lcob in LCOBERTURAS)
                    {
                        Polygon cob_poly = new Polygon(new LinearRing(lcob.ToArray()));
                        try
                        {
                            if (cob_poly.Intersects(fld_achar))
                            {
                                // Subtracting the coverage widened by 0.1 also removes field area
                                // lying within 0.1 of it. fld_achar shrinks across the loop, so
                                // each coverage is tested against what earlier ones left; a
                                // failing difference is ignored and the field keeps its shape from
                                // before that coverage.
                                fld_achar = fld_achar.Difference(cob_poly.Buffer(0.1));
                            }
                        }
                        catch { }
                    }

                    try
                    {
                        // A zero-width buffer of the cover polygon is the clip shape. If this
                        // intersection throws, that field contributes nothing and the loop moves
                        // on to the next field.
                        Geometry gm_flds = fld_achar.Intersection(cvr_poly.Buffer(0));
                        if (gm_flds != null)
                        {
                            // NumGeometries splits a MultiPolygon result into its parts and is 1
                            // for a single polygon. Coordinates of a part lists all of its points,
                            // hole rings included, in one flat list.
                            for (int j = 0; j < gm_flds.NumGeometries; j++)
                            {
                                List<Coordinate> coo_field = new List<Coordinate>();
                                for (int z = 0; z < gm_flds.GetGeometryN(j).Coordinates.Count(); z++)
                                {
                                    coo_field.Add(gm_flds.GetGeometryN(j).Coordinates[z]);
                                }
                                if (coo_field.Count > 0) { rsp.Add(coo_field); }
                            }
                        }
                    }
                    catch { }


                }
            }
            catch (Exception)
            {
            }
            return rsp;
        }

        /// <summary>
        /// Builds NLINES lines parallel to each curve in LCURVES, spaced SPC apart, and returns
        /// them in one list. Curves whose ends are more than 0.1 apart are treated as open and
        /// clipped to nearby LBNDS polygons; the others are offset whole on both sides.
        /// </summary>
        public static List<List<Coordinate>> AGE_CROP_LINES(List<List<Coordinate>> LCURVES, 
            List<List<Coordinate>> LBNDS, 
            int NLINES, 
            double SPC, 
            bool ROUND
            )
        {

            // Single-sided buffering with a signed distance gives the strip on one side of the
            // curve only, and the sign picks the side; flat ends keep the strip from wrapping
            // around the curve's tips.
            BufferParameters bpLINHAS = new BufferParameters
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Mitre
            };

            //absolut number
            bool FLG_PAR = false;
            // With an odd count the curve itself is one of the lines and NLI lines go on each
            // side; with an even count there is no middle line and spc2 shifts every offset by
            // half a spacing. For NLINES = 4 and SPC = 3: NLI = 2, spc2 = 1.5, and the offsets are
            // 1.5 and 4.5 on each side. For NLINES = 3: NLI = 1, spc2 = 0, giving offset 3 on each
            // side plus the curve.
            int NLI = Convert.ToInt32(Math.Truncate(NLINES / 2.0));
            if (NLI * 2.0 == NLINES) { FLG_PAR = true; }

            double spc2 = 0;
            if (FLG_PAR)
            {
                spc2 = SPC / 2.0;
            }

            //calc each buffered line

            List<List<Coordinate>> LINHAS_OK = new List<List<Coordinate>>();

            List<List<Coordinate>> LINHAS_OK_TOTAL = new List<List<Coordinate>>();

            for (int i = 0; i < LCURVES.Count; i++)
            {
                // Ends more than 0.1 apart mark an open curve; otherwise the else branch handles
                // the curve as closed.
                if (LCURVES[i][0].Distance(LCURVES[i].Last()) > 0.1)
                {
                    // line_ini keeps the curve after only the 0.05 pass through AE_ESTENDE_CURVA;
                    // it later decides which boundaries apply.
                    List<Coordinate> curva_ext = AE_ESTENDE_CURVA(LCURVES[i], 0.05, true, true);
                    LineString line_ini = new LineString(curva_ext.ToArray());

                    List<Coordinate> curva_new = curva_ext;
                    if (LBNDS.Count > 0)
                    {
                        // With boundaries, the curve goes through AE_ESTENDE_CURVA again with 10.0
                        // before offsetting, and the boundary intersection further down cuts the
                        // resulting lines back to each polygon.
                        curva_new = AE_ESTENDE_CURVA(curva_new, 10.0, true, true);
                    }

                    // Odd counts only: the curve itself is kept as the middle line.
                    if (!FLG_PAR)
                    {
                        LINHAS_OK.Add(curva_new);
                    }

                    // One BufferOp is reused for every offset distance of this curve.
                    BufferOp bfLinhaAtual = new BufferOp(new LineString(curva_new.ToArray()), bpLINHAS);

                    double spc_atual = SPC;

                    for (int k = 1; k <= NLI; k++)
                    {
                        // sinal flips to +1 on the first pass and to -1 on the second, so each k
                        // gives one line on each side.
                        int sinal = -1;
                        for (int ss = 0; ss <= 1; ss++)
                        {
                            sinal = sinal * -1;
                            Geometry gm1 = bfLinhaAtual.GetResultGeometry(((k * spc_atual) - spc2) * sinal);

                            if (gm1 != null)
                            {
                                for (int j = 0; j < gm1.NumGeometries; j++)
                                {
                                    List<Coordinate> coo_linha1 = new List<Coordinate>();
                                    foreach (Coordinate coo in gm1.GetGeometryN(j).Coordinates)
                                    {
                                        // The buffer polygon holds the curve's own points along
                                        // one edge; dropping every coordinate equal to a curve
                                        // point keeps the rest of the polygon boundary.
                                        if (!(curva_new.Contains(coo)))
                                        {
                                            coo_linha1.Add(coo);
                                        }
                                    }

                                    // A gap under 0.25 between the first and last kept points
                                    // means the list still runs around a closed ring, so it is
                                    // reopened at its longest step below.
                                    double dstfim = Math.Sqrt(Math.Pow(coo_linha1[0].X - coo_linha1.Last().X, 2) + Math.Pow(coo_linha1[0].Y - coo_linha1.Last().Y, 2));

                                    if (dstfim < 0.25)
                                    {
                                        double dbmax = 0;
                                        int ij = 0;
                                        // Finds the longest step between neighbours, with ij the
                                        // index before it. For kept points P0..P3 with the longest
                                        // step between P1 and P2, ij = 1 and the list becomes P2,
                                        // P3, P0, P1, so the line starts and ends at that gap.
                                        for (int p = 1; p < coo_linha1.Count; p++)
                                        {
                                             dstfim = Math.Sqrt(Math.Pow(coo_linha1[p].X - coo_linha1[p - 1].X, 2) + Math.Pow(coo_linha1[p].Y - coo_linha1[p - 1].Y, 2)); ;
                                            if (dstfim > dbmax)
                                            {
                                                dbmax = dstfim;
                                                ij = p - 1;
                                            }
                                        }

                                        List<Coordinate> coo_linha1_new = new List<Coordinate>();

                                        List<Coordinate> coo2Add = coo_linha1.GetRange(0, ij + 1);                                        
                                        List<Coordinate> coo1Add = coo_linha1.GetRange(ij + 1, coo_linha1.Count - (ij + 1));

                                        coo_linha1_new.AddRange(coo1Add);
                                        coo_linha1_new.AddRange(coo2Add);

                                        coo_linha1 = coo_linha1_new;
                                    }
                                    if (coo_linha1.Count > 0)
                                    {
                                        LINHAS_OK.Add(coo_linha1);
                                    }
                                }
                            }
                            spc_atual = SPC;
                        }
                    }

                    //linhas que vazam; talvez pode painel nao de faixa                                                            
                    if (LBNDS.Count > 0)
                    {
                        // Lines gathered so far become LineStrings and LINHAS_OK is emptied, so
                        // each open curve clips only lines built since the last clip. This step is
                        // what moves open-curve lines into LINHAS_OK_TOTAL.
                        List<LineString> l1 = new List<LineString>();
                        for (int z = 0; z < LINHAS_OK.Count; z++)
                        {
                            l1.Add(new LineString(LINHAS_OK[z].ToArray()));
                        }

                        LINHAS_OK = new List<List<Coordinate>>();

                            for (int z = 0; z < LBNDS.Count; z++)
                            {
                                Polygon pol_bnd = new Polygon(new LinearRing(LBNDS[z].ToArray()));
                                // Only boundaries within 0.1 of the lightly extended curve are
                                // used. Each line is intersected with such a polygon and every
                                // resulting piece becomes its own entry, so a line crossing two
                                // nearby boundaries gives pieces for both.
                                if (line_ini.IsWithinDistance(pol_bnd, 0.1))
                                {
                                    foreach (LineString ls in l1)
                                    {
                                        Geometry geo = pol_bnd.Intersection(ls);
                                        if (geo != null)
                                        {
                                            for (int k = 0; k < geo.NumGeometries; k++)
                                            {
                                                List<Coordinate> coo_linha2 = new List<Coordinate>();
                                                for (int z22 = 0; z22 < geo.GetGeometryN(k).Coordinates.Count(); z22++)
                                                {
                                                    coo_linha2.Add(geo.GetGeometryN(k).Coordinates[z22]);
                                                }
                                                LINHAS_OK_TOTAL.Add(coo_linha2);
                                            }
                                        }
                                    }
                            }
                            }
                    }

                }
                else
                {
                    //calc como pivo
                    BufferOp bfLinhaAtual = new BufferOp(new LineString(LCURVES[i].ToArray()), bpLINHAS);

                    int multfc = 1;

                    if (Math.Truncate(NLINES / 2.0) * 2.0 < NLINES)
                    {
                        // Closed curve with an odd count: the curve itself is the middle line.
                        LINHAS_OK_TOTAL.Add(LCURVES[i]);
                    }

                    double spc_atual = SPC;

                    //do curves calc
                    for (int yt = 0; yt < 2; yt++)
                    {
                        //a - paralela 1
                        for (int b = 0; b < Math.Truncate(NLINES / 2.0); b++)
                        {
                            // yt = 0 offsets with multfc = 1 and yt = 1 with -1, giving the two
                            // sides; spc2 applies the same half-spacing shift for even counts as
                            // in the open case.
                            Geometry gm1 = bfLinhaAtual.GetResultGeometry(((spc_atual * (b + 1)) - spc2) * multfc);
                            for (int j = 0; j < gm1.NumGeometries; j++)
                            {
                                List<Coordinate> coo_linha1 = new List<Coordinate>();
                                foreach (Coordinate coo in gm1.GetGeometryN(j).Coordinates)
                                {
                                    coo_linha1.Add(coo);
                                }

                                // The first coordinate is appended again, then points shared with
                                // the original curve are dropped.
                                coo_linha1.Add(gm1.GetGeometryN(j).Coordinates[0]);

                                List<Coordinate> coo_linha2 = new List<Coordinate>();

                                for (int k = 0; k < coo_linha1.Count(); k++)
                                {
                                    if (!(LCURVES[i].Contains(coo_linha1[k])))
                                    {
                                        coo_linha2.Add(coo_linha1[k]);
                                    }
                                }

                                // The line is added once when AGE_ALLOWED_LIMITS_SELECTED has at
                                // least one entry: the loop body never reads the entry and stops
                                // after one pass, and an empty collection adds nothing.
                                foreach (List<Tecgraf.FieldData.Point> lp in AGE_ALLOWED_LIMITS_SELECTED)
                                {
                                    LINHAS_OK_TOTAL.Add(coo_linha2);
                                    break;
                                }                                
                            }
                        }

                        multfc = -1;

                    }
                }
            }

            return LINHAS_OK_TOTAL;
        }

        /// <summary>
        /// Single greedy pass that joins each line with the first later line whose end lies within
        /// MAXDIS and passes the angle test. Pairings are tested start–start, start–end, end–start,
        /// end–end; because the branches are chained with else, only the first pairing within
        /// distance is tested for each candidate. Partners are removed from LLPTS, and lines are
        /// reversed and extended in place, so the caller's list and lines change.
        /// </summary>
        public static List<List<Coordinate>> AGE_CONNECT_OLD(List<List<Coordinate>> LLPTS, double MAXDIS, double MINANG)
        {
            //ajeitar linhas...
            double ang_180 = Math.PI - MINANG;

            List<List<Coordinate>> lpts_ok = new List<List<Coordinate>>();

            for (int i = 0; i < LLPTS.Count; i++)
            {
                List<Coordinate> l = LLPTS[i];
                bool joined = false;

                // Partners come from later in the list, since earlier lines are already output.
                for (int j = i + 1; j < LLPTS.Count; j++)
                {
                    List<Coordinate> l2 = LLPTS[j];
                    if (l != l2)
                    {
                        if (DistPts(l[0], l2[0]) <= MAXDIS) { //início com inicio
                            // ang_180 is PI minus MINANG, and the absolute sine of the angle at
                            // each joining end must stay below it. On success l2 is reversed and l
                            // appended, so the result runs from l2's old end, through the joined
                            // starts, to l's end.
                            if (Math.Abs(Math.Sin(included_angle(l2[1], l2[0], l[0]))) < ang_180 && Math.Abs(Math.Sin(included_angle(l[1], l[0], l2[0]))) < ang_180)
                            {
                            l2.Reverse();
                            l2.AddRange(l);
                            lpts_ok.Add(l2);
                            // RemoveAt shortens LLPTS, so the partner is never visited as i; the
                            // line at i stays where it is and the outer loop moves on.
                            LLPTS.RemoveAt(j);                                
                            joined = true;
                            break;
                            }
                        }
                        else if (DistPts(l[0], l2.Last()) <= MAXDIS) {
                            // Start of l meets end of l2: l2 keeps its direction and l follows it.
                            if (Math.Abs(Math.Sin(included_angle(l2[l2.Count - 2], l2[l2.Count - 1], l[0]))) < ang_180 && Math.Abs(Math.Sin(included_angle(l[1], l[0], l2.Last()))) < ang_180)
                            {
                            l2.AddRange(l);
                            lpts_ok.Add(l2);
                            LLPTS.RemoveAt(j);                                
                            joined = true;
                            break;
                            }
                        }
                        else if (DistPts(l.Last(), l2[0]) <= MAXDIS)
                        {
                            // End of l meets start of l2: l is extended by l2 as it is.
                            if (Math.Abs(Math.Sin(included_angle(l2[1], l2[0], l.Last()))) < ang_180 && Math.Abs(Math.Sin(included_angle(l[l.Count - 2], l.Last(), l2[0]))) < ang_180)
                            {
                            l.AddRange(l2);                                
                            lpts_ok.Add(l);
                            LLPTS.RemoveAt(j);
                            joined = true;
                            break;
                            }
                        }
                        else if (DistPts(l.Last(), l2.Last()) <= MAXDIS)
                        {
                            // End meets end: l2 is reversed so its old end follows l's end.
                            if (Math.Abs(Math.Sin(included_angle(l2[l2.Count - 2], l2.Last(), l.Last()))) < ang_180 && Math.Abs(Math.Sin(included_angle(l[l.Count - 2], l.Last(), l2.Last()))) < ang_180)
                            {
                            l2.Reverse();
                            l.AddRange(l2);
                            lpts_ok.Add(l);
                            LLPTS.RemoveAt(j);
                            joined = true;
                            break;
                            }
                        }
                    }
                }
                // A line with no partner is passed through unchanged.
                if (!joined)
                {
                    lpts_ok.Add(l);
                }
            }

            return lpts_ok;
        }

        /// <summary>
        /// Joins lines in pairs: in the first pass a pair is joined only when each line is the
        /// other's best match according to AGE_BEST_CONNECTION. Lines whose best match prefers
        /// another line wait in L01 and are paired greedily, without the mutual check, in a second
        /// pass. Each line takes part in at most one join per call, and lines with no match are
        /// returned as they are.
        /// </summary>
        public static List<List<Coordinate>> AGE_CONNECT(List<List<Coordinate>> LLPTS, double MAXDIS, double MINANG)
        {
            List<List<Coordinate>> L00 = new List<List<Coordinate>>();
            List<List<Coordinate>> L01 = new List<List<Coordinate>>();
            List<int> ASSNG = new List<int>();
            for (int i = 0; i < LLPTS.Count; i++)
            {
                if (!(ASSNG.Contains(i)))
                {
                    List<int> BTC = AGE_BEST_CONNECTION(i, LLPTS, ASSNG, MAXDIS, MINANG);
                    if (BTC[0] >= 0)
                    {
                        // Mutual check: the partner's own best match, against the same ASSNG, must
                        // be i; otherwise i waits in L01.
                        if (AGE_BEST_CONNECTION(BTC[0], LLPTS, ASSNG, MAXDIS, MINANG)[0] == i)
                        {
                            ASSNG.Add(i);
                            ASSNG.Add(BTC[0]);

                            List<Coordinate> p0 = LLPTS[i];
                            List<Coordinate> p1 = LLPTS[BTC[0]];
                            L01.Remove(p1); // a partner that waited in L01 is joined now

                            // Fit codes say which ends meet: 1 start–start, 2 start of p0 with end
                            // of p1, 3 end–start, 4 end–end. The reversals bring the meeting ends
                            // to the junction, so p0 followed by p1 is continuous; for code 2,
                            // reversing both turns p0's start into its end and p1's end into its
                            // start.
                            if (BTC[1] == 1)
                            {
                                p0.Reverse();
                            }
                            else if (BTC[1] == 2)
                            {
                                p0.Reverse();
                                p1.Reverse();
                            }
                            else if (BTC[1] == 4)
                            {
                                p1.Reverse();
                            }

                            // p0 is extended in place, so the caller's line object becomes the
                            // joined line, and p1 stays reversed if it was flipped.
                            p0.AddRange(p1);
                            L00.Add(p0);
                        }
                        else
                        {
                            L01.Add(LLPTS[i]);
                        }

                    }
                    else
                    {
                        L00.Add(LLPTS[i]);
                    }

                }
            }


            //finaliza as q restaram
            ASSNG = new List<int>();
            // Second pass over the waiting lines only: indexes now point into L01, ASSNG is
            // rebuilt for them, and any match is accepted, mutual or not.
            LLPTS = L01;
            for (int i = 0; i < LLPTS.Count; i++)
            {
                if (!(ASSNG.Contains(i)))
                {
                    List<int> BTC = AGE_BEST_CONNECTION(i, LLPTS, ASSNG, MAXDIS, MINANG);
                    if (BTC[0] >= 0)
                    {
                        ASSNG.Add(i);
                        ASSNG.Add(BTC[0]);
                        List<Coordinate> p0 = LLPTS[i];
                        List<Coordinate> p1 = LLPTS[BTC[0]];

                        if (BTC[1] == 1)
                        {
                            p0.Reverse();
                        }
                        else if (BTC[1] == 2)
                        {
                            p0.Reverse();
                            p1.Reverse();
                        }
                        else if (BTC[1] == 4)
                        {
                            p1.Reverse();
                        }

                        p0.AddRange(p1);
                        L00.Add(p0);
                    }
                    else
                    {
                        L00.Add(LLPTS[i]);
                    }
                }
            }

            return L00;
        }

        /// <summary>
        /// Finds the unused line that best continues line i and returns it as [index, fit], or [-1,
        /// -1] when none qualifies. Every line involved needs at least two points, since the second
        /// and next-to-last points are read.
        /// </summary>
        public static List<int> AGE_BEST_CONNECTION(int i, List<List<Coordinate>> LLPTS, List<int> USADAS, double MAXDIS, double MINANG)
        {
            List<int> rsp = new List<int>() { -1, -1}; // [index_line, fit]
            Coordinate coo0 = LLPTS[i][0];
            Coordinate coo1 = LLPTS[i][1];
            Coordinate coon = LLPTS[i][LLPTS[i].Count - 1];
            Coordinate coonm1 = LLPTS[i][LLPTS[i].Count - 2];
            double hg = 0.0;

            for (int j = 0; j < LLPTS.Count; j++)
            {
                if (!(USADAS.Contains(j)) && i != j)
                {
                    Coordinate cooj0 = LLPTS[j][0];
                    Coordinate cooj1 = LLPTS[j][1];
                    Coordinate coojn = LLPTS[j][LLPTS[j].Count - 1];
                    Coordinate coojnm1 = LLPTS[j][LLPTS[j].Count - 2];
                    // For each of the four end pairings, the two ends must be within MAXDIS and
                    // the included_angle value at both joining ends must reach MINANG; the pairing
                    // with the largest sum of the two values wins. The checks are separate ifs, so
                    // one candidate line is judged on all four pairings.
                    if (coo0.Distance(cooj0) <= MAXDIS) {
                        double v0 = included_angle(coo1, coo0, cooj0);
                        double v1 = included_angle(cooj1, cooj0, coo0);
                        if (v0 >= MINANG && v1 >= MINANG) {
                            double sm = v0 + v1;
                            // With >=, a later pairing or line with an equal sum replaces the
                            // earlier one; because hg starts at 0, a qualifying sum below 0 is
                            // never chosen.
                            if (sm >= hg)
                            {
                                hg = sm;
                                rsp = new List<int> { j, 1 };
                            }
                        }
                    }
                    if (coo0.Distance(coojn) <= MAXDIS) {
                        double v0 = included_angle(coo1, coo0, coojn);
                        double v1 = included_angle(coojnm1, coojn, coo0);
                        if (v0 >= MINANG && v1 >= MINANG) {
                            double sm = v0 + v1;
                            if (sm >= hg)
                            {
                                hg = sm;
                                rsp = new List<int> { j, 2 };
                            }
                        }
                    }
                    if (coon.Distance(cooj0) <= MAXDIS) {
                        double v0 = included_angle(coonm1, coon, cooj0);
                        double v1 = included_angle(cooj1, cooj0, coon);
                        if (v0 >= MINANG && v1 >= MINANG) {
                            double sm = v0 + v1;
                            if (sm >= hg)
                            {
                                hg = sm;
                                rsp = new List<int> { j, 3 };
                            }
                        }
                    }
                    if (coon.Distance(coojn) <= MAXDIS) {
                        double v0 = included_angle(coonm1, coon, coojn);
                        double v1 = included_angle(coojnm1, coojn, coon);
                        if (v0 >= MINANG && v1 >= MINANG) {
                            double sm = v0 + v1;
                            if (sm >= hg)
                            {
                                hg = sm;
                                rsp = new List<int> { j, 4 };
                            }
                        }
                    }
                }
            }
            return rsp;
        }
        /// <summary>
        /// Wraps each ring as a polygon without holes and returns them all as one MultiPolygon, or
        /// null for an empty list. A ring whose first and last coordinates differ makes the
        /// LinearRing constructor throw.
        /// </summary>
        public static MultiPolygon AGE_MPOLYGON(List<List<Coordinate>> COORDS)
        {
            List<Polygon> polys = new List<Polygon>();
            for (int i = 0; i < COORDS.Count; i++)
            {
                Polygon gm = new Polygon(new LinearRing(COORDS[i].ToArray()));
                polys.Add(gm);
            }
            if (polys.Count > 0)
            {
                return new MultiPolygon(polys.ToArray());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null instead of an empty LineString when there are no coordinates.
        /// </summary>
        public static LineString AGE_LINESTRING(List<Coordinate> COORDS)
        {
            if (COORDS.Count > 0)
            {
                return new LineString(COORDS.ToArray());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Buffers CURVE on both sides at distances 0, SPC, 2·SPC up to (REP − 1)·SPC and returns
        /// every part of every buffer in one flat list; for SPC = 2 and REP = 3 the distances are
        /// 0, 2 and 4. The buffers are not subtracted from each other, so each contains the ones
        /// before it, and REP of 0 or less gives an empty list.
        /// </summary>
        public static List<Geometry> AGE_SYMM_MBUFFER(LineString CURVE, double SPC, int REP)
        {
            BufferParameters bpLINHAS = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };

            List<Geometry> pls = new List<Geometry>();

            for (int i = 0; i < REP; i++)
            {
                Geometry buf = CURVE.Buffer(SPC * (double)i, bpLINHAS);

                for (int j = 0; j < buf.NumGeometries; j++)
                {
                    pls.Add(buf.GetGeometryN(j));
                }
            }

            return pls;
        }

        /// <summary>
        /// Collects the parts of BND inside buffers of CURVE at widths SPC, 2·SPC, 3·SPC and so on;
        /// for SPC = 5 the widths are 5, 10, 15. The results are nested rather than rings, since
        /// each round's pieces include the area of the round before. If the first buffer already
        /// fails the Overlaps test, the list is empty.
        /// </summary>
        public static List<Geometry> AGK_CVR_MBUFFER(MultiPolygon BND, LineString CURVE, double SPC)
        {
            BufferParameters bpLINHAS = new BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre
            };

            Geometry buf = CURVE.Buffer(SPC, bpLINHAS);

            List<Geometry> pls = new List<Geometry>();

            int ik = 2;

            // The loop ends once the buffer no longer overlaps BND, meaning it contains BND, lies
            // inside it, or is apart from it. Each round's pieces come from a buffer SPC wider
            // than the round before.
            while (BND.Overlaps(buf))
            {
                //get coords and repeat...
                Geometry a01 = buf.Intersection(BND);
                if (a01 != null)
                {
                    for (int i = 0; i < a01.NumGeometries; i++)
                    {
                        pls.Add(a01.GetGeometryN(i));
                    }
                }
                buf = CURVE.Buffer(SPC * (double)ik, bpLINHAS);

                ik += 1;
            }

            return pls;
        }

        /// <summary>
        /// Offsets CURVE by its distance to COO on whichever side is nearer COO and returns the
        /// coordinates of that one-sided buffer's first part, curve edge included. The signed
        /// distance goes to DIST_FURROWS: positive for the side a positive single-sided buffer
        /// covers, negative for the other.
        /// </summary>
        public static List<Coordinate> AGK_CVR_SBUFFER(LineString CURVE, Coordinate COO)
        {
            List<Coordinate> rsp = new List<Coordinate>();

            BufferParameters bpLINHAS = new BufferParameters
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round
            };


            // Only the X and Y of COO are used.
            Point pt = new Point(COO.X, COO.Y);

            double dis = pt.Distance(CURVE);
            BufferOp bf = new BufferOp(CURVE, bpLINHAS);
            
            Geometry buf1 = bf.GetResultGeometry(dis);
            Geometry buf2 = bf.GetResultGeometry(-dis);

            // On a tie the negative side is chosen.
            if (pt.Distance(buf1) < pt.Distance(buf2))
            {
                rsp = (buf1.GetGeometryN(0).Coordinates.ToList());
                DIST_FURROWS = dis;
            }
            else
            {
                rsp = (buf2.GetGeometryN(0).Coordinates.ToList());
                DIST_FURROWS = -dis;
            }

            return rsp;
        }
    }
}
