/*
 * Start panel shown before any work opens: it shows the module name in upper case, shows the
 * test-mode banner when Config.TRYB_TESTOWY is set, and keeps its panels placed on resize.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Controls
{
    public partial class MainEmptyPanel : DevExpress.XtraEditors.XtraUserControl
    {
        public MainEmptyPanel()
        {
            InitializeComponent();
            pTrybTestowy.Visible = Config.TRYB_TESTOWY;
            lModul.Text = Config.NAZWA_MODULU.ToUpper();
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("www.vendor.example");
        }

        /// <summary>
        /// At 772x550, panelMain lands at (230, 43): it is centred horizontally and set above
        /// centre. pDaneFirmy lands at (616, 443), 20 px from the right edge and flush with the
        /// bottom.
        /// </summary>
        private void LoginScreen_Resize(object sender, EventArgs e)
        {
            this.panelMain.Location = new System.Drawing.Point(this.Width / 2 - this.panelMain.Width / 2, this.Height / 2 - (int)(this.panelMain.Height / 1.3));
            this.pDaneFirmy.Location = new System.Drawing.Point(this.Width - this.pDaneFirmy.Width - 20, this.Height - this.pDaneFirmy.Height);
        }
    }
}
