/*
 * Static helpers on the AGENGINE partial class build track, platform, label and animation geometry
 * from coordinate lists with NetTopologySuite. Most methods turn each input list into a
 * LineString, derive offset lines with AgkOffset or buffers, then combine them by Intersection or
 * Difference and return each resulting component as a flat coordinate list, often with summed
 * areas. AGE_TRACKS and AGE_TRAMPLING share one wheel-track construction: each axis line is offset
 * half the axle width to both sides and buffered by half the tire width. AGE_ANIMATION cuts paths
 * into step-sized quads and can measure the boundary area they leave uncovered, while
 * AGE_TOO_CLOSE and AGE_CUT_TOO_CLOSE test lines against slightly shrunken buffers of the other
 * lines. No state is kept between calls, but AGE_LABEL_AREA and AGE_ANIMATION may append a closing
 * vertex to the caller's list.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Buffer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Método para gerar um Fillet, rebatimento do eixo da via dada a costura já definida. Utilizado no detalhamento do offset
        /// </summary>
        /// <param name="CURVE">Curva da costura</param> 
        /// <param name="CURVE_ORI">Curva de origem da costura</param> 
        /// <param name="COORDSH">Coordenadas da costura sem altimetria</param> 
        /// <param name="RGiro">Raio para rebatimento do eixo da via</param> 
        /// <returns>Retorna a polilinha formada pelos vértices</returns>
        public static List<List<NetTopologySuite.Geometries.Coordinate>> AGE_FILLET3(List<NetTopologySuite.Geometries.Coordinate> CURVE, List<NetTopologySuite.Geometries.Coordinate> CURVE_ORI, List<NetTopologySuite.Geometries.Coordinate> COORDSH, Double RGiro)
        {
            List<List<NetTopologySuite.Geometries.Coordinate>> LPOLIGONO = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            // SEGINI is the first two vertices, SEGFIM the last two and SEGMEIO every vertex
            // except the first and last; CURVE needs at least two coordinates or GetRange throws,
            // and with exactly two SEGMEIO is empty. Example: 5 vertices give SEGMEIO = indices 1
            // to 3.
            List<NetTopologySuite.Geometries.Coordinate> SEGINI = CURVE.GetRange(0, 2);
            List<NetTopologySuite.Geometries.Coordinate> SEGMEIO = CURVE.GetRange(1, (CURVE.Count - 2));
            List<NetTopologySuite.Geometries.Coordinate> SEGFIM = CURVE.GetRange(CURVE.Count - 2, 2);
            // AE_ESTENDE_CURVA2 receives each slice list, with 1000, before AgkOffset reads that
            // same list object below.
            AE_ESTENDE_CURVA2(SEGINI, 1000, true, true);
            AE_ESTENDE_CURVA2(SEGFIM, 1000, true, true);
            AE_ESTENDE_CURVA2(SEGMEIO, 1000, true, true);


            // Each piece is offset by +RGiro and by −RGiro; here INI/FIM in the names only mark
            // the sign, the _INV pair comes from SEGFIM and the _MEIO pair from SEGMEIO.
            LineString AGKOFFINI = new LineString(AgkOffset(SEGINI, RGiro, false, true).ToArray());
            LineString AGKOFFFIM = new LineString(AgkOffset(SEGINI, -RGiro, false, true).ToArray());
            LineString AGKOFFINI_INV = new LineString(AgkOffset(SEGFIM, RGiro, false, true).ToArray());
            LineString AGKOFFFIM_INV = new LineString(AgkOffset(SEGFIM, -RGiro, false, true).ToArray());
            LineString AGKOFFINI_MEIO = new LineString(AgkOffset(SEGMEIO, RGiro, false, true).ToArray());
            LineString AGKOFFFIM_MEIO = new LineString(AgkOffset(SEGMEIO, -RGiro, false, true).ToArray());

            // The order of LLSSEG fixes the order of the returned lists, so callers index by
            // position: 0 and 1 are the first segment, 2 and 3 the last segment, 4 and 5 the inner
            // vertices, each as +RGiro then −RGiro.
            List<LineString> LLSSEG = new List<LineString>();
            LLSSEG.Add(AGKOFFINI);
            LLSSEG.Add(AGKOFFFIM);
            LLSSEG.Add(AGKOFFINI_INV);
            LLSSEG.Add(AGKOFFFIM_INV);
            LLSSEG.Add(AGKOFFINI_MEIO);
            LLSSEG.Add(AGKOFFFIM_MEIO);
            foreach (LineString LSEG in LLSSEG)
            {
                LPOLIGONO.Add(LSEG.Coordinates.ToList());
            }

            return LPOLIGONO;
        }

        /// <summary>
        /// Returns 0 for collinear points, 1 for a clockwise turn at p2 and 2 for a
        /// counterclockwise turn.
        /// </summary>
        public static int AGE_ORIENTATION(Coordinate p1, Coordinate p2, Coordinate p3)
        {
            // Sign of the 2D cross product of p1→p2 and p2→p3. Example: p1=(0,0), p2=(1,0),
            // p3=(1,1) gives 0·0 − 1·1 = −1, so 2; with p3=(1,−1) it gives 1, so 1.
            double valor = (((p2.Y - p1.Y) * (p3.X - p2.X))
                    - ((p2.X - p1.X) * (p3.Y - p2.Y)));

            // The zero test is exact with no tolerance, so nearly collinear points still return 1
            // or 2.
            if (valor == 0)
                return 0;  // linear
            else if (valor > 0)
                return 1; // direita(right)
            else
                return 2; // esquerda(left)
        }

        /// <summary>
        /// Gera o ponto de label da área no meio da interseção horizontal que passa pelo centroide
        /// </summary>
        /// <param name="LCOORDS">Coordenadas</param>
        /// <returns>Retorna a coordenada do label e a área</returns>
        public static (Coordinate, double) AGE_LABEL_AREA(List<Coordinate> LCOORDS)
        {
            // These defaults are returned when the horizontal line finds no intersection or any
            // step throws: label at (0,0) and area 0.
            Coordinate COORDAPTXT = new Coordinate(0, 0);
            double area_total = 0;
            try
            {
                // Closes the ring by appending the first vertex when the last one differs; this
                // changes the caller's list.
                if (LCOORDS.Last().Distance(LCOORDS[0]) > 0)
                {
                    LCOORDS.Add(LCOORDS[0]);
                }

                Polygon po = new Polygon(new LinearRing(LCOORDS.ToArray()));
                Point centr = po.Centroid;

                // The line passes through the centroid at angle 0 and runs 10000 units each way,
                // so a crossing longer than that is clipped at the line ends.
                LineString l = new LineString(new List<Coordinate>() { PolarPoint(centr.Coordinate, 0, 10000), PolarPoint(centr.Coordinate, 0, -10000) }.ToArray());
                if (po.Intersects(l))
                {
                    Geometry inter = po.Intersection(l);
                    if (inter != null)
                    {
                        // Only the first intersection component is used; for a concave polygon
                        // split by the line it can be a piece that does not contain the centroid.
                        // The label is the midpoint of its first two coordinates, e.g. a crossing
                        // from (2,5) to (8,5) gives (5,5).
                        Coordinate p1 = inter.GetGeometryN(0).Coordinates[0];
                        Coordinate p2 = inter.GetGeometryN(0).Coordinates[1];
                        double centx = (p1.X + p2.X) / 2;
                        double centy = (p1.Y + p2.Y) / 2;
                        COORDAPTXT = new Coordinate(centx, centy);
                        // Area is filled only when a label point was found.
                        area_total = po.Area;
                    }
                }
            }
            catch { }
            return (COORDAPTXT, area_total);
        }

        /// <summary>
        /// Gera a área da pista estendendo o eixo, primeiro gera um traçado a partir do eixo, depois separa da área e calcula as áreas
        /// </summary>
        /// <param name="LPLA">Linha do eixo</param>
        /// <param name="LVEI">Linha da via</param>
        /// <param name="ESPLAN">Espessura da Plataforma</param>
        /// <param name="ESPNEU">Espessura do Pneu</param>
        /// <param name="LEIXO">Largura do eixo a ser estendida</param>
        /// <returns>Retorna as áreas em forma de polilinha em lista e as áreas somadas</returns>
        public static (List<List<NetTopologySuite.Geometries.Coordinate>>, List<List<NetTopologySuite.Geometries.Coordinate>>, List<List<NetTopologySuite.Geometries.Coordinate>>, List<List<NetTopologySuite.Geometries.Coordinate>>, double, double, double, double) AGE_TRAMPLING(List<List<NetTopologySuite.Geometries.Coordinate>> LPLA,
            List<List<NetTopologySuite.Geometries.Coordinate>> LVEI, double ESPLAN, double ESPNEU, double LEIXO)
        {
            // Results pair by position: l3 with larg2 (outer band), l9 with larg3 (middle band),
            // l2 with larg9 (inner band) and l1 with larg1 (whole buffered area), so the lists and
            // the areas are returned in different orders.
            List<List<NetTopologySuite.Geometries.Coordinate>> l1 = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<NetTopologySuite.Geometries.Coordinate>> l2 = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<NetTopologySuite.Geometries.Coordinate>> l3 = new List<List<NetTopologySuite.Geometries.Coordinate>>();
            List<List<NetTopologySuite.Geometries.Coordinate>> l9 = new List<List<NetTopologySuite.Geometries.Coordinate>>();

            double larg1 = 0;
            double larg2 = 0;
            double larg3 = 0;
            double larg9 = 0;
            List<Geometry> l8 = new List<Geometry>();
            List<Geometry> lesp = new List<Geometry>();

            // Inputs are full widths; halving turns them into distances from the centre line.
            // Example: ESPLAN 12 becomes 6, so the bands below lie 0–2, 2–4 and 4–6 from each LPLA
            // line.
            ESPLAN = ESPLAN / 2;
            ESPNEU = ESPNEU / 2;
            LEIXO = LEIXO / 2;

            List<LineString> LA = new List<LineString>();
            for (int i = 0; i < LVEI.Count(); i++)
            {
                // Each LVEI line yields two tracks, offset half the axle width to either side.
                List<NetTopologySuite.Geometries.Coordinate> A = AgkOffset(LVEI[i], LEIXO, false, false);
                List<NetTopologySuite.Geometries.Coordinate> B = AgkOffset(LVEI[i], -LEIXO, false, false);
                LineString CA = new LineString(A.ToArray());
                LineString CB = new LineString(B.ToArray());
                LA.Add(CA);
                LA.Add(CB);
            }
                        
            MultiLineString ML = new MultiLineString(LA.ToArray());
            // All tracks are buffered together, so overlapping tires merge into one footprint S
            // reaching half the tire width on each side of every track.
            Geometry S = ML.Buffer(ESPNEU);

            lesp = new List<Geometry>() { S };

            List<Geometry> L2 = new List<Geometry>();
            List<Geometry> L3 = new List<Geometry>();
            List<Geometry> L4 = new List<Geometry>();
            List<Geometry> L9 = new List<Geometry>();
            //Gerar a área
            List<LineString> LLINHAS = new List<LineString>();
            for (int i = 0; i < LPLA.Count; i++)
            {

                LineString LINHA = new LineString(LPLA[i].ToArray());
                LLINHAS.Add(LINHA);
            }
            MultiLineString ML2 = new MultiLineString(LLINHAS.ToArray()); //as areas.....
            // Three disjoint bands split the half-width ESPLAN into thirds: S2 up to one third,
            // S22 from one to two thirds, S3 from two thirds to the full distance; S33 is their
            // union.
            Geometry S2 = ML2.Buffer(ESPLAN / 3); // plataforma...
            Geometry S22 = ML2.Buffer(((ESPLAN / 3) * 2)).Difference(S2);
            Geometry S3 = ML2.Buffer(ESPLAN).Difference(ML2.Buffer(((ESPLAN / 3) * 2))); //hachura..
            Geometry S33 = ML2.Buffer(ESPLAN); // area Total...
            // Every component of the full buffer with positive area goes into l1 and larg1,
            // whether or not any tire touches it.
            for (int i = 0; i < S33.NumGeometries; i++)
            {
                Geometry Geo = S33.GetGeometryN(i);
                if (Geo.Area > 0)
                {
                    larg1 += Geo.Area;
                    l1.Add(Geo.Coordinates.ToList());
                }
            }
            // lesp holds only S, so this loop runs once; an exception in any overlay is swallowed,
            // keeping whatever bands were already added.
            foreach (Geometry esp in lesp)
            {
                try
                {
                    if (esp.Intersects(S33))
                    {
                        // Because the bands do not overlap, the three sums split the trampled part
                        // of S33 by distance from the LPLA lines.
                        if (esp.Intersects(S3)) //hachura..
                        {
                            Geometry geo2 = esp.Intersection(S3);
                            if (geo2 != null)
                            {
                                for (int i = 0; i < geo2.NumGeometries; i++)
                                {
                                    Geometry geo = geo2.GetGeometryN(i);
                                    // Components with zero area, such as touching lines or points,
                                    // are dropped; each kept polygon is stored as
                                    // Geometry.Coordinates, which lists the shell and then any
                                    // holes in one sequence.
                                    if (geo.Area > 0)
                                    {
                                        larg2 += geo.Area;
                                        l3.Add(geo.Coordinates.ToList());
                                    }
                                }
                            }
                        }

                        if (esp.Intersects(S22)) //espessura..
                        {
                            Geometry geo2 = esp.Intersection(S22);
                            if (geo2 != null)
                            {
                                for (int i = 0; i < geo2.NumGeometries; i++)
                                {
                                    Geometry geo = geo2.GetGeometryN(i);
                                    if (geo.Area > 0)
                                    {
                                        larg3 += geo.Area;
                                        l9.Add(geo.Coordinates.ToList());
                                    }
                                }
                            }
                        }

                        if (esp.Intersects(S2)) //area
                        {
                            Geometry geo2 = esp.Intersection(S2);
                            if (geo2 != null)
                            {
                                for (int i = 0; i < geo2.NumGeometries; i++)
                                {
                                    Geometry geo = geo2.GetGeometryN(i);
                                    if (geo.Area > 0)
                                    {
                                        larg9 += geo.Area;
                                        l2.Add(geo.Coordinates.ToList());
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            return (l3, l9, l2, l1, larg1, larg2, larg3, larg9);
        }

        /// <summary>
        /// Uses the same track construction as AGE_TRAMPLING, but buffers each track on its own
        /// with default round ends and returns them unmerged and without areas.
        /// </summary>
        public static List<List<Coordinate>> AGE_TRACKS(List<List<Coordinate>> LVEI, double ESPNEU, double LEIXO)
        {
            List<List<Coordinate>> l1 = new List<List<Coordinate>>();
            List<Geometry> L = new List<Geometry>();

            ESPNEU /= 2;
            LEIXO /= 2;

            List<LineString> LA = new List<LineString>();
            
            for (int i = 0; i < LVEI.Count(); i++)
            {
                List<Coordinate> A = AgkOffset(LVEI[i], LEIXO, false, false);
                List<Coordinate> B = AgkOffset(LVEI[i], -LEIXO, false, false);
                LineString CA = new LineString(A.ToArray());
                LineString CB = new LineString(B.ToArray());
                LA.Add(CA);
                LA.Add(CB);

                // Two entries per LVEI line, the +LEIXO track then the −LEIXO track, so entries 2i
                // and 2i+1 belong to line i.
                l1.Add(CA.Buffer(ESPNEU).Coordinates.ToList());
                l1.Add(CB.Buffer(ESPNEU).Coordinates.ToList());
            }
            return l1;
        }
        /// <summary>
        /// Gerar a animação e o gap da pista. os vértices são ordenados no sentido die origem e destino
        /// </summary>
        /// <param name="LPATH">Linha do eixo</param>
        /// <param name="LBND">Linha do Boundary da área de animação</param>
        /// <param name="STEP">Tamanho da Linha de animação</param>
        /// <param name="WIDTH">Egspessura da linha de animação</param>
        /// <param name="CALCULATEGAPS">calcula os gaps</param>
        /// <returns>Retorna as áreas da animação e do gap</returns>
        public static (List<List<Coordinate>>, List<List<Coordinate>>, double) AGE_ANIMATION(List<List<Coordinate>> LPATH, List<Coordinate> LBND, double STEP, double WIDTH, bool CALCULATEGAPS, bool ANIMATE)
        {

            List<List<Coordinate>> lpath = new List<List<Coordinate>>();
            List<LineString> path = new List<LineString>();
            // Closes the boundary ring in place when its ends are more than 0.001 apart; an empty
            // LBND is left as it is.
            if (LBND.Count() > 0)
            {
                if (LBND.First().Distance(LBND.Last()) > 0.001)
                {
                    LBND.Add(LBND.First());
                }
            }
            for (int i = 0; i < LPATH.Count(); i++)
            {
                LineString line = new LineString(LPATH[i].ToArray());
                path.Add(line);
                NetTopologySuite.Geometries.Coordinate c11 = new NetTopologySuite.Geometries.Coordinate(0, 0);
                NetTopologySuite.Geometries.Coordinate c12 = new NetTopologySuite.Geometries.Coordinate(0, 0);

                // The starting side points lie WIDTH/2 either side of the first vertex,
                // perpendicular to the first segment; each path needs at least two coordinates
                // here.
                NetTopologySuite.Geometries.Coordinate c10 = LPATH[i][0];
                Double ang0 = angpts(LPATH[i][0], LPATH[i][1]);
                NetTopologySuite.Geometries.Coordinate c13 = PolarPoint(c10, ang0 + (Math.PI / 2), (WIDTH / 2));
                NetTopologySuite.Geometries.Coordinate c14 = PolarPoint(c10, ang0 - (Math.PI / 2), (WIDTH / 2));

                for (int j = 1; j < LPATH[i].Count(); j++)
                {
                    c10 = LPATH[i][j - 1];
                    Double ang1 = angpts(LPATH[i][j - 1], LPATH[i][j]);
                    Double dist1 = LPATH[i][j - 1].Distance(LPATH[i][j]);
                    // The step is stretched so the segment splits into whole equal pieces no
                    // shorter than STEP. Example: dist1 10 and STEP 3 give Steps 3 and a step of
                    // 3.333, so quads end at 3.333, 6.667 and 10. A segment no longer than STEP
                    // becomes one piece.
                    double DXSTEP2 = STEP;
                    if (dist1 > STEP)
                    {
                        double Steps = Math.Truncate(dist1 / STEP);
                        DXSTEP2 = dist1 / Steps;
                    }
                    else
                    {
                        DXSTEP2 = dist1;
                    }
                    // Zero-length segments from repeated vertices give a step of 0 and are
                    // skipped; without this the loop below would never advance.
                    if (DXSTEP2 <= 0)
                    {
                        continue;
                    }

                    // The 0.001 slack lets the last piece be emitted despite rounding in the
                    // running sum k.
                    for (double k = DXSTEP2; k <= (dist1 + 0.001); k += DXSTEP2)
                    {
                        // Each point advances one step from c10 along the segment angle; c10 is
                        // reset to the segment start above, so rounding does not carry from one
                        // segment to the next.
                        NetTopologySuite.Geometries.Coordinate cnext = PolarPoint(c10, ang1, DXSTEP2);
                        c11 = PolarPoint(cnext, ang1 + (Math.PI / 2), (WIDTH / 2));
                        c12 = PolarPoint(cnext, ang1 - (Math.PI / 2), (WIDTH / 2));

                        // Each quad runs previous +side point, new +side point, new −side point,
                        // previous −side point. Side points carry over between segments, so the
                        // first quad of a segment joins the previous segment's end edge to the new
                        // one and fills the bend.
                        List<NetTopologySuite.Geometries.Coordinate> LANIMACOES = new List<NetTopologySuite.Geometries.Coordinate>() { c13, c11, c12, c14 };

                        lpath.Add(LANIMACOES);
                        c10 = cnext;
                        c13 = c11;
                        c14 = c12;
                    }
                }
            }
            List<List<Coordinate>> lgaps = new List<List<Coordinate>>();
            double arearemanescente = 0;
            if (CALCULATEGAPS)
            {
                Polygon poly1 = new Polygon(new LinearRing(LBND.ToArray()));
                // Flat end caps stop the coverage at the path ends; the gaps are the parts of the
                // boundary polygon outside this WIDTH-wide band.
                Geometry multiba = new MultiLineString(path.ToArray()).Buffer(WIDTH / 2, EndCapStyle.Flat);
                if (multiba != null)
                {
                    Geometry diff = poly1.Difference(multiba);
                    if (diff != null)
                    {
                        // Each gap component is listed and its area summed; with CALCULATEGAPS
                        // false the result has no gaps and area 0.
                        for (int dindex11 = 0; dindex11 < diff.NumGeometries; dindex11++)
                        {
                            lgaps.Add(diff.GetGeometryN(dindex11).Coordinates.ToList());
                            arearemanescente += diff.GetGeometryN(dindex11).Area;
                        }
                    }
                }
            }
            return (lpath, lgaps, arearemanescente);
        }

        /// <summary>
        /// Verifica as configurações que possuem áreas próximas e são consideradas agrupáveis ou que possuem limitação de distância
        /// </summary>
        /// <param name="LPLA">Linha das configurações de área</param>
        /// <param name="MAXDIS">Distancia máxima entre 'PLANEJADA' ou 'AGRUPADA'</param>
        /// <param name="DEL">ligação entre DIRETO-AGRUPADA usar true</param>
        /// <returns>Retorna os trechos das linhas que ficam próximos de outras linhas</returns>
        public static List<List<Coordinate>> AGE_TOO_CLOSE(List<List<Coordinate>> LPLA, double MAXDIS, bool DEL = false)
        {
            List<List<Coordinate>> meio = new List<List<Coordinate>>();
            List<List<Geometry>> lgrp = new List<List<Geometry>>();
            List<LineString> LPLAS = new List<LineString>();
            List<Geometry> LBUF = new List<Geometry>();

            for (int i = 0; i < LPLA.Count(); i++)
            {
                //na verdade são pontos que representam uma linha, mas funcionam para os critérios 'PLANEJADA' ou 'AGRUPADAS'
                LineString LINHA = new LineString(LPLA[i].ToArray());

                // The buffer radius is MAXDIS minus 0.02, so lines exactly MAXDIS apart do not
                // count as close. Example: MAXDIS 5 gives a radius of 4.98.
                LBUF.Add(LINHA.Buffer(MAXDIS - 0.02));

                LPLAS.Add(LINHA);
            }
            if (!DEL)
            {
                //Verifica quais as linhas estão próximas
                for (int i = 0; i < LPLAS.Count(); i++)
                {
                    for (int j = 0; j < LBUF.Count(); j++)
                    {
                        // A line always lies inside its own buffer, so self-pairs are skipped.
                        if (i == j)
                            continue;

                        // All ordered pairs are tested, so where lines i and j are close, both the
                        // piece of i near j and the piece of j near i are added.
                        if (LBUF[j].Intersects(LPLAS[i]))
                        {
                            Geometry inter = LBUF[j].Intersection(LPLAS[i]);
                            if (inter != null && inter.NumGeometries > 0)
                            {
                                for (int k = 0; k < inter.NumGeometries; k++)
                                {
                                    // Each intersection component is added as its coordinate list;
                                    // a line that only touches a buffer yields a single-coordinate
                                    // entry.
                                    meio.Add(inter.GetGeometryN(k).Coordinates.ToList());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < LPLAS.Count(); i++)
                {
                    List<Geometry> a = new List<Geometry>();
                    // Only buffers of later lines (j greater than i) are collected for each line,
                    // the same pairing AGE_CUT_TOO_CLOSE uses.
                    for (int j = i + 1; j < LBUF.Count(); j++)
                    {
                        if (LBUF[j].Intersects(LPLAS[i]))
                        {
                            a.Add(LBUF[j]);
                        }
                    }
                    lgrp.Add(a);
                }
            }
            return meio;
        }

        /// <summary>
        /// Recorta as linhas das configurações retirando os trechos próximos das linhas seguintes
        /// </summary>
        /// <param name="LPLA">Linha das configurações de área</param>
        /// <param name="MAXDIS">Distancia máxima entre 'PLANEJADA' ou 'AGRUPADA'</param>
        /// <param name="DEL">ligação entre DIRETO-AGRUPADA usar true</param>
        /// <returns>Retorna, para cada linha, os trechos que restam fora das áreas próximas</returns>
        public static List<List<List<Coordinate>>> AGE_CUT_TOO_CLOSE(List<List<Coordinate>> LPLA, double MAXDIS, bool DEL = false)
        {
            List<List<List<Coordinate>>> meio = new List<List<List<Coordinate>>>();
            List<LineString> LPLAS = new List<LineString>();
            List<Geometry> LBUF = new List<Geometry>();

            for (int i = 0; i < LPLA.Count(); i++)
            {
                //na verdade são pontos que representam uma linha, mas funcionam para os critérios 'PLANEJADA' ou 'AGRUPADAS'
                LineString LINHA = new LineString(LPLA[i].ToArray());

                LBUF.Add(LINHA.Buffer(MAXDIS - 0.02));

                LPLAS.Add(LINHA);
            }
            List<List<Geometry>> a1 = new List<List<Geometry>>();
            for (int i = 0; i < LPLAS.Count(); i++)
            {
                List<Geometry> a = new List<Geometry>();
                // Only buffers of later lines are collected, so in a close pair only the earlier
                // line is cut and the last line is never cut.
                for (int j = i + 1; j < LBUF.Count(); j++)
                {
                    if (LBUF[j].Intersects(LPLAS[i]))
                    {
                        a.Add(LBUF[j]);
                    }
                }
                a1.Add(a);
            }
            for (int i = 0; i < LPLAS.Count(); i++)
            {
                List<List<Coordinate>> linhaspla = new List<List<Coordinate>>();
                if (a1[i].Count() > 0)
                {
                    // Buffers are subtracted one after another; since each step removes a region,
                    // their order does not change the result.
                    Geometry geo = LPLAS[i].Difference(a1[i][0]);
                    for (int j = 1; j < a1[i].Count(); j++)
                    {
                        geo = geo.Difference(a1[i][j]);
                    }
                    for (int ii = 0; ii < geo.NumGeometries; ii++)
                    {
                        // Only pieces with at least two coordinates are kept, which drops points
                        // and empty results.
                        if (geo.GetGeometryN(ii).Coordinates.Count() > 1)
                        {
                            linhaspla.Add(geo.GetGeometryN(ii).Coordinates.ToList());
                        }
                    }
                }
                else
                {
                    // A line with no close later line is returned whole as one piece; the outer
                    // list keeps LPLA's order, one entry per input line.
                    linhaspla.Add(LPLAS[i].Coordinates.ToList());
                }
                meio.Add(linhaspla);
            }
            return meio;
        }
    }
}
