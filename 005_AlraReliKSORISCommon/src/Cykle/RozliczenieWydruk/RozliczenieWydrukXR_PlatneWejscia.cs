/*
 * Builds the paid-entries section of the settlement printout for one cycle. The constructor reads
 * the cycle's paid-entry charges together with their zone names, sorted by zone, and binds the
 * subreport to that table. When there are no rows, it only sets a title remark, hides the detail
 * and footer bands and stops, so no tables are built. Otherwise it adds three tables. They are a
 * header table, a data row repeated for each charge, and a footer row that sums the gross amounts
 * across the whole report.
 */
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.XtraReports;
using AlraRel.iKSORIS.Common.Cykle;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using Newtonsoft.Json;
using AlraRel.iKSORIS.Common.Resources;
using AlraRel.iKSORIS.Common.Transpondery;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Cykle.RozliczenieWydruk
{
/// <summary>
/// Rozliczenie płatnych wejść w wydruku rozliczenia
/// </summary>
    class RozliczenieWydrukXR_PlatneWejscia : RBaseSubreport
    {
        /// <summary>
        /// Wstawia rozliczenie płatnych wejść
        /// </summary>
        /// <param name="parent">Raport matka</param>
        /// <param name="cykl">Cykl, które uczestniczył w rozliczeniu</param>
        public RozliczenieWydrukXR_PlatneWejscia(RozliczenieWydrukXR parent, Transpondery.Cykl cykl)
        {
            //Pobieranie danych
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect("*");
            query.AppendFrom(" t_cyklerozliczeniaplatnewejscia");
            // An inner join, so a charge whose crp_idstrefy has no row in t_strefy is left out of
            // both the printout and the total.
            query.AppendJoin("INNER  JOIN t_strefy ON str_id = crp_idstrefy");
            query.AppendWhere("crp_idcyklu = :IdCyklu");
            query.AppendOrderBy("str_nazwa");
            query.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(cykl.Id));
            String queryStr = query.GetQuery();
            DataSet ds = (DataSet)Database.iDB.instance.Query(queryStr, "PlatneWejscia").Result;
            DataSource = ds.Tables["PlatneWejscia"];
            this.Param_Nazwa.Value = "Płatne wejścia";

            // The check runs before any layout is built. Returning here leaves the header band
            // without column headings, and no sum appears because the footer band is hidden.
            if (ds.Tables["PlatneWejscia"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = "Brak płatnych wejść";
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }

            // Widths per column key. The header, data and sum rows share them, so the columns stay
            // aligned.
            Dictionary<string, float> headerWidths = new Dictionary<string, float>
            {
                {"strefa",180},
                {"oplata",130},
                {"kwota",90},
            };

            #region Nagłówki kolumn

            ExtendedXRTable table = new ExtendedXRTable();
            table.BeginInit();
            table.WidthF = parent.PageUsableWidth;
            ExtendedXRTableRow hRow1 = new ExtendedXRTableRow();
            table.Rows.Add(hRow1);
            AddHeaderCell(hRow1, "Strefa", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["strefa"]);
            AddHeaderCell(hRow1, "Opłata", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["oplata"], "oplata");
            AddHeaderCell(hRow1, "Kwota", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["kwota"]);

            // The charge-name column is the fill column in both the header row and the data row,
            // which keeps their layouts identical.
            hRow1.SetColumnFill("oplata");
            table.TopF = GetCurrentTop(_ReportHeaderBand);
            table.EndInit();
            _ReportHeaderBand.Controls.Add(table);

            #endregion

            #region Dane

            ExtendedXRTable table2 = new ExtendedXRTable();
            table2.BeginInit();
            table2.WidthF = parent.PageUsableWidth;

            ExtendedXRTableRow dRow1 = new ExtendedXRTableRow();
            table2.Rows.Add(dRow1);
            dRow1.HeightF = 1;
            _DetailBand.HeightF = 1;

            AddDataBindCell(dRow1, "str_nazwa", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["strefa"], "strefa");
            AddDataBindCell(dRow1, "crp_nazwa", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["oplata"], "oplata");
            // The gross price uses the same money format as the footer sum, so row amounts and the
            // total print alike.
            AddDataBindCell(dRow1, "crp_cenabrutto", DokumentXR.MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, headerWidths["kwota"]);
            dRow1.SetColumnFill("oplata");

            table2.EndInit();
            _DetailBand.Controls.Add(table2);

            #endregion

            #region Sumy

            // The total is the sum of crp_cenabrutto over the whole report, i.e. the sum
            // for the whole cycle.
            XRSummary summary = new XRSummary { Func = SummaryFunc.Sum, Running = SummaryRunning.Report };
            ExtendedXRTable table3 = new ExtendedXRTable();
            table3.BeginInit();
            table3.WidthF = table2.WidthF;

            ExtendedXRTableRow sRow1 = new ExtendedXRTableRow();
            table3.Rows.Add(sRow1);
            // The SUMA label starts at width 0 and is the cell passed to SetColumnFill. The amount
            // cell next to it takes the kwota width, as in the data row, so the total sits in the
            // amount column.
            AddDataCell(sRow1, "SUMA", Style_SummaryData, TextAlignment.MiddleRight, 0, "cellemptyleft");
            // The summary is attached to a cell bound to crp_cenabrutto, so the cell prints a sum
            // instead of a single value. For two charges of 12.50 and 7.50, it shows 20 in the
            // money format.
            AddDataBindCell(sRow1, "crp_cenabrutto", DokumentXR.MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, headerWidths["kwota"]).Summary = summary;
            sRow1.SetColumnFill("cellemptyleft");

            table3.EndInit();
            _ReportFooterBand.Controls.Add(table3);

            #endregion
        }
    }
}
