/*
 * Hosts a DevExpress PrintControl that fills the whole user control, and exposes it through a
 * property with a private setter so callers can work on it directly.
 */
using System.Windows.Forms;
using DevExpress.XtraPrinting.Control;

namespace AlraRel.DevExpressTools.PrintControll
{
    /// <summary>
    /// Podgląd wydruku: kontrolka PrintControl wypełniająca całą powierzchnię.
    /// </summary>
    public class DevPrintControl : UserControl
    {
        public DevPrintControl()
        {
            PrintControl = new PrintControl();
            PrintControl.Dock = DockStyle.Fill;
            Controls.Add(PrintControl);
        }

        public PrintControl PrintControl { get; private set; }
    }
}
