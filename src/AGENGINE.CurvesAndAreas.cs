/*
 * Geometry and utility helpers for polylines, polygons and point sets, mostly built on
 * NetTopologySuite, plus an Amazon S3 upload and a degree formatter. InterpolateXY resamples a
 * polyline by arc length with a cubic spline: it passes cumulative distances to Interpolate, which
 * asks FitMatrix for per-segment coefficients and evaluates each segment. AGE_BOUNDARY_OLD hands
 * its points to ConvexHull, which wraps the hull with LeftMost, IsLeft, ToPolar and Normalize. The
 * other methods each stand alone, turning coordinate lists into NTS geometries and returning plain
 * coordinate lists. Many catch their own exceptions and return an empty list or the input instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Union;
using Tecgraf.GeoAPI;
using NetTopologySuite.IO;
using BitMiracle.LibTiff.Classic;
using ImageMagick;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Windows.Forms;
using System.IO;
using NetTopologySuite.Densify;
using NetTopologySuite.Simplify;
using Amazon.S3;
using Amazon.S3.Transfer;
using Amazon.S3.Model;
using Amazon;
using NetTopologySuite.Algorithm.Hull;

namespace AGE
{
    public partial class AGENGINE
    {




        #region "UPLOAD"
        /// <summary>
        /// Uploads the file as a public-read object under "AG_UPLOADS/" plus its bare file name, so
        /// two files with the same name overwrite each other, and returns the object's path-style
        /// URL. Exceptions from PutObject are not caught.
        /// </summary>
        public static string UploadS3(string localFile)
        {
            var bucket = "resources.example";
            string accessKeyID = "YOUR_AWS_ACCESS_KEY_ID";
            string accesskey = "YOUR_AWS_SECRET_ACCESS_KEY";
            var endpoint = Amazon.RegionEndpoint.USEast1;
            var fileInfo = new FileInfo(localFile);
            var key = "AG_UPLOADS/" + fileInfo.Name;
            // The S3_URL setting points the client at another S3 service, such as one on this machine.
            string serviceURL = AGE_GETKEY("S3_URL", "");
            using (var client = serviceURL == "" ? new AmazonS3Client(accessKeyID, accesskey, endpoint)
                : new AmazonS3Client(accessKeyID, accesskey, new AmazonS3Config { ServiceURL = serviceURL, ForcePathStyle = true }))
            {
                var request = new PutObjectRequest()
                {
                    CannedACL = S3CannedACL.PublicRead,
                    InputStream = fileInfo.OpenRead(),
                    BucketName = bucket,
                    Key = key
                };

                client.PutObject(request);
            }
            // The URL uses the bucket-in-path layout, matching ForcePathStyle for a custom service
            // and s3.amazonaws.com otherwise.
            return (serviceURL == "" ? "https://s3.amazonaws.com" : serviceURL.TrimEnd('/')) + $"/{bucket}/{key}";
        }
        #endregion


        /// <summary>
        ///  INTERPOLAÇÃO DE X e Y
        /// </summary>
        /// <param name="xs"></param>
        /// <param name="ys"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static (double[], double[]) InterpolateXY(double[] xs, double[] ys, int count)
        {
            // Needs at least two points and count of at least 2. With count 1 the spacing divides
            // by zero, and repeated consecutive points give zero-length segments that FitMatrix
            // divides by.
            if (xs == null || ys == null || xs.Length != ys.Length)
            {
                throw new ArgumentException("xs and ys must have same length");
            }

            int len = xs.Length;
            // Cumulative arc length at each vertex is the spline parameter for both x and y. Index
            // 0 stays 0.
            var stackedDistances = new double[len];

            for (int ii = 1; ii < len; ii++)
            {
                var diffX = xs[ii] - xs[ii - 1];
                var diffY = ys[ii] - ys[ii - 1];
                var distance = Math.Sqrt(diffX * diffX + diffY * diffY);
                stackedDistances[ii] = stackedDistances[ii - 1] + distance;
            }

            // Spreads count samples evenly from 0 to the total length. For xs=[0,3,3], ys=[0,0,4]
            // the distances are 0, 3, 7, and with count 3 the samples fall at 0, 3.5 and 7, so
            // both ends of the line are kept.
            var meanDistance = stackedDistances.Last() / (count - 1);

            var interpDistances = Enumerable
                .Range(0, count)
                .Select(x => x * meanDistance)
                .ToArray();

            var interpX = Interpolate(stackedDistances, xs, interpDistances);
            var interpY = Interpolate(stackedDistances, ys, interpDistances);

            return (interpX, interpY);
        }

        /// <summary>
        /// Evaluates the spline fitted through (xOrig, yOrig) at each xInterp value. xOrig must be
        /// increasing.
        /// </summary>
        private static double[] Interpolate(double[] xOrig, double[] yOrig, double[] xInterp)
        {
            var (coefA, coefB) = FitMatrix(xOrig, yOrig);
            var interpValues = new double[xInterp.Length];

            for (int ii = 0; ii < interpValues.Length; ii++)
            {
                int kk = 0;
                // Finds the first segment whose right knot is at or past the sample. The search
                // stops at the last segment, so samples beyond the last knot extrapolate with it.
                // For xOrig=[0,1,3] and a sample of 2, kk ends at 1 and t=(2-1)/2=0.5.
                for (; kk < xOrig.Length - 2; kk++)
                {
                    if (xInterp[ii] <= xOrig[kk + 1])
                    {
                        break;
                    }
                }

                var diff = xOrig[kk + 1] - xOrig[kk];
                var t = (xInterp[ii] - xOrig[kk]) / diff;
                // Linear blend of the two knot values plus a bump term that is zero at t=0 and
                // t=1, so the curve passes through every knot.
                interpValues[ii] = (1 - t) * yOrig[kk] + t * yOrig[kk + 1] +
                    t * (1 - t) * (coefA[kk] * (1 - t) + coefB[kk] * t);
            }

            return interpValues;
        }

        /// <summary>
        /// Builds a tridiagonal system for the first derivative m at each knot and solves it with a
        /// forward sweep and back substitution. Each row uses B below the diagonal, alpha on the
        /// diagonal and beta above it.
        /// </summary>
        private static (double[], double[]) FitMatrix(double[] x, double[] y)
        {
            int len = x.Length;
            var coefA = new double[len - 1];
            var coefB = new double[len - 1];
            var A = new double[len];
            var B = new double[len];
            var alpha = new double[len];
            var beta = new double[len];

            var diff = x[1] - x[0];
            // First row: 2*m0 + m1 = 3*dy/h, scaled by 1/h. This is the natural end condition with
            // zero second derivative, and the last row mirrors it.
            beta[0] = 1 / diff;
            alpha[0] = 2 * beta[0];
            A[0] = 3 * (y[1] - y[0]) / (diff * diff);

            // Interior rows match second derivatives from both neighbouring segments at each knot.
            for (int ii = 1; ii < len - 1; ii++)
            {
                diff = x[ii] - x[ii - 1];
                var diffT = x[ii + 1] - x[ii];
                B[ii] = 1 / diff;
                beta[ii] = 1 / diffT;
                alpha[ii] = 2 * (B[ii] + beta[ii]);

                var diffY = y[ii] - y[ii - 1];
                var diffYT = y[ii + 1] - y[ii];
                A[ii] = 3 * (diffY / (diff * diff) + diffYT / (diffT * diffT));
            }

            diff = x[len - 1] - x[len - 2];

            var diffY2 = y[len - 1] - y[len - 2];
            B[len - 1] = 1 / diff;
            alpha[len - 1] = 2 * B[len - 1];
            A[len - 1] = 3 * (diffY2 / (diff * diff));

            var c1s = new double[len];
            c1s[0] = beta[0] / alpha[0];

            // c1s holds the modified upper diagonal of the forward sweep. beta[len-1] is never
            // set, so it stays 0 for the last row.
            for (int ii = 1; ii < len; ii++)
            {
                c1s[ii] = beta[ii] / (alpha[ii] - c1s[ii - 1] * B[ii]);
            }

            var c2s = new double[len];
            c2s[0] = A[0] / alpha[0];

            // c2s holds the modified right-hand side, which becomes the last slope directly.
            for (int ii = 1; ii < len; ii++)
            {
                c2s[ii] = (A[ii] - c2s[ii - 1] * B[ii]) / (alpha[ii] - c1s[ii - 1] * B[ii]);
            }

            var m = new double[len];
            m[len - 1] = c2s[len - 1];

            // Back substitution recovers each slope from the one after it.
            for (int ii = len - 2; ii >= 0; ii--)
            {
                m[ii] = c2s[ii] - c1s[ii] * m[ii + 1];
            }

            // Converts the knot slopes into the two per-segment coefficients that Interpolate
            // reads as coefA and coefB.
            for (int ii = 1; ii < len; ii++)
            {
                diff = x[ii] - x[ii - 1];
                var diffY = y[ii] - y[ii - 1];
                coefA[ii - 1] = m[ii - 1] * diff - diffY;
                coefB[ii - 1] = -m[ii] * diff + diffY;
            }

            return (coefA, coefB);
        }
        /// <summary>
        ///  SELECIONA A MENOR COBERTA QUE CONTEM O PONTO
        /// </summary>
        /// <param name="LCOVEREDS"></param>
        /// <param name="PT"></param>
        /// <returns></returns>
        public static (int,List<Coordinate>) AGE_SELECT_COVERED(List<List<Coordinate>> LCOVEREDS,  Coordinate PT)
        {
            
            // Returns (-1, empty list) when no cover contains the point. Each cover must be a
            // closed ring, because it is built into a LinearRing.
            List<Coordinate> LSELECTED = new List<Coordinate>();
            int IND = 0;
            int IND_SELECT = -1;
            double MINAREA = double.MaxValue;
            // PERCORRE TODAS AS COBERTAS E SELECIONA A MENOR QUE CONTEM O PONTO
            foreach (var COV in LCOVEREDS)
            {
                if (AGE_CHECK(COV, new List<Coordinate> { PT }, 0, 0, true, false))
                {
                    double AREA = new Polygon(new LinearRing(COV.ToArray())).Area;
                    // Strict comparison keeps the first cover on equal areas.
                    if (AREA < MINAREA)
                    {
                        MINAREA = AREA;
                        LSELECTED = COV;
                        IND_SELECT = IND;
                    }
                }
                IND = IND + 1;
            }
            return (IND_SELECT, LSELECTED);
        }

        /// <summary>
        /// VERIFICA SE O OBJETO ESTÁ DENTRO DA COBERTA
        /// </summary>
        /// <param name="COVERED"></param>
        /// <param name="OBJECT"></param>
        /// <returns></returns>
        public static bool AGE_COVERED_CONTAINS(List<Coordinate> COVERED, List<Coordinate> OBJECT)
        {

            bool REPRESENTED = false;
            // Intersects already covers the Contains and Touches cases, so the result is true
            // whenever the line shares any point with the polygon, including a line that lies
            // partly outside.
            Polygon POLCT = new Polygon(new LinearRing(COVERED.ToArray()));
            LineString LINCT = new LineString(OBJECT.ToArray());
            if ((POLCT.Contains(LINCT)) || (POLCT.Touches(LINCT)) || (POLCT.Intersects(LINCT)))
            {
                REPRESENTED = true;
            }
            return REPRESENTED;
        }
        /// <summary>
        /// PREENCHIMENTO COM PONTOS ESPACADOS NO MAXIMO UMA DISTANCIA MAXA ENTRE ELES
        /// O MINIMO DEFINE  A DISTANCIA LIMITE PARA CONSIDERAR QUE A LINHA JA ESTA NO ESPACAMENTO DESEJADO
        /// </summary>
        /// <param name="LWP"></param>
        /// <param name="espMin"></param>
        /// <param name="espMax"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_CONTROL_SPACES(List<Coordinate> LWP, double espMin, double espMax)
        {
            // Walks each segment, including a closing one from the last point to the first, and
            // emits points along it at an even spacing no larger than espMax. Each segment
            // contributes its start but not its end, because the end is the start of the next
            // segment. Any exception gives an empty list.
            List<Coordinate> LRET = new List<Coordinate>();
            try
            {
                int ICOUNT = LWP.Count;
                double ESPACOS = 0;
                int NUMESPS = 0;
                Coordinate C1 = new Coordinate();
                Coordinate C2 = new Coordinate();
                
                //PERCORRE TODOS OS PONTOS 
                for (int IND = 1; IND <= ICOUNT; IND++)
                {
                    bool OK = true;
                    C1 = LWP[IND - 1];
                    
                    //SE FOR O ULTIMO PONTO SENÃO É FECHADO
					//PENGANA O PROPRIO PONTO
                    if (IND != ICOUNT)
                    { C2 = LWP[IND]; }
                    else
                    {
                        C2 = LWP[0];
                        // A line whose ends are more than 0.1 apart is treated as open: the
                        // closing segment is replaced by a copy of the last point.
                        if (LWP[0].Distance(LWP.Last()) > 0.1)
                        { OK = false; }
                    }
                    
                    if (OK)
                    {
                        // CALCULA A DISTANCIA ENTRE OS PONTOS
                        double DIST = Math.Sqrt(Math.Pow(C2.X - C1.X, 2) + Math.Pow(C2.Y - C1.Y, 2));
                        // SUA ORIENTACAO
                        double ANG = Math.Atan2(C2.Y - C1.Y, C2.X - C1.X);
						
                        if (DIST <= espMin)
                        {
                            ESPACOS = DIST;
                        }
                        else
                        if (DIST <= espMax)
                        {
                            ESPACOS = DIST;
                        }
                        else
                        {
                            // Splits a long segment into ceil(DIST/espMax) equal parts. For
                            // DIST=10 and espMax=3, D becomes 4 and the spacing 2.5, so four
                            // points are emitted at offsets 0, 2.5, 5 and 7.5.
                            double D = Math.Truncate(DIST / espMax);
                            if ((DIST % espMax) > 0)
                            { D += 1; }
                            ESPACOS = DIST / D;
                        }
                        // NUMERODE ESPAÇOS
                        NUMESPS = (int)Math.Truncate(DIST / ESPACOS);
                        double DESLOCA = 0;
                        //INCREMENTA PONTOS
                        for (int INDESP = 0; INDESP < NUMESPS; INDESP++)
                        {
                            // PolarPoints is given the segment start, the segment direction and
                            // the running offset DESLOCA.
                            Coordinate PX = PolarPoints(C1, ANG, DESLOCA);
                            LRET.Add(PX);
                            DESLOCA = DESLOCA + ESPACOS;
                        }

                    }
                    else
                    {
                        LRET.Add(new Coordinate(LWP.Last().X, LWP.Last().Y));
                    }
                }
            }
            catch
            {
                LRET = new List<Coordinate>();
            }
            return LRET;
        }

        /// <summary>
        ///  DIMINUI OS PONTOS DE CONTORNOS REMOVENDO SEGMENTOS POUCO SIGNIFICATIVOS
        ///  UTILIZA ANGULO
        /// </summary>
        /// <param name="LWP"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_MINIMIZE_VERTICES(List<Coordinate> LWP)
        {
            // Keeps the first and last points and each interior vertex whose included_angle with
            // its two neighbours is below pi - pi/5000. A one-point list comes back with that
            // point twice, and an empty list, which throws on LWP[0], gives an empty result.
            List<Coordinate> LRET = new List<Coordinate>();
            try
            {
                LRET.Add(LWP[0]);
                if (LWP.Count > 2)
                {
                    for (int INDW = 2; INDW < LWP.Count; INDW++)
                    {
                        if (included_angle(LWP[INDW - 2], LWP[INDW - 1], LWP[INDW]) < Math.PI - (Math.PI / 5000))
                        {
                            LRET.Add(LWP[INDW - 1]);
                        }
                    }
                }
                LRET.Add(LWP.Last());
            }
            catch
            {
                LRET = new List<Coordinate>();
            }
            return LRET;
        }

        /// <summary>
        ///  DIMINUI OS PONTOS DE CONTORNOS REMOVENDO SEGMENTOS POUCO SIGNIFICATIVOS
        /// UTILIZA ANGULO
        /// </summary>
        /// <param name="LWP"></param>
        /// <param name="PREC"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_MINIMIZE_VERTICES_PREC(List<Coordinate> LWP, double PREC)
        {
            // Same filter as AGE_MINIMIZE_VERTICES with the threshold pi - pi/PREC. A larger PREC
            // moves the threshold toward pi, and PREC 5000 reproduces AGE_MINIMIZE_VERTICES. With
            // PREC 1 the threshold is 0.
            List<Coordinate> LRET = new List<Coordinate>();
            try
            {
                LRET.Add(LWP[0]);
                if (LWP.Count > 2)
                {
                    for (int INDW = 2; INDW < LWP.Count; INDW++)
                    {
                        if (included_angle(LWP[INDW - 2], LWP[INDW - 1], LWP[INDW]) < Math.PI - (Math.PI / PREC))
                        {
                            LRET.Add(LWP[INDW - 1]);
                        }
                    }
                }
                LRET.Add(LWP.Last());
            }
            catch
            {
                LRET = new List<Coordinate>();
            }
            return LRET;
        }

        /// <summary>
        ///  DIMINUI OS PONTOS DE CONTORNOS REMOVENDO SEGMENTOS POUCO SIGNIFICATIVOS
        /// Aplica o DougLassPeucker
        /// </summary>
        /// <param name="LWP"></param>
        /// <param name="TOL"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_SIMPLIFY_CURVE(List<Coordinate> LWP, double TOL)
        {
            // Douglas-Peucker keeps only the vertices needed to stay within TOL of the original.
            // On failure the same input list instance is returned, not a copy.
            List<Coordinate> LRET = LWP;
            try
            {
                LRET = new DouglasPeuckerLineSimplifier(LWP.ToArray()) { DistanceTolerance = TOL }.Simplify().ToList();
            }
            catch
            {
                LRET = LWP;
            }
            return LRET;
        }

        /// <summary>
        /// ADICIONA PONTOS PARA RESGATAR FORMA DA CURVA 
        /// </summary>
        /// <param name="LWP"></param>
        /// <param name="TOL"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_DENSIFY_CURVE(List<Coordinate> LWP, double TOL)
        {
            List<Coordinate> LRET = new List<Coordinate>();
            try
            {
                // Densifier inserts vertices so that no segment is longer than TOL. A one-point
                // list fails as a LineString and gives an empty result.
                var Geo = new Densifier(new LineString(LWP.ToArray())) { DistanceTolerance = TOL }.GetResultGeometry();
                if (Geo != null)
                {
                    LRET = Geo.Coordinates.ToList();
                }

            }
            catch
            {
                LRET = new List<Coordinate>();
            }
            return LRET;
        }



        /// <summary>
        ///  FAZ O CORTE DA INFORMAÇÃO ARMAZENANDO O POLIGONO QUE RESTOU
        ///  MANTEM SOMENTE A PARTE DE COORDENADA QUE CAI DENTRO DOS POLIGONOS
        ///  PODE INVERTER: MANTEM APENAS O QUE NÃO CAIU DENTRO DOS POLIGONOS
        /// </summary>
        /// <param name="LLIMS"></param>
        /// <param name="LLCOORDS"></param>
        /// <param name="INVERTE"></param>
        /// <returns></returns>
        public static List<List<Coordinate>> AGE_TRIM(List<List<Coordinate>> LLIMS, List<List<Coordinate>> LLCOORDS, bool INVERTE)
        {

            // The output is a flat list of pieces, not one entry per input line. A line can yield
            // several pieces or none, and intersection pieces can be points where a line only
            // touches a polygon.
            List<List<Coordinate>> LLRESULT = new List<List<Coordinate>>();
            List<Polygon> LRECS = new List<Polygon>();
            //CONVERTE POLIGONO DE RECORTE
            foreach (var PL in LLIMS)
            {
                // Each clip outline must be closed, because it is built into a LinearRing.
                LinearRing SHELL = new LinearRing(PL.ToArray());
                LRECS.Add(new Polygon(SHELL));
            }
            MultiPolygon MPOL = new MultiPolygon(LRECS.ToArray());
            foreach (var PL in LLCOORDS)
            {
                LineString LCRT = new LineString(PL.ToArray());
                if (MPOL.Intersects(LCRT))
                {
                    if (INVERTE == false)
                    {
                        //EXTRAI USANDO INTERSECT
                        var GINTERSEC = MPOL.Intersection(LCRT);
                        if (GINTERSEC != null)
                        {
                            for (int ind = 0; ind < GINTERSEC.NumGeometries; ind++)
                            {
                                List<Coordinate> LGIN = GINTERSEC.GetGeometryN(ind).Coordinates.ToList();
                                LLRESULT.Add(LGIN);
                            }
                        }
                    }
                    else
                    {
                        //INVERTE USANDO DIFERENCE
                        var GDIFF = LCRT.Difference(MPOL);
                        if (GDIFF != null)
                        {
                            for (int ind = 0; ind < GDIFF.NumGeometries; ind++)
                            {
                                List<Coordinate> LGDIFF = GDIFF.GetGeometryN(ind).Coordinates.ToList();
                                LLRESULT.Add(LGDIFF);
                            }
                        }
                    }
                }
                //SE ESTIVER INVERTIDO PEGA O ORIGINAL CASO NÃO INTERCEPTE NADA
                else if (INVERTE)
                {
                    // In inverted mode a line that misses every polygon is kept whole, and in
                    // normal mode it is dropped.
                    LLRESULT.Add(LCRT.Coordinates.ToList());
                }

            }

            return LLRESULT;
        }

        /// <summary>
        /// Gera fronteira antiga
        /// </summary>
        /// <param name="COORDS"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_BOUNDARY_OLD(List<Coordinate> COORDS)
        {
            return ConvexHull(COORDS.ToArray());
        }
        /// <summary>
        /// Gift wrapping: starts at the leftmost point and repeatedly picks, as the next hull
        /// point, the candidate that no other point lies counterclockwise of. This walks the hull
        /// clockwise and costs O(n·h). The returned list does not repeat the first point, and an
        /// empty input throws in LeftMost.
        /// </summary>
        public static List<Coordinate> ConvexHull(IList<Coordinate> points)
        {
           
            var currentPoint = LeftMost(points);

            var hullPoints = new List<Coordinate>();
            Coordinate endpoint;
            
            do
            {
                hullPoints.Add(currentPoint);

                endpoint = points[0];
                foreach (var nextPoint in points.Skip(1))
                {
                    // A candidate equal to the current point is always replaced, so the walk never
                    // stays in place.
                    if (endpoint == currentPoint || IsLeft(nextPoint, currentPoint, endpoint))
                        endpoint = nextPoint;
                }

                currentPoint = endpoint;

            } while (endpoint != hullPoints[0]);

            return hullPoints; 
        }

        private static Coordinate LeftMost(IEnumerable<Coordinate> points)
        {
            // On equal X the earlier point wins.
            return points.Aggregate((v1, v2) => v2.X < v1.X ? v2 : v1);
        }

        private static bool IsLeft(Coordinate nextPoint, Coordinate hullPoint, Coordinate endpoint)
        {
            var vectorToNext = ToPolar(nextPoint, hullPoint);
            var vectorToEndpoint = ToPolar(endpoint, hullPoint);

            // True when nextPoint lies counterclockwise of endpoint as seen from hullPoint. A zero
            // radius excludes points that coincide with the hull point, and collinear points do
            // not replace the candidate.
            return vectorToNext.Radius != 0 && Normalize(vectorToNext.Angle - vectorToEndpoint.Angle) > 0;
        }

        private static PolarVector ToPolar(Coordinate target, Coordinate start)
        {
            var diffVector = new Coordinate(target.X - start.X, target.Y - start.Y);

            return new PolarVector
            {
                Radius = Math.Sqrt(diffVector.Y * diffVector.Y + diffVector.X * diffVector.X),
                Angle = Math.Atan2(diffVector.Y, diffVector.X)
            };
        }

        /// <summary>
        /// Brings an angle difference into [-pi, pi] so the sign gives the turn direction across
        /// the ±pi seam of Atan2.
        /// </summary>
        private static double Normalize(double radians)
        {
            while (radians > Math.PI)
                radians -= 2 * Math.PI;
            while (radians < -Math.PI)
                radians += 2 * Math.PI;

            return radians;
        }
        #region "GERACAO DE CONTORNO"

        /// <summary>
        ///  GERA UM CONTORNO A PARTIR DOS PONTOS
        /// </summary>
        /// <param name="coordinates"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_BOUNDARY(List<Coordinate> coordinates)
        {
            // Copies only X and Y into points, so any Z is dropped. The concave hull uses a fixed
            // maximum edge length of 30 in coordinate units, and a polygon result returns its ring
            // with the first point repeated at the end.
            var factory = new GeometryFactory();
            var points = new Point[coordinates.Count];
            for (int i = 0; i < coordinates.Count; i++)
            {
                points[i] = new Point(coordinates[i].X, coordinates[i].Y);
            }

            Geometry multiPoint = factory.CreateMultiPoint(points);
            multiPoint.Normalize();

            Geometry concave = new ConcaveHull(multiPoint) { MaximumEdgeLength = 30.0 }.GetHull();
            var RESULT = new List<Coordinate>();
            for (int IND = 0; IND < concave.Coordinates.Count(); IND++)
            {
                RESULT.Add(concave.Coordinates[IND]);
            }
            return RESULT;
        }

        public static List<Coordinate> AGE_CONNECT_POINTS(List<Coordinate> COORDS)
        {
            List<Coordinate> LCOORDS = new List<Coordinate>();
            List<Coordinate> LREST = COORDS;
            // PROCURA A MENOR DISTANCIA DE CADA PONTO AOS DEMAIS
            for (int IND = 0; IND < COORDS.Count; IND++)
            {
                double MINDIST = double.MaxValue;
                Point P1 = new Point(COORDS[IND].X, COORDS[IND].Y);
                for (int INDR = 0; INDR < LREST.Count; INDR++)
                {
                    Coordinate CR = LREST[INDR];
                    Point P2 = new Point(CR.X, CR.Y);
                    double DIST = P1.Distance(P2);
                    if (DIST > 0 && DIST < MINDIST)
                    {
                        MINDIST = DIST;
                    }
                }
            }
            return LCOORDS;
        }
        #endregion

        /// <summary>
        /// Gera areas do encerramento de linhas com poligonos adjacentes informados
        /// </summary>
        /// <param name="POLS"></param>
        /// <param name="CVS"></param>
        /// <returns></returns>
        public static (List<List<Coordinate>>, List<double>) AGE_ENCLOSED_AREAS(List<List<Coordinate>> POLS, List<List<Coordinate>> CVS)
        {
            // Splits each closed polygon along the given curves and returns the pieces'
            // coordinates with their areas in two parallel lists.
            List<List<Coordinate>> LLRESULT = new List<List<Coordinate>>();
            List<double> LAREAS = new List<double>();
            List<Polygon> LPOLYS = new List<Polygon>();
            List<LineString> LCURVES = new List<LineString>();
            for (int IND = 0; IND < POLS.Count; IND++)
            {
                // Polygons whose ends are 0.0001 or more apart are skipped without notice.
                if (POLS[IND].Last().Distance(POLS[IND].First()) < 0.0001)
                {
                    Polygon POLYGON = new Polygon(new LinearRing(POLS[IND].ToArray()));
                    LPOLYS.Add(POLYGON);
                }
            }
            for (int IND = 0; IND < CVS.Count; IND++)
            {
                LineString LCURVE = new LineString(CVS[IND].ToArray());
                LCURVES.Add(LCURVE);
            }
            var MLC = new MultiLineString(LCURVES.ToArray());

            // PERCORRE TODOS OS POLIGONOS
            for (int IND = 0; IND < LPOLYS.Count; IND++)
            {
                // SE O POLIGONO INTERCEPTAR
                if (LPOLYS[IND].Intersects(MLC))
                {
                    // FAZ A DIFERENCA ONDE SOBRAM PATAÇOS
                    var DIFGEO = LPOLYS[IND].Difference(MLC.Buffer(0.1 / 10000));
                    if (DIFGEO != null)
                    {
                        // PERCORRE AS GEOMETRIAS
                        for (int INDG = 0; INDG < DIFGEO.NumGeometries; INDG++)
                        {
                            var POLGEO = DIFGEO.GetGeometryN(INDG);
                            // For a piece with holes, Coordinates runs the shell and hole rings
                            // together in one list.
                            LLRESULT.Add(POLGEO.Coordinates.ToList());
                            LAREAS.Add(POLGEO.Area);
                        }
                    }
                }
            }
            return (LLRESULT, LAREAS);
        }

        /// <summary>
        /// AMOSTRA PONTOS 
        /// </summary>
        /// <param name="LCOORDS"></param>
        /// <param name="STEP"></param>
        /// <returns></returns>
        public static List<CoordinateZ> AGE_POINTS_SAMPLING_BYSTEP(List<CoordinateZ> LCOORDS, int STEP)
        {
            // INCREMENTA OS PASSOS DE COORDENADAS
            List<CoordinateZ> LRESULT = new List<CoordinateZ>();
            // Takes indices 0, STEP, 2·STEP and so on. For 10 points and STEP 3 the result holds
            // indices 0, 3, 6 and 9. STEP must be positive and below the count, otherwise the
            // result is empty.
            if (STEP < LCOORDS.Count)
            {
                for (int IND = 0; IND < LCOORDS.Count; IND = IND + STEP)
                {
                    LRESULT.Add(LCOORDS[IND]);
                }
            }
            return LRESULT;
        }

        /// <summary>
        /// Gera coordenadas em latlng dada a projecao
        /// </summary>
        /// <param name="LCOORDS"></param>
        /// <param name="EPSGPROJETO"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_GET_LL(List<Coordinate> LCOORDS, int EPSGPROJETO)
        {

            // Target 4326 is the EPSG code for WGS 84 geographic coordinates.
            return Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);
        }

        /// <summary>
        /// CONVERTE LATLNG DECIMAL EM GRAUS MINUTOS SEGUNDOS
        /// </summary>
        /// <param name="DEC_ANGLE"></param>
        /// <returns></returns>
        public static string AGE_DECIMAL_DMS(double DEC_ANGLE)
        {
            // Rounds to whole seconds first so that carries propagate. For example, 10.99999
            // becomes 39600 s and prints as 11d 0' 0".
            int TOTALSECONDS = (int)Math.Round(DEC_ANGLE * 3600);
            // Integer division truncates toward zero. For -12.5125, which is -45045 s, GRAUS is
            // -12, and the remainder -1845 becomes 1845, giving "-12d 30' 45"".
            int GRAUS = TOTALSECONDS / 3600;
            // Between -1 and 0 degrees the whole degrees are 0, so the sign is written apart.
            string SINAL = (TOTALSECONDS < 0 && GRAUS == 0) ? "-" : "";
            TOTALSECONDS = Math.Abs(TOTALSECONDS % 3600);
            int MIN = TOTALSECONDS / 60;
            int SEC = TOTALSECONDS % 60;
            return SINAL + GRAUS.ToString("0") + "d " + MIN.ToString() + "' " + SEC.ToString() + "\"";
        }

        /// <summary>
        ///  SOMA AREAS DE UM POLIGONO OU LISTA
        /// COORDENADAS DE FEICAO AJUNTADA
        /// </summary>
        /// <param name="LLIMS"></param>
        /// <returns></returns>
        public static List<double> AGE_SUM_AREAS(List<List<Coordinate>> LLIMS)
        {
            // Returns one area per ring followed by the grand total, so the list has one more
            // entry than LLIMS.
            List<double> LRESULT = new List<double>();
            double TOTAREA = 0;
            foreach (var LIM in LLIMS)
            {
                try
                {
                    LinearRing SHELL = new LinearRing(LIM.ToArray());
                    Polygon POLGEO = new Polygon(SHELL);
                    double AREA = 0;
                    // CORRIGE A GEOMETRIA
                    AREA = POLGEO.Buffer(0.0).Area;
                    LRESULT.Add(AREA);
                    TOTAREA = TOTAREA + AREA;
                }
                catch
                {
                    // A ring that fails shows a blocking message box and counts as 0 area.
                    System.Windows.Forms.MessageBox.Show("ERRO");
                    LRESULT.Add(0);
                }
            }
            LRESULT.Add(TOTAREA);
            return LRESULT;
        }

        /// <summary>
        ///  ESPICHA A LINHA EM DADA DISTANCIA PARA AS BORDAS LONGE DE REFERENCIA
        /// </summary>
        /// <param name="LIN"></param>
        /// <param name="INC"></param>
        /// <param name="PSIDE"></param>
        /// <returns></returns>
        public static List<Coordinate> AGE_STRETCH_LINE(List<Coordinate> LIN, double INC, Coordinate PSIDE)
        {
            // Modifies LIN in place and returns a new list with its points. LIN needs at least two
            // points.
            List<Coordinate> LRESULT = new List<Coordinate>();
            // Both angles point outward, from the second point toward the first and from the
            // next-to-last point toward the last. PolarPoint receives each end, its outward angle
            // and INC.
            double ANGLESTART = Math.Atan2(LIN[0].Y - LIN[1].Y, LIN[0].X - LIN[1].X);
            double ANGLEEND = Math.Atan2(LIN.Last().Y - LIN[LIN.Count - 2].Y, LIN.Last().X - LIN[LIN.Count - 2].X);


            Coordinate NSTART = PolarPoint(LIN[0], ANGLESTART, INC);
            Coordinate NEND = PolarPoint(LIN.Last(), ANGLEEND, INC);

            double DISTS = PSIDE.Distance(NSTART);
            double DISTE = PSIDE.Distance(NEND);

            // When PSIDE is (0,0) both ends are moved. Otherwise only the end whose new point lies
            // nearer PSIDE is moved, and both are moved when the distances are equal.
            if ((PSIDE.Equals2D(new Coordinate(0, 0))) || (DISTS <= DISTE))
            {
                LIN.RemoveAt(0);
                LIN.Insert(0, NSTART);
            }
            if ((PSIDE.Equals2D(new Coordinate(0, 0))) || (DISTS >= DISTE))
            {
                LIN.RemoveAt(LIN.Count - 1);
                LIN.Insert(LIN.Count, NEND);
            }

            LRESULT.AddRange(LIN);
            return LRESULT;
        }

        /// <summary>
        /// INDICA QUE A LINHA DEIXOU DE EXISTIR
        /// </summary>
        /// <param name="LIN"></param>
        /// <param name="LEN"></param>
        /// <returns></returns>
        public static bool AGE_IS_LINE_SHORT(List<Coordinate> LIN, double LEN)
        {
            // The comparison includes equality, so a line of exactly LEN counts as short. A
            // one-point list fails when built into the LineString.
            bool RESULT = false;
            LineString LS = new LineString(LIN.ToArray());
            if (LS.Length <= LEN)
            {
                RESULT = true;
            }
            return RESULT;
        }
    }
}
