using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AGENGINE_DISTRIBUTION
{
    /// <summary>
    /// Numeric input dialog of AGE_PROMPT. It is fed through the static fields, set before
    /// ShowDialog, and leaves the answer in RETORNO. OK (or Enter) writes the value with
    /// DECIMAIS decimals in the current culture, e.g. "7" for 7 with 0 decimals. Cancelar,
    /// Escape or closing the window leaves RETORNO empty. TIPO and CLICAR are only stored.
    /// </summary>
    public class ENTRADA : Form
    {
        private IContainer components;
        private Label lblMensagem;
        private NumericUpDown nrValor;
        private Button btnOK;
        private Button btnCancelar;

        public static string TITULO = "";
        public static string TIPO = "";
        public static string MENSAGEM = "";
        public static string RETORNO = "";
        public static int DECIMAIS = 0;
        public static double MIN = 0;
        public static double MAX = 0;
        public static double VAL = 0;
        public static bool CLICAR = false;

        public ENTRADA()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Minimum is set before Maximum, so when MIN exceeds MAX both end at MAX. VAL is clamped
        /// into the range, since the Value setter throws outside it: a VAL above MAX shows MAX.
        /// </summary>
        private void ENTRADA_Load(object sender, EventArgs e)
        {
            RETORNO = "";
            this.Text = TITULO;
            lblMensagem.Text = MENSAGEM;
            nrValor.DecimalPlaces = DECIMAIS;
            nrValor.Minimum = Convert.ToDecimal(MIN);
            nrValor.Maximum = Convert.ToDecimal(MAX);
            nrValor.Value = Math.Min(Math.Max(Convert.ToDecimal(VAL), nrValor.Minimum), nrValor.Maximum);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            RETORNO = nrValor.Value.ToString("F" + nrValor.DecimalPlaces.ToString());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            RETORNO = "";
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMensagem = new Label();
            this.nrValor = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancelar = new Button();
            ((ISupportInitialize)(this.nrValor)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMensagem
            // 
            this.lblMensagem.Location = new Point(12, 12);
            this.lblMensagem.Name = "lblMensagem";
            this.lblMensagem.Size = new Size(310, 40);
            this.lblMensagem.TabIndex = 3;
            // 
            // nrValor
            // 
            this.nrValor.Location = new Point(12, 58);
            this.nrValor.Name = "nrValor";
            this.nrValor.Size = new Size(310, 20);
            this.nrValor.TabIndex = 0;
            this.nrValor.TextAlign = HorizontalAlignment.Center;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(166, 90);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.Location = new Point(247, 90);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(75, 28);
            this.btnCancelar.TabIndex = 2;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.Click += new EventHandler(this.btnCancelar_Click);
            // 
            // ENTRADA
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(334, 130);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.nrValor);
            this.Controls.Add(this.lblMensagem);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ENTRADA";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.ENTRADA_Load);
            ((ISupportInitialize)(this.nrValor)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
