/*
 * Smooths polylines and derives field geometry with NetTopologySuite: areas left after removing
 * road strips, merged outlines, and offset headland and crop-row rings. AGE_SMOOTH_CURVE resamples
 * a curve to a segment count that is a multiple of four and densifies it through InterpolateXY. It
 * then hands the dense points to AddPlineSuave, which thins them into a chain whose sections run
 * from a minimum to a maximum spacing under an angle limit. AGKSampleCurve is a second walker of
 * this kind that also weighs chord length against step length. The road, union and merge methods
 * share one pattern: buffer, union or subtract, then copy every linear component into plain X/Y
 * coordinate lists.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Buffer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Needs at least two input coordinates to form the LineString. The curve is resampled,
        /// splined and thinned, so the result's vertices are new points, not the input's.
        /// </summary>
        public static List<Coordinate> AGE_SMOOTH_CURVE(List<Coordinate> COORDS,  double SPCSAMPLES, double MINSPC, double MAXSPC, double MINANG, double LENFAC, double RG = 0)
        {
            LineString l = new(COORDS.ToArray());
            List<Coordinate> output = new();
            // A curve exactly SPCSAMPLES long also yields an empty list rather than the input
            // points.
            if (l.Length <= SPCSAMPLES) return output; //Nothing to do. 
            // Rounds the segment count up to a multiple of four and spreads the length evenly. A
            // 103-long curve with SPCSAMPLES 10 gives 10 segments, remainder 2 lifts that to 12,
            // and the spacing becomes 103 / 12, about 8.58. The count is at least 1 here because
            // the length exceeds SPCSAMPLES.
            int nsegs = Convert.ToInt32(Math.Truncate(l.Length / SPCSAMPLES));
            Math.DivRem(nsegs, 4, out int remainder);
            if (remainder > 0) nsegs += 4 - remainder;
            SPCSAMPLES = l.Length / nsegs; //Avoid issues with the last minor segment.

            // COORDS now holds the resampled points; the X and Y lists below are built from this
            // new list, not from the caller's input.
            COORDS = AGK_CURVE_SAMPLE(COORDS, SPCSAMPLES); // resample
            double[] coordx1;
            double[] coordy1;

            List<double> coordx = new List<double>();
            List<double> coordy = new List<double>();
            for (int i = 0; i < COORDS.Count; i++)
            {
                coordx.Add(COORDS[i].X);
                coordy.Add(COORDS[i].Y);
            }

            (coordx1, coordy1) = InterpolateXY(coordx.ToArray(), coordy.ToArray(), coordx.Count * 10); //engenharia reversa do scipy.interpolate.InterpolatedUnivariateSpline

            output = new();
            for (int j = 0; j < coordx1.Length; j++)
            {
                output.Add(new Coordinate(coordx1[j], coordy1[j]));
            }


            // The spacing of the returned chain is set by MINSPC, MAXSPC and MINANG, not by
            // SPCSAMPLES, which only controls the resampling above.
            output = AddPlineSuave(output, MINSPC, MAXSPC, MINANG);       


            return output;
        }
        /// <summary>
        /// Returns degrees. Example: RG 5 and MINSPA 10 give atan(5 / 5) = π/4, doubled to π/2,
        /// which is 90 degrees.
        /// </summary>
        public static double RG2ANG(double RG, double MINSPA)
        {
            return Math.Atan(RG / (MINSPA / 2.0)) * 2 / Math.PI * 180;
        }
        /// <summary>
        /// Walks along LPTS from its first point, each step choosing the next vertex among
        /// candidates between MINSPC and MAXSPC ahead. The walk ends once the distance walked
        /// reaches the polyline length. Needs at least two input points, since LPTS[1] is read on
        /// the first step.
        /// </summary>
        private static List<Coordinate> AGKSampleCurve(List<Coordinate> LPTS, double MINSPC, double MAXSPC, double MINANG, double LENFAC)
        {
            List<Coordinate> PLINECOORDS = new();
            double PLINELEN = new LineString(LPTS.ToArray()).Length;
            PLINECOORDS.Add(LPTS[0]);
            double distWalked = 0;
            // MINANG arrives in degrees and is compared with included_angle results, so it is
            // converted to radians once here.
            MINANG = MINANG / 180.0 * Math.PI;
            while (distWalked < PLINELEN)
            {
                // The angle is measured from the previous vertex, or for the first step from a
                // point behind the start.
                Coordinate secondpt = PLINECOORDS.Count > 1 ? PLINECOORDS[PLINECOORDS.Count - 2] : new Coordinate(0, 0);
                Coordinate PONTOSELECIONADO;
                double espacamentoSelecionado, espacamentoAngulo;
                Coordinate pontoSelecionadoAngulo;
                double anguloTemp;

                if (distWalked == 0) //make sure we used the same angle between the two first points. 
                { double angle00 = angpts(LPTS[1], LPTS[0]); 
                    // For the first step the reference is a point one unit from the start, placed
                    // by PolarPoint along the direction angpts reports for the first two input
                    // points.
                    secondpt = PolarPoint(LPTS[0], angle00, 1); 
                }
                Coordinate first = PLINECOORDS.Last();
                // (0, 0) marks "nothing selected". Choices are tested only by X != 0, so a real
                // point whose X is zero counts as no point, both here and in the candidate test.
                PONTOSELECIONADO = new(0, 0);
                espacamentoSelecionado = MAXSPC;

                //for comparing angles change
                pontoSelecionadoAngulo = new(0, 0);
                anguloTemp = 0;
                espacamentoAngulo = MAXSPC;

                // Distances run from MAXSPC down to MINSPC in steps of 0.1. Later matches
                // overwrite earlier ones, so the standard choice ends up as the shortest passing
                // distance. The angle fallback keeps the longest distance among those with the
                // largest angle, because only a strictly larger angle replaces it.
                for (double jdist = MAXSPC; jdist >= MINSPC; jdist -= 0.1)
                {
                    // Candidates at or past the end are skipped, so near the end every distance
                    // fails and the walk falls through to adding the last input point.
                    if (distWalked + jdist < PLINELEN)
                    {
                        Coordinate candidatePoint = GetPointAtDist(LPTS, distWalked + jdist);
                        if (candidatePoint.X != 0)
                        {
                            //Angle selection
                            double anguloTempAngle = included_angle(secondpt, first, candidatePoint);
                            if (anguloTempAngle > anguloTemp)
                            {
                                anguloTemp = anguloTempAngle;
                                pontoSelecionadoAngulo = candidatePoint;
                                espacamentoAngulo = jdist;
                            }

                            //Standard method with angle and lenght fator. 
                            if (anguloTempAngle >= MINANG && DistPts(first, candidatePoint) / jdist >= LENFAC)
                            {
                                PONTOSELECIONADO = candidatePoint;
                                espacamentoSelecionado = jdist;
                            }
                        }
                    }
                }
                // Order of preference: the shortest step meeting both tests, else the step with
                // the largest positive angle, else a jump to the final input point, which also
                // ends the loop.
                if (PONTOSELECIONADO.X != 0)
                {
                    PLINECOORDS.Add(PONTOSELECIONADO); //this point is good
                    distWalked += espacamentoSelecionado;
                }
                else
                {
                    if (anguloTemp > 0)
                    {
                        PLINECOORDS.Add(pontoSelecionadoAngulo);
                        distWalked += espacamentoAngulo;
                    }
                    else
                    { PLINECOORDS.Add(LPTS.Last()); distWalked = PLINELEN; }// if we couldn't find a point forward, jump to the last one
                }
            }
            return PLINECOORDS;
        }

        /// <summary>
        /// Thins ptColl into a chain. The first section uses the largest spacing below a tenth of
        /// the total length. Later sections start at MINSPA and grow by 0.5 while the angle at the
        /// last vertex stays at or above MINANG, up to MAXSPA. Needs at least two input points, as
        /// ptColl[0] and the LineString are both built from it.
        /// </summary>
        public static List<Coordinate> AddPlineSuave(List<Coordinate> ptColl, double MINSPA, double MAXSPA, double MINANG)
        {
            LineString line = new(ptColl.ToArray());

            double dist = 0;

            double PLINELEN = line.Length;
            // Create a list to store individual pline segments
            List<Coordinate> plineColl = new();

            // The angle limit arrives in degrees and is converted to radians for the
            // included_angle comparisons.
            MINANG = MINANG / 180.0 * Math.PI;
            // First add a start point
            Coordinate ptStart;

            Coordinate candPoint = ptColl[0];

            // maxDist starts at MAXSPA and is only shrunk while the chain still holds just the
            // start point.
            double maxDist = MAXSPA;
            ptStart = ptColl[0];


            plineColl.Add(new Coordinate(ptStart.X, ptStart.Y));

            while (dist < PLINELEN)
            {
                if (plineColl.Count == 1)
                {
                    // Example: MAXSPA 5 on a 30-long line tries 5, 4.5, 4, 3.5 and 3, then takes
                    // 2.5, the first value under 3. If MINSPA were 3, the loop would break at 2.5
                    // instead, leaving the start point alone in the result.
                    if (maxDist < PLINELEN / 10.0)
                    {
                        dist += maxDist;
                        candPoint = GetPointAtDist(ptColl, dist);
                        plineColl.Add(new Coordinate(candPoint.X, candPoint.Y));
                    }
                    else
                    {
                        maxDist -= 0.5;
                        if (maxDist < MINSPA) break;
                    }
                }
                else
                {
                    // Each later section restarts its search at MINSPA, whatever length the
                    // previous section reached.
                    maxDist = MINSPA;
                    Coordinate candPt;
                    bool sectionDone = false;
                    while (true)
                    {
                        // The candidate is fetched before the end test, so GetPointAtDist may be
                        // asked for a distance at or past the length; in that case its result is
                        // not used.
                        candPt = GetPointAtDist(ptColl, dist + maxDist);
                        if (dist + maxDist >= PLINELEN) 
                        { 
                            // A section reaching the end pushes dist past the length, which ends
                            // the outer loop. The input's last point is then added after it.
                            dist = PLINELEN + 1;
                            sectionDone = true;
                            break;
                        }
                        //If the angle between current section end and the evaluted point is smaller than MINANG, stop extending the section. 
                        if (!(included_angle(plineColl[plineColl.Count - 2], plineColl[plineColl.Count - 1], new Coordinate(candPt.X, candPt.Y)) >= MINANG))
                            break;
                        else
                        {
                            candPoint = candPt;
                            // Example: MINSPA 2 and MAXSPA 4 try 2, 2.5, 3, 3.5 and 4; at 4 the
                            // next step, 4.5, exceeds MAXSPA, so the point at 4 is taken. If
                            // MAXSPA is not reached in whole steps of 0.5, the section stops at
                            // the largest step below it.
                            if (maxDist + 0.5 > MAXSPA)
                            {
                                dist += maxDist;
                                plineColl.Add(new Coordinate(candPoint.X, candPoint.Y));
                                sectionDone = true;
                                break;
                            }
                            else
                                maxDist += 0.5;
                        }
                    }
                    // Reached only through the angle break, with candPt and maxDist left from that
                    // last try.
                    if (!sectionDone)
                    {
                        //Add it to the list, and update current distance on the line
                        dist += maxDist;
                        candPoint = candPt;
                        plineColl.Add(new Coordinate(candPoint.X, candPoint.Y));
                    }
                }
            }
            // A chain that never got past its start point is returned as that single point.
            // Otherwise the input's last point closes it, however close the last emitted point
            // lies.
            if (plineColl.Count > 1)
            {
                plineColl.Add(ptColl.Last());
            }
            return plineColl;
        }

        /// <summary>
        /// Buffers each curve into a strip SPC wide and subtracts all strips from each boundary
        /// separately, returning every ring of the remaining parts as its own coordinate list.
        /// </summary>
        public static List<List<Coordinate>> AGE_ROAD_OLD(List<MultiPolygon> LBND, List<LineString> LCURVE, double SPC)
        {
            BufferParameters param = new()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre

            };
            List<Geometry> generatedPolyColl = new();
            Polygon[] polyColl = new Polygon[LCURVE.Count];


            for (int i = 0; i < LCURVE.Count; i++)
            {
                // Half of SPC on each side gives a strip SPC wide; round end caps also extend it
                // SPC / 2 past each end of the curve.
                Geometry poly = LCURVE[i].Buffer(SPC / 2, param);
                if (poly != null)
                {
                    // The buffer's coordinates are copied into a polygon that has a shell only.
                    LinearRing linearRing = new(poly.Coordinates);
                    Polygon temp = new(linearRing);
                    polyColl[i] = temp;
                }
            }

            MultiPolygon mpol = new(polyColl);

            foreach (MultiPolygon mp in LBND)
            {
                try
                {
                    // Only boundaries that touch the strips produce output: a boundary the roads
                    // miss is dropped rather than passed through. A boundary whose overlay throws
                    // is skipped without output.
                    if (mp.Intersects(mpol))
                    {
                        Geometry geom = mp.Difference(mpol);
                        if (geom != null)
                        {
                            for (int i = 0; i < geom.NumGeometries; i++)
                            {
                                generatedPolyColl.Add(geom.GetGeometryN(i));
                            }
                        }
                    }
                }
                catch { }
            }

            List<List<Coordinate>> exteriorRings = new();

            // Each linear component of each part, holes included, becomes its own list holding X
            // and Y only.
            foreach (Geometry gom in generatedPolyColl.SelectMany(g => LinearComponentExtracter.GetLines(g)))
            {
                Coordinate[] arrOCoords = gom.Coordinates;
                List<Coordinate> bnd = new();
                foreach (var coord in arrOCoords)
                {
                    bnd.Add(new Coordinate(coord.X, coord.Y));
                }
                exteriorRings.Add(bnd);
            }


            return exteriorRings;

        }

        /// <summary>
        /// Unions all road strips and all boundaries, subtracts the roads from the area, and
        /// returns each ring of the result as a coordinate list in the first tuple element. If
        /// either input list is empty, nothing is computed and both lists come back empty.
        /// </summary>
        public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_ROAD(List<MultiPolygon> LBND, List<LineString> LCURVE, double SPC)
        {

            BufferParameters param = new()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Mitre

            };
            List<List<Coordinate>> LTRACKS = new();
            List<Geometry> geomColl = new();
            List<List<Coordinate>> exteriorRings = new();
            if (LBND.Count > 0 && LCURVE.Count > 0)
            {

                // Same strip width as in AGE_ROAD_OLD: SPC / 2 on each side, with round caps past
                // the ends.
                Geometry tracks = LCURVE[0].Buffer(SPC / 2, param);
                for (int i=1; i<LCURVE.Count; i++)
                {
                    Geometry buffer = LCURVE[i].Buffer(SPC / 2, param);
                    if (buffer != null)
                        tracks=tracks.Union(buffer);
                }

                // create a polygon with the neccessary area
                Geometry Area = LBND[0];
                for (int i = 1; i < LBND.Count; i++)
                {
                    Area=Area.Union(LBND[i]);
                }

                // When the roads miss the area, the area is kept whole; AGE_ROAD_OLD drops it
                // instead.
                if (Area.Intersects(tracks))
                {
                    Geometry result = Area.Difference(tracks);
                    if (result != null)
                    {
                        for (int i = 0; i < result.NumGeometries; i++)
                        {
                            geomColl.Add(result.GetGeometryN(i));
                        }
                    }
                }
                else geomColl.Add(Area);
                               
                // Each ring of a part, a hole's too, becomes a list of its own.
                foreach (Geometry gom in geomColl.SelectMany(g => LinearComponentExtracter.GetLines(g)))
                {
                    Coordinate[] arrOCoords = gom.Coordinates;
                    List<Coordinate> bnd = new();
                    foreach (var coord in arrOCoords)
                    {
                        // Only X and Y are copied, so Z values are not carried over.
                        bnd.Add(new Coordinate(coord.X, coord.Y));
                    }
                    if (bnd.Count > 0)
                        exteriorRings.Add(bnd);
                }
            }
            return (exteriorRings, LTRACKS);
        }

        /// <summary>
        /// Joins nearby boundaries by growing each by MAXW, unioning them and shrinking the union
        /// by MAXW. The rings of every resulting part go into the first tuple element. An empty
        /// LBND gives empty lists.
        /// </summary>
        public static (List<List<Coordinate>>, List<List<Coordinate>>) AGE_UNION(List<MultiPolygon> LBND, double MAXW)
        {

            BufferParameters param = new()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Round,
                SimplifyFactor = 0.1

            };
            List<List<Coordinate>> LTRACKS = new();
            List<Geometry> geomColl = new();
            List<Geometry> geomBufferColl = new();
            List<List<Coordinate>> exteriorRings = new();
            foreach (var dMulPoly in LBND)
            {
                Geometry newG = dMulPoly.Buffer(MAXW, param);
                if (newG != null) geomBufferColl.Add(newG);
            }

            if (geomBufferColl.Count > 0)
            {
                Geometry geomBufferCollUnion = geomBufferColl[0];
                for (int i = 1; i < geomBufferColl.Count; i++)
                {
                    geomBufferCollUnion = geomBufferCollUnion.Union(geomBufferColl[i]);
                }
                // Shrinking by the same MAXW brings outer edges back near where they were, but
                // keeps the union across gaps narrower than 2 * MAXW. For example, two fields 6
                // apart with MAXW 4 each grow 4 toward the other, so their buffers overlap and the
                // joined shape survives the shrink.
                geomBufferCollUnion = geomBufferCollUnion.Buffer(-MAXW, param);
                geomColl = new();
                for (int i=0; i< geomBufferCollUnion.NumGeometries; i++)
                {
                    geomColl.Add(geomBufferCollUnion.GetGeometryN(i));
                }
            }
            // create a list of arrays to return
            exteriorRings = new();
            foreach (Geometry gom in geomColl.SelectMany(g => LinearComponentExtracter.GetLines(g)))
            {

                Coordinate[] arrOCoords = gom.Coordinates;
                List<Coordinate> bnd = new();
                foreach (var coord in arrOCoords)
                {
                    bnd.Add(new Coordinate(coord.X, coord.Y));
                }
                if (bnd.Count>0)
                    exteriorRings.Add(bnd);
            }
            return (exteriorRings, LTRACKS);
        }

        /// <summary>
        /// Buffers each coordinate list, read as a line, by RAIO, unions the buffers and shrinks
        /// the union by RAIO, returning the rings of what remains. Only ground at least RAIO inside
        /// the union survives the shrink. An isolated line, whose buffer is 2 * RAIO wide, leaves
        /// little or nothing, while lines closer than 2 * RAIO fuse into an area. Each list needs
        /// at least two coordinates.
        /// </summary>
        public static List<List<Coordinate>> AGE_MERGE(List<List<Coordinate>> LLCOORDS, double RAIO)
        {

            BufferParameters param = new()
            {
                IsSingleSided = false,
                EndCapStyle = EndCapStyle.Round,
                JoinStyle = JoinStyle.Round,
                SimplifyFactor = 0.1

            };
            List<Geometry> geomBufferColl = new();
            foreach (var LCOORD in LLCOORDS)
            {
                Geometry area = new LineString(LCOORD.ToArray()).Buffer(RAIO, param);
                if (area != null)
                    geomBufferColl.Add(area);
            }

            List<Geometry> geomColl = new();
            if (geomBufferColl.Count > 0)
            {
                Geometry geomBufferCollUnion = geomBufferColl[0];
                for (int i = 1; i < geomBufferColl.Count; i++)
                {
                    geomBufferCollUnion = geomBufferCollUnion.Union(geomBufferColl[i]);
                }
                geomBufferCollUnion = geomBufferCollUnion.Buffer(-RAIO, param);
                geomColl = new();
                for (int i = 0; i < geomBufferCollUnion.NumGeometries; i++)
                {
                    geomColl.Add(geomBufferCollUnion.GetGeometryN(i));
                }
            }
            // create a list of arrays to return
            List<List<Coordinate>> exteriorRings = new();
            foreach (Geometry gom in geomColl.SelectMany(g => LinearComponentExtracter.GetLines(g)))
            {

                Coordinate[] arrOCoords = gom.Coordinates;
                List<Coordinate> bnd = new();
                foreach (var coord in arrOCoords)
                {
                    bnd.Add(new Coordinate(coord.X, coord.Y));
                }
                if (bnd.Count > 0)
                    exteriorRings.Add(bnd);
            }
            return exteriorRings;
        }

        //Draws inward buffers, and the PFA headlands
        public static (List<List<Coordinate>>, List<List<Coordinate>>, List<List<Coordinate>>, List<List<Coordinate>>) AGE_HEADLANDS(List<List<Coordinate>> LBNDS,
            int NLINES,
            double SPC,
            bool WITHCROP, double QTDCROP, double SPCCROP, bool ROUND)
        {
            // All passes and crop rows of one field come from a single BufferOp with these
            // single-sided, flat-cap, round-join settings. Four lists are returned: the headland
            // passes, the crop rows, the final pass without crop, and the final pass with crop.
            BufferParameters param = new()
            {
                IsSingleSided = true,
                EndCapStyle = EndCapStyle.Flat,
                JoinStyle = JoinStyle.Round //round
            };


            // Aqui estam os headlands
            List<List<Coordinate>> multipolyAreaColl = new(); //vai manter os headlands

            // Aqui esta o crop
            List<List<Coordinate>> multipolyCropColl = new(); //vai manter os princiais

            
            // Aqui está o PFA
            List<List<Coordinate>> multipolyPFAColl = new(); //vai manter os headlands

            // Aqui está o PFA
            List<List<Coordinate>> multipolyPFACropColl = new(); //vai manter os principais

            bool shift = false;

            // shift is true for an even QTDCROP, 0 included. The rows then sit half a spacing
            // either side of each pass, with none on the pass itself.
            if (Math.Truncate(QTDCROP / 2) * 2 == QTDCROP) shift = true;

            for (int i=0;i< LBNDS.Count; i++)
            {

                var bnd = LBNDS[i];

                // Each boundary must be closed, with its first and last coordinates equal, or the
                // LinearRing constructor throws.
                Polygon polygon = new(new LinearRing(bnd.ToArray()));
                Coordinate ptCenter = polygon.Centroid.Coordinate;

                LineString lineBoundary = new(bnd.ToArray());

                BufferOp op = new(polygon, param);


                double dGrow = 1.0;

                double dDist = 0;

                // dDist grows by SPC / 2 on the first and last passes and by SPC in between. With
                // NLINES 3 and SPC 4 the passes lie at 2, 6 and 10, and the final pass lies at 12,
                // which is NLINES * SPC.
                for (int iHead = 1; iHead <= NLINES+1; iHead++)
                {
                    if (iHead == 1 || iHead == (NLINES + 1))
                        dDist += (SPC / 2.0);
                    else
                        dDist += SPC;
                    // dGrow é usado no caso do headland se mover para dentro da area externa.
                    Geometry opResult = op.GetResultGeometry(dDist * dGrow);
                    
                    // A pass past the middle of the field is empty and adds nothing.
                    if (opResult != null && !opResult.IsEmpty)
                    {
                        // se a area grande não eh conexa, ela vai gerar um multi poligono
                        for (int j = 0; j < opResult.NumGeometries; j++)
                        {
                            List<Coordinate> arrOCoords = new();
                            // A polygon part's coordinates list its shell and then any holes;
                            // afterwards the part's first coordinate is appended once more.
                            for (int k = 0; k < opResult.GetGeometryN(j).Coordinates.Count(); k++)
                            {
                                arrOCoords.Add(opResult.GetGeometryN(j).Coordinates[k]);
                            }
                            arrOCoords.Add(opResult.GetGeometryN(j).Coordinates[0]);
                            List<Coordinate> arrCleanCoords = new();
                            for (int k = 0; k < arrOCoords.Count(); k++)
                            {
                                // Drops each coordinate equal to a vertex of the input boundary.
                                // List.Contains relies on Coordinate.Equals, which in
                                // NetTopologySuite compares X and Y only. The scan of bnd is
                                // linear for every coordinate.
                                if (!bnd.Contains(arrOCoords[k]))
                                {
                                    arrCleanCoords.Add(arrOCoords[k]);
                                }
                            }
                            // Only pass NLINES + 1 goes to the PFA lists, to the crop one when
                            // WITHCROP is set, and it never gets crop rows. With NLINES 0 the
                            // single pass is that last one, at SPC / 2.
                            if (iHead != (NLINES + 1))
                            { 
                                multipolyAreaColl.Add(arrCleanCoords); 
                            } else if (WITHCROP) {
                                multipolyPFACropColl.Add(arrCleanCoords);
                            }
                            else { multipolyPFAColl.Add(arrCleanCoords); }
                            // ok, agora vamos retrair o crop dentro do headland
                            if (iHead != (NLINES + 1))
                            {
                                int dirCrop = 1;
                                if (WITHCROP)
                                {
                                    //this is for creating the main rows. 
                                    if ((Math.Truncate(QTDCROP / 2)*2) < QTDCROP)
                                        multipolyCropColl.Add(arrCleanCoords);
                                    // Example: QTDCROP 3 with SPCCROP 1 puts rows at dDist - 1,
                                    // dDist and dDist + 1; QTDCROP 4 puts them at dDist ± 0.5 and
                                    // dDist ± 1.5. d restarts at zero for each side.
                                    for (int k = 0; k < 2; k++) //even numbers, generate two first after the cros and then generate them in the oposite site.
                                                                //for odds, jump a full cycle. 

                                    {
                                        double d = 0; //distancia que vai afastar o polygon. comeca zero.
                                        for (int m = 0; m < Math.Truncate(QTDCROP / 2); m++)
                                        {
                                            arrOCoords = new();
                                            if (shift && m == 0) d = SPCCROP / 2;
                                            else d += SPCCROP;
                                            // The offset is dDist plus d on the first side and
                                            // dDist minus d on the second, computed by the same
                                            // BufferOp as the pass.
                                            Geometry opResultCrop = op.GetResultGeometry(((dDist * dGrow) + (d*dirCrop)));
                                            // The crop offset can merge or split the parts of the
                                            // pass, so each of its parts goes with the first part
                                            // of the pass that it meets.
                                            for (int j2 = 0; j2 < opResultCrop.NumGeometries; j2++)
                                            {
                                                Geometry partCrop = opResultCrop.GetGeometryN(j2);
                                                // A crop part that meets none of the pass's parts is
                                                // dropped, and one meeting several is kept only
                                                // under the first of them.
                                                if (!opResult.GetGeometryN(j).Intersects(partCrop) || Enumerable.Range(0, j).Any(j3 => opResult.GetGeometryN(j3).Intersects(partCrop))) continue;
                                                arrOCoords = new();
                                                for (int j1 = 0; j1 < partCrop.Coordinates.Count(); j1++)
                                                {
                                                    arrOCoords.Add(partCrop.Coordinates[j1]);
                                                }
                                                arrOCoords.Add(partCrop.Coordinates[0]);
                                                arrCleanCoords = new();
                                                for (int k1 = 0; k1 < arrOCoords.Count(); k1++)
                                                {
                                                    if (!bnd.Contains(arrOCoords[k1]))
                                                    {
                                                        arrCleanCoords.Add(arrOCoords[k1]);
                                                    }
                                                }
                                                multipolyCropColl.Add(arrCleanCoords);
                                            }
                                        }
                                        // Switches to the other side of the pass for the second
                                        // round.
                                        dirCrop *=-1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return (multipolyAreaColl, multipolyCropColl, multipolyPFAColl, multipolyPFACropColl);
        }         
    }
}
