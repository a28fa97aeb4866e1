using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Buttons
{
    /// <summary>
    /// Przycisk używany w oknach programu.
    /// </summary>
    public class DevSimpleButton : SimpleButton
    {
    }
}
