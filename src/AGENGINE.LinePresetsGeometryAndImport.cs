/*
 * Loads, saves and writes default line-generation presets, each stored as one semicolon-separated
 * line bound to WinForms controls. It also exports a rich text box to RTF and supplies 2D geometry
 * helpers: polar offsets, Bezier and cubic interpolation, distance along a polyline, angles,
 * segment intersection, circumcentre, one-sided offset curves and polygon assembly. AE_READ_MAPS
 * samples a grid over a rectangle, reprojects it to EPSG 4326, queries an elevation web service
 * and reprojects the answers back with heights. AE_READ_KML reads each coordinates element of a
 * KML or KMZ and reprojects the rings. AE_SAVE_LINES, AE_DEFAULT_LINES and AE_LOAD_LINES share one
 * field order, so they must change together.
 */
using BitMiracle.LibTiff.Classic;
    using NetTopologySuite;
    using NetTopologySuite.Algorithm;
    using NetTopologySuite.Algorithm.Locate;

    using NetTopologySuite.Geometries;
    using NetTopologySuite.Operation;
    using NetTopologySuite.Operation.Buffer;
    using NetTopologySuite.Operation.Union;
    using NetTopologySuite.Precision;
    using System;
    using System.Collections.Generic;
    using Tecgraf.GeoAPI;
    using System.Linq;
    using System.Windows.Forms;
    using AGK_Translation_Loader;
    using System.IO;
    using System.Xml;
    using System.Net;
    using System.IO.Compression;
    using System.Runtime.Remoting;
