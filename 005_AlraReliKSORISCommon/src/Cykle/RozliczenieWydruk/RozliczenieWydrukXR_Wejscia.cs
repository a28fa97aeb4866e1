/*
 * Builds a subreport of zone entries for one cycle. It queries the cycle's entry rows joined to
 * their zone, ordered by entry time, and binds the returned table named "Wejscia". With no rows it
 * sets a no-entries note, hides the detail and footer bands and returns. Otherwise it builds a
 * header table, a bound detail table and a footer whose cell totals the time column over the
 * report, all sized from one width map.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.Transpondery;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Cykle.RozliczenieWydruk
{
    class RozliczenieWydrukXR_Wejscia : RBaseSubreport
    {
        public RozliczenieWydrukXR_Wejscia(RozliczenieWydrukXR parent, Cykl cykl)
        {
            // The query selects every column of the entries joined to zones, so the detail cells
            // bind directly to raw column names such as str_nazwa and crw_od.
            DBQueryBuilder q = new DBQueryBuilder();
            q.AppendSelect("*");
            q.AppendFrom(" t_cyklerozliczeniawejscia ");
            q.AppendJoin("INNER  JOIN t_strefy ON str_id = crw_idstrefy");
            q.AppendWhere("crw_idcyklu = :IdCyklu");
            q.AppendOrderBy("crw_od");
            // The cycle id goes in as the bound parameter :IdCyklu through DBHelper.ParseIntToDB
            // instead of being written into the SQL text.
            q.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(cykl.Id));

            string sql = q.GetQuery(false);
            // The second argument names the result table "Wejscia", and the lookups below find it
            // by that name.
            DataSet ds = (DataSet)Database.iDB.instance.Query(sql, "Wejscia").Result;

            base.DataSource = ds.Tables["Wejscia"];
            Param_Nazwa.Value = "Wejścia";

            // An empty result leaves only the titled header with its note, skipping all table
            // building.
            if (ds.Tables["Wejscia"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = "Brak wejść";
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }

            //widtch colls
            var c = new Dictionary<string, float>
            {
                { "strefa", 90 },
                { "wejscie", 150 },
                { "wyjscie", 150 },
                { "czas", 80 },
            };
            //header
            ExtendedXRTable mTable = new ExtendedXRTable();
            mTable.BeginInit();
            mTable.WidthF = (float)parent.PageUsableWidth;

            ExtendedXRTableRow trH = new ExtendedXRTableRow();
            mTable.Rows.Add(trH);

            // "strefa" is the cell named for SetColumnFill in both the header and the detail rows.
            AddHeaderCell(trH, "Strefa", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["strefa"], "strefa");
            AddHeaderCell(trH, "Wejście", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["wejscie"]);
            AddHeaderCell(trH, "Wyjście", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["wyjscie"]);
            AddHeaderCell(trH, "Czas (min)", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["czas"]);

            trH.SetColumnFill("strefa");
            mTable.TopF = GetCurrentTop(_ReportHeaderBand);
            mTable.EndInit();
            _ReportHeaderBand.Controls.Add(mTable);

            //detail
            ExtendedXRTable tableD = new ExtendedXRTable();
            tableD.BeginInit();
            tableD.WidthF = (float)parent.PageUsableWidth;

            ExtendedXRTableRow trD = new ExtendedXRTableRow();
            tableD.Rows.Add(trD);

            trD.HeightF = 1;
            _DetailBand.HeightF = 1;
            // Binding by raw column name means renaming a column in the tables or the query breaks
            // these cells.
            AddDataBindCell(trD, "str_nazwa", "", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["strefa"], "strefa");
            // Entry and exit times print as day.month.year followed by hours, minutes and seconds.
            AddDataBindCell(trD, "crw_od", "{0:dd.MM.yyyy HH:mm:ss}", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["wejscie"]);
            AddDataBindCell(trD, "crw_do", "{0:dd.MM.yyyy HH:mm:ss}", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["wyjscie"]);
            // crw_czas prints with no format string, as the value comes from the query.
            AddDataBindCell(trD, "crw_czas", "", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["czas"]);

            trD.SetColumnFill("strefa");
            tableD.EndInit();
            _DetailBand.Controls.Add(tableD);

            //bottom
            DevExpress.XtraReports.UI.XRSummary summ = new DevExpress.XtraReports.UI.XRSummary()
            {
                Func = DevExpress.XtraReports.UI.SummaryFunc.Sum,
                Running = DevExpress.XtraReports.UI.SummaryRunning.Report
            };

            ExtendedXRTable tableF = new ExtendedXRTable();
            tableF.BeginInit();
            tableF.WidthF = tableD.WidthF;

            ExtendedXRTableRow trF = new ExtendedXRTableRow();
            tableF.Rows.Add(trF);

            // The zero-width label is the fill column, so it spans everything left of the total
            // cell.
            AddDataCell(trF, "SUMA", Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, 0, "cellemptyleft");// placecholder na suma
            // The sum runs over every row of the report, so entries of 30 and 45 minutes give 75.
            var cellCzas = AddDataBindCell(trF, "crw_czas", DokumentXR.MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["czas"]);
            cellCzas.Summary = summ;

            trF.SetColumnFill("cellemptyleft");
            tableF.EndInit();
            _ReportFooterBand.Controls.Add(tableF);


        }
    }
}
