/*
 * Builds a subreport listing returns from the "ZwrotyWZ" table of the WZ DataSet. It always adds a
 * title label to the report header. When the table has no rows, it adds a single "no documents"
 * label and builds nothing else. Otherwise a page header holds the column titles, and a group
 * header per correction shows its description, its amounts and a comment row. The detail band
 * shows one line per item with its quantities, and the report footer shows a running total of
 * "bilans". WZ, SortField and SortOrder must be set before GenerateRaport, because the grouping
 * and the data source are taken from them there.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty
{
    internal class ZwrotyXR_WZ : XR_BaseSubReport
    {
        /// <summary>
        /// Must hold a "ZwrotyWZ" table when GenerateRaport runs. It becomes the data source and
        /// decides whether the empty-state label is shown.
        /// </summary>
        public DataSet WZ { get; set; }
        public string SortField { get; set; }
        public DevExpress.XtraReports.UI.XRColumnSortOrder SortOrder { get; set; }

        public void GenerateRaport(KlasaRaportuBase klasaraportu)
        {

            base.GenerateRaport(klasaraportu);

            // Assigned after the base generation and before Init, so the bands that follow are
            // built against this table.
            DataSource = WZ.Tables["ZwrotyWZ"];

            Init();

            var headerLabel = new XRLabel();
            headerLabel.Text = "{zwroty_z_wz}".Translate("Zwroty z WZ");
            headerLabel.Font = new Font(FONTFAMILY, 12, FontStyle.Regular);
            headerLabel.TextAlignment = TextAlignment.MiddleCenter;
            headerLabel.WidthF = PageUsableWidth;
            headerLabel.TopF = GetCurrentTop(_ReportHeaderBand);
            headerLabel.HeightF = 30;
            _ReportHeaderBand.Controls.Add(headerLabel);

            // With no rows, only the title and this label are added. The header table, group,
            // detail and footer controls are skipped.
            if (WZ.Tables["ZwrotyWZ"].Rows.Count == 0)
            {
                var NoItems = new XRLabel();
                NoItems.Text = "{brak_dokumentow}".Translate("Brak dokumentów");
                NoItems.TextAlignment = TextAlignment.MiddleCenter;
                NoItems.TopF = GetCurrentTop(_ReportHeaderBand);
                NoItems.WidthF = PageUsableWidth;
                _ReportHeaderBand.Controls.Add(NoItems);
            }
            else
            {
                // One width table is shared by the header, group and footer rows so that their
                // columns line up. "korekta" has width 0 and is set as the fill column of each
                // row.
                var colms = new Dictionary<string, float>
                {
                    {"korekta", 0},
                    {"kasjer", 100},
                    {"stanowisko", 80},
                    {"bilans", 60},
                    {"netto", 55},
                    {"vat", 55}
                };

                _PageHeaderBand.HeightF = 0;
                var headerTable = new XR_Extended_Table();
                headerTable.BeginInit();
                headerTable.WidthF = this.PageUsableWidth;
                var headerRow = new XR_Extended_TableRow();
                headerTable.Rows.Add(headerRow);
                AddHeaderCell(headerRow, "{korekta}".Translate("Korekta"), Style_TableHeader, TextAlignment.MiddleCenter, colms["korekta"], "korekta");
                AddHeaderCell(headerRow, "{kasjer}".Translate("Kasjer"), Style_TableHeader, TextAlignment.MiddleCenter, colms["kasjer"]);
                AddHeaderCell(headerRow, "{stanowisko}".Translate("Stanowisko"), Style_TableHeader, TextAlignment.MiddleCenter, colms["stanowisko"]);
                AddHeaderCell(headerRow, "{brutto}".Translate("Brutto"), Style_TableHeader, TextAlignment.MiddleCenter, colms["bilans"]);
                AddHeaderCell(headerRow, "{netto}".Translate("Netto"), Style_TableHeader, TextAlignment.MiddleCenter, colms["netto"]);
                AddHeaderCell(headerRow, "{vat}".Translate("Vat"), Style_TableHeader, TextAlignment.MiddleCenter, colms["vat"]);
                headerRow.SetColumnFill("korekta", 0);
                headerTable.TopF = GetCurrentTop(_PageHeaderBand);
                headerTable.EndInit();
                _PageHeaderBand.Controls.Add(headerTable);

                var group = new GroupHeaderBand();
                group.HeightF = 20;
                group.Level = 0;
                Bands.Add(group);

                // Groups by SortField in SortOrder first, then by "id_korekty". A new group header
                // starts whenever either value changes, so rows of one correction stay under one
                // header.
                var groupFieldCiag = new GroupField();
                groupFieldCiag.FieldName = SortField;
                groupFieldCiag.SortOrder = SortOrder;
                var groupFieldJednostka = new GroupField();
                groupFieldJednostka.FieldName = "id_korekty";
                group.GroupFields.Add(groupFieldCiag);
                group.GroupFields.Add(groupFieldJednostka);
                var table = new XR_Extended_Table();
                table.BeginInit();
                table.WidthF = this.PageUsableWidth;
                var row = new XR_Extended_TableRow();
                table.Rows.Add(row);
                row.HeightF = 1;
                row.CanShrink = true;
                row.Borders = BorderSide.Top;
                row.BackColor = Color.FromArgb(250, 250, 250);
                group.EvenStyleName = "Style_TableData_EvenRow";
                // Text comes from korekta_GetValue for each group. Multiline is needed because
                // that text contains a line break.
                AddDataBindCellCalculated(row, string.Empty, FieldType.String, string.Empty, korekta_GetValue, Style_TableData, TextAlignment.MiddleLeft, 0, "korekta").Multiline = true;
                AddDataBindCell(row, "pracownik", string.Empty, Style_TableData, TextAlignment.MiddleRight, colms["kasjer"]);
                AddDataBindCell(row, "stanowisko", string.Empty, Style_TableData, TextAlignment.MiddleRight, colms["stanowisko"]);
                AddDataBindCell(row, "bilans", string.Empty, Style_TableData, TextAlignment.MiddleRight, colms["bilans"]);
                AddDataBindCell(row, "netto", string.Empty, Style_TableData, TextAlignment.MiddleRight, colms["netto"]);
                AddDataBindCell(row, "vat", string.Empty, Style_TableData, TextAlignment.MiddleRight, colms["vat"]);
                row.SetColumnFill("korekta", 0);

                // Second row of the group header. Its "komentarz" cell is the only cell and the
                // row's fill column.
                var commentrow = new XR_Extended_TableRow();
                table.Rows.Add(commentrow);
                commentrow.HeightF = 1;
                commentrow.CanShrink = true;
                commentrow.Borders = BorderSide.Top;
                commentrow.BackColor = Color.FromArgb(250, 250, 250);
                group.EvenStyleName = "Style_TableData_EvenRow";
                AddDataBindCell(commentrow, "komentarz", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "komentarz");
                commentrow.SetColumnFill("komentarz", 0);

                table.EndInit();
                group.Controls.Add(table);

                //wyswietlanie produktow
                var subtable = new XR_Extended_Table();
                subtable.BeginInit();
                subtable.WidthF = this.PageUsableWidth;
                var subRow = new XR_Extended_TableRow();
                subtable.Rows.Add(subRow);
                subRow.HeightF = 1;
                subRow.CanShrink = true;
                _DetailBand.HeightF = 1;
                _DetailBand.Borders = BorderSide.Top;
                _DetailBand.StylePriority.UseBorders = false;
                AddWciecieCell(subRow, 1);
                AddDataBindCell(subRow, "pozycja", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pozycja");
                AddDataBindCell(subRow, "ilosc_na_oryginale", "Na oryginale: " + ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, 110);
                AddDataBindCell(subRow, "ilosc_zwroconych", "Zwrócone: " + ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, 100);
                subRow.SetColumnFill("pozycja", 0);
                subtable.EndInit();
                _DetailBand.Controls.Add(subtable);

                //podsumowanie
                var table2 = new XR_Extended_Table();
                table2.BeginInit();
                table2.WidthF = subtable.WidthF;
                var row2 = new XR_Extended_TableRow();
                table2.Rows.Add(row2);
                AddDataCell(row2, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
                AddDataBindCellTotalRunning(row2, "bilans", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, colms["bilans"], "bilans", DevExpress.XtraReports.UI.SummaryFunc.Sum, 1);
                AddDataCell(row2, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, colms["netto"], "netto");
                AddDataCell(row2, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, colms["vat"], "vat");
                row2.SetColumnFill("razem", 0);
                table2.EndInit();
                _ReportFooterBand.Controls.Add(table2);
            }
        }
        /// <summary>
        /// Composes the correction number with "do WZ", the WZ number with "z dnia", and the WZ
        /// issue date in Config.DateFormat. After a line break it adds the return date and time.
        /// The cast requires "wz_datawystawienia" to hold a DateTime for the current row.
        /// </summary>
        private void korekta_GetValue(object sender, GetValueEventArgs e)
        {
            e.Value = string.Format("{0} {1} ", GetCurrentColumnValue("numer_korekty"), "{_do_wz}".Translate("do WZ")) +
                   string.Format("{0} {1} ", GetCurrentColumnValue("numer_wz"), "{_z_dnia}".Translate("z dnia")) +
                   ((DateTime)GetCurrentColumnValue("wz_datawystawienia")).ToString(Config.DateFormat) + " \n  " +
                    string.Format("{0}: {1}", "{data_i_godzina_zwrotu}".Translate("Data i godzina zwrotu"), GetCurrentColumnValue("datagodzina_zwrotu"));
        }
    }
}