using ImageMagick;
using AGE;
namespace AGE
{
    public partial class AGENGINE
    {
        public static void AE_LOAD_LINES(RadioButton rbG, RadioButton rbGC, RadioButton rbC, NumericUpDown nrEspCurvas, NumericUpDown nrLinhas, NumericUpDown nrEspac, NumericUpDown nrPassadas, NumericUpDown nrVertices, CheckBox chkVertices, CheckBox chkRound, NumericUpDown nrCarreadores, CheckBox chkCarreadores, RadioButton rbNone, RadioButton rbBegin, RadioButton rbSimm)
        {
            using (OpenFileDialog open = new OpenFileDialog())
            {
                open.InitialDirectory = "c:\\teltano\\agengine\\config\\LIN\\";
                open.Filter = "LIN Files (*.LIN)|*.LIN";
                open.FilterIndex = 2;
                open.RestoreDirectory = true;

                if (open.ShowDialog() == DialogResult.OK)
                {
                    using (StreamReader sr = new StreamReader(open.FileName))
                    {
                        // Only the first line of the file is read. It must hold at least nine
                        // semicolon-separated fields (indices 0 to 8). Fields 9 to 12 are
                        // optional: when the line is shorter, the matching controls keep their
                        // current state.
                        string[] CONFIG = sr.ReadLine().Split(new char[] { ';' });
                        // Fields 0, 1 and 2 are flags for the three radio buttons, where 1 means
                        // checked and any other integer means unchecked. A field that is not an
                        // integer makes Convert.ToInt32 throw.
                        if (Convert.ToInt32(CONFIG[0], INVARIANT) == 1)
                        {
                            rbG.Checked = true;
                        }
                        else
                        {
                            rbG.Checked = false;
                        }
                        if (Convert.ToInt32(CONFIG[1], INVARIANT) == 1)
                        {
                            rbGC.Checked = true;
                        }
                        else
                        {
                            rbGC.Checked = false;
                        }
                        if (Convert.ToInt32(CONFIG[2], INVARIANT) == 1)
                        {
                            rbC.Checked = true;
                        }
                        else
                        {
                            rbC.Checked = false;
                        }
                        // Numbers are parsed with INVARIANT, so they must use a dot decimal
                        // separator, as AE_SAVE_LINES writes them. NumericUpDown.Value throws if
                        // the parsed value falls outside the control's Minimum and Maximum.
                        nrEspCurvas.Value = Convert.ToDecimal(Convert.ToDouble(CONFIG[3], INVARIANT));
                        nrLinhas.Value = Convert.ToDecimal(Convert.ToDouble(CONFIG[4], INVARIANT));
                        nrEspac.Value = Convert.ToDecimal(Convert.ToDouble(CONFIG[5], INVARIANT));
                        nrPassadas.Value = Convert.ToDecimal(Convert.ToDouble(CONFIG[6], INVARIANT));
                        nrVertices.Value = Convert.ToDecimal(Convert.ToDouble(CONFIG[7], INVARIANT));
                        // Field 8 both ticks the vertices checkbox and enables or disables the
                        // vertex count control, so the two stay consistent after loading.
                        if (Convert.ToInt32(CONFIG[8], INVARIANT) == 1)
                        {
                            chkVertices.Checked = true;
                            nrVertices.Enabled = true;
                        }
                        else
                        {
                            chkVertices.Checked = false;
                            nrVertices.Enabled = false;
                        }
                        if (CONFIG.Length >= 10)
                        {
                            if (Convert.ToInt32(CONFIG[9], INVARIANT) == 1)
                            {
                                chkRound.Checked = true;
                            }
                            else
                            {
                                chkRound.Checked = false;
                            }
                        }
                        if (CONFIG.Length >= 11)
                        {
                            // Field 10 drives the carreadores checkbox and the enabled state of
                            // its count box, in the same way field 8 does for vertices.
                            if (Convert.ToInt32(CONFIG[10], INVARIANT) == 1)
                            {
                                chkCarreadores.Checked = true;
                                nrCarreadores.Enabled = true;
                            }
                            else
                            {
                                chkCarreadores.Checked = false;
                                nrCarreadores.Enabled = false;
                            }
                        }
                        if (CONFIG.Length >= 12)
                        {
                            nrCarreadores.Value = Convert.ToDecimal(Convert.ToDouble(CONFIG[11], INVARIANT));
                        }
                        // Field 12 is compared as trimmed text. "0", "1" and "2" select none,
                        // begin or simm. Any other value leaves all three radio buttons as they
                        // were.
                        if (CONFIG.Length >= 13)
                        {
                            if (CONFIG[12].Trim() == "0")
                            {
                                rbNone.Checked = true;
                            }
                            if (CONFIG[12].Trim() == "1")
                            {
                                rbBegin.Checked = true;
                            }
                            if (CONFIG[12].Trim() == "2")
                            {
                                rbSimm.Checked = true;
                            }
                        }
                        sr.Close();
                    }
                }
            }
            
        }

