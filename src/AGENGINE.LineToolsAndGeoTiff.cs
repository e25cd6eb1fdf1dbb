/*
 * Provides static line-geometry helpers that work on coordinate lists with NetTopologySuite, and
 * GeoTIFF routines that turn an elevation raster into a reprojected point cloud, a scaled JPEG
 * with a world file, or a summary of its metadata. The line tools place and measure points through
 * the shared helpers angpts, PolarPoints and AGE_POINTATDIST. Several of them change the list they
 * are given as well as returning it. AGE_IMAGE_PROCESSING reads tags with LibTiff and elevations
 * through GeoTiff, then reprojects to COORDINATES.AE_EPSG_CODE; its image path and libtiff both
 * use getSample for nearest-pixel downscaling. AGE_READ_IMAGE_INFO stores its results in the
 * static IMGCSYSDATA and IMGBASICINFO lists instead of returning them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;

using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

using Tecgraf.GeoAPI;
using GeoTiffElevationReader;

using BitMiracle.LibTiff.Classic;
using ImageMagick;

using DotSpatial.Data;

using Point = NetTopologySuite.Geometries.Point;



#pragma warning disable IDE1006

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Adds a tie point near each end of the polyline when that end segment is more than twice
        /// DTIE long. It inserts into the list it was given and returns that same list, and it
        /// needs at least two coordinates. The end is handled first, so with a two-point line the
        /// start test measures to the new point: a segment of 5 with DTIE 2 gets a tie only at its
        /// end, because 5 &gt; 4 but the remaining 3 is not above 4.
        /// </summary>
        public static List<Coordinate> AGE_TIE_ENDPOINTS(List<Coordinate> COORDS, double DTIE)
        {
            // ISERE COORDENADAS NO INICIO E FIM DAAB PARA FACILITAR OS CORTES 
            // FUNCAO NF_AGE_EXTENDS()
            //*********************************************************************
            if (COORDS.Last().Distance(COORDS[COORDS.Count() - 2]) > DTIE * 2)
            {
                // The point lies DTIE from the last vertex towards the penultimate one, and is
                // inserted just before the last vertex.
                double bearing = angpts(COORDS.Last(), COORDS[COORDS.Count() - 2]);
                Coordinate bpts = PolarPoints(COORDS.Last(), bearing, DTIE);
                COORDS.Insert(COORDS.Count() - 1, bpts);
            }
            // At the start the point lies DTIE from the first vertex towards the second.
            if (COORDS.First().Distance(COORDS[1]) > DTIE * 2)
            {
                double bearing = angpts(COORDS.First(), COORDS[1]);
                Coordinate bpts = PolarPoints(COORDS.First(), bearing, DTIE);
                // It is inserted at index 1, just after the first vertex.
                COORDS.Insert(1, bpts);
            }

            return COORDS;
        }
        /// <summary>
        /// Returns one flag per closed covered area: false when the area's polygon intersects any
        /// of the points, true when none of them fall in it. Rings whose first and last coordinates
        /// are 0.001 or more apart add no flag at all, so the result lines up with COORDS_CVD only
        /// when every ring is closed.
        /// </summary>
        public static List<bool> AGE_INDEX_EMPTY_COVERED(List<Coordinate> COORDS_PTS, List<List<Coordinate>> COORDS_CVD)
        {
            //VAMOS INDEXAR AS COORDENADAS DAS CEAS QUE NAO ESTAO CONTIDAS NAS AREAS COBERTAS
            // FUNCAO NF_AGE_REMOVE_COVERED(ADZ)
            //**********************************************************************
            List<bool> indexes = new List<bool>();

            List<Point> PTS = new List<Point>();
            foreach (Coordinate aptz in COORDS_PTS)
            {
                Point ptzx = new Point(aptz);
                PTS.Add(ptzx);
            }

            // All points go into one MultiPoint, so each area needs a single Intersects test.
            MultiPoint ADZMP = new MultiPoint(PTS.ToArray());

            foreach (List<Coordinate> adzz in COORDS_CVD)
            {
                if (adzz.Last().Distance(adzz.First()) < 0.001)
                {
                    // Intersects is also true for a point lying exactly on the ring's edge, so
                    // such an area gets false as well.
                    if (new Polygon(new LinearRing(adzz.ToArray())).Intersects(ADZMP))
                    {
                        indexes.Add(false);
                        continue;
                    }
                    else
                    {
                        indexes.Add(true);
                    }
                }
            }

            return indexes;
        }
        /// <summary>
        /// Returns the point on the polyline nearest to COORD, which may fall between vertices.
        /// </summary>
        public static Coordinate AGE_CLOSEST_POINT(List<Coordinate> COORDS_LIN, Coordinate COORD)
        {
            LineString LS = new LineString(COORDS_LIN.ToArray());
            Point PCOORD = new Point(COORD);
            GeometryFactory GF = new GeometryFactory();
            DistanceOp DOP = new DistanceOp(PCOORD, LS);
            // NearestPoints gives one point per input geometry in the order they were passed to
            // DistanceOp, so index 1 is the point on the line and not COORD itself.
            return DOP.NearestPoints()[1];
        }
        /// <summary>
        /// Returns the part of the polyline within DIS of its start, or of its end when END_EXT is
        /// true, closed off with the point at exactly DIS. With END_EXT true the list passed in is
        /// reversed in place and stays reversed after the call, while the returned piece is turned
        /// back to the original direction.
        /// </summary>
        public static List<Coordinate> AGE_EXTRACT_EXT(List<Coordinate> COORDS, double DIS, bool END_EXT)
        {
            // EXTRAI O LADO ESQUERDO LINHA PARA SEGMENTO COM DETERMINADO DISTANCIA DO INICIO ( END_EXT = FALSE )
            // OU FIM ( END_EXT = TRUE )
            // FUNCAO NF_AGE_EXTENDS(EXTENDS)
            //******************************************************************
            List<Coordinate> SRT = new List<Coordinate>();
            LineString BLS = new LineString(COORDS.ToArray());
            if (END_EXT == true)
            {
                COORDS.Reverse();
            }
            // MAXDIST is taken after any reversal, so it is measured from the end being extracted.
            Coordinate MAXDIST = AGE_POINTATDIST(COORDS, DIS);

            for (int j = 0; j < COORDS.Count(); j++)
            {
                // Vertices are kept while the value AGE_DISTATPOINT gives for them is below DIS.
                // The first vertex at or beyond DIS is replaced by MAXDIST and ends the piece. If
                // every vertex is below DIS, MAXDIST is never added and the whole line comes back.
                if (AGE_DISTATPOINT(COORDS, COORDS[j]) < DIS)
                {
                    SRT.Add(COORDS[j]);
                }
                else
                {
                    SRT.Add(MAXDIST);
                    break;
                }
            }

            if (END_EXT == true)
            {
                // Restores the original running direction, so an end piece runs from MAXDIST to
                // the last vertex.
                SRT.Reverse();
            }

            return SRT;
        }
        /// <summary>
        /// Writes each inner list as one line of values joined by ';' to ARQ, replacing any
        /// existing file. An empty inner list writes an empty line. An exception while building or
        /// writing one line skips that line and carries on with the next.
        /// </summary>
        public static void AGE_SAVE_CSV(List<List<string>> LATTS, string ARQ)
        {
            // GERA UM CSV COM AS LINHAS DE ATRIBUTOS
            // FUNCAO NF_GERA_CSV(SHPS)
            //********************************************************************
            using (StreamWriter writer = new StreamWriter(ARQ))
            {
                foreach (List<string> GLATT in LATTS)
                {
                    try
                    {
                        string LNE = "";

                        foreach (string LTE in GLATT)
                        {
                            LNE = LNE + LTE + ';';
                        }

                        if (LNE.Length > 0)
                        {
                            // Drops the separator added after the last value, so the values a, b,
                            // c give a;b;c.
                            LNE = LNE.Substring(0, LNE.Length - 1);
                        }

                        writer.WriteLine(LNE);
                    }
                    catch
                    { }
                }

                writer.Close();
            }
        }
        /// <summary>
        /// Splits the boundary BDD into runs between sharp corners, drops short runs, and extends
        /// each open run by MAXEXT straight out from both ends. A corner is sharp when the included
        /// angle there is below MINANG, which is converted from degrees to radians first; for
        /// example, 120 becomes about 2.094. BDD is closed in place by appending its first point
        /// when its ends are more than 0.001 apart.
        /// </summary>
        public static List<List<Coordinate>> AGE_EXTEND_HEADLANDS(List<Coordinate> BDD, double MINANG, double MINLEN, double MAXEXT)
        {
            // EXTENDE AS LINHAS DE CABECEIRA
            // FUNCAO NF_AGE_EXTENDS_HEADLANDS
            //*****************************************************
            List<List<Coordinate>> SRT = new List<List<Coordinate>>();
            double INCANG = 0;

            if (BDD.Last().Distance(BDD.First()) > 0.001)
            {
                BDD.Add(BDD.First());
            }

            List<List<Coordinate>> FILHOS = new List<List<Coordinate>>();
            // Each run starts with the corner that ended the previous run, so neighbouring runs
            // share that vertex.
            List<Coordinate> BTD = new List<Coordinate>() { BDD.First() };

            // The angle is measured at the middle vertex j - 1. When it is sharp, that vertex
            // closes the current run and opens the next one.
            for (int j = 2; j < BDD.Count(); j++)
            {
                INCANG = included_angle(BDD[j - 2], BDD[j - 1], BDD[j]);
                BTD.Add(BDD[j - 1]);

                if (INCANG < MINANG / 180 * Math.PI)
                {
                    FILHOS.Add(BTD); BTD = new List<Coordinate>() { BDD[j - 1] };
                }
            }

            // Closes the final run at the last vertex, which after the closing step equals the
            // first.
            BTD.Add(BDD.Last());

            if (BTD.Count() > 1)
            { FILHOS.Add(BTD); }

            ///// TRATA O ULTIMO
            try
            {
                // Checks the angle at the start point, which is also the end of the closed
                // boundary, using the vertex before it in the last run and the one after it in the
                // first run. If that corner is not sharp, the first run is appended to the last
                // one without its duplicate start, so a straight stretch across the start is not
                // split in two. Any exception in this step leaves the runs as they were.
                INCANG = included_angle(FILHOS.Last()[FILHOS.Last().Count() - 2], FILHOS.First()[0], FILHOS.First()[1]);

                if (FILHOS.Count() > 1 && INCANG >= MINANG / 180 * Math.PI)
                {
                    FILHOS.First().RemoveAt(0);
                    FILHOS.Last().AddRange(FILHOS.First());
                    FILHOS.RemoveAt(0);
                }
            }
            catch
            { }

            for (int j = 0; j < FILHOS.Count(); j++)
            {
                // Removes repeated coordinates and keeps the first occurrence of each.
                FILHOS[j] = FILHOS[j].Distinct().ToList();
                LineString FTLS = new LineString(FILHOS[j].ToArray());

                // Runs of length MINLEN or less are left out of the result. Only runs whose ends
                // are more than 0.001 apart are extended; the rest pass through unchanged.
                if (FTLS.Length > MINLEN)
                {
                    if (FILHOS[j].First().Distance(FILHOS[j].Last()) > 0.001)
                    {
                        // INIANG points from the second vertex back to the first, and FINANG
                        // points from the next-to-last vertex to the last. Both extensions
                        // therefore continue the run outward along its end segments.
                        double INIANG = angpts(FILHOS[j][1], FILHOS[j][0]);
                        double FINANG = angpts(FILHOS[j][FILHOS[j].Count() - 2], FILHOS[j][FILHOS[j].Count() - 1]);

                        Coordinate MEXTINI = PolarPoints(FILHOS[j].First(), INIANG, MAXEXT);
                        Coordinate MEXTFIN = PolarPoints(FILHOS[j].Last(), FINANG, MAXEXT);

                        // Appending MEXTFIN, reversing, appending MEXTINI and reversing again puts
                        // MEXTINI at the front, giving MEXTINI, first vertex, and so on to the
                        // last vertex, then MEXTFIN.
                        FILHOS[j].Add(MEXTFIN);
                        FILHOS[j].Reverse();
                        FILHOS[j].Add(MEXTINI);
                        FILHOS[j].Reverse();
                    }

                    SRT.Add(FILHOS[j]);
                }
            }

            return SRT;
        }
        /// <summary>
        /// Traces the path of a point held GPS2HITCH behind the GPS along the line COORDS. It
        /// samples the line every STEP, takes the heading from the previous sample to the current
        /// one, and places a point that far behind the current sample. It then does the same for
        /// the line's end point. The start itself gets no point: a line of length 10 with STEP 3
        /// gives points behind 3, 6, 9 and 10.
        /// </summary>
        public static List<Coordinate> AGE_HINGED_PATH(List<Coordinate> COORDS, double GPS2HITCH, double STEP)
        {
            // CALCULA O CAMINHO DO ENGATE ATRAS DO GPS
            // FUNCAO NF_AGE_HITCH
            //************************************************
            List<Coordinate> SRT = new List<Coordinate>();

            LineString SRLS = new LineString(COORDS.ToArray());
            Coordinate CPT0 = SRLS.StartPoint.Coordinate;
            Coordinate CPT1 = CPT0;

            double AIAT = 0;
            for (double j = STEP; j < SRLS.Length; j = j + STEP)
            {
                CPT0 = AGE_POINTATDIST(COORDS, j);
                AIAT = angpts(CPT1, CPT0);
                // Adding π turns the heading back on itself, so the point trails the sample along
                // the direction just travelled.
                SRT.Add(PolarPoints(CPT0, AIAT + Math.PI, GPS2HITCH));
                CPT1 = CPT0;
            }

            // The end is handled after the loop because the loop stops short of the full length.
            // For a line shorter than STEP this is the only point, using the heading from start to
            // end.
            CPT0 = SRLS.EndPoint.Coordinate;
            AIAT = angpts(CPT1, CPT0);
            SRT.Add(PolarPoints(CPT0, AIAT + Math.PI, GPS2HITCH));

            return SRT;
        }
        /// <summary>
        /// Reads a GeoTIFF and, depending on the flags, samples its elevations into a point cloud
        /// (GCSV, GSHP or GPTS) and writes a scaled JPEG with a world file (GIMG). It saves the
        /// points as CSV (GCSV) or as a Z shapefile (GSHP), each next to the input with _OUT added
        /// to the name. It returns the JPEG path ("NULL" when none is made), the coordinate system
        /// id, the reprojected corner, the output pixel counts, the ground extents, the azimuth and
        /// the points. Errors in the main block are shown in a message box, and the values gathered
        /// so far are still returned.
        /// </summary>
        public static (string, int, List<double>, uint, uint, double, double, (double, List<List<double>>)) AGE_IMAGE_PROCESSING(string ARQ, bool GCSV, bool GSHP, bool GIMG, bool GPTS, int SAMPLING, double SCALING, string IMGTYPE)
        {
            // FUNCAO NOVA QUE RECEBE UM IMAGEM .TIF E CRIA UMA NUVEM DE PONTOS EM CSV E OU SHP
            // TBM PODE CRIAR UMA IMAGEM JPG IGUAL A .TIF (OU FAZER O RESIZE NO MENU PROCESSAR IMAGEM)
            // A ALTIMETRIA SERA EXPORTADA PARA A UNIDADE DO ARQUIVO DE GEOTIFF
            // ****************************************************************************************************************
            string ARQOUT = "NULL";
            List<double> ICORNER = new List<double> { 0, 0 };
            double PXSIZEO = Convert.ToDouble(0);
            double PYSIZEO = Convert.ToDouble(0);
            uint RAW = Convert.ToUInt32(0);
            uint COL = Convert.ToUInt32(0);
            List<List<double>> COORDPTS = new List<List<double>>();
            int IMGCSYSCODE = 0;
            double AZIMUTH = 0;

            // LEITURA DO ARQUIVO TIFF PARA OBTER PROJECAO E NUVEM DE PONTOS COM ALTURA
            //********************************************************
            using Tiff IN = BitMiracle.LibTiff.Classic.Tiff.Open(ARQ, "r");
            int HEIGHT = IN.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            int WIDTH = IN.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();

            // Element 1 holds the raw bytes of the pixel scale doubles, with the X size at offset
            // 0 and the Y size at offset 8. The Y size is negated so that moving down the rows
            // lowers the Y coordinate.
            byte[] modelPixel = IN.GetField(TiffTag.GEOTIFF_MODELPIXELSCALETAG)[1].GetBytes();
            double res_x = BitConverter.ToDouble(modelPixel, 0); //HORIZONTAL PIXEL RESOLUTION 
            double res_y = BitConverter.ToDouble(modelPixel, 8) * -1; //VERTICAL PIXEL RESOLUTION 

            // The tie point tag holds the doubles I, J, K, X, Y, Z, and element 1 of GetField is
            // its raw bytes. Offset 24 is therefore the model X and offset 32 the model Y.
            byte[] modelRaster = IN.GetField(TiffTag.GEOTIFF_MODELTIEPOINTTAG)[1].GetBytes();
            double minX = BitConverter.ToDouble(modelRaster, 24);
            double minY = BitConverter.ToDouble(modelRaster, 32);

            // Half a pixel is added so samples sit on pixel centres.
            double originy = minY + res_y / 2;
            double originx = minX + res_x / 2;

            byte[] raster2 = new byte[(IN.ScanlineSize())];
            double latitude = originy;
            double longitude = originx;
            // The progress form is shown before any work starts and is closed at the end of either
            // the try path or the catch path.
            PROGRESS FRM = new PROGRESS();
            FRM.Show();


            try
            {
                // SAMPLING is a ground distance, turned here into a whole number of pixels to step
                // over; for example, SAMPLING 5 with 0.5 pixels gives 10. Abs undoes the negative
                // Y size, and anything below one pixel is raised to 1 so the loops always advance.
                int HSAMPLING = Math.Abs(Convert.ToInt32(Math.Truncate(Convert.ToDouble(SAMPLING) / res_x)));
                //HORIZONTAL AMOSTRAGEM DE PIXEL PARA CIMA OU PARA BAIXO
                if (HSAMPLING <= 0) { HSAMPLING = 1; }

                int VSAMPLING = Math.Abs(Convert.ToInt32(Math.Truncate(Convert.ToDouble(SAMPLING) / res_y)));
                //VERTICAL AMOSTRAGEM DE PIXEL PARA CIMA OU PARA BAIXO
                if (VSAMPLING <= 0) { VSAMPLING = 1; }

                using GeoTiff GTIFF = new GeoTiff(ARQ);

                // This id is the source system for every reprojection below.
                IMGCSYSCODE = GTIFF.metadata.Properties.CoordinateSystemId;

                // EXECUTA O ARQUIVO CSV
                //*****************************************************************
                if (GCSV | GSHP | GPTS)
                {
                    //ATUALIZA FORMULARIO DE PROGRESSO
                    //*********************************************
                    FRM.andamento.BackColor = Color.White;
                    FRM.andamento.Style = ProgressBarStyle.Continuous;
                    FRM.andamento.Maximum = WIDTH * HEIGHT;
                    FRM.andamento.Minimum = 0;
                    FRM.andamento.Value = 0;
                    FRM.txtAndamento.Text = "PROCESSANDO DADOS DE ALTIMETRIA...";
                    FRM.txtAndamento.Refresh();

                    int PX_CAL_YET = 0;
                    double noDataValue = GTIFF.metadata.NoDataValueFloat;

                    // i walks the columns and moves longitude along X, while j walks the rows and
                    // moves latitude down Y. Each stored row is therefore X, Y, elevation in the
                    // image's units before reprojection.
                    for (int i = 0; i < WIDTH; i++)
                    {
                        longitude = originx + i * res_x;

                        for (int j = 0; j < HEIGHT; j++)
                        {
                            latitude = originy + j * res_y;
                            float result = GTIFF.GetElevationAtLatLon(latitude, longitude);
                            // The counter advances by the number of pixels each sample stands for,
                            // so it tracks the progress bar's WIDTH × HEIGHT maximum. It is capped
                            // below because stepping can overshoot that maximum.
                            PX_CAL_YET = PX_CAL_YET + (HSAMPLING * VSAMPLING);
                            // Only samples above zero that are neither 255 nor the file's no-data
                            // value are kept, so zero and negative elevations never reach the
                            // output.
                            if (result > 0 && result != 255 && result != noDataValue)
                            {
                                List<double> LINE = new List<double>()
                                {
                                    longitude,
                                    latitude,
                                    Convert.ToDouble(result)
                                };
                                COORDPTS.Add(LINE);
                            }
                            // Together with the loop's own j++, this moves j on by exactly
                            // VSAMPLING rows; columns step the same way by HSAMPLING.
                            j = j + VSAMPLING - 1;
                        }

                        if (PX_CAL_YET > (WIDTH * HEIGHT))
                        {
                            PX_CAL_YET = (WIDTH * HEIGHT);
                        }

                        FRM.andamento.Value = PX_CAL_YET;
                        i = i + HSAMPLING - 1;
                    }
                    GTIFF.Dispose();
                    // Points are collected in the image's system and reprojected in one call from
                    // IMGCSYSCODE to COORDINATES.AE_EPSG_CODE. COORDPTS stays empty when none of
                    // GCSV, GSHP and GPTS is set.
                    COORDPTS = CS_Convertion.Reproject(COORDPTS,IMGCSYSCODE, Convert.ToInt32(COORDINATES.AE_EPSG_CODE), null);
                }

                // EXECUTA O ARQUIVO JPG
                //*****************************************************************
                if (GIMG)
                {
                    Application.EnableVisualStyles();

                    FRM.andamento.Style = ProgressBarStyle.Continuous;
                    FRM.andamento.Maximum = 100;
                    FRM.andamento.Minimum = 0;
                    FRM.andamento.Value = 0;
                    FRM.andamento.Refresh();

                    string OUTEXTEN = ".jpg";
                    string WLDEXT = ".jgw";
                    // Both outputs are written to the input's folder under the input name plus
                    // _OUT.jpg and _OUT.jgw.
                    string ARQ2 = Path.GetDirectoryName(ARQ) + '\\' + Path.GetFileNameWithoutExtension(ARQ) + "_OUT" + OUTEXTEN;
                    string ARQ3 = Path.GetDirectoryName(ARQ) + '\\' + Path.GetFileNameWithoutExtension(ARQ) + "_OUT" + WLDEXT;
                    // Output size is the source size times SCALING percent, truncated; WIDTH 2000
                    // at SCALING 30 gives 600.
                    int SIZEX = Convert.ToInt32(Math.Truncate(WIDTH * (SCALING / 100)));
                    int SIZEY = Convert.ToInt32(Math.Truncate(HEIGHT * (SCALING / 100)));
                    ARQOUT = ARQ2;

                    // The corner is the tie point itself, not the half-pixel-shifted origin used
                    // for sampling.
                    ICORNER = new List<double> { minX, minY, 0 };
                    RAW = Convert.ToUInt32(SIZEX);
                    COL = Convert.ToUInt32(SIZEY);
                    // This is the ground extent: output pixels times the rescaled pixel size. For
                    // example, WIDTH 2000 at SCALING 25 gives SIZEX 500, and 500 × (0.5 × 4) =
                    // 1000, the source extent.
                    PXSIZEO = SIZEX * (res_x * (100 / SCALING));
                    PYSIZEO = SIZEY * Math.Abs(res_y * (100 / SCALING));


                    // A second point 100 units from the corner at angle 0 is reprojected together
                    // with the corner. AZIMUTH is the angpts angle between the two results,
                    // recording which way that source direction points in the target system.
                    // ICORNER is then replaced by the reprojected corner.
                    Coordinate P0 = PolarPoint(new Coordinate(ICORNER[0], ICORNER[1]), 0, 100);
                    List<double> P1 = new List<double>() { P0.X, P0.Y, 0 };
                    List<List<double>> AXIS = CS_Convertion.Reproject(new List<List<double>>() { ICORNER, P1 }, IMGCSYSCODE, Convert.ToInt32(COORDINATES.AE_EPSG_CODE), null);
                    ICORNER = AXIS[0];

                    AZIMUTH = angpts(new Coordinate(AXIS[0][0], AXIS[0][1]), new Coordinate(AXIS[1][0], AXIS[1][1]));

                    using (StreamWriter outputFile = new StreamWriter(ARQ3))
                    {
                        // The world file lines are: pixel size X, two zero rotation terms, pixel
                        // size Y (negative, like res_y), then the tie point X and Y in the source
                        // system. Pixel sizes grow by 100/SCALING, so SCALING 25 makes each output
                        // pixel four source pixels wide.
                        outputFile.WriteLine((res_x * (100 / SCALING)).ToString(INVARIANT));
                        outputFile.WriteLine("0.0");
                        outputFile.WriteLine("0.0");
                        outputFile.WriteLine((res_y * (100 / SCALING)).ToString(INVARIANT));
                        outputFile.WriteLine(minX.ToString(INVARIANT));
                        outputFile.WriteLine(minY.ToString(INVARIANT));
                        outputFile.Close();
                    }

                    int[] raster3 = new int[HEIGHT * WIDTH];
                    FRM.txtAndamento.Text = "AGUARDE A MONTAGEM DA MATRIZ RGB...";
                    FRM.txtAndamento.Refresh();

                    // ReadRGBAImage fills raster3 with one packed RGBA value per source pixel. If
                    // it cannot, ImageMagick resizes the file by SCALING percent and writes the
                    // JPEG instead.
                    if (!IN.ReadRGBAImage(WIDTH, HEIGHT, raster3))
                    {
                        FRM.txtAndamento.Text = "AJUSTANDO A IMAGEM, AGUARDE...";
                        FRM.txtAndamento.Refresh();
                        using (MagickImage image = new MagickImage(ARQ))
                        {
                            MagickFormat format = MagickFormat.Jpg;
                            Percentage perScale = new Percentage(SCALING);
                            image.Resize(perScale);
                            image.Write(ARQ2, format);
                        }
                    }
                    else
                    {
                        // Integer division gives a whole-pixel stride for nearest-pixel sampling:
                        // WIDTH 2000 with SIZEX 600 gives 3, so columns 0, 3 and onward up to 1797
                        // are used. A SIZEX or SIZEY of zero throws here, and the outer catch
                        // handles it.
                        int stepsx = WIDTH / SIZEX;
                        int stepsy = HEIGHT / SIZEY;
                        using (Bitmap myBitmap = new Bitmap(SIZEX, SIZEY))
                        {
                            FRM.andamento.Maximum = SIZEX;
                            FRM.txtAndamento.Text = "PROCESSANDO A IMAGEM...";
                            FRM.txtAndamento.Refresh();
                            for (int x = 0; x < myBitmap.Width; x++)
                            {
                                FRM.andamento.Value = x + 1;
                                for (int y = 0; y < myBitmap.Height; y++)
                                {
                                    myBitmap.SetPixel(x, y, getSample(x * stepsx, y * stepsy, raster3, WIDTH, HEIGHT));
                                }
                            }
                            //////// INSERIDO CONFIGURACAO DE QUALIDADE DE IMAGEM
                            /////////////////////////////////////////////////
                            ImageCodecInfo JPEGENCODER = GetEncoder(ImageFormat.Jpeg);
                            // CREATE AN ENCODER PARAMETER FOR IMAGE QUALITY
                            System.Drawing.Imaging.Encoder QUALITYENCODER = System.Drawing.Imaging.Encoder.Quality;

                            // CREATE AN ENCODERPARAM OBJECT WITH ARRAY OF 1
                            EncoderParameters ENCODERPARAMS = new EncoderParameters(1);
                            // Sets quality 75 on the JPEG encoder's 0 to 100 scale.
                            EncoderParameter MYENCODERPARAM = new EncoderParameter(QUALITYENCODER, 75L);
                            ENCODERPARAMS.Param[0] = MYENCODERPARAM;

                            // SAVE JPEG FILE WITH QUALITY SETTING
                            myBitmap.Save(ARQ2, JPEGENCODER, ENCODERPARAMS);
                        }
                    }
                }

                /////////////// SAIR O GRAVA JPG E GRAVA CSV
                if (GCSV)
                {
                    FRM.andamento.BackColor = Color.White;
                    FRM.andamento.Style = ProgressBarStyle.Continuous;
                    FRM.andamento.Maximum = COORDPTS.Count;
                    FRM.andamento.Minimum = 0;
                    FRM.andamento.Value = 0;
                    FRM.txtAndamento.Text = "GRAVANDO ARQUIVO CSV...";
                    FRM.andamento.Refresh();
                    FRM.txtAndamento.Refresh();
                    // Each kept point becomes one line X;Y;elevation in the reprojected system,
                    // with eight decimals and INVARIANT formatting. A failure shows its message,
                    // and the shapefile step still runs.
                    string CSVFILE = Path.GetDirectoryName(ARQ) + '\\' + Path.GetFileNameWithoutExtension(ARQ) + "_OUT.CSV";
                    try
                    {
                        using (StreamWriter outputFile = new StreamWriter(CSVFILE, false))
                        {
                            foreach (List<double> PCOORD in COORDPTS)
                            {
                                FRM.andamento.Value += 1;
                                outputFile.WriteLine(PCOORD[0].ToString("0.00000000", INVARIANT) + ";" +
                                    PCOORD[1].ToString("0.00000000", INVARIANT) + ";" +
                                    PCOORD[2].ToString("0.00000000", INVARIANT));
                            }
                            outputFile.Close();
                        }
                    }
                    catch (Exception E)
                    { MessageBox.Show(E.Message.ToString()); }
                }

                if (GSHP)
                {
                    FRM.andamento.BackColor = Color.White;
                    FRM.andamento.Style = ProgressBarStyle.Continuous;
                    FRM.andamento.Maximum = COORDPTS.Count;
                    FRM.andamento.Minimum = 0;
                    FRM.andamento.Value = 0;
                    FRM.txtAndamento.Text = "EXPORTANDO SHAPEFILE...";
                    FRM.andamento.Refresh();
                    FRM.txtAndamento.Refresh();
                    string SHPFILE = Path.GetDirectoryName(ARQ) + '\\' + Path.GetFileNameWithoutExtension(ARQ) + "_OUT.shp";
                    try
                    {
                        // Points are stored with Z so the elevation travels with each feature, and
                        // SaveAs is told to overwrite an existing file.
                        IFeatureSet NFS = new FeatureSet(DotSpatial.Topology.FeatureType.Point);
                        NFS.CoordinateType = CoordinateType.Z;
                        foreach (List<double> PCOORD in COORDPTS)
                        {
                            IFeature FET = new Feature(new DotSpatial.Topology.Point(new DotSpatial.Topology.Coordinate(PCOORD[0], PCOORD[1], PCOORD[2])));
                            NFS.AddFeature(FET);
                            FRM.andamento.Value += 1;
                        }
                        NFS.SaveAs(SHPFILE, true);
                    }
                    catch (Exception E)
                    { MessageBox.Show(E.Message.ToString()); }
                }
                FRM.Close();
            }
            catch (Exception E)
            {
                // Shows the full exception text, unlike the inner handlers, which show only the
                // message.
                MessageBox.Show(E.ToString());
                FRM.Close();
            }

            // RAW holds the output width and COL holds the output height.
            return (ARQOUT, IMGCSYSCODE, ICORNER, RAW, COL, PXSIZEO, PYSIZEO, (AZIMUTH, COORDPTS));
        }
        /// <summary>
        /// Returns the installed encoder whose format id matches FORMAT, or null when none does.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat FORMAT)
        {
            ImageCodecInfo[] CODECS = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo CODEC in CODECS)
            {
                if (CODEC.FormatID == FORMAT.Guid)
                {
                    return CODEC;
                }
            }
            return null;
        }
        /// <summary>
        /// Writes ARQIN scaled to SCALING percent into ARQOUT, using the same nearest-pixel stride
        /// and getSample lookup as the image path of AGE_IMAGE_PROCESSING, but with no world file.
        /// If the TIFF cannot be opened or read, it shows a message and returns without writing.
        /// </summary>
        public static void libtiff(string ARQIN, string ARQOUT, double SCALING)
        {
            using (Tiff input = Tiff.Open(ARQIN, "r"))
            {
                if (input == null)
                {
                    MessageBox.Show("Could not open incoming image");
                    return;
                }

                int width = input.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                int height = input.GetField(TiffTag.IMAGELENGTH)[0].ToInt();


                int[] raster = new int[height * width];
                if (!input.ReadRGBAImage(width, height, raster))
                {
                    MessageBox.Show("Could not read image");
                    return;
                }

                int SIZEX = Convert.ToInt32(Math.Truncate(width * (SCALING / 100)));
                int SIZEY = Convert.ToInt32(Math.Truncate(height * (SCALING / 100)));

                int stepsx = width / SIZEX;
                int stepsy = height / SIZEY;

                using (Bitmap myBitmap = new Bitmap(SIZEX, SIZEY))
                {
                    for (int x = 0; x < myBitmap.Width; x++)
                    {
                        for (int y = 0; y < myBitmap.Height; y++)
                        {
                            myBitmap.SetPixel(x, y, getSample(x * stepsx, y * stepsy, raster, width, height));
                        }
                    }
                    myBitmap.Save(ARQOUT);
                }
            }
        }
        /// <summary>
        /// ReadRGBAImage stores rows from the bottom of the image upward, so row y counted from the
        /// top is found at height - y - 1. For a height of 100, y 0 reads raster row 99. Alpha is
        /// dropped, and the returned colour is opaque.
        /// </summary>
        private static Color getSample(int x, int y, int[] raster, int width, int height)
        {
            int coord = (height - y - 1) * width + x;
            int red = Tiff.GetR(raster[coord]);
            int green = Tiff.GetG(raster[coord]);
            int blue = Tiff.GetB(raster[coord]);
            return Color.FromArgb(red, green, blue);
        }
        /// <summary>
        /// Reads metadata from the GeoTIFF at ARQ and replaces the static lists IMGCSYSDATA and
        /// IMGBASICINFO. IMGCSYSDATA holds, as text, the EPSG id, the GeoTIFF ASCII parameters, the
        /// linear unit, the model type and the sample format. IMGBASICINFO holds width, height, X
        /// and Y extents, pixel sizes and file size in bytes, each at a fixed position.
        /// </summary>
        public static void AGE_READ_IMAGE_INFO(string ARQ)
        {
            using GeoTiff gt = new GeoTiff(ARQ);


            string sampleFormat = gt.metadata.SampleFormat.ToString();

            string epsgCode = gt.metadata.Properties.CoordinateSystemId.ToString();
            string geotiffAsciiParams = gt.metadata.Properties.GeotiffAsciiParams;
            string linearUnit = gt.metadata.Properties.LinearUnit.ToString();
            int size_y = gt.metadata.Height;
            int size_x = gt.metadata.Width;
            double pixelSizeX = gt.metadata.pixelSizeX;
            double pixelSizeY = gt.metadata.pixelSizeY;
            string modelType = gt.metadata.Properties.ModelType.ToString();

            FileInfo INFO = new FileInfo(gt.metadata.Filename);

            IMGCSYSDATA = new List<string>
            {
                epsgCode,
                geotiffAsciiParams,
                linearUnit,
                modelType,
                sampleFormat
            };
            // The Y extent is multiplied by -1, so a negative pixelSizeY gives a positive extent.
            IMGBASICINFO = new List<double>
            {
                Convert.ToDouble(size_x),  // ORIGEM LARGURA
                Convert.ToDouble(size_y),  // ORIGEM ALTURA
                (size_x * pixelSizeX),     // ORIGEM TAMANHO MINIMO RASTER (X)
                (size_y * pixelSizeY)*-1,  // ORIGEM TAMANHO MINIMO RASTER (Y)
                pixelSizeX,                // ORIGEM TAMANHO PIXEL X
                pixelSizeY,                // ORIGEM TAMANHO PIXEL Y
                Convert.ToDouble(INFO.Length) //ORIGEM TAMANHO DO ARQ
            };
        }
        /// <summary>
        /// Resamples the polyline into points spaced evenly along it, from start to end inclusive.
        /// The spacing is the total length divided by a whole number of segments, and with ROUNDDWN
        /// it is kept no longer than SEGLEN. A line shorter than twice SEGLEN is cut into four
        /// equal parts instead; for example, length 10 with SEGLEN 8 gives points at 0, 2.5, 5, 7.5
        /// and 10.
        /// </summary>
        public static List<Coordinate> AGE_ADJUST_SPACING(List<Coordinate> COORDS, double SEGLEN, bool ROUNDDWN)
        {
            List<Coordinate> SRT = new List<Coordinate>();
            LineString WT = new LineString(COORDS.ToArray());
            if (WT.Length < SEGLEN * 2) { SEGLEN = WT.Length / 4; }
            double MAX_SEGLEN = SEGLEN;
            double TOTALLEN = WT.Length;

            // FAZ UMA DIVISAO SIMPLES PARA CALCULAR A PLDS Principalmente QUANTOS SEGMENTOS VAI GERAR
            double CONF_PLDS = Math.Truncate(TOTALLEN / SEGLEN);
            // Truncating the count makes the even spacing equal to or longer than requested:
            // length 100 with SEGLEN 30 gives 3 segments of about 33.3.
            SEGLEN = TOTALLEN / CONF_PLDS;

            // PROCESSA O RESULTADO DA PLDS PARA EXIGIR QUE ELA SEJA DE TAL MODO QUE GERE
            // AMOSTRAGENS DE ACORDO COMO DIGITADO PARA A SISTENCIA DA MENOR
            if (ROUNDDWN)
            {
                // Adds segments until the spacing fits, so the same example becomes 4 segments of
                // 25.
                while (SEGLEN > MAX_SEGLEN)
                {
                    CONF_PLDS += 1;
                    SEGLEN = TOTALLEN / CONF_PLDS;
                }
            }
            Coordinate TPOINT = WT.StartPoint.Coordinate;
            Coordinate BPOINT = TPOINT;
            SRT.Add(TPOINT);

            // Intermediate points come from AGE_POINTATDIST at each multiple of the spacing. The
            // loop stops before the full length, and the exact end point is added afterwards.
            for (double j = SEGLEN; j < WT.Length; j = j + SEGLEN)
            {
                TPOINT = AGE_POINTATDIST(COORDS, j);
                SRT.Add(TPOINT);
                angpts(BPOINT, TPOINT);
                BPOINT = TPOINT;
            }

            TPOINT = WT.EndPoint.Coordinate;
            SRT.Add(TPOINT);
            angpts(BPOINT, TPOINT);

            return SRT;
        }
    }
}
#pragma warning restore IDE1006
