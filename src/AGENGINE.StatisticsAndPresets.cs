/*
 * Builds a formatted statistics report in a RichTextBox from line counts, lengths, field polygons
 * and machine parameters. It also saves and loads two groups of form parameters as one-line,
 * semicolon-separated text files. AE_STATISTICS writes every report line through AE_REPORT_LINE,
 * which also records each text in the shared LTABELA_STATS list. AE_STATISTICS creates that list
 * first, so AE_REPORT_LINE needs it to exist before it is called. The statistics parameters pass
 * through the DEFAULT, SAVE and LOAD STATISTICS methods in one fixed order of eleven values, and
 * the smoothing parameters through the three SMOOTHING methods as five values plus a flag; each
 * loader depends on its writers keeping that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using AGK_Translation_Loader;

namespace AGE
{
    public partial class AGENGINE
    {
        /// <summary>
        /// Clears the box, then prints the count, total length and mean length of each line family,
        /// estimated times, fuel, areas and seed figures, with labels in blue and values in black.
        /// Counts arrive as doubles, so a zero count gives a division by zero that prints as NaN or
        /// infinity text instead of throwing.
        /// </summary>
        public static void AE_STATISTICS(RichTextBox RTB, double NUM_POINTROWS,
            double LEN_POINTROWS, double NUM_GUIDELINES, double LEN_GUIDELINES, double NUM_CROPLINES, double LEN_CROPLINES,
            double NUM_OPTIMIZEDS, double LEN_OPTIMIZEDS, double NUM_TERRACES, double LEN_TERRACES,
            List<MultiPolygon> POL_FIELDS, List<LineString> LST_TERRACES, double VMED, double CONSUMO_MEDIO,
            double LARG_TERRACOS, double LARG_CARREADORES, double G_DENSIDADE, double G_GERMINATIVO, double G_ESPACAMENTO,
            double G_CAPACIDADE, double G_PESO1000, double G_TEMPORECARGA
            )
        {
            RTB.Clear();
            // A new list replaces the old one, so the recorded text holds only this report;
            // AE_REPORT_LINE adds each printed text to it.
            LTABELA_STATS = new List<string>();
            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_009"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Bold,I18n.TXT("@AGENGINE_010"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_011"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(NUM_GUIDELINES).ToString("0")+ I18n.TXT("@AGENGINE_012"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_013"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_GUIDELINES).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_014"));
            // Mean length is total length divided by count: 12000 m over 40 lines gives 300.00 m.
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_GUIDELINES/NUM_GUIDELINES).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Bold,I18n.TXT("@AGENGINE_015"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_011"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(NUM_OPTIMIZEDS).ToString("0")+ I18n.TXT("@AGENGINE_012"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_013"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_OPTIMIZEDS).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_014"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_OPTIMIZEDS/NUM_OPTIMIZEDS).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_016"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_011")); 
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(NUM_CROPLINES).ToString("0")+ I18n.TXT("@AGENGINE_012"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_013"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_CROPLINES).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_014"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_CROPLINES/NUM_CROPLINES).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_033"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_011"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(NUM_POINTROWS).ToString("0")+I18n.TXT("@AGENGINE_012"));
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_013"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_POINTROWS).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_014"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_POINTROWS/NUM_POINTROWS).ToString("0.00")+" m");
            AE_REPORT_LINE(RTB,Color.Blue,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_034"));
            // Point-row length as a percentage of guide-line length: 3000 m against 12000 m gives
            // 25.00%.
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Bold,(LEN_POINTROWS/LEN_GUIDELINES*100).ToString("0.00")+"%");

            // Each counted line is charged 80 seconds of maneuvering: 50 lines give 50*80/3600 =
            // 1.111 h.
            double TEMPO_EXECUTAR_MANOBRAS_TOTAIS=NUM_GUIDELINES*(80/3600.00); // 80 segundos * numero de manobras / 3600 = tempo em horas
            double TEMPO_EXECUTAR_MANOBRAS_TOTAIS_H=Math.Truncate(TEMPO_EXECUTAR_MANOBRAS_TOTAIS);
            // Hours and minutes are split by truncation, so 1.111 h shows as 1 h and
            // trunc(0.111*60 = 6.67) = 6 min; leftover seconds are dropped, never rounded up.
            double TEMPO_EXECUTAR_MANOBRAS_TOTAIS_M=Math.Truncate((TEMPO_EXECUTAR_MANOBRAS_TOTAIS-TEMPO_EXECUTAR_MANOBRAS_TOTAIS_H)*60.00);
            double TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS=NUM_OPTIMIZEDS*(80/3600.00); // 80 segundos * numero de manobras / 3600 = tempo em horas
            double TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS_H=Math.Truncate(TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS);
            double TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS_M=Math.Truncate((TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS - TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS_H) * 60.00);
            // Length in metres is divided by 1000, so VMED is taken in kilometres per hour: 12000
            // m at 8 gives 1.5 h, shown as 1 h 30 min.
            double TEMPO_PERCORRER_LINHAS=(LEN_GUIDELINES/1000.00)/VMED; //tempo em horas
            double TEMPO_PERCORRER_LINHAS_H=Math.Truncate(TEMPO_PERCORRER_LINHAS);
            double TEMPO_PERCORRER_LINHAS_M=Math.Truncate((TEMPO_PERCORRER_LINHAS-TEMPO_PERCORRER_LINHAS_H)*60.00);
            double TEMPO_PERCORRER_LINHAS_OTIMIZADAS=(LEN_OPTIMIZEDS/1000.00)/VMED; //tempo em horas
            double TEMPO_PERCORRER_LINHAS_OTIMIZADAS_H=Math.Truncate(TEMPO_PERCORRER_LINHAS_OTIMIZADAS);
            double TEMPO_PERCORRER_LINHAS_OTIMIZADAS_M=Math.Truncate((TEMPO_PERCORRER_LINHAS_OTIMIZADAS-TEMPO_PERCORRER_LINHAS_OTIMIZADAS_H)*60.00);
            // Totals add the unsplit hour values and are split afterwards, so the shown total can
            // be a minute more than the sum of the two shown parts.
            double TEMPO_TOTAL_NORMAL=(TEMPO_EXECUTAR_MANOBRAS_TOTAIS+TEMPO_PERCORRER_LINHAS); //tempo em horas
            double TEMPO_TOTAL_NORMAL_H=Math.Truncate(TEMPO_TOTAL_NORMAL);
            double TEMPO_TOTAL_NORMAL_M=Math.Truncate((TEMPO_TOTAL_NORMAL-TEMPO_TOTAL_NORMAL_H)*60.00);
            double TEMPO_TOTAL_OTIMIZADO=(TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS+TEMPO_PERCORRER_LINHAS_OTIMIZADAS); //tempo em horas
            double TEMPO_TOTAL_OTIMIZADO_H=Math.Truncate(TEMPO_TOTAL_OTIMIZADO);
            double TEMPO_TOTAL_OTIMIZADO_M=Math.Truncate((TEMPO_TOTAL_OTIMIZADO-TEMPO_TOTAL_OTIMIZADO_H)*60.00);
            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_017"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Bold,I18n.TXT("@AGENGINE_010"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_018")+TEMPO_EXECUTAR_MANOBRAS_TOTAIS_H.ToString("0")+" h "+TEMPO_EXECUTAR_MANOBRAS_TOTAIS_M.ToString("0")+ " min "); 
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_019")+"\t"+TEMPO_PERCORRER_LINHAS_H.ToString("0")+" h "+TEMPO_PERCORRER_LINHAS_M.ToString("0")+ " min "); 
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_020")+TEMPO_TOTAL_NORMAL_H.ToString("0")+" h "+TEMPO_TOTAL_NORMAL_M.ToString("0")+ " min "); 
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Bold,I18n.TXT("@AGENGINE_015"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_018")+TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS_H.ToString("0")+" h "+TEMPO_EXECUTAR_MANOBRAS_TOTAIS_OTIMIZADAS_M.ToString("0")+ " min "); 
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_019")+"\t"+TEMPO_PERCORRER_LINHAS_OTIMIZADAS_H.ToString("0")+" h "+TEMPO_PERCORRER_LINHAS_OTIMIZADAS_M.ToString("0")+ " min "); 
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,I18n.TXT("@AGENGINE_020")+TEMPO_TOTAL_OTIMIZADO_H.ToString("0")+" h "+TEMPO_TOTAL_OTIMIZADO_M.ToString("0")+ " min "); 
            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_021"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_010"));
            // Fuel counts only maneuver hours times CONSUMO_MEDIO, recomputed from the count;
            // travel time is not included. 50 maneuvers at 20 per hour give 1.111*20 = 22.22.
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(NUM_GUIDELINES*(80/3600.00)*CONSUMO_MEDIO).ToString("0.00")+ I18n.TXT("@AGENGINE_022"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_015"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(NUM_OPTIMIZEDS*(80/3600.00)*CONSUMO_MEDIO).ToString("0.00")+ I18n.TXT("@AGENGINE_022"));
            double AREA_TOTAL=0;
            double AREA_CARREADORES=0;
            double AREA_CARREADORES_TERRACES=0;

            // With no field polygons, all three areas stay 0 and the geometry steps are skipped;
            // the POL_FIELDS[0] accesses below rely on this check.
            if (POL_FIELDS.Count > 0)
            {
                for (int i = 0; i < POL_FIELDS.Count; i++)
                {
                    // This is the plain sum of each polygon's area. Coordinates are treated as
                    // metres, since the report divides by 10000 to get hectares.
                    AREA_TOTAL = AREA_TOTAL + POL_FIELDS[i].Area;
                }
                // Growing every field by LARG_CARREADORES, merging, then shrinking by the same
                // amount fills gaps narrower than about twice that width. Two 100 m square fields
                // 6 m apart with a width of 5 merge across the gap and gain about 600 m².
                Geometry pol = POL_FIELDS[0].Buffer(LARG_CARREADORES);
                for (int k = 1; k < POL_FIELDS.Count; k++)
                {
                    pol = pol.Union(POL_FIELDS[k].Buffer(LARG_CARREADORES));
                }
                pol = pol.Buffer(-LARG_CARREADORES);
                // The area gained by that grow-and-shrink is reported as the space between fields;
                // gaps wider than twice the width add nothing.
                AREA_CARREADORES = pol.Area - AREA_TOTAL;
                // The union starts again from the raw fields, without any buffer.
                pol = POL_FIELDS[0];
                for (int k = 1; k < POL_FIELDS.Count; k++)
                {
                    pol = pol.Union(POL_FIELDS[k]);
                }
                for (int i = 0; i < LST_TERRACES.Count; i++)
                {
                    // Each terrace line is widened by LARG_TERRACOS on both sides, so a 100 m
                    // terrace at 2 cuts a strip about 4 m wide (roughly 400 m²); only the part
                    // inside the fields counts.
                    pol = pol.Difference(LST_TERRACES[i].Buffer(LARG_TERRACOS));
                }
                // Removed area is the plain sum minus what remains, so any overlap between fields
                // also enters this figure and the one above.
                AREA_CARREADORES_TERRACES = AREA_TOTAL - pol.Area;
            }

            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_023"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_024"));
            // Square metres divided by 10000 give hectares: 25000 m² prints as 2.5000 ha.
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(AREA_TOTAL/10000).ToString("0.0000") + " ha");
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_025"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(AREA_CARREADORES/10000).ToString("0.0000") + " ha");
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_026"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(AREA_CARREADORES_TERRACES/10000).ToString("0.0000")+ " ha");

            // With G_ESPACAMENTO 0.5, LEN_CROPLINES 20000, G_GERMINATIVO 80 and G_DENSIDADE 60:
            // 0.5*20000/10000 = 1, times 100/80 = 1.25, times 60 = 75.
            double KG_SEMENTES=G_ESPACAMENTO*LEN_CROPLINES/10000.00*(100/G_GERMINATIVO)*G_DENSIDADE;
            // Continuing the example, 75/1000 times a G_PESO1000 of 400/1000 gives 0.03, printed
            // with a kg suffix.
            double PESO_SEMENTES=(KG_SEMENTES/1000.00)*(G_PESO1000/1000.00);
            // The refill count is the truncated ratio plus one: 250 over a capacity of 100 gives
            // 3, an exact 200 over 100 also gives 3, and a load below capacity still counts 1.
            double TEMPO_RECARGA=Math.Truncate(PESO_SEMENTES/G_CAPACIDADE)+1;
            // Refills times G_TEMPORECARGA times 60 is treated as seconds below: 3 refills at 15
            // give 2700, shown as 0 h 45 min.
            double TEMPO_RECARGA_FINAL=TEMPO_RECARGA*G_TEMPORECARGA*60.00;
            double TEMPO_RECARGA_FINAL_H=Math.Truncate(TEMPO_RECARGA_FINAL/3600.00);
            double TEMPO_RECARGA_FINAL_M=Math.Truncate((TEMPO_RECARGA_FINAL/3600.00-TEMPO_RECARGA_FINAL_H)*60.00);
            AE_REPORT_LINE(RTB,Color.Black,"Arial Black",12,FontStyle.Regular,I18n.TXT("@AGENGINE_027"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_028"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(KG_SEMENTES).ToString("0"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_029"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(PESO_SEMENTES).ToString("0.00")+" kg");
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_030"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(TEMPO_RECARGA).ToString("0"));
            AE_REPORT_LINE(RTB,Color.Blue,"Arial",10,FontStyle.Regular,I18n.TXT("@AGENGINE_031"));
            AE_REPORT_LINE(RTB,Color.Black,"Courier New",10,FontStyle.Regular,(TEMPO_RECARGA_FINAL_H).ToString("0")+" h "+(TEMPO_RECARGA_FINAL_M).ToString("0")+" min");
        }

        /// <summary>
        /// Sets the font and color at the insertion point before appending, so the new text takes
        /// that formatting. AppendText adds no separator, so any line break must come from TEXT
        /// itself. The same text goes into LTABELA_STATS, which must already exist.
        /// </summary>
        public static void AE_REPORT_LINE(RichTextBox RTB, Color COLOR, string FONT, int SIZE, FontStyle STYLE, string TEXT)
        {
            RTB.SelectionFont=new Font(FONT, SIZE, STYLE);
            RTB.SelectionColor=COLOR;
            RTB.AppendText(TEXT);

            LTABELA_STATS.Add(TEXT);
        }

        /// <summary>
        /// Writes the eleven statistics values to the fixed default file in the statistics config
        /// folder without a dialog, overwriting it, then shows a confirmation message. The values
        /// are joined with semicolons in the order AE_LOAD_STATISTICS reads them.
        /// </summary>
        public static void AE_DEFAULT_STATISTICS(NumericUpDown nrTempoManobra, NumericUpDown nrVelocidadeMedia, NumericUpDown nrConsumoMedio,
        NumericUpDown nrLarguraTerracos, NumericUpDown nrLargMaximaCar, NumericUpDown nrDensidadeDesejada, NumericUpDown nrPoderGerminativo, NumericUpDown nrEntreLinhas,
        NumericUpDown nrCapMaquina, NumericUpDown nrPesoPor1000, NumericUpDown nrTempoRecarga)
        {
            string txt="";
            // Each value is written with two decimals through INVARIANT, so 12.346 becomes 12.35
            // and finer digits are lost on reload.
            txt=txt+nrTempoManobra.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrVelocidadeMedia.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrConsumoMedio.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrLarguraTerracos.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrLargMaximaCar.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrDensidadeDesejada.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrPoderGerminativo.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrEntreLinhas.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrCapMaquina.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrPesoPor1000.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrTempoRecarga.Value.ToString("0.00", INVARIANT);

            using (StreamWriter sw=new StreamWriter(@"c:\teltano\agengine\config\sts\DEFAULT.STS"))
            {
                sw.WriteLine(txt);
                sw.Close();
                // The message appears only after the line is written; if the file cannot be
                // opened, the constructor throws first and no message is shown.
                MessageBox.Show(I18n.TXT("@AGENGINE_008"));
            }
        }

        /// <summary>
        /// Writes the same line format as AE_DEFAULT_STATISTICS, but to a file chosen in a save
        /// dialog; cancelling writes nothing.
        /// </summary>
        public static void AE_SAVE_STATISTICS(NumericUpDown nrTempoManobra, NumericUpDown nrVelocidadeMedia, NumericUpDown nrConsumoMedio,
        NumericUpDown nrLarguraTerracos, NumericUpDown nrLargMaximaCar, NumericUpDown nrDensidadeDesejada, NumericUpDown nrPoderGerminativo, NumericUpDown nrEntreLinhas,
        NumericUpDown nrCapMaquina, NumericUpDown nrPesoPor1000, NumericUpDown nrTempoRecarga)
        {
            SaveFileDialog SFD=new SaveFileDialog();
            SFD.Filter="STS Files (*.STS)|*.STS";
            SFD.FilterIndex=2;
            SFD.RestoreDirectory=true;
            SFD.InitialDirectory=@"c:\teltano\agengine\config\STS\";
            if (SFD.ShowDialog()==DialogResult.OK)
            {
                string txt="";
                txt=txt+nrTempoManobra.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrVelocidadeMedia.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrConsumoMedio.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrLarguraTerracos.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrLargMaximaCar.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrDensidadeDesejada.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrPoderGerminativo.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrEntreLinhas.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrCapMaquina.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrPesoPor1000.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrTempoRecarga.Value.ToString("0.00", INVARIANT);

                // StreamWriter replaces any existing file with that name.
                using (StreamWriter sw=new StreamWriter(SFD.FileName))
                {
                    sw.WriteLine(txt);
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Reads the first line of a chosen file and assigns its eleven semicolon fields in the
        /// saved order; cancelling leaves the controls unchanged.
        /// </summary>
        public static void AE_LOAD_STATISTICS(NumericUpDown nrTempoManobra, NumericUpDown nrVelocidadeMedia, NumericUpDown nrConsumoMedio,
        NumericUpDown nrLarguraTerracos, NumericUpDown nrLargMaximaCar, NumericUpDown nrDensidadeDesejada, NumericUpDown nrPoderGerminativo, NumericUpDown nrEntreLinhas,
        NumericUpDown nrCapMaquina, NumericUpDown nrPesoPor1000, NumericUpDown nrTempoRecarga)
        {

            using (OpenFileDialog OFD=new OpenFileDialog())
            {
                OFD.InitialDirectory=@"c:\teltano\agengine\config\STS\";
                OFD.Filter="STS Files (*.STS)|*.STS";
                OFD.FilterIndex=2;
                OFD.RestoreDirectory=true;

                if (OFD.ShowDialog()==DialogResult.OK)
                {
                    using (StreamReader sr=new StreamReader(OFD.FileName))
                    {
                        // Only the first line is read. An empty file makes ReadLine return null,
                        // so Split throws. Fewer than eleven fields throw IndexOutOfRangeException
                        // partway, after earlier controls have already changed.
                        string[] texto=sr.ReadLine().Split(new char[]{';'});
                        // Text is parsed to double with INVARIANT, the same provider used when
                        // saving, then converted to decimal. NumericUpDown.Value throws
                        // ArgumentOutOfRangeException if the number lies outside the control's
                        // Minimum and Maximum.
                        nrTempoManobra.Value=Convert.ToDecimal(Convert.ToDouble(texto[0], INVARIANT));
                        nrVelocidadeMedia.Value=Convert.ToDecimal(Convert.ToDouble(texto[1], INVARIANT));
                        nrConsumoMedio.Value=Convert.ToDecimal(Convert.ToDouble(texto[2], INVARIANT));
                        nrLarguraTerracos.Value=Convert.ToDecimal(Convert.ToDouble(texto[3], INVARIANT));
                        nrLargMaximaCar.Value=Convert.ToDecimal(Convert.ToDouble(texto[4], INVARIANT));
                        nrDensidadeDesejada.Value=Convert.ToDecimal(Convert.ToDouble(texto[5], INVARIANT));
                        nrPoderGerminativo.Value=Convert.ToDecimal(Convert.ToDouble(texto[6], INVARIANT));
                        nrEntreLinhas.Value=Convert.ToDecimal(Convert.ToDouble(texto[7], INVARIANT));
                        nrCapMaquina.Value=Convert.ToDecimal(Convert.ToDouble(texto[8], INVARIANT));
                        nrPesoPor1000.Value=Convert.ToDecimal(Convert.ToDouble(texto[9], INVARIANT));
                        nrTempoRecarga.Value=Convert.ToDecimal(Convert.ToDouble(texto[10], INVARIANT));
                        sr.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the five smoothing values plus the checkbox as 1 or 0 to the fixed default
        /// smoothing file, overwriting it, then shows a confirmation message.
        /// </summary>
        public static void AE_DEFAULT_SMOOTHING(NumericUpDown nrSpcSamples, NumericUpDown nrEspMin, NumericUpDown nrEspMax,
		NumericUpDown nrAngInc, NumericUpDown nrRaio, CheckBox chkApagar)
        {
            string txt="";
            txt=txt+nrSpcSamples.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrEspMin.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrEspMax.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrAngInc.Value.ToString("0.00", INVARIANT)+";";
            txt=txt+nrRaio.Value.ToString("0.00", INVARIANT)+";";
            // The flag is the sixth field, written as bare 1 or 0 rather than with two decimals;
            // AE_LOAD_SMOOTHING parses it back as a number.
            if (chkApagar.Checked){
                txt=txt+"1";
            } else {
                txt=txt+"0";
            }

            using (StreamWriter sw=new StreamWriter(@"c:\teltano\agengine\config\smo\DEFAULT.SMO"))
            {
                sw.WriteLine(txt);
                sw.Close();
                MessageBox.Show(I18n.TXT("@AGENGINE_008"));
            }
        }

        /// <summary>
        /// Writes the same six-field line as AE_DEFAULT_SMOOTHING to a file picked in a save
        /// dialog; cancelling does nothing.
        /// </summary>
        public static void AE_SAVE_SMOOTHING(NumericUpDown nrSpcSamples, NumericUpDown nrEspMin, NumericUpDown nrEspMax,
		NumericUpDown nrAngInc, NumericUpDown nrRaio, CheckBox chkApagar)
        {
            SaveFileDialog SFD=new SaveFileDialog();
            SFD.Filter="SMO Files (*.SMO)|*.SMO";
            SFD.FilterIndex=2;
            SFD.RestoreDirectory=true;
            SFD.InitialDirectory=@"c:\teltano\agengine\config\SMO\";
            if (SFD.ShowDialog()==DialogResult.OK)
            {
                string txt="";
                txt=txt+nrSpcSamples.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrEspMin.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrEspMax.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrAngInc.Value.ToString("0.00", INVARIANT)+";";
                txt=txt+nrRaio.Value.ToString("0.00", INVARIANT)+";";
                if (chkApagar.Checked){
                    txt=txt+"1";
                } else {
                    txt=txt+"0";
                }

                using (StreamWriter sw=new StreamWriter(SFD.FileName))
                {
                    sw.WriteLine(txt);
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Reads the first line of a chosen smoothing file back into the five controls and the
        /// checkbox, in the saved order, with the same failure cases as AE_LOAD_STATISTICS.
        /// </summary>
        public static void AE_LOAD_SMOOTHING(NumericUpDown nrSpcSamples, NumericUpDown nrEspMin, NumericUpDown nrEspMax,
		NumericUpDown nrAngInc, NumericUpDown nrRaio, CheckBox chkApagar)
        {

            using (OpenFileDialog OFD=new OpenFileDialog())
            {
                OFD.InitialDirectory=@"c:\teltano\agengine\config\SMO\";
                OFD.Filter="SMO Files (*.SMO)|*.SMO";
                OFD.FilterIndex=2;
                OFD.RestoreDirectory=true;

                if (OFD.ShowDialog()==DialogResult.OK)
                {
                    using (StreamReader sr=new StreamReader(OFD.FileName))
                    {
                        string[] texto=sr.ReadLine().Split(new char[]{';'});
                        nrSpcSamples.Value=Convert.ToDecimal(Convert.ToDouble(texto[0], INVARIANT));
                        nrEspMin.Value=Convert.ToDecimal(Convert.ToDouble(texto[1], INVARIANT));
                        nrEspMax.Value=Convert.ToDecimal(Convert.ToDouble(texto[2], INVARIANT));
                        nrAngInc.Value=Convert.ToDecimal(Convert.ToDouble(texto[3], INVARIANT));
                        nrRaio.Value=Convert.ToDecimal(Convert.ToDouble(texto[4], INVARIANT));
                        // Only a value equal to 1 checks the box, so "1" or "1.00" checks it and 0
                        // or any other number clears it; text that is not a number throws
                        // FormatException.
                        if (Convert.ToDouble(texto[5], INVARIANT)==1)
                        {
                            chkApagar.Checked=true;
                        } else {
                            chkApagar.Checked=false;
                        }
                        sr.Close();
                    }
                }
            }
        }
    }
}
