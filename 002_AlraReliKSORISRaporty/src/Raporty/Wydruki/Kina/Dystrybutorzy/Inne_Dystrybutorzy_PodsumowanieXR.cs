/*
 * Builds a summary subreport with a title label, a column header row, one row per group of rows
 * that share dop_cena and pozycja, and a footer row of totals. The data row and the footer use the
 * same cell names, so one BeforePrint handler can serve both. That handler fills the optional
 * percentage column from the netto cell in the same band. Procent must be set before
 * GenerateRaport, because the percentage column is added to the header, data and footer rows only
 * when it is above zero at that moment.
 */
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy
{
    class Inne_Dystrybutorzy_PodsumowanieXR : XR_BaseSubReport
    {
        /// <summary>
        /// Percentage rate read twice: once by GenerateRaport to decide whether the "%" column
        /// exists, and again at print time by procentSumCell_BeforePrint to compute the amount
        /// shown in that column.
        /// </summary>
        public decimal Procent;

        public Inne_Dystrybutorzy_PodsumowanieXR() : base(false)
        {
        }

        public void GenerateRaport(Klasy.KlasaRaportuBase klasaraportu)
        {
            // The base setup and Init run first; every control below is added to bands and styles
            // inherited from the base class.
            base.GenerateRaport(klasaraportu);
            Init();

            XRLabel tabelaInLabel = new XRLabel { Text = "Podsumowanie", 
                Font = new Font(FONTFAMILY, 12, FontStyle.Regular), TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft, 
                WidthF = PageUsableWidth, TopF = GetCurrentTop(_ReportHeaderBand), HeightF = 30 };
            _ReportHeaderBand.Controls.Add(tabelaInLabel);

            // Fixed widths of the numeric columns: 90 * 3 + 50 = 320, or 385 when the 65-wide
            // percentage column is added. "pole" is given 0 here and is the column passed to
            // SetColumnFill in the header and data rows.
            Dictionary<string, float> collumnWidth = new Dictionary<string, float>()//skroty nazw pol 
            {
                { "pole", 0 },
                { "netto", 90 },
                { "vat", 90 },
                { "brutto", 90 },
                { "liczba", 50 },
                { "procent", 65 }
            };

            _BaseGroupHeaderBand.Visible = true;
            _BaseGroupHeaderBand.HeightF = 1;
            XR_Extended_Table _XR_Extended_Table_HeaderSummary = new XR_Extended_Table() { WidthF = PageUsableWidth };
            _XR_Extended_Table_HeaderSummary.BeginInit();

            XR_Extended_TableRow rowHeaderSummary = new XR_Extended_TableRow();
            _XR_Extended_Table_HeaderSummary.Rows.Add(rowHeaderSummary);

            // Empty top-left header cell named "pole", bordered on the right and bottom, sitting
            // above the pozycja column of the data rows.
            AddHeaderEmptyCell(rowHeaderSummary, Style_TableHeader, DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom, 0, "pole");
            AddHeaderCell(rowHeaderSummary, "netto", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, collumnWidth["netto"]);
            AddHeaderCell(rowHeaderSummary, "vat", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, collumnWidth["vat"]);
            AddHeaderCell(rowHeaderSummary, "brutto", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, collumnWidth["brutto"]);
            AddHeaderCell(rowHeaderSummary, "liczba", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, collumnWidth["liczba"]);
            // The same Procent > 0 test guards the header, data and footer rows, so all three keep
            // the same number of columns.
            if(Procent > 0)
            {
                AddHeaderCell(rowHeaderSummary, "%", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, collumnWidth["procent"]);
            }
            rowHeaderSummary.SetColumnFill("pole", 0);

            _XR_Extended_Table_HeaderSummary.EndInit();

            _BaseGroupHeaderBand.Controls.Add(_XR_Extended_Table_HeaderSummary);

            //
            //dane
            //
            base.DataMember = "Dystrybutorzy";
            // Rows whose pozycja is an empty string are filtered out, so they reach neither the
            // group rows nor the footer totals.
            this.FilterString = "pozycja <> ''";

            // A Level 1 group band is used in place of the detail band. Each distinct pair of
            // dop_cena and pozycja prints as one row, ordered by ascending dop_cena.
            ExtendedGroupHeaderBand groupHeaderBand4Dane = new ExtendedGroupHeaderBand { HeightF = 20, Level = 1 };
            Bands.Add(groupHeaderBand4Dane);

            groupHeaderBand4Dane.GroupFields.Add(new GroupField("dop_cena") { SortOrder = DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending });
            groupHeaderBand4Dane.GroupFields.Add(new GroupField("pozycja"));

            XR_Extended_Table detailTableDane4Dane = new XR_Extended_Table() { WidthF = PageUsableWidth };
            detailTableDane4Dane.BeginInit();

            // The row starts 1 high and may shrink, and only its top border is drawn.
            XR_Extended_TableRow rowDane4Dane = new XR_Extended_TableRow() { HeightF = 1, CanShrink = true, Borders = DevExpress.XtraPrinting.BorderSide.Top };
            detailTableDane4Dane.Rows.Add(rowDane4Dane);

            groupHeaderBand4Dane.EvenStyleName = "Style_TableData_EvenRow";
            AddDataBindCell(rowDane4Dane, "pozycja", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["pole"], "pole");
            // Each numeric cell sums its field over the group. For example, two rows of the same
            // group with roznica_netto 100 and 50 print as a single row showing 150. The cell name
            // "roznica_netto" is what the BeforePrint handler looks up, so it must not be renamed
            // on its own.
            AddDataBindCellSummary(rowDane4Dane, "roznica_netto", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["netto"], "roznica_netto", SummaryFunc.Sum);
            AddDataBindCellSummary(rowDane4Dane, "roznica_vat", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["vat"], "roznica_vat", SummaryFunc.Sum);
            AddDataBindCellSummary(rowDane4Dane, "roznica_brutto", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["brutto"], "roznica_brutto", SummaryFunc.Sum);
            // The count is summed with an empty format string, so it is not printed in money
            // format.
            AddDataBindCellSummary(rowDane4Dane, "roznica_ilosc", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["liczba"], "roznica_ilosc", SummaryFunc.Sum);
            if (Procent > 0)
            {
                // The percentage cell has no binding; its text is written only by
                // procentSumCell_BeforePrint.
                var procentCell = AddDataCell(rowDane4Dane, string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["procent"], "procent");
                procentCell.BeforePrint += procentSumCell_BeforePrint;
            }

            rowDane4Dane.SetColumnFill("pole", 0);

            detailTableDane4Dane.EndInit();
            groupHeaderBand4Dane.Controls.Add(detailTableDane4Dane);

            // The detail band is collapsed to zero height, so data shows only through the group
            // rows.
            _DetailBand.HeightF = 0;

            //
            //footer
            //
            XR_Extended_Table _XR_Extended_Table_FooterSummary = new XR_Extended_Table() { WidthF = PageUsableWidth };
            _XR_Extended_Table_FooterSummary.BeginInit();

            XR_Extended_TableRow rowFooterSummary = new XR_Extended_TableRow();
            _XR_Extended_Table_FooterSummary.Rows.Add(rowFooterSummary);

            // Leading footer cell with empty text and width 0; it is the fill column of the footer
            // row.
            AddDataCell(rowFooterSummary, string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, 0, "razem");
            // The footer cells reuse the data-row names, so the handler finds the footer's netto
            // total when it runs in the footer band.
            AddDataBindCellSummary(rowFooterSummary, "roznica_netto", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["netto"], "roznica_netto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(rowFooterSummary, "roznica_vat", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["vat"], "roznica_vat", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(rowFooterSummary, "roznica_brutto", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["brutto"], "roznica_brutto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(rowFooterSummary, "roznica_ilosc", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["liczba"], "roznica_ilosc", SummaryRunning.Group, SummaryFunc.Sum, string.Empty);
            if (Procent > 0)
            {
                var procentCell = AddDataCell(rowFooterSummary, string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, collumnWidth["procent"], "procent");
                procentCell.BeforePrint += procentSumCell_BeforePrint;
            }
            rowFooterSummary.SetColumnFill("razem", 0);

            _XR_Extended_Table_FooterSummary.EndInit();

            _ReportFooterBand.Controls.Add(_XR_Extended_Table_FooterSummary);

        }

        /// <summary>
        /// Parses the text already printed in the netto cell of the sender's band and shows that
        /// amount times Procent / 100 in MONEY_FORMAT. For example, netto 1500 with Procent 10
        /// gives 150.
        /// </summary>
        private void procentSumCell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            XR_Extended_TableCell procentSumCell = (XR_Extended_TableCell)sender;
            // With no band, the cell text is left unchanged.
            if (procentSumCell.Band != null)
            {
                // Case-sensitive lookup by name; it must match the name given to the netto cell in
                // the data row and in the footer row.
                var nettoSumCell = (XR_Extended_TableCell)procentSumCell.Band.FindControl("roznica_netto", false);
                decimal SumNetto = 0;
                // When the text does not parse, TryParse leaves SumNetto at 0.
                decimal.TryParse(nettoSumCell.Text, out SumNetto);
                if (SumNetto > 0)
                {
                    procentSumCell.Text = string.Format(MONEY_FORMAT, SumNetto * Procent /  100);
                }
                else
                {
                    // A zero, negative or unparsable netto prints a formatted zero instead of a
                    // negative or invalid percentage.
                    procentSumCell.Text = string.Format(MONEY_FORMAT, 0);
                }
            }
        }
    }
}
