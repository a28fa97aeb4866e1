/*
 * Builds the cash settlement subreport. It picks one of two database functions depending on
 * whether the parent is filtered by a cashier or a station, binds the result as the report's data
 * source and lays out header, detail and summary tables in code. If the first row has status 1,
 * its komunikat text is thrown as an iKsorisException before any layout is built. With no rows,
 * the title remark says no cash register was found and the detail and footer bands are hidden.
 * Each data column is 80 units wide, so the header, data and summary rows stay aligned.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Raport zestawiający - Rozliczenie gotówki.
    /// </summary>
    class RKasowy_Kasy : RBaseSubreport, ITranslatedReport
    {
        #region ITranslatedReport Members

        public Dictionary<string, TranslationItem> Translations { get; set; }

        #endregion

        #region Konstruktor

        public RKasowy_Kasy(RKasowy parent)
        {
            Translations = parent.Translations;
            var qb = new DBQueryBuilder();
            // If neither a single cashier nor a station is set, the grouped function is used with
            // an optional cashier list. Setting either one switches to the per-cashier/station
            // function.
            if (parent.Kasjer == null && parent.Stanowisko == null)
            {
                qb.AppendFrom(" fr_kasowy_grupowy_kasy(:DataOd,:DataDo,:Kasjerzy) ");
                // A missing list is sent as the text null instead of an id array.
                if (parent.Kasjerzy == null)
                    qb.SetParamValue("Kasjerzy", "null");
                else
                {
                    // The Id of each listed cashier is collected into one array parameter. An
                    // empty list gives an empty array here, not the null branch.
                    qb.SetParamValue("Kasjerzy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
                }
            }
            else
            {
                qb.AppendFrom(" fr_kasowy_kasy(:IdPracownika,:IdStanowiska,:DataOd,:DataDo) ");
                // Either id may be absent, and each missing one is sent as the text null.
                if (parent.Kasjer != null)
                    qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(parent.Kasjer.Id));
                else
                    qb.SetParamValue("IdPracownika", "null");
                if (parent.Stanowisko != null)
                    qb.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(parent.Stanowisko.Id));
                else
                    qb.SetParamValue("IdStanowiska", "null");
            } 

            // Both function signatures take DataOd and DataDo, so the dates are set once, after
            // the branch.
            qb.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            qb.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));

            string query = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Kasy").Result;
            this.DataSource = ds.Tables["Kasy"];

            // Only the first row's status is checked, and the cast needs that column to hold an
            // int. The throw happens before the title or any band is touched.
            if (ds.Tables["Kasy"].Rows.Count > 0 && (int)ds.Tables["Kasy"].Rows[0]["status"] == 1)
            {
               // The message comes straight from the row. If komunikat is not a string, the as
               // cast gives null.
               throw new iKsorisException(ds.Tables["Kasy"].Rows[0]["komunikat"] as string , (iKsorisException.ExeptionTranslationInfo)null);
            }

            Param_Nazwa.Value = Translations["Rozliczenie gotówki"].ToString();
            if (ds.Tables["Kasy"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = Translations["Brak kasy w podanym okresie"].ToString();
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
            }
            else
            {
                #region Nagłówek

                XRTable headerTable = new XRTable();
                headerTable.WidthF = parent.PageUsableWidth;
                XRTableRow row = new XRTableRow();
                AddHeaderCell(row, Translations["Rozliczenie z dnia"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 80);
                AddHeaderCell(row, Translations["Stan poprzedni"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 80);
                AddHeaderCell(row, Translations["Przychód"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 80);
                AddHeaderCell(row, Translations["Rozchód"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 80);
                AddHeaderCell(row, Translations["Stan końcowy"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 80);
                AddHeaderCell(row, Translations["Stan fiskalny"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 80);
                headerTable.Rows.Add(row);

                headerTable.TopF = GetCurrentTop(_ReportHeaderBand);

                _ReportHeaderBand.Controls.Add(headerTable);

                #endregion

                #region Dane

                XRTable dataTable = new XRTable();
                dataTable.BeginInit();
                dataTable.WidthF = parent.PageUsableWidth;
                XRTableRow dataRow = new XRTableRow();
                dataRow.HeightF = 1;
                _DetailBand.HeightF = 1;
                // The date is shown as year-month-day. Money columns use two decimals with group
                // separators, so 1234.5 becomes 1,234.50 under an English culture.
                AddDataBindCell(dataRow, "data", "{0:yyyy-MM-dd}", Style_TableData, TextAlignment.MiddleCenter, 80);
                AddDataBindCell(dataRow, "stanpoprzedni", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, 80);
                AddDataBindCell(dataRow, "wplywy", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, 80);
                AddDataBindCell(dataRow, "zwroty", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, 80);
                AddDataBindCell(dataRow, "stankoncowy", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, 80);
                AddDataBindCell(dataRow, "stan_fiskalny", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, 80);

                dataTable.Rows.Add(dataRow);
                dataTable.EndInit();
                _DetailBand.Controls.Add(dataTable);

                #endregion

                #region Podsumowanie

                ExtendedXRTable summaryTable = new ExtendedXRTable();

                summaryTable.BeginInit();
                summaryTable.WidthF = dataTable.WidthF;
                ExtendedXRTableRow summaryRow = new ExtendedXRTableRow();
                summaryTable.Rows.Add(summaryRow);
                // The RAZEM cell spans 160 units, the width of the date and previous-balance
                // columns, so the sums that follow sit under wplywy and zwroty. The summary widths
                // 160+80+80+80+80 = 480 match the six data columns.
                XRTableCell razemCell = AddDataCell(summaryRow, Translations["RAZEM"].ToString(), Style_SummaryData, TextAlignment.MiddleRight, 160);
                razemCell.Name = "razemCell";

                // Each summed cell totals its column over the whole report rather than per group,
                // using the same n2 format as the data cells.
                AddDataBindCellSummary(summaryRow, "wplywy", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, 80, "wplywysum", SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:n2}");
                AddDataBindCellSummary(summaryRow, "zwroty", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, 80, "zwrotysum", SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:n2}");

                // This empty 80-unit cell holds the place of the closing-balance column, which
                // gets no total, so stan_fiskalny stays aligned with its data column.
                AddDataCell(summaryRow, "", Style_SummaryData, TextAlignment.MiddleRight, 80);
                AddDataBindCellSummary(summaryRow, "stan_fiskalny", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, 80, "stanfiskalnysum", SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:n2}");

                summaryTable.EndInit();
                _ReportFooterBand.Controls.Add(summaryTable);
                _ReportFooterBand.HeightF = 1;

                #endregion
            }
        }

        #endregion
    }
}
