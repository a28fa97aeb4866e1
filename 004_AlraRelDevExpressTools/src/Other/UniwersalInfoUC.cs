using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Other
{
    /// <summary>
    /// Pasek z komunikatem: InfoText jest pokazywany w etykiecie wypełniającej kontrolkę.
    /// </summary>
    public class UniwersalInfoUC : XtraUserControl
    {
        private readonly LabelControl labelInfo = new LabelControl { Dock = DockStyle.Fill, AutoSizeMode = LabelAutoSizeMode.None };

        public UniwersalInfoUC()
        {
            Controls.Add(labelInfo);
        }

        public string InfoText
        {
            get { return labelInfo.Text; }
            set { labelInfo.Text = value; }
        }
    }
}
