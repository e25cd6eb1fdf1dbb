/*
 * Coordinate helpers for survey-style drawing built on NetTopologySuite geometry. They build a
 * rectangular grid of line coordinates with text labels, choose which ends of a curve to extend,
 * split a line at projected points, and build a vertex and bearing table for a closed polygon.
 * They also buffer points, lines and rings, place a label anchor at a line end, and measure how
 * much of a set of lines runs near another line of the set. The methods are static and share no
 * state; each takes coordinate lists and returns new lists, except AGE_VERTICES_TABLE, which
 * reverses the caller's list in place when its orientation does not match. AGE_VERTICES_TABLE
 * calls AGE_BEARING_AZIMUTH once per edge, and other work is handed to AGENGINE helpers such as
 * angpts, PolarPoint, AGE_GET_LL and AGE_CONTROL_SPACES.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class AGENGINE
    {

        /// <summary>
        /// Returns one two-point vertical line per X value and one two-point horizontal line per Y
        /// value, spanning the box set by the corners C1 and C2, plus "0.00" text labels: PONTOSH
        /// holds the X of each vertical line and PONTOSV the Y of each horizontal line. The X
        /// values are the box's min X, every multiple of ESPX strictly inside it, and max X; the Y
        /// values are built the same way from ESPY. The loops step upward, so ESPX and ESPY are
        /// expected to be positive.
        /// </summary>
        public static (List<List<NetTopologySuite.Geometries.Coordinate>> coordslv
            , List<List<NetTopologySuite.Geometries.Coordinate>> coordslh
            , List<List<string>> pontosh
            , List<List<string>> pontosv) 
            AGE_GRID_COORDS(NetTopologySuite.Geometries.Coordinate C1
            , NetTopologySuite.Geometries.Coordinate C2
            , double ESPX
            , double ESPY
            , int PRECPROJ
            , int PRECLL)
        {
            List<List<NetTopologySuite.Geometries.Coordinate>> COORDSLV = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<NetTopologySuite.Geometries.Coordinate>> COORDSLH = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<string>> PONTOSH = new List<List<string>>();
            List<List<string>> PONTOSV = new List<List<string>>();

            List<double> ESPX_V = new List<double>();
            List<double> ESPY_H = new List<double>();
            double MIN_EW = double.MaxValue;
            double MIN_NS = double.MaxValue;
            double MAX_EW = double.MinValue;
            double MAX_NS = double.MinValue;

            MIN_EW = Math.Min(C1.X, C2.X);
            MIN_NS = Math.Min(C1.Y, C2.Y);
            ESPX_V.Add(MIN_EW);
            ESPY_H.Add(MIN_NS);
            // The start value is snapped down to a grid multiple and moved one step on, because
            // the minimum edge is already in the list. For example, 1234.5 with ESPX 100 gives W1
            // = 1200, and the first interior line is 1300.
            double W1 = Math.Floor(MIN_EW / ESPX) * ESPX;
            double N1 = Math.Floor(MIN_NS / ESPY) * ESPY;
            MIN_EW = W1 + ESPX;
            MIN_NS = N1 + ESPY;
            MAX_EW = Math.Max(C1.X, C2.X);
            MAX_NS = Math.Max(C1.Y, C2.Y);

            // Strict < keeps a max edge that lies exactly on a grid multiple from being added
            // twice, since it is appended after the loop. For example, X from 1234.5 to 1500 with
            // ESPX 100 gives 1234.5, 1300, 1400, 1500.
            for(double X = MIN_EW; X < MAX_EW; X += ESPX)
            {
                ESPX_V.Add(X);
            }
            for(double Y = MIN_NS; Y < MAX_NS; Y += ESPY)
            {
                ESPY_H.Add(Y);
            }
            ESPX_V.Add(MAX_EW);
            ESPY_H.Add(MAX_NS);

            // ESPY_H runs from min Y up to max Y, so its Min and Max are the box's bottom and top,
            // and every vertical line spans the full height.
            foreach(double LV in ESPX_V)
            {
                COORDSLV.Add(new List<NetTopologySuite.Geometries.Coordinate>
                {
                    new NetTopologySuite.Geometries.Coordinate(LV, ESPY_H.Min())
                    , new NetTopologySuite.Geometries.Coordinate(LV, ESPY_H.Max())
                });
                // PONTOSH is filled once per vertical line, so its entries line up index for index
                // with COORDSLV; PONTOSV lines up with COORDSLH in the same way.
                PONTOSH.Add(new List<string>
                {
                    LV.ToString("0.00")
                });
            }
            foreach(double LH in ESPY_H)
            {
                COORDSLH.Add(new List<NetTopologySuite.Geometries.Coordinate>
                {
                    new NetTopologySuite.Geometries.Coordinate(ESPX_V.Min(), LH)
                    , new NetTopologySuite.Geometries.Coordinate(ESPX_V.Max(), LH)
                });
                PONTOSV.Add(new List<string>
                {
                    LH.ToString("0.00")
                });
            }
            



            return (COORDSLV,COORDSLH, PONTOSH, PONTOSV);

        }
        /// <summary>
        /// Decides which ends of LINHA AE_ESTENDE_CURVA2 works on with DIST, passing two flags: the
        /// first for the start vertex, the second for the last. A PT of exactly (0, 0) selects both
        /// ends. Otherwise only the end nearer PT is chosen, and an exact tie in distance picks the
        /// last vertex.
        /// </summary>
        public static List<NetTopologySuite.Geometries.Coordinate> AGE_EXTEND_CURVE(List<NetTopologySuite.Geometries.Coordinate> LINHA, double DIST, NetTopologySuite.Geometries.Coordinate PT)
        {
            bool S = false;
            bool E = false;
            if(PT.X == 0 && PT.Y == 0)
            {
                S = true;
                E = true;
            }
            else if(PT.Distance(LINHA[0]) < PT.Distance(LINHA.Last()))
            {
                S = true;
                E = false;
            }
            else
            {
                S = false;
                E = true;
            }
            return AE_ESTENDE_CURVA2(LINHA, DIST, S, E);
        }
        /// <summary>
        /// Cuts LCOORDS into consecutive pieces where the points in pts project onto it, measured
        /// by length along the line, and returns each piece's coordinates in order from start to
        /// end. Duplicate points are dropped first, and with no points the whole line comes back as
        /// one piece. Any exception ends the work and returns the list as it stands, which is empty
        /// if the failure came before the pieces were copied.
        /// </summary>
        public static List<List<NetTopologySuite.Geometries.Coordinate>> AGE_SPLIT_LS_BYPOINTS(List<NetTopologySuite.Geometries.Coordinate> LCOORDS, NetTopologySuite.Geometries.Coordinate[] pts)
        {
            pts = pts
                .ToList()
                .Distinct()
                .ToArray();
            List<List<NetTopologySuite.Geometries.Coordinate>> saida = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            try
            {
                NetTopologySuite.Geometries.LineString linha = new NetTopologySuite.Geometries.LineString(LCOORDS.ToArray());
                NetTopologySuite.LinearReferencing.LengthLocationMap locmap = new NetTopologySuite.LinearReferencing.LengthLocationMap(linha);
                NetTopologySuite.LinearReferencing.LengthIndexedLine lengthIndex = new NetTopologySuite.LinearReferencing.LengthIndexedLine(linha);
                NetTopologySuite.LinearReferencing.ExtractLineByLocation extract = new NetTopologySuite.LinearReferencing.ExtractLineByLocation(linha);
                List<NetTopologySuite.Geometries.LineString> linhasint = new List<NetTopologySuite.Geometries.LineString>();
                NetTopologySuite.LinearReferencing.LinearLocation start = null, end = null;
                // Keys are lengths along the line, so SortedList orders the cut locations from
                // start to end whatever the order of pts. The entry at 0 marks the line's start.
                var list = new SortedList<double, NetTopologySuite.LinearReferencing.LinearLocation>();
                list.Add(0, new NetTopologySuite.LinearReferencing.LinearLocation(0, 0));
                foreach (var pt in pts)
                {
                    var len = lengthIndex.Project(pt);
                    // Two points projecting to the same length, or a point projecting onto the
                    // start (0) or the end (the line length, set below), share one entry, so no
                    // empty piece is made.
                    list[len] = locmap.GetLocation(len);
                }
                // SetToEnd marks the line's last point; keying it by the full length makes it sort
                // last.
                end = new NetTopologySuite.LinearReferencing.LinearLocation();
                end.SetToEnd(linha);
                list[linha.Length] = end;

                start = null;
                foreach (var location in list.Values)
                {                  
                    if (start != null)
                        linhasint.Add((NetTopologySuite.Geometries.LineString)extract.Extract(start, location));
                    start = location;
                }
                foreach(NetTopologySuite.Geometries.LineString l in linhasint)
                {
                    saida.Add(l.Coordinates.ToList());
                }
                // On a closed line the first and last pieces meet at the ring's first vertex,
                // which is not a requested cut. Pieces with an end within 0.001 of that vertex are
                // gathered and passed to AGK_JOIN_LINES_2D, and its result is appended after the
                // other pieces. For example, a square ring cut at P and Q sends start–P and
                // Q–start to be joined. With only two pieces nothing is joined.
                if(LCOORDS.Last().Distance(LCOORDS.First()) < 0.001 && saida.Count > 2)
                {
                    List<List<NetTopologySuite.Geometries.Coordinate>> NCOORDS = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                    List<List<NetTopologySuite.Geometries.Coordinate>> NLIN = new List<List<NetTopologySuite.Geometries.Coordinate>>();
                    for(int i = 0; i < saida.Count;i++)
                    {
                        if(saida[i].First().Distance(LCOORDS.First()) > 0.001 && saida[i].Last().Distance(LCOORDS.First()) > 0.001)
                        {
                            NCOORDS.Add(saida[i]);
                        }
                        else
                        {
                            NLIN.Add(saida[i]);
                        }                        
                    }
                    List<List<NetTopologySuite.Geometries.Coordinate>> NUN = AGK_JOIN_LINES_2D(NLIN);
                    NCOORDS.AddRange(NUN);
                    saida = NCOORDS;
                }
            }
            catch
            {

            }



            return saida;
        }

        /// <summary>
        /// Builds a survey table for a polygon whose vertices come without a repeated closing
        /// vertex, because the ring is closed here and a final edge back to the first vertex is
        /// always added. The vertices are ordered to the direction SEN_D and numbering starts at
        /// the vertex nearest PT. For each vertex one point row and one edge row are returned,
        /// together with the reordered vertex list as LCOORDS.
        /// </summary>
        public static (List<NetTopologySuite.Geometries.Coordinate> LCOORDS
            , List<List<string>> TABELA
            , List<List<string>> PONTOS) AGE_VERTICES_TABLE(List<NetTopologySuite.Geometries.Coordinate> COORDS
            , NetTopologySuite.Geometries.Coordinate PT
            , string SEN_D)
        {
            List<List<string>> SAIDATABELA = new List<List<string>>();
            List<List<string>> SAIDAPONTOS = new List<List<string>>();

            // The orientation is read from the whole ring's signed area, so COORDS needs at least
            // three vertices. Clockwise (1) means "A" and anything else "H". SEN_D is compared
            // case-insensitively.
            int C_Ori = NetTopologySuite.Algorithm.Area.OfRingSigned(COORDS.Append(COORDS[0]).ToArray()) > 0 ? 1 : 2;
            string Ori = "H";
              
            if(C_Ori == 1)
            {                
                Ori = "A";                
            }
            // When the reading differs from SEN_D, List.Reverse flips COORDS in place, so the
            // caller's list changes too.
            if(Ori != SEN_D.ToUpper())
            {
                COORDS.Reverse();
            }

            int ind = 0;
            double dmin = double.MaxValue;
            // Strict < keeps the first of several equally near vertices.
            for (int i = 0; i < COORDS.Count; i++)
            {
                var coordenada = COORDS[i];
                if (coordenada.Distance(PT) < dmin)
                {
                    ind = i;
                    dmin = coordenada.Distance(PT);
                }
            }

            // Rotates the ring so the nearest vertex becomes number 1; with five vertices and ind
            // 3 the order is 3, 4, 0, 1, 2.
            List<NetTopologySuite.Geometries.Coordinate> NCOORDS = new List<NetTopologySuite.Geometries.Coordinate>();
            for (int i = ind; i < COORDS.Count; i++)
            {
                NCOORDS.Add(COORDS[i]);
            }
            for (int i = 0; i < ind; i++)
            {
                NCOORDS.Add(COORDS[i]);
            }

            List<string> linha = new List<string>();
            List<string> linha2 = new List<string>();
            double AZI = 0;
            double DIST = 0;
            string QUAD = "";
            string DMS = "";
            List<NetTopologySuite.Geometries.Coordinate> COORD_INT = new List<NetTopologySuite.Geometries.Coordinate>();
            // Each pass writes the point row for vertex i: its number, then Y before X, then the Y
            // and X returned by AGE_GET_LL for the projection code in COORDINATES.AE_EPSG_CODE,
            // both in DMS. It also writes the edge row from vertex i to i + 1: the label, the
            // length, the angle, the quadrant bearing and the DMS azimuth.
            for(int i = 1; i < NCOORDS.Count; i++)
            {
                linha = new List<string>();
                linha2 = new List<string>();
                linha2.Add(i.ToString("0"));
                linha2.Add(NCOORDS[i - 1].Y.ToString("0.00"));
                linha2.Add(NCOORDS[i - 1].X.ToString("0.00"));
                COORD_INT = AGE_GET_LL(new List<NetTopologySuite.Geometries.Coordinate> { new NetTopologySuite.Geometries.Coordinate(NCOORDS[i - 1].X, NCOORDS[i - 1].Y) }, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
                linha2.Add(AGE_DECIMAL_DMS(COORD_INT[0].Y));
                linha2.Add(AGE_DECIMAL_DMS(COORD_INT[0].X));
                linha.Add(i.ToString("0") + " - " + (i + 1).ToString("0"));
                DIST = NCOORDS[i - 1].Distance(NCOORDS[i]);
                linha.Add(DIST.ToString("0.00"));
                AZI = 0; QUAD = "";DMS = "";
                (AZI, QUAD, DMS) = AGE_BEARING_AZIMUTH(NCOORDS[i - 1], NCOORDS[i]);
                linha.Add(AZI.ToString("0.00"));
                linha.Add(QUAD);
                linha.Add(DMS);
                SAIDATABELA.Add(linha);
                SAIDAPONTOS.Add(linha2);
            }

            // The last vertex gets its point row here, along with the closing edge back to vertex
            // 1. So n vertices yield n point rows and n edge rows, and the last edge is labelled
            // "n - 1".
            linha = new List<string>();
            linha2 = new List<string>();
            linha2.Add(NCOORDS.Count.ToString("0"));
            linha2.Add(NCOORDS.Last().Y.ToString("0.00"));
            linha2.Add(NCOORDS.Last().X.ToString("0.00"));
            COORD_INT = AGE_GET_LL(new List<NetTopologySuite.Geometries.Coordinate> { new NetTopologySuite.Geometries.Coordinate(NCOORDS.Last().X, NCOORDS.Last().Y) }, Convert.ToInt32(COORDINATES.AE_EPSG_CODE));
            linha2.Add(AGE_DECIMAL_DMS(COORD_INT[0].Y));
            linha2.Add(AGE_DECIMAL_DMS(COORD_INT[0].X));
            linha.Add(NCOORDS.Count.ToString("0") + " - 1");
            DIST = NCOORDS.Last().Distance(NCOORDS[0]);
            linha.Add(DIST.ToString("0.00"));
            AZI = 0;
            QUAD = ""; DMS = "";
            (AZI, QUAD, DMS) = AGE_BEARING_AZIMUTH(NCOORDS.Last(), NCOORDS[0]);
            linha.Add(AZI.ToString("0.00"));
            linha.Add(QUAD);
            linha.Add(DMS);
            SAIDATABELA.Add(linha);
            SAIDAPONTOS.Add(linha2);

            return (NCOORDS, SAIDATABELA,SAIDAPONTOS);

        }
        /// <summary>
        /// Returns the direction from P1 to P2 three ways: the angle from angpts in degrees, the
        /// quadrant bearing, and a clockwise-from-north azimuth in DMS. A negative angle is lifted
        /// by a full turn first. The quadrant labels treat 0° as east and 90° as north.
        /// </summary>
        public static (double DEG_BEARING, string QUADRANT, string dmsAZIMUTH) AGE_BEARING_AZIMUTH(NetTopologySuite.Geometries.Coordinate P1, NetTopologySuite.Geometries.Coordinate P2)
        {           
            double AZI = angpts(P1, P2);
            if (AZI < 0)
            {
                AZI += ((Math.PI * 2));
            }

            double degrees = (AZI / Math.PI) * 180;
            double direction360 = degrees;
            double direction90 = direction360 / 90.0;
            string bquadrant = "";

            // Exact multiples of 90° get a bare letter. Otherwise direction90 picks the quadrant,
            // and the offset from the north–south axis is written in DMS; for example, 30° gives
            // direction90 0.33 and "N " + the DMS of 60 + " E".
            if (direction90 == 0)
                bquadrant = "E";
            else if (direction90 == 1)
                bquadrant = "N";
            else if (direction90 == 2)
                bquadrant = "W";
            else if (direction90 == 3)
                bquadrant = "S";
            else if (direction90 > 0 && direction90 < 1)
                bquadrant = "N " + AGE_DECIMAL_DMS(90 - direction360) + " E";
            else if (direction90 > 1 && direction90 < 2)
                bquadrant = "N " + AGE_DECIMAL_DMS(direction360 - 90) + " W";
            else if (direction90 > 2 && direction90 < 3)
                bquadrant = "S " + AGE_DECIMAL_DMS(270 - direction360) + " W";
            else if (direction90 > 3 && direction90 < 4)
                bquadrant = "S " + AGE_DECIMAL_DMS(direction360 - 270) + " E";

            direction360 = degrees;

            // Converts the counterclockwise-from-east angle to clockwise from north, one quadrant
            // at a time: 30° becomes 60, 120° becomes 330, 200° becomes 250 and 300° becomes 150.
            if (Math.Sin(AZI) >= 0d && Math.Cos(AZI) > 0d)
                direction360 = 90 - direction360;

            else if (Math.Sin(AZI) > 0d && Math.Cos(AZI) < 0d)
                direction360 = 360 - (direction360 - 90);

            else if (Math.Sin(AZI) < 0d && Math.Cos(AZI) < 0d)
                direction360 = 270 - (direction360 - 180);

            else if (Math.Sin(AZI) < 0d && Math.Cos(AZI) > 0d)
                direction360 = 180 - (direction360 - 270);

            string azimuth = AGE_DECIMAL_DMS(direction360);
            

            // Only the DMS form of the azimuth is returned; DEG_BEARING stays the counterclockwise
            // angle, and that is the value AGE_VERTICES_TABLE writes as "0.00".
            return (degrees, bquadrant, azimuth);
        }

        /// <summary>
        /// Buffers each coordinate list by DIST: a single coordinate as a point, an open list as a
        /// line, and a list whose last vertex equals its first in 2D as a polygon ring. With UNIR
        /// the buffers are unioned and each part of the union becomes one output list; without it
        /// each buffer part is output on its own. Every output list passes through
        /// AGE_CONTROL_SPACES with the arguments 3 and 3. An empty input gives an empty result.
        /// </summary>
        public static List<List<NetTopologySuite.Geometries.Coordinate>> AGE_BUFFER(List<List<NetTopologySuite.Geometries.Coordinate>> LLCOORDS, double DIST, bool UNIR)
        {
            List<List<NetTopologySuite.Geometries.Coordinate>> saida = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<NetTopologySuite.Geometries.Geometry> afig = new List<NetTopologySuite.Geometries.Geometry>();
            foreach(List<NetTopologySuite.Geometries.Coordinate> lcoords in LLCOORDS)
            {
                if(lcoords.Count == 1)
                {
                    // A point buffer is added whole, not split into parts as the line and ring
                    // buffers are below.
                    NetTopologySuite.Geometries.Point pt = new NetTopologySuite.Geometries.Point(lcoords[0]);
                    var buf = pt.Buffer(DIST);
                    if(buf != null)
                    {
                        afig.Add(buf);
                    }
                    continue;
                }
                if (!lcoords.Last().Equals2D(lcoords[0]))
                {
                    NetTopologySuite.Geometries.LineString ls = new NetTopologySuite.Geometries.LineString(lcoords.ToArray());
                    var buf = ls.Buffer(DIST);
                    if(buf != null)
                    {
                        if(buf.NumGeometries > 0)
                        {
                            for(int ij = 0; ij < buf.NumGeometries; ij++)
                            {
                                afig.Add(buf.GetGeometryN(ij));
                            }
                        }
                    }
                }
                else
                {
                    NetTopologySuite.Geometries.Polygon pl = new NetTopologySuite.Geometries.Polygon(new NetTopologySuite.Geometries.LinearRing(lcoords.ToArray()));
                    var buf = pl.Buffer(DIST);
                    if (buf != null)
                    {
                        if (buf.NumGeometries > 0)
                        {
                            for (int ij = 0; ij < buf.NumGeometries; ij++)
                            {
                                afig.Add(buf.GetGeometryN(ij));
                            }
                        }
                    }
                }
            }
            if (afig.Count > 0)
            {
                if (UNIR)
                {
                    // The union is built pairwise in input order; where buffers overlap, the final
                    // geometry has fewer parts than there were inputs.
                    NetTopologySuite.Geometries.Geometry u = afig[0];
                    for (int i = 1; i < afig.Count; i++)
                    {
                        u = u.Union(afig[i]);
                    }
                    for (int i = 0; i < u.NumGeometries; i++)
                    {
                        // For a part with holes, Coordinates gives the shell's vertices followed
                        // by each hole's, all in one flat list.
                        List<NetTopologySuite.Geometries.Coordinate> cr = AGE_CONTROL_SPACES(u.GetGeometryN(i).Coordinates.ToList(), 3, 3);
                        saida.Add(cr);
                    }
                }
                else
                {
                    for (int i = 0; i < afig.Count; i++)
                    {
                        List <NetTopologySuite.Geometries.Coordinate> cr = AGE_CONTROL_SPACES(afig[i].Coordinates.ToList(), 3, 3);
                        saida.Add(cr);
                    }
                }
            }

            return saida;
        }
        /// <summary>
        /// Finds a label anchor near the end of LCOORDS closer to PTREF, an angle for it, and the
        /// line's total length. The angle comes from angpts, from the neighbouring vertex to that
        /// end vertex, and the anchor is PolarPoint from the end vertex at that angle and a
        /// distance of HT * 3.5. LCOORDS needs at least two vertices, and a tie in distance picks
        /// the last end.
        /// </summary>
        public static (NetTopologySuite.Geometries.Coordinate linelabel, double ord, double lineLength) AGE_LABEL_LENGTH(List<NetTopologySuite.Geometries.Coordinate> LCOORDS, NetTopologySuite.Geometries.Coordinate PTREF, double HT)
        {
            NetTopologySuite.Geometries.Coordinate PTINI = PTREF;
            double ORD = 0;
            double COMP = 0;            
            NetTopologySuite.Geometries.LineString LS = new NetTopologySuite.Geometries.LineString(LCOORDS.ToArray());
            COMP = LS.Length;

            if(LCOORDS[0].Distance(PTREF) < LCOORDS.Last().Distance(PTREF))
            {
                ORD = angpts(LCOORDS[1], LCOORDS[0]);
                PTINI = PolarPoint(LCOORDS[0], ORD, HT * 3.5);               
            }
            else
            {
                ORD = angpts(LCOORDS[LCOORDS.Count - 2], LCOORDS[LCOORDS.Count - 1]);
                PTINI = PolarPoint(LCOORDS[LCOORDS.Count - 1], ORD, HT * 3.5);                
            }
            // An angle with a negative cosine is turned by π, so the returned ORD has a
            // non-negative cosine. The anchor keeps the unturned direction because it was placed
            // before this step.
            if(Math.Cos(ORD) < 0)
            {
                ORD += Math.PI;
            }

            return (PTINI, ORD, COMP);
        }
        /// <summary>
        /// Measures how much of a set of lines lies near another line of the set. Each line gets
        /// flat-ended buffers at DMIN and DMAX. Every other line that reaches the DMAX buffer has
        /// its parts inside the DMIN buffer and inside the band between DMIN and DMAX taken, and
        /// each part, widened by 0.1, is kept as a near zone. Returns the pieces of lines inside
        /// those zones, the total length of all lines, and the summed length of those pieces.
        /// </summary>
        public static (List<List<NetTopologySuite.Geometries.Coordinate>> intersecs, double totlen, double intlen) AGE_PARALLELISM_OLD(List<List<NetTopologySuite.Geometries.Coordinate>> LCOORDS, double DMIN, double DMAX)
        {
            var bufParams = new NetTopologySuite.Operation.Buffer.BufferParameters
            {
                IsSingleSided = false,
                EndCapStyle = NetTopologySuite.Operation.Buffer.EndCapStyle.Flat,
                JoinStyle = NetTopologySuite.Operation.Buffer.JoinStyle.Round,
            };
            List<List<NetTopologySuite.Geometries.Coordinate>> intersecs = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<NetTopologySuite.Geometries.Coordinate>> intersecs_ring = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<NetTopologySuite.Geometries.LineString> lslist = new List<NetTopologySuite.Geometries.LineString>();
            foreach(List<NetTopologySuite.Geometries.Coordinate> lc in LCOORDS)
            {
                NetTopologySuite.Geometries.LineString ls = new NetTopologySuite.Geometries.LineString(lc.ToArray());              
                lslist.Add(ls);
            }
            List<NetTopologySuite.Geometries.Geometry> buffin = new List<NetTopologySuite.Geometries.Geometry>();
            List<NetTopologySuite.Geometries.Geometry> buffring = new List<NetTopologySuite.Geometries.Geometry>();
            List<NetTopologySuite.Geometries.Geometry> buf2 = new List<NetTopologySuite.Geometries.Geometry>();
            foreach (NetTopologySuite.Geometries.LineString l in lslist)
            {               
                NetTopologySuite.Operation.Buffer.BufferOp bufferOp = new NetTopologySuite.Operation.Buffer.BufferOp(l, bufParams);
                NetTopologySuite.Geometries.Geometry res1 = bufferOp.GetResultGeometry(DMIN);
                NetTopologySuite.Geometries.Geometry res2 = bufferOp.GetResultGeometry(DMAX);
                buffin.Add(res1);
                // The band is the DMAX buffer minus the DMIN buffer, so a stretch of line between
                // DMIN and DMAX away from line i falls in the band and not in buffin.
                buffring.Add(res2.Difference(res1));
                buf2.Add(res2);
            }

            List<NetTopologySuite.Geometries.Geometry> buffexclud = new List<NetTopologySuite.Geometries.Geometry>();
            for (int i = 0; i < buf2.Count; i++)
            {
                for (int j = 0; j < lslist.Count; j++)
                {
                    if (j != i)
                    {                        
                        if(lslist[j].Intersects(buf2[i]))
                        {
                            NetTopologySuite.Geometries.Geometry inter1 = lslist[j].Intersection(buffin[i]);
                            
                            if(inter1 != null)
                            {
                                for (int k = 0; k < inter1.NumGeometries; k++)
                                {
                                    intersecs.Add(inter1.GetGeometryN(k).Coordinates.ToList());
                                }
                                // Widening by 0.1 turns a bare line into an area, so the later
                                // Intersection with each line returns overlapping pieces that have
                                // length.
                                buffexclud.Add(inter1.Buffer(0.1));
                            }

                            NetTopologySuite.Geometries.Geometry inter2 = lslist[j].Intersection(buffring[i]);
                            
                            if (inter2 != null)
                            {
                                for (int k = 0; k < inter2.NumGeometries; k++)
                                {
                                    intersecs_ring.Add(inter2.GetGeometryN(k).Coordinates.ToList());                                  
                                }
                                buffexclud.Add(inter2.Buffer(0.1));
                            }
                        }
                    }
                }
            }
            
            List<List<NetTopologySuite.Geometries.Coordinate>> limpos = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            double intlen = 0;
            double totlen = 0;
            foreach (NetTopologySuite.Geometries.LineString l in lslist)
            {               
                totlen += l.Length;

                foreach (NetTopologySuite.Geometries.Geometry l2 in buffexclud)
                {
                    // Each zone is tested against every line, and a stretch covered by more than
                    // one zone is counted once per zone.
                    if(l2.Intersects(l))
                    {
                        NetTopologySuite.Geometries.Geometry l3 = l2.Intersection(l);
                        if(l3 != null)
                            for (int k = 0; k < l3.NumGeometries; k++)
                            {
                                limpos.Add(l3.GetGeometryN(k).Coordinates.ToList());
                                intlen += l3.GetGeometryN(k).Length;
                            }
                    }
                }               
            }
            return (limpos,totlen,intlen);
        }
    }
}
