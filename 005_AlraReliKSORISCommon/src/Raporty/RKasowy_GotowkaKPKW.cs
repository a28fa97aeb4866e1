/*
 * Builds the detailed KP/KW subreport for one cashier. It queries fr_gotowka_kpkw for the parent's
 * date range and cashier, binds the returned table as the report's data source and then lays out
 * the bands in code. The parent RKasowy supplies the translations, dates, cashier and usable page
 * width, so it must be fully set up before this constructor runs. With rows, a header table and a
 * one-row data table are built from one shared width map so that headers and values line up.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Raport zestawiający - Szczegółowe zestawienie KP/KW.
    /// </summary>
    class RKasowy_GotowkaKPKW : RBaseSubreport, ITranslatedReport
    {
        #region ITranslatedReport Members

        public Dictionary<string, TranslationItem> Translations { get; set; }

        #endregion

        #region Konstruktor

        public RKasowy_GotowkaKPKW(RKasowy parent)
        {
            // The translations are shared with the parent. Every lookup below uses the dictionary
            // indexer, so a missing key throws KeyNotFoundException.
            Translations = parent.Translations;

            var qb = new DBQueryBuilder();
            qb.AppendFrom(" fr_gotowka_kpkw(:DataOd,:DataDo,:Pracownicy,:Stanowiska,:GrupowanieBiletow,:GrupowanieTowarow,:Sumowanie) ");

            qb.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            qb.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));
            // Only the parent's single cashier is passed, wrapped in a one-element array.
            // parent.Kasjer must not be null here, or reading Id throws.
            qb.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(new int[] { parent.Kasjer.Id }));
            // The station filter is always the text null, so no station id is passed.
            qb.SetParamValue("Stanowiska", "null");
            // Both grouping switches and the summing switch come from configuration, not from the
            // parent report.
            qb.SetParamValue("GrupowanieBiletow", DBHelper.ParseIntToDB(Config.Kasowy_Zestawienie_KP_grupowanie_biletow));
            qb.SetParamValue("GrupowanieTowarow", DBHelper.ParseIntToDB(Config.Kasowy_Zestawienie_KP_grupowanie_towarow));
            qb.SetParamValue("Sumowanie", DBHelper.ParseIntToDB(Config.Kasowy_Zestawienie_KP_sumowanie));

            string query = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "GotowkaKPKW").Result;
            this.DataSource = ds.Tables["GotowkaKPKW"];

            Param_Nazwa.Value = Translations["Szczegółowe zestawienie KP/KW"].ToString();
            // An empty result skips all table construction and leaves only the title.
            if (ds.Tables["GotowkaKPKW"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = "-";
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
            }
            else
            {
                #region Nagłówek

                // These widths are shared by the header and data cells. The fixed columns add up
                // to 40+110+230+100+40 = 520. The Typ column gets width 0 here and is named typ.
                Dictionary<string, float> cellWidth = new Dictionary<string, float> {
                    { "lp", 40f },
                    { "data", 110f },
                    { "tresc", 230f },
                    { "kwota", 100f },
                    { "liczba", 40f },
                };


                ExtendedXRTable header = new ExtendedXRTable();
                header.BeginInit();
                header.WidthF = parent.PageUsableWidth;
                ExtendedXRTableRow row = new ExtendedXRTableRow();
                header.Rows.Add(row);
                AddHeaderCell(row, Translations["Lp."].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, cellWidth["lp"]);
                AddHeaderCell(row, Translations["Data"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, cellWidth["data"]);
                AddHeaderCell(row, Translations["Typ"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 0, "typ");
                AddHeaderCell(row, Translations["Treść"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, cellWidth["tresc"]);
                AddHeaderCell(row, Translations["Kwota"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, cellWidth["kwota"]);
                AddHeaderCell(row, Translations["Liczba"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, cellWidth["liczba"]);

                row.SetColumnFill("typ");


                // TopF is read from the header band before this table is added to it.
                header.TopF = GetCurrentTop(_ReportHeaderBand);
                header.EndInit();
                _ReportHeaderBand.Controls.Add(header);

                #endregion

                #region Dane

                ExtendedXRTable table = new ExtendedXRTable();
                table.BeginInit();
                // The table, row and detail band all start at height 1, and the Lp. cell below is
                // allowed to grow.
                table.HeightF = 1;
                table.WidthF = parent.PageUsableWidth;
                ExtendedXRTableRow dataRow = new ExtendedXRTableRow();
                dataRow.HeightF = 1;
                _DetailBand.HeightF = 1;
                
                XRTableCell cLp = AddDataCell(dataRow, "", Style_TableData, TextAlignment.MiddleCenter, cellWidth["lp"]);
                // The Lp. cell is unbound. It shows a record number that runs over the whole
                // report, so the rows read 1, 2, 3 without restarting.
                cLp.Summary.Func = SummaryFunc.RecordNumber;
                cLp.Summary.Running = SummaryRunning.Report;
                cLp.Summary.FormatString = "{0:#}";
                cLp.CanShrink = false;
                cLp.CanGrow = true;
                cLp.HeightF = 1;
                AddDataBindCell(dataRow, "data", "{0:dd-MM-yyyy}", Style_TableData, TextAlignment.MiddleRight, cellWidth["data"]);
                AddDataBindCell(dataRow, "typ", "", Style_TableData, TextAlignment.MiddleRight, 0, "typ");
                AddDataBindCell(dataRow, "pozycja", "", Style_TableData, TextAlignment.MiddleRight, cellWidth["tresc"]);
                AddDataBindCell(dataRow, "wartosc_brutto", "", Style_TableData, TextAlignment.MiddleRight, cellWidth["kwota"]);
                // The quantity keeps up to six decimals and drops trailing zeros. For example,
                // 2.500000 prints as 2.5, using the current culture's decimal separator.
                AddDataBindCell(dataRow, "ilosc", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, cellWidth["liczba"]);

                table.Rows.Add(dataRow);

                dataRow.SetColumnFill("typ");

                table.EndInit();
                _DetailBand.Controls.Add(table);

                #endregion
            }
        }

        #endregion
    }
}
