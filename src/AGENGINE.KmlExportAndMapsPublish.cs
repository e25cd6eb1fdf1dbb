/*
 * Converts project geometry from a projected coordinate system into two viewable outputs: a KML
 * document for Google Earth, and an HTML page that draws the same kinds of shapes on Google Maps.
 * AE_WRITE_KMZ writes one folder per non-empty layer and hands each shape to AE_KML_POLYGON,
 * AE_KML_LINE or AE_KML_TEXT. These share one open StreamWriter, and each reprojects its own
 * vertices from EPSGPROJETO to EPSG:4326 before printing them. AE_MAPS_PUBLISH can thin vertices
 * through AGE_MINIMIZE_VERTICES, groups shapes by color and emits JavaScript literals through
 * AE_JS_IDENT and AE_JS_STRING. It then passes the temporary page to UploadS3, and opens and
 * copies the returned link. Shape lists travel with parallel lists of names or colors that are
 * read at the same index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using NetTopologySuite.Geometries;
using Tecgraf.GeoAPI;
using Tecgraf.Utils;
using AGK_Translation_Loader;

namespace AGE
{
    public partial class AGENGINE
    {
        /* Subrotinas para exportação de arquivos KML - Google Earth */

        /* Salva uma camada em KML */
        public static bool AE_WRITE_KMZ(string FILE, int EPSGPROJETO, List<List<Coordinate>> LFIELDS, List<List<Coordinate>> LTERRACES,
                           List <List<Coordinate>> LGUIDELINES, List <List<Coordinate>> LCROPLINES, List <List<Coordinate>> LOPTIMIZED,
                           List <List<object>> LTEXTS, List <List<Coordinate>> LOTHER, List <string> CFIELDS, List <string> CTERRACES,
                           List <string> CGUIDELINES, List <string> CCROPLINES, List <string> COPTIMIZED, List <string> COTHER, bool SIMPLIFICAR)
        {
            // Every exception in the block, including a short color list, a bad cast in LTEXTS, a
            // failed reprojection, the dialog and the copy, turns into a false return. The using
            // block still disposes the writer, so the file may be left partly written.
            try
            {
                // The second argument false overwrites any existing file at FILE instead of
                // appending to it. The text is plain KML written straight to disk, not zipped.
                using (StreamWriter writer = new StreamWriter(FILE, false))
                {
                    // The declaration and the default namespace on the next line make the output
                    // readable as KML 2.2; the gx and atom prefixes are declared but none of the
                    // writers below use them.
                    writer.WriteLine("<?xml version = \"1.0\" encoding = \"UTF-8\"?>");
                    writer.WriteLine("<kml xmlns:xsd =\"http://www.w3.org/2001/XMLSchema\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" " +
                                     "xmlns:atom=\"http://www.w3.org/2005/Atom\" xmlns=\"http://www.opengis.net/kml/2.2\">");
                    // One Document holds one outer folder named GEOMETRY, and each layer below
                    // gets its own nested folder inside it. The closing tags written near the end
                    // must match this nesting.
                    writer.WriteLine("<Document>");
                    writer.WriteLine("<name>PROJECT</name>");
                    writer.WriteLine("<visibility> 1 </visibility>");
                    writer.WriteLine("<Folder id =\"kml_ft_info\">");
                    writer.WriteLine("<name>GEOMETRY</name>");

                    // A layer's folder is only written when it holds at least one shape, so empty
                    // layers leave no empty folders in the tree.
                    if (LFIELDS.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>FIELDS</name>");

                        // CFIELDS is read at the same index as LFIELDS, so it needs at least as
                        // many entries. The placemark names follow the loop index, for example
                        // FIELD_0, FIELD_1 and so on.
                        for (int i = 0; i < LFIELDS.Count; i++)
                        {
                            // When SIMPLIFICAR is set, the list returned by AGE_MINIMIZE_VERTICES
                            // is drawn in place of the original vertices. The same choice repeats
                            // in every layer except the labels.
                            if (SIMPLIFICAR)
                            {
                                // Fields are the only polygons. The fill argument is the string
                                // "0", which the KML fill flag reads as no fill, so only the
                                // outline shows. The width is 3, wider than the 2 used by most
                                // line layers.
                                AE_KML_POLYGON(writer, AGE_MINIMIZE_VERTICES(LFIELDS[i]), "FIELD_" + i.ToString("0"),
                                               CFIELDS[i], "0", 3, EPSGPROJETO);
                            }
                            else
                            {
                                AE_KML_POLYGON(writer, LFIELDS[i], "FIELD_" + i.ToString("0"), CFIELDS[i], "0", 3, EPSGPROJETO);
                            }
                        }

                        writer.WriteLine("</Folder>");
                    }

                    // Terraces are drawn as open lines with width 3, matching the field outlines;
                    // guidelines, crop lines, optimized lines and generic lines below use width 2.
                    if (LTERRACES.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>TERRACES</name>");

                        for (int i = 0; i < LTERRACES.Count; i++)
                        {
                            if (SIMPLIFICAR)
                            {
                                AE_KML_LINE(writer, AGE_MINIMIZE_VERTICES(LTERRACES[i]), "TERRACE_" + i.ToString("0"), CTERRACES[i],
                                            3, EPSGPROJETO);
                            }
                            else
                            {
                                AE_KML_LINE(writer, LTERRACES[i], "TERRACE_" + i.ToString("0"), CTERRACES[i], 3, EPSGPROJETO);
                            }                            
                        }


                        writer.WriteLine("</Folder>");
                    }

                    if (LGUIDELINES.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>GUIDELINES</name>");

                        for (int i = 0; i < LGUIDELINES.Count; i++)
                        {
                            if (SIMPLIFICAR)
                            {
                                AE_KML_LINE(writer, AGE_MINIMIZE_VERTICES(LGUIDELINES[i]), "GUIDELINE_" + i.ToString("0"),
                                           CGUIDELINES[i], 2, EPSGPROJETO);
                            }
                            else
                            {
                                AE_KML_LINE(writer, LGUIDELINES[i], "GUIDELINE_" + i.ToString("0"), CGUIDELINES[i], 2, EPSGPROJETO);
                            }
                        }


                        writer.WriteLine("</Folder>");
                    }

                    if (LCROPLINES.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>CROPLINES</name>");

                        for (int i = 0; i < LCROPLINES.Count; i++)
                        {
                            if (SIMPLIFICAR)
                            {
                                AE_KML_LINE(writer, AGE_MINIMIZE_VERTICES(LCROPLINES[i]), "CROPLINE_" + i.ToString("0"), CCROPLINES[i],
                                            2, EPSGPROJETO);
                            }
                            else
                            {
                                AE_KML_LINE(writer, LCROPLINES[i], "CROPLINE_" + i.ToString("0"), CCROPLINES[i], 2, EPSGPROJETO);
                            }
                        }


                        writer.WriteLine("</Folder>");
                    }

                    if (LOPTIMIZED.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>OPTIMIZED_LINES</name>");

                        for (int i = 0; i < LOPTIMIZED.Count; i++)
                        {
                            if (SIMPLIFICAR)
                            {
                                AE_KML_LINE(writer, AGE_MINIMIZE_VERTICES(LOPTIMIZED[i]), "OPTIMIZED_" + i.ToString("0"), COPTIMIZED[i],
                                            2, EPSGPROJETO);
                            }
                            else
                            {
                                AE_KML_LINE(writer, LOPTIMIZED[i], "OPTIMIZED_" + i.ToString("0"), COPTIMIZED[i], 2, EPSGPROJETO);
                            }
                        }


                        writer.WriteLine("</Folder>");
                    }

                    // Labels are never simplified. Each entry of LTEXTS is a list of objects where
                    // index 0 must be a Coordinate and index 1 a string; any other types make the
                    // casts throw, and the method returns false.
                    if (LTEXTS.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>LABELS</name>");

                        for (int i = 0; i < LTEXTS.Count; i++)
                        {
                            // AE_KML_TEXT takes a list, so the single label position is wrapped in
                            // a one-element list. That lets it reuse the same reprojection and
                            // coordinate formatting as the line and polygon writers.
                            AE_KML_TEXT(writer, new List<Coordinate> {(Coordinate)LTEXTS[i][0]}, "LABEL_" + i.ToString("0"),
                                        ((string)LTEXTS[i][1]), EPSGPROJETO);
                        }


                        writer.WriteLine("</Folder>");
                    }

                    if (LOTHER.Count > 0)
                    {
                        writer.WriteLine("<Folder>");
                        writer.WriteLine("<name>GENERIC</name>");

                        for (int i = 0; i < LOTHER.Count; i++)
                        {
                            if (SIMPLIFICAR)
                            {
                                AE_KML_LINE(writer, AGE_MINIMIZE_VERTICES(LOTHER[i]), "GENERIC_" + i.ToString("0"), COTHER[i], 2, EPSGPROJETO);
                            }
                            else
                            {
                                AE_KML_LINE(writer, LOTHER[i], "GENERIC_" + i.ToString("0"), COTHER[i], 2, EPSGPROJETO);
                            }
                        }


                        writer.WriteLine("</Folder>");
                    }



                    // Closes the GEOMETRY folder opened before the layers, then the Document and
                    // the kml root, in that order.
                    writer.WriteLine("</Folder>");
                    writer.WriteLine("</Document></kml>");
                    // Closing here flushes the buffered text to disk before the file is opened in
                    // a viewer and copied below. The later dispose from the using block has
                    // nothing left to do.
                    writer.Close();
                    // Opens the freshly written file with whatever the system associates with it,
                    // before the user is asked about keeping a copy.
                    TecgrafIO.OpenFileOrFolder(FILE, "");

                    // The question text comes from the translation table by key. Only a Yes answer
                    // leads to the save dialog.
                    if (MessageBox.Show(I18n.TXT("@AGENGINE_032"), "KML File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                        DialogResult.Yes)
                    {
                        SaveFileDialog dialog=new SaveFileDialog();
                        dialog.Filter = "KML Files|*.kml";
                        dialog.Title = "KML File";
                        // The dialog result is not checked. A cancelled dialog leaves FileName as
                        // an empty string, and the test below skips the copy in that case.
                        dialog.ShowDialog();

                        if (dialog.FileName != "")
                        {
                            // The third argument true overwrites an existing file at the chosen
                            // path. The original file at FILE stays where it is.
                            File.Copy(FILE, dialog.FileName, true);
                        }
                            
                    }

                }

            }
            catch
            {
                return false;
            }


            // True is only reached when every write, the viewer launch and the optional copy all
            // finish without throwing.
            return true;
        }


        /* Desenha texto em KML */
        public static void AE_KML_TEXT(StreamWriter kmlfile, List <Coordinate> LCOORDS, string NAME, string LABEL, int EPSGPROJETO)
        {
            // NAME goes into both the id attribute and, through LABEL, the visible text. Only
            // LABEL is passed through SecurityElement.Escape, which replaces the XML special
            // characters such as less-than and ampersand with entities.
            kmlfile.WriteLine(("<Placemark id =\"" + NAME + "\">"));
            kmlfile.WriteLine("<name> " + System.Security.SecurityElement.Escape(LABEL) + " </name>");
            // The style holds an IconStyle with an Icon element that has no content.
            kmlfile.WriteLine("<Style>");
            kmlfile.WriteLine("<IconStyle>");
            kmlfile.WriteLine("<Icon>");
            kmlfile.WriteLine("</Icon>");
            kmlfile.WriteLine("</IconStyle>");
            kmlfile.WriteLine("</Style>");
            kmlfile.WriteLine("<Point>");

            // Reprojects from the project's EPSG code to EPSG:4326, the longitude and latitude
            // system KML expects.
            List <Coordinate> LREPROJ = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);

            string STRCOORDS = "<coordinates> ";
            foreach(Coordinate COORD in LREPROJ)
            {
                // KML wants longitude, latitude and altitude, in that order. The first component
                // is written first, and the altitude is fixed at 0. INVARIANT keeps a dot as the
                // decimal separator whatever the machine's culture. For example, the point (-47.5,
                // -22.1) becomes "-47.5000000000000,-22.1000000000000,0 ", and the trailing space
                // separates it from the next tuple.
                STRCOORDS += COORD[0].ToString("0.0000000000000", INVARIANT) + "," +
                             COORD[1].ToString("0.0000000000000", INVARIANT) + ",0 ";
            }

            // The list of tuples ends with a space, and one more is added here before the closing
            // tag; KML treats this extra whitespace as a separator and ignores it.
            STRCOORDS += " </coordinates>";

            kmlfile.WriteLine(STRCOORDS);
            kmlfile.WriteLine("</Point>");
            kmlfile.WriteLine("</Placemark>");
        }

        /* Desenha Linha em KML */
        public static void AE_KML_LINE(StreamWriter kmlfile, List <Coordinate> LCOORDS, string NAME, string COLORLINE,
                                      int WIDTH, int EPSGPROJETO)
        {
            // Draws one open polyline placemark. Unlike the text writer, the visible name here is
            // NAME itself, not a caption.
            kmlfile.WriteLine(("<Placemark id =\"" + NAME + "\">"));           
            kmlfile.WriteLine("<name> " + NAME + " </name>");
            kmlfile.WriteLine("<Style>");
            kmlfile.WriteLine("<LineStyle>");
            // COLORLINE is written as given after XML escaping, so the caller must already supply
            // it in KML's color notation; no conversion is done here.
            kmlfile.WriteLine("<color> " + System.Security.SecurityElement.Escape(COLORLINE) + " </color>");
            // The width is formatted with "0", which prints an integer without separators, for
            // example 3 becomes "3".
            kmlfile.WriteLine("<width> " + WIDTH.ToString("0") + " </width>");
            kmlfile.WriteLine("</LineStyle>");
            kmlfile.WriteLine("</Style>");
            kmlfile.WriteLine("<LineString>");
            

            // Vertices are printed in the order given. An empty list gives an empty coordinates
            // element, not an exception raised here.
            List<Coordinate> LREPROJ = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);

            string STRCOORDS = "<coordinates> ";
            foreach (Coordinate COORD in LREPROJ)
            {
                STRCOORDS += COORD[0].ToString("0.0000000000000", INVARIANT) + "," +
                             COORD[1].ToString("0.0000000000000", INVARIANT) + ",0 ";
            }

            STRCOORDS += " </coordinates>";

            kmlfile.WriteLine(STRCOORDS);
            kmlfile.WriteLine("</LineString>");
            kmlfile.WriteLine("</Placemark>");
        }

        /* Desenha Poligono em KML */
        public static void AE_KML_POLYGON(StreamWriter kmlfile, List<Coordinate> LCOORDS, string NAME,
                                          string COLORLINE, string COLORFILL, int WIDTH, int EPSGPROJETO)
        {
            // Draws one polygon with a single outer boundary and no inner boundaries.
            kmlfile.WriteLine(("<Placemark id =\"" + NAME + "\">"));
            kmlfile.WriteLine("<name> " + NAME + " </name>");
            kmlfile.WriteLine("<Style>");
            kmlfile.WriteLine("<LineStyle>");
            // KML reads this color as aabbggrr hex. The outline takes it here, and the fill below.
            kmlfile.WriteLine("<color> " + System.Security.SecurityElement.Escape(COLORLINE) + " </color>");
            // The width with format "0" sets the outline thickness in the LineStyle.
            kmlfile.WriteLine("<width> " + WIDTH.ToString("0") + " </width>");
            kmlfile.WriteLine("</LineStyle>");
            kmlfile.WriteLine("<PolyStyle>");
            kmlfile.WriteLine("<color> " + System.Security.SecurityElement.Escape(COLORLINE) + " </color>");
            kmlfile.WriteLine("<width> " + WIDTH.ToString("0") + " </width>");
            // COLORFILL is written into the fill flag. AE_WRITE_KMZ passes "0", which turns the
            // fill off, so only the outline is drawn.
            kmlfile.WriteLine("<fill> " + System.Security.SecurityElement.Escape(COLORFILL) + " </fill>");
            kmlfile.WriteLine("</PolyStyle>");
            kmlfile.WriteLine("</Style>");
            // KML expects a LinearRing's last vertex to repeat its first. This method appends
            // nothing, so a closed ring depends on LCOORDS already ending where it starts.
            kmlfile.WriteLine("<Polygon>");
            kmlfile.WriteLine("<outerBoundaryIs>");
            kmlfile.WriteLine("<LinearRing>");

            // Reprojection and formatting are the same as in AE_KML_LINE; only the enclosing
            // elements differ.
            List<Coordinate> LREPROJ = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS, EPSGPROJETO, 4326);

            string STRCOORDS = "<coordinates> ";            
            foreach (Coordinate COORD in LREPROJ)
            {
                STRCOORDS += COORD[0].ToString("0.0000000000000", INVARIANT) + "," +
                             COORD[1].ToString("0.0000000000000", INVARIANT) + ",0 ";
            }

            STRCOORDS += " </coordinates>";

            kmlfile.WriteLine(STRCOORDS);
            kmlfile.WriteLine("</LinearRing>");
            kmlfile.WriteLine("</outerBoundaryIs>");
            kmlfile.WriteLine("</Polygon>");
            kmlfile.WriteLine("</Placemark>");
        }

        /// <summary>
        /// Returns false without creating any file when all three shape lists are empty. Otherwise
        /// it writes the page, uploads it, opens the returned link and puts it on the clipboard,
        /// then returns true. Simplification applies only to polygons and lines, never to points.
        /// </summary>
        public static bool AE_MAPS_PUBLISH(List<List<Coordinate>> LCOORDS_POL, List<List<Coordinate>> LCOORDS_LIN,
                                           List<Coordinate> LCOORDS_PTO, List<string> LNOMES_POL, List<string> LNOMES_LIN,
                                           List<string> LNOMES_PTO, List<string> LCORES_POL, List<string> LCORES_LIN,
                                           List<string> LCORES_PTO, int EPSGPROJETO, bool SIMPLIFICAR)
        {
            // Builds new lists instead of editing the caller's. The parameters are then reassigned
            // to them, which changes only this method's local references.
            List<List<Coordinate>> LCOORDS_POL2 = new List<List<Coordinate>>();
            List<string> LNOMES_POL2 = new List<string>();
            int count = 0;

            foreach (List<Coordinate> COORDS in LCOORDS_POL)
            {
                if (SIMPLIFICAR)
                {
                    LCOORDS_POL2.Add(AGE_MINIMIZE_VERTICES(COORDS));
                }
                else
                {
                    LCOORDS_POL2.Add(COORDS);
                }

                // LNOMES_POL is read by the same running index as the polygons, so it needs at
                // least as many entries as LCOORDS_POL.
                LNOMES_POL2.Add(LNOMES_POL[count]);
                count += 1;
            }

            LCOORDS_POL = LCOORDS_POL2;
            LNOMES_POL = LNOMES_POL2;

            // The polygon scratch lists are reused for lines, so after this point LCOORDS_POL2 and
            // LNOMES_POL2 hold line data.
            LCOORDS_POL2 = new List<List<Coordinate>>();
            LNOMES_POL2 = new List<string>();
            count = 0;

            foreach (List<Coordinate> COORDS in LCOORDS_LIN)
            {
                if (SIMPLIFICAR)
                {
                    LCOORDS_POL2.Add(AGE_MINIMIZE_VERTICES(COORDS));
                }
                else
                {
                    LCOORDS_POL2.Add(COORDS);
                }

                LNOMES_POL2.Add(LNOMES_LIN[count]);
                count += 1;
            }

            LCOORDS_LIN = LCOORDS_POL2;
            LNOMES_LIN = LNOMES_POL2;

            // Points are copied one for one with their names and are not simplified. LNOMES_POL2
            // is reused here a third time, now for point names.
            List<Coordinate> LCOORDS_PTO2 = new List<Coordinate>();
            LNOMES_POL2 = new List<string>();
            count = 0;

            foreach (Coordinate COORD in LCOORDS_PTO)
            {
                LCOORDS_PTO2.Add(COORD);
                LNOMES_POL2.Add(LNOMES_PTO[count]);
                count += 1;
            }

            LCOORDS_PTO = LCOORDS_PTO2;
            LNOMES_PTO = LNOMES_POL2;

            if (LCOORDS_POL.Count > 0 || LCOORDS_LIN.Count > 0 || LCOORDS_PTO.Count > 0)
            {
                // A fresh GUID makes the temporary file name unique for each publish, so pages
                // from earlier runs are not overwritten.
                string FILE = Guid.NewGuid().ToString();
                // The stream is opened before the writer exists, and the writer's using block
                // closes it when the page is done.
                FileStream fileStream = new FileStream(Path.GetTempPath() + FILE + ".htm", FileMode.Create);
                List<Coordinate> LCORDS = new List<Coordinate>();

                // The map center is the first vertex of the first polygon; if there are no
                // polygons, the first line; if there are no lines either, the first point. The
                // whole list is reprojected, but only element 0 is used.
                if (LCOORDS_POL.Count > 0)
                {
                    LCORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS_POL[0], EPSGPROJETO, 4326);
                }
                else if (LCOORDS_LIN.Count > 0)
                {
                    LCORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS_LIN[0], EPSGPROJETO, 4326);
                }
                else if (LCOORDS_PTO.Count > 0)
                {
                    LCORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS_PTO, EPSGPROJETO, 4326);
                }

                // X is the longitude and Y the latitude after reprojection. They are kept as
                // strings with 12 decimals and the invariant culture, because both the initial
                // center and the Mapeamento button reuse them.
                string LONGOR = LCORDS[0].X.ToString("0.000000000000", INVARIANT);
                string LATCOR = LCORDS[0].Y.ToString("0.000000000000", INVARIANT);

                using (StreamWriter writer = new StreamWriter(fileStream, System.Text.Encoding.UTF8))
                {
                    // The head makes the page and the map div fill the whole window with no
                    // margin, so the map takes the full screen on phones too.
                    writer.WriteLine("<!DOCTYPE html>");
                    writer.WriteLine("<html>");
                    writer.WriteLine("  <head>");
                    writer.WriteLine("    <meta name=\"viewport\" content=\"initial-scale=1.0, user-scalable=no\">");
                    writer.WriteLine("    <meta charset=\"utf-8\">");
                    writer.WriteLine("    <title>AgroCAD Publish to Google Maps</title>");
                    writer.WriteLine("    <style>");
                    writer.WriteLine("      html, body {");
                    writer.WriteLine("        height: 100%;");
                    writer.WriteLine("        padding: 0;");
                    writer.WriteLine("        margin: 0;");
                    writer.WriteLine("        }");
                    writer.WriteLine("      #map {");
                    writer.WriteLine("       height: 100%;");
                    writer.WriteLine("       width: 100%;");
                    writer.WriteLine("       overflow: hidden;");
                    writer.WriteLine("       float: left;");
                    writer.WriteLine("       border: thin solid #333;");
                    writer.WriteLine("       }");
                    writer.WriteLine("    </style>");
                    writer.WriteLine("  </head>");
                    writer.WriteLine("  <body>");
                    writer.WriteLine("    <div id=\"map\"></div>");
                    writer.WriteLine("    <script>");
                    // initMap is the callback named in the script tag at the end of the page. The
                    // Maps loader calls it once the library is ready, and every drawing statement
                    // written below runs inside it.
                    writer.WriteLine("      function initMap() {");
                    writer.WriteLine("        const map = new google.maps.Map(document.getElementById(\"map\"), {");
                    writer.WriteLine("          zoom: 15,");
                    writer.WriteLine("          mapTypeId: 'satellite',");
                    writer.WriteLine("          center: { lat: " + LATCOR + ", lng: " + LONGOR + " },");
                    writer.WriteLine("        });");
                    // These geolocation options ask for high accuracy, allow 20000 ms per attempt
                    // and accept a cached fix up to 600000 ms old. The location button uses them.
                    writer.WriteLine("        const options = {");
                    writer.WriteLine("          enableHighAccuracy: true,");
                    writer.WriteLine("          timeout: 20000,");
                    writer.WriteLine("          maximumAge: 600000");
                    writer.WriteLine("        };");
                    // A single style function colors every Data feature. It reads the color
                    // property that each map.data.add call below attaches, and uses it for both
                    // fill and stroke.
                    writer.WriteLine("map.data.setStyle(function(feature) {");
                    writer.WriteLine("var color = feature.getProperty('color');");
                    writer.WriteLine("return ({");
                    writer.WriteLine("fillColor: color,");
                    writer.WriteLine("strokeColor: color,");
                    writer.WriteLine("strokeWeight: 1");
                    writer.WriteLine("});");
                    writer.WriteLine("});");

                    // Groups polygons by color in first-seen order. For example, colors red, blue,
                    // red give LCORES = [red, blue], LPOLS[0] = [polygon 0, polygon 2] and
                    // LPOLS[1] = [polygon 1]. The loop runs over LCORES_POL, so the coordinate and
                    // name lists must be at least as long.
                    List<string> LCORES = new List<string>();
                    List<List<List<Coordinate>>> LPOLS = new List<List<List<Coordinate>>>();
                    List<List<string>> LNOMS = new List<List<string>>();

                    for (int i = 0; i < LCORES_POL.Count; i++)
                    {
                        if (!LCORES.Contains(LCORES_POL[i]))
                        {
                            LCORES.Add(LCORES_POL[i]);
                            LPOLS.Add(new List<List<Coordinate>> { LCOORDS_POL[i] });
                            LNOMS.Add(new List<string> { LNOMES_POL[i] });
                        }
                        else
                        {
                            int INDEX = LCORES.IndexOf(LCORES_POL[i]);
                            LPOLS[INDEX].Add(LCOORDS_POL[i]);
                            LNOMS[INDEX].Add(LNOMES_POL[i]);
                        }
                    }


                    // Each group of one color is written as one JavaScript array constant per
                    // shape, named by AE_JS_IDENT, followed by a single Data.Polygon whose rings
                    // are those arrays.
                    for (int i = 0; i < LPOLS.Count; i++)
                    {
                        for (int j = 0; j < LPOLS[i].Count; j++)
                        {
                            LCORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LPOLS[i][j], EPSGPROJETO, 4326);
                            writer.WriteLine("        const " + AE_JS_IDENT(LNOMS[i][j]) + " = [");
                            foreach (Coordinate COORD in LCORDS)
                            {
                                // Google Maps literals take latitude first, so Y is printed as lat
                                // and X as lng; this is the reverse of the KML order.
                                writer.WriteLine("          { lat: " + COORD.Y.ToString("0.000000000000", INVARIANT) + ", lng: " +
                                                 COORD.X.ToString("0.000000000000", INVARIANT) + " },");

                            }

                            writer.WriteLine("        ];");
                        }

                        // The names are passed through AE_JS_IDENT again, so each reference
                        // matches its const declaration above exactly.
                        writer.WriteLine("        map.data.add({geometry: new google.maps.Data.Polygon([");
                        foreach (string POL in LNOMS[i])
                        {
                            writer.WriteLine("                        " + AE_JS_IDENT(POL) + ",");
                        }

                        writer.WriteLine("        ]),");
                        writer.WriteLine("properties: {color: '" + AE_JS_STRING(LCORES[i]) + "' }");
                        writer.WriteLine("                            });");

                    }



                    // The color list is cleared so that line colors are grouped on their own. A
                    // line that shares a color with a polygon still ends up in a separate feature.
                    LCORES = new List<string>();

                    {
                        // The bare block limits LPOLS2 and LNOMS2 to line grouping. It follows the
                        // same first-seen grouping as the polygons, indexed by LCORES_LIN.
                        List<List<List<Coordinate>>> LPOLS2 = new List<List<List<Coordinate>>>();
                        List<List<string>> LNOMS2 = new List<List<string>>();

                        for (int i = 0; i < LCORES_LIN.Count; i++)
                        {
                            if (!LCORES.Contains(LCORES_LIN[i]))
                            {
                                LCORES.Add(LCORES_LIN[i]);
                                LPOLS2.Add(new List<List<Coordinate>> { LCOORDS_LIN[i] });
                                LNOMS2.Add(new List<string> { LNOMES_LIN[i] });
                            }
                            else
                            {
                                int INDEX = LCORES.IndexOf(LCORES_LIN[i]);
                                LPOLS2[INDEX].Add(LCOORDS_LIN[i]);
                                LNOMS2[INDEX].Add(LNOMES_LIN[i]);
                            }
                        }

                        for (int i = 0; i < LPOLS2.Count; i++)
                        {
                            for (int j = 0; j < LPOLS2[i].Count; j++)
                            {
                                LCORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LPOLS2[i][j], EPSGPROJETO, 4326);

                                writer.WriteLine("        const " + AE_JS_IDENT(LNOMS2[i][j]) + " = [");
                                foreach (Coordinate COORD in LCORDS)
                                {
                                    writer.WriteLine("          { lat: " + COORD.Y.ToString("0.000000000000", INVARIANT) + ", lng: " +
                                                     COORD.X.ToString("0.000000000000", INVARIANT) + " },");

                                }

                                writer.WriteLine("        ];");
                            }

                            // Each color group of lines becomes one MultiLineString feature whose
                            // parts are the per-line arrays declared just above.
                            writer.WriteLine("        map.data.add({geometry: new google.maps.Data.MultiLineString([");
                            foreach (string POL in LNOMS2[i])
                            {
                                writer.WriteLine("                        " + AE_JS_IDENT(POL) + ",");
                            }

                            writer.WriteLine("        ]),");
                            writer.WriteLine("properties: {color: '" + AE_JS_STRING(LCORES[i]) + "' }");
                            writer.WriteLine("                            });");

                        }

                    }


                    if (LCOORDS_PTO.Count > 0)
                    {
                        // All points are reprojected in one call, and the result is read by index.
                        // LNOMES_PTO and LCORES_PTO therefore need at least as many entries as
                        // there are points.
                        LCORDS = Tecgraf.GeoAPI.CS_Convertion.Reproject(LCOORDS_PTO, EPSGPROJETO, 4326);
                        for (int i = 0; i < LCORDS.Count; i++)
                        {
                            Coordinate COORD = LCORDS[i];
                            // The sanitized name is the JavaScript variable that holds the marker,
                            // so the click listener below can refer to it.
                            string PONTO = AE_JS_IDENT(LNOMES_PTO[i]);

                            // The url field is a custom property stored on the marker object. The
                            // click listener reads it back and sends the browser to that fixed
                            // external page.
                            writer.WriteLine("var " + PONTO + " = new google.maps.Marker({");
                            writer.WriteLine(
                                "  position: { lat: " + COORD.Y.ToString("0.000000000000", INVARIANT) + ", lng: " +
                                COORD.X.ToString("0.000000000000", INVARIANT) + " } ,");
                            writer.WriteLine("  map: map,");
                            writer.WriteLine("  url: 'https://mapvendor.example',");
                            // The marker uses a fixed image from an external address, anchored at
                            // pixel (16,16) and with its label origin 10 pixels above the image.
                            // The lines that start with // are emitted as JavaScript comments and
                            // have no effect on the page.
                            writer.WriteLine("  icon: {");
                            writer.WriteLine("    url: \"" + "https://mapvendor.example/wp-content/uploads/2022/09/LOGOINDICADOR.png" + "\",");
                            writer.WriteLine("    labelOrigin: new google.maps.Point(16, -10),");
                            writer.WriteLine("    color: \"" + AE_JS_STRING(LCORES_PTO[i]) + "\",");
                            writer.WriteLine("  //  size: new google.maps.Size(64,64),");
                            writer.WriteLine("  //  anchor: new google.maps.Point(16,32)");
                            writer.WriteLine("  //fillColor: '#00FF00',");
                            writer.WriteLine("  //fillOpacity: 1.0,");
                            writer.WriteLine("  //strokeColor: '#000000',");
                            writer.WriteLine("  //strokeWeight: 1,");
                            writer.WriteLine("  //scale: 0.1,");
                            writer.WriteLine("  anchor: new google.maps.Point(16, 16),");
                            writer.WriteLine("  },");
                            // The label has only a color and a weight and no text, so the marker
                            // shows no caption.
                            writer.WriteLine("  label: {");
                            writer.WriteLine("    color: \"" + "#FFFF00" + "\",");
                            writer.WriteLine("    fontWeight: \"bold\"");
                            writer.WriteLine("  }");
                            writer.WriteLine("});");
                            writer.WriteLine("google.maps.event.addListener(" + PONTO + ", 'click', function()");
                            writer.WriteLine("{");
                            writer.WriteLine("window.location.href = " + PONTO + ".url;");
                            writer.WriteLine("});");
                        }
                    }




                    // POSICAO starts at the map center and is moved to the device's position by
                    // the location button and by the timer set below.
                    writer.WriteLine("      var POSICAO = new google.maps.Marker({");
                    writer.WriteLine("      position: map.getCenter(),");
                    writer.WriteLine("      map,");
                    writer.WriteLine("      title: \"Sua Localização\",");
                    writer.WriteLine("      });");
                    // infoWindow is assigned without a declaration, so in a non-strict script it
                    // becomes a global. posicao and the error handler, which live outside initMap,
                    // can then reach it.
                    writer.WriteLine("      infoWindow = new google.maps.InfoWindow();");
                    // The first button asks the browser for the current position, then moves
                    // POSICAO there and recenters the map. If the request fails or geolocation is
                    // missing, the error is shown at the current center.
                    writer.WriteLine("        const locationButton = document.createElement(\"button\");");
                    writer.WriteLine("        locationButton.textContent = \"Posição Atual\";");
                    writer.WriteLine("        locationButton.classList.add(\"custom-map-control-button\");");
                    writer.WriteLine("        locationButton.style.width = '150px';");
                    writer.WriteLine("        locationButton.style.height = '40px';");
                    writer.WriteLine("        locationButton.style.background = 'green';");
                    writer.WriteLine("        locationButton.style.color = 'yellow';");
                    writer.WriteLine("        locationButton.style.fontSize = '18px';");
                    writer.WriteLine(
                        "        map.controls[google.maps.ControlPosition.LEFT_BOTTOM].push(locationButton);");
                    writer.WriteLine("        locationButton.addEventListener(\"click\", () => {");
                    writer.WriteLine("          if (navigator.geolocation) {");
                    writer.WriteLine("            navigator.geolocation.getCurrentPosition(");
                    writer.WriteLine("             (position) => {");
                    writer.WriteLine("                const pos = {");
                    writer.WriteLine("                  lat: position.coords.latitude,");
                    writer.WriteLine("                  lng: position.coords.longitude,");
                    writer.WriteLine("                };");
                    writer.WriteLine("                POSICAO.setPosition(pos);");
                    writer.WriteLine("                map.setCenter(pos);");
                    writer.WriteLine("              },");
                    writer.WriteLine("              () => {");
                    writer.WriteLine(
                        "                handleLocationError(true, infoWindow, map.getCenter());");
                    writer.WriteLine("              }, options");
                    writer.WriteLine("            );");
                    writer.WriteLine("          } else {");
                    writer.WriteLine(
                        "            handleLocationError(false, infoWindow, map.getCenter());");
                    writer.WriteLine("          }");
                    writer.WriteLine("        });");
                    // The second button recenters the map on the starting point, using the same
                    // LATCOR and LONGOR values as the initial center.
                    writer.WriteLine("        const originButton = document.createElement(\"button\");");
                    writer.WriteLine("        originButton.textContent = \"Mapeamento\";");
                    writer.WriteLine("        originButton.classList.add(\"custom-map-control-button\");");
                    writer.WriteLine("        originButton.style.width = '150px';");
                    writer.WriteLine("        originButton.style.height = '40px';");
                    writer.WriteLine("        originButton.style.background = 'green';");
                    writer.WriteLine("        originButton.style.color = 'yellow';");
                    writer.WriteLine("        originButton.style.fontSize = '18px';");
                    writer.WriteLine(
                        "        map.controls[google.maps.ControlPosition.LEFT_BOTTOM].push(originButton);");
                    writer.WriteLine("          originButton.addEventListener(\"click\", () => {");
                    writer.WriteLine("          origem = { lat: " + LATCOR + ", lng: " + LONGOR + " };");
                    writer.WriteLine("          map.setCenter(origem);");
                    writer.WriteLine("        });");
                    // Every 5000 ms posicao refreshes the POSICAO marker from geolocation. Unlike
                    // the button, it does not move the map center.
                    writer.WriteLine(
                        "        setInterval(function(){ posicao(map, POSICAO); }, 5000);");
                    writer.WriteLine("      }");
                    // The flag picks which message to show: true means the position request
                    // failed, false means the browser has no geolocation support.
                    writer.WriteLine(
                        "      function handleLocationError(browserHasGeolocation, infoWindow, pos) {");
                    writer.WriteLine("        infoWindow.setPosition(pos);");
                    writer.WriteLine("        infoWindow.setContent(");
                    writer.WriteLine("          browserHasGeolocation");
                    writer.WriteLine(
                        "            ? \"Erro: Não foi possível obter a sua localização.\"");
                    writer.WriteLine(
                        "            : \"Erro: Seu browser não suporta geolocalização.\"");
                    writer.WriteLine("        );");
                    writer.WriteLine("        infoWindow.open(map);");
                    writer.WriteLine("      }");
                    // posicao repeats the button's position request with the same options, but it
                    // only moves the marker.
                    writer.WriteLine("      function posicao(map, POSICAO)");
                    writer.WriteLine("       {");
                    writer.WriteLine("        const options = {");
                    writer.WriteLine("          enableHighAccuracy: true,");
                    writer.WriteLine("          timeout: 20000,");
                    writer.WriteLine("          maximumAge: 600000");
                    writer.WriteLine("        };");
                    writer.WriteLine("         if (navigator.geolocation)");
                    writer.WriteLine("           {");
                    writer.WriteLine("             navigator.geolocation.getCurrentPosition(");
                    writer.WriteLine("             (position) => {");
                    writer.WriteLine("               var pos = {");
                    writer.WriteLine("                 lat: position.coords.latitude,");
                    writer.WriteLine("                 lng: position.coords.longitude,");
                    writer.WriteLine("               };");
                    writer.WriteLine("               POSICAO.setPosition(pos);");
                    writer.WriteLine("            },");
                    writer.WriteLine("            () => {");
                    writer.WriteLine("              handleLocationError(true, infoWindow, map.getCenter());");
                    writer.WriteLine("            }, options");
                    writer.WriteLine("          );");
                    writer.WriteLine("        }");
                    writer.WriteLine("        else");
                    writer.WriteLine("        {");
                    writer.WriteLine("          handleLocationError(false, infoWindow, map.getCenter());");
                    writer.WriteLine("        }");
                    writer.WriteLine("      }");
                    // Publishing initMap on window lets the loader find it by the name given in
                    // the callback parameter, since the script loads with async and may finish at
                    // any time.
                    writer.WriteLine("      window.initMap = initMap;");
                    writer.WriteLine("    </script>");
                    writer.WriteLine("    <script async");
                    writer.WriteLine(
                        "    src=\"https://maps.googleapis.com/maps/api/js?key=YOUR_GOOGLE_MAPS_API_KEY&callback=initMap\">");
                    writer.WriteLine("    </script>");
                    writer.WriteLine("  </body>");
                    writer.WriteLine("</html>");

                }

                // The local temporary file is uploaded, and the returned string is treated as the
                // link to the published page. The temporary copy is not deleted here.
                string LINK2 = UploadS3(Path.GetTempPath() + FILE + ".htm");

                // The link is opened for the user and also placed on the clipboard so it can be
                // pasted and shared.
                TecgrafIO.OpenURL(LINK2);
                Clipboard.SetText(LINK2);

                return true;
            }

            return false;
        }

        private static string AE_JS_STRING(string VALUE)
        {
            System.Text.StringBuilder SB = new System.Text.StringBuilder();
            foreach (char C in VALUE ?? "")
            {
                // Characters below a space are control characters. U+2028 and U+2029 are escaped
                // as well because older JavaScript engines read them as line ends inside string
                // literals.
                if (C == '\\' || C == '\'' || C == '"' || C == '<' || C == '>' || C == '&' || C < ' ' ||
                    C == '\u2028' || C == '\u2029')
                {
                    SB.Append("\\u" + ((int)C).ToString("x4"));
                }
                else
                {
                    SB.Append(C);
                }
            }

            return SB.ToString();
        }

        /// <summary>
        /// Turns any name into a usable JavaScript identifier, with null treated as empty. Each
        /// character that is not a letter, digit, underscore or dollar sign becomes an underscore,
        /// for example "Area 1-B" becomes "Area_1_B".
        /// </summary>
        private static string AE_JS_IDENT(string VALUE)
        {
            System.Text.StringBuilder SB = new System.Text.StringBuilder();
            foreach (char C in VALUE ?? "")
            {
                // char.IsLetterOrDigit also accepts non-ASCII letters, so accented names keep
                // their letters, for example "Talhão" stays unchanged.
                SB.Append(char.IsLetterOrDigit(C) || C == '_' || C == '$' ? C : '_');
            }

            // An identifier can't be empty or start with a digit, so an underscore is put in
            // front. "3A" becomes "_3A", and an empty or null name becomes "_".
            if (SB.Length == 0 || char.IsDigit(SB[0]))
            {
                SB.Insert(0, '_');
            }

            return SB.ToString();
        }
        
    }
}
