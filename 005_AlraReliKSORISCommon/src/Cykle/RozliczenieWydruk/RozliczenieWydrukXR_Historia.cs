/*
 * Builds the history section of the settlement printout for one cycle. The constructor queries the
 * cycle's history entries together with position names and document numbers, oldest first, and
 * makes the result table the subreport's data source. It then builds two tables that share one
 * width map. One is a header table in the report header band. The other is a data-bound row in the
 * detail band, which is repeated for each history row. Because both rows use the same widths and
 * the same fill column, the headings line up with the values below them.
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

namespace AlraRel.iKSORIS.Common.Cykle.RozliczenieWydruk
{
/// <summary>
/// Zawiera historię cyklu zastosowaną w wydruku rozliczenia
/// </summary>
    class RozliczenieWydrukXR_Historia : RBaseSubreport
    {
        /// <summary>
        /// Zawiera historię cyklu
        /// </summary>
        /// <param name="parent">Raport matka</param>
        /// <param name="cykl">Cykl, który zawiera historie</param>
        public RozliczenieWydrukXR_Historia(RozliczenieWydrukXR parent, Transpondery.Cykl cykl)
        {
            //Pobieranie danych
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect("*");
            query.AppendFrom(" t_cyklehistoria ");
            query.AppendJoin("LEFT JOIN t_stanowiska ON chi_idstanowiska = stn_id");
            // Left joins keep history entries that have no position or no document; for those rows
            // stn_nazwa or dok_numerpelny is null.
            query.AppendJoin("LEFT JOIN t_dokumenty ON chi_iddokumentu = dok_id");
            query.AppendWhere("chi_idcyklu = :IdCyklu");
            // Ascending by entry date, so the printout lists events in the order they happened,
            // the reverse of the order CyklHistoria.GetData uses.
            query.AppendOrderBy("chi_datawprowadzenia");
            query.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(cykl.Id));
            String queryStr = query.GetQuery();
            DataSet ds = (DataSet)Database.iDB.instance.Query(queryStr, "Historia").Result;
            DataSource = ds.Tables["Historia"];
            this.Param_Nazwa.Value = "Historia";

            // Column widths keyed by column name. Header cells and data cells look them up with
            // the same keys, so changing a value here moves both rows together.
            Dictionary<string, float> headerWidths = new Dictionary<string, float>
            {
                {"data",110},
                {"stanowisko",130},
                {"dokument",130},
                {"opis",80},
            };

            #region Nagłówki kolumn

            ExtendedXRTable table = new ExtendedXRTable();
            table.BeginInit();
            table.WidthF = parent.PageUsableWidth;
            ExtendedXRTableRow hRow1 = new ExtendedXRTableRow();
            table.Rows.Add(hRow1);
            AddHeaderCell(hRow1, "Data", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["data"]);
            AddHeaderCell(hRow1, "Stanowisko", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["stanowisko"]);
            AddHeaderCell(hRow1, "Dokument", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["dokument"]);
            AddHeaderCell(hRow1, "Opis", Style_TableHeader, TextAlignment.MiddleCenter, headerWidths["opis"], "opis");
            // The cell tagged "opis" is the fill column here and in the data row below, so both
            // rows size that column the same way.
            hRow1.SetColumnFill("opis");
            // The header table's vertical position comes from GetCurrentTop for the report header
            // band and is set before EndInit and before the table is added.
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

            // Dates print as day.month.year followed by hours and minutes on a 24-hour clock.
            AddDataBindCell(dRow1, "chi_datawprowadzenia", "{0:dd.MM.yyyy HH:mm}", Style_TableData, TextAlignment.MiddleRight, headerWidths["data"]);
            AddDataBindCell(dRow1, "stn_nazwa", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["stanowisko"]);
            AddDataBindCell(dRow1, "dok_numerpelny", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["dokument"]);
            AddDataBindCell(dRow1, "chi_opis", "", Style_TableData, TextAlignment.MiddleRight, headerWidths["opis"], "opis");
            dRow1.SetColumnFill("opis");
            table2.EndInit();
            _DetailBand.Controls.Add(table2);

            #endregion
        }
    }
}
