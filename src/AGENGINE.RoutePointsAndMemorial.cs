/*
 * Geometry helpers for planar routes built on NetTopologySuite coordinates, plus a Word report.
 * They sample circles, find a point at a given distance along a polyline or the distance at a
 * point, and place refuel points along a chain of polylines. AGE_REFUELPTS uses AGE_DISTATPOINT to
 * measure where each polyline crosses boundary lines, and AGE_POINTATDIST to turn its chosen
 * distances back into points. Other members close a boundary loop and pick its shorter side
 * between two lines, and fill a Word template with perimeter and area figures. All members are
 * static and share no state, though several modify the lists passed to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WinApp = System.Windows.Forms;
using NetTopologySuite.Noding.Snapround;
using Newtonsoft.Json;
using NetTopologySuite.Geometries;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Samples a circle around C with chords of about E, for example R=10 and E=2 gives
        /// a=0.1993, n=15, a recomputed to π/15, 30 points plus the closing copy of the first.
        /// </summary>
        public static List<Coordinate> AGE_CIRCLE(Coordinate C, double R, double E)
            {
                List<Coordinate> CIRCLE = new List<Coordinate>();
                    double a = 2 * Math.Atan(E / 2 / R); // calculo do ângulo de cada segmento
                    double n = Math.Truncate(Math.PI / a); // calcula o número de segmentos possível em meia volta
               // Rounding n down and recomputing a makes 2n equal steps end exactly at 2π, so
               // chords come out no longer than E and the ring has no gap.
               a = Math.PI / n;
               double ang =0;
               // The angle is increased before plotting, so the first point is at angle a and the
               // last at 2π (the same direction as angle 0).
               for (int k = 0; k < n*2; k++) // plota ponto a ponto
               {
                       ang += a; // registra o ângulo atual
                       CIRCLE.Add(PolarPoints(C, ang,  R));
               }
               CIRCLE.Add(CIRCLE.First());
            return CIRCLE;
               
            }
        /// <summary>
        /// Walks the segments adding their lengths until the one holding DIST is found. For
        /// example, with (0,0),(10,0),(10,10) and DIST 15, the first segment ends at 10, so the
        /// point is 5 along the second segment, at (10,5).
        /// </summary>
        public static Coordinate AGE_POINTATDIST(List<Coordinate> COORDS, double DIST)
        {
            // (0,0) is the not-found result. It is returned for fewer than two points and for DIST
            // beyond the path length. Callers check X != 0.
            Coordinate PC= new Coordinate(0, 0);
            if(COORDS.Count>1 && new LineString(COORDS.ToArray()).Length>= DIST )
            {
                double dis = 0;
                for (int i = 1; i < COORDS.Count; i++)
                {
                    double newdis = COORDS[i-1].Distance(COORDS[i]);
                    // Strict comparison: a distance landing on a vertex is measured from that
                    // vertex along the next segment. The last segment holds the path's end.
                    if (dis + newdis > DIST || i == COORDS.Count - 1)
                    {
                        double ang = angpts(COORDS[i - 1], COORDS[i]);
                        // The remaining DIST - dis is stepped from the segment start in the
                        // direction angpts gives for that segment.
                        PC = PolarPoint(COORDS[i - 1], ang, DIST - dis);
                        break;
                    }
                    dis += newdis;
                }                
            }
            return PC;
        }
        /// <summary>
        /// Returns the path distance from the first vertex to PT, summing whole segments until PT
        /// is found on one.
        /// </summary>
        public static double AGE_DISTATPOINT(List<Coordinate> COORDS, Coordinate PT)
        {
            double dis = 0;
            if(COORDS.Count>1)
            {
                for(int i=1;i<COORDS.Count;i++)
                {
                    double newdis = COORDS[i - 1].Distance(COORDS[i]);
                    double ang = angpts(COORDS[i - 1], COORDS[i]);
                    Coordinate PNRT = PolarPoint(PT, ang+Math.PI/2,0.05);
                    Coordinate PNLT = PolarPoint(PT, ang - Math.PI / 2, 0.05);
                    var (flag, PT_ATT) = AGE_LINES_INTERSECTION(COORDS[i - 1], COORDS[i], PNRT, PNLT);
                    if (flag == true)
                    {
                        // The straight distance from the segment start to PT is used, not PT's
                        // projection onto the segment.
                        newdis = COORDS[i - 1].Distance(PT);
                        dis += newdis;
                        break;
                    }
                    dis += newdis;
                }                
            }            
            // If PT is on no segment, this is the full path length. It is 0 for fewer than two
            // points.
            return dis;
        }
        /// <summary>
        /// Places refuel points about every DIS along the polylines in SEQCOORDS, taken in order as
        /// one route. A point due at distance x is moved back to a boundary crossing if one lies
        /// between x·PCTMIN/100 and x, so stops fall on LIMITES lines when possible.
        /// </summary>
        public static List<Coordinate> AGE_REFUELPTS(List<List<Coordinate>> SEQCOORDS, List<List<Coordinate>> LIMITES, double DIS, double PCTMIN)
        {
            List<Coordinate> AGE_REFUELPTS = new List<Coordinate>();
            double TOTDIST = 0;
            List<List<REFUEL_CAND>> LREFUELS = new List<List<REFUEL_CAND>>();
            for (int j = 0; j < SEQCOORDS.Count; j++)
            {
                LineString LSJ = new LineString(SEQCOORDS[j].ToArray());
                List<REFUEL_CAND> LREFUEL = new List<REFUEL_CAND>();
                foreach (List<Coordinate> LIJ in LIMITES)
                {
                    LineString LSJ2 = new LineString(LIJ.ToArray());
                    Geometry INTERSEC = LSJ.Intersection(LSJ2);
                    if (INTERSEC != null)
                    { 
                        for (int kgeom = 0; kgeom < INTERSEC.NumGeometries; kgeom++)
                        {
                            // Each component of the intersection gives one candidate at its first
                            // coordinate. Components without a coordinate are skipped.
                            Coordinate PI = INTERSEC.GetGeometryN(kgeom).Coordinate;
                            if (PI != null)
                            {
                                double dist = AGE_DISTATPOINT(SEQCOORDS[j], PI);
                                REFUEL_CAND REFL = new REFUEL_CAND();
                                // Candidate distances are absolute along the whole route, offset
                                // by the lengths of the earlier polylines.
                                REFL.POINT = PI; REFL.DIST = TOTDIST + dist;
                                LREFUEL.Add(REFL);
                            }
                        }
                    }
                }
                TOTDIST += LSJ.Length;
                LREFUEL = LREFUEL.OrderBy(x => x.DIST).ToList();
                LREFUELS.Add(LREFUEL);
            }
            // C is the local distance into the current polyline where the next stop is due, and
            // LASTDIST is the summed, rounded length of the earlier polylines.
            double C = 0;
            double D = 0;
            int K = 0;
            double LASTDIST = 0;
            for (; K < SEQCOORDS.Count; K++)
            {
                D = Math.Round(new LineString(SEQCOORDS[K].ToArray()).Length, 3); //comprimento da linha atual 
                double DD = D;
                double REFD = 0;
                if (DD >= C) // se comprimento total da linha atual é maior que C
                {
                    // então pode ser testado adicionar um posto.
                    int KLREFUEL = 0;
                    // With DD=25, DIS=10, C=0 and no candidates, stops go at 0, 10 and 20. D ends
                    // as the 5 left after the last stop.
                    for (double DC = C; DC <= DD; DC += DIS)
                    {
                        int TID = -1;
                        double DUE = DC + LASTDIST;
                        // Candidates are sorted, so the scan stops at the first one at or past
                        // DUE. The last candidate inside the window wins, and KLREFUEL keeps used
                        // candidates out of later scans.
                        for(int KHC=KLREFUEL; KHC<LREFUELS[K].Count;KHC++)
                        {
                            if (LREFUELS[K][KHC].DIST>=DUE)
                                break;
                            if(LREFUELS[K][KHC].DIST>=DUE *(PCTMIN/100.0))
                            {
                                TID = KHC;                                
                                // For example, DUE=20 with PCTMIN 80 accepts a crossing at 18
                                // (≥16). The stop moves to 18, and the next one is due at 28
                                // because the loop steps on from the changed DC.
                                DC = LREFUELS[K][KHC].DIST- LASTDIST;
                            }                            
                        }
                        if(TID>=0)
                                KLREFUEL = TID+1;
                        Coordinate PC = AGE_POINTATDIST(SEQCOORDS[K], DC);
                        if (PC.X != 0)
                            AGE_REFUELPTS.Add(PC);
                        D = DD - DC;
                        REFD = DC;
                    }
                    // After the regular stops, an unused final crossing past PCTMIN of the last
                    // stop's absolute distance also gets a stop. The leftover D is then measured
                    // from it.
                    if (LREFUELS[K].Count>KLREFUEL && LREFUELS[K].Last().DIST >= (REFD+LASTDIST) * (PCTMIN / 100.0))
                    {
                        REFD = LREFUELS[K].Last().DIST - LASTDIST;
                        Coordinate PC = AGE_POINTATDIST(SEQCOORDS[K], REFD);
                        if (PC.X != 0)
                            AGE_REFUELPTS.Add(PC);
                        D = DD - REFD;
                    }
                    // The distance already covered since the last stop is subtracted from DIS. For
                    // example, D=5 with DIS=10 makes the next stop due 5 into the next polyline.
                    C = DIS - D;
                }
                else
                {
                        // The polyline ends before the next stop is due. Its last crossing may
                        // still take a stop if it lies beyond PCTMIN of DIS plus LASTDIST.
                        REFD = 0;
                    if (LREFUELS[K].Count > 0 && LREFUELS[K].Last().DIST >= (DIS+LASTDIST) * (PCTMIN / 100.0))
                    {
                        REFD = LREFUELS[K].Last().DIST - LASTDIST;
                        Coordinate PC = AGE_POINTATDIST(SEQCOORDS[K], REFD);
                        if (PC.X != 0)
                            AGE_REFUELPTS.Add(PC);
                    }
                    // The due distance is carried on, shortened by this polyline's length.
                    C = C - DD;
                }
                LASTDIST += DD;
            }
            return AGE_REFUELPTS;
        }
        /// <summary>
        /// Asks for an output file, then writes a DOCX from a template in the configuration folder.
        /// Placeholders are replaced with the segment descriptions, the area in hectares and the
        /// perimeter.
        /// </summary>
        public static void AGE_MEMORIAL(List<List<string>> TSEGS, List<Coordinate> VERTICES, string TEMPLATE)
        {
            // set up a SaveFileDialog and show it.,
            SaveFileDialog fileDialog = new SaveFileDialog();
            // set up the file type filter
            fileDialog.Filter = "DOCX Files (*.DOCX)|*.DOCX";
            fileDialog.FilterIndex = 2;
            fileDialog.RestoreDirectory = true;
            fileDialog.InitialDirectory = @"c:\tecgraf\agrocad\data\";
            fileDialog.RestoreDirectory = true;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string MSG = "";
                List<List<string>> LRES = new List<List<string>>();
                foreach (List<string> ITSEG in TSEGS)
                {
                    // Each ITSEG[0] must contain a '-'; otherwise index 1 throws. Element 1 is the
                    // orientation and the last element the distance.
                    string ORIGIN = ITSEG[0].Split(new char[] { '-' })[0].Trim();
                    string DESTINO = ITSEG[0].Split(new char[] { '-' })[1].Trim();
                    string DISTANCE = ITSEG.Last();
                    string ORIENT = ITSEG[1];
                    // Each description ends with the @VERTICES placeholder again, so each
                    // replacement leaves room for the next segment's text.
                    MSG = DISTANCE + " e " + ORIENT + " m até o vértice " + DESTINO + "; @VERTICES";
                    LRES.Add(new List<string>() { "@VERTICES", MSG });
                }                
                // This last pair removes the placeholder left behind after the final segment.
                LRES.Add(new List<string>() { "@VERTICES", "" });
                // Closes the ring by appending the first vertex, which changes the caller's list.
                // A Polygon needs a closed LinearRing.
                if(VERTICES.First().Distance(VERTICES.Last())>0.000001)
                    VERTICES.Add(VERTICES.First());
                double AREAHA = 0;
                double PERIM =0;
                Polygon PL = new Polygon(new LinearRing(VERTICES.ToArray()));
                if(PL!=null)
                {
                    // Dividing the area by 1E4 gives hectares when coordinates are in metres. Both
                    // values are formatted with two decimals.
                    AREAHA = PL.Area / 1E4;
                    PERIM = PL.Length;
                    LRES.Add(new List<string>() { "@AREAHA", AREAHA.ToString("0.00") });
                    LRES.Add(new List<string>() { "@PERIM",PERIM.ToString("0.00") });
                }
                if (System.IO.File.Exists(@"C:\tecgraf\agrocad\config\" + TEMPLATE))
                {
                    Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                    //// Use a Word document as a template to create a new Word    
                    //// Document that copies the template content.  
                    string docguid = string.Format("{0}.docx", Guid.NewGuid());
                    // The template is copied to a temporary file with a GUID name, so the template
                    // itself is never edited or locked.
                    System.IO.File.Copy(@"C:\tecgraf\agrocad\config\" + TEMPLATE, System.IO.Path.GetTempPath() + docguid);
                    if(System.IO.File.Exists(System.IO.Path.GetTempPath() + docguid))
                    { 
                        Microsoft.Office.Interop.Word.Document vDoc = wordApp.Documents.Open(System.IO.Path.GetTempPath() + docguid);
                        try

                        {                                                                    
                            // Pairs are applied in list order, which the @VERTICES chaining
                            // depends on.
                            foreach (List<string> V in LRES)
                            {
                                AGENGINE.FindAndReplace(wordApp, V[0], V[1]);
                            }
                            vDoc.SaveAs(FileName: fileDialog.FileName);                            
                        }
                        catch
                        {

                            // On any failure Word is closed and no output file is saved. The
                            // temporary copy is still deleted below.
                            wordApp.Quit();
                            
                           
                        }
                        System.IO.File.Delete(System.IO.Path.GetTempPath() + docguid);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first list in LLCOORDS is read. It is reversed in place when its end lies
        /// nearer PINI than its start, and both returned lists hold just that segment.
        /// </summary>
        public static (List<List<Coordinate>>,List <Coordinate>) AGE_REORDER_SEGMENTS(List<List<Coordinate>> LLCOORDS, Coordinate PINI)
        {
            List<List<Coordinate>> LRESULT = new List<List<Coordinate>>();
            List<Coordinate> VERTICES = new List<Coordinate>();
            List<Coordinate> LINI= LLCOORDS.First();
            if (LINI.First().Distance(PINI) > LINI.Last().Distance(PINI))
                LINI.Reverse();
            LRESULT.Add(LINI);
            VERTICES.AddRange(LINI);
            return (LRESULT, VERTICES);
        }
/// <summary>
/// Returns the shorter stretch of the loop LHEAD from the end of LIN1 to either end of LIN2,
/// ordered to start at LIN1's end.
/// </summary>
public static List<Coordinate> AGE_GET_SHORTEST_SEGMENT(List<Coordinate> LHEAD, List<Coordinate> LIN1, List<Coordinate> LIN2)
            {
                // Closes LHEAD if needed, changing the caller's list.
                if (LHEAD.First().Distance(LHEAD.Last()) > 0.01)
                    LHEAD.Add(LHEAD.First());
                NetTopologySuite.Geometries.Point PIN1 =new NetTopologySuite.Geometries.Point(LIN1.Last().X, LIN1.Last().Y);
                NetTopologySuite.Geometries.Point PIN2F = new NetTopologySuite.Geometries.Point(LIN2.First());
                NetTopologySuite.Geometries.Point PIN2L = new NetTopologySuite.Geometries.Point(LIN2.Last());
                LineString LSLHEAD = new LineString(LHEAD.ToArray());
                // 0.05 disks around the three endpoints are cut from the loop, splitting it into
                // pieces between LIN1's end and each end of LIN2.
                Geometry BUFFIN1 = PIN1.Buffer(0.05);
                Geometry BUFFIN2F = PIN2F.Buffer(0.05);
                Geometry BUFFIN2L = PIN2L.Buffer(0.05);
                List<Coordinate> LCRESULT = new List<Coordinate>();
                List<Coordinate> LCRI = new List<Coordinate>();
                List<Coordinate> LCRF = new List<Coordinate>();
                if (BUFFIN1 != null)
                {
                    Geometry GEOMI = LSLHEAD.Difference(BUFFIN1);
                    if ( GEOMI != null)
                    {
                        double SDIST = double.MaxValue;
                        Geometry GEOMIF = GEOMI.Difference(BUFFIN2F);
                        if (GEOMIF != null)
                        {
                            List<List<Coordinate>> LPOINTS = new List<List<Coordinate>>();
                            for (int kgeom = 0; kgeom < GEOMIF.NumGeometries; kgeom++)
                            {
                                LPOINTS.Add(GEOMIF.GetGeometryN(kgeom).Coordinates.ToList());
                            }
                            // Pieces are passed through AGE_CONNECT before their lengths are
                            // compared.
                            LPOINTS = AGE_CONNECT(LPOINTS, 0.001, Math.PI / 2);
                            foreach (List<Coordinate> LC in LPOINTS)
                            {
                                LineString LS = new LineString(LC.ToArray());
                                if (LS.Length < SDIST)
                                {
                                    SDIST = LS.Length;
                                    LCRI = LC;
                                }
                            }
                        }
                        double SDIST2 = double.MaxValue;
                        Geometry GEOMIL = GEOMI.Difference(BUFFIN2L);
                        if (GEOMIL != null)
                        {
                            List<List<Coordinate>> LPOINTS = new List<List<Coordinate>>();
                            for (int kgeom = 0; kgeom < GEOMIL.NumGeometries; kgeom++)
                            {
                                LPOINTS.Add(GEOMIL.GetGeometryN(kgeom).Coordinates.ToList());
                            }
                            LPOINTS = AGE_CONNECT(LPOINTS, 0.001, Math.PI / 2);
                            foreach (List<Coordinate> LC in LPOINTS)
                            {
                                LineString LS = new LineString(LC.ToArray());
                                if (LS.Length < SDIST2)
                                {
                                    SDIST2 = LS.Length;
                                    LCRF = LC;
                                }
                            }
                        }
                        // On equal lengths the path to LIN2's last point is kept.
                        if (SDIST < SDIST2)
                            LCRESULT = LCRI;
                        else
                            LCRESULT = LCRF;
                    }
                }
                // If no piece was found, LCRESULT is empty and First() throws
                // InvalidOperationException.
                if (LCRESULT.First().Distance(LIN1.Last()) > LCRESULT.Last().Distance(LIN1.Last()))
                    LCRESULT.Reverse();
                return LCRESULT;
            }

    }

}
