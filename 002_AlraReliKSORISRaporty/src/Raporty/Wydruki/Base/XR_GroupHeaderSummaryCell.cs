using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    /// <summary>
    /// Komórka podsumowania w nagłówku grupy
    /// </summary>
    class XR_GroupHeaderSummaryCell:XR_Extended_TableCell
    {
        /// <summary>
        /// Nazwa pola danych, z którego wyliczane jest podsumowanie
        /// </summary>
        public string DataField = string.Empty;

        /// <summary>
        /// Funkcja podsumowania
        /// </summary>
        public SummaryFunc SummaryFunc = SummaryFunc.Count;

        /// <summary>
        /// Format wyświetlania wyniku
        /// </summary>
        public string SummaryFormat = string.Empty;

    }
}
