using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using System.Linq;

namespace AGE
{
    public partial class AGENGINE
    {
        #region break
        /// <summary>
        /// Fragmenta uma LineString em pedaços com o número máximo de vértices igual a NUMVERT
        /// </summary>
        /// <param name="LIN">Linha a ser fragmentada</param>
        /// <param name="NUMVERT">Número máximo de vértices em cada fragmento</param>
        public static List<List<Coordinate>> AGE_BREAK_BYVERTICES(List<Coordinate> LIN, int NUMVERT)
        {


            List<List<Coordinate>> CUTS = new List<List<Coordinate>>();

            // NUMVERT must be at least 2, or the step would be 0; below that an empty list is
            // returned. A NUMVERT of the coordinate count or more gives the whole line back.
            if (NUMVERT > 1)
            {
                // Stepping by NUMVERT - 1 makes each piece start on the last vertex of the
                // previous one, so pieces share endpoints. With 10 coordinates and NUMVERT 4 the
                // pieces are 0-3, 3-6 and 6-9.
                for (int i = 0; i < LIN.Count; i = i + NUMVERT - 1)
                {
                    if ((i + NUMVERT) < LIN.Count)
                    {
                        var A = LIN.GetRange(i, NUMVERT);
                        CUTS.Add(A);
                    }
                    else
                    {
                        var A = LIN.GetRange(i, LIN.Count - i);

                        CUTS.Add(A);
                        break;
                    }
                }
            }



            return CUTS;
        }

        /// <summary>
        /// Fragmenta uma LineString caso o ângulo entre vértices seja menor que o MINANG
        /// </summary>
        /// <param name="LIN">Linha a ser fragmentada</param>
        /// <param name="MINANG">Ângulo mínimo entre os vértices para o fragmento não ser quebrado</param>
        public static List<List<Coordinate>> AGE_BREAK_BYANGLE(List<Coordinate> LIN, double MINANG)
        {
            List<List<Coordinate>> CUTS = new List<List<Coordinate>>();

            // MINANG is given in degrees and compared in radians.
            MINANG = MINANG / 180 * Math.PI;

            if (LIN.Count > 2)
            {
                List<Coordinate> C = new List<Coordinate> { LIN[0] };
                for (int i = 2; i < LIN.Count; i++)
                {
                    if (included_angle(LIN[i - 2], LIN[i - 1], LIN[i]) > MINANG)
                    {
                        C.Add(LIN[i - 1]);
                    }
                    else
                    {
                        // A turn at or below MINANG closes the piece at the middle vertex and
                        // starts the next piece from it, so that vertex is in both.
                        C.Add(LIN[i - 1]);

                        CUTS.Add(C);
                        C = new List<Coordinate> { LIN[i - 1] };

                    }
                }
                C.Add(LIN.Last());

                CUTS.Add(C);
            }
            else
            {
                // With two or fewer coordinates, the input list itself is the only piece.
                CUTS.Add(LIN);
            }


            return CUTS;
        }

        /// <summary>
        /// Fragmenta uma LineString em pedaços de comprimento máximo igual a SEGLEN
        /// </summary>
        /// <param name="LIN">Linha a ser fragmentada</param>
        /// <param name="SEGLEN">Comprimento máximo de cada fragmento</param>
        public static List<List<Coordinate>> AGE_BREAK_BYDIST(List<Coordinate> LIN, double SEGLEN)
        {
            LineString L = new LineString(LIN.ToArray());

            double MAXLEN = SEGLEN;

            double TL = (L.Length);
            // Rounding down, then raising NS until the piece fits, makes every piece TL / NS long
            // and no longer than SEGLEN. For TL 25 and SEGLEN 10, NS goes from 2 to 3 and each
            // piece is about 8.33. A line shorter than SEGLEN gives NS 0 and an infinite length,
            // which the loop raises to 1.
            var NS = Math.Truncate(TL / SEGLEN);
            SEGLEN = TL / NS;

            while (SEGLEN > MAXLEN)
            {
                NS++;
                SEGLEN = TL / NS;
            }

            List<List<Coordinate>> CUTS = new List<List<Coordinate>>();
            Geometry AG = null;



            // The cuts lie between the pieces; the line's end is not one.
            for (int i = 1; i < NS; i++)
            {
                var POST = AGE_POINTATDIST(LIN, SEGLEN * i);
                Point P = new Point(POST);
                // Each cut point becomes a disc of radius 0.001 in coordinate units. Subtracting
                // their union leaves a gap at every cut, so pieces do not share endpoints.
                Geometry AC = P.Buffer(0.001);
                if (AC != null)
                {
                    if (AG == null)
                    {
                        AG = AC;
                    }
                    else
                    {
                        AG = AG.Union(AC);
                    }


                }
            }
            if (AG != null)
            {
                Geometry DIF = L.Difference(AG);
                for (int k = 0; k < DIF.NumGeometries; k++)
                {
                    CUTS.Add(DIF.GetGeometryN(k).Coordinates.ToList());
                }
            }
            else
            {
                CUTS.Add(L.Coordinates.ToList());
            }
            return CUTS;
        }
        #endregion


