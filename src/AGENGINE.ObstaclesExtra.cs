/*
 * Splits a closed obstacle outline where a polyline crosses it, and adds circles of radius RAIO
 * where the polyline meets the obstacle. The obstacle ring is rotated to start at the first
 * crossing and cut at the last crossing into two pieces, and the piece nearer PTLADO becomes the
 * working piece. Circles are centered where the RAIO buffers of the obstacle and the polyline
 * cross; those touching the working piece away from its ends give two join points along it. The
 * first output holds one path built from the trimmed pieces, followed by the circles at the join
 * points, and the second holds the join points; with fewer than two crossings, not exactly two
 * pieces, or no usable circle, both lists come back empty.
 */
using System;

using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;



using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class AGENGINE
    {


        /// <summary>
        /// COORDS_OBS must be a closed ring (first coordinate equal to last), because it is also
        /// used to build the LinearRing below; RAIO is both the buffer distance and the circle
        /// radius.
        /// </summary>
        public static (List<List<Coordinate>> CORDSSAIDA, List<Coordinate> PONTOS) AGE_OBSTACLES_EXTRA(List<Coordinate> COORDS_OBS, List<Coordinate> COORDS_LIN, double RAIO, Coordinate PTLADO)
        {
            List<Coordinate> POINTS = new List<Coordinate>();
            List<List<Coordinate>> CORTESSAIDA = new List<List<Coordinate>>();


            // The polygon is used only for the buffer step; the LinearRing constructor rejects
            // coordinates that do not close.
            Polygon obs = new Polygon(new LinearRing(COORDS_OBS.ToArray()));
            // The same coordinates as a line, so the crossing test below sees only the outline and
            // not the polygon's interior.
            LineString LinhaCONST = new LineString(COORDS_OBS.ToArray());
            LineString POLYLIN = new LineString(COORDS_LIN.ToArray());
            if (LinhaCONST.Intersects(POLYLIN))
            {
                // The intersection can be a single point, several points, or line parts where the
                // polyline runs along the outline.
                var intersecao = LinhaCONST.Intersection(POLYLIN);
                // Cria uma lista para armazenar os pontos de interseção

                if (intersecao != null)
                {

                    List<Coordinate> intersectionPoints = new List<Coordinate>();




                    // Verifica se a interseção é composta por múltiplos pontos
                    for (int i = 0; i < intersecao.NumGeometries; i++)
                    {
                        // Each component contributes only its first coordinate, so an overlapping
                        // line part counts as one point; empty components have no coordinate and
                        // are skipped.
                        if (intersecao.GetGeometryN(i).Coordinate != null)
                        {
                            intersectionPoints.Add(intersecao.GetGeometryN(i).Coordinate);
                        }
                    }


                    // At least two crossing points are needed; only the first and the last are
                    // used for cutting.
                    if (intersectionPoints.Count > 1)
                    {
                        // Agora cortamos o polígono
                        COORDS_OBS = AGE_MUDA_INICIO(COORDS_OBS, intersectionPoints.First());


                        // The ring now starts at the first crossing, so walking it and cutting at
                        // the last crossing yields exactly two pieces when that cut is found.
                        bool intersect = false;
                        List<List<Coordinate>> CORTESOBS = new List<List<Coordinate>>();
                        List<Coordinate> COBS = new List<Coordinate>() { COORDS_OBS.First() };
                        for (int i = 1; i < COORDS_OBS.Count; i++)
                        {
                            if (!intersect)
                            {

                                // Direction of the current edge, used to build a short probe
                                // across it.
                                var LAD = angpts(COORDS_OBS[i - 1], COORDS_OBS[i]);




                                // ponto1 and ponto2 form a probe 0.2 long, centered on the last
                                // crossing and perpendicular to the edge, so only the edge that
                                // passes through that crossing should meet it.
                                var ponto1 = PolarPoints(intersectionPoints.Last(), LAD + Math.PI / 2, 0.1);
                                var ponto2 = PolarPoints(intersectionPoints.Last(), LAD - Math.PI / 2, 0.1);


                                // The code treats a result with X equal to 0 as no crossing.
                                var intsp = lineIntersect(COORDS_OBS[i - 1], COORDS_OBS[i], ponto1, ponto2, false);
                                if (intsp.X != 0)
                                {


                                    // Closes the first piece at the crossing; the new piece starts
                                    // from the same point, so the two pieces share it.
                                    COBS.Add(COORDS_OBS[i - 1]);
                                    COBS.Add(intersectionPoints.Last());
                                    CORTESOBS.Add(COBS);

                                    COBS = new List<Coordinate>() { intersectionPoints.Last() };


                                    // After the cut, all remaining vertices go into the second
                                    // piece.
                                    intersect = true;

                                }
                                else
                                {
                                    COBS.Add(COORDS_OBS[i - 1]);

                                }


                            }
                            else
                            {
                                COBS.Add(COORDS_OBS[i - 1]);
                            }


                        }

                        // Adds the closing vertex, which equals the first crossing, so the second
                        // piece ends where the first piece starts.
                        COBS.Add(COORDS_OBS.Last());
                        CORTESOBS.Add(COBS);

                        // If the probe never hit an edge there is only one piece and nothing more
                        // is done.
                        if (CORTESOBS.Count == 2)
                        {
                            List<List<Coordinate>> CORTS = new List<List<Coordinate>>();

                            LineString LAB1 = new LineString(CORTESOBS[0].ToArray());

                            LineString LAB2 = new LineString(CORTESOBS[1].ToArray());

                            // Reversing puts the piece nearest PTLADO first; on a tie the order
                            // stays as cut.
                            var DISTLAB1 = (new Point(PTLADO)).Distance(LAB1);
                            if ((new Point(PTLADO)).Distance(LAB2) < DISTLAB1)
                            {
                                CORTESOBS.Reverse();
                            }
                            #region OBTANDO E CRIANDO CIRCULOS DE CORTE

                            // Growing the obstacle and the polyline by RAIO gives outlines whose
                            // crossings lie about RAIO from both shapes.
                            var BUF2 = obs.Buffer(RAIO);
                            if (BUF2 != null)
                            {
                                var BUF3 = POLYLIN.Buffer(RAIO);

                                if (BUF3 != null)
                                {


                                    // All buffer coordinates are joined into one line, so the
                                    // crossing test covers every ring of each buffer.
                                    LineString intersectionLine = new LineString(BUF2.Coordinates.ToList().ToArray());
                                    LineString intersecaoPOl = new LineString(BUF3.Coordinates.ToList().ToArray());
                                    if (intersecaoPOl.Intersects(intersectionLine))
                                    {




                                        var intersecaoPrincipal = intersecaoPOl.Intersection(intersectionLine);

                                        if (intersecaoPrincipal != null)
                                        {
                                            // Verifica se a interseção é composta por múltiplos pontos
                                            for (int i = 0; i < intersecaoPrincipal.NumGeometries; i++)
                                            {
                                                var coord = intersecaoPrincipal.GetGeometryN(i).Coordinate;

                                                if (coord != null)
                                                {

                                                    // Each crossing becomes the center of a circle of
                                                    // radius RAIO, with RAIO / 36 passed as the last
                                                    // argument.
                                                    var circ = AGE_CIRCLE(coord, RAIO, RAIO / 36);
                                                    // Repeats the first point so the circle is closed
                                                    // when turned into a LineString.
                                                    circ.Add(circ.First());
                                                    CORTS.Add(circ);

                                                }

                                            }

                                        }

                                    }
                                }
                            }
                            #endregion




                            // Only the working piece is tested against the circles.
                            LineString LABLT = new LineString(CORTESOBS[0].ToArray());
                            List<List<Coordinate>> CORTESPLINTER = new List<List<Coordinate>>();
                            List<double> DIST = new List<double>();
                            foreach (List<Coordinate> cc in CORTS)
                            {

                                LineString LABL = new LineString(cc.ToArray());


                                if (LABL.IsWithinDistance(LABLT, 0.1))
                                {
                                    // NearestPoints returns the point on the circle first, and
                                    // that point is measured along the working piece.
                                    var ptos = new DistanceOp(LABL, LABLT).NearestPoints();
                                    var TESTEDIST = AGE_DISTATPOINT(CORTESOBS[0], ptos[0]);
                                    // Circles touching at the very start, or within 0.01 of the
                                    // end, are dropped, so a join point never sits on a piece end.
                                    if (TESTEDIST > 0 && TESTEDIST < LABLT.Length - 0.01)
                                    {
                                        DIST.Add(AGE_DISTATPOINT(CORTESOBS[0], ptos[0]));
                                        CORTESPLINTER.Add(cc);
                                    }

                                }

                            }
                            // After sorting, the smallest and largest distances give the two join
                            // points; with DIST = [3.2, 7.5], the first is 3.2 along the piece and
                            // the second 7.5. A single circle makes both points the same. With no
                            // circle, both outputs come back empty.
                            DIST.Sort();
                            if (DIST.Count == 0)
                            {
                                return (CORTESSAIDA, POINTS);
                            }

                            var PJOIN1 = AGE_POINTATDIST(CORTESOBS[0], DIST.First());
                            var PJOIN2 = AGE_POINTATDIST(CORTESOBS[0], DIST.Last());

                            POINTS.Add(PJOIN1);
                            POINTS.Add(PJOIN2);
                            Point ppter1 = new Point(PJOIN1);
                            Point ppter2 = new Point(PJOIN2);
                            List<List<Coordinate>> CORTFINAL = new List<List<Coordinate>>();


                            // Circles whose point was kept are matched back to the join points
                            // within the same 0.1 tolerance.
                            foreach (List<Coordinate> COORDPSINT in CORTESPLINTER)
                            {
                                LineString LINEPS = new LineString(COORDPSINT.ToArray());
                                if (LINEPS.IsWithinDistance(ppter1, 0.1) || LINEPS.IsWithinDistance(ppter2, 0.1))
                                {
                                    List<Coordinate> COORDpoints = COORDPSINT;
                                    // When a circle is near both join points, the second call also
                                    // starts from COORDPSINT and overwrites the first, so the
                                    // circle ends up starting at PJOIN2.
                                    if (LINEPS.IsWithinDistance(ppter1, 0.1))
                                    {
                                        COORDpoints = AGE_MUDA_INICIO(COORDPSINT, PJOIN1);
                                    }


                                    if (LINEPS.IsWithinDistance(ppter2, 0.1))
                                    {
                                        COORDpoints = AGE_MUDA_INICIO(COORDPSINT, PJOIN2);
                                    }
                                    CORTFINAL.Add(COORDpoints);
                                }
                            }


                            var COR1 = CORTESOBS[0];
                            // A join point with X equal to 0 is treated as unset, and the whole
                            // working piece is used instead.
                            if (PJOIN1.X != 0)
                            {
                                // COR1 runs from PJOIN1 to the end of the piece: with vertices at
                                // 0, 4, 8 and 12 along it and PJOIN1 at 3.2, it is PJOIN1 followed
                                // by the vertices at 4, 8 and 12.
                                COR1 = new List<Coordinate>() { PJOIN1 };

                                var distaux = AGE_DISTATPOINT(CORTESOBS[0], PJOIN1);

                                bool PASTJOIN = false;
                                for (int i = 0; i < CORTESOBS[0].Count; i++)
                                {
                                    if (PASTJOIN)
                                    {

                                        COR1.Add(CORTESOBS[0][i]);

                                    }
                                    else
                                    {

                                        // Vertices at or before the join distance are skipped;
                                        // once one lies beyond it, it and every later vertex are
                                        // taken.
                                        if (AGE_DISTATPOINT(CORTESOBS[0], CORTESOBS[0][i]) > distaux)
                                        {
                                            PASTJOIN = true;
                                            COR1.Add(CORTESOBS[0][i]);
                                        }
                                    }
                                }


                            }


                            var COR2 = CORTESOBS[0];
                            if (PJOIN2.X != 0)
                            {
                                // COR2 runs from the start of the piece to PJOIN2: with vertices
                                // at 0, 4, 8 and 12 and PJOIN2 at 7.5, it is the vertices at 0 and
                                // 4 followed by PJOIN2.
                                COR2 = new List<Coordinate>();

                                var distaux = AGE_DISTATPOINT(CORTESOBS[0], PJOIN2);

                                for (int i = 0; i < CORTESOBS[0].Count; i++)
                                {

                                    // The first vertex at or past the join distance is replaced by
                                    // PJOIN2 and the loop stops.
                                    if (AGE_DISTATPOINT(CORTESOBS[0], CORTESOBS[0][i]) < distaux)
                                    {

                                        COR2.Add(CORTESOBS[0][i]);

                                    }
                                    else
                                    {
                                        COR2.Add(PJOIN2);
                                        break;
                                    }

                                }


                            }
                            // The path goes from PJOIN1 to the end of the working piece, through
                            // the whole other piece, then from the working piece's start to
                            // PJOIN2.
                            List<Coordinate> CAMINHO = new List<Coordinate>();
                            CAMINHO.AddRange(COR1);
                            CAMINHO.AddRange(CORTESOBS[1]);
                            CAMINHO.AddRange(COR2);
                            CORTESSAIDA = new List<List<Coordinate>> { CAMINHO };


                            // The circles follow the path as separate entries, each rotated to
                            // start at its join point.
                            if (CORTFINAL.Count > 0)
                            {
                                CORTESSAIDA.AddRange(CORTFINAL);
                            }



                        }
                    }
                }

            }

            // Reached when there are fewer than two crossings or the ring was not cut into exactly
            // two pieces; both lists are then empty.
            return (CORTESSAIDA, POINTS);







        }
    }
}
