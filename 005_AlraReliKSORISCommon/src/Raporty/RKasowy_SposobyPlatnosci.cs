/*
 * Builds the payment-methods subreport as a pivot grid. The query result is cross-tabulated with
 * payment form names down the rows, document type names across the columns and wartosc values in
 * the cells. The database function is chosen the same way as in RKasowy_Kasy: the grouped function
 * when neither a cashier nor a station is set, and the per-cashier/station function otherwise. The
 * result table is bound to the grid rather than to the report. An event handler relabels
 * grand-total headers with the translated RAZEM, and an empty result hides the detail and footer
 * bands.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UI.PivotGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Raport zestawiający - Sposoby płatności.
    /// </summary>
    class RKasowy_SposobyPlatnosci : RBaseSubreport, ITranslatedReport
    {
        #region ITranslatedReport Members

        public Dictionary<string, TranslationItem> Translations { get; set; }

        #endregion

        #region Konstruktor

        public RKasowy_SposobyPlatnosci(RKasowy parent)
        {
            Translations = parent.Translations;

            var qb = new DBQueryBuilder();
            // If neither a single cashier nor a station is set, the grouped function gets an
            // optional cashier list. Otherwise, whichever of cashier and station is missing is
            // sent as the text null.
            if (parent.Kasjer == null && parent.Stanowisko == null)
            {
                qb.AppendFrom(" fr_kasowy_grupowy_sposobyplatnosci(:DataOd,:DataDo,:Kasjerzy) ");
                if (parent.Kasjerzy == null)
                    qb.SetParamValue("Kasjerzy", "null");
                else
                    qb.SetParamValue("Kasjerzy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            }
            else
            {
                qb.AppendFrom(" fr_kasowy_sposobyplatnosci(:IdPracownika,:IdStanowiska,:DataOd,:DataDo) ");
                if (parent.Kasjer != null)
                    qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(parent.Kasjer.Id));
                else
                    qb.SetParamValue("IdPracownika", "null");
                if (parent.Stanowisko != null)
                    qb.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(parent.Stanowisko.Id));
                else
                    qb.SetParamValue("IdStanowiska", "null");
            }

            qb.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            qb.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));

            string query = qb.GetQuery(false);
            // The result is not assigned to the report's DataSource. Only the pivot grid below is
            // bound to it.
            DataSet ds = (DataSet)iDB.instance.Query(query, "SposobyPlatnosci").Result;

            Param_Nazwa.Value = Translations["Sposoby płatności"].ToString();
            if (ds.Tables["SposobyPlatnosci"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = "-";
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
            }
            else
            {
                // Two styles are registered in the report's style sheet before the grid uses them:
                // bold for grand totals and regular for other values and cells. Both are 8-point
                // in the report's font family.
                XRControlStyle totalStyle = new XRControlStyle();
                totalStyle.Font = new System.Drawing.Font(_FontFamily, 8, System.Drawing.FontStyle.Bold);
                totalStyle.BackColor = System.Drawing.Color.White;
                totalStyle.BorderColor = System.Drawing.Color.Black;
                totalStyle.TextAlignment = TextAlignment.MiddleCenter;
                totalStyle.Name = "totalStyle";
                XRControlStyle baseStyle = new XRControlStyle();
                baseStyle.Font = new System.Drawing.Font(_FontFamily, 8, System.Drawing.FontStyle.Regular);
                baseStyle.BackColor = System.Drawing.Color.White;
                baseStyle.BorderColor = System.Drawing.Color.Black;
                baseStyle.TextAlignment = TextAlignment.MiddleCenter;
                baseStyle.Name = "baseStyle";
                StyleSheet.Add(totalStyle);
                StyleSheet.Add(baseStyle);

                XRPivotGrid grid = new XRPivotGrid();
                grid.HeightF = 1;
                _DetailBand.HeightF = 1;

                //dane
                grid.DataSource = ds.Tables["SposobyPlatnosci"];
                _DetailBand.Controls.Add(grid);

                //formatowanie
                grid.Styles.GrandTotalCellStyle = totalStyle;
                grid.Styles.FieldValueGrandTotalStyle = totalStyle;
                grid.Styles.FieldValueStyle = baseStyle;
                grid.Styles.CellStyle = baseStyle;
                // Row, column and data headers are hidden, leaving field values, cells and totals.
                // Grand totals appear even though there is only one data field.
                grid.OptionsView.ShowGrandTotalsForSingleValues = true;
                grid.OptionsView.ShowRowHeaders = false;
                grid.OptionsView.ShowColumnHeaders = false;
                grid.OptionsView.ShowDataHeaders = false;
                grid.OptionsView.ShowAllTotals();
                grid.WidthF = parent.PageUsableWidth;
                //tłumaczenie sumy
                grid.FieldValueDisplayText += grid_FieldValueDisplayText;

                //kolumny I WIERSZE
                XRPivotGridField dataColumn = new XRPivotGridField("nazwa_formyplatnosci", DevExpress.XtraPivotGrid.PivotArea.RowArea);
                dataColumn.Width = 120;
                XRPivotGridField customerColumn = new XRPivotGridField("nazwa_typudokumentu", DevExpress.XtraPivotGrid.PivotArea.ColumnArea);
                // Column values may wrap onto two lines, so long document type names can fit in
                // narrower columns.
                customerColumn.ColumnValueLineCount = 2;

                //dane
                XRPivotGridField lineValueColumn = new XRPivotGridField("wartosc", DevExpress.XtraPivotGrid.PivotArea.DataArea);
                lineValueColumn.CellFormat.FormatString = "{0:n2}";
                // A payment form with no rows for a document type shows 0,00 with a comma,
                // whatever culture the n2 cell format uses.
                lineValueColumn.EmptyCellText = "0,00";

                grid.Fields.AddRange(new XRPivotGridField[] { dataColumn, customerColumn, lineValueColumn });

                _ReportFooterBand.HeightF = 1;
            }
        }

        /// <summary>
        /// Grand-total row and column headers show the translated RAZEM. Every other field value
        /// keeps the text the grid produced.
        /// </summary>
        void grid_FieldValueDisplayText(object sender, PivotFieldDisplayTextEventArgs e)
        {
            if (e.ValueType == DevExpress.XtraPivotGrid.PivotGridValueType.GrandTotal)
                e.DisplayText = Translations["RAZEM"].ToString();
        }

        #endregion
    }
}
