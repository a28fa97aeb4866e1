/*
 * Builds a DevExpress subreport that lists returns made against receipts, drawing its rows from
 * the "ZwrotyParagony" table of the supplied DataSet. GenerateRaport does all the work in one
 * pass. It adds a title, and stops with a "no documents" note when the table is empty. Otherwise
 * it builds a column header table, a group header per return holding the return's data and
 * comment, detail rows per returned item, and a footer of totals. The two private handlers feed
 * the computed cells of the group header from the current data row, and Paragony, SortField and
 * SortOrder must be set before GenerateRaport runs.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty
{
    /// <summary>
    /// Helpers such as AddHeaderCell, AddDataBindCell and GetCurrentTop, the bands, the Style_
    /// values and PageUsableWidth are not declared here, so they come from the XR_BaseSubReport
    /// hierarchy.
    /// </summary>
    class ZwrotyXR_Paragony : XR_BaseSubReport
    {

        /// <summary>
        /// Only the "ZwrotyParagony" table is read, and it must exist: a DataSet table lookup by an
        /// unknown name gives null, and the row count check in GenerateRaport would then throw.
        /// </summary>
        public DataSet Paragony { get; set; }

        /// <summary>
        /// Outermost grouping column, so group headers are ordered by this column first and only
        /// then split by original and return id.
        /// </summary>
        public string SortField { get; set; }
        /// <summary>
        /// Direction applied to the SortField grouping only; the id_oryginalu and id_zwrotu group
        /// fields keep their default order.
        /// </summary>
        public XRColumnSortOrder SortOrder { get; set; }

        /// <summary>
        /// Builds the whole layout in a fixed order: title, empty check, page header, group header,
        /// detail band, footer; an empty table leaves only the title and the note.
        /// </summary>
        public void GenerateRaport(Raporty.Klasy.KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);

            // The data source is bound before Init and before any band is filled, so every
            // data-bound cell created below resolves its column against this table.
            DataSource = Paragony.Tables["ZwrotyParagony"];

            Init();

            XRLabel labelTytul = new XRLabel
            {
                Text = "{zwroty_z_paragonow}".Translate("Zwroty z paragonów"),
                Font = new Font(FONTFAMILY, 12, FontStyle.Regular),
                TextAlignment = TextAlignment.MiddleCenter,
            };
            labelTytul.WidthF = this.PageUsableWidth;
            // The title's vertical position is taken from GetCurrentTop for the report header
            // band, before the label is added to it.
            labelTytul.TopF = GetCurrentTop(band: this._ReportHeaderBand);
            labelTytul.HeightF = 30;
            _ReportHeaderBand.Controls.Add(labelTytul);

            if (Paragony.Tables["ZwrotyParagony"].Rows.Count == 0)
            {
                // Its top is computed after the title is already in the band, so the note takes
                // the position reported with the title present.
                XRLabel labelBrakDokumentow = new XRLabel
                {
                    Text = "{brak_dokumentow}".Translate("Brak dokumentów"),
                    TextAlignment = TextAlignment.MiddleCenter,
                    TopF = GetCurrentTop(_ReportHeaderBand),
                    WidthF = this.PageUsableWidth
                };
                _ReportHeaderBand.Controls.Add(labelBrakDokumentow);
                return;
            }


            // Column widths shared by the header row and the return row, which keeps their columns
            // in line: 40+130+40+100+80+80+70+60+80 gives 680 in total. The item and footer rows
            // reuse sums of these values instead of their own numbers.
            Dictionary<string, float> szerokosci = new Dictionary<string, float>
            {
              { "oryginal", 40},
              { "zwrot", 130},
              { "kasjer", 40 },
              { "stanowisko", 100},
              { "formaplatnosci", 80 },
              { "wartosc", 80},
              { "wartosc_netto", 70},
              { "wartosc_vat", 60},
              { "bilans", 80}
            };

            // The band's height is zeroed before the header table is positioned with GetCurrentTop
            // for this band.
            _PageHeaderBand.HeightF = 0;

            // NAGLOWKI
            XR_Extended_Table naglowki_table = new XR_Extended_Table();
            naglowki_table.BeginInit();
            naglowki_table.WidthF = this.PageUsableWidth;

            XR_Extended_TableRow naglowki_tableRow = new XR_Extended_TableRow();
            naglowki_table.Rows.Add(naglowki_tableRow);

            // Only the first header cell gets a name, "oryginal", which is the key SetColumnFill
            // looks up just below; the other cells are unnamed.
            AddHeaderCell(naglowki_tableRow, "{paragon_oryginalny}".Translate("Paragon oryginalny"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["oryginal"], "oryginal");
            AddHeaderCell(naglowki_tableRow, "{dokument_zwrotu}".Translate("Dokument zwrotu"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["zwrot"]);
            AddHeaderCell(naglowki_tableRow, "{kasjer}".Translate("Kasjer"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["kasjer"]);
            AddHeaderCell(naglowki_tableRow, "{stanowisko}".Translate("Stanowisko"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["stanowisko"]);
            AddHeaderCell(naglowki_tableRow, "{forma_platnosci}".Translate("Forma płatności"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["formaplatnosci"]);
            AddHeaderCell(naglowki_tableRow, "{wartosc_brutto}".Translate("Wartość brutto"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["wartosc"]);
            AddHeaderCell(naglowki_tableRow, "{wartosc_netto}".Translate("Wartość netto"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["wartosc_netto"]);
            AddHeaderCell(naglowki_tableRow, "{wartosc_vat}".Translate("Wartość vat"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["wartosc_vat"]);
            AddHeaderCell(naglowki_tableRow, "{bilans}".Translate("Bilans"), Style_TableHeader, TextAlignment.MiddleCenter, szerokosci["bilans"]);

            naglowki_tableRow.SetColumnFill("oryginal", 0);

            naglowki_table.TopF = GetCurrentTop(_PageHeaderBand);
            naglowki_table.EndInit();
            _PageHeaderBand.Controls.Add(naglowki_table);



            // ZWROTY CD HEADER

            GroupHeaderBand groupHeaderBand = new GroupHeaderBand()
            {
                HeightF = 10,
                Level = 1
            };

            base.Bands.Add(groupHeaderBand);

            // The three group fields together form the key of one header. For example, two returns
            // against the same receipt with the same SortField value still get two headers,
            // because id_zwrotu differs.
            GroupField groupField = new GroupField
            {
                FieldName = SortField,
                SortOrder = SortOrder,
            };

            GroupField grupujDane = new GroupField
            {
                FieldName = "id_oryginalu"
            };

            GroupField grupujDane_zwroty = new GroupField
            {
                FieldName = "id_zwrotu"
            };


            groupHeaderBand.GroupFields.Add(groupField);
            groupHeaderBand.GroupFields.Add(grupujDane);
            groupHeaderBand.GroupFields.Add(grupujDane_zwroty);

            // DETAILS
            XR_Extended_Table details_table = new XR_Extended_Table();
            details_table.BeginInit();
            details_table.WidthF = this.PageUsableWidth;

            XR_Extended_TableRow details_tableRow = new XR_Extended_TableRow();
            details_table.Rows.Add(details_tableRow);

            details_tableRow.HeightF = 1;
            details_tableRow.CanShrink = true;
            details_tableRow.Borders = BorderSide.Top;
            details_tableRow.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);

            // The even-row style is set on the group header band, so alternation follows return
            // groups, not the item rows of the detail band.
            groupHeaderBand.EvenStyleName = "Style_TableData_EvenRow";

            // Both computed cells have no bound column; their text comes from GetOryginalValue and
            // GetZwrotValue. They are multiline so the number and date, separated by a newline,
            // print on two lines.
            AddDataBindCellCalculated(details_tableRow, string.Empty, FieldType.String, format: string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleLeft, width: szerokosci["oryginal"], nazwa: "oryginal", getValueEvent: GetOryginalValue).Multiline = true;
            AddDataBindCellCalculated(details_tableRow, string.Empty, FieldType.String, format: string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleLeft, width: szerokosci["zwrot"], nazwa: "zwrot", getValueEvent: GetZwrotValue).Multiline = true;
            AddDataBindCell(details_tableRow, "pracownik", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["kasjer"]);
            AddDataBindCell(details_tableRow, "stanowisko", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["stanowisko"]);
            AddDataBindCell(details_tableRow, "forma_platnosci_zwrotu", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["formaplatnosci"]);
            AddDataBindCell(details_tableRow, "wartosc", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["wartosc"]);
            AddDataBindCell(details_tableRow, "wartosc_netto", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["wartosc_netto"]);
            AddDataBindCell(details_tableRow, "wartosc_vat", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["wartosc_vat"]);
            AddDataBindCell(details_tableRow, "bilans", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleRight, szerokosci["bilans"]);


            details_tableRow.SetColumnFill("oryginal", 0);


            // KOMENTARZ
            XR_Extended_TableRow komentarz_tableRow = new XR_Extended_TableRow();
            // The comment is a second row of the same table inside the group header, so it prints
            // directly under each return's data row.
            details_table.Rows.Add(komentarz_tableRow);

            komentarz_tableRow.HeightF = 1;
            komentarz_tableRow.CanShrink = true;
            komentarz_tableRow.Borders = BorderSide.Top;
            komentarz_tableRow.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);

            groupHeaderBand.EvenStyleName = "Style_TableData_EvenRow";

            // Width 0 and the name "komentarz" leave sizing to the SetColumnFill call below, which
            // targets this single cell.
            AddDataBindCell(komentarz_tableRow, "komentarz", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleLeft, 0, nazwa: "komentarz");


            komentarz_tableRow.SetColumnFill("komentarz", 0);



            details_table.EndInit();
            groupHeaderBand.Controls.Add(details_table);


            // RAPORTTABLE
            XR_Extended_Table tableGlownyRaport = new XR_Extended_Table();
            tableGlownyRaport.BeginInit();
            tableGlownyRaport.WidthF = this.PageUsableWidth;

            XR_Extended_TableRow tableRow1 = new XR_Extended_TableRow();
            tableGlownyRaport.Rows.Add(tableRow1);

            tableRow1.HeightF = 1;
            tableRow1.CanShrink = true;

            // The detail band prints once per table row, meaning once per returned item line,
            // beneath the group header of the return it belongs to.
            this._DetailBand.HeightF = 1;
            this._DetailBand.Borders = BorderSide.Top;

            this._DetailBand.StylePriority.UseBorders = false;

            AddWciecieCell(tableRow1, 1);
            AddDataBindCell(tableRow1, "pozycja", string.Empty, styl: Style_TableData, alignment: TextAlignment.MiddleLeft, 0, nazwa: "pozycja");
            // The quantity cells take combined widths from the shared table: 70+60 gives 130 for
            // the original quantity and 80+60 gives 140 for the returned one. The literal text in
            // each format string prints before the formatted number.
            AddDataBindCell(tableRow1, "ilosc_na_oryginale", "Na oryginale: " + ILOSC_FORMAT, styl: Style_TableData, alignment: TextAlignment.MiddleRight
               , szerokosci["wartosc_netto"] + szerokosci["wartosc_vat"]);
            AddDataBindCell(tableRow1, "ilosc_zwroconych", "Zwrócone: " + ILOSC_FORMAT, styl: Style_TableData, alignment: TextAlignment.MiddleRight
                , szerokosci["bilans"] + szerokosci["wartosc_vat"]);


            tableRow1.SetColumnFill("pozycja", 0);


            tableGlownyRaport.EndInit();

            this._DetailBand.Controls.Add(tableGlownyRaport);


            XR_Extended_Table tableRozliczenie = new XR_Extended_Table();
            tableRozliczenie.BeginInit();
            tableRozliczenie.WidthF = tableGlownyRaport.WidthF;

            XR_Extended_TableRow rozliczenie_tableRow = new XR_Extended_TableRow();
            tableRozliczenie.Rows.Add(rozliczenie_tableRow);
            // The "razem" label cell is followed by four sum cells of 80, 70, 60 and 80, giving
            // 290 in all. These match the widths of the last four header columns, so each total
            // sits under its own column.
            AddDataCell(rozliczenie_tableRow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
            // Sums run over the whole report; each return's values repeat on all its item rows, and
            // group level 1 takes one value per return group (sort field, original, return).
            AddDataBindCellTotalRunning(rozliczenie_tableRow, "wartosc", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, nazwa: "wartosc_oryginalu", summaryFunc: DevExpress.XtraReports.UI.SummaryFunc.Sum, groupLevel: 1, width: szerokosci["wartosc"]);
            AddDataBindCellTotalRunning(rozliczenie_tableRow, "wartosc_netto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, nazwa: "wartosc_netto_oryginalu", summaryFunc: DevExpress.XtraReports.UI.SummaryFunc.Sum, groupLevel: 1, width: szerokosci["wartosc_netto"]);
            AddDataBindCellTotalRunning(rozliczenie_tableRow, "wartosc_vat", MONEY_FORMAT, Style_SummaryData, alignment: TextAlignment.MiddleRight, nazwa: "wartosc_vat_oryginalu", summaryFunc: DevExpress.XtraReports.UI.SummaryFunc.Sum, groupLevel: 1, width: szerokosci["wartosc_vat"]);
            AddDataBindCellTotalRunning(rozliczenie_tableRow, "bilans", MONEY_FORMAT, Style_SummaryData, alignment: TextAlignment.MiddleRight, nazwa: "bilans", summaryFunc: DevExpress.XtraReports.UI.SummaryFunc.Sum, groupLevel: 1, width: szerokosci["bilans"]);
            rozliczenie_tableRow.SetColumnFill("razem", 0);

            tableRozliczenie.EndInit();
            _ReportFooterBand.Controls.Add(tableRozliczenie);

        }


        private void GetOryginalValue(object sender, GetValueEventArgs e)
        {
            // Every row must hold a DateTime in datagodzina_sprzedazy, because the value is cast
            // directly. The result is the receipt number, a newline, then the date in
            // Config.DateFormat followed by three spaces and the 24-hour time.
            e.Value = $"{GetCurrentColumnValue("numer_oryginalu")}\n{((DateTime)GetCurrentColumnValue("datagodzina_sprzedazy")).ToString(Config.DateFormat + "   HH:mm")}";
        }

        private void GetZwrotValue(object sender, GetValueEventArgs e)
        {
            // Same layout as GetOryginalValue, using the return number and datagodzina_zwrotu,
            // which must likewise hold a DateTime for every row.
            e.Value = $"{GetCurrentColumnValue("numer_zwrotu")}\n{((DateTime)GetCurrentColumnValue("datagodzina_zwrotu")).ToString(Config.DateFormat + "   HH:mm")}";
        }
    }
}
