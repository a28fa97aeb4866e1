/*
 * Builds the voucher subreport for a parent cash report. The constructor queries a database
 * function using the parent's cashier, workstation and date range, binds the resulting table, and
 * then builds the header, detail and footer tables in code. Each voucher series row shows a value
 * and a quantity under each of four translated group headings. The footer totals run over the
 * whole report. When the query returns no rows, the header shows only the title and a translated
 * note, and the detail and footer bands are hidden.
 */
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.XtraReports;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Raporty
{
    internal class RKasowy_Vouchery : RBaseSubreport, ITranslatedReport
    {
        #region ITranslatedReport Members

        #region Translations
        /// <summary>
        /// Shared with the parent report. Every key read below must be present, because the
        /// Dictionary indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public Dictionary<string, TranslationItem> Translations { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// All work happens in the constructor. The parent must already carry Translations, DataOd
        /// and DataDo, and may carry Kasjer and Stanowisko.
        /// </summary>
        public RKasowy_Vouchery(RKasowy parent)
        {
            Translations = parent.Translations;
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            // The four colon-prefixed placeholders are filled by the SetParamValue calls below
            // before GetQuery produces the final text.
            queryBuilder.AppendFrom(" fr_kasowy_vouchery(:IdPracownika,:IdStanowiska,:DataOd,:DataDo) ");
            // With no cashier selected, the text "null" is passed in place of an id. The
            // workstation parameter is handled the same way.
            if (parent.Kasjer != null)
                queryBuilder.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(parent.Kasjer.Id));
            else
                queryBuilder.SetParamValue("IdPracownika", "null");
            if (parent.Stanowisko != null)
                queryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(parent.Stanowisko.Id));
            else
                queryBuilder.SetParamValue("IdStanowiska", "null");
            queryBuilder.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            queryBuilder.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));
            string query = queryBuilder.GetQuery();
            // The code below reads the table by the same name, "Vouchery", that is passed here.
            DataSet ds = (DataSet)iDB.instance.Query(query, "Vouchery").Result;

            DataSource = ds.Tables["Vouchery"];
            Param_Nazwa.Value = Translations["Vouchery"].ToString();

            // With no rows, the method returns before any table is built. The header then shows
            // only the title and the "Brak" note, and the detail and footer bands are hidden.
            if (ds.Tables["Vouchery"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = Translations["Brak"].ToString();
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }

            // Each heading group spans one value column and one quantity column, so it is 80 + 40
            // = 120 wide. Both header rows therefore have 480 in fixed-width cells.
            Dictionary<string, float> widths = new Dictionary<string, float>
            {
                {"wartosc", 80},
                {"ilosc", 40},
            };

            #region table configuration
            ExtendedXRTable headerTable = new ExtendedXRTable();
            headerTable.BeginInit();
            headerTable.WidthF = UsableWidth;
            ExtendedXRTableRow headerRow1 = new ExtendedXRTableRow();
            ExtendedXRTableRow headerRow2 = new ExtendedXRTableRow();
            headerTable.Rows.Add(headerRow1);
            headerTable.Rows.Add(headerRow2);
            // Top-left cell with no caption. It shares the name "seria" with the "Seria" cell
            // below it, so one SetColumnFill name can serve both rows. The value 10 is only its
            // initial width.
            XRTableCell headerCellRow1 = this.AddHeaderCell(headerRow1, "", Style_TableHeader, TextAlignment.MiddleCenter, 10);
            headerCellRow1.Name = "seria";
            XRTableCell headerCellRow2 = this.AddHeaderCell(headerRow2, Translations["Seria"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 10);
            headerCellRow2.Name = "seria";
            // Group headings are sized to the sum of a value width and a quantity width, so each
            // one sits above its pair of cells in the second row.
            this.AddHeaderCell(headerRow1, Translations["Sprzedane"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"] + widths["ilosc"]);
            this.AddHeaderCell(headerRow1, Translations["Zwrócone"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"] + widths["ilosc"]);
            this.AddHeaderCell(headerRow1, Translations["Zrealizowane"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"] + widths["ilosc"]);
            this.AddHeaderCell(headerRow1, Translations["Skorygowane"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"] + widths["ilosc"]);
            // The second row repeats value and quantity pairs in the same group order as row one.
            // This order must match the detail and footer cells.
            this.AddHeaderCell(headerRow2, Translations["Wartość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"]);
            this.AddHeaderCell(headerRow2, Translations["Ilość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["ilosc"]);
            this.AddHeaderCell(headerRow2, Translations["Wartość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"]);
            this.AddHeaderCell(headerRow2, Translations["Ilość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["ilosc"]);
            this.AddHeaderCell(headerRow2, Translations["Wartość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"]);
            this.AddHeaderCell(headerRow2, Translations["Ilość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["ilosc"]);
            this.AddHeaderCell(headerRow2, Translations["Wartość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"]);
            this.AddHeaderCell(headerRow2, Translations["Ilość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["ilosc"]);
            headerRow1.SetColumnFill("seria");
            headerRow2.SetColumnFill("seria");
            // Turning off StylePriority.UseBorders lets each cell's own Borders override the
            // header style. The captionless cell keeps only a right edge, so it reads as one block
            // with "Seria" below it. The group captions get no bottom edge.
            foreach (XRTableCell cell in headerRow1.Cells)
            {
                cell.StylePriority.UseBorders = false;
                if (cell == headerCellRow1)
                    cell.Borders = BorderSide.Right;
                else
                    cell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            }
            // Places the table below whatever the report header band already holds.
            headerTable.TopF = GetCurrentTop(_ReportHeaderBand);
            headerTable.EndInit();
            _ReportHeaderBand.Controls.Add(headerTable);

            ExtendedXRTable detailTable = new ExtendedXRTable();
            detailTable.BeginInit();
            detailTable.WidthF = UsableWidth;
            ExtendedXRTableRow detailRow = new ExtendedXRTableRow();
            detailTable.Rows.Add(detailRow);
            // The row and the band both start at height 1.
            detailRow.HeightF = 1;
            _DetailBand.HeightF = 1;
            // The series name cell gets no fixed width and is named for the SetColumnFill call
            // below. The eight cells that follow must keep the header's order: value then quantity
            // for sold, returned, realised and corrected.
            XRTableCell detailCell = this.AddDataBindCell(detailRow, "nazwa", "", Style_TableData, TextAlignment.MiddleCenter);
            detailCell.Name = "seriaCell";
            // Values use "{0:n2}", so 1234.5 prints as "1,234.50" under an en-US culture.
            // Quantities are left unformatted.
            this.AddDataBindCell(detailRow, "sprzedaz_wartosc", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, widths["wartosc"]);
            this.AddDataBindCell(detailRow, "sprzedaz_ilosc", "", Style_TableData, TextAlignment.MiddleRight, widths["ilosc"]);
            this.AddDataBindCell(detailRow, "zwroty_wartosc", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, widths["wartosc"]);
            this.AddDataBindCell(detailRow, "zwroty_ilosc", "", Style_TableData, TextAlignment.MiddleRight, widths["ilosc"]);
            this.AddDataBindCell(detailRow, "realizacja_wartosc", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, widths["wartosc"]);
            this.AddDataBindCell(detailRow, "realizacja_ilosc", "", Style_TableData, TextAlignment.MiddleRight, widths["ilosc"]);
            this.AddDataBindCell(detailRow, "korekta_wartosc", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, widths["wartosc"]);
            this.AddDataBindCell(detailRow, "korekta_ilosc", "", Style_TableData, TextAlignment.MiddleRight, widths["ilosc"]);
            detailRow.SetColumnFill("seriaCell");
            detailTable.EndInit();
            _DetailBand.Controls.Add(detailTable);

            // Eight report-wide sums. Even indexes get "{0:n2}" and odd ones get no format, so
            // index 0 matches sprzedaz_wartosc and index 1 matches sprzedaz_ilosc. The cells below
            // take them in that order.
            List<XRSummary> footerSummaries = new List<XRSummary>();
            for (int i = 0; i < 8; i++)
            {
                footerSummaries.Add(new XRSummary(SummaryRunning.Report, SummaryFunc.Sum, (i % 2 == 0) ? "{0:n2}" : ""));
            }
            // Same width as the detail table, so the footer columns line up with the data.
            ExtendedXRTable footertable = new ExtendedXRTable();
            footertable.BeginInit();
            footertable.WidthF = detailTable.WidthF;
            ExtendedXRTableRow footerTableRow = new ExtendedXRTableRow();
            footertable.Rows.Add(footerTableRow);
            // The "RAZEM" label occupies the series column position and is named as the fill cell
            // for this row.
            XRTableCell footerTableCell = AddDataCell(footerTableRow, Translations["RAZEM"].ToString(), Style_SummaryData, TextAlignment.MiddleRight);
            footerTableCell.Name = "razemCell";
            ((XRLabel)this.AddDataBindCell(footerTableRow, "sprzedaz_wartosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, widths["wartosc"])).Summary = footerSummaries[0];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "sprzedaz_ilosc", "", Style_SummaryData, TextAlignment.MiddleRight, widths["ilosc"])).Summary = footerSummaries[1];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "zwroty_wartosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, widths["wartosc"])).Summary = footerSummaries[2];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "zwroty_ilosc", "", Style_SummaryData, TextAlignment.MiddleRight, widths["ilosc"])).Summary = footerSummaries[3];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "realizacja_wartosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, widths["wartosc"])).Summary = footerSummaries[4];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "realizacja_ilosc", "", Style_SummaryData, TextAlignment.MiddleRight, widths["ilosc"])).Summary = footerSummaries[5];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "korekta_wartosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, widths["wartosc"])).Summary = footerSummaries[6];
            ((XRLabel)this.AddDataBindCell(footerTableRow, "korekta_ilosc", "", Style_SummaryData, TextAlignment.MiddleRight, widths["ilosc"])).Summary = footerSummaries[7];
            footerTableRow.SetColumnFill("razemCell");
            footertable.EndInit();
            _ReportFooterBand.Controls.Add(footertable);
            #endregion

        }
    }
}