        public static void AE_SAVE_LINES(RadioButton rbG, RadioButton rbGC, RadioButton rbC, NumericUpDown nrEspCurvas, NumericUpDown nrLinhas, NumericUpDown nrEspac, NumericUpDown nrPassadas, NumericUpDown nrVertices, CheckBox chkVertices, CheckBox chkRound, NumericUpDown nrCarreadores, CheckBox chkCarreadores, RadioButton rbNone, RadioButton rbBegin, RadioButton rbSimm)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "LIN Files (*.LIN)|*.LIN";
            save.FilterIndex = 2;
            save.RestoreDirectory = true;
            save.InitialDirectory = "c:\\teltano\\agengine\\config\\LIN\\";
            if (save.ShowDialog() == DialogResult.OK)
            {
                // Each flag starts as "0" and becomes "1" only when its control is checked, giving
                // the 0/1 values that AE_LOAD_LINES tests with == 1.
                string G = "0";
                string GC = "0";
                string C = "0";
                string VERTICES = "0";
                string ROUND = "0";
                string CARREADORES = "0";

                if (rbG.Checked)
                {
                    G = "1";
                }
                if (rbGC.Checked)
                {
                    GC = "1";
                }
                if (rbC.Checked)
                {
                    C = "1";
                }
                if (chkVertices.Checked)
                {
                    VERTICES = "1";
                }
                if (chkRound.Checked)
                {
                    ROUND = "1";
                }
                if (chkCarreadores.Checked)
                {
                    CARREADORES = "1";
                }

                // This value encodes the none/begin/simm choice as 0, 1 or 2, matching field 12 in
                // AE_LOAD_LINES. If both rbBegin and rbSimm were checked, the later test wins and
                // gives "2".
                string HEADER = "0";
                if (rbBegin.Checked)
                {
                    HEADER = "1";
                }
                if (rbSimm.Checked)
                {
                    HEADER = "2";
                }

                // The field order is 13 values: G, GC, C, curve spacing, lines, spacing, passes,
                // vertices, vertices flag, round flag, carreadores flag, carreadores count,
                // header. For example, G selected with spacing 2.5 writes "1;0;0;2.5000;..." and
                // ends with the header digit and no trailing semicolon.
                string str = "";
                str = str + G + ";";
                str = str + GC + ";";
                str = str + C + ";";
                // Values are formatted with INVARIANT so the dot separator round-trips through the
                // INVARIANT parse in AE_LOAD_LINES. The four-decimal fields keep more precision
                // than the two-decimal ones.
                str = str + nrEspCurvas.Value.ToString("0.0000", INVARIANT) + ";";
                str = str + nrLinhas.Value.ToString("0.00", INVARIANT) + ";";
                str = str + nrEspac.Value.ToString("0.0000", INVARIANT) + ";";
                str = str + nrPassadas.Value.ToString("0.00", INVARIANT) + ";";
                str = str + nrVertices.Value.ToString("0.00", INVARIANT) + ";";
                str = str + VERTICES  + ";";
                str = str + ROUND + ";";
                str = str + CARREADORES + ";";                
                str = str + nrCarreadores.Value.ToString("0.00", INVARIANT) + ";";
                str += HEADER;

                // StreamWriter creates or overwrites the chosen file, so saving onto an existing
                // preset replaces its single line.
                using (StreamWriter sw = new StreamWriter(save.FileName))
                {
                    sw.WriteLine(str);
                    sw.Close();
                }
            }
        }

        public static void AE_DEFAULT_LINES(RadioButton rbG, RadioButton rbGC, RadioButton rbC, NumericUpDown nrEspCurvas, NumericUpDown nrLinhas, NumericUpDown nrEspac, NumericUpDown nrPassadas, NumericUpDown nrVertices, CheckBox chkVertices, CheckBox chkRound, NumericUpDown nrCarreadores, CheckBox chkCarreadores, RadioButton rbNone, RadioButton rbBegin, RadioButton rbSimm)
        {            
            // This builds exactly the same 13-field line as AE_SAVE_LINES, but writes it to a
            // fixed DEFAULT.LIN path without showing a dialog.
            string G = "0";
            string GC = "0";
            string C = "0";
            string VERTICES = "0";
            string ROUND = "0";
            string CARREADORES = "0";
            if (rbG.Checked)
            {
                G = "1";
            }
            if (rbGC.Checked)
            {
                GC = "1";
            }
            if (rbC.Checked)
            {
                C = "1";
            }
            if (chkVertices.Checked)
            {
                VERTICES = "1";
            }
            if (chkRound.Checked)
            {
                ROUND = "1";
            }
            if (chkCarreadores.Checked)
            {
                CARREADORES = "1";
            }

            string HEADER = "0";
            if (rbBegin.Checked)
            {
                HEADER = "1";
            }
            if (rbSimm.Checked)
            {
                HEADER = "2";
            }

            string str = "";
            str = str + G + ";";
            str = str + GC + ";";
            str = str + C + ";";
            str = str + nrEspCurvas.Value.ToString("0.0000", INVARIANT) + ";";
            str = str + nrLinhas.Value.ToString("0.00", INVARIANT) + ";";
            str = str + nrEspac.Value.ToString("0.0000", INVARIANT) + ";";
            str = str + nrPassadas.Value.ToString("0.00", INVARIANT) + ";";
            str = str + nrVertices.Value.ToString("0.00", INVARIANT) + ";";
            str = str + VERTICES + ";";
            str = str + ROUND + ";";
            str = str + CARREADORES + ";";            
            str = str + nrCarreadores.Value.ToString("0.00", INVARIANT) + ";";
            str += HEADER;

            // The default preset file is overwritten each time. The localized confirmation message
            // appears only after the line has been written.
            using (StreamWriter sw = new StreamWriter("c:\\teltano\\agengine\\config\\lin\\DEFAULT.LIN"))
            {
                sw.WriteLine(str);
                sw.Close();
                MessageBox.Show(I18n.TXT("@AGENGINE_008"));
            }

        }

