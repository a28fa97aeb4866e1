// Stand-in for the vendor's library (DevExpress.Utils types the report model uses): only what the
// project's report code calls.
// shared: move to Utils when dxc has it
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
    }

    public class AppearanceObject
    {
        public Font Font { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
    }
}
