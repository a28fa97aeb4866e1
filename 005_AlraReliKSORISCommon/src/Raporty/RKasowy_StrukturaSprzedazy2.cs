/*
 * Builds the sales-structure subreport for the collective cash report. The constructor picks one
 * of two database functions, depending on whether the parent report has a cashier or a workstation
 * set. It runs the query and binds the resulting "Struktura" table as DataSource. It then builds a
 * two-row header, a detail table with one row per document type, and a footer of report-wide
 * totals. Each of the ten money columns holds a nested two-row table with the amount above the
 * quantity: AddTableCell builds it for detail rows and AddSumTableCell for the footer. Both
 * helpers bind to DataSource, so they only work after the query has assigned it.
 */
using DevExpress.XtraLayout;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.Tools;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Raport informacyjny ze sprzedaży dla zbiorczego raportu kasowego
    /// </summary>
    class RKasowy_StrukturaSprzedazy2 : RBaseSubreport, ITranslatedReport
    {
        /// <summary>
        /// Tłumaczenie słów w raporcie
        /// </summary>
        public Dictionary<string, TranslationItem> Translations { get; set; }

        /// <summary>
        /// Konstruktor raportu informacyjnego ze sprzedaży dla zbiorczego raportu kasowego
        /// </summary>
        public RKasowy_StrukturaSprzedazy2(RKasowy parent)
        {
            // Every label below is read through this dictionary's indexer, so a missing key throws
            // KeyNotFoundException while the report is being built.
            Translations = parent.Translations;
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            // The grouped function is used only when neither a single cashier nor a workstation is
            // chosen. The optional Kasjerzy list then narrows it to those cashiers' ids, and the
            // text "null" is passed when there is no list.
            if (parent.Kasjer == null && parent.Stanowisko == null)
            {
                queryBuilder.AppendFrom(" fr_kasowy_grupowy_strukturasprzedazy(:DataOd,:DataDo,:Kasjerzy) ");
                if (parent.Kasjerzy == null)
                    queryBuilder.SetParamValue("Kasjerzy", "null");
                else
                    queryBuilder.SetParamValue("Kasjerzy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            }
            else
            {
                // The per-person function takes the cashier and the workstation independently, so
                // either one may be given alone, with "null" in place of the missing id.
                queryBuilder.AppendFrom(" fr_kasowy_strukturasprzedazy(:IdPracownika,:IdStanowiska,:DataOd,:DataDo) ");
                if (parent.Kasjer != null)
                    queryBuilder.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(parent.Kasjer.Id));
                else
                    queryBuilder.SetParamValue("IdPracownika", "null");
                if (parent.Stanowisko != null)
                    queryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(parent.Stanowisko.Id));
                else
                    queryBuilder.SetParamValue("IdStanowiska", "null");
            }
            // The date range is set after the branch because both function calls take :DataOd and
            // :DataDo.
            queryBuilder.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            queryBuilder.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));
            
            // The query is waited on synchronously, and the result table is named "Struktura", the
            // same name used to read it back on the next lines.
            DataSet data = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(false), "Struktura").Result;
            this.DataSource = data.Tables["Struktura"];
            
            // The title is set before the empty check so that it appears even when there is no
            // sales data.
            Param_Nazwa.Value = Translations["Struktura sprzedaży"].ToString();
            // With no rows, only a remark is added to the title and the detail and footer bands
            // are hidden. None of the header, detail or footer tables are built.
            if (data.Tables["Struktura"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = Translations["Brak sprzedaży w podanym okresie"].ToString();
                this._DetailBand.Visible = false;
                this._ReportFooterBand.Visible = false;
                return;
            }

            // Widths are shared by all three tables so that their columns line up. Each group
            // spans sprzedaz + zwrot = 80 + 50 = 130 in the first header row, so the full row is 5
            // + 5 × 130 = 655 before the TypDokumentu column is given to SetColumnFill.
            Dictionary<string, float> widths = new Dictionary<string, float>()
            {
                 { "typdokumentu", 5 }
                ,{ "sprzedaz", 80 }
                ,{ "zwrot", 50 }
            };

            ExtendedXRTable header = new ExtendedXRTable();
            header.BeginInit();
            header.WidthF = parent.PageUsableWidth;
            ExtendedXRTableRow headerRow1 = new ExtendedXRTableRow();
            // The empty corner cell has only a right border. Its partner in the second row has
            // bottom and right, so together they read as one blank cell two rows tall.
            XRTableCell headerCell = AddHeaderCell(headerRow1, "", Style_TableHeader, TextAlignment.MiddleCenter, widths["typdokumentu"]);
            headerCell.Name = "TypDokumentu";
            headerCell.Borders = BorderSide.Right;
            // Turning off UseBorders makes the cell's own Borders win over the borders in
            // Style_TableHeader. The group cells get left, top and right but no bottom, so each
            // title joins the Sprzedaż/Zwroty pair below it.
            headerCell.StylePriority.UseBorders = false;
            headerCell = AddHeaderCell(headerRow1, Translations["Bilety"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"] + widths["zwrot"]);
            headerCell.StylePriority.UseBorders = false;
            headerCell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            headerCell = AddHeaderCell(headerRow1, Translations["Towary"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"] + widths["zwrot"]);
            headerCell.StylePriority.UseBorders = false;
            headerCell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            headerCell = AddHeaderCell(headerRow1, Translations["Karnety"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"] + widths["zwrot"]);
            headerCell.StylePriority.UseBorders = false;
            headerCell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            headerCell = AddHeaderCell(headerRow1, Translations["Vouchery"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"] + widths["zwrot"]);
            headerCell.StylePriority.UseBorders = false;
            headerCell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            headerCell = AddHeaderCell(headerRow1, Translations["Abonamenty"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"] + widths["zwrot"]);
            headerCell.StylePriority.UseBorders = false;
            headerCell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;

            header.Rows.Add(headerRow1);
            // The cell name "TypDokumentu" given above is the name passed to SetColumnFill for
            // this row.
            headerRow1.SetColumnFill("TypDokumentu");

            // The second header row repeats the Sprzedaż/Zwroty pair five times, in the same group
            // order as the titles above: tickets, goods, passes, vouchers and subscriptions.
            ExtendedXRTableRow headerRow2 = new ExtendedXRTableRow();  
            headerCell = AddHeaderCell(headerRow2, "", Style_TableHeader, TextAlignment.MiddleCenter, widths["typdokumentu"]);
            headerCell.Borders = BorderSide.Bottom | BorderSide.Right;
            headerCell.StylePriority.UseBorders = false;
            headerCell.Name = "TypDokumentu";
            AddHeaderCell(headerRow2, Translations["Sprzedaż"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"]);
            AddHeaderCell(headerRow2, Translations["Zwroty"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["zwrot"]);
            AddHeaderCell(headerRow2, Translations["Sprzedaż"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"]);
            AddHeaderCell(headerRow2, Translations["Zwroty"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["zwrot"]);
            AddHeaderCell(headerRow2, Translations["Sprzedaż"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"]);
            AddHeaderCell(headerRow2, Translations["Zwroty"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["zwrot"]);
            AddHeaderCell(headerRow2, Translations["Sprzedaż"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"]);
            AddHeaderCell(headerRow2, Translations["Zwroty"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["zwrot"]);
            AddHeaderCell(headerRow2, Translations["Sprzedaż"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["sprzedaz"]);
            AddHeaderCell(headerRow2, Translations["Zwroty"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, widths["zwrot"]);
            header.Rows.Add(headerRow2);
            headerRow2.SetColumnFill("TypDokumentu");

            header.EndInit();
            header.TopF = GetCurrentTop(_ReportHeaderBand);
            _ReportHeaderBand.Controls.Add(header);

            // The detail table, its row and the band get heights of 0 and 1. The text itself sits
            // in the nested tables added into each cell.
            ExtendedXRTable detail = new ExtendedXRTable();
            detail.BeginInit();
            detail.HeightF = 0;
            detail.WidthF = parent.PageUsableWidth;

            ExtendedXRTableRow detailRow = new ExtendedXRTableRow();
            detailRow.HeightF = 1;
            _DetailBand.HeightF = 1;

            // The document-type cell is Cells[0]. The loop then adds Cells[1] to Cells[10], with
            // even i getting the sales width and odd i the returns width: i = 0 gives Cells[1] at
            // 80, and i = 1 gives Cells[2] at 50.
            AddDataBindCell(detailRow, "typdokumentu", "", Style_TableData, TextAlignment.MiddleCenter, widths["typdokumentu"]).Name = "TypDokumentu";
            for (int i = 0; i < 10; i++)
            {
                XRTableCell cell = new XRTableCell();
                if (i % 2 == 0)
                    cell.WidthF = widths["sprzedaz"];
                else
                    cell.WidthF = widths["zwrot"];
                cell.Styles.Style = Style_TableData;
                detailRow.Cells.Add(cell);
            }

            detail.Rows.Add(detailRow);
            // Odd indexes hold sales and even indexes hold returns, group by group in the header's
            // order. Moving a column here needs the same change in the header rows and in the
            // footer. Each cell's WidthF is already set, which AddTableCell relies on.
            AddTableCell(detailRow.Cells[1], "bilety_sprzedaz_wartosc", "bilety_sprzedaz_ilosc");
            AddTableCell(detailRow.Cells[2], "bilety_zwrot_wartosc", "bilety_zwrot_ilosc");
            AddTableCell(detailRow.Cells[3], "towary_sprzedaz_wartosc", "towary_sprzedaz_ilosc");
            AddTableCell(detailRow.Cells[4], "towary_zwrot_wartosc", "towary_zwrot_ilosc");
            AddTableCell(detailRow.Cells[5], "karnety_sprzedaz_wartosc", "karnety_sprzedaz_ilosc");
            AddTableCell(detailRow.Cells[6], "karnety_zwrot_wartosc", "karnety_zwrot_ilosc");
            AddTableCell(detailRow.Cells[7], "vouchery_sprzedaz_wartosc", "vouchery_sprzedaz_ilosc");
            AddTableCell(detailRow.Cells[8], "vouchery_zwrot_wartosc", "vouchery_zwrot_ilosc");
            AddTableCell(detailRow.Cells[9], "abonamenty_sprzedaz_wartosc", "abonamenty_sprzedaz_ilosc");
            AddTableCell(detailRow.Cells[10], "abonamenty_zwrot_wartosc", "abonamenty_zwrot_ilosc");

            detailRow.SetColumnFill("TypDokumentu");
            detail.EndInit();
            _DetailBand.Controls.Add(detail);

            // The footer takes the detail table's width so that its totals sit under the detail
            // columns.
            ExtendedXRTable footer = new ExtendedXRTable();
            footer.BeginInit();
            footer.WidthF = detail.WidthF;
            ExtendedXRTableRow footerRow = new ExtendedXRTableRow();
            footer.Rows.Add(footerRow);
            // The RAZEM label cell starts at width 0 and is named so that SetColumnFill can size
            // it. The loop then repeats the detail layout of ten alternating sales and returns
            // cells.
            XRTableCell razemCell = AddDataCell(footerRow, Translations["RAZEM"].ToString(), Style_SummaryData, TextAlignment.MiddleRight, 0);
            razemCell.Name = "razemCell";
            for (int i = 0; i < 10; i++)
            {
                XRTableCell cell = new XRTableCell();
                if (i % 2 == 0)
                    cell.WidthF = widths["sprzedaz"];
                else
                    cell.WidthF = widths["zwrot"];
                cell.Styles.Style = Style_SummaryData;
                footerRow.Cells.Add(cell);
            }
            // Footer totals use the same field pairs and the same cell indexes as the detail row,
            // so every total sits under its own column.
            AddSumTableCell(footerRow.Cells[1], "bilety_sprzedaz_wartosc", "bilety_sprzedaz_ilosc");
            AddSumTableCell(footerRow.Cells[2], "bilety_zwrot_wartosc", "bilety_zwrot_ilosc");
            AddSumTableCell(footerRow.Cells[3], "towary_sprzedaz_wartosc", "towary_sprzedaz_ilosc");
            AddSumTableCell(footerRow.Cells[4], "towary_zwrot_wartosc", "towary_zwrot_ilosc");
            AddSumTableCell(footerRow.Cells[5], "karnety_sprzedaz_wartosc", "karnety_sprzedaz_ilosc");
            AddSumTableCell(footerRow.Cells[6], "karnety_zwrot_wartosc", "karnety_zwrot_ilosc");
            AddSumTableCell(footerRow.Cells[7], "vouchery_sprzedaz_wartosc", "vouchery_sprzedaz_ilosc");
            AddSumTableCell(footerRow.Cells[8], "vouchery_zwrot_wartosc", "vouchery_zwrot_ilosc");
            AddSumTableCell(footerRow.Cells[9], "abonamenty_sprzedaz_wartosc", "abonamenty_sprzedaz_ilosc");
            AddSumTableCell(footerRow.Cells[10], "abonamenty_zwrot_wartosc", "abonamenty_zwrot_ilosc");
            footerRow.SetColumnFill("razemCell");

            footer.EndInit();
            _ReportFooterBand.Controls.Add(footer);
            _ReportFooterBand.HeightF = 1;
        }

        /// <summary>
        /// Dodanie komórki do tabeli sprzedaży
        /// </summary>
        private void AddTableCell(XRTableCell cell, string fieldKwota, string fieldLiczba)
        {
            // Adds a borderless nested table that fills the given cell, which must already have
            // its width. The table has two rows bound to the current DataSource: the amount on
            // top, then the quantity.
            XRTable detail = new XRTable();
            // The table font is size 8, but both inner cells set their own size 7 font, which is
            // what is shown.
            detail.Font = new Font(ExtendedXtraReport.FONTFAMILY, 8, FontStyle.Regular);
            detail.BeginInit();
            detail.WidthF = cell.WidthF;
            detail.HeightF = 0;
            // PaddingInfo takes left, right, top and bottom, so this is a 5-unit right padding
            // that keeps the right-aligned numbers off the cell border.
            detail.Padding = new PaddingInfo(0, 5, 0, 0);
            detail.Borders = BorderSide.None;
            detail.CanShrink = true;
            cell.Controls.Add(detail);

            XRTableRow detailRow1 = new XRTableRow();
            detailRow1.HeightF = 0;
            detailRow1.CanShrink = true;
            XRTableCell fieldKwotaCell = new XRTableCell();
            // "{0:n2}" gives two decimals with group separators of the current culture, for
            // example 1234.5 becomes "1,234.50" in an English culture.
            fieldKwotaCell.DataBindings.Add("Text", DataSource, fieldKwota, "{0:n2}");
            fieldKwotaCell.Font = new Font(ExtendedXtraReport.FONTFAMILY, 7, FontStyle.Regular);
            fieldKwotaCell.WidthF = cell.WidthF;
            fieldKwotaCell.TextAlignment = TextAlignment.MiddleRight;
            detailRow1.Cells.Add(fieldKwotaCell);
            detail.Rows.Add(detailRow1);

            XRTableRow detailRow2 = new XRTableRow();
            detailRow2.HeightF = 0;
            detailRow2.CanShrink = true;
            XRTableCell fieldILOSCCell = new XRTableCell();
            // "{0:0.#######}" drops trailing zeros: 3 shows as "3" and 2.5 as "2.5", with at most
            // seven decimals.
            fieldILOSCCell.DataBindings.Add("Text", DataSource, fieldLiczba, "{0:0.#######}");
            fieldILOSCCell.CanShrink = true;
            fieldILOSCCell.WidthF = cell.WidthF;
            fieldILOSCCell.Font = new Font(ExtendedXtraReport.FONTFAMILY, 7, FontStyle.Regular);
            fieldILOSCCell.TextAlignment = TextAlignment.MiddleRight;
            detailRow2.Cells.Add(fieldILOSCCell);
            detail.Rows.Add(detailRow2);

            detail.EndInit();
        }

        /// <summary>
        /// Dodanie komórki do tabeli podsumowania sprzedaży
        /// </summary>
        private void AddSumTableCell(XRTableCell cell, string fieldKwota, string fieldLiczba)
        {
            // Builds the same two-row amount-over-quantity table as AddTableCell, but in bold and
            // with each cell turned into a report-wide sum of its bound column.
            XRTable footerCell = new XRTable();
            footerCell.Font = new Font(ExtendedXtraReport.FONTFAMILY, 8, FontStyle.Regular);
            footerCell.BeginInit();
            footerCell.WidthF = cell.WidthF;
            footerCell.Padding = new PaddingInfo(0, 5, 0, 0);
            footerCell.Borders = BorderSide.None;
            cell.Controls.Add(footerCell);

            XRTableRow footerRow1 = new XRTableRow();
            footerCell.Rows.Add(footerRow1);
            XRTableCell fieldKwotaCell = new XRTableCell();
            // The amount binding has no format of its own; the "{0:n2}" format comes from the
            // summary on the next line.
            fieldKwotaCell.DataBindings.Add("Text", DataSource, fieldKwota);
            // SummaryRunning.Report adds the value of every detail row in the whole report. For
            // example, rows with 10.5 and 4 show "14.50".
            fieldKwotaCell.Summary = new XRSummary(SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:n2}");
            fieldKwotaCell.Font = new Font(ExtendedXtraReport.FONTFAMILY, 7, FontStyle.Bold);
            fieldKwotaCell.WidthF = cell.WidthF;
            fieldKwotaCell.TextAlignment = TextAlignment.MiddleRight;
            footerRow1.Cells.Add(fieldKwotaCell);

            XRTableRow footerRow2 = new XRTableRow();
            footerCell.Rows.Add(footerRow2);
            XRTableCell fieldILOSCCell = new XRTableCell();
            // The quantity is summed the same way, and its format is given on both the binding and
            // the summary, so a total such as 7.0 shows as "7".
            fieldILOSCCell.DataBindings.Add("Text", DataSource, fieldLiczba, "{0:0.#######}");
            fieldILOSCCell.Summary = new XRSummary(SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:0.#######}");
            fieldILOSCCell.WidthF = cell.WidthF;
            fieldILOSCCell.Font = new Font(ExtendedXtraReport.FONTFAMILY, 7, FontStyle.Bold);
            fieldILOSCCell.TextAlignment = TextAlignment.MiddleRight;
            footerRow2.Cells.Add(fieldILOSCCell);

            footerCell.EndInit();
        }
    }
}
