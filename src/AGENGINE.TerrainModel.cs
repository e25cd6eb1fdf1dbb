/*
 * Builds a triangulated terrain surface from the shared static point list AGE_TERRAIN_POINTS and
 * derives contours, boundary edges, point elevations, per-triangle slope and sampled profiles from
 * it. AGE_DTM_CREATE must run first: it thins the points, triangulates them and stores the
 * triangles in the static AGE_TERRAIN_TRIANGLES. The boundary, point lookup, elevation and
 * cut-surface methods all read that list. The boundary also relies on the neighbour links that
 * AGE_DTM_CREATE builds, so triangles dropped by the edge-length filter open new boundary edges.
 * Elevation everywhere comes from the plane through the three vertices of the containing triangle.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Densify;
using NetTopologySuite.Geometries;
using NetTopologySuite.Precision;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Triangulate.Tri;
namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Replaces both static lists. Points are first reduced to one per XY pair rounded to 5
        /// decimals, and the first point of each pair wins. When LIMTRI is true, triangles with any
        /// edge longer than AGE_TERRAIN_MAXEDGE are dropped. Returns the same list it stores.
        /// </summary>
        public static List<Tri> AGE_DTM_CREATE(bool LIMTRI)
        {
            //PONTO AGRUPADO PELA COORDENADA XY
            AGE_TERRAIN_POINTS = AGE_TERRAIN_POINTS.GroupBy(x => new Tuple<double, double> (Math.Round(x.X,5), Math.Round(x.Y, 5))).Select(g => g.First()).ToList();
            List<CoordinateZ> MAXPOINTS = new List<CoordinateZ>();
            // Above 75000 points, the list is thinned to evenly spaced indices so the
            // triangulation stays near that size.
            if (AGE_TERRAIN_POINTS.Count > 75000)
            {
                // The step between kept indices; for example, 150000 points give 2.0, keeping
                // indices 0, 2, 4 and so on, 75000 in all.
                double FRACTION = (double)AGE_TERRAIN_POINTS.Count /75000;
                int LAST_IDX = -1;
                double POS = 0;
                while (POS < AGE_TERRAIN_POINTS.Count)
                {
                    // With a fractional step, several positions can truncate to the same index;
                    // only the first position reaching a new index adds a point. With a step of
                    // 1.33, the kept indices run 0, 1, 2, 4.
                    if (Math.Truncate(POS) > LAST_IDX)
                    {
                        LAST_IDX = Convert.ToInt32(Math.Truncate(POS));
                        MAXPOINTS.Add(AGE_TERRAIN_POINTS[LAST_IDX]);
                    }
                    POS += FRACTION;
                }
                AGE_TERRAIN_POINTS = MAXPOINTS;
            }
            DelaunayTriangulationBuilder TIN_SURFACE = new DelaunayTriangulationBuilder();
            TIN_SURFACE.SetSites(AGE_TERRAIN_POINTS.ToArray());
            TIN_SURFACE.Tolerance = 0;
            GeometryFactory factory = NetTopologySuite.Geometries.GeometryFactory.Default;
            GeometryCollection triangles = TIN_SURFACE.GetTriangles(factory);
            AGE_TERRAIN_TRIANGLES = new List<NetTopologySuite.Triangulate.Tri.Tri>();
            foreach (Geometry triangle in triangles)
            {
                // The triangle polygon's first three coordinates are its vertices. Z is copied so
                // each Tri keeps the elevation.
                CoordinateZ COOR1 = new CoordinateZ(triangle.Coordinates[0].X, triangle.Coordinates[0].Y, triangle.Coordinates[0].Z);
                CoordinateZ COOR2 = new CoordinateZ(triangle.Coordinates[1].X, triangle.Coordinates[1].Y, triangle.Coordinates[1].Z);
                CoordinateZ COOR3 = new CoordinateZ(triangle.Coordinates[2].X, triangle.Coordinates[2].Y, triangle.Coordinates[2].Z);
                if (LIMTRI)
                {
                    // All three edges must pass for the triangle to be kept.
                    if (COOR1.Distance(COOR2) <= AGE_TERRAIN_MAXEDGE && COOR1.Distance(COOR3) <= AGE_TERRAIN_MAXEDGE && COOR2.Distance(COOR3) <= AGE_TERRAIN_MAXEDGE)
                    {
                        Tri tri = new Tri(COOR1, COOR2, COOR3);
                        AGE_TERRAIN_TRIANGLES.Add(tri);
                    }
                }
                else
                {
                    Tri tri = new Tri(COOR1, COOR2, COOR3);
                    AGE_TERRAIN_TRIANGLES.Add(tri);
                }
            }
            // Build links each Tri to its neighbours, which IsBorder and IsBoundary in
            // AGE_DTM_BOUNDARY depend on. It runs only on the kept triangles and is skipped when
            // none remain.
            if (AGE_TERRAIN_TRIANGLES.Count > 0)
            {
                TriangulationBuilder.Build(AGE_TERRAIN_TRIANGLES);
            }
            return AGE_TERRAIN_TRIANGLES;
        }

        /// <summary>
        /// Slices each triangle at every whole multiple of DV within its elevation range, producing
        /// one segment per level. It groups the segments by level and hands each group to
        /// AGK_JOIN_LINES to build polylines. DV must be positive for levels to step upward. With
        /// DV of zero, CINI becomes NaN, so no level is produced.
        /// </summary>
        public static List<CNIVEL> AGE_DTM_CONTOURS(List<Tri> TRIANGLES, double DV) { 
        
            List<TRECHO> LISTATRECHOS = new List<TRECHO>();
            foreach (Tri TRIANGULO in TRIANGLES)
            {
                CoordinateZ PT01 = new CoordinateZ(TRIANGULO.GetCoordinate(0).X, TRIANGULO.GetCoordinate(0).Y, TRIANGULO.GetCoordinate(0).Z);
                CoordinateZ PT02 = new CoordinateZ(TRIANGULO.GetCoordinate(1).X, TRIANGULO.GetCoordinate(1).Y, TRIANGULO.GetCoordinate(1).Z);
                CoordinateZ PT03 = new CoordinateZ(TRIANGULO.GetCoordinate(2).X, TRIANGULO.GetCoordinate(2).Y, TRIANGULO.GetCoordinate(2).Z);
                double MINCOTA = Math.Min(PT01.Z, Math.Min(PT02.Z, PT03.Z));
                double MAXCOTA = Math.Max(PT01.Z, Math.Max(PT02.Z, PT03.Z));
                double COTAMIN_P1 = Math.Min(PT01.Z, PT02.Z);
                double COTAMAX_P1 = Math.Max(PT01.Z, PT02.Z);
                double COTAMIN_P2 = Math.Min(PT02.Z, PT03.Z);
                double COTAMAX_P2 = Math.Max(PT02.Z, PT03.Z);
                double COTAMIN_P3 = Math.Min(PT03.Z, PT01.Z);
                double COTAMAX_P3 = Math.Max(PT03.Z, PT01.Z);
                // Smallest multiple of DV at or above the lowest vertex. With MINCOTA 12.3 and DV
                // 5, truncation gives 10, which is below, so 15 is used. With MINCOTA -7,
                // truncation toward zero already gives -5, which is kept.
                double CINI = Math.Truncate(MINCOTA / DV) * DV;
                if (CINI < MINCOTA)
                {
                    CINI = (Math.Truncate(MINCOTA / DV) + 1) * DV;
                }
                // Levels are whole multiples of DV, not running sums, so one level has the same
                // value in every triangle.
                for (double i = CINI; i <= MAXCOTA; i = (Math.Round(i / DV) + 1) * DV)
                {
                    // Bit 1 marks edge 0-1, bit 2 marks edge 1-2 and bit 4 marks edge 2-0, each
                    // set when the level lies within that edge's elevation range, ends included.
                    int BI_PRESENTE = 0;
                    if (i >= COTAMIN_P1 && i <= COTAMAX_P1)
                    {
                        BI_PRESENTE += 1;
                    }
                    if (i >= COTAMIN_P2 && i <= COTAMAX_P2)
                    {
                        BI_PRESENTE += 2;
                    }
                    if (i >= COTAMIN_P3 && i <= COTAMAX_P3)
                    {
                        BI_PRESENTE += 4;
                    }
                    List<CoordinateZ> TPTOS = new List<CoordinateZ>();
                    CoordinateZ PT_CONT = new CoordinateZ(0,0,0);
                    // Values 3, 5 and 6 mean exactly two edges span the level, and the segment
                    // joins the level points on those two edges. The value 7 arises when a vertex
                    // lies exactly on the level. Any other value adds no point.
                    switch (BI_PRESENTE)
                    {
                        case 3:
                            PT_CONT = Ponto_na_Cota(PT01, PT02, i);
                            TPTOS.Add(PT_CONT);
                            PT_CONT = Ponto_na_Cota(PT02, PT03, i);
                            TPTOS.Add(PT_CONT);
                            break;
                        case 5:
                            PT_CONT = Ponto_na_Cota(PT01, PT02, i);
                            TPTOS.Add(PT_CONT);
                            PT_CONT = Ponto_na_Cota(PT03, PT01, i);
                            TPTOS.Add(PT_CONT);
                            break;
                        case 6:
                            PT_CONT = Ponto_na_Cota(PT02, PT03, i);
                            TPTOS.Add(PT_CONT);
                            PT_CONT = Ponto_na_Cota(PT03, PT01, i);
                            TPTOS.Add(PT_CONT);
                            break;
                        case 7:
                            // A side lying on the level is kept from the triangle below it
                            // only, so that it is drawn once.
                            if (MINCOTA == i) break;
                            PT_CONT = Ponto_na_Cota(PT01, PT02, i);
                            TPTOS.Add(PT_CONT);
                            PT_CONT = Ponto_na_Cota(PT02, PT03, i);
                            // A vertex on the level is hit by both edges that meet there, so
                            // duplicates are skipped to leave two points. The two copies can
                            // differ by rounding, so they are compared within 1e-6.
                            if (!TPTOS.Exists(p => p.Distance(PT_CONT) < 1e-6))
                            {
                                TPTOS.Add(PT_CONT);
                            }
                            PT_CONT = Ponto_na_Cota(PT03, PT01, i);
                            if (!TPTOS.Exists(p => p.Distance(PT_CONT) < 1e-6))
                            {
                                TPTOS.Add(PT_CONT);
                            }
                            break;
                    }
                    // Only a level yielding exactly two distinct points becomes a segment. A case
                    // 7 that collapses to one point is dropped.
                    if (TPTOS.Count == 2)
                    {
                        TRECHO T = new TRECHO();                                           
                        T.COTA = i;
                        T.P1 = TPTOS[0];
                        T.P2 = TPTOS[1];
                        LISTATRECHOS.Add(T);
                    }
                }
            }
            // Sorting puts all segments of one level next to each other for the grouping pass
            // below.
            LISTATRECHOS = LISTATRECHOS.OrderBy(x => x.COTA).ToList();

            var G_LINHAS = new List<List<List<CoordinateZ>>>();
            var LNIVEL = new List<CNIVEL>();
            var CONTORNO = new List<List<CoordinateZ>>();
            // Holds the level of the group being filled. If the first level is 0, those segments
            // go into the initially empty group, which still works.
            double VCOTA = 0;
            foreach (var L in LISTATRECHOS)
            {                              
                // Exact comparison is enough because every segment of a level carries the same
                // computed multiple of DV.
                if (L.COTA != VCOTA)
                {
                    if (CONTORNO.Count > 0)
                    {
                        G_LINHAS.Add(CONTORNO);                          
                    }
                    CONTORNO = new List<List<CoordinateZ>>();
                    VCOTA = L.COTA;
                    CONTORNO.Add(new List<CoordinateZ> { L.P1, L.P2 });
                }
                else
                {
                    CONTORNO.Add(new List<CoordinateZ> { L.P1, L.P2 });
                }
            }
            if (CONTORNO.Count > 0)
            {
                G_LINHAS.Add(CONTORNO);                
            }
            for (int j = 0; j < G_LINHAS.Count; j++)
            {
                // Each joined polyline from one level's segments becomes its own CNIVEL, so one
                // level can yield several lines.
                foreach (var L in AGK_JOIN_LINES(G_LINHAS[j]))
                {
                    CNIVEL VCN = new CNIVEL();
                    VCN.COORDS = L;
                    // The level is read from the Z of the group's first point, not from the
                    // segment's COTA.
                    VCN.COTA = G_LINHAS[j][0][0].Z;
                    LNIVEL.Add(VCN);
                }                
            }
            LNIVEL = LNIVEL.OrderBy(x => x.COTA).ToList();
            return LNIVEL;
        }
        
        /// <summary>
        /// Collects every triangle edge with no neighbour across it and joins these edges into
        /// lines with AGK_JOIN_LINES_SIMPLE. Edge i runs from vertex i to vertex i+1, wrapping at
        /// 2.
        /// </summary>
        public static List<List<Coordinate>> AGE_DTM_BOUNDARY()
        {
            List<List<Coordinate>> LINHAS = new List<List<Coordinate>>();
            foreach (Tri TRI in AGE_TERRAIN_TRIANGLES)
            {
                // IsBorder screens out interior triangles before the three per-edge checks.
                if (TRI.IsBorder())
                {
                    
                    if (TRI.IsBoundary(0))
                    {
                        LINHAS.Add(new List<Coordinate> { TRI.GetCoordinate(0), TRI.GetCoordinate(1) });
                    }
                    if (TRI.IsBoundary(1))
                    {
                        LINHAS.Add(new List<Coordinate> { TRI.GetCoordinate(1), TRI.GetCoordinate(2) });
                    }
                    if (TRI.IsBoundary(2))
                    {
                        LINHAS.Add(new List<Coordinate> { TRI.GetCoordinate(2), TRI.GetCoordinate(0) });
                    }
                }
            }
            LINHAS = AGK_JOIN_LINES_SIMPLE(LINHAS);
            return LINHAS;
        }

        /// <summary>
        /// Linear scan returning the first triangle whose plan contains PT, or null when none does.
        /// A point on a shared edge or vertex matches whichever triangle comes first in the list.
        /// </summary>
        public static Tri AGE_DTM_TRI_FROM_PT(Coordinate PT)
        {
            Tri TRI = null;
            for (int i = 0; i < AGE_TERRAIN_TRIANGLES.Count; i++)
            {
                Coordinate PTA = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(0);
                Coordinate PTB = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(1);
                Coordinate PTC = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(2);
                if (AGE_DTM_PT_IN_TRIANGLE(PT, PTA, PTB, PTC))
                {
                    TRI = AGE_TERRAIN_TRIANGLES[i];
                    break;
                }
            }
            return TRI;                        
        }

        /// <summary>
        /// Returns the elevation at PT on the first containing triangle's plane, or 0 when no
        /// triangle contains it, which cannot be told apart from a real elevation of 0.
        /// </summary>
        public static double AGE_DTM_ELE_FROM_PT(Coordinate PT)
        {
            double ELEVACAO = 0;
            for (int i = 0; i < AGE_TERRAIN_TRIANGLES.Count; i++)
            {
                Coordinate PTA = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(0);
                Coordinate PTB = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(1);
                Coordinate PTC = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(2);
                Coordinate V1 = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(0);
                Coordinate V2 = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(1);
                Coordinate V3 = AGE_TERRAIN_TRIANGLES[i].GetCoordinate(2);
                if (AGE_DTM_PT_IN_TRIANGLE(PT, PTA, PTB, PTC))
                {
                    // Plane through the three vertices: the denominator is twice the signed plan
                    // area. For vertices (0,0,0), (1,0,1) and (0,1,2), the Y coefficient is 2 and
                    // the X term is -(-1), giving z = x + 2y, so (0.25, 0.25) yields 0.75.
                    // Vertices collinear in plan give a zero denominator.
                    ELEVACAO = V1.Z + (((V2.X-V1.X)*(V3.Z-V1.Z))-((V3.X-V1.X)*(V2.Z-V1.Z)))/(((V2.X-V1.X)*(V3.Y-V1.Y))-((V3.X-V1.X)*(V2.Y-V1.Y)))*(PT.Y - V1.Y)-(((V2.Y-V1.Y)*(V3.Z-V1.Z))-((V3.Y-V1.Y)*(V2.Z-V1.Z)))/(((V2.X-V1.X)*(V3.Y-V1.Y))-((V3.X-V1.X)*(V2.Y-V1.Y)))*(PT.X - V1.X);
                    break;
                }
            }
            return ELEVACAO;
        }
        /// <summary>
        /// Plan-only point-in-triangle test that works for either vertex order. Points on an edge
        /// or vertex count as inside.
        /// </summary>
        public static bool AGE_DTM_PT_IN_TRIANGLE(Coordinate pt, Coordinate v1, Coordinate v2, Coordinate v3)
        {

            double sign(Coordinate p1, Coordinate p2, Coordinate p3)
            {
                // Z component of the cross product of p1-p3 and p2-p3, whose sign tells which side
                // of line p2-p3 p1 lies on.
                return (p1.X - p3.X) * (p2.Y - p3.Y) - (p2.X - p3.X) * (p1.Y - p3.Y);
            }

            double d1 = sign(pt, v1, v2);
            double d2 = sign(pt, v2, v3);
            double d3 = sign(pt, v3, v1);

            bool has_neg = (d1 < 0) || (d2 < 0) || (d3 < 0);
            bool has_pos = (d1 > 0) || (d2 > 0) || (d3 > 0);

            // Inside unless the three signs include both a negative and a positive; zeros are
            // neutral.
            return !(has_neg && has_pos);
        }
        /// <summary>
        /// Steepest-descent direction and grade of a triangle. Vertices are sorted by Z, so PTS[2]
        /// is the highest, PTS[1] the middle and PTS[0] the lowest. A level halfway between the top
        /// and middle vertices is located on two edges, and the foot of the perpendicular from the
        /// top vertex to the line through those two level points gives the direction.
        /// </summary>
        public static (double DIR, double DECLIVIDADE, Coordinate COORD_MEIO, Coordinate COORD_DIR, double FAIXA) AGE_DTM_TRIANGLE_NATURAL_SLOPE(Tri TRI)
        {
            double DIRECAO = 0;
            double DECLIVIDADE = 0;
            Coordinate COORD_MEIO = new Coordinate(0, 0);
            Coordinate COORD_DIR = new Coordinate(0, 0);
            List<Coordinate> PTS = new List<Coordinate> {TRI.GetCoordinate(0), TRI.GetCoordinate(1), TRI.GetCoordinate(2)};
            PTS = PTS.OrderBy(EL => EL.Z).ToList();
            double DISTPONTOSALTO_BAIXO = PTS[2].Distance(PTS[1]);
            double DIR2_1 = angpts(new Coordinate(PTS[2].X, PTS[2].Y), new Coordinate(PTS[1].X, PTS[1].Y));
            double DECLIVIDADE_2_1 = Math.Abs((PTS[1].Z - PTS[2].Z) / DISTPONTOSALTO_BAIXO);
            double COTAMEIO = (PTS[2].Z + PTS[1].Z) / 2;
            // Plan distance from the top vertex along edge 2-1 at which that edge's grade reaches
            // COTAMEIO. Because COTAMEIO is halfway, this is half the edge: with Z values 10 and 6
            // and a 4-unit edge, the grade is 1 and the distance 2.
            double DISTCOTAMEIO_BAIXO = (PTS[2].Z - COTAMEIO) / DECLIVIDADE_2_1;
            Coordinate PTFDS_1 = PolarPoints(PTS[2], DIR2_1, DISTCOTAMEIO_BAIXO);
            double DISTPONTOSALTO_MEIO = PTS[2].Distance(PTS[0]);
            double DIR2_0 = angpts(new Coordinate(PTS[2].X, PTS[2].Y), new Coordinate(PTS[0].X, PTS[0].Y));
            double DECLIVIDADE_2_0 = Math.Abs((PTS[0].Z - PTS[2].Z) / DISTPONTOSALTO_MEIO);
            // Same for edge 2-0. With Z values 10 and 2 over 8 units, the grade is 1 and the
            // distance again 2.
            double DISTCOTAMEIO_MEIO = (PTS[2].Z - COTAMEIO) / DECLIVIDADE_2_0;
            Coordinate PTFDS_0 = PolarPoints(PTS[2], DIR2_0, DISTCOTAMEIO_MEIO);
            // Both level points share elevation COTAMEIO, so the line through them is level. The
            // perpendicular from the top vertex to it is the steepest path down.
            Coordinate COORD_MEIO_FDS = AGE_POINT_PERPTO_LINE(PTFDS_1, PTFDS_0, PTS[2]);
            DIRECAO = angpts(PTS[2], COORD_MEIO_FDS);
            // Percent grade from the top vertex to that foot. It is zero or negative because
            // COTAMEIO is never above PTS[2].Z.
            DECLIVIDADE = ((COTAMEIO - PTS[2].Z) / PTS[2].Distance(COORD_MEIO_FDS)) * 100;
            COORD_MEIO = new Coordinate((PTS[0].X + PTS[1].X + PTS[2].X)/3, (PTS[0].Y + PTS[1].Y + PTS[2].Y) / 3);
            // A 1000-unit line from the plan centroid along DIRECAO is tried against the edges in
            // the order 0-1, 0-2, 1-2. A result with X equal to 0 moves on to the next edge.
            COORD_DIR = lineIntersect(COORD_MEIO, PolarPoints(COORD_MEIO, DIRECAO, 1000), PTS[0], PTS[1], false);
            if (COORD_DIR.X == 0)
            {
                COORD_DIR = lineIntersect(COORD_MEIO, PolarPoints(COORD_MEIO, DIRECAO, 1000), PTS[0], PTS[2], false);
            }
            if (COORD_DIR.X == 0)
            {
                COORD_DIR = lineIntersect(COORD_MEIO, PolarPoints(COORD_MEIO, DIRECAO, 1000), PTS[1], PTS[2], false);
            }
            // A width scaled to the triangle size; an area of 100 gives 2.
            double FAIXA = Math.Sqrt(TRI.Area) / 5;
            return (DIRECAO, DECLIVIDADE, COORD_MEIO, COORD_DIR, FAIXA);
        }

        /// <summary>
        /// Projects C onto the infinite line through A and B in plan. u is not clamped, so the
        /// result can fall outside segment AB, and A equal to B gives a zero divisor.
        /// </summary>
        public static Coordinate AGE_POINT_PERPTO_LINE(Coordinate A, Coordinate B, Coordinate C) {
            double x1 = A.X;
            double y1 = A.Y;
            double x2 = B.X;
            double y2 = B.Y;
            double x3 = C.X;
            double y3 = C.Y;

            double dx = x2 - x1;
            double dy = y2 - y1;
            double d = dx * dx + dy * dy;

            // Fraction along A to B of the foot. For A (0,0), B (2,0) and C (1,5), u is 0.5 and
            // the result is (1,0).
            double u = ((x3 - x1) * dx + (y3 - y1) * dy) / d;

            double x = x1 + u * dx;
            double y = y1 + u * dy;
            return new Coordinate(x, y);
        }

        /// <summary>
        /// Finds where LINE crosses each triangle's outline and gives each crossing its surface
        /// elevation. Results follow triangle order, not order along the line. A crossing on an
        /// edge shared by two triangles is found once for each of them.
        /// </summary>
        public static List<CoordinateZ> AGE_DTM_SAMPLE_ELEVATIONS(List<NetTopologySuite.Triangulate.Tri.Tri> TRIANGLES, List<Coordinate> LINE) {
            List<CoordinateZ> RESULT = new List<CoordinateZ>();
            // LINE needs at least two coordinates to form the LineString.
            LineString LINEOBJ = new LineString(LINE.ToArray());            
            foreach (NetTopologySuite.Triangulate.Tri.Tri TRI in TRIANGLES)
            {
                CoordinateZ PT1 = new CoordinateZ(TRI.GetCoordinate(0).X, TRI.GetCoordinate(0).Y, TRI.GetCoordinate(0).Z);
                CoordinateZ PT2 = new CoordinateZ(TRI.GetCoordinate(1).X, TRI.GetCoordinate(1).Y, TRI.GetCoordinate(1).Z);
                CoordinateZ PT3 = new CoordinateZ(TRI.GetCoordinate(2).X, TRI.GetCoordinate(2).Y, TRI.GetCoordinate(2).Z);
                // The ring repeats PT1 so the outline closes.
                LineString LTRI = new LineString(new List<CoordinateZ> { PT1, PT2, PT3, PT1 }.ToArray());
                if (LTRI.Intersects(LINEOBJ))
                {
                    Geometry GEOINTER = LTRI.Intersection(LINEOBJ);
                    if (GEOINTER != null)
                    {
                        for (int i = 0; i < GEOINTER.NumGeometries; i++)
                        {
                            try
                            {
                                // Only the first coordinate of each intersection part is used, so
                                // a stretch where the line runs along an edge contributes one
                                // point.
                                Coordinate PTINTER = GEOINTER.GetGeometryN(i).Coordinate;
                                // Elevation is looked up in AGE_TERRAIN_TRIANGLES, not in the
                                // TRIANGLES argument. Any exception here drops that point and
                                // continues.
                                double PTELEV = AGE_DTM_ELE_FROM_PT(PTINTER);
                                RESULT.Add(new CoordinateZ(PTINTER.X, PTINTER.Y, PTELEV));
                            }
                            catch { }                            
                        }
                    }                    
                }
            }
            return RESULT;
        }
        
        /// <summary>
        /// Builds the terrain points for an area: elevations sampled along the boundary, followed
        /// by the stored terrain points inside it. COORDSBND must be a closed ring, with the first
        /// coordinate equal to the last, for the LinearRing.
        /// </summary>
        public static List<CoordinateZ> AGE_DTM_CUT_SURFACE(List<Coordinate> COORDSBND) {
            List<CoordinateZ> PTSTERRENO = new List<CoordinateZ>();
            Polygon AREA = new Polygon(new LinearRing(COORDSBND.ToArray()));
            PTSTERRENO = AGE_DTM_SAMPLE_ELEVATIONS(AGE_TERRAIN_TRIANGLES, COORDSBND);
            foreach (var PT in AGE_TERRAIN_POINTS) {
                // Contains excludes points lying exactly on the boundary; those are covered by the
                // sampled boundary points. The points used are the deduplicated and possibly
                // thinned list left by AGE_DTM_CREATE.
                if (AREA.Contains(new Point(PT.X, PT.Y)))
                {
                    PTSTERRENO.Add(PT);
                }
            }
            return PTSTERRENO;
        }
        /// <summary>
        /// Traverse from ORIGEM: each row supplies a distance in column 4 and an angle in degrees
        /// in column 5. Each new point is placed from the previous one, so n rows give n+1
        /// coordinates.
        /// </summary>
        public static List<Coordinate> AGE_MEMORIAL_COORDS(List<List<string>> DADOS, List<double> ORIGEM) {
            List<Coordinate> COORDS = new List<Coordinate>();
            COORDS.Add(new Coordinate(ORIGEM[0], ORIGEM[1]));
            foreach (var PT in DADOS)
            {
                COORDS.Add(PolarPoints(COORDS.Last(), Convert.ToDouble(PT[5])/180*Math.PI, Convert.ToDouble(PT[4])));
            }            
            return COORDS;
        }
    }
    
}
