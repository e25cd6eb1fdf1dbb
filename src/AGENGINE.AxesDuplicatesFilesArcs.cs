/*
 * Geometry helpers built on NetTopologySuite coordinates. They derive axis lines and centre
 * polygons from cell outlines, snap a midline onto segments, flag duplicate points, lines and
 * polygons, read shapefiles through DotSpatial, save and load DAP_INFO lists as zipped JSON, and
 * turn circles, arcs and arc polylines into vertex lists. The methods touch no class fields and
 * chain only through return values: AGE_POLY2SEGS calls AGE_ARC2SEGS for each arc, and
 * AGE_WRITE_PROJECT calls AE_COMPRESS_AGX and then deletes the uncompressed file, which
 * AE_EXTRACT_AGX later unpacks. Removal results come back as bool lists parallel to the inputs, so
 * callers must keep input order to apply them.
 */
using DotSpatial.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using System.IO.Compression;

namespace AGE
{
    public partial class AGENGINE
    {
        // ==========================================  AGE_CVG2AXS
        public static List<List<Coordinate>> AGE_CVG2AXS(List<List<Coordinate>> LCVGS, int SENTIDO)
        {
            /// this function creates the axis lines for a convergence area
            /// 1) create bisectors for all wedges
            /// 2) join the bisectors into single lines and keep the set with fewer lines
            List<List<Coordinate>> REF1 = new List<List<Coordinate>>();
            List<List<Coordinate>> REF2 = new List<List<Coordinate>>();

            List<string> REF1_ID = new List<string>();
            List<string> REF2_ID = new List<string>();

            // Counter for the per-cell ids, formatted as whole numbers (0, 1, 2, ...).
            double I = 0;
            // Each cell needs at least four vertices, either after simplification or in its raw
            // form, because CV_FLAT[0] to CV_FLAT[3] are read below.
            foreach (List<Coordinate> CV in LCVGS)
            {
                List<Coordinate> lseg = new List<Coordinate>();
                lseg.Add(CV.First());

                // Keeps a vertex only where the angle from included_angle is below 120 degrees, so
                // near-straight intermediate points are dropped. The comparison starts from the
                // last kept vertex. For a rectangle (0,0),(10,0),(10,5),(0,5),(0,0) every corner
                // is 90 degrees, giving lseg = (0,0),(10,0),(10,5),(0,5). The final vertex of CV
                // is never appended.
                for (int k = 2; k < CV.Count; k++)
                {
                    double anginc = included_angle(lseg.Last(), CV[k - 1], CV[k]);
                    if (anginc < 120 * Math.PI / 180)
                    {
                        lseg.Add(CV[k - 1]);
                    }
                }

                List<Coordinate> CV_FLAT = lseg;
                // With fewer than four sharp corners the simplified list cannot supply four edges,
                // so the unsimplified outline is used instead.
                if (lseg.Count < 4)
                {
                    CV_FLAT = CV;
                }

                //LINE 1 AND 3
                List<Coordinate> L1 = new List<Coordinate> { CV_FLAT[0], CV_FLAT[1] };
                // L1/L2 and L3/L4 are the two pairs of opposite edges of the four-corner outline.
                List<Coordinate> L2 = new List<Coordinate> { CV_FLAT[2], CV_FLAT[3] };

                //LINE 2 AND 4
                List<Coordinate> L3 = new List<Coordinate> { CV_FLAT[1], CV_FLAT[2] };
                List<Coordinate> L4 = new List<Coordinate> { CV_FLAT[3], CV_FLAT[0] };

                //BISSECTORS
                List<Coordinate> RFF1 = new List<Coordinate> {
                                                               new Coordinate(Math.Round((L1[0].X + L1[1].X) / 2,2),Math.Round((L1[0].Y + L1[1].Y) / 2,2)),
                                                               new Coordinate(Math.Round((L2[0].X + L2[1].X) / 2,2),Math.Round((L2[0].Y + L2[1].Y) / 2,2))
                                                             };

                // Each bisector joins the midpoints of two opposite edges, rounded to two
                // decimals. For the rectangle above, RFF1 runs (5,0) to (5,5) across the short
                // side, and RFF2 runs (10,2.5) to (0,2.5) along the long side.
                List<Coordinate> RFF2 = new List<Coordinate> {
                                                               new Coordinate(Math.Round((L3[0].X + L3[1].X) / 2,2),Math.Round((L3[0].Y + L3[1].Y) / 2,2)),
                                                               new Coordinate(Math.Round((L4[0].X + L4[1].X) / 2,2),Math.Round((L4[0].Y + L4[1].Y) / 2,2))
                                                             };

                REF1.Add(RFF1);
                REF2.Add(RFF2);

                REF1_ID.Add(I.ToString("0"));
                REF2_ID.Add(I.ToString("0"));

                I++;
            }

            // The two bisector families are chained into lines separately. The family that joins
            // into fewer lines is taken as the axis set.
            REF1 = AGK_JOIN_LINES_SIMPLE(REF1);
            REF2 = AGK_JOIN_LINES_SIMPLE(REF2);

            List<List<Coordinate>> NEW_REF = new List<List<Coordinate>>();
            // On a tie the second family (edges 1-2 and 3-0) is returned.
            if (REF1.Count < REF2.Count)
            {
                NEW_REF = REF1;
            }
            else
            {
                NEW_REF = REF2;
            }

            return NEW_REF;
        }

