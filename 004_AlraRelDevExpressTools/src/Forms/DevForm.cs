using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Forms
{
    /// <summary>
    /// Wspólna baza okien programu.
    /// </summary>
    public class DevForm : XtraForm
    {
    }
}
