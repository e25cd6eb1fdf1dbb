/*
 * Static helpers for the AGENGINE engine. They run NetTopologySuite geometry over coordinate
 * lists: containment in the allowed limits, bounding boxes, cutting a polygon into square cells,
 * sampling points per cell, touch tests and an inner label point. The code also checks the UTM
 * zone against a coordinate-system list, shows modal input and splash forms, and saves options and
 * coordinates to fixed paths. AGE_READ_CLASSIFICATION loads the shared in-memory set _CLA_DATA,
 * the add and remove methods edit it, and AGE_WRITE_CLASSIFICATION saves it, so a load should come
 * first. Most geometry helpers swallow exceptions and return an empty list or a default value
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using System.Linq;
using Tecgraf.FieldData;
using Newtonsoft.Json;
using NetTopologySuite.IO;
using AGK_Translation_Loader;
using System.IO.Compression;
using System.Threading.Tasks;
using Point = NetTopologySuite.Geometries.Point;

namespace AGE 
{
   public partial class AGENGINE 
   {
      #region variaveis
         /// <summary>
         /// Static result holders, one per operation result type, shared by every part of the
         /// partial AGENGINE class; this code only declares them.
         /// </summary>
         public static Exception _exception;
         public static SURFACE_RET _surfaceRet;
         public static SMOOTHING_RET _smoothingRet;
         public static ROADS_RET _roadsRet;
         public static SPACING_RET _spacingRet;
         public static FURROWS_RET _furrowsRet;
         public static CROP_RET _cropRet;
         public static HEADLANDS_RET _headlandsRet;
         public static CONNECT_RET _connectRet;
         public static COORDINATES_RET _coordinatesRet;
         public static STATISTICS_RET _statisticsRet;
         public static CLASSIFICATION_RET _classificationRet;
         public static LEGENDA_RET _legendaRet;
         public static PUBLISH_RET _publishRet;
         public static BREAK_RET _breakRet;
         public static NUMBERING_RET _numberingRet;
         public static TURNS_RET _turnsRet;
         public static TRAMPLING_RET _tramplingRet;
         public static OPTIMIZATION_RET _optimizationRet;
         public static TRIM_RET _trimRet;
         public static ADHERE_RET _adhereRet;
         public static GRID_RET _gridRet;
         public static MIDLINES_RET _midlinesRet;
         public static SOBREP_RET _sobrepRet;
         public static MAPGRID_RET _mapgridRet;
         public static AEC_RET _aecRet;
         public static VERTICES_RET _verticesRet;
         public static BUFFER_RET _bufferRet;
         public static TEMACONT_RET _temacontRet;
         public static PIVOT_RET _pivotRet;
         public static OBSTACLES_RET _obstaclesRet;
         public static REFUEL_RET _refuelRet;
         public static PARALLELISM_RET _parallelismRet;
         public static BREAXTEND_RET _breaxtendRet;
         public static MANAGER_RET _managerRet;
         public static BRUSHES_RET _brushesRet;
         public static ANIMATION_RET _animationRet;
         public static TOOCLOSE_RET _toocloseRet;
         public static CVG2PTS_RET _cvg2ptsRet;
         public static IMAGEORREF_RET _imageorrefRet;
         public static ARC2SEG_RET _arc2segRet;
         public static PIVOTLINES_RET _pivotlinesRet;
         public static FIXLINES_RET _fixlinesRet;
         public static OVERLAP_RET _overlapRet;
         public static SPLIT_RET _splitRet;
         public static BEZIER_RET _bezierRet;
         public static DTM_RET _dtmRet;
         public static SIMPLIFY_RET _simplifyRet;
         public static LOGISTICS_RET _logisticsRet;
         public static MEMORIAL_RET _memorialRet;
       #endregion
         #region funcoes publicas
         public static string AGE_PROMPT(string TIPO, string TITULO, string MENSAGEM, int DECIMAIS, double MIN, double MAX, double VAL, bool CLICAR)
         {
            // VAL is clamped into [MIN, MAX] before the form sees it; with MIN greater than MAX
            // the second test wins and VAL ends as MIN.
            if (VAL>MAX) { VAL = MAX; }
            if (VAL<MIN) { VAL = MIN; }
            // ENTRADA receives its inputs through static fields, not the instance, so they must
            // all be set before ShowDialog; its answer comes back in the static RETORNO field as a
            // string.
            AGENGINE_DISTRIBUTION.ENTRADA FORM = new AGENGINE_DISTRIBUTION.ENTRADA();
            AGENGINE_DISTRIBUTION.ENTRADA.TITULO = TITULO;
            AGENGINE_DISTRIBUTION.ENTRADA.TIPO = TIPO;
            AGENGINE_DISTRIBUTION.ENTRADA.MENSAGEM = MENSAGEM;
            AGENGINE_DISTRIBUTION.ENTRADA.DECIMAIS = DECIMAIS;
            AGENGINE_DISTRIBUTION.ENTRADA.MIN = MIN;
            AGENGINE_DISTRIBUTION.ENTRADA.MAX = MAX;
            AGENGINE_DISTRIBUTION.ENTRADA.VAL = VAL;
            AGENGINE_DISTRIBUTION.ENTRADA.CLICAR    = CLICAR;
            FORM.ShowDialog();
            return AGENGINE_DISTRIBUTION.ENTRADA.RETORNO;
         }
         public static Color AGE_STR2COLOR(string COR)
         {
            // Expects "R,G,B" in decimal, e.g. "255,128,0" gives red 255, green 128, blue 0 with
            // full opacity. Fewer than three parts, or a value outside 0–255, throws to the
            // caller.
            string[] rgb = COR.Split(',');
            byte red = Convert.ToByte(rgb[0]);
            byte green = Convert.ToByte(rgb[1]);
            byte blue = Convert.ToByte(rgb[2]);
            return Color.FromArgb(red, green, blue);
         }
         /// <summary>
         /// Returns every allowed limit whose interior holds (X, Y), each as a closed coordinate
         /// list; nested or overlapping limits can give several results, and none gives an empty
         /// list.
         /// </summary>
         public static List<List<Coordinate>> AGE_GET_FIELD(double X, double Y)
         {
            Point PT = new Point(X,Y);
            List<List<Coordinate>> RES = new List<List<Coordinate>>();
            foreach(List<Tecgraf.FieldData.Point> ll in AGE_ALLOWED_LIMITS)
            {
               // Two points or fewer cannot form a ring, so such limits are skipped.
               if(ll.Count>2)
               {
                  List<Coordinate> l = new List<Coordinate>();
                  for(int i=0; i<ll.Count; i++)
                  {
                     l.Add(new Coordinate(ll[i].X,ll[i].Y));
                  }
                  // The stored limits are open, so the first point is repeated to close the ring
                  // that LinearRing needs.
                  l.Add(l[0]);
                  Polygon SHP = new Polygon(new LinearRing(l.ToArray<Coordinate>()));
                  // Contains is false for a point lying exactly on the boundary, so such a click
                  // matches no field.
                  if(SHP.Contains(PT))
                  {
                     RES.Add(l);
                  }
               }
            }
            return RES;
         }
         /// <summary>
         /// For a proper polygon the result is the five closed corners of its axis-aligned
         /// envelope; any failure building the polygon, such as an unclosed list, gives an empty
         /// list.
         /// </summary>
         public static List<Coordinate> AGE_GET_BBOX(List<Coordinate> LPOL)
         {
            List<Coordinate> RES = new List<Coordinate>();
            try
            {
               Polygon CP = new Polygon(new LinearRing(LPOL.ToArray<Coordinate>()));
               RES = CP.Envelope.GetGeometryN(0).Coordinates.ToList<Coordinate>();
            } catch { }
            return RES;
         }
         /// <summary>
         /// Cuts the polygon LPOL into SIZE-by-SIZE square cells laid from the lower-left corner of
         /// its envelope and returns the polygonal parts of each cell clipped to LPOL. Results run
         /// column by column, bottom to top. Errors give whatever was collected so far, usually an
         /// empty list.
         /// </summary>
         public static List<List<Coordinate>> AGE_POLYGON_GRID(List<Coordinate> LPOL, double SIZE)
         {
            List<List<Coordinate>> RES = new List<List<Coordinate>>();
            try
            {
               Polygon CPOL = new Polygon(new LinearRing(LPOL.ToArray<Coordinate>()));
               List<Coordinate> BB = CPOL.Envelope.GetGeometryN(0).Coordinates.ToList<Coordinate>();
               double x1 = Double.MaxValue;
               double y1 = Double.MaxValue;
               double x2 = Double.MinValue; 
               double y2 = Double.MinValue;
               // The envelope corners are scanned for the min and max X and Y, giving the box (x1,
               // y1)–(x2, y2).
               foreach(Coordinate ci in BB)
               {
                  if(ci.X>x2) { x2 = ci.X; }
                  if(ci.X<x1) { x1 = ci.X; }
                  if(ci.Y>y2) { y2 = ci.Y; }
                  if(ci.Y<y1) { y1 = ci.Y; }
               }
               double dx = Math.Abs(x2-x1);
               double dy = Math.Abs(y2-y1);
               // One more cell than fits is laid so the box is fully covered: width 25 and SIZE 10
               // give trunc(2.5)+1 = 3 columns, and height 10 gives trunc(1)+1 = 2 rows. The extra
               // row then only touches the top edge.
               int qx = Convert.ToInt32(Math.Truncate(dx/SIZE))+1;
               int qy = Convert.ToInt32(Math.Truncate(dy/SIZE))+1;
               List<Polygon> PGS = new List<Polygon>();
               double a;
               for(int m=0; m<qx; m++)
               {
                  // Each column restarts at the bottom y1, while x1 itself is advanced after every
                  // column, so x1 no longer holds the box minimum after this loop.
                  a = y1;
                  for(int n=0; n<qy; n++)
                  {
                     List<Coordinate> lp = new List<Coordinate>() 
                        { new Coordinate(x1,a),new Coordinate(x1+SIZE,a),new Coordinate(x1+SIZE,a+SIZE), new Coordinate(x1,a+SIZE), new Coordinate(x1,a) };
                      PGS.Add(new Polygon(new LinearRing(lp.ToArray())));
                      a = a + SIZE;
                  }
                  x1 = x1 + SIZE;
               }
               foreach(Polygon p in PGS)
               {
                  if(p.Intersects(CPOL))
                  {
                     Geometry POL = p.Intersection(CPOL);
                     if(POL != null)
                     {
                        // A cell cut by a concave edge can yield several parts, and each becomes
                        // its own coordinate list. A cell that only touches the polygon gives lines
                        // or points, which are not cells and are left out.
                        for(int w=0; w<POL.NumGeometries; w++)
                        {
                           Geometry GP = POL.GetGeometryN(w);
                           if(GP is Polygon)
                           {
                              RES.Add(GP.Coordinates.ToList<Coordinate>());
                           }
                        }
                     }
                  }
               }
            } catch {}
            return RES;
         }

         /// <summary>
         /// Picks at most one sample point per SIZE grid cell over the envelope of LPOL. LPOL only
         /// sets the grid extent, so points outside the polygon but inside its envelope are still
         /// sampled.
         /// </summary>
         public static List<CoordinateZ> AGE_SAMPLES_BYGRID(List<Coordinate> LPOL, List<CoordinateZ> PTLST, double SIZE)
         {
            GeometryFactory gf = new GeometryFactory();
            WKTReader reader = new WKTReader(gf);
            Point[] m_Points = new Point[PTLST.Count];
            for (int i = 0; i < PTLST.Count; i++)
            {
               m_Points[i] = new Point(PTLST[i].X, PTLST[i].Y, PTLST[i].Z);
            } 
            MultiPoint PTS = gf.CreateMultiPoint(m_Points);
            // Normalize puts the points of the multipoint into a canonical order before any cell
            // is intersected with them.
            PTS.Normalize();
            List<CoordinateZ> RES = new List<CoordinateZ>();
            try
            {
               Polygon CPOL = new Polygon(new LinearRing(LPOL.ToArray<Coordinate>()));
               List<Coordinate> BB = CPOL.Envelope.GetGeometryN(0).Coordinates.ToList<Coordinate>();
               double x1 = Double.MaxValue;
               double y1 = Double.MaxValue;
               double x2 = Double.MinValue; 
               double y2 = Double.MinValue;
               foreach(Coordinate ci in BB)
               {
                  if(ci.X>x2) { x2 = ci.X; }
                  if(ci.X<x1) { x1 = ci.X; }
                  if(ci.Y>y2) { y2 = ci.Y; }
                  if(ci.Y<y1) { y1 = ci.Y; }
               }
               double dx = Math.Abs(x2-x1);
               double dy = Math.Abs(y2-y1);
               // Same cell count as AGE_POLYGON_GRID: one column and one row beyond what fits the
               // envelope.
               int qx = Convert.ToInt32(Math.Truncate(dx/SIZE))+1;
               int qy = Convert.ToInt32(Math.Truncate(dy/SIZE))+1;
               List<Polygon> PGS = new List<Polygon>();
               double a;
               for(int m=0; m<qx; m++)
               {
                  a = y1;
                  for(int n=0; n<qy; n++)
                  {
                     List<Coordinate> lp = new List<Coordinate>() 
                        { new Coordinate(x1,a),new Coordinate(x1+SIZE,a),new Coordinate(x1+SIZE,a+SIZE), new Coordinate(x1,a+SIZE), new Coordinate(x1,a) };
                      PGS.Add(new Polygon(new LinearRing(lp.ToArray())));
                      a = a + SIZE;
                  }
                  x1 = x1 + SIZE;
               }
               foreach(Polygon p in PGS)
               {
                  // Intersects counts the boundary too, so a point lying on a shared cell edge can
                  // be picked by two neighbouring cells.
                  if(p.Intersects(PTS))
                  {
                     Geometry POL = p.Intersection(PTS);
                     if(POL != null)
                     {
                        // The point at index NumGeometries/2 of the cell's intersection is kept: 5
                        // points give index 2, 4 points give index 2, and a single point gives
                        // index 0, the point itself.
                        Geometry GP = POL.GetGeometryN(POL.NumGeometries/2);
                        if(GP != null)
                        {
                           RES.Add(new CoordinateZ(GP.Coordinate.X,GP.Coordinate.Y,GP.Coordinate.Z));
                        }
                     }
                  }
               }
            } catch {}
            return RES;
         }

         /// <summary>
         /// With TIPO "CURVA", the whole LCRV is tested as a line against the polygon; any other
         /// TIPO tests only its first coordinate as a point. The result is true if any of the three
         /// predicates holds, and false on any exception, such as an unclosed LPOL or an empty
         /// LCRV.
         /// </summary>
         public static bool AGE_TOUCHES(List<Coordinate> LPOL, List<Coordinate> LCRV, string TIPO)
         {
            bool RES = false;
            try
            {
               Polygon ppol = new Polygon(new LinearRing(LPOL.ToArray<Coordinate>()));
               if(TIPO=="CURVA")
               {
                  LineString lstr = new LineString(LCRV.ToArray<Coordinate>());
                  RES = ppol.Intersects(lstr) || ppol.Touches(lstr) || ppol.Contains(lstr);
               } else {
                  Point pstr = new Point(LCRV[0]);
                  RES = ppol.Intersects(pstr) || ppol.Touches(pstr) || ppol.Contains(pstr);
               }
            }
            catch {}
            return RES;
         }

         /// <summary>
         /// Compares the UTM zone found for (LAT, LONG) with the last word of the current EPSG
         /// description. Returns (true, 1) when they already match or the user accepts the switch,
         /// and (true, 0) when the user declines. Cancel gives (false, -1), and an unlisted zone
         /// gives (false, 0), both after a warning. CSSYS_UPDATE is true only after an accepted
         /// switch.
         /// </summary>
         public static (bool, int) AGE_CSYS_AUTO(double LAT, double LONG)
         {
            CSSYS_UPDATE = false;
            int RESULTADO = 0;
            bool OK = false;
            Tecgraf.FieldData.CoordinateSystemConversion.FindUTMZone(LONG, LAT, out int zone, out string h);
            // The zone key is the last space-separated word of the description in upper case, so
            // it must look like the zone number followed by the h string, e.g. "23" and "S" give
            // "23S".
            string COORDG = COORDINATES.AE_EPSG_DESCRIPTION.Split(' ').Last().Trim().ToUpper();
            List<List<string>> LLCS = new List<List<string>>();
            string pth = "c:\\tecgraf\\agengine\\config\\coordinate_systems.txt";
            if (File.Exists(pth))
            {
               // Each line is split on ';' and only entries whose second field starts with "WGS"
               // are kept, stored as [zone key, full description, first field as code].
               string[] lines = File.ReadLines(pth).ToArray();
               foreach (string line in lines)
               {
                  string[] tokens = line.Split(';');
                  if (tokens != null)
                  {
                     if (tokens.Length > 1)
                     {
                        if (tokens[1].Substring(0, 3).ToUpper() == "WGS")
                        {
                           LLCS.Add(new List<string>() { tokens[1].Split(' ').Last().Trim().ToUpper(), tokens[1].Trim(), tokens[0].Trim() });
                        }
                     }
                  }
               }
            }
            // The zone is formatted without decimals and joined to h so it compares with the keys
            // built above; the first matching entry wins.
            if (COORDG != zone.ToString("0") + h)
            {
               bool found = false;
               string descr = "";
               string csys = "";
               foreach (List<string> ls in LLCS)
               {
                  if (zone.ToString("0") + h == ls[0])
                  {
                     found = true;
                     descr = ls[1];
                     csys = ls[2];
                     break;
                  }
               }
               if (found)
               {
                  // Closing the box with its close button also counts as Cancel for a YesNoCancel
                  // box.
                  switch (MessageBox.Show(I18n.TXT("@AGENGINE_001") + descr, I18n.TXT("@AGENGINE_002"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                  {
                     case DialogResult.Yes:
                        COORDINATES.AE_EPSG_DESCRIPTION = descr;
                        COORDINATES.AE_EPSG_CODE = csys;
                        // On Yes the new code and description are saved as settings through
                        // AGE_SETKEY, after updating COORDINATES, so both stay in step.
                        AGE_SETKEY("COO_01", COORDINATES.AE_EPSG_CODE);
                        AGE_SETKEY("COO_02", COORDINATES.AE_EPSG_DESCRIPTION);
                        RESULTADO = 1;
                        OK = true;
                        CSSYS_UPDATE = true;
                        break;
                     case DialogResult.No:
                        RESULTADO = 0;
                        OK = true;
                        break;
                     case DialogResult.Cancel:
                        MessageBox.Show(I18n.TXT("@AGENGINE_003") + zone.ToString("0") + h + I18n.TXT("@AGENGINE_004"), I18n.TXT("@AGENGINE_005"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        RESULTADO = -1;
                        break;
                  }
               } else {
                  MessageBox.Show(I18n.TXT("@AGENGINE_003") + zone.ToString("0") + h + I18n.TXT("@AGENGINE_004"), I18n.TXT("@AGENGINE_005"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                  OK = false;
               }
            }
            else
            {
               RESULTADO = 1;
               OK = true;
            }
            return (OK, RESULTADO);
         }

         /// <summary>
         /// Being async void, this returns to the caller at the await, leaving the splash on
         /// screen; it closes on its own about three seconds later, and the caller cannot wait for
         /// it.
         /// </summary>
         public static async void AGE_SPLASH()
         {
            AGENGINE_DISTRIBUTION.SPLASH TELA = new AGENGINE_DISTRIBUTION.SPLASH();
            TELA.Show();
            TELA.Refresh();
            await Task.Delay(TimeSpan.FromSeconds(3));            
            TELA.Close();
         }

         public static void AGE_READ_CLASSIFICATION()
         {
            // A missing file starts an empty set; an existing one replaces the whole in-memory
            // set. It is read in the ANSI code page that AGE_WRITE_CLASSIFICATION writes.
            if (File.Exists(AGE_CLA_FILENAME))
            {
               _CLA_DATA = JsonConvert.DeserializeObject<CLASSIFICATION_DATA>(File.ReadAllText(AGE_CLA_FILENAME, System.Text.Encoding.Default));
            }
            else
            {
               _CLA_DATA = new CLASSIFICATION_DATA();
            }
         }

         /// <summary>
         /// Each candidate is checked against the allowed limits in order, and the first one
         /// AGE_CHECK accepts is added to the selected list. That allowed limit, not the candidate,
         /// is what gets stored. Candidates no limit accepts go to the rejected list. Returns true
         /// if any candidate was rejected. All three output lists are reset on every call.
         /// </summary>
         public static bool AGE_FILTER_CANDIDATES(List<List<Tecgraf.FieldData.Point>> LLCANDIDATES, double TOLERANCE, double ACCEPTFACTOR, bool ASBND, bool FLEXIBLE)
         {
            AGE_ALLOWED_LIMITS_SELECTED = new List<List<Tecgraf.FieldData.Point>>();
            AGE_ALLOWED_LIMITS_REJECTED = new List<List<Tecgraf.FieldData.Point>>();
            AGE_ALLOWED_DESCRIPTIONS_SELECTED = new List<string>();
            bool REJECTED = false;
            foreach (List<Tecgraf.FieldData.Point> lxp in LLCANDIDATES)
            {
               int index = 0;
               bool selected = false;
               foreach (List<Tecgraf.FieldData.Point> lyp in AGE_ALLOWED_LIMITS)
               {
                  selected = AGE_CHECK(lyp.ToCoordinateList_NTS(), lxp.ToCoordinateList_NTS(), TOLERANCE, ACCEPTFACTOR, ASBND, FLEXIBLE);
                  if (selected)
                  {
                     AGE_ALLOWED_LIMITS_SELECTED.Add(lyp);
                     break;
                  }
                  index++;
               }
               if (!selected)
               {
                  AGE_ALLOWED_LIMITS_REJECTED.Add(lxp);
                  REJECTED = true;
               }
            }
            return REJECTED;
         }

         /// <summary>
         /// Finds a label point inside the polygon. A line is built through the centroid with
         /// PolarPoint at distances 10000 and -10000, and the point returned is the middle of the
         /// first piece where that line crosses the polygon. This keeps the point inside even when
         /// a concave shape puts the centroid outside. Any failure gives (0, 0).
         /// </summary>
         public static Coordinate AGE_CENTROID(List<Coordinate> LCOORDS)
         {
            Coordinate RES = new Coordinate(0,0);
            try
            {
               // An open list is closed by appending its first point, which changes the caller's
               // list too.
               if(LCOORDS.Last().Distance(LCOORDS[0])>0) { LCOORDS.Add(LCOORDS[0]); }
               Polygon LPOL = new Polygon(new LinearRing(LCOORDS.ToArray<Coordinate>()));
               Point Pol = LPOL.Centroid;
               LineString LST = new LineString(new List<Coordinate>(){ PolarPoint(Pol.Coordinate, 0, 10000), PolarPoint(Pol.Coordinate, 0, -10000) }.ToArray<Coordinate>());
               if(LPOL.Intersects(LST))
               {
                  Geometry G = LPOL.Intersection(LST);
                  if(G != null)
                  {
                     // Only the first two coordinates of the first intersection part are used, so
                     // with several crossings the result lies in whichever piece comes first.
                     Coordinate C1 = G.GetGeometryN(0).Coordinates[0];
                     Coordinate C2 = G.GetGeometryN(0).Coordinates[1];
                     double x = (C1.X+C2.X)/2;
                     double y = (C1.Y+C2.Y)/2;
                     RES = new Coordinate(x,y);
                  }
               }
            } catch { }
            return RES;
         }
         
         public static void AGE_WRITE_CLASSIFICATION()
         {
            // Writes the whole in-memory set, replacing the file, in the same ANSI code page
            // AGE_READ_CLASSIFICATION reads.
            string json = JsonConvert.SerializeObject(_CLA_DATA);
            File.WriteAllText(AGE_CLA_FILENAME, json, System.Text.Encoding.Default);
         }

         public static void AGE_WRITE_COORDS(List<Tecgraf.FieldData.Point> COORDS)
         {
            // Loops between objects are skipped instead of raising, and the fixed output file is
            // overwritten on each call.
            string json = JsonConvert.SerializeObject(COORDS,new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
            File.WriteAllText("c:\\tecgraf\\agrocad\\data\\thumb.js", json, System.Text.Encoding.Default);
         }

         /// <summary>
         /// Objects are matched by Code, ignoring case. A new object is added with only the parts
         /// whose flags are set; unset parts are cleared, or for Type replaced by AUTOTIPO. An
         /// existing object gets only the flagged parts copied onto it.
         /// </summary>
         public static void AGE_ADD_CLASSIFICATION(APObject ObjectData, bool updCFT, bool updType, bool updGroup, string AUTOTIPO)
         {
            APObject ApOb = _CLA_DATA.APObjects.Find(x => x.Code.Equals(ObjectData.Code, StringComparison.InvariantCultureIgnoreCase));
            if (ApOb == null)
            {
               if (!updCFT)
               {
                  ObjectData.Client = "";
                  ObjectData.Farm = "";
                  ObjectData.Field = "";
               }
               if (!updType)
               {
                  ObjectData.Type = AUTOTIPO;
               }
               if (!updGroup)
               {
                  ObjectData.Group = "";
               }
               _CLA_DATA.APObjects.Add(ObjectData);
            }
            else
            {
               int IDX = _CLA_DATA.APObjects.IndexOf(ApOb);
               if (updCFT)
               {
                  // With updCFT, some AUTOTIPO codes also reset the group to a translated name;
                  // codes not listed leave the group as it was.
                  switch (AUTOTIPO)
                  {
                     case "BEX":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@BOUNDARIES");
                        break;
                     case "BIN":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@OBSTACLES");
                        break;
                     case "BIP":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@OBSTACLES");
                        break;
                     case "HBE":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@EXTHEADLANDS");
                        break;
                     case "HBI":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@INTHEADLANDS");
                        break;
                     case "ADA":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@ADAPTIVES");
                        break;
                     case "FLG":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@FLAGS");
                        break;
                     case "LAB":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@ABLINES");
                        break;
                     case "CAB":
                        _CLA_DATA.APObjects[IDX].Group = I18n.TXT("@ABCURVES");
                        break;
                  }
                  _CLA_DATA.APObjects[IDX].Client = ObjectData.Client;
                  _CLA_DATA.APObjects[IDX].Farm = ObjectData.Farm;
                  _CLA_DATA.APObjects[IDX].Field = ObjectData.Field;
               }
               if (updType)
               {
                  _CLA_DATA.APObjects[IDX].Type = ObjectData.Type;
               }
               // This runs after the switch above, so when both updCFT and updGroup are set, the
               // incoming Group overrides the automatic one.
               if (updGroup)
               {
                  _CLA_DATA.APObjects[IDX].Group = ObjectData.Group;
               }
            }
         }

         public static void AGE_REMOVE_CLASSIFICATION(string CODE)
         {
            // Matching ignores case, and only the first match is removed; an unknown code changes
            // nothing.
            APObject ApOb = _CLA_DATA.APObjects.Find(x => x.Code.Equals(CODE, StringComparison.InvariantCultureIgnoreCase));
            if (ApOb != null)
            {
               int IDX = _CLA_DATA.APObjects.IndexOf(ApOb);
               _CLA_DATA.APObjects.RemoveAt(IDX);
            }
         }

         public static void AGE_SAVE_OPTIONS (AGENGINE.AGE_OPTIONSCFG options)
         {
            // The options are written as XML to the fixed DEFAULT.CFG path; File.Create replaces
            // any existing file.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(AGENGINE.AGE_OPTIONSCFG));
            var stream = File.Create("c:\\tecgraf\\agengine\\config\\CFG\\DEFAULT.CFG" );
            serializer.Serialize(stream, options);
            stream.Close();
         }
      #endregion
   }//AGENGINE
}//AGE
