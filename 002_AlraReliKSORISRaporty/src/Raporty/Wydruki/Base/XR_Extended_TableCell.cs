using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    /// <summary>
    /// Klasa reprezentująca komórkę w tabeli 
    /// </summary>
    public class XR_Extended_TableCell : XRTableCell
    {

    }
}
