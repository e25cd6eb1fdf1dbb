/*
 * Loads display colours from an XML settings file, reads and writes string values under a fixed
 * per-user registry key, and builds contour lines from scattered XYZ points. AGE_CREATE_CONTOURS
 * drops repeated XY positions, thins large sets to about 75000 points, triangulates them with the
 * NetTopologySuite Delaunay builder, cuts each triangle at every multiple of DV through
 * Ponto_na_Cota, groups the cut segments by level and passes each group to AGK_JOIN_LINES.
 * OLD_AGE_CREATE_CONTOURS takes the same path with its own array-based incremental triangulation
 * and extract_isolines, and its segments carry Z 0 instead of a level. The colour reader fills the
 * static RGB_ fields of this class.
 */
using AGK_Translation_Loader;
using Microsoft.Win32;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace AGE
{

    public partial class AGENGINE
    {
        /// <summary>
        /// Reads "r,g,b" strings for ten named colours from an XML file and stores them as Color
        /// values in the static RGB_ fields.
        /// </summary>
        public static void AGE_READ_OPTIONS()
        {
            XmlTextReader xr = null;
            // Any colour whose element is absent from the file keeps this default and ends up as
            // black (0,0,0).
            string _color_fields = "0,0,0";
            string _color_guidelines = "0,0,0";
            string _color_croplines = "0,0,0";
            string _color_optimized_guidelines = "0,0,0";
            string _color_terraces = "0,0,0";
            string _color_covered = "0,0,0";
            string _color_contours = "0,0,0";
            string _color_field_points = "0,0,0";
            string _color_field_lines = "0,0,0";
            string _color_field_polygons = "0,0,0";

            try
            {
                // Only each node's body is guarded below, so if the file is missing or malformed,
                // xr.Read throws out of the method and no RGB_ field is set; the finally block
                // still closes the reader.
                xr = new XmlTextReader("c:\\tecgraf\\agengine\\config\\CFG\\DEFAULT.CFG");
                xr.WhitespaceHandling = WhitespaceHandling.None;
                string strcurrnode = "";
                while (xr.Read())
                {
                    try
                    {
                        switch (xr.NodeType)
                        {
                            case XmlNodeType.Element:
                                // The most recent element name decides which colour the next text
                                // node belongs to. Unknown names are ignored, and if an element
                                // repeats, its last text wins.
                                strcurrnode = xr.Name;
                                break;
                            case XmlNodeType.Text:
                                switch (strcurrnode)
                                {
                                    case "COLOR_FIELDS":
                                        _color_fields = xr.Value;
                                        break;
                                    case "COLOR_GUIDELINES":
                                        _color_guidelines = xr.Value;
                                        break;
                                    case "COLOR_CROPLINES":
                                        _color_croplines = xr.Value;
                                        break;
                                    case "COLOR_OPTIMIZED_GUIDELINES":
                                        _color_optimized_guidelines = xr.Value;
                                        break;
                                    case "COLOR_TERRACES":
                                        _color_terraces = xr.Value;
                                        break;
                                    case "COLOR_COVERED":
                                        _color_covered = xr.Value;
                                        break;
                                    case "COLOR_CONTOURS":
                                        _color_contours = xr.Value;
                                        break;
                                    case "COLOR_FIELD_POINTS":
                                        _color_field_points = xr.Value;
                                        break;
                                    case "COLOR_FIELD_LINES":
                                        _color_field_lines = xr.Value;
                                        break;
                                    case "COLOR_FIELD_POLYGONS":
                                        _color_field_polygons = xr.Value;
                                        break;
                                }
                                break;
                        }
                    }
                    catch { }

                }
                // Each value must hold at least three comma-separated integers; "255,128,0" gives
                // R 255, G 128, B 0, and extra parts are ignored. A non-number, fewer than three
                // parts or a component outside 0 to 255 throws out of the method, so the fields
                // assigned before the failing colour keep their new values and the later ones stay
                // unchanged.
                int rcolor = Convert.ToInt32(_color_fields.Split(',')[0]), gcolor = Convert.ToInt32(_color_fields.Split(',')[1]), bcolor = Convert.ToInt32(_color_fields.Split(',')[2]);
                RGB_FIELDS = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_guidelines.Split(',')[0]); gcolor = Convert.ToInt32(_color_guidelines.Split(',')[1]); bcolor = Convert.ToInt32(_color_guidelines.Split(',')[2]);
                RGB_GUIDELINES = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_croplines.Split(',')[0]); gcolor = Convert.ToInt32(_color_croplines.Split(',')[1]); bcolor = Convert.ToInt32(_color_croplines.Split(',')[2]);
                RGB_CROPLINES = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_optimized_guidelines.Split(',')[0]); gcolor = Convert.ToInt32(_color_optimized_guidelines.Split(',')[1]); bcolor = Convert.ToInt32(_color_optimized_guidelines.Split(',')[2]);
                RGB_OPTIMIZED_GUIDELINES = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_terraces.Split(',')[0]); gcolor = Convert.ToInt32(_color_terraces.Split(',')[1]); bcolor = Convert.ToInt32(_color_terraces.Split(',')[2]);
                RGB_TERRACES = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_contours.Split(',')[0]); gcolor = Convert.ToInt32(_color_contours.Split(',')[1]); bcolor = Convert.ToInt32(_color_contours.Split(',')[2]);
                RGB_CONTOURS = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_covered.Split(',')[0]); gcolor = Convert.ToInt32(_color_covered.Split(',')[1]); bcolor = Convert.ToInt32(_color_covered.Split(',')[2]);
                RGB_COVERED = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_field_points.Split(',')[0]); gcolor = Convert.ToInt32(_color_field_points.Split(',')[1]); bcolor = Convert.ToInt32(_color_field_points.Split(',')[2]);
                RGB_FIELD_POINTS = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_field_lines.Split(',')[0]); gcolor = Convert.ToInt32(_color_field_lines.Split(',')[1]); bcolor = Convert.ToInt32(_color_field_lines.Split(',')[2]);
                RGB_FIELD_LINES = Color.FromArgb(rcolor, gcolor, bcolor);
                rcolor = Convert.ToInt32(_color_field_polygons.Split(',')[0]); gcolor = Convert.ToInt32(_color_field_polygons.Split(',')[1]); bcolor = Convert.ToInt32(_color_field_polygons.Split(',')[2]);
                RGB_FIELD_POLYGONS = Color.FromArgb(rcolor, gcolor, bcolor);

            }
            finally
            {
                xr?.Close();
            }
        }


        /// <summary>
        /// Returns the registry value KEYNAME as text, or DEFAULTVALUE when the value is absent or
        /// any registry error is caught.
        /// </summary>
        public static string AGE_GETKEY(string KEYNAME, string DEFAULTVALUE)
        {
            string result = DEFAULTVALUE;

            try
            {
                RegistryKey __key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Teltano\AgEngine");
                if (__key != null)
                {
                    // A key that exists but lacks this value returns DEFAULTVALUE without storing
                    // it.
                    if (__key.GetValue(KEYNAME) != null)
                    {
                        result = __key.GetValue(KEYNAME).ToString();
                    }
                }
                else
                {
                    // When the key itself is absent, it is created and DEFAULTVALUE is stored, so
                    // the next call finds the value; this call still returns DEFAULTVALUE.
                    RegistryKey __key2 = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Teltano\AgEngine");
                    __key2.SetValue(KEYNAME, DEFAULTVALUE);
                }
                __key.Close();
            }
            catch
            {
                result = DEFAULTVALUE;
            }

            return result;
        }

        /// <summary>
        /// Creates the key if needed and overwrites KEYNAME. Nothing is caught here, so registry
        /// errors reach the caller.
        /// </summary>
        public static void AGE_SETKEY(string KEYNAME, string VALUE)
        {
            RegistryKey __key2 = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Teltano\AgEngine");
            __key2.SetValue(KEYNAME, VALUE);
        }

        /// <summary>
        /// Builds contour polylines at every multiple of DV that the surface reaches, one CNIVEL
        /// per joined line, with COTA set to its level. An empty result is returned after a warning
        /// box.
        /// </summary>
        public static List<CNIVEL> AGE_CREATE_CONTOURS(List<CoordinateZ> PTLST, double DV, double MAXSZ)
        {
            // Points whose X and Y agree to five decimals collapse into the first one met, keeping
            // its Z: (1.000001, 2, 10) and (1.000004, 2, 12) leave only the Z 10 point. This keeps
            // coincident sites out of the triangulation.
            PTLST = PTLST.GroupBy(x => new { x = Math.Round(x.X, 5), y = Math.Round(x.Y, 5) }).Select(g => g.First()).ToList();
            var temp_pts = new List<CoordinateZ>();
            if (PTLST.Count > 75000)
            {
                // Walks the list in fractional steps and keeps the point at each new whole index:
                // 150000 points give step 2 and keep indices 0, 2, 4 and so on, 75000 in all.
                double step = (double)PTLST.Count / 75000;
                int last_idx = -1;
                double pos = 0;
                while (pos < PTLST.Count)
                {
                    if (Math.Truncate(pos) > last_idx)
                    {
                        last_idx = Convert.ToInt32(Math.Truncate(pos));
                        temp_pts.Add(PTLST[last_idx]);
                    }
                    pos = pos + step;
                }
                PTLST = temp_pts;
            }


            var dtb_ = new DelaunayTriangulationBuilder();
            dtb_.SetSites(PTLST.ToArray());
            dtb_.Tolerance = 0;
            // Each triangle comes back as a polygon whose closed ring repeats its first vertex, so
            // the first three coordinates are its corners.
            var triagulat_ = dtb_.GetTriangles(GeometryFactory.Default);
            var trechos = new List<TRECHO>();

            foreach (var triangle in triagulat_)
            {
                var V1 = new CoordinateZ(triangle.Coordinates[0].X, triangle.Coordinates[0].Y, triangle.Coordinates[0].Z);
                var V2 = new CoordinateZ(triangle.Coordinates[1].X, triangle.Coordinates[1].Y, triangle.Coordinates[1].Z);
                var V3 = new CoordinateZ(triangle.Coordinates[2].X, triangle.Coordinates[2].Y, triangle.Coordinates[2].Z);
                double minz = Math.Min(Math.Min(V1.Z, V2.Z), V3.Z);
                double maxz = Math.Max(Math.Max(V1.Z, V2.Z), V3.Z);
                double minv1v2 = Math.Min(V1.Z, V2.Z);
                double maxv1v2 = Math.Max(V1.Z, V2.Z);
                double minv2v3 = Math.Min(V2.Z, V3.Z);
                double maxv2v3 = Math.Max(V2.Z, V3.Z);
                double minv3v1 = Math.Min(V3.Z, V1.Z);
                double maxv3v1 = Math.Max(V3.Z, V1.Z);

                // Starts at the smallest multiple of DV at or above the lowest corner: minz 12.3
                // and DV 5 give 10, which is below 12.3, so the start is 15. Truncation toward
                // zero also works for negative values: minz -7 gives -5.
                double _curr_elev = Math.Truncate(minz / DV) * DV;
                if (_curr_elev < minz)
                {
                    _curr_elev = (Math.Truncate(minz / DV) + 1) * DV;
                }
                // Each level is a whole multiple of DV, computed afresh rather than summed, so
                // every triangle gives the same value for it and the grouping below keeps it whole.
                for (double _elev = _curr_elev; _elev <= maxz; _elev = (Math.Round(_elev / DV) + 1) * DV)
                {
                    // Bit 1 marks edge V1-V2, bit 2 V2-V3 and bit 4 V3-V1, each when the level
                    // lies within that edge's Z range, ends included. A level between the lowest
                    // and highest corners always lies within the edge joining them and at least
                    // one other edge, so bt is 3, 5, 6 or 7.
                    int bt = 0;
                    if (_elev >= minv1v2 && _elev <= maxv1v2) bt++;
                    if (_elev >= minv2v3 && _elev <= maxv2v3) bt += 2;
                    if (_elev >= minv3v1 && _elev <= maxv3v1) bt += 4;
                    var xsects = new List<CoordinateZ>();
                    var curr_pt1 = new CoordinateZ(0, 0, 0);
                    switch (bt)
                    {
                        case 3:
                            curr_pt1 = Ponto_na_Cota(V1, V2, _elev);
                            xsects.Add(curr_pt1);
                            curr_pt1 = Ponto_na_Cota(V2, V3, _elev);
                            xsects.Add(curr_pt1);
                            break;
                        case 5:
                            curr_pt1 = Ponto_na_Cota(V1, V2, _elev);
                            xsects.Add(curr_pt1);
                            curr_pt1 = Ponto_na_Cota(V3, V1, _elev);
                            xsects.Add(curr_pt1);
                            break;
                        case 6:
                            curr_pt1 = Ponto_na_Cota(V2, V3, _elev);
                            xsects.Add(curr_pt1);
                            curr_pt1 = Ponto_na_Cota(V3, V1, _elev);
                            xsects.Add(curr_pt1);
                            break;
                        // All three edges match when the level passes through a vertex, so that
                        // vertex is found twice and the repeat, compared within 1e-6, is skipped.
                        // Example: V1 at 10, V2 at 5, V3 at 15 and level 10 give V1 once plus the
                        // crossing on V2-V3. A side lying on the level also matches all three,
                        // and only the triangle below it keeps it, so it is drawn once: V1 and V2
                        // at 10 with V3 at 0 give V1-V2, and with V3 at 20 nothing.
                        case 7:
                            if (minz == _elev) break;
                            curr_pt1 = Ponto_na_Cota(V1, V2, _elev);
                            xsects.Add(curr_pt1);
                            curr_pt1 = Ponto_na_Cota(V2, V3, _elev);
                            if (!xsects.Exists(p => p.Distance(curr_pt1) < 1e-6)) xsects.Add(curr_pt1);
                            curr_pt1 = Ponto_na_Cota(V3, V1, _elev);
                            if (!xsects.Exists(p => p.Distance(curr_pt1) < 1e-6)) xsects.Add(curr_pt1);
                            break;
                    }
                    // Only a level that crosses the triangle in a real segment gives two distinct
                    // points; a level touching just one corner gives fewer and is skipped.
                    if (xsects.Count == 2)
                    {
                        var adicao = new TRECHO();
                        adicao.COTA = _elev;
                        adicao.P1 = xsects[0];
                        adicao.P2 = xsects[1];
                        trechos.Add(adicao);
                    }
                }
            }
            // Sorting by COTA brings all segments of one level together, so the loop below can cut
            // the list wherever the value changes.
            trechos = trechos.OrderBy(x => x.COTA).ToList();
            var listanivel = new List<List<List<CoordinateZ>>>();
            var resultantes = new List<CNIVEL>();
            // Exact equality is enough because every triangle computes each level by the same
            // formula. If the first level is 0, it goes through the else branch into the
            // still-empty clinha, which gives the same result.
            double vcotaatual = 0;
            var clinha = new List<List<CoordinateZ>>();
            foreach (var trech in trechos)
            {
                if (trech.COTA != vcotaatual)
                {
                    if (clinha.Count > 0) listanivel.Add(clinha);
                    clinha = new List<List<CoordinateZ>>();
                    vcotaatual = trech.COTA;
                    clinha.Add(new List<CoordinateZ> { trech.P1, trech.P2 });
                }
                else
                {
                    clinha.Add(new List<CoordinateZ> { trech.P1, trech.P2 });
                }
            }
            if (clinha.Count > 0) listanivel.Add(clinha);
            for (int _nivel = 0; _nivel < listanivel.Count; _nivel++)
            {
                // AGK_JOIN_LINES receives one level's loose two-point segments; each list it
                // returns becomes a separate CNIVEL.
                foreach (var _coordslist in AGK_JOIN_LINES(listanivel[_nivel]))
                {
                    CNIVEL _cnivel = new CNIVEL();
                    _cnivel.COORDS = _coordslist;
                    // Ponto_na_Cota sets every point's Z to the level, so the first point of the
                    // group gives that level's value.
                    _cnivel.COTA = listanivel[_nivel][0][0].Z;
                    resultantes.Add(_cnivel);
                }
            }
            // An empty result, as when every point has the same height or too few points remain,
            // shows a translated warning before returning the empty list.
            if (resultantes.Count == 0) MessageBox.Show(I18n.TXT("@AGENGINE_006"), I18n.TXT("@AGENGINE_007"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return resultantes;
        }

        /// <summary>
        /// Finds the point on edge V1-V2 at height ELEV by linear interpolation along the
        /// horizontal distance. An end at ELEV comes back as it is, even when both ends are at ELEV.
        /// Otherwise V1.Z must differ from V2.Z, because equal heights give a zero slope and a
        /// non-finite distance. Example: V1 (0,0,10), V2 (4,3,20) and ELEV 15 give length 5,
        /// slope 2 and distance 2.5 along the V1-to-V2 bearing. The walk starts from the end at
        /// ELEV, else from the lower X (then Y), so a side shared by two triangles gives the same
        /// point from both.
        /// </summary>
        public static CoordinateZ Ponto_na_Cota(CoordinateZ V1, CoordinateZ V2, double ELEV)
        {
            if (V2.Z == ELEV || (V1.Z != ELEV && (V1.X > V2.X || (V1.X == V2.X && V1.Y > V2.Y)))) { var V0 = V1; V1 = V2; V2 = V0; }
            double distV1V2 = Math.Sqrt(Math.Pow(V1.X - V2.X, 2) + Math.Pow(V1.Y - V2.Y, 2));
            double um_rad = Math.Atan2(V2.Y - V1.Y, V2.X - V1.X);
            double slope = (V2.Z - V1.Z) / distV1V2;
            double dist_comp = V1.Z == ELEV ? 0 : (ELEV - V1.Z) / slope;
            // Moves dist_comp from V1 along the V1-to-V2 bearing um_rad, then gives the result the
            // level as its Z.
            Coordinate pt = PolarPoints(new Coordinate(V1.X, V1.Y), um_rad, dist_comp);
            return (new CoordinateZ(pt.X, pt.Y, ELEV));
        }

        /// <summary>
        /// Array-based variant: the same deduplication and thinning, an incremental circumcircle
        /// triangulation inside a large support triangle, then extract_isolines and AGK_JOIN_LINES.
        /// Fewer than three points give an empty list.
        /// </summary>
        public static List<List<Coordinate>> OLD_AGE_CREATE_CONTOURS(List<List<double>> PTLST, double DV, double MAXSZ)
        {
            PTLST = PTLST.GroupBy(x => new { x = Math.Round(x[0], 5), y = Math.Round(x[1], 5) }).Select(g => g.First()).ToList();
            var temp_pts = new List<List<double>>();
            if (PTLST.Count > 75000)
            {
                //Reduzir a densidade do conjunto de pontos
                double step = (double)PTLST.Count / 75000;
                int last_idx = -1;
                double pos = 0;
                while (pos < PTLST.Count)
                {
                    if (Math.Truncate(pos) > last_idx)
                    {
                        last_idx = Convert.ToInt32(Math.Truncate(pos));
                        temp_pts.Add(PTLST[last_idx]);
                    }
                    pos = pos + step;
                }
                PTLST = temp_pts;
            }

            int j;
            int dup = 0;
            int sucd = 0;
            int c = PTLST.Count;
            if (c < 3)
            {
                return new List<List<Coordinate>>();
            }

            // Point arrays have a fixed size of 76003; slots c, c+1 and c+2 receive the support
            // triangle's corners.
            double[] px = new double[76003];
            double[] py = new double[76003];
            double[] pz = new double[76003];
            int npts = 0;
            int pid;
            for (int _i = 0; _i < c; _i++)
            {
                px[_i] = PTLST[_i][0];
                py[_i] = PTLST[_i][1];
                pz[_i] = PTLST[_i][2];
                for (j = 0; j < _i; j++)
                {
                    if (px[_i] == px[j] && py[_i] == py[j])
                    {
                        _i--;
                        c--;
                        dup++;
                    }
                }
                npts++;
            }

            int ntri;
            // Triangle slots: corner indices, circumcentre (cpx, cpy) and the value rr that circum
            // returns. stpt1/stpt2 hold the directed edges of the triangles removed while
            // inserting one point.
            int[] pt1 = new int[152001];
            int[] pt2 = new int[152001];
            int[] pt3 = new int[152001];
            double[] cpx = new double[152001];
            double[] cpy = new double[152001];
            double[] rr = new double[152001];
            int[] stpt1 = new int[152001];
            int[] stpt2 = new int[152001];
            double x0 = px[0], xmax = x0, y0 = py[0], ymax = y0, z0 = pz[0], zmax = z0;
            double dx;
            double dy;
            for (int _i = 0; _i < c; _i++)
            {
                if (px[_i] < x0) x0 = px[_i];
                if (px[_i] > xmax) xmax = px[_i];
                if (py[_i] < y0) y0 = py[_i];
                if (py[_i] > ymax) ymax = py[_i];
                if (pz[_i] < z0) z0 = pz[_i];
                if (pz[_i] > zmax) zmax = pz[_i];
            }
            // IEEERemainder rounds the lowest Z to the nearest multiple of DV, not down: z0 12.3
            // with DV 5 gives 10, and z0 13.7 gives 15.
            z0 = z0 - Math.IEEERemainder(z0, DV);
            dx = xmax - x0;
            dy = ymax - y0;
            double dmx = (x0 + xmax) / 2.0;
            double dmy = (y0 + ymax) / 2.0;
            pid = c;
            // Three corners far beyond the bounding box, scaled by dx + dy, form one triangle that
            // encloses every input point. All later triangles grow from it.
            px[pid] = dmx - 90 * (dx + dy) - 100;
            py[pid] = dmy - 50.0 * (dx + dy) - 100;
            pz[pid] = 0.0;
            pt1[0] = pid;                    /* The support triangle */
            pid++;
            px[pid] = dmx + 90 * (dx + dy) + 100;
            py[pid] = dmy - 50.0 * (dx + dy) - 100;
            pz[pid] = 0.0;
            pt2[0] = pid;
            pid++;
            px[pid] = dmx;
            py[pid] = dmy + 100.0 * (dx + dy + 1.0);
            pz[pid] = 0.0;
            pt3[0] = pid;
            circum(px[pt1[0]], py[pt1[0]], px[pt2[0]], py[pt2[0]],
                    px[pt3[0]], py[pt3[0]], ref cpx[0], ref cpy[0], ref rr[0]);
            ntri = 1;

            // Each input point removes every triangle whose circumcircle holds it, then fills the
            // hole with triangles fanned from the point.
            for (int _i = 0; _i < c; _i++)
            {
                int st;
                int vpid;
                double cxx, cyy, cxd, cyd;
                st = 0;
                cxx = px[_i];
                cyy = py[_i];
                for (j = 0; j < ntri; j++)
                {    //ntri variando de acordo
                    cxd = cpx[j] - cxx;
                    cyd = cpy[j] - cyy;
                    // Compares the squared distance from the circumcentre with rr for triangle j.
                    if (cxd * cxd + cyd * cyd < rr[j])
                    {
                        stpt1[st] = pt1[j];
                        stpt2[st] = pt2[j];
                        st++;
                        stpt1[st] = pt2[j];
                        stpt2[st] = pt3[j];
                        st++;
                        stpt1[st] = pt3[j];
                        stpt2[st] = pt1[j];
                        st++;
                        // Moves the last triangle into slot j and steps j back, so the moved
                        // triangle is tested too and ntri shrinks without gaps.
                        ntri--;
                        pt1[j] = pt1[ntri];
                        pt2[j] = pt2[ntri];
                        pt3[j] = pt3[ntri];
                        cpx[j] = cpx[ntri];
                        cpy[j] = cpy[ntri];
                        rr[j] = rr[ntri];
                        j--;
                    }
                }
                // An edge shared by two removed triangles appears once in each direction; both
                // copies are marked -1, which leaves only the hole's outline.
                for (j = 0; j < st - 1; j++)
                {
                    for (vpid = j + 1; vpid < st; vpid++)
                    {
                        if (stpt1[j] == stpt2[vpid] && stpt2[j] == stpt1[vpid])
                        {
                            stpt1[j] = stpt1[vpid] = -1;
                            stpt2[j] = stpt2[vpid] = -1;
                        }
                    }
                }
                // Each outline edge joined to point _i becomes a new triangle. sucd counts the
                // calls where circum returns false, but the triangle is kept either way.
                for (j = 0; j < st; j++)
                {
                    if (stpt1[j] < 0 || stpt2[j] < 0) continue;
                    pt1[ntri] = stpt1[j];
                    pt2[ntri] = stpt2[j];
                    pt3[ntri] = _i;
                    if (!circum(px[pt1[ntri]], py[pt1[ntri]], px[pt2[ntri]], py[pt2[ntri]],
                                            px[pt3[ntri]], py[pt3[ntri]], ref cpx[ntri], ref cpy[ntri], ref rr[ntri])) sucd++;
                    ntri++;
                }
            }

            // Drops every triangle that uses a support corner (index c or above), with the same
            // swap-with-last removal, so only triangles on real points remain.
            for (int _i = 0; _i < ntri; _i++)
            {
                if (pt1[_i] >= c || pt2[_i] >= c || pt3[_i] >= c)
                {
                    ntri--;
                    pt1[_i] = pt1[ntri];
                    pt2[_i] = pt2[ntri];
                    pt3[_i] = pt3[ntri];
                    cpx[_i] = cpx[ntri];
                    cpy[_i] = cpy[ntri];
                    rr[_i] = rr[ntri];
                    _i--;
                }
            }

            // z0 and zmax limit the levels; MAXSZ is passed through to extract_isolines.
            var isolines = extract_isolines(c, ntri, px, py, pz, pt1, pt2, pt3, MAXSZ, z0, zmax, DV);
            var fulllist = new List<List<Coordinate>>();
            for (int _i = 0; _i < isolines.Count; _i++)
            {
                foreach (var _coordslist in AGK_JOIN_LINES(isolines[_i]))
                {
                    fulllist.Add(_coordslist);
                }
            }

            return fulllist;
        }

        /// <summary>
        /// Cuts each triangle at levels zmin, zmin + DV and so on, below zmax, and returns one list
        /// of two-point segments per level, in the order the levels first appear.
        /// </summary>
        public static List<List<List<CoordinateZ>>> extract_isolines(int npts, int ntri, double[] ptx, double[] pty, double[] ptz, int[] pt1, int[] pt2, int[] pt3, double MAXSZ, double zmin, double zmax, double DV)
        {
            var allpts = new List<List<double>>(); //VALORES INFORMADOS PELO USUÁRIO
            var vert = new List<List<List<double>>>(); //ARESTAS DOS TRIANGULOS (V1) (V2) e (V3)
            for (int i = 0; i < npts; i++)
            {
                allpts.Add(new List<double> { ptx[i], pty[i], ptz[i] });
            }
            var cotas = new List<double>();
            var retornolinhas = new List<List<List<CoordinateZ>>>();
            for (int i = 0; i < ntri; i++)
            {
                double v1v2 = Math.Sqrt(Math.Pow(allpts[pt1[i]][0] - allpts[pt2[i]][0], 2) + Math.Pow(allpts[pt1[i]][1] - allpts[pt2[i]][1], 2));
                double v2v3 = Math.Sqrt(Math.Pow(allpts[pt2[i]][0] - allpts[pt3[i]][0], 2) + Math.Pow(allpts[pt2[i]][1] - allpts[pt3[i]][1], 2));
                double v3v1 = Math.Sqrt(Math.Pow(allpts[pt3[i]][0] - allpts[pt1[i]][0], 2) + Math.Pow(allpts[pt3[i]][1] - allpts[pt1[i]][1], 2));
                double um_v1v2 = Math.Atan2(allpts[pt2[i]][1] - allpts[pt1[i]][1], allpts[pt2[i]][0] - allpts[pt1[i]][0]);
                double um_v2v3 = Math.Atan2(allpts[pt3[i]][1] - allpts[pt2[i]][1], allpts[pt3[i]][0] - allpts[pt2[i]][0]);
                double um_v3v1 = Math.Atan2(allpts[pt1[i]][1] - allpts[pt3[i]][1], allpts[pt1[i]][0] - allpts[pt3[i]][0]);
                int pos = 0;
                // Levels come from repeated addition starting at the same zmin for every triangle,
                // so a level has the same double value in every triangle and Contains/IndexOf find
                // it. A level equal to zmax is never reached.
                for (double _cota = zmin; _cota < zmax; _cota = _cota + DV)
                {
                    if (!cotas.Contains(_cota))
                    {
                        cotas.Add(_cota);
                        retornolinhas.Add(new List<List<CoordinateZ>>());
                        // pos points to this level's list in retornolinhas, which has one entry
                        // for each entry of cotas.
                        pos = cotas.Count - 1;
                    }
                    else
                    {
                        pos = cotas.IndexOf(_cota);
                    }

                    var pt_cota = new List<Coordinate>(); // (x0 y0 0)
                    // Only strict crossings count: a corner exactly on the level adds no point, so
                    // a level through a corner usually gives a single point and no segment.
                    if (allpts[pt1[i]][2] > _cota && allpts[pt2[i]][2] < _cota || allpts[pt2[i]][2] > _cota && allpts[pt1[i]][2] < _cota)
                    {
                        double slope = (allpts[pt2[i]][2] - allpts[pt1[i]][2]) / v1v2;
                        // Distance from pt1 along the edge to the level: corners at Z 10 and 20, 5
                        // apart horizontally, and level 15 give slope 2 and distance 2.5.
                        double dist_comp = (_cota - allpts[pt1[i]][2]) / slope;
                        var _p = PolarPoints(new Coordinate(allpts[pt1[i]][0], allpts[pt1[i]][1]), um_v1v2, dist_comp);
                        pt_cota.Add(_p);
                    }
                    if (allpts[pt2[i]][2] > _cota && allpts[pt3[i]][2] < _cota || allpts[pt3[i]][2] > _cota && allpts[pt2[i]][2] < _cota)
                    {
                        double slope = (allpts[pt3[i]][2] - allpts[pt2[i]][2]) / v2v3;
                        double dist_comp = (_cota - allpts[pt2[i]][2]) / slope;
                        var _p = PolarPoints(new Coordinate(allpts[pt2[i]][0], allpts[pt2[i]][1]), um_v2v3, dist_comp);
                        pt_cota.Add(_p);
                    }
                    if (allpts[pt3[i]][2] > _cota && allpts[pt1[i]][2] < _cota || allpts[pt1[i]][2] > _cota && allpts[pt3[i]][2] < _cota)
                    {
                        double slope = (allpts[pt1[i]][2] - allpts[pt3[i]][2]) / v3v1;
                        double dist_comp = (_cota - allpts[pt3[i]][2]) / slope;
                        var _p = PolarPoints(new Coordinate(allpts[pt3[i]][0], allpts[pt3[i]][1]), um_v3v1, dist_comp);
                        pt_cota.Add(_p);
                    }
                    if (pt_cota.Count == 2)
                    {
                        var _d = new List<CoordinateZ>();
                        // The segment keeps Z 0; its level is known only from its position in
                        // retornolinhas.
                        _d.Add(new CoordinateZ(pt_cota[0].X, pt_cota[0].Y, 0));
                        _d.Add(new CoordinateZ(pt_cota[1].X, pt_cota[1].Y, 0));
                        retornolinhas[pos].Add(_d);

                    }
                }
                if (v1v2 <= MAXSZ && v2v3 <= MAXSZ && v3v1 <= MAXSZ)
                {
                    vert.Add(new List<List<double>> { allpts[pt1[i]], allpts[pt2[i]], allpts[pt3[i]] });
                }
            }
            return retornolinhas;
        }

    }
}