        public static void AE_SAVE_STATS(RichTextBox RTB)
        {
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "RTF Files (*.rtf)|*.rtf";
            save.FilterIndex = 2;
            save.RestoreDirectory = true;
            if (save.ShowDialog() == DialogResult.OK)
            {
                // RichTextBox.SaveFile with only a path writes the content in RTF format,
                // including its formatting.
                RTB.SaveFile(save.FileName);
            }
        }

        public static List<MultiPolygon> AE_MPOLYGONS(List<List<Coordinate>> LCOORDS)
        {
            // The result always holds exactly one MultiPolygon. Each input list becomes the shell
            // of one hole-free polygon, and an empty input still yields one empty MultiPolygon.
            List<MultiPolygon> MPOL = new List<MultiPolygon>();

            List<Polygon> POLS = new List<Polygon>();
            foreach (var LCO in LCOORDS)
            {
                // NetTopologySuite requires each list to be a closed ring (first coordinate equal
                // to the last) with at least four points. Otherwise the LinearRing constructor
                // throws.
                LinearRing contour1 = new LinearRing(LCO.ToArray());
                POLS.Add(new Polygon(contour1));
            }

            MultiPolygon multi = new MultiPolygon(POLS.ToArray());

            if (multi != null)
            {
                MPOL.Add(multi);
            }

            return MPOL;
        }

        /// <summary>
        /// This offsets a point by a distance along an angle in radians. For example, (1,1) with
        /// angle 0 and distance 2 gives (3,1).
        /// </summary>
        public static Coordinate PolarPoint(Coordinate pPt, double dAng, double dDis)
        {
            return new Coordinate((pPt.X + (dDis * System.Math.Cos(dAng))), (pPt.Y + (dDis * System.Math.Sin(dAng))));
        }

        static double CubicInterpolate(double y0, double y1, double y2, double y3, double mu)
        {
            // This interpolates between y1 and y2 using y0 and y3 as outer neighbours. When mu = 0
            // the result is d = y1. When mu = 1 it is a+b+c+d, which expands to y2.
            double a, b, c, d;
            double mu2 = mu * mu;
            a = y3 - y2 - y0 + y1;
            b = y0 - y1 - a;
            c = y2 - y0;
            d = y1;
            return a * mu * mu2 + b * mu2 + c * mu + d;
        }

        public static Coordinate GetPoint(double t, Coordinate p0, Coordinate p1, Coordinate p2, Coordinate p3)
        {
            // This evaluates a cubic Bezier curve in polynomial form, with p0 and p3 as endpoints
            // and p1 and p2 as control points. At t = 1, x = eF+cF+aF+p0.X, which reduces to p3.X.
            // At t = 0 the result is p0.
            double aF = 3.0 * (p1.X - p0.X);
            double bF = 3.0 * (p1.Y - p0.Y);
            double cF = 3.0 * (p2.X - p1.X) - aF;
            double dF = 3.0 * (p2.Y - p1.Y) - bF;
            double eF = p3.X - p0.X - aF - cF;
            double fF = p3.Y - p0.Y - bF - dF;
            double t_cube = t * t * t;
            double t_square = t * t;
            double x = eF * t_cube + cF * t_square + aF * t + p0.X;
            double y = fF * t_cube + dF * t_square + bF * t + p0.Y;
            return new Coordinate(x, y);
        }

