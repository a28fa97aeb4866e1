/*
 * Builds the subreport of returns from receipts for a parent cash report. The constructor queries
 * a database function over the parent's date range and cashier selection. It sums the returned
 * quantity per return, grouping by all other selected columns, and orders the rows by return date
 * and time. The rows feed a detail table, and a footer sums balance, quantity and value across the
 * report. An empty result hides the detail and footer bands and shows a translated note under the
 * title.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.XtraReports;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Raporty
{
    internal class RKasowy_ZwrotyZParagonow : RBaseSubreport, ITranslatedReport
    {
        #region ITranslatedReport Members

        #region Translations
        public Dictionary<string, TranslationItem> Translations { get; set; }
        #endregion

        #endregion

        public RKasowy_ZwrotyZParagonow(RKasowy parent)
        {
            Translations = parent.Translations;
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            // Only ilosc_zwroconych is aggregated. The group-by list below must name every other
            // selected column, or the query will not group correctly.
            queryBuilder.AppendSelect(@"id_oryginalu,numer_oryginalu,id_zwrotu,numer_zwrotu,pracownik,stanowisko,datagodzina_zwrotu,forma_platnosci_zwrotu,bilans,wartosc,sum(ilosc_zwroconych) as ilosc_zwroconych");
            queryBuilder.AppendFrom(" fr_zwroty_paragony(:DataOd,:DataDo,:Pracownicy,:Stanowiska,:FormyPlatnosci,:TypZwrotu) ");
            queryBuilder.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            queryBuilder.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));
            // Cashier filter precedence: a single Kasjer wins and is sent as a one-element array.
            // Otherwise the whole Kasjerzy list is sent. If neither is set, the text "null" is
            // passed.
            if (parent.Kasjer != null)
                queryBuilder.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(new int[] { parent.Kasjer.Id }));
            else if (parent.Kasjerzy != null)
                queryBuilder.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            else
                queryBuilder.SetParamValue("Pracownicy", "null");
            // Workstation, payment-form and return-type parameters are always given the text
            // "null" here.
            queryBuilder.SetParamValue("Stanowiska", "null");
            queryBuilder.SetParamValue("FormyPlatnosci", "null");
            queryBuilder.SetParamValue("TypZwrotu", "null");
            // Must stay identical to the non-aggregated part of the select list above.
            queryBuilder.AppendGroupBy(@"id_oryginalu,numer_oryginalu,id_zwrotu,numer_zwrotu,pracownik,stanowisko,datagodzina_zwrotu,forma_platnosci_zwrotu,bilans,wartosc");
            queryBuilder.AppendOrderBy("datagodzina_zwrotu");
            string query = queryBuilder.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "Zwroty").Result;

            DataSource = ds.Tables["Zwroty"];
            Param_Nazwa.Value = Translations["Zwroty z paragonów"].ToString();

            // With no rows, the method returns before building any table, leaving only the title
            // and the "Brak zwrotów" note.
            if (ds.Tables["Zwroty"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = Translations["Brak zwrotów"].ToString();
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }

            // The fixed columns total 100 + 130 + 80 + 80 + 70 + 40 + 70 = 570. The
            // original-number column has no entry here.
            Dictionary<string, float> widths = new Dictionary<string, float>
            {
                {"numerzwrotu", 100},
                {"datagodzina", 130},
                {"stanowisko", 80},
                {"formaplatnosci", 80},
                {"bilans", 70},
                {"ilosc", 40},
                {"wartosc", 70}
            };

            #region table configuration
            ExtendedXRTable headerTable = new ExtendedXRTable();
            headerTable.BeginInit();
            // Width comes from the parent's PageUsableWidth. The detail table uses the same value,
            // so header and data columns share one total.
            headerTable.WidthF = parent.PageUsableWidth;
            ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
            headerTable.Rows.Add(headerRow);
            // The original-number heading has no fixed width and is named for SetColumnFill.
            XRTableCell headerCell = this.AddHeaderCell(headerRow, Translations["Numer oryginału"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter);
            headerCell.Name = "numeroryginalu";
            this.AddHeaderCell(headerRow, Translations["Numer zwrotu"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["numerzwrotu"]);
            this.AddHeaderCell(headerRow, Translations["Data i godzina zwrotu"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["datagodzina"]);
            this.AddHeaderCell(headerRow, Translations["Stanowisko"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["stanowisko"]);
            this.AddHeaderCell(headerRow, Translations["Forma płatności"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["formaplatnosci"]);
            this.AddHeaderCell(headerRow, Translations["Bilans"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["bilans"]);
            this.AddHeaderCell(headerRow, Translations["Ilość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["ilosc"]);
            this.AddHeaderCell(headerRow, Translations["Wartość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["wartosc"]);
            headerRow.SetColumnFill("numeroryginalu");
            headerTable.TopF = GetCurrentTop(_ReportHeaderBand);
            headerTable.EndInit();
            _ReportHeaderBand.Controls.Add(headerTable);

            ExtendedXRTable detailTable = new ExtendedXRTable();
            detailTable.BeginInit();
            detailTable.WidthF = parent.PageUsableWidth;
            ExtendedXRTableRow detailRow = new ExtendedXRTableRow();
            detailTable.Rows.Add(detailRow);
            detailRow.HeightF = 1;
            _DetailBand.HeightF = 1;
            // The cell order must match the header: original number, return number, date and time,
            // workstation, payment form, balance, quantity, value.
            XRTableCell detailCell = this.AddDataBindCell(detailRow, "numer_oryginalu", "", Style_TableData, TextAlignment.MiddleCenter);
            detailCell.Name = "oryginalCell";
            this.AddDataBindCell(detailRow, "numer_zwrotu", "", Style_TableData, TextAlignment.MiddleRight, widths["numerzwrotu"]);
            this.AddDataBindCell(detailRow, "datagodzina_zwrotu", "", Style_TableData, TextAlignment.MiddleRight, widths["datagodzina"]);
            this.AddDataBindCell(detailRow, "stanowisko", "", Style_TableData, TextAlignment.MiddleRight, widths["stanowisko"]);
            this.AddDataBindCell(detailRow, "forma_platnosci_zwrotu", "", Style_TableData, TextAlignment.MiddleRight, widths["formaplatnosci"]);
            this.AddDataBindCell(detailRow, "bilans", "", Style_TableData, TextAlignment.MiddleRight, widths["bilans"]);
            // "{0:0.######}" shows up to six decimals with no trailing zeros, so 2.500000 prints
            // as "2.5" and 3 prints as "3".
            this.AddDataBindCell(detailRow, "ilosc_zwroconych", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, widths["ilosc"]);
            this.AddDataBindCell(detailRow, "wartosc", "", Style_TableData, TextAlignment.MiddleRight, widths["wartosc"]);
            detailRow.SetColumnFill("oryginalCell");
            detailTable.EndInit();
            _DetailBand.Controls.Add(detailTable);

            // Report-wide sums for balance and value have no format string. The quantity sum
            // reuses the detail cell's format.
            XRSummary xrTabSummary1 = new XRSummary();
            xrTabSummary1.Func = SummaryFunc.Sum;
            xrTabSummary1.Running = SummaryRunning.Report;
            XRSummary xrTabSummary2 = new XRSummary(SummaryRunning.Report, SummaryFunc.Sum, "{0:0.######}");
            XRSummary xrTabSummary3 = new XRSummary();
            xrTabSummary3.Func = SummaryFunc.Sum;
            xrTabSummary3.Running = SummaryRunning.Report;
            ExtendedXRTable footertable = new ExtendedXRTable();
            footertable.BeginInit();
            footertable.WidthF = detailTable.WidthF;
            ExtendedXRTableRow footerTableRow = new ExtendedXRTableRow();
            footertable.Rows.Add(footerTableRow);
            // Unbound placeholder cell, named as the fill target for the footer row. The fixed
            // cells after it are 80, 70, 40 and 70 wide, matching the detail widths of payment
            // form, balance, quantity and value. The "RAZEM" label therefore sits in the
            // payment-form position.
            XRTableCell footerEmptyCell = this.AddDataBindCell(footerTableRow, "", "", Style_SummaryEmptyCell, TextAlignment.MiddleRight);
            footerEmptyCell.Name = "cellempty";
            this.AddDataCell(footerTableRow, Translations["RAZEM"].ToString(), Style_SummaryData, TextAlignment.MiddleRight, widths["formaplatnosci"]);
            ((XRLabel)this.AddDataBindCell(footerTableRow, "bilans", "", Style_SummaryData, TextAlignment.MiddleRight, widths["bilans"])).Summary = xrTabSummary1;
            ((XRLabel)this.AddDataBindCell(footerTableRow, "ilosc_zwroconych", "", Style_SummaryData, TextAlignment.MiddleRight, widths["ilosc"])).Summary = xrTabSummary2;
            ((XRLabel)this.AddDataBindCell(footerTableRow, "wartosc", "", Style_SummaryData, TextAlignment.MiddleRight, widths["wartosc"])).Summary = xrTabSummary3;
            // The fill name must match the placeholder cell's name set above.
            footerTableRow.SetColumnFill("cellempty");
            footertable.EndInit();
            _ReportFooterBand.Controls.Add(footertable);
            #endregion
        }
    }
}
