/*
 * Runs a modal settings dialog for the terrain model. On load it copies the string settings in
 * AGE_DTM_PARAMETERS into checkboxes and numeric fields. Each button, and a bare Escape, stores a
 * snapshot of all those controls in a new DTM_RET in AGENGINE._dtmRet and then closes the form.
 * The snapshot's RETURN code tells the caller which action closed the dialog. DialogResult is
 * Cancel for the plain exit and OK for update, reset, remove, add and boundary selection. This
 * form only reads AGE_DTM_PARAMETERS and never writes it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace AGE
{
    /// <summary>
    /// Keeps no state of its own beyond its controls; results leave only through AGENGINE._dtmRet
    /// and DialogResult.
    /// </summary>
    public class DTM : Form
    {
        /// <summary>
        /// Disposed only when non-null; InitializeComponent here never assigns it.
        /// </summary>
        private IContainer components;
        private Panel panel1;
        private Button btnSair;
        private TabControl tabDTM;
        private TabPage pageSuperficie;
        private TabPage pageTematicos;
        private TabPage pageEstatisticas;
        private TabPage pageAnalises;
        private CheckBox chkTriangulos;
        private CheckBox chkLimites;
        private CheckBox chkSetas;
        private CheckBox chkDeclividades;
        private CheckBox chkElevacoes;
        private CheckBox chkPontos;
        private CheckBox chkCurvas;
        private Button btnSelLim;
        private CheckBox chkCortarTri;
        private CheckBox chkLimitarTri;
        private NumericUpDown nrMaxTri;
        private GroupBox grpPerfil;
        private GroupBox grpChuva;
        private GroupBox grpDefSup;
        private Button btnAddPts;
        private Button btnRemPts;
        private Label lblEspCurvas;
        private NumericUpDown nrMestras;
        private NumericUpDown nrDVCurvas;
        private Label lblMestras;
        private Button btnResetPts;
        private Label lblQtPoints;
        private Button btnAtualizar;
        private CheckBox chkMedSetas;
        private NumericUpDown nrMedSetas;

        /// <summary>
        /// Fourteen settings stored as strings and matched by position. Indexes 0 to 6 drive the
        /// Limites, Pontos, Triângulos, Curvas, Elevações, Declividades and Setas boxes. Indexes 7
        /// and 8 hold the triangle-size limit flag and its value, 9 the manual boundary flag, 10
        /// the contour spacing and 11 the master-contour interval. Indexes 12 and 13 hold the
        /// fixed-arrow-size flag and its value.
        /// </summary>
        public static List<string> AGE_DTM_PARAMETERS = new List<string> { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static CultureInfo INVARIANT = CultureInfo.InvariantCulture;

        public DTM()
        {
            // This applies to the whole UI thread, not just this form, and it runs before
            // DTM_Load. Because of it, Convert.ToDecimal there reads a stored "2.5" as 2.5. Under
            // a culture that uses a comma for decimals, the dot would be taken as a group
            // separator and the result would be 25.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            InitializeComponent();
        }

        private void DTM_Load(object sender, EventArgs e)
        {
            // Replaces the designer placeholder text with the current count of
            // AGENGINE.AGE_TERRAIN_POINTS; the count is read once, at load.
            lblQtPoints.Text = "Quantidade de Pontos: " + AGENGINE.AGE_TERRAIN_POINTS.Count.ToString("0");

            // Any value other than exactly "1", including the initial empty strings, leaves the
            // box unchecked.
            if (AGE_DTM_PARAMETERS[0] == "1")
            {
                chkLimites.Checked = true;
            }
            else
            {
                chkLimites.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[1] == "1")
            {
                chkPontos.Checked = true;
            }
            else
            {
                chkPontos.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[2] == "1")
            {
                chkTriangulos.Checked = true;
            }
            else
            {
                chkTriangulos.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[3] == "1")
            {
                chkCurvas.Checked = true;
            }
            else
            {
                chkCurvas.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[4] == "1")
            {
                chkElevacoes.Checked = true;
            }
            else
            {
                chkElevacoes.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[5] == "1")
            {
                chkDeclividades.Checked = true;
            }
            else
            {
                chkDeclividades.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[6] == "1")
            {
                chkSetas.Checked = true;
            }
            else
            {
                chkSetas.Checked = false;
            }

            // Checking this box fires chkLimitarTri_CheckedChanged, which is already wired by
            // InitializeComponent, so nrMaxTri's enabled state follows the loaded flag. Indexes 9
            // and 12 work the same way for btnSelLim and nrMedSetas.
            if (AGE_DTM_PARAMETERS[7] == "1")
            {
                chkLimitarTri.Checked = true;
            }
            else
            {
                chkLimitarTri.Checked = false;
            }

            // An empty entry keeps the designer default. Otherwise, an unparsable string makes
            // Convert.ToDecimal throw FormatException. A value outside Minimum..Maximum makes
            // NumericUpDown.Value throw ArgumentOutOfRangeException. Either exception stops the
            // remaining assignments in this method.
            if (AGE_DTM_PARAMETERS[8] != "")
            {
                // Accepted range here is 1 to 500; the default is 50.
                nrMaxTri.Value = Convert.ToDecimal(AGE_DTM_PARAMETERS[8]);
            }

            if (AGE_DTM_PARAMETERS[9] == "1")
            {
                chkCortarTri.Checked = true;
            }
            else
            {
                chkCortarTri.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[10] != "")
            {
                // Accepted range is 1 to 500; the default is 1.
                nrDVCurvas.Value = Convert.ToDecimal(AGE_DTM_PARAMETERS[10]);
            }

            if (AGE_DTM_PARAMETERS[11] != "")
            {
                // Accepted range is 2 to 1000; the default is 5.
                nrMestras.Value = Convert.ToDecimal(AGE_DTM_PARAMETERS[11]);
            }

            if (AGE_DTM_PARAMETERS[12] == "1")
            {
                chkMedSetas.Checked = true;
            }
            else
            {
                chkMedSetas.Checked = false;
            }

            if (AGE_DTM_PARAMETERS[13] != "")
            {
                // Accepted range is 0.5 to 500; the default is 1.
                nrMedSetas.Value = Convert.ToDecimal(AGE_DTM_PARAMETERS[13]);
            }
        }

        /// <summary>
        /// A bare Escape acts exactly like btnSair, giving RETURN 0 and Cancel. Escape with Shift,
        /// Ctrl or Alt held falls through untouched. The base call still runs after Close.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((ModifierKeys == Keys.None) && (keyData == Keys.Escape))
            {
                // IMESTRAS goes through Convert.ToInt32, which rounds half to even. ARROWSZ keeps
                // its fraction, so an arrow size of 0.5 stays 0.5.
                AGENGINE._dtmRet = new DTM_RET
                {
                    LIMTRI = chkLimitarTri.Checked,
                    MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                    DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                    IMESTRAS = Convert.ToInt32(nrMestras.Value),
                    SELLIM = chkCortarTri.Checked,
                    SHOW_LIM = chkLimites.Checked,
                    SHOW_TRI = chkTriangulos.Checked,
                    SHOW_CUR = chkCurvas.Checked,
                    SHOW_PTS = chkPontos.Checked,
                    SHOW_ELE = chkElevacoes.Checked,
                    SHOW_DEC = chkDeclividades.Checked,
                    SHOW_SET = chkSetas.Checked,
                    FIXARROWSZ = chkMedSetas.Checked,
                    ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                    RETURN = 0
                };
                DialogResult = DialogResult.Cancel;
                Close();
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Every action builds this same snapshot and differs only in RETURN and DialogResult.
        /// Values from disabled fields such as nrMaxTri are still copied. The LIMTRI, SELLIM and
        /// FIXARROWSZ flags tell the reader whether to use them.
        /// </summary>
        private void btnSair_Click(object sender, EventArgs e)
        {
            AGENGINE._dtmRet = new DTM_RET
            {
                LIMTRI = chkLimitarTri.Checked,
                MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                IMESTRAS = Convert.ToInt32(nrMestras.Value),
                SELLIM = chkCortarTri.Checked,
                SHOW_LIM = chkLimites.Checked,
                SHOW_TRI = chkTriangulos.Checked,
                SHOW_CUR = chkCurvas.Checked,
                SHOW_PTS = chkPontos.Checked,
                SHOW_ELE = chkElevacoes.Checked,
                SHOW_DEC = chkDeclividades.Checked,
                SHOW_SET = chkSetas.Checked,
                FIXARROWSZ = chkMedSetas.Checked,
                ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                RETURN = 0
            };
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// InitializeComponent wires this handler to btnRemPts (Remover). It reports RETURN 3 with
        /// OK.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            AGENGINE._dtmRet = new DTM_RET
            {
                LIMTRI = chkLimitarTri.Checked,
                MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                IMESTRAS = Convert.ToInt32(nrMestras.Value),
                SELLIM = chkCortarTri.Checked,
                SHOW_LIM = chkLimites.Checked,
                SHOW_TRI = chkTriangulos.Checked,
                SHOW_CUR = chkCurvas.Checked,
                SHOW_PTS = chkPontos.Checked,
                SHOW_ELE = chkElevacoes.Checked,
                SHOW_DEC = chkDeclividades.Checked,
                SHOW_SET = chkSetas.Checked,
                FIXARROWSZ = chkMedSetas.Checked,
                ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                RETURN = 3
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Reports RETURN 4 with OK.
        /// </summary>
        private void btnAddPts_Click(object sender, EventArgs e)
        {
            AGENGINE._dtmRet = new DTM_RET
            {
                LIMTRI = chkLimitarTri.Checked,
                MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                IMESTRAS = Convert.ToInt32(nrMestras.Value),
                SELLIM = chkCortarTri.Checked,
                SHOW_LIM = chkLimites.Checked,
                SHOW_TRI = chkTriangulos.Checked,
                SHOW_CUR = chkCurvas.Checked,
                SHOW_PTS = chkPontos.Checked,
                SHOW_ELE = chkElevacoes.Checked,
                SHOW_DEC = chkDeclividades.Checked,
                SHOW_SET = chkSetas.Checked,
                FIXARROWSZ = chkMedSetas.Checked,
                ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                RETURN = 4
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// nrMaxTri starts disabled in InitializeComponent, so this handler is the only thing here
        /// that enables it. Unchecking the box disables the field but keeps its value.
        /// </summary>
        private void chkLimitarTri_CheckedChanged(object sender, EventArgs e)
        {
            if (chkLimitarTri.Checked == true)
            {
                nrMaxTri.Enabled = true;
            }
            else
            {
                nrMaxTri.Enabled = false;
            }
        }

        /// <summary>
        /// btnSelLim starts disabled, so boundary selection (RETURN 5) is reachable only while this
        /// box is checked.
        /// </summary>
        private void chkCortarTri_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCortarTri.Checked == true)
            {
                btnSelLim.Enabled = true;
            }
            else
            {
                btnSelLim.Enabled = false;
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Answering No returns without touching _dtmRet or closing, so the dialog stays open.
        /// Answering Yes reports RETURN 2 with OK.
        /// </summary>
        private void btnResetPts_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Realmente deseja descartar todos os pontos da superfície?", "Resetar Superfície", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                AGENGINE._dtmRet = new DTM_RET
                {
                    LIMTRI = chkLimitarTri.Checked,
                    MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                    DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                    IMESTRAS = Convert.ToInt32(nrMestras.Value),
                    SELLIM = chkCortarTri.Checked,
                    SHOW_LIM = chkLimites.Checked,
                    SHOW_TRI = chkTriangulos.Checked,
                    SHOW_CUR = chkCurvas.Checked,
                    SHOW_PTS = chkPontos.Checked,
                    SHOW_ELE = chkElevacoes.Checked,
                    SHOW_DEC = chkDeclividades.Checked,
                    SHOW_SET = chkSetas.Checked,
                    FIXARROWSZ = chkMedSetas.Checked,
                    ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                    RETURN = 2
                };
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Reports RETURN 1 with OK.
        /// </summary>
        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            AGENGINE._dtmRet = new DTM_RET
            {
                LIMTRI = chkLimitarTri.Checked,
                MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                IMESTRAS = Convert.ToInt32(nrMestras.Value),
                SELLIM = chkCortarTri.Checked,
                SHOW_LIM = chkLimites.Checked,
                SHOW_TRI = chkTriangulos.Checked,
                SHOW_CUR = chkCurvas.Checked,
                SHOW_PTS = chkPontos.Checked,
                SHOW_ELE = chkElevacoes.Checked,
                SHOW_DEC = chkDeclividades.Checked,
                SHOW_SET = chkSetas.Checked,
                FIXARROWSZ = chkMedSetas.Checked,
                ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                RETURN = 1
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Reports RETURN 5 with OK. The snapshot's SELLIM is always true here, since the button is
        /// enabled only while chkCortarTri is checked.
        /// </summary>
        private void btnSelLim_Click(object sender, EventArgs e)
        {
            AGENGINE._dtmRet = new DTM_RET
            {
                LIMTRI = chkLimitarTri.Checked,
                MAXTRI = Convert.ToDouble(nrMaxTri.Value),
                DVCURVAS = Convert.ToDouble(nrDVCurvas.Value),
                IMESTRAS = Convert.ToInt32(nrMestras.Value),
                SELLIM = chkCortarTri.Checked,
                SHOW_LIM = chkLimites.Checked,
                SHOW_TRI = chkTriangulos.Checked,
                SHOW_CUR = chkCurvas.Checked,
                SHOW_PTS = chkPontos.Checked,
                SHOW_ELE = chkElevacoes.Checked,
                SHOW_DEC = chkDeclividades.Checked,
                SHOW_SET = chkSetas.Checked,
                FIXARROWSZ = chkMedSetas.Checked,
                ARROWSZ = Convert.ToDouble(nrMedSetas.Value),
                RETURN = 5
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void chkLimites_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkPontos_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkTriangulos_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkCurvas_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkElevacoes_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkDeclividades_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkSetas_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void nrMaxTri_ValueChanged(object sender, EventArgs e)
        {

        }

        private void nrDVCurvas_ValueChanged(object sender, EventArgs e)
        {

        }

        private void nrMestras_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Same pattern as chkLimitarTri_CheckedChanged: nrMedSetas starts disabled and is usable
        /// only while fixed-size arrows are chosen.
        /// </summary>
        private void chkMedSetas_CheckedChanged(object sender, EventArgs e)
        {
            if (chkMedSetas.Checked == true)
            {
                nrMedSetas.Enabled = true;
            }
            else
            {
                nrMedSetas.Enabled = false;
            }
        }

        /// <summary>
        /// Standard designer disposal; because components stays null, only the base class disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the Superfície page holds working controls; the other pages and the two Análises
        /// group boxes are empty. In the decimal constructors, {25,0,0,131072} means 25 with scale
        /// 2, so the increments are 0.25. nrMedSetas's minimum {5,0,0,65536} means 5 with scale 1,
        /// which is 0.5. nrMestras sets no DecimalPlaces, so it shows whole numbers. ControlBox is
        /// false, so the title bar has no close button, and the buttons and Escape are the normal
        /// ways out.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.btnAtualizar = new Button();
            this.btnSair = new Button();
            this.tabDTM = new TabControl();
            this.pageSuperficie = new TabPage();
            this.lblMestras = new Label();
            this.lblEspCurvas = new Label();
            this.nrMestras = new NumericUpDown();
            this.nrDVCurvas = new NumericUpDown();
            this.grpDefSup = new GroupBox();
            this.lblQtPoints = new Label();
            this.btnResetPts = new Button();
            this.btnRemPts = new Button();
            this.btnAddPts = new Button();
            this.btnSelLim = new Button();
            this.chkCortarTri = new CheckBox();
            this.chkLimitarTri = new CheckBox();
            this.nrMaxTri = new NumericUpDown();
            this.chkLimites = new CheckBox();
            this.chkTriangulos = new CheckBox();
            this.chkSetas = new CheckBox();
            this.chkCurvas = new CheckBox();
            this.chkDeclividades = new CheckBox();
            this.chkElevacoes = new CheckBox();
            this.chkPontos = new CheckBox();
            this.pageTematicos = new TabPage();
            this.pageEstatisticas = new TabPage();
            this.pageAnalises = new TabPage();
            this.grpPerfil = new GroupBox();
            this.grpChuva = new GroupBox();
            this.chkMedSetas = new CheckBox();
            this.nrMedSetas = new NumericUpDown();
            this.panel1.SuspendLayout();
            this.tabDTM.SuspendLayout();
            this.pageSuperficie.SuspendLayout();
            ((ISupportInitialize)(this.nrMestras)).BeginInit();
            ((ISupportInitialize)(this.nrDVCurvas)).BeginInit();
            this.grpDefSup.SuspendLayout();
            ((ISupportInitialize)(this.nrMaxTri)).BeginInit();
            this.pageAnalises.SuspendLayout();
            ((ISupportInitialize)(this.nrMedSetas)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAtualizar);
            this.panel1.Controls.Add(this.btnSair);
            this.panel1.Controls.Add(this.tabDTM);
            this.panel1.Location = new Point(4, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(785, 470);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
            // 
            // btnAtualizar
            // 
            this.btnAtualizar.Location = new Point(484, 414);
            this.btnAtualizar.Name = "btnAtualizar";
            this.btnAtualizar.Size = new Size(187, 36);
            this.btnAtualizar.TabIndex = 5;
            this.btnAtualizar.Text = "Atualizar";
            this.btnAtualizar.UseVisualStyleBackColor = true;
            this.btnAtualizar.Click += new EventHandler(this.btnAtualizar_Click);
            // 
            // btnSair
            // 
            this.btnSair.Location = new Point(677, 414);
            this.btnSair.Name = "btnSair";
            this.btnSair.Size = new Size(94, 36);
            this.btnSair.TabIndex = 1;
            this.btnSair.Text = "Sair";
            this.btnSair.UseVisualStyleBackColor = true;
            this.btnSair.Click += new EventHandler(this.btnSair_Click);
            // 
            // tabDTM
            // 
            this.tabDTM.Appearance = TabAppearance.FlatButtons;
            this.tabDTM.Controls.Add(this.pageSuperficie);
            this.tabDTM.Controls.Add(this.pageTematicos);
            this.tabDTM.Controls.Add(this.pageEstatisticas);
            this.tabDTM.Controls.Add(this.pageAnalises);
            this.tabDTM.Location = new Point(8, 9);
            this.tabDTM.Multiline = true;
            this.tabDTM.Name = "tabDTM";
            this.tabDTM.SelectedIndex = 0;
            this.tabDTM.Size = new Size(767, 393);
            this.tabDTM.SizeMode = TabSizeMode.FillToRight;
            this.tabDTM.TabIndex = 0;
            // 
            // pageSuperficie
            // 
            this.pageSuperficie.BackColor = SystemColors.Control;
            this.pageSuperficie.BorderStyle = BorderStyle.FixedSingle;
            this.pageSuperficie.Controls.Add(this.chkMedSetas);
            this.pageSuperficie.Controls.Add(this.nrMedSetas);
            this.pageSuperficie.Controls.Add(this.lblMestras);
            this.pageSuperficie.Controls.Add(this.lblEspCurvas);
            this.pageSuperficie.Controls.Add(this.nrMestras);
            this.pageSuperficie.Controls.Add(this.nrDVCurvas);
            this.pageSuperficie.Controls.Add(this.grpDefSup);
            this.pageSuperficie.Controls.Add(this.btnSelLim);
            this.pageSuperficie.Controls.Add(this.chkCortarTri);
            this.pageSuperficie.Controls.Add(this.chkLimitarTri);
            this.pageSuperficie.Controls.Add(this.nrMaxTri);
            this.pageSuperficie.Controls.Add(this.chkLimites);
            this.pageSuperficie.Controls.Add(this.chkTriangulos);
            this.pageSuperficie.Controls.Add(this.chkSetas);
            this.pageSuperficie.Controls.Add(this.chkCurvas);
            this.pageSuperficie.Controls.Add(this.chkDeclividades);
            this.pageSuperficie.Controls.Add(this.chkElevacoes);
            this.pageSuperficie.Controls.Add(this.chkPontos);
            this.pageSuperficie.Location = new Point(4, 32);
            this.pageSuperficie.Name = "pageSuperficie";
            this.pageSuperficie.Padding = new Padding(3);
            this.pageSuperficie.Size = new Size(759, 357);
            this.pageSuperficie.TabIndex = 1;
            this.pageSuperficie.Text = "Superfície";
            // 
            // lblMestras
            // 
            this.lblMestras.AutoSize = true;
            this.lblMestras.Location = new Point(16, 272);
            this.lblMestras.Name = "lblMestras";
            this.lblMestras.Size = new Size(254, 20);
            this.lblMestras.TabIndex = 25;
            this.lblMestras.Text = "Destacar Curva Mestra a Cada...";
            // 
            // lblEspCurvas
            // 
            this.lblEspCurvas.AutoSize = true;
            this.lblEspCurvas.Location = new Point(16, 237);
            this.lblEspCurvas.Name = "lblEspCurvas";
            this.lblEspCurvas.Size = new Size(243, 20);
            this.lblEspCurvas.TabIndex = 24;
            this.lblEspCurvas.Text = "Espaçamento entre Curvas (m)";
            // 
            // nrMestras
            // 
            this.nrMestras.Increment = new decimal(new int[] { 25, 0, 0, 131072 });
            this.nrMestras.Location = new Point(317, 270);
            this.nrMestras.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nrMestras.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nrMestras.Name = "nrMestras";
            this.nrMestras.Size = new Size(88, 27);
            this.nrMestras.TabIndex = 23;
            this.nrMestras.TextAlign = HorizontalAlignment.Center;
            this.nrMestras.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.nrMestras.ValueChanged += new EventHandler(this.nrMestras_ValueChanged);
            // 
            // nrDVCurvas
            // 
            this.nrDVCurvas.DecimalPlaces = 2;
            this.nrDVCurvas.Increment = new decimal(new int[] { 25, 0, 0, 131072 });
            this.nrDVCurvas.Location = new Point(317, 235);
            this.nrDVCurvas.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nrDVCurvas.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nrDVCurvas.Name = "nrDVCurvas";
            this.nrDVCurvas.Size = new Size(88, 27);
            this.nrDVCurvas.TabIndex = 22;
            this.nrDVCurvas.TextAlign = HorizontalAlignment.Center;
            this.nrDVCurvas.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nrDVCurvas.ValueChanged += new EventHandler(this.nrDVCurvas_ValueChanged);
            // 
            // grpDefSup
            // 
            this.grpDefSup.Controls.Add(this.lblQtPoints);
            this.grpDefSup.Controls.Add(this.btnResetPts);
            this.grpDefSup.Controls.Add(this.btnRemPts);
            this.grpDefSup.Controls.Add(this.btnAddPts);
            this.grpDefSup.Location = new Point(20, 23);
            this.grpDefSup.Name = "grpDefSup";
            this.grpDefSup.Size = new Size(385, 116);
            this.grpDefSup.TabIndex = 13;
            this.grpDefSup.TabStop = false;
            this.grpDefSup.Text = "Gerenciar Pontos da Superfície";
            // 
            // lblQtPoints
            // 
            this.lblQtPoints.AutoSize = true;
            this.lblQtPoints.Location = new Point(15, 82);
            this.lblQtPoints.Name = "lblQtPoints";
            this.lblQtPoints.Size = new Size(213, 20);
            this.lblQtPoints.TabIndex = 26;
            this.lblQtPoints.Text = "Número de Pontos: XXXXX";
            // 
            // btnResetPts
            // 
            this.btnResetPts.Location = new Point(19, 31);
            this.btnResetPts.Name = "btnResetPts";
            this.btnResetPts.Size = new Size(111, 40);
            this.btnResetPts.TabIndex = 14;
            this.btnResetPts.Text = "Resetar";
            this.btnResetPts.UseVisualStyleBackColor = true;
            this.btnResetPts.Click += new EventHandler(this.btnResetPts_Click);
            // 
            // btnRemPts
            // 
            this.btnRemPts.Location = new Point(253, 31);
            this.btnRemPts.Name = "btnRemPts";
            this.btnRemPts.Size = new Size(111, 40);
            this.btnRemPts.TabIndex = 13;
            this.btnRemPts.Text = "Remover";
            this.btnRemPts.UseVisualStyleBackColor = true;
            this.btnRemPts.Click += new EventHandler(this.button3_Click);
            // 
            // btnAddPts
            // 
            this.btnAddPts.Location = new Point(136, 31);
            this.btnAddPts.Name = "btnAddPts";
            this.btnAddPts.Size = new Size(111, 40);
            this.btnAddPts.TabIndex = 12;
            this.btnAddPts.Text = "Adicionar";
            this.btnAddPts.UseVisualStyleBackColor = true;
            this.btnAddPts.Click += new EventHandler(this.btnAddPts_Click);
            // 
            // btnSelLim
            // 
            this.btnSelLim.Enabled = false;
            this.btnSelLim.Location = new Point(273, 187);
            this.btnSelLim.Name = "btnSelLim";
            this.btnSelLim.Size = new Size(132, 40);
            this.btnSelLim.TabIndex = 11;
            this.btnSelLim.Text = "Selecionar";
            this.btnSelLim.UseVisualStyleBackColor = true;
            this.btnSelLim.Click += new EventHandler(this.btnSelLim_Click);
            // 
            // chkCortarTri
            // 
            this.chkCortarTri.AutoSize = true;
            this.chkCortarTri.Location = new Point(20, 196);
            this.chkCortarTri.Name = "chkCortarTri";
            this.chkCortarTri.Size = new Size(237, 24);
            this.chkCortarTri.TabIndex = 10;
            this.chkCortarTri.Text = "Definir Limite Manualmente";
            this.chkCortarTri.UseVisualStyleBackColor = true;
            this.chkCortarTri.CheckedChanged += new EventHandler(this.chkCortarTri_CheckedChanged);
            // 
            // chkLimitarTri
            // 
            this.chkLimitarTri.AutoSize = true;
            this.chkLimitarTri.Location = new Point(20, 153);
            this.chkLimitarTri.Name = "chkLimitarTri";
            this.chkLimitarTri.Size = new Size(288, 24);
            this.chkLimitarTri.TabIndex = 9;
            this.chkLimitarTri.Text = "Limitar Medida dos Triângulos (m)";
            this.chkLimitarTri.UseVisualStyleBackColor = true;
            this.chkLimitarTri.CheckedChanged += new EventHandler(this.chkLimitarTri_CheckedChanged);
            // 
            // nrMaxTri
            // 
            this.nrMaxTri.DecimalPlaces = 2;
            this.nrMaxTri.Enabled = false;
            this.nrMaxTri.Increment = new decimal(new int[] { 25, 0, 0, 131072 });
            this.nrMaxTri.Location = new Point(317, 152);
            this.nrMaxTri.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nrMaxTri.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nrMaxTri.Name = "nrMaxTri";
            this.nrMaxTri.Size = new Size(88, 27);
            this.nrMaxTri.TabIndex = 8;
            this.nrMaxTri.TextAlign = HorizontalAlignment.Center;
            this.nrMaxTri.Value = new decimal(new int[] { 50, 0, 0, 0 });
            this.nrMaxTri.ValueChanged += new EventHandler(this.nrMaxTri_ValueChanged);
            // 
            // chkLimites
            // 
            this.chkLimites.BackColor = Color.White;
            this.chkLimites.Location = new Point(448, 24);
            this.chkLimites.Name = "chkLimites";
            this.chkLimites.Size = new Size(288, 24);
            this.chkLimites.TabIndex = 7;
            this.chkLimites.Text = "Limites";
            this.chkLimites.UseVisualStyleBackColor = false;
            this.chkLimites.CheckedChanged += new EventHandler(this.chkLimites_CheckedChanged);
            // 
            // chkTriangulos
            // 
            this.chkTriangulos.BackColor = Color.White;
            this.chkTriangulos.Location = new Point(448, 118);
            this.chkTriangulos.Name = "chkTriangulos";
            this.chkTriangulos.Size = new Size(288, 24);
            this.chkTriangulos.TabIndex = 0;
            this.chkTriangulos.Text = "Triângulos";
            this.chkTriangulos.UseVisualStyleBackColor = false;
            this.chkTriangulos.CheckedChanged += new EventHandler(this.chkTriangulos_CheckedChanged);
            // 
            // chkSetas
            // 
            this.chkSetas.BackColor = Color.White;
            this.chkSetas.Location = new Point(448, 306);
            this.chkSetas.Name = "chkSetas";
            this.chkSetas.Size = new Size(288, 24);
            this.chkSetas.TabIndex = 6;
            this.chkSetas.Text = "Setas de Declividades";
            this.chkSetas.UseVisualStyleBackColor = false;
            this.chkSetas.CheckedChanged += new EventHandler(this.chkSetas_CheckedChanged);
            // 
            // chkCurvas
            // 
            this.chkCurvas.BackColor = Color.White;
            this.chkCurvas.Location = new Point(448, 165);
            this.chkCurvas.Name = "chkCurvas";
            this.chkCurvas.Size = new Size(288, 24);
            this.chkCurvas.TabIndex = 1;
            this.chkCurvas.Text = "Curvas de Nível";
            this.chkCurvas.UseVisualStyleBackColor = false;
            this.chkCurvas.CheckedChanged += new EventHandler(this.chkCurvas_CheckedChanged);
            // 
            // chkDeclividades
            // 
            this.chkDeclividades.BackColor = Color.White;
            this.chkDeclividades.Location = new Point(448, 259);
            this.chkDeclividades.Name = "chkDeclividades";
            this.chkDeclividades.Size = new Size(288, 24);
            this.chkDeclividades.TabIndex = 5;
            this.chkDeclividades.Text = "Mapa de Declividades";
            this.chkDeclividades.UseVisualStyleBackColor = false;
            this.chkDeclividades.CheckedChanged += new EventHandler(this.chkDeclividades_CheckedChanged);
            // 
            // chkElevacoes
            // 
            this.chkElevacoes.BackColor = Color.White;
            this.chkElevacoes.Location = new Point(448, 212);
            this.chkElevacoes.Name = "chkElevacoes";
            this.chkElevacoes.Size = new Size(288, 24);
            this.chkElevacoes.TabIndex = 4;
            this.chkElevacoes.Text = "Mapa de Elevações";
            this.chkElevacoes.UseVisualStyleBackColor = false;
            this.chkElevacoes.CheckedChanged += new EventHandler(this.chkElevacoes_CheckedChanged);
            // 
            // chkPontos
            // 
            this.chkPontos.BackColor = Color.White;
            this.chkPontos.Location = new Point(448, 71);
            this.chkPontos.Name = "chkPontos";
            this.chkPontos.Size = new Size(288, 24);
            this.chkPontos.TabIndex = 3;
            this.chkPontos.Text = "Pontos";
            this.chkPontos.UseVisualStyleBackColor = false;
            this.chkPontos.CheckedChanged += new EventHandler(this.chkPontos_CheckedChanged);
            // 
            // pageTematicos
            // 
            this.pageTematicos.BorderStyle = BorderStyle.FixedSingle;
            this.pageTematicos.Location = new Point(4, 32);
            this.pageTematicos.Name = "pageTematicos";
            this.pageTematicos.Padding = new Padding(3);
            this.pageTematicos.Size = new Size(759, 357);
            this.pageTematicos.TabIndex = 6;
            this.pageTematicos.Text = "Mapas Temáticos";
            this.pageTematicos.UseVisualStyleBackColor = true;
            // 
            // pageEstatisticas
            // 
            this.pageEstatisticas.BorderStyle = BorderStyle.FixedSingle;
            this.pageEstatisticas.Location = new Point(4, 32);
            this.pageEstatisticas.Name = "pageEstatisticas";
            this.pageEstatisticas.Padding = new Padding(3);
            this.pageEstatisticas.Size = new Size(759, 357);
            this.pageEstatisticas.TabIndex = 8;
            this.pageEstatisticas.Text = "Estatísticas";
            this.pageEstatisticas.UseVisualStyleBackColor = true;
            // 
            // pageAnalises
            // 
            this.pageAnalises.BorderStyle = BorderStyle.FixedSingle;
            this.pageAnalises.Controls.Add(this.grpPerfil);
            this.pageAnalises.Controls.Add(this.grpChuva);
            this.pageAnalises.Location = new Point(4, 32);
            this.pageAnalises.Name = "pageAnalises";
            this.pageAnalises.Padding = new Padding(3);
            this.pageAnalises.Size = new Size(759, 357);
            this.pageAnalises.TabIndex = 9;
            this.pageAnalises.Text = "Análises";
            this.pageAnalises.UseVisualStyleBackColor = true;
            // 
            // grpPerfil
            // 
            this.grpPerfil.Location = new Point(36, 139);
            this.grpPerfil.Name = "grpPerfil";
            this.grpPerfil.Size = new Size(302, 106);
            this.grpPerfil.TabIndex = 1;
            this.grpPerfil.TabStop = false;
            this.grpPerfil.Text = "Perfil Topográfico";
            // 
            // grpChuva
            // 
            this.grpChuva.Location = new Point(35, 27);
            this.grpChuva.Name = "grpChuva";
            this.grpChuva.Size = new Size(302, 106);
            this.grpChuva.TabIndex = 0;
            this.grpChuva.TabStop = false;
            this.grpChuva.Text = "Chuva";
            // 
            // chkMedSetas
            // 
            this.chkMedSetas.AutoSize = true;
            this.chkMedSetas.Location = new Point(20, 306);
            this.chkMedSetas.Name = "chkMedSetas";
            this.chkMedSetas.Size = new Size(279, 24);
            this.chkMedSetas.TabIndex = 27;
            this.chkMedSetas.Text = "Criar Setas com Medida Fixa (m)";
            this.chkMedSetas.UseVisualStyleBackColor = true;
            this.chkMedSetas.CheckedChanged += new EventHandler(this.chkMedSetas_CheckedChanged);
            // 
            // nrMedSetas
            // 
            this.nrMedSetas.DecimalPlaces = 2;
            this.nrMedSetas.Enabled = false;
            this.nrMedSetas.Increment = new decimal(new int[] { 25, 0, 0, 131072 });
            this.nrMedSetas.Location = new Point(317, 305);
            this.nrMedSetas.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.nrMedSetas.Minimum = new decimal(new int[] { 5, 0, 0, 65536 });
            this.nrMedSetas.Name = "nrMedSetas";
            this.nrMedSetas.Size = new Size(88, 27);
            this.nrMedSetas.TabIndex = 26;
            this.nrMedSetas.TextAlign = HorizontalAlignment.Center;
            this.nrMedSetas.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // DTM
            // 
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(791, 475);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "DTM";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Modelo Digital do Terreno";
            this.Load += new EventHandler(this.DTM_Load);
            this.panel1.ResumeLayout(false);
            this.tabDTM.ResumeLayout(false);
            this.pageSuperficie.ResumeLayout(false);
            this.pageSuperficie.PerformLayout();
            ((ISupportInitialize)(this.nrMestras)).EndInit();
            ((ISupportInitialize)(this.nrDVCurvas)).EndInit();
            this.grpDefSup.ResumeLayout(false);
            this.grpDefSup.PerformLayout();
            ((ISupportInitialize)(this.nrMaxTri)).EndInit();
            this.pageAnalises.ResumeLayout(false);
            ((ISupportInitialize)(this.nrMedSetas)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
