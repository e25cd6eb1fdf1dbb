/*
 * Edits a survey memorial: a start point (X east, Y north), a default angle type and a grid of
 * De/Até/Tipo/Ângulo/Distância rows, then hands the result back through AGENGINE._memorialRet. On
 * load the form restores a fixed default.mem file and runs check_dgMemo, which validates each row,
 * normalises its text, colours bad cells and rebuilds the static DADOS list that Desenhar returns.
 * verifica_angulo turns a bearing (RUM) or azimuth (AZM) into a counterclockwise angle from the
 * east axis, using GMS2DEC for degree-minute-second input. Every exit path (Sair, Escape,
 * Desenhar, Origem) and Zerar calls INFO_GRAVACAO first, so the grid is written back to the same
 * file the next load reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace AGE
{
    public partial class MEMORIAL : Form
    {
        /// <summary>
        /// Rows accepted by check_dgMemo, each holding eight strings: De, Até, type, normalised
        /// angle text, distance with four decimals, east-based angle with four decimals, display
        /// distance ("12.50 m") and display angle. Static, so it survives between openings of the
        /// form and is replaced wholesale on every check.
        /// </summary>
        public static List<List<string>> DADOS = new List<List<string>>();
        /// <summary>
        /// Start point handed in from outside as {X, Y}; -999 in either slot means "not set", and
        /// MEMORIAL_Load resets both slots to -999 after reading them.
        /// </summary>
        public static List<double> ORIGEM = new List<double>() { -999, -999 };
        public static string ARQUIVO = "";

        public MEMORIAL()
        {
            InitializeComponent();
        }

        private void radioButton3_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sair button: saves the grid, returns code 0 and closes with Cancel; ProcessDialogKey
        /// repeats these steps for Escape.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            INFO_GRAVACAO();
            AGENGINE._memorialRet = new MEMORIAL_RET { RETURN = 0 };
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void RESTAURAR_DADOS(string ARQ)
        {
            if (File.Exists(ARQ))
            {
                string[] CONTEUDO = File.ReadAllLines(ARQ);

                nrX.Value = Convert.ToDecimal(Convert.ToDouble(CONTEUDO[0]));
                nrY.Value = Convert.ToDecimal(Convert.ToDouble(CONTEUDO[1]));
                // Only RUM and AZM select a radio button; any other third line leaves the designer
                // default (Azimute) checked.
                if(CONTEUDO[2].Trim().ToUpper()=="RUM")
                {
                    rbRumo.Checked = true;
                }
                if (CONTEUDO[2].Trim().ToUpper() == "AZM")
                {
                    rbAzimute.Checked = true;
                }

                // The grid is emptied before refilling so repeated loads do not append to old
                // rows.
                dgMemo.Rows.Clear();
                dgMemo.DataSource = null;
                dgMemo.Update();

                for (int i = 3; i < CONTEUDO.Length; i ++)
                {
                    // Blank lines are skipped; every other line needs at least five ';'-separated
                    // parts, and the trailing ';' written by INFO_GRAVACAO yields an empty sixth
                    // part that is ignored.
                    if(CONTEUDO[i].Trim()!="")
                    {
                        int LINHA = dgMemo.Rows.Add();
                        string[] PART = CONTEUDO[i].Split(';');

                        // Cells receive raw strings here; check_dgMemo validates and reformats
                        // them afterwards.
                        dgMemo.Rows[LINHA].Cells[0].Value = PART[0];
                        dgMemo.Rows[LINHA].Cells[1].Value = PART[1];
                        dgMemo.Rows[LINHA].Cells[2].Value = PART[2];
                        dgMemo.Rows[LINHA].Cells[3].Value = PART[3];
                        dgMemo.Rows[LINHA].Cells[4].Value = PART[4];
                    }
                }
            }
        }

        private void MEMORIAL_Load(object sender, EventArgs e)
        {
            // Order matters: the saved file fills the grid and origin first, check_dgMemo then
            // rebuilds DADOS from it, and only afterwards may an externally set ORIGEM override
            // the file's coordinates.
            RESTAURAR_DADOS(@"C:\Tecgraf\AgEngine\CONFIG\MEM\default.mem");

            check_dgMemo();

            if (DADOS.Count > 0)
            {
                btnDesenhar.Enabled = true;
            }
            else
            {
                btnDesenhar.Enabled = false;
            }

            // An origin passed in by setting ORIGEM wins over the saved X/Y; clearing it
            // afterwards means the next opening falls back to the file unless ORIGEM is set again.
            if (ORIGEM[0] != -999 && ORIGEM[1] != -999)
            {
                nrX.Value = Convert.ToDecimal(ORIGEM[0]);
                nrY.Value = Convert.ToDecimal(ORIGEM[1]);
            }
            ORIGEM[0] = -999;
            ORIGEM[1] = -999;
        }

        private void radioButton4_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Escape with no modifier keys behaves like the Sair button (save, code 0, Cancel); the
        /// key is still passed on to the base handler.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((ModifierKeys == Keys.None) && (keyData == Keys.Escape))
            {
                INFO_GRAVACAO();
                AGENGINE._memorialRet = new MEMORIAL_RET { RETURN = 0 };
                DialogResult = DialogResult.Cancel;
                Close();
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Revalidates the whole grid after every cell edit, so DADOS and the Desenhar button
        /// always reflect the latest committed values.
        /// </summary>
        private void dgMemo_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            check_dgMemo();
        }

        private void dgMemo_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {

        }

        private void dgMemo_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {

        }

        /// <summary>
        /// Returns code 1 with the DADOS built by the last check_dgMemo and the origin currently
        /// shown in the numeric boxes, closing with OK.
        /// </summary>
        private void btnDesenhar_Click(object sender, EventArgs e)
        {
            INFO_GRAVACAO();
            AGENGINE._memorialRet = new MEMORIAL_RET { RETURN = 1, DADOS = DADOS, ORIGEM = new List<double> { Convert.ToDouble(nrX.Value), Convert.ToDouble(nrY.Value) } };
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Rebuilds DADOS from scratch on each call; only rows with no errors are added, so DADOS
        /// may hold fewer entries than the grid has rows.
        /// </summary>
        private void check_dgMemo()
        {
            DADOS = new List<List<string>>();
            bool chkAng = false;
            string NEWVAL = "";
            double Angulo = -1;
            
            // Stops one short of Rows.Count to skip the grid's trailing new-row placeholder.
            for (int i = 0; i < dgMemo.Rows.Count - 1; i++)
            {
                List<int> erros = new List<int>();
                if (dgMemo.Rows[i].Cells[0].Value == null)
                {
                    erros.Add(0);
                }
                else
                {
                    try
                    {
                        // De and Até must parse as whole numbers; "3" passes, "3.5" or "A" marks
                        // the cell as an error.
                        Convert.ToInt32(dgMemo.Rows[i].Cells[0].Value.ToString());
                    }
                    catch
                    {
                        erros.Add(0);
                    }
                }
                if (dgMemo.Rows[i].Cells[1].Value == null)
                {
                    erros.Add(1);
                }
                else
                {
                    try
                    {
                        Convert.ToInt32(dgMemo.Rows[i].Cells[1].Value.ToString());
                    }
                    catch
                    {
                        erros.Add(1);
                    }
                }
                // A missing type also marks the angle as bad, since the angle cannot be
                // interpreted without it.
                if (dgMemo.Rows[i].Cells[2].Value == null)
                {
                    erros.Add(2);
                    erros.Add(3);
                }
                else if (dgMemo.Rows[i].Cells[3].Value == null)
                {
                    erros.Add(3);                    
                }
                else
                { 
                    (chkAng, NEWVAL, Angulo) = verifica_angulo(dgMemo.Rows[i].Cells[3].Value.ToString().Trim(), dgMemo.Rows[i].Cells[2].Value.ToString().Trim().ToUpper());

                    // The cell is overwritten with the normalised text even when the check fails;
                    // in that case verifica_angulo hands back the trimmed input unchanged.
                    dgMemo.Rows[i].Cells[3].Value = NEWVAL;

                    if (!chkAng)
                    {
                        erros.Add(3);
                    }
                }
                if (dgMemo.Rows[i].Cells[4].Value == null)
                {
                    erros.Add(4);
                }
                else
                {
                    try
                    {
                        Convert.ToDouble(dgMemo.Rows[i].Cells[4].Value.ToString());
                        // Valid distances are rewritten with four decimals, e.g. "12.5" becomes
                        // "12.5000".
                        dgMemo.Rows[i].Cells[4].Value = Convert.ToDouble(dgMemo.Rows[i].Cells[4].Value.ToString()).ToString("0.0000");
                    }
                    catch
                    {
                        erros.Add(4);
                    }
                }
                // A row with any error turns light green as a whole and its bad cells are then
                // painted light pink; valid rows are reset to white.
                Color CORZIN = Color.White;
                if (erros.Count > 0)
                {
                    CORZIN = Color.LightGreen;
                }
                for (int y = 0; y < 5; y++)
                {
                    dgMemo.Rows[i].Cells[y].Style.BackColor = CORZIN;
                }

                if (erros.Count > 0)
                {
                    foreach (int x in erros)
                    {
                        dgMemo.Rows[i].Cells[x].Style.BackColor = Color.LightPink;
                    }   
                }
                else
                {
                    try
                    {
                        string DISTANCIA = Convert.ToDouble(dgMemo.Rows[i].Cells[4].Value.ToString()).ToString("0.00") + " m";
                        string ANGULO = dgMemo.Rows[i].Cells[3].Value.ToString();
                        // The display angle is chosen by how many space-separated parts the
                        // normalised text has: "45.0000" gives "45.00°", "30.0000 NE" gives
                        // "30.00° NE", "30 15 10" gives 30°15'10" and a fourth part is appended
                        // after the seconds.
                        string[] ANGCHK = ANGULO.Split(' ');
                        if (ANGCHK.Length == 1)
                        {
                            ANGULO = Convert.ToDouble(ANGCHK[0]).ToString("0.00") + "°";
                        }
                        if (ANGCHK.Length == 2)
                        {
                            ANGULO = Convert.ToDouble(ANGCHK[0]).ToString("0.00") + "° " + ANGCHK[1];
                        }
                        if (ANGCHK.Length == 3)
                        {
                            ANGULO = ANGCHK[0] + "°" + ANGCHK[1] + "'" + ANGCHK[2] + "\"";
                        }
                        if (ANGCHK.Length == 4)
                        {
                            ANGULO = ANGCHK[0] + "°" + ANGCHK[1] + "'" + ANGCHK[2] + "\" " + ANGCHK[3];
                        }
                        // Angulo still holds the value verifica_angulo produced for this row,
                        // because rows with an angle error never reach this branch.
                        DADOS.Add(new List<string> { dgMemo.Rows[i].Cells[0].Value.ToString(), dgMemo.Rows[i].Cells[1].Value.ToString(), dgMemo.Rows[i].Cells[2].Value.ToString(), dgMemo.Rows[i].Cells[3].Value.ToString(), dgMemo.Rows[i].Cells[4].Value.ToString(), Angulo.ToString("0.0000"), DISTANCIA, ANGULO });
                    }
                    catch
                    {

                    }
                }                
            }

            if (DADOS.Count > 0)
            {
                btnDesenhar.Enabled = true;
            }
            else
            {
                btnDesenhar.Enabled = false;
            }
        }

        /// <summary>
        /// Serialises the origin, default type and grid into lines, writes them to default.mem
        /// (creating the folder if needed, replacing the file) and returns the same lines.
        /// </summary>
        private List<string> INFO_GRAVACAO()
        {
            List<string> MEMO = new List<string>();
            MEMO.Add(Convert.ToDouble(nrX.Value).ToString("0.00"));
            MEMO.Add(Convert.ToDouble(nrY.Value).ToString("0.00"));
            // Only the Rumo and Azimute buttons write a type line, so the third line is RUM or AZM
            // only while one of those two is checked.
            if(rbRumo.Checked)
            {
                MEMO.Add("RUM");
            }
            if (rbAzimute.Checked)
            {
                MEMO.Add("AZM");
            }
            for (int y = 0; y < dgMemo.Rows.Count; y++)
            {
                string MEMOREG = "";
                // Null cells become empty fields so each row line always has five ';'-terminated
                // fields in column order.
                if (dgMemo.Rows[y].Cells[0].Value != null)
                {
                    MEMOREG = MEMOREG + dgMemo.Rows[y].Cells[0].Value.ToString() + ";";
                }
                else
                {
                    MEMOREG = MEMOREG + ";";
                }
                if (dgMemo.Rows[y].Cells[1].Value != null)
                {
                    MEMOREG = MEMOREG + dgMemo.Rows[y].Cells[1].Value.ToString() + ";";
                }
                else
                {
                    MEMOREG = MEMOREG + ";";
                }
                if (dgMemo.Rows[y].Cells[2].Value != null)
                {
                    MEMOREG = MEMOREG + dgMemo.Rows[y].Cells[2].Value.ToString() + ";";
                }
                else
                {
                    MEMOREG = MEMOREG + ";";
                }
                if (dgMemo.Rows[y].Cells[3].Value != null)
                {
                    MEMOREG = MEMOREG + dgMemo.Rows[y].Cells[3].Value.ToString() + ";";
                }
                else
                {
                    MEMOREG = MEMOREG + ";";
                }
                if (dgMemo.Rows[y].Cells[4].Value != null)
                {
                    MEMOREG = MEMOREG + dgMemo.Rows[y].Cells[4].Value.ToString() + ";";
                }
                else
                {
                    MEMOREG = MEMOREG + ";";
                }

                // Rows with every cell empty, such as the new-row placeholder, produce ";;;;;" and
                // are not saved.
                if (MEMOREG != ";;;;;")
                {
                    MEMO.Add(MEMOREG);
                }
            }
            
            if (!Directory.Exists(@"C:\Tecgraf\AgEngine\CONFIG\MEM"))
            {
                Directory.CreateDirectory(@"C:\Tecgraf\AgEngine\CONFIG\MEM");
            }
            using (StreamWriter writer = new StreamWriter(@"C:\Tecgraf\AgEngine\CONFIG\MEM\default.mem"))
            {
                foreach (string linha in MEMO)
                {
                    if (linha.Trim().Length > 0)
                    {
                        writer.WriteLine(linha);
                    }
                }
            }

            return MEMO;
        }

        /// <summary>
        /// Returns (valid, normalised text, angle): the angle is measured counterclockwise from the
        /// east (X) axis in degrees, and stays -1 with valid false when the text does not match the
        /// type's format or range. Parts are split on spaces and upper-cased.
        /// </summary>
        private (bool,string,double) verifica_angulo(string VALTXT, string TIPO)
        {
            bool CHK = false;
            string RET1 = VALTXT;
            double numberRet = -1;

            string[] PARTS = VALTXT.Split(' ');
            List<string> VALSEP = new List<string>();
            foreach (string part in PARTS)
            {
                if (part.Trim().Length > 0)
                {
                    VALSEP.Add(part.Trim().ToUpper());
                }
            }

            if (TIPO.ToUpper().Trim()=="RUM")
            {
                // RUM as degrees, minutes, seconds and quadrant, e.g. "30 15 36 NE". The
                // normalised text rounds each part to a whole number, while the angle uses the
                // unrounded values.
                if (VALSEP.Count == 4)
                {
                    try
                    {
                        string G = Convert.ToDouble(VALSEP[0]).ToString("0");
                        string M = Convert.ToDouble(VALSEP[1]).ToString("0");
                        string S = Convert.ToDouble(VALSEP[2]).ToString("0");
                        string DIR = VALSEP[3];
                        double convert = GMS2DEC(Convert.ToDouble(VALSEP[0]), Convert.ToDouble(VALSEP[1]), Convert.ToDouble(VALSEP[2]));

                        // A bearing must lie between 0 and 90 degrees and carry one of NE, NO, SE
                        // or SO; anything else leaves the result invalid.
                        if (convert <= 90 && convert >= 0)
                        {
                            if (DIR == "NE" || DIR == "NO" || DIR == "SE" || DIR == "SO")
                            {
                                // Quadrant to east-based angle: NE 30 gives 60, NO 30 gives 120,
                                // SE 30 gives 300, SO 30 gives 240.
                                switch (DIR)
                                {
                                    case "NE":
                                        numberRet = 90 - convert;
                                        break;
                                    case "NO":
                                        numberRet = 90 + convert;
                                        break;
                                    case "SE":
                                        numberRet = 270 + convert;
                                        break;
                                    case "SO":
                                        numberRet = 270 - convert;
                                        break;
                                }

                                CHK = true;
                                RET1 = G + " " + M + " " + S + " " + DIR;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // RUM as decimal degrees and quadrant, e.g. "45.5 SO", normalised to four decimals
                // ("45.5000 SO").
                if (VALSEP.Count == 2)
                {
                    try
                    {
                        string GR = Convert.ToDouble(VALSEP[0]).ToString("0.0000");
                        string DIR = VALSEP[1];
                        double convert = Convert.ToDouble(VALSEP[0]);
                        if (convert <= 90 && convert >= 0)
                        {
                            if (DIR == "NE" || DIR == "NO" || DIR == "SE" || DIR == "SO")
                            {
                                switch (DIR)
                                {
                                    case "NE":
                                        numberRet = 90 - convert;
                                        break;
                                    case "NO":
                                        numberRet = 90 + convert;
                                        break;
                                    case "SE":
                                        numberRet = 270 + convert;
                                        break;
                                    case "SO":
                                        numberRet = 270 - convert;
                                        break;
                                }

                                CHK = true;
                                RET1 = GR + " " + DIR;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (TIPO.ToUpper().Trim() == "AZM")
            {
                // AZM as degrees, minutes and seconds with no quadrant, e.g. "120 0 0"; the total
                // must be between 0 and 360.
                if (VALSEP.Count == 3)
                {
                    try
                    {
                        string G = Convert.ToDouble(VALSEP[0]).ToString("0");
                        string M = Convert.ToDouble(VALSEP[1]).ToString("0");
                        string S = Convert.ToDouble(VALSEP[2]).ToString("0");
                        double convert = GMS2DEC(Convert.ToDouble(VALSEP[0]), Convert.ToDouble(VALSEP[1]), Convert.ToDouble(VALSEP[2]));

                        if (convert <= 360 && convert >= 0)
                        {
                            // Turns a clockwise-from-north azimuth into a
                            // counterclockwise-from-east angle: 30 gives 60, 120 gives 330, 200
                            // gives 250, 300 gives 150, and 360 gives 90 like 0.
                            if (convert <= 90)
                            {
                                convert = 90 - convert;
                            }
                            else if (convert > 90 && convert <= 180)
                            {
                                convert = 360 - (convert - 90);
                            }
                            else if (convert > 180 && convert <= 270)
                            {
                                convert = 270 - (convert - 180);
                            }
                            else if (convert > 270)
                            {
                                convert = 180 - (convert - 270);
                            }

                            numberRet = convert;
                            CHK = true;
                            RET1 = G + " " + M + " " + S;
                        }
                    }
                    catch
                    {
                    }                   
                }
                // AZM as a single decimal value, normalised to four decimals and converted through
                // the same four ranges as the DMS form.
                if (VALSEP.Count == 1)
                {
                    try
                    {
                        string GR = Convert.ToDouble(VALSEP[0]).ToString("0.0000");
                        double convert = Convert.ToDouble(VALSEP[0]);
                        if (convert <= 360 && convert >= 0)
                        {
                            if (convert <= 90)
                            {
                                convert = 90 - convert;
                            }
                            else if (convert > 90 && convert <= 180)
                            {
                                convert = 360 - (convert - 90);
                            }
                            else if (convert > 180 && convert <= 270)
                            {
                                convert = 270 - (convert - 180);
                            }
                            else if (convert > 270)
                            {
                                convert = 180 - (convert - 270);
                            }

                            numberRet = convert;
                            CHK = true;
                            RET1 = GR;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return (CHK,RET1, numberRet);   
        }

        /// <summary>
        /// Degrees, minutes and seconds to decimal degrees: 30, 15, 36 gives 30 + 0.25 + 0.01 =
        /// 30.26.
        /// </summary>
        private double GMS2DEC(double G, double M, double S)
        {
            return G + M / 60 + S / 3600;
        }        

        private void dgMemo_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Prefills the type cell of the entered row with the default type picked by the radio
        /// buttons, leaving an existing value untouched; Interno Horizontal maps to "RUM" and
        /// Interno Invertido to "INV".
        /// </summary>
        private void dgMemo_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            string TIP_DEFAULT = "";
            if (rbRumo.Checked)
            {
                TIP_DEFAULT = "RUM";
            }
            if (rbAzimute.Checked)
            {
                TIP_DEFAULT = "AZM";
            }
            if (rbHor.Checked)
            {
                TIP_DEFAULT = "RUM";
            }
            if (rbInv.Checked)
            {
                TIP_DEFAULT = "INV";
            }
            // Uses CurrentCell's row, which is the row just entered when this event fires.
            if(dgMemo.Rows[dgMemo.CurrentCell.RowIndex].Cells[2].Value == null)
            {
                dgMemo.Rows[dgMemo.CurrentCell.RowIndex].Cells[2].Value = TIP_DEFAULT;
            }
        }

        private void dgMemo_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Clears ORIGEM, saves the grid and returns code 2 with OK; because ORIGEM is cleared
        /// here, only a value stored in it before the next opening will replace the saved X/Y.
        /// </summary>
        private void btnOrigem_Click(object sender, EventArgs e)
        {
            ORIGEM[0] = -999;
            ORIGEM[1] = -999;
            INFO_GRAVACAO();
            AGENGINE._memorialRet = new MEMORIAL_RET { RETURN = 2 };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnNovo_Click(object sender, EventArgs e)
        {
            // After confirmation the grid and DADOS are emptied and saved, so the next load
            // restores an empty memorial with the current origin and type.
            if(MessageBox.Show("\nDeseja Zerar o Memorial?", "Memorial", MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes)
            {
                dgMemo.Rows.Clear();
                dgMemo.Update();
                DADOS = new List<List<string>>();

                INFO_GRAVACAO();
            }
        }
    }
}