        // ==========================================  AGE_POLYGONBYAXIS
        public static (List<Coordinate> REF1, List<Coordinate> REF2) AGE_POLYGONBYAXIS(List<Coordinate> REF1, List<Coordinate> REF2)
        {
            LineString AX = new LineString(REF1.ToArray());
            LineString AXN = new LineString(REF2.ToArray());
            // DST is the minimum distance between the two input lines. It is zero when they touch
            // or cross, which makes the buffer below empty.
            double DST = AX.Distance(AXN);
            // AGE_MIDLIN receives twice the gap between the lines, and its result PIV is returned
            // as the first tuple item.
            List<Coordinate> PIV = AGE_MIDLIN(REF1, REF2, DST * 2);

            List<Coordinate> COORDS = new List<Coordinate> { };

            LineString MIDL = new LineString(PIV.ToArray());
            // The band is DST/4 on each side of the midline, so its width is half the gap. For
            // example, DST = 8 gives a band 4 units wide.
            Geometry POLY1 = MIDL.Buffer(DST / 4);
            if (POLY1 != null)
            {
                double CMP = 0;
                // COORDS stays empty unless some part of the buffer has positive area. Otherwise
                // it is filled from POLY1.Coordinates.
                for (int i = 0; i < POLY1.NumGeometries; i++)
                {
                    if (CMP < POLY1.GetGeometryN(i).Area)
                    {
                        CMP = POLY1.GetGeometryN(i).Area;
                        COORDS = POLY1.Coordinates.ToList();
                    }
                }
            }

            return (PIV, COORDS);

        }

