using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AGENGINE_DISTRIBUTION
{
    /// <summary>
    /// Borderless start-up window, centred on the screen. AGE_SPLASH shows it and closes it
    /// about three seconds later.
    /// </summary>
    public class SPLASH : Form
    {
        private IContainer components;

        public SPLASH()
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SPLASH
            // 
            this.ClientSize = new Size(400, 250);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SPLASH";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
