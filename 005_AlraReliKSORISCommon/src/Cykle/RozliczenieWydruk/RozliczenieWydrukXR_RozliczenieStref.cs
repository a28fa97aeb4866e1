/*
 * Builds the minutes-settlement section of the printout for one cycle. The query returns the
 * cycle's settlement rows together with a do_zaplaty column, which the database computes as rate
 * times overrun time. The result becomes the subreport's data source. With no rows, the section
 * shows only a remark and hides the detail and footer bands. Otherwise a header table, a detail
 * row and a footer total are built from one width map. A calculated field supplies a zone label
 * even for rows that have no zone.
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
/// Rozliczenie stref w wydruku rozliczenia
/// </summary>
    class RozliczenieWydrukXR_RozliczenieStref : RBaseSubreport
    {
        /// <summary>
        /// Wstawia rozliczenie stref
        /// </summary>
        /// <param name="parent">Raport matka</param>
        /// <param name="cykl">Cykl, które uczestniczył w rozliczeniu</param>
        public RozliczenieWydrukXR_RozliczenieStref(RozliczenieWydrukXR parent, Transpondery.Cykl cykl)
        {
            //Pobieranie danych
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect("*");
            // The amount owed is computed in SQL for each row. A gross rate of 0.50 with 30 in
            // crm_czasdorozliczenia gives 15.00. The footer sums this column, not the rate.
            query.AppendSelect("crm_cenabrutto * crm_czasdorozliczenia as do_zaplaty");
            query.AppendFrom(" t_cyklerozliczeniaminuty ");
            // A left join keeps settlement rows whose crm_idstrefy has no matching zone row. Their
            // str_nazwa is null, and the calculated field below replaces it.
            query.AppendJoin("LEFT  JOIN t_strefy ON str_id = crm_idstrefy");
            query.AppendWhere("crm_idcyklu = :IdCyklu");
            query.AppendOrderBy("str_nazwa");
            query.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(cykl.Id));
            String queryStr = query.GetQuery();
            DataSet ds = (DataSet)Database.iDB.instance.Query(queryStr, "Minuty").Result;
            DataSource = ds.Tables["Minuty"];
            this.Param_Nazwa.Value = "Rozliczenie minut";

            // Returning here skips every table, so the header band gets no column headings and the
            // footer total is never built.
            if (ds.Tables["Minuty"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = "Brak rozliczenia";
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }

            // Six column widths, 640 in total. The header, data and sum rows look them up by the
            // same keys, so the amounts line up under their headings.
            Dictionary<string, float> headerWidths = new Dictionary<string, float>
            {
                {"strefa",90},
                {"przebywanie",130},
                {"oplacono",130},
                {"przekroczenie",130},
                {"stawka",80},
                {"do_zaplaty",80},
            };

            #region Nagłówki kolumn

            ExtendedXRTable table = new ExtendedXRTable();
            table.BeginInit();
            table.WidthF = parent.PageUsableWidth;
            ExtendedXRTableRow hRow1 = new ExtendedXRTableRow();
            table.Rows.Add(hRow1);
            AddHeaderCell(hRow1, "Strefa", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["strefa"], "strefa");
            AddHeaderCell(hRow1, "Przebywanie", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["przebywanie"]);
            AddHeaderCell(hRow1, "Opłacono", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["oplacono"]);
            AddHeaderCell(hRow1, "Przekroczenie", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["przekroczenie"]);
            AddHeaderCell(hRow1, "Stawka", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["stawka"]);
            AddHeaderCell(hRow1, "Do zapłaty", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["do_zaplaty"]);

            // The zone column is the fill column in both the header row and the data row, so the
            // zone heading and the zone values get the same width.
            hRow1.SetColumnFill("strefa");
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
            // dodanie wyliczonej kolumny
            CalculatedField cfield = new CalculatedField();
            // A DevExpress expression: rows with a null zone name print the label 'Ogólne', and
            // all other rows print str_nazwa unchanged.
            cfield.Expression = "IIF([str_nazwa] Is Null, 'Ogólne',str_nazwa)";
            cfield.DataSource = DataSource;
            cfield.Name = "StrefaNazwa";
            // The field is registered on the report before the strefa cell binds to StrefaNazwa,
            // the name set just above.
            this.CalculatedFields.Add(cfield);

            AddDataBindCell(dRow1, "StrefaNazwa", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["strefa"], "strefa");
            AddDataBindCell(dRow1, "crm_czasprzebywania", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["przebywanie"]);
            AddDataBindCell(dRow1, "crm_czasoplacony", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["oplacono"]);
            AddDataBindCell(dRow1, "crm_czasdorozliczenia", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["przekroczenie"]);
            AddDataBindCell(dRow1, "crm_cenabrutto", DokumentXR.MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, headerWidths["stawka"]);
            // Bound to the SQL-computed column rather than derived in the report, so each row
            // shows the same product that the footer adds up.
            AddDataBindCell(dRow1, "do_zaplaty", DokumentXR.MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, headerWidths["do_zaplaty"]);
            dRow1.SetColumnFill("strefa");

            table2.EndInit();
            _DetailBand.Controls.Add(table2);

            #endregion

            #region Sumy

            // This sums over the whole report, so on a printout that spans several pages the
            // footer shows the total of all rows.
            XRSummary summary = new XRSummary { Func = SummaryFunc.Sum, Running = SummaryRunning.Report };
            ExtendedXRTable table3 = new ExtendedXRTable();
            table3.BeginInit();
            table3.WidthF = table2.WidthF;

            ExtendedXRTableRow sRow1 = new ExtendedXRTableRow();
            table3.Rows.Add(sRow1);
            AddDataCell(sRow1, "SUMA", Style_SummaryData, TextAlignment.MiddleRight, 0, "cellemptyleft");
            // Only do_zaplaty is summed. The cell uses the do_zaplaty width, so the total sits
            // under that column while the SUMA cell fills the rest of the row. For rows owing
            // 15.00 and 4.00, the footer shows 19.00 in the money format.
            AddDataBindCell(sRow1, "do_zaplaty", DokumentXR.MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, headerWidths["do_zaplaty"]).Summary = summary;
            sRow1.SetColumnFill("cellemptyleft");

            table3.EndInit();
            _ReportFooterBand.Controls.Add(table3);

            #endregion

        }
    }
}