        public static List<Coordinate> AGE_FIXGAPS(List<Coordinate> CMID, List<List<Coordinate>> LCSEGS)
        {
            List<Coordinate> CMID_FIXED = new List<Coordinate> { };
            List<LineString> LSEGS = new List<LineString> { };

            foreach (List<Coordinate> SEG in LCSEGS)
            {
                LineString LN = new LineString(SEG.ToArray());
                LSEGS.Add(LN);
            }

            for (int i = 1; i < CMID.Count; i++)
            {
                double ang = angpts(CMID[i - 1], CMID[i]);
                Coordinate CD1 = PolarPoints(CMID[i - 1], ang + Math.PI / 2, 1000);
                Coordinate CD2 = PolarPoints(CMID[i - 1], ang - Math.PI / 2, 1000);
                LineString LIN = new LineString(new List<Coordinate>() { CD1, CD2 }.ToArray());
                int cmp = 0;
                Coordinate PCROSS = null;
                foreach (LineString LSEG in LSEGS)
                {
                    if (LSEG.Intersects(LIN))
                    {
                        cmp++;
                        // Counting stops at the second crossing. PCROSS therefore always comes
                        // from the first crossing segment, and any count above one means the
                        // vertex is ambiguous.
                        if (cmp > 1)
                        {
                            break;
                        }

                        Geometry LPCROSS = LSEG.Intersection(LIN);
                        if (LPCROSS != null)
                        {
                            PCROSS = LPCROSS.Coordinate;
                        }
                    }
                }

                // With no crossing or several crossings, the original vertex is kept unchanged.
                if (cmp == 0 || cmp > 1)
                {
                    CMID_FIXED.Add(CMID[i - 1]);
                }
                else
                {
                    CMID_FIXED.Add(PCROSS);
                }
            }

            return CMID_FIXED;
        }
        //===  AGE_REMOVE_DUPLICATES =================================================== April/2023   06.1 MANTIS 06460
        public static (
                        List<bool> LPTS_RMV
                      , List<bool> LLIN_RMV
                      , List<bool> LPOL_RMV
                      , List<List<Coordinate>> LPTS_BUF
                      , List<List<Coordinate>> LPOL_BUF
                      )
                      AGE_REMOVE_DUPLICATES(int OPERACAO, List<Coordinate> LPTS, List<List<Coordinate>> LLIN, List<List<Coordinate>> LPOL, double TPTS, double TLIN, double TPOL, double MINLEN, double HIGRAD)
        {
            List<List<Coordinate>> LCTDBUFF = new List<List<Coordinate>> { };
            List<List<Coordinate>> LBUFPOL = new List<List<Coordinate>> { };

            // The three bool lists are parallel to LPTS, LLIN and LPOL. True marks an entry to
            // remove.
            List<bool> LPTS_RMV = new List<bool> { };
            List<bool> LLIN_RMV = new List<bool> { };
            List<bool> LPOL_RMV = new List<bool> { };
            List<Point> LPTSBNT = new List<Point> { };
            foreach (var CT in LPTS)
            {
                LPTSBNT.Add(new Point(CT));
            }

            // A PROGRESS window is shown for the whole run. Its bar is reset for each geometry
            // kind and closed before returning.
            PROGRESS NEWLOAD = new PROGRESS();
            NEWLOAD.Show();

            if (LPTSBNT.Count > 0)
            {
                NEWLOAD.andamento.Maximum = LPTSBNT.Count;
                NEWLOAD.andamento.Minimum = 0;
                NEWLOAD.txtAndamento.Text = "PROCESSING POINTS...";
                NEWLOAD.txtAndamento.Refresh();
            }

            for (int k = 0; k < LPTSBNT.Count; k++)
            {
                NEWLOAD.andamento.Value = k;
                bool PRESENTE = false;
                // Each point is compared only with later points, so in a group of duplicates every
                // member except the last is flagged. For example, with A≈B and C distinct, the
                // flags are A true, B false, C false.
                for (int i = k + 1; i < LPTSBNT.Count; i++)
                {
                    if (LPTSBNT[k].EqualsExact(LPTSBNT[i], TPTS))
                    {
                        PRESENTE = true;

                        if (OPERACAO == 2)
                        {
                            // In operation 2 every matching pair adds a marker shape. Buffer with
                            // one segment per quadrant gives a four-sided shape around the point,
                            // of radius HIGRAD.
                            LCTDBUFF.Add(LPTSBNT[k].Buffer(HIGRAD, 1).Coordinates.ToList());
                        }
                    }
                }

                if (PRESENTE)
                {
                    LPTS_RMV.Add(true);
                }
                else
                {
                    LPTS_RMV.Add(false);
                }

            }

            List<LineString> LPTSBNTLIN = new List<LineString> { };
            foreach (var CT in LLIN)
            {
                LPTSBNTLIN.Add(new LineString(CT.ToArray()));
            }

            if (LPTSBNTLIN.Count > 0)
            {
                NEWLOAD.andamento.Maximum = LPTSBNTLIN.Count;
                NEWLOAD.andamento.Minimum = 0;
                NEWLOAD.txtAndamento.Text = "PROCESSING LINES...";
                NEWLOAD.txtAndamento.Refresh();
            }

            // RMV collects indexes of later lines found to be covered. Their flags cannot be set
            // inside the loop because LLIN_RMV only has entries up to k.
            List<int> RMV = new List<int> { };

            for (int k = 0; k < LPTSBNTLIN.Count; k++)
            {
                NEWLOAD.andamento.Value = k;
                bool PRESENTE = false;
                // Flat end caps keep the tolerance band from extending past the ends of line k.
                Geometry LINBUFF = LPTSBNTLIN[k].Buffer(TLIN, EndCapStyle.Flat);
                for (int i = k + 1; i < LPTSBNTLIN.Count; i++)
                {
                    // IsWithinDistance is a quicker test that runs before the buffer intersection.
                    if (LPTSBNTLIN[k].IsWithinDistance(LPTSBNTLIN[i], TLIN) && LINBUFF.Intersects(LPTSBNTLIN[i]))
                    {
                        // DIFF is the part of line i that lies inside line k's tolerance band.
                        Geometry DIFF = LINBUFF.Intersection(LPTSBNTLIN[i]);
                        if (DIFF != null)
                        {
                            bool INCLUI = true;
                            // The 95% rule decides which line of the pair is redundant. For k of
                            // length 100 and i of length 40 lying along k, DIFF is about 40: that
                            // is not over 95, but it is over 38, so i is flagged through RMV. If
                            // instead DIFF exceeded 95, k itself would be flagged.
                            if (DIFF.Length > LPTSBNTLIN[k].Length * 0.95)
                            {
                                PRESENTE = true;
                                INCLUI = false;
                            }
                            else if (DIFF.Length > LPTSBNTLIN[i].Length * 0.95)
                            {
                                RMV.Add(i);
                                INCLUI = false;
                            }

                            if (OPERACAO == 2)
                            {


                                // In operation 2, each overlap part longer than MINLEN is buffered
                                // by HIGRAD. It goes to LCTDBUFF when the pair produced a removal,
                                // and to LBUFPOL when the overlap was only partial.
                                for (int j = 0; j < DIFF.NumGeometries; j++)
                                {
                                    if (DIFF.GetGeometryN(j).Length > MINLEN)
                                    {
                                        if (!INCLUI)
                                        {
                                            LCTDBUFF.Add(DIFF.GetGeometryN(j).Buffer(HIGRAD, 1).Coordinates.ToList());
                                        }
                                        else
                                        {
                                            LBUFPOL.Add(DIFF.GetGeometryN(j).Buffer(HIGRAD, 1).Coordinates.ToList());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (PRESENTE)
                {
                    LLIN_RMV.Add(true);
                }
                else
                {
                    LLIN_RMV.Add(false);
                }
            }

            // Applies the deferred flags. A line can be flagged both ways, and setting true twice
            // is harmless.
            foreach (var CT in RMV)
            {
                LLIN_RMV[CT] = true;
            }


            RMV = new List<int> { };

            List<Polygon> LPOLBNT = new List<Polygon> { };
            foreach (var CT in LPOL)
            {
                // A ring whose end is more than 0.05 from its start is closed by appending the
                // start point. The append changes the caller's list in LPOL.
                if (CT.Last().Distance(CT.First()) > 0.05)
                {
                    CT.Add(CT.First());
                }

                LinearRing LP = new LinearRing(CT.ToArray());
                LPOLBNT.Add(new Polygon(LP));
            }

            if (LPOLBNT.Count > 0)
            {
                NEWLOAD.andamento.Maximum = LPOLBNT.Count;
                NEWLOAD.andamento.Minimum = 0;
                NEWLOAD.txtAndamento.Text = "PROCESSING POLYGONS...";
                NEWLOAD.txtAndamento.Refresh();
            }
            for (int k = 0; k < LPOLBNT.Count; k++)
            {
                NEWLOAD.andamento.Value = k;
                bool PRESENTE = false;
                Geometry LINBUFF = LPOLBNT[k].Buffer(TPOL, EndCapStyle.Flat);
                for (int i = k + 1; i < LPOLBNT.Count; i++)
                {
                    if (LPOLBNT[k].IsWithinDistance(LPOLBNT[i], TPOL) && LINBUFF.Intersects(LPOLBNT[i]))
                    {
                        Geometry DIFF = LINBUFF.Intersection(LPOLBNT[i]);
                        if (DIFF != null)
                        {
                            bool INCLUI = true;
                            // For polygons, Length is the perimeter, so the 95% rule compares the
                            // perimeter of the overlap area with each polygon's perimeter.
                            if (DIFF.Length > LPOLBNT[k].Length * 0.95)
                            {
                                PRESENTE = true;
                                INCLUI = false;
                            }
                            else if (DIFF.Length > LPOLBNT[i].Length * 0.95)
                            {
                                RMV.Add(i);
                                INCLUI = false;
                            }
                            if (OPERACAO == 2)
                            {
                                for (int j = 0; j < DIFF.NumGeometries; j++)
                                {
                                    if (DIFF.GetGeometryN(j).Length > MINLEN)
                                    {
                                        if (INCLUI == false)
                                        {
                                            LCTDBUFF.Add(DIFF.GetGeometryN(j).Buffer(HIGRAD, 1).Coordinates.ToList());
                                        }
                                        else
                                        {
                                            LBUFPOL.Add(DIFF.GetGeometryN(j).Buffer(HIGRAD, 1).Coordinates.ToList());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (PRESENTE)
                {
                    LPOL_RMV.Add(true);
                }
                else
                {
                    LPOL_RMV.Add(false);
                }

            }

            // Same deferred flagging as for lines, applied to polygons marked while a lower index
            // was processed.
            foreach (var CT in RMV)
            {
                LPOL_RMV[CT] = true;
            }

            // The progress window is closed only on this normal path, after all three passes.
            NEWLOAD.Close();

            return (LPTS_RMV, LLIN_RMV, LPOL_RMV, LCTDBUFF, LBUFPOL);
        }
        // ==========================================  AGE_LOAD_SHP
        private static void FindAndReplace(Microsoft.Office.Interop.Word.Application fileOpen, object findText, object replaceWithText)
        {
            /// Options
            object matchCase = false;
            // The search is case-insensitive and matches whole words only.
            object matchWholeWord = true;
            object matchWildCards = false;
            object matchSoundsLike = false;
            object matchAllWordForms = false;
            object forward = true;
            object format = false;
            object matchKashida = false;

            object wrap = 2;
            // By Word's argument order, replace (1) goes in as Wrap and wrap (2) as Replace, which
            // replaces every match. The last four arguments all reuse matchKashida, so those
            // options are all false.
            object replace = 1;

            /// Execute Find and Replace
            fileOpen.Selection.Find.Execute(ref findText,
                                ref matchCase, ref matchWholeWord,
                                ref matchWildCards, ref matchSoundsLike,
                                ref matchAllWordForms, ref forward,
                                ref replace, ref format,
                                ref replaceWithText, ref wrap,
                                ref matchKashida, ref matchKashida,
                                ref matchKashida, ref matchKashida);
        }
        /// <summary>
        /// Returns the feature type name, a [name, type] pair for each attribute column, each
        /// feature's XY coordinates, each feature's attribute values as strings in column order,
        /// and one representative point per feature. Any exception is swallowed. The tuple then
        /// holds whatever was read before the failure, and TP stays "NULL" if the file could not be
        /// opened.
        /// </summary>
        public static (
                        string
                     , List<List<string>>
                     , List<List<Coordinate>>
                     , List<List<string>>
                     , List<Coordinate>
                     ) AGE_LOAD_SHP(string SHPFILE)
        {
            string TP = "NULL";
            List<Coordinate> DT = new List<Coordinate> { };
            List<List<Coordinate>> LDT = new List<List<Coordinate>> { };

            List<List<string>> COLS = new List<List<string>> { };
            List<List<string>> COLRECS = new List<List<string>> { };

            try
            {
                var fs = FeatureSet.Open(SHPFILE);
                TP = fs.FeatureType.ToString();
                for (int i = 0; i < fs.DataTable.Columns.Count; i++)
                {
                    COLS.Add(new List<string>() { fs.DataTable.Columns[i].ColumnName.ToString(), fs.DataTable.Columns[i].DataType.ToString() });
                }

                for (int i = 0; i < fs.Features.Count; i++)
                {
                    List<Coordinate> COORDS = new List<Coordinate> { };
                    foreach (var VERT in fs.Features[i].Coordinates)
                    {
                        // Only X and Y are copied, so any Z or M values are dropped.
                        COORDS.Add(new Coordinate(VERT.X, VERT.Y));
                    }
                    LDT.Add(COORDS);

                    Coordinate GETCENTROID = new Coordinate(fs.Features[i].Centroid().Coordinates[0].X, fs.Features[i].Centroid().Coordinates[0].Y);
                    // For point layers the point itself is used instead of the computed centroid.
                    if (TP == "Point")
                    {
                        GETCENTROID = COORDS.First();
                    }
                    DT.Add(GETCENTROID);

                    List<string> PG = new List<string> { };
                    for (int j = 0; j < COLS.Count; j++)
                    {
                        // Attribute row i is read for feature i, so the table rows are taken to be
                        // in feature order.
                        PG.Add(fs.DataTable.Rows[i][COLS[j][0]].ToString());
                    }
                    COLRECS.Add(PG);
                }
            }
            catch
            {
            }


            return (TP, COLS, LDT, COLRECS, DT);
        }
        // ==========================================  AGE_WRITE_PROJECT
        public static void AGE_WRITE_PROJECT(string ARQ, List<DAP_INFO> DAP_DATA)
        {
            /// this function writes all objects to the AGX file in Json format
            /// 
            string json = JsonConvert.SerializeObject(DAP_DATA);
            // The JSON is written with the platform's default encoding before compression.
            System.IO.File.WriteAllText(ARQ, json, Encoding.Default);

            if (File.Exists(ARQ))
            {
                // The uncompressed file is deleted after the .AGX archive is written next to it,
                // so only the archive remains.
                AE_COMPRESS_AGX(ARQ);
                File.Delete(ARQ);
            }
        }

        static string AE_COMPRESS_AGX(string sourceFileName)
        {
            // The archive takes the source name with an .AGX extension and holds one entry named
            // after the source file. An existing archive of that name is overwritten.
            using (ZipArchive archive = new ZipArchive(File.Create(Path.ChangeExtension(sourceFileName, ".AGX")), ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(sourceFileName, Path.GetFileName(sourceFileName));
            }

            return Path.ChangeExtension(sourceFileName, ".AGX");
        }

        public static List<AGENGINE.DAP_INFO> AE_EXTRACT_AGX(string AGXFILE)
        {
            using (ZipArchive archive = System.IO.Compression.ZipFile.Open(AGXFILE, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Every entry is extracted to the same fixed temp.agd file, overwriting each
                    // time, so with several entries only the last one is read.
                    entry.ExtractToFile("c:\\teltano\\agengine\\data\\" + "temp.agd", true);
                }
            }

            List<AGENGINE.DAP_INFO> DAP_DATA = new List<AGENGINE.DAP_INFO>();

            // Returns an empty list when no extracted file exists.
            if (File.Exists("c:\\teltano\\agengine\\data\\" + "temp.agd"))
            {
                DAP_DATA = JsonConvert.DeserializeObject<List<AGENGINE.DAP_INFO>>(File.ReadAllText("c:\\teltano\\agengine\\data\\" + "temp.agd"));
            }

            return DAP_DATA;
        }
        //#########################################################  CONVERTIONS OBJECT  ##### SEGMENTATION  #########################################################################################
        //LC02 ==  AGE_CIRC2SEGS , AGE_ARC2SEGS , AGE_POLY2SEGS ====================================================== March/2021 07.0
        public static List<Coordinate> AGE_CIRC2SEGS(AGE_GEOMETRY GEOM, double STEPANG, double STEPLEN)
        {
            List<Coordinate> ARC_SEG = new List<Coordinate> { };
            // ANGSTEP is the whole number of STEPANG steps that fit in a full turn, and A spreads
            // them evenly, so A is at least STEPANG. For example, STEPANG = 0.5 gives 12.566,
            // truncated to 12, so A = 0.5236 (30 degrees).
            double ANGSTEP = Math.Truncate(2 * Math.PI / STEPANG);
            double A = 2 * Math.PI / ANGSTEP;
            // Whether a point at exactly 2π is added depends on rounding in the accumulated sum.
            // If STEPANG exceeds 2π, ANGSTEP is 0, A is infinite, and only the point at angle 0 is
            // produced.
            for (double i = 0; i <= 2 * Math.PI; i += A)
            {
                ARC_SEG.Add(PolarPoints(GEOM.CENTRO, i, GEOM.RAIO));
            }
            return ARC_SEG;
        }

        public static List<Coordinate> AGE_ARC2SEGS(AGE_GEOMETRY GEOM, double STEPANG, double STEPLEN)
        {
            List<Coordinate> ARC_SEG = new List<Coordinate> { };
            // RAIO may be negative. Its absolute value is used, and the arc direction comes from
            // CCW alone.
            Coordinate PANG1 = PolarPoint(GEOM.CENTRO, GEOM.ANGINI, Math.Abs(GEOM.RAIO));
            Coordinate PANG2 = PolarPoint(GEOM.CENTRO, GEOM.ANGFIN, Math.Abs(GEOM.RAIO));
            double INCAND = included_angle(PANG1, GEOM.CENTRO, PANG2);
            // Example: INCAND = π/2 and STEPANG = 0.2 give 7.85, truncated to 7, so A = 0.2244 and
            // the arc has 6 interior points plus both ends.
            double ANGSTEP = Math.Truncate(INCAND / STEPANG);

            double A = INCAND / ANGSTEP; // diferenca de angulo entre os segmentos
            if (!GEOM.CCW)
            {
                A = -A;
            }

            Coordinate CHECK = PolarPoints(GEOM.CENTRO, GEOM.ANGINI + ANGSTEP * A, Math.Abs(GEOM.RAIO));
            // Stepping ANGSTEP times from ANGINI in the chosen direction should land on the end
            // point. If it misses by more than 0.01, the arc runs the long way round, so the step
            // count and A are recomputed from the reflex angle 2π - INCAND.
            if (CHECK.Distance(PANG2) > 0.01)
            {
                ANGSTEP = Math.Truncate((2 * Math.PI - INCAND) / STEPANG);
                A = (2 * Math.PI - INCAND) / ANGSTEP; // diferenca de angulo entre os segmentos
                if (!GEOM.CCW)
                {
                    A = -A;
                }
            }

            ARC_SEG.Add(PANG1);

            // Interior points go from 1 to ANGSTEP - 1. The exact end points PANG1 and PANG2
            // bracket them, so there is no drift at the ends. When STEPANG exceeds the swept
            // angle, ANGSTEP is 0 and only the two end points are returned.
            for (double i = 1; i < ANGSTEP + 0; i++)
            {
                ARC_SEG.Add(PolarPoints(GEOM.CENTRO, GEOM.ANGINI + i * A, Math.Abs(GEOM.RAIO)));
            }

            ARC_SEG.Add(PANG2);
            return ARC_SEG;
        }

        public static List<Coordinate> AGE_POLY2SEGS(List<AGE_GEOMETRY> POLYARCS, double STEPANG, double STEPLEN)
        {
            List<List<Coordinate>> POLY_SEG_ARC = new List<List<Coordinate>>();
            foreach (AGE_GEOMETRY PSG in POLYARCS)
            {
                // Pieces of type "A" are densified and pieces of type "L" are taken as stored.
                // Pieces of any other type are skipped.
                if (PSG.TIPO == "A")
                {
                    List<Coordinate> ARCSEGS = AGE_ARC2SEGS(PSG, STEPANG, STEPLEN);
                    POLY_SEG_ARC.Add(ARCSEGS);
                }

                if (PSG.TIPO == "L")
                {
                    POLY_SEG_ARC.Add(PSG.COORDS);
                }
            }

            // The pieces are chained in list order by AGK_EASY_JOIN.
            return AGK_EASY_JOIN(POLY_SEG_ARC);
        }

        public static List<Coordinate> AGE_MILTIVERTEX_LINE(Coordinate P1, Coordinate P2, double DIST)
        {
            List<Coordinate> MILTI = new List<Coordinate> { };
            double LEN = P1.Distance(P2);
            double AG = angpts(P1, P2);
            // When the length is at most DIST, the list is returned empty, without even the end
            // points.
            if (LEN > DIST)
            {
                // NSEG is the whole number of DIST steps, and CST spreads them evenly, so each
                // spacing is at least DIST. For a length of 10 and DIST = 3: NSEG = 3 and CST =
                // 3.333, giving points at 0, 3.33, 6.67 and 10, with P1 and P2 included.
                double NSEG = Convert.ToInt32(Math.Truncate(LEN / DIST));
                double CST = LEN / NSEG;
                for (int i = 0; i <= NSEG; i++)
                {
                    MILTI.Add(PolarPoints(P1, AG, CST * i));
                }
            }

            return MILTI;
        }
    }
}