        public static Coordinate GetPointAtDist(List<Coordinate> LPTS, double DIS)
        {
            // This walks the polyline and accumulates segment lengths until the target distance
            // falls inside a segment. With points (0,0), (3,4), (3,10) and DIS = 7, the first
            // segment (length 5) is passed and the point lands 2 units into the second. If DIS
            // exceeds the total length, or there are fewer than two points, the method returns
            // (0,0).
            Coordinate PX = new Coordinate(0.0, 0.0);
            double ACUMDIST = 0.0;
            for (int i = 1; i < LPTS.Count; i++)
            {
                double dist = DistPts(LPTS[i - 1], LPTS[i]);
                if ((ACUMDIST + dist) >= DIS)
                {
                    double ang = angpts(LPTS[i - 1], LPTS[i]);
                    // The remaining distance DIS - ACUMDIST is applied from the segment's start
                    // point, in the direction angpts gives for that segment.
                    return PolarPoint(LPTS[i - 1], ang, (DIS - ACUMDIST));
                }
                ACUMDIST += dist;
            }
            return PX;
        }

        public static double included_angle(Coordinate p0, Coordinate c, Coordinate p1)
        {
            // This applies the law of cosines to the angle at vertex c, where a and b are the
            // sides to p0 and p1 and c2 is the side opposite c. The result is in radians, from 0
            // to pi.
            double a = System.Math.Sqrt((System.Math.Pow((c.X - p0.X), 2.0) + System.Math.Pow((c.Y - p0.Y), 2.0)));
            double b = System.Math.Sqrt((System.Math.Pow((c.X - p1.X), 2.0) + System.Math.Pow((c.Y - p1.Y), 2.0)));
            double c2 = System.Math.Sqrt((System.Math.Pow((p1.X - p0.X), 2.0) + System.Math.Pow((p1.Y - p0.Y), 2.0)));
            // Acos yields NaN when p0 or p1 coincides with c (0/0) or when rounding pushes the
            // cosine just past -1 or 1. In those cases the method returns pi, the value for a
            // straight angle.
            if (double.IsNaN(System.Math.Acos((((b * b) + (a * a)) - (c2 * c2)) / (2.0 * b * a))) == true)
            {
                return Math.PI;
            }
            return System.Math.Acos((((b * b) + (a * a)) - (c2 * c2)) / (2.0 * b * a));
        }

        private static double DistPts(Coordinate P1, Coordinate P2)
        {
            return System.Math.Sqrt((System.Math.Pow((P2.X - P1.X), 2.0) + System.Math.Pow((P2.Y - P1.Y), 2.0)));
        }

        private static Coordinate lineIntersect(Coordinate a1, Coordinate a2, Coordinate b1, Coordinate b2, bool infinite)
        {
            double Ax = (a2.X - a1.X);
            double Ay = (a2.Y - a1.Y);
            double Bx = (b2.X - b1.X);
            double By = (b2.Y - b1.Y);
            // A zero cross product means the lines are parallel or collinear. (0,0) is returned in
            // that case and doubles as the no-result value.
            if ((Bx * Ay) - (By * Ax) == 0.0)
            {
                return new Coordinate(0.0, 0.0);
            }
            // ua and ub are computed with denominators of opposite sign (Bx*Ay - By*Ax and its
            // negation). The returned point is a1 plus ub times the a-segment direction.
            double ua = (Ax * (b1.Y - a1.Y) + Ay * (a1.X - b1.X)) / (Bx * Ay - By * Ax);
            double ub = (Bx * (a1.Y - b1.Y) + By * (b1.X - a1.X)) / (By * Ax - Bx * Ay);
            if (ua >= 0.0 && ua <= 1.0 && ub >= 0.0 && ub <= 1.0)
            {
                return new Coordinate(a1.X + ub * Ax, a1.Y + ub * Ay);
            }
            else
            {
                // When either parameter falls outside 0 to 1, the point is still returned only if
                // infinite is true. Otherwise the result is (0,0).
                if (infinite == true)
                {
                    return new Coordinate(a1.X + ub * Ax, a1.Y + ub * Ay);
                }
                else
                {
                    return new Coordinate(0.0, 0.0);
                }
            }
        }

