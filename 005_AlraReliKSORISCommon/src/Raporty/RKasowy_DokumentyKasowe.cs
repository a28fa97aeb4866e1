/*
 * Builds the cash-documents section of the cash report. It calls one of two database functions for
 * the parent's date range and filter, binds the returned rows as DataSource, and builds header,
 * detail and footer tables in code. Each detail row holds date, name and type cells plus a nested
 * two-row sub-table. The first sub-row shows number, amount and contractor; the second shows uwagi
 * and is hidden by a formatting rule when that text is empty. The footer sums kwota over the whole
 * report, and an empty result hides detail and footer before any table is built.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Common.Raporty
{
    internal class RKasowy_DokumentyKasowe : RBaseSubreport, ITranslatedReport
    {
        /// <summary>
        /// The content table's only row. The nested sub-table sits in its last cell, which fills
        /// the remaining width.
        /// </summary>
        private XtraReports.ExtendedXRTableRow DetailRow;

        /// <summary>
		/// Inicjalizuje zawartość raportu
		/// </summary>
		public RKasowy_DokumentyKasowe(RKasowy parent)
        {
            // Shares the parent's dictionary, and every title and header text below is looked up
            // in it.
            Translations = parent.Translations;

            DBQueryBuilder aQuery = new DBQueryBuilder();
            // Without a single cashier or station, the grouped function runs with the optional
            // cashier list. Otherwise the per-cashier function gets both ids, with "null" for
            // whichever is not set, so cashier and station can filter together.
            if (parent.Kasjer == null && parent.Stanowisko == null)
            {
                aQuery.AppendFrom(" fr_kasowy_grupowy_dokumentykasowe(:DataOd,:DataDo,:Kasjerzy) ");
                if (parent.Kasjerzy == null)
                    aQuery.SetParamValue("Kasjerzy", "null");
                else
                    aQuery.SetParamValue("Kasjerzy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            }
            else
            {
                aQuery.AppendFrom(" fr_kasowy_dokumentykasowe(:IdPracownika,:IdStanowiska,:DataOd,:DataDo) ");
                if (parent.Kasjer != null)
                    aQuery.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(parent.Kasjer.Id));
                else
                    aQuery.SetParamValue("IdPracownika", "null");
                if (parent.Stanowisko != null)
                    aQuery.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(parent.Stanowisko.Id));
                else
                    aQuery.SetParamValue("IdStanowiska", "null");
            }
            // Bound after the function choice because both function calls take :DataOd and
            // :DataDo.
            aQuery.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            aQuery.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));
            string query = aQuery.GetQuery(false);
            DataSet aDataSet_Dane = (DataSet)iDB.instance.Query(query, "DokumentyKasowe").Result;
            DataSource = aDataSet_Dane.Tables["DokumentyKasowe"];
            Param_Nazwa.Value = Translations["Dokumenty kasowe"].ToString();
            // With no rows, only the remark is set and the detail and footer bands are hidden.
            // Returning here also skips the header table.
            if (aDataSet_Dane.Tables["DokumentyKasowe"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = Translations["Brak dokumentów kasowych"].ToString();
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }
            // Fixed widths. The Kontrahent column has no entry and fills whatever is left.
            Dictionary<string, float> aColumnWidth = new Dictionary<string, float> {
                { "data", 90.0f },
                { "nazwa", 120.0f },
                { "typ", 30.0f },
                { "numer", 130.0f },
                { "kwota", 100.0f },
            };

            XtraReports.ExtendedXRTable aHeaderTable = new XtraReports.ExtendedXRTable();
            aHeaderTable.BeginInit();
            aHeaderTable.WidthF = parent.PageUsableWidth;
            XtraReports.ExtendedXRTableRow aHeaderRow = new XtraReports.ExtendedXRTableRow();
            aHeaderTable.Rows.Add(aHeaderRow);

            AddHeaderCell(aHeaderRow, Translations["Data wystawienia"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["data"]);
            AddHeaderCell(aHeaderRow, Translations["Nazwa"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["nazwa"]);

            AddHeaderCell(aHeaderRow, Translations["Typ"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["typ"]);

            AddHeaderCell(aHeaderRow, Translations["Numer"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["numer"]);

            AddHeaderCell(aHeaderRow, Translations["Kwota"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["kwota"]);
            // This header cell is named so that SetColumnFill can find it and stretch it over the
            // free width.
            XRTableCell aHeaderCell = AddHeaderCell(aHeaderRow, Translations["Kontrahent"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 0.0f);
            aHeaderCell.Name = "kontrahent";
            aHeaderRow.SetColumnFill(aHeaderCell.Name);
            aHeaderTable.TopF = GetCurrentTop(_ReportHeaderBand);

            aHeaderTable.EndInit();
            _ReportHeaderBand.Controls.Add(aHeaderTable);


            // Generowanie zawartości raportu w sekcji Detail
            XtraReports.ExtendedXRTable aContentTable = new XtraReports.ExtendedXRTable();
            aContentTable.BeginInit();
            aContentTable.WidthF = parent.PageUsableWidth;
            // Table, row and band start one unit high, so their printed height comes from the
            // content.
            aContentTable.HeightF = 1.0f;

            DetailRow = new XtraReports.ExtendedXRTableRow();
            aContentTable.Rows.Add(DetailRow);
            DetailRow.HeightF = 1.0f;

            _DetailBand.HeightF = 1.0f;

            AddDataBindCell(DetailRow, "datadokumentu", "{0:yyyy-MM-dd}", Style_TableData, TextAlignment.MiddleCenter, aColumnWidth["data"]);

            AddDataBindCell(DetailRow, "nazwadokumentu", "", Style_TableData, TextAlignment.MiddleCenter, aColumnWidth["nazwa"]);

            AddDataBindCell(DetailRow, "skrotdokumentu", "", Style_TableData, TextAlignment.MiddleCenter, aColumnWidth["typ"]);

            // An unbound cell that only hosts the sub-table. It fills the width left after the
            // three fixed cells and draws no top border.
            XRTableCell subTableCell = new XRTableCell();
            subTableCell.Name = "subTable";
            subTableCell.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            DetailRow.Cells.Add(subTableCell);
            DetailRow.SetColumnFill("subTable");

            XtraReports.ExtendedXRTable aSubTable = new XtraReports.ExtendedXRTable();
            // Subscribed before BeginInit; the handler body is empty, so printing of the sub-table
            // proceeds unchanged.
            aSubTable.BeforePrint += new PrintEventHandler(DetailSubTable_BeforePrint);
            aSubTable.BeginInit();
            aSubTable.CanGrow = true;
            aSubTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            aSubTable.CanShrink = false;
            // Copied right after SetColumnFill has sized the host cell. The outer cells take
            // 90+120+30=240, so the sub-table spans the rest. Inside it, numer 130 and kwota 100
            // sit under the header's Numer and Kwota, and its filling contractor cell sits under
            // Kontrahent.
            aSubTable.WidthF = subTableCell.WidthF;
            subTableCell.Controls.Add(aSubTable);

            XtraReports.ExtendedXRTableRow aSubRow = new XtraReports.ExtendedXRTableRow();
            aSubRow.CanGrow = true;
            aSubRow.HeightF = 1.0f;

            XtraReports.ExtendedXRTableRow aSecondSubRow = new XtraReports.ExtendedXRTableRow();
            DevExpress.XtraReports.UI.FormattingRule aSecondSubRowRule = new DevExpress.XtraReports.UI.FormattingRule();
            // Hides the second sub-row for records whose uwagi is an empty string. The rule is
            // registered in the report's FormattingRuleSheet and attached to the row.
            aSecondSubRowRule.Condition = "uwagi=''";
            aSecondSubRowRule.Formatting.Visible = DevExpress.Utils.DefaultBoolean.False;
            aSecondSubRowRule.Name = "rule";
            FormattingRuleSheet.Add(aSecondSubRowRule);
            aSecondSubRow.FormattingRules.Add(aSecondSubRowRule);

            // Starts at zero height, so it adds space only when the rule leaves it visible.
            aSecondSubRow.HeightF = 0.0f;

            aSubTable.Rows.Add(aSubRow);
            aSubTable.Rows.Add(aSecondSubRow);

            XRTableCell aTC = AddDataBindCell(aSubRow, "numerpelny", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["numer"]);
            // UseBorders is turned off so these explicit right and bottom borders override
            // Style_TableData. The sub-table itself has no borders, so the cells draw the inner
            // lines.
            aTC.StylePriority.UseBorders = false;
            aTC.Borders = BorderSide.Right | BorderSide.Bottom;
            AddDataBindCell(aSubRow, "kwota", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["kwota"]);
            XRTableCell aTCK = AddDataBindCell(aSubRow, "nazwakontrahenta", "", Style_TableData, TextAlignment.MiddleLeft, 0f);
            aTCK.Name = "kontrahent";
            aSubRow.SetColumnFill("kontrahent");

            
            // The remarks cell alone fills the whole second sub-row.
            XRTableCell uwagi = AddDataBindCell(aSecondSubRow, "uwagi", "", Style_TableData, TextAlignment.MiddleLeft,0f);
            uwagi.Name = "uwagi";
            uwagi.StylePriority.UseBorders = false;
            uwagi.Borders = BorderSide.Right | BorderSide.Bottom;
            aSecondSubRow.SetColumnFill("uwagi");

            aSubTable.EndInit();

            aContentTable.EndInit();
            _DetailBand.Controls.Add(aContentTable);

            // W sekcji Footer
            
            XtraReports.ExtendedXRTable aFooterTable = new XtraReports.ExtendedXRTable();
            aFooterTable.BeginInit();
            aFooterTable.WidthF = aContentTable.WidthF;
            XtraReports.ExtendedXRTableRow aFooterRow = new XtraReports.ExtendedXRTableRow();
            aFooterTable.Rows.Add(aFooterRow);
            
            // RAZEM fills all width except the last cell, so the kwota total prints at the table's
            // right edge.
            XRTableCell aKontrahentRazemCell = AddDataCell(aFooterRow, Translations["RAZEM"].ToString(), Style_SummaryData, TextAlignment.MiddleRight, 0f);
            aKontrahentRazemCell.Name = "razemCell";
            // Sum of kwota over every row of the report, in a cell named kwotasum.
            AddDataBindCellSummary(aFooterRow, "kwota", "", Style_SummaryData, TextAlignment.MiddleRight, aColumnWidth["kwota"], "kwotasum", SummaryRunning.Report, SummaryFunc.Sum);
            aFooterRow.SetColumnFill("razemCell");

            aFooterTable.EndInit();
            _ReportFooterBand.Controls.Add(aFooterTable);

            // One unit high, so the band takes only the height its table needs.
            _ReportFooterBand.HeightF = 1.0f;
        }

        void DetailSubTable_BeforePrint(object sender, PrintEventArgs e)
        {
        }

        /// <summary>
        /// Keyed by source text and read with Translations[key].ToString(). A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, TranslationItem> Translations { get; set; }
    }
}
