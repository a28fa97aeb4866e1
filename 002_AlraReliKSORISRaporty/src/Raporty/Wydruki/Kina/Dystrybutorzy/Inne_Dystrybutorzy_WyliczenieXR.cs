/*
 * Builds a two-column settlement subreport with a "Rozliczenie" title, a Pozycja/Kwota header
 * table and detail cells bound to the opis and kwota values of each data row. While printing, the
 * cells of the last row switch to the summary style.
 */
using System.Drawing;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kina;
using DevExpress.XtraPrinting;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy
{
    /// <summary>
    /// One printed settlement line. opis fills the left column and kwota the right, matched by the
    /// binding names used in GenerateRaport.
    /// </summary>
    public class DystrybutorzyPodsumowanieRow {
        public string opis { get; set; }
        public decimal kwota { get; set; }
    }

    class Inne_Dystrybutorzy_WyliczenieXR : XR_BaseSubReport
    {
        public decimal Procent = 0;

        public Inne_Dystrybutorzy_WyliczenieXR() : base(false) 
        {
        }

        /// <summary>
        /// Hides the base method with new, so it runs only when called through this type. It calls
        /// the base version first, then adds its own controls to the bands.
        /// </summary>
        public new void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            Init();

            XRLabel lbl = new XRLabel();
            lbl.Text = "Rozliczenie";
            lbl.Font = new Font(FONTFAMILY, 12f, FontStyle.Regular);
            lbl.TextAlignment = TextAlignment.MiddleLeft;
            lbl.WidthF = PageUsableWidth;
            lbl.TopF = GetCurrentTop(this._ReportHeaderBand);
            lbl.HeightF = 30f;
            _ReportHeaderBand.Controls.Add(lbl);


            // Widths shared by header and detail cells. 220 + 100 = 320 equals both tables'
            // WidthF, so the two rows line up.
            Dictionary<string, float> naglowkiKolumn = new Dictionary<string, float>
            {
                {"opis", 220},              
                {"kwota", 100},              
            };


            _BaseGroupHeaderBand.Visible = true;
            _BaseGroupHeaderBand.HeightF = 1f;

            XR_Extended_Table tableRow = new XR_Extended_Table();
            tableRow.BeginInit();
            tableRow.WidthF = 320f;

            XR_Extended_TableRow headerRow1 = new XR_Extended_TableRow();
            tableRow.Rows.Add(headerRow1);
            AddHeaderCell(headerRow1, "Pozycja", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["opis"]);
            AddHeaderCell(headerRow1, "Kwota", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["kwota"]);

            tableRow.EndInit();
            _BaseGroupHeaderBand.Controls.Add(tableRow);

            // An empty DataMember binds the detail band to the rows of the data source itself
            // rather than to a named member.
            DataMember = "";

            XR_Extended_Table detailTable = new XR_Extended_Table();
            detailTable.BeginInit();
            detailTable.WidthF = 320f;

            XR_Extended_TableRow columnsRow = new XR_Extended_TableRow();
            detailTable.Rows.Add(columnsRow);
            columnsRow.HeightF = 1f;
            columnsRow.CanShrink = true;
            columnsRow.Borders = BorderSide.Top;

            AddDataBindCell(columnsRow, "opis", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["opis"], "opis").BeforePrint += Cell_BeforePrint;
            AddDataBindCell(columnsRow, "kwota", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["kwota"], "kwota").BeforePrint += Cell_BeforePrint;

            detailTable.EndInit();
            _DetailBand.Controls.Add(detailTable);

            _DetailBand.HeightF = 0f;
        }

        void Cell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // CurrentRowIndex is zero-based, so with 4 rows only index 3 equals RowCount - 1. That
            // row's cells take Style_SummaryData and the others keep Style_TableData.
            if (this.CurrentRowIndex == this.RowCount - 1)
                (sender as XR_Extended_TableCell).StyleName = Style_SummaryData.Name;
        }
    }
}