        public static Geometry SingleSidedBufferCurve(Geometry geom, double distance)
        {
            // With IsSingleSided set, OffsetCurveBuilder produces a curve on one side of the line
            // only, and the sign of distance selects the side. The coordinates are rebuilt as a
            // LineString using the input geometry's factory, so they keep its precision model.
            BufferParameters param = new BufferParameters();
            param.IsSingleSided = true;
            OffsetCurveBuilder build = new OffsetCurveBuilder(geom.Factory.PrecisionModel, param);
            Coordinate[] pts = build.GetLineCurve(geom.Coordinates, distance);
            return geom.Factory.CreateLineString(pts);
        }

        // CALCULO DE CIRCUNCENTRO
        public static Boolean circum(double x1, double y1, double x2, double y2, double x3, double y3, ref double xc, ref double yc, ref double r)
        {
            // ok becomes false when all three points share the same y, or when the two
            // perpendicular bisectors have equal slopes (collinear points). The centre then falls
            // back to (x1, y1).
            Boolean ok = true;
            if ((Math.Abs(y1 - y2) < 0.000001) && (Math.Abs(y2 - y3) < 0.000001))
            {
                ok = false;
                xc = x1;
                yc = y1;
                r = 1e+12;
            }
            else
            {
                // When P1 and P2 have the same y, their bisector is vertical, so xc is their
                // midpoint x and yc comes from the bisector of P2P3. For (0,0), (2,0), (0,2): m2 =
                // 1, mx2 = my2 = 1, xc = 1, yc = 1.
                if (Math.Abs(y2 - y1) < 0.000001)
                {
                    double m2 = -(x3 - x2) / (y3 - y2);
                    double mx2 = (x2 + x3) / 2.0;
                    double my2 = (y2 + y3) / 2.0;
                    xc = (x2 + x1) / 2.0;
                    yc = m2 * (xc - mx2) + my2;
                }
                else if (Math.Abs(y3 - y2) < 0.000001)
                {
                    double m1 = -(x2 - x1) / (y2 - y1);
                    double mx1 = (x1 + x2) / 2.0;
                    double my1 = (y1 + y2) / 2.0;
                    xc = (x3 + x2) / 2.0;
                    yc = m1 * (xc - mx1) + my1;
                }
                else
                {
                    // m1 and m2 are the slopes of the perpendicular bisectors of P1P2 and P2P3.
                    // The centre is where these two lines cross.
                    double m1 = -(x2 - x1) / (y2 - y1);
                    double m2 = -(x3 - x2) / (y3 - y2);

                    if (Math.Abs(m1 - m2) < 0.000001)
                    {
                        ok = false;
                        xc = x1;
                        yc = y1;
                        r = 1e+12;
                    }
                    else
                    {
                        double mx1 = (x1 + x2) / 2.0;
                        double mx2 = (x2 + x3) / 2.0;
                        double my1 = (y1 + y2) / 2.0;
                        double my2 = (y2 + y3) / 2.0;
                        xc = (m1 * mx1 - m2 * mx2 + my2 - my1) / (m1 - m2);
                        yc = m1 * (xc - mx1) + my1;
                    }
                }
            }
            // r ends up as the squared distance from the centre to P2. In the example above,
            // (2-1)² + (0-1)² = 2, so the actual radius is √2.
            double dx = x2 - xc;
            double dy = y2 - yc;
            r = dx * dx + dy * dy;
            return ok;
        }

