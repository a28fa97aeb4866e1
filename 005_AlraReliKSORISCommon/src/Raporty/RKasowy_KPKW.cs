/*
 * Builds a report section that lists KP/KW rows returned by a database function for the parent
 * report's date range and cashier filter, and lays out its header, detail and footer tables in
 * code. The constructor picks one of two functions from the parent's cashier and station settings,
 * fills their parameters, and runs the query synchronously. An empty result hides the section and
 * leaves it without tables. Otherwise three tables are added, sharing one column-width map so that
 * headers, data cells and the total line up.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.XtraReports;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Takes its translation dictionary from the parent, so every key looked up below must exist
    /// there or the indexer throws KeyNotFoundException.
    /// </summary>
    class RKasowy_KPKW : RBaseSubreport, ITranslatedReport
    {
        public Dictionary<String, TranslationItem> Translations { get; set; }

        /// <summary>
        /// Kept in a field so the bound data row stays reachable after the constructor.
        /// </summary>
        private ExtendedXRTableRow DetailRow;

        public RKasowy_KPKW(RKasowy parent) : base()
        {
            this.Translations = parent.Translations;

            AlraRel.Tools.Common.DBQueryBuilder qb = new AlraRel.Tools.Common.DBQueryBuilder();
            // With no single cashier and no station, the grouped function takes a cashier list;
            // otherwise the per-employee function is used. If only a station is set, the employee
            // id is sent as null and the station value never reaches the query.
            if (parent.Kasjer == null && parent.Stanowisko == null)
            {
                qb.AppendFrom(" fr_kasowy_grupowy_kpkw(:DataOd,:DataDo,:Kasjerzy) ");
                // A missing list is sent as a literal null; otherwise only the cashier ids are
                // converted into a database array value.
                if (parent.Kasjerzy == null)
                    qb.SetParamValue("Kasjerzy", "null");
                else
                    qb.SetParamValue("Kasjerzy", AlraRel.Tools.Common.DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            }
            else
            {
                qb.AppendFrom(" fr_kasowy_kpkw(:IdPracownika,:DataOd,:DataDo) ");
                if (parent.Kasjer != null)
                    qb.SetParamValue("IdPracownika", AlraRel.Tools.Common.DBHelper.ParseIntToDB(parent.Kasjer.Id));
                else
                    qb.SetParamValue("IdPracownika", "null");
            }
            // Both functions take the same two date parameters, so they are set after either
            // branch.
            qb.SetParamValue("DataOd", AlraRel.Tools.Common.DBHelper.ParseDateToDB(parent.DataOd));
            qb.SetParamValue("DataDo", AlraRel.Tools.Common.DBHelper.ParseDateToDB(parent.DataDo));
            Console.WriteLine(qb.GetQuery(false));
            // Result blocks until the query finishes; the table name given here is the one read on
            // the following lines.
            DataSet ds = (DataSet)(AlraRel.iKSORIS.Common.Database.iDB.instance.Query(qb.GetQuery(false), "KPKW").Result);
            this.DataSource = ds.Tables["KPKW"];
            Param_Nazwa.Value = "Ręczne KP/KW";

            // Returning early hides the section, its detail band and its footer, and skips
            // building every table; only the title note is set.
            if (ds.Tables["KPKW"].Rows.Count == 0)
            {
                this.Visible = false;
                Param_UwagiDoTytulu.Value = Translations["Brak KP/KW"].ToString();
                this._DetailBand.Visible = false;
                this._ReportFooterBand.Visible = false;
                return;
            }

            // Header and detail cells read their widths through the same keys, so each header sits
            // over its data column.
            Dictionary<String, float> columnsWidth = new Dictionary<string, float>
            {
                { "data", 120 },
                { "numer", 100 },
                { "numerdokumentu", 100 },
                { "datadokumentu", 130 },
                { "formaplatnosci", 100 },
                { "kwota", 70 }
            };

            ExtendedXRTable headerTable = new ExtendedXRTable();
            headerTable.BeginInit();
            headerTable.WidthF = (float)parent.PageUsableWidth;
            ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
            headerTable.Rows.Add(headerRow);
            // Header and detail cells must be added in the same order, six of each, for the
            // columns to match.
            AddHeaderCell(headerRow, Translations["Data wystawienia"].ToString(), this.Style_TableHeader, TextAlignment.MiddleCenter, columnsWidth["data"]);
            AddHeaderCell(headerRow, Translations["Numer"].ToString(), this.Style_TableHeader, TextAlignment.MiddleCenter, columnsWidth["numer"]);
            AddHeaderCell(headerRow, Translations["Numer dokumentu"].ToString(), this.Style_TableHeader, TextAlignment.MiddleCenter, columnsWidth["numerdokumentu"], "numerdokumentu");
            AddHeaderCell(headerRow, "Data dokumentu", this.Style_TableHeader, TextAlignment.MiddleCenter, columnsWidth["datadokumentu"]);
            AddHeaderCell(headerRow, "Forma płatności", this.Style_TableHeader, TextAlignment.MiddleCenter, columnsWidth["formaplatnosci"]);
            AddHeaderCell(headerRow, "Kwota", this.Style_TableHeader, TextAlignment.MiddleCenter, columnsWidth["kwota"]);
            // The document-number column takes whatever width the fixed columns leave within the
            // usable page width.
            headerRow.SetColumnFill("numerdokumentu");
            // Places the header table below whatever the header band already contains.
            headerTable.TopF = GetCurrentTop(this._ReportHeaderBand);
            headerTable.EndInit();
            _ReportHeaderBand.Controls.Add(headerTable);

            ExtendedXRTable detailTable = new ExtendedXRTable();
            detailTable.BeginInit();
            detailTable.WidthF = (float)parent.PageUsableWidth;
            // Table, row and band all start at one unit high, so the band's height is governed by
            // the bound row rather than by fixed sizes.
            detailTable.HeightF = 1;
            DetailRow = new ExtendedXRTableRow();
            detailTable.Rows.Add(DetailRow);
            DetailRow.HeightF = 1;
            _DetailBand.HeightF = 1;

            // Field names such as numer_splaty must match the column names returned by the
            // database function.
            AddDataBindCell(DetailRow, "data", "{0:yyyy-MM-dd HH:mm}", this.Style_TableData, TextAlignment.MiddleCenter, columnsWidth["data"]);
            AddDataBindCell(DetailRow, "numer_splaty", "", this.Style_TableData, TextAlignment.MiddleCenter, columnsWidth["numer"]);
            AddDataBindCell(DetailRow, "numer_dokumentu", "", this.Style_TableData, TextAlignment.MiddleCenter, columnsWidth["numerdokumentu"], "numerdokumentu");
            AddDataBindCell(DetailRow, "data_dokumentu", "{0:yyyy-MM-dd}", this.Style_TableData, TextAlignment.MiddleCenter, columnsWidth["datadokumentu"]);
            AddDataBindCell(DetailRow, "nazwa_formy_platnosci", "", this.Style_TableData, TextAlignment.MiddleCenter, columnsWidth["formaplatnosci"]);
            AddDataBindCell(DetailRow, "kwota", "", this.Style_TableData, TextAlignment.MiddleRight, columnsWidth["kwota"]);
            DetailRow.SetColumnFill("numerdokumentu");
            detailTable.EndInit();
            _DetailBand.Controls.Add(detailTable);

            ExtendedXRTable summaryTable = new ExtendedXRTable();
            summaryTable.BeginInit();
            summaryTable.WidthF = detailTable.WidthF;
            ExtendedXRTableRow summaryRow = new ExtendedXRTableRow();
            summaryTable.Rows.Add(summaryRow);
            // Created with zero width; filling this cell later stretches the label so the sum
            // lands under the amount column, which has the same width as in the detail table.
            XRTableCell razemCell = AddDataCell(summaryRow, Translations["RAZEM"].ToString(), this.Style_SummaryData, TextAlignment.MiddleRight, 0);
            razemCell.Name = "razemCell";
            // The sum runs over every row of the report, not per group or per page.
            AddDataBindCellSummary(summaryRow, "kwota", "", this.Style_SummaryData, TextAlignment.MiddleRight, columnsWidth["kwota"], "kwotasum", SummaryRunning.Report, SummaryFunc.Sum, "");
            summaryRow.SetColumnFill("razemCell");
            summaryTable.EndInit();
            _ReportFooterBand.Controls.Add(summaryTable);
            _ReportFooterBand.HeightF = 1;
        }
    }
}