        #region eval
        /// <summary>
        /// Checa se uma LineString tem trechos que violem critérios de tamanho mínimo de segmento, tamanho máximo de de segmento, ângulo mínimo entre os vértices de dois segmentos consecutivos e raio mínimo de uma curva.
        /// </summary>
        /// <param name="COORDS">Coordenadas da LineString</param>
        /// <param name="EspMin">Tamanho mínimo de segmento</param>
        /// <param name="EspMax">Tamanho máximo de de segmento</param>
        /// <param name="AngInc">Ângulo mínimo entre os vértices de dois segmentos consecutivos</param>
        /// <param name="RGiro">Raio mínimo de uma curva</param>
        public static (List<List<Coordinate>> VIOLES, List<List<Coordinate>> VIOLEG, List<Coordinate> VIOLEANG, List<Coordinate> VIOLERAD) AGE_EVAL_CURVE(List<Coordinate> COORDS, double EspMin, double EspMax, double AngInc, double RGiro)
        {

            List<List<Coordinate>> VIOLES = new List<List<Coordinate>>();
            List<List<Coordinate>> VIOLEG = new List<List<Coordinate>>();
            List<Coordinate> VIOLEANG = new List<Coordinate>();
            List<Coordinate> VIOLERAD = new List<Coordinate>();

            // AngInc is given in degrees and compared in radians.
            AngInc = AngInc / 180 * Math.PI;
            // Each pass takes three consecutive coordinates and flags the middle one for angle and
            // radius. Fewer than three coordinates flag nothing.
            for (int i = 2; i < COORDS.Count; i++)
            {
                Coordinate C1 = COORDS[i - 2];
                Coordinate C2 = COORDS[i - 1];
                Coordinate C3 = COORDS[i];
                double circumX = 0;
                double circumY = 0;
                double r2 = 0;
                // Each pass measures the segment from C1 to C2, and the last pass also C2 to C3.
                for (int j = i - 2; j < (i == COORDS.Count - 1 ? i : i - 1); j++)
                {
                    var DIST = COORDS[j].Distance(COORDS[j + 1]);

                    if (DIST < EspMin)
                    {
                        VIOLES.Add(new List<Coordinate> { COORDS[j], COORDS[j + 1] });

                    }

                    if (DIST > EspMax)
                    {
                        VIOLEG.Add(new List<Coordinate> { COORDS[j], COORDS[j + 1] });
                    }
                }

                if (included_angle(C1, C2, C3) < AngInc)
                {
                    VIOLEANG.Add(COORDS[i - 1]);
                }

                if (circum(C1.X, C1.Y, C2.X, C2.Y, C3.X, C3.Y, ref circumX, ref circumY, ref r2) == true)
                {
                    // r2 is compared after taking its square root.
                    if (Math.Sqrt(r2) < RGiro)
                    {
                        VIOLERAD.Add(C2);
                    }
                }
            }



            return (VIOLES, VIOLEG, VIOLEANG, VIOLERAD);
        }
        #endregion

        #region cut
        /// <summary>
        /// Corta uma linha com base em um polígono, retorna a linha com a parte extra subtraída.
        /// </summary>
        /// <param name="C1">Linha que vai ser cortada</param>
        /// <param name="CB">Polígono que vai ser usado de base para o corte</param>
        /// <param name="OFFSET">Distâcia do perímetro do polígono onde vai ser feito o corte</param>
        public static List<Coordinate> AGE_CUT_BYBUFFER(List<Coordinate> C1, List<Coordinate> CB, double OFFSET)
        {
            List<Coordinate> OUT = new List<Coordinate>();

            // Closes the ring by appending the first coordinate. This changes the caller's list.
            if (CB[0] != CB.Last())
            {
                CB.Add(CB[0]);
            }

            Polygon P1 = new Polygon(new LinearRing(CB.ToArray()));

            // A negative buffer shrinks the polygon inward by OFFSET.
            Geometry BFR = P1.Buffer(-OFFSET);
            LineString L1 = new LineString(C1.ToArray());

            var INTS = BFR.Intersection(L1);

            if (INTS != null && !INTS.IsEmpty)
            {
                // The line is kept from where it first enters the shrunk polygon to where it last
                // leaves it, so separate pieces come back joined along the line itself.
                var LIL = new NetTopologySuite.LinearReferencing.LengthIndexedLine(L1);
                var IDX = INTS.Coordinates.Select(c => LIL.Project(c)).ToList();
                OUT.AddRange(LIL.ExtractLine(IDX.Min(), IDX.Max()).Coordinates);
            }







            return OUT;
        }
        #endregion
    }



}