        /// <summary>
        /// This uses the same formula as PolarPoint.
        /// </summary>
        public static Coordinate PolarPoints(Coordinate pPt, double dAng, double dDis)
        {
            return new Coordinate((pPt.X + (dDis * System.Math.Cos(dAng))), (pPt.Y + (dDis * System.Math.Sin(dAng))));
        }
        public static List<CoordinateZ> AE_READ_MAPS(Coordinate P1, Coordinate P2, int EPSGPROJETO)
        {
            List<CoordinateZ> LISTCOORDZ = new List<CoordinateZ>();

            try
            {
                // The two corners may be given in any order. Min and max normalize them into a
                // bounding box.
                double minX = Math.Min(P1.X, P2.X);
                double minY = Math.Min(P1.Y, P2.Y);

                double maxX = Math.Max(P1.X, P2.X);
                double maxY = Math.Max(P1.Y, P2.Y);

                double LARGURA = Math.Abs(maxX - minX);
                double ALTURA = Math.Abs(maxY - minY);

                // Each axis is split into 15 steps, so up to 16 by 16 sample points are generated.
                // The inclusive <= test on floating-point sums may drop the last row or column.
                double PARX = LARGURA / 15;
                double PARY = ALTURA / 15;

                List<Coordinate> LCOORDS = new List<Coordinate>();
                for (double px = minX; px <= maxX; px += PARX)
                {
                    for (double py = minY; py <= maxY; py += PARY)
                    {
                        LCOORDS.Add(new Coordinate(px, py));
                    }
                }
                // The grid is reprojected to EPSG 4326 because the elevation query takes
                // latitude,longitude pairs. Each pair is written Y first, then X, with eight
                // decimals and separated by "|".
                List<Coordinate> LCOORDS4326 = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);
                // The base address is what AGE_GETKEY returns for ELEVATION_URL, with the literal
                // passed as its second argument.
                string end = AGE_GETKEY("ELEVATION_URL", "https://maps.google.com/maps/api/elevation/xml") + "?locations=";
                for (int i = 0; i < LCOORDS4326.Count; i++)
                {
                    if (i > 0)
                    {
                        end += "|";
                    }
                    end += LCOORDS4326[i].Y.ToString("0.00000000", INVARIANT) + "," + LCOORDS4326[i].X.ToString("0.00000000", INVARIANT);
                }
                end += "&key=YOUR_API_KEY";

                // Tls12 is OR-ed into ServicePointManager.SecurityProtocol. This setting is
                // process-wide and affects later connections too.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                WebClient client = new WebClient();
                string xmlString = client.DownloadString(end);

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlString);

                // The lat, lng and elevation element lists are matched by index. A result whose
                // values fail to parse is skipped as a whole, so Z_VALUES and LCOORDS4326 stay the
                // same length.
                XmlNodeList lat = doc.GetElementsByTagName("lat");
                XmlNodeList lon = doc.GetElementsByTagName("lng");
                XmlNodeList node = doc.GetElementsByTagName("elevation");

                LCOORDS4326 = new List<Coordinate>();
                List<double> Z_VALUES = new List<double>();

