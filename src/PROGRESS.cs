/*
 * Builds the fixed-size progress window: a status label on top and a bar below it, both public so
 * the caller updates them directly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AGE
{
    /// <summary>
    /// Modeless progress window. The caller shows it, drives andamento and txtAndamento itself
    /// and closes it when done. ControlBox is false so it cannot be closed while in use.
    /// </summary>
    public class PROGRESS : Form
    {
        private IContainer components;
        public ProgressBar andamento;
        public Label txtAndamento;

        public PROGRESS()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The bar's Minimum and Maximum are not set, so it keeps ProgressBar's 0 to 100 range.
        /// </summary>
        private void InitializeComponent()
        {
            this.andamento = new ProgressBar();
            this.txtAndamento = new Label();
            this.SuspendLayout();
            // 
            // andamento
            // 
            this.andamento.Location = new Point(12, 40);
            this.andamento.Name = "andamento";
            this.andamento.Size = new Size(460, 25);
            this.andamento.TabIndex = 0;
            // 
            // txtAndamento
            // 
            this.txtAndamento.Location = new Point(12, 12);
            this.txtAndamento.Name = "txtAndamento";
            this.txtAndamento.Size = new Size(460, 20);
            this.txtAndamento.TabIndex = 1;
            // 
            // PROGRESS
            // 
            this.ClientSize = new Size(484, 77);
            this.ControlBox = false;
            this.Controls.Add(this.txtAndamento);
            this.Controls.Add(this.andamento);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "PROGRESS";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
