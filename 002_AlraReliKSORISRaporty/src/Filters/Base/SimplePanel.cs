using DevExpress.XtraEditors;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    /// <summary>
    /// Panel układu w kontrolkach filtrów
    /// </summary>
    public class SimplePanel : PanelControl
    {
    }
}