                for (int i = 0; i < node.Count; i++)
                {
                    try
                    {
                        XmlNode elevNode = node[i];
                        XmlNode latitudeNode = lat[i];
                        XmlNode longitudeNode = lon[i];
                        Z_VALUES.Add(Convert.ToDouble(elevNode.InnerText, INVARIANT));
                        LCOORDS4326.Add(new Coordinate(Convert.ToDouble(longitudeNode.InnerText, INVARIANT), Convert.ToDouble(latitudeNode.InnerText, INVARIANT)));
                    }
                    catch
                    {

                    }
                }
                // Only the parsed results are reprojected back to the project system. The output
                // therefore lists the service's reported locations with heights, not necessarily
                // every grid point.
                LCOORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS4326, 4326, EPSGPROJETO);
                for (int i = 0; i < LCOORDS.Count; i++)
                {
                    LISTCOORDZ.Add(new CoordinateZ(LCOORDS[i].X, LCOORDS[i].Y, Z_VALUES[i]));
                }
                
            }
            catch (Exception e) when (e is IOException || e is WebException)
            {
                // Only IOException and WebException (a network or HTTP failure) are handled here.
                // It shows the message and closes the whole application.
                MessageBox.Show("Impossible to read URL: " + e.Message);
                Application.Exit();
            }
           
            return LISTCOORDZ;
        }

        public static void AE_EXTRACT_KMZ(string KMZFILE)
        {
            // ZipArchiveEntry.Name is the file name without its folder. Every entry named doc.kml,
            // in any folder, is extracted to the same fixed path with overwrite, so the last one
            // found wins.
            using (ZipArchive archive = ZipFile.Open(KMZFILE, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if(entry.Name == "doc.kml")
                    {
                        entry.ExtractToFile("c:\\teltano\\agengine\\data\\doc.kml", true);
                    }                    
                }
            }
        }

        public static List<List<Coordinate>> AE_READ_KML(string ARQUIVO, int EPSGPROJETO)
        {
            // A KMZ is unpacked first, and the KML extracted from it is what gets parsed.
            if(Path.GetExtension(ARQUIVO).ToUpper() == ".KMZ")
            {
                AE_EXTRACT_KMZ(ARQUIVO);
                ARQUIVO = "c:\\teltano\\agengine\\data\\doc.kml";
            }
            
            List<List<Coordinate>> LPOLS = new List<List<Coordinate>>();

            using XmlReader reader = XmlReader.Create(ARQUIVO);            
            while (reader.Read())
            {                
                // Element names are compared trimmed and upper-cased, so any casing of
                // "coordinates" matches. Each match produces one coordinate list.
                if (reader.IsStartElement() && reader.Name.ToString().Trim().ToUpper() == "COORDINATES")
                {
                    List<string> STRCOORDS = new List<string>();
                    // ReadString returns the element's text. It is split on spaces, and empty
                    // tokens are dropped.
                    foreach (string PCOORDS in reader.ReadString().Split(' '))
                    {
                        if (PCOORDS.Trim() != " " && PCOORDS.Trim() != "" && PCOORDS.Trim() != "\n")
                        {
                            STRCOORDS.Add(PCOORDS.Trim());
                        }
                    }
                    List<string> COORDS = new List<string>();
                    // TAM is the number of comma fields in the first tuple: 2 for lon,lat or 3
                    // with altitude. It is used as the stride. For "10,20,0 11,21,0", TAM = 3 and
                    // the result is (10,20) and (11,21).
                    int TAM = STRCOORDS[0].Split(',').Length;
                    for (int i = 0; i < STRCOORDS.Count; i++)
                    {
                        COORDS.AddRange((STRCOORDS[i].Split(',').ToList()));
                    }

                    List<Coordinate> LCOORDS = new List<Coordinate>();
                    for (int i = 0; i < COORDS.Count; i+= TAM)
                    {
                        // X takes the longitude field and Y the latitude field. A tuple that fails
                        // to parse, or an incomplete last tuple, is skipped.
                        try {LCOORDS.Add(new Coordinate(Convert.ToDouble(COORDS[i], INVARIANT), Convert.ToDouble(COORDS[i + 1], INVARIANT)));} catch { }
                    }

                    LPOLS.Add(LCOORDS);
                }
            }

            (bool TEM, int EPSGTEMP) = AGE_CSYS_AUTO(LPOLS[0][0].Y, LPOLS[0][0].X);
            // If AGE_CSYS_AUTO reports no match, an empty list is returned and no reprojection
            // happens.
            if (TEM == false)
            {
                return new List<List<Coordinate>>();
            }

            List<List<Coordinate>> NLCO = new List<List<Coordinate>>();
            
            foreach(var LCO in LPOLS)
            {                
                // Each ring is reprojected from EPSG 4326 to the code held in
                // COORDINATES.AE_EPSG_CODE.
                List<Coordinate> LREPROJ = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCO, 4326, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                NLCO.Add(LREPROJ);
            }                        

            return NLCO;
        }
    }
    //End public class AGENGINE
}
//End namespace AGE
