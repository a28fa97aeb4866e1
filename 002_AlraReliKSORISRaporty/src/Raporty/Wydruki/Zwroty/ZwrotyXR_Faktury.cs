/*
 * Builds a DevExpress subreport of invoice corrections from the "ZwrotyFaktury" table of the
 * Faktury data set, with labels passed through Translate. A caller sets Faktury, SortField and
 * SortOrder, then calls GenerateRaport. That method binds the table and adds a title, and for an
 * empty table adds only a notice. Otherwise the layout has three parts. A group header, grouped by
 * SortField and id_korekty, prints the correction with its payment and amounts and then a comment
 * row. The detail band prints each item's original and returned quantities. The report footer sums
 * bilans once per correction.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty
{
    class ZwrotyXR_Faktury : XR_BaseSubReport
    {
        /// <summary>
        /// Must contain a table named "ZwrotyFaktury" before GenerateRaport is called. That table
        /// is read with no null check, both as the data source and for the row count.
        /// </summary>
        public DataSet Faktury { get; set; }
        public string SortField { get; set; }
        public XRColumnSortOrder SortOrder { get; set; }

        public void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            /* Init - set report variables */
            base.GenerateRaport(klasaraportu);

            // The data source is bound first, so Init() and the cells created below work against
            // this table.
            DataSource = Faktury.Tables["ZwrotyFaktury"];

            Init();

            XRLabel TitleLabel = new XRLabel();
            TitleLabel.Text = "{zwroty_z_faktur}".Translate("Zwroty z faktur");
            TitleLabel.Font = new Font(FONTFAMILY, 12, FontStyle.Regular);
            TitleLabel.TextAlignment = TextAlignment.MiddleCenter;
            TitleLabel.WidthF = PageUsableWidth;
            // The top is taken before the label is added, so the title starts at the band's
            // current end.
            TitleLabel.TopF = GetCurrentTop(_ReportHeaderBand);
            TitleLabel.HeightF = 30;
            /* Insert Title in band */
            _ReportHeaderBand.Controls.Add(TitleLabel);

            if (Faktury.Tables["ZwrotyFaktury"].Rows.Count == 0)
            {
                /* If no data */
                XRLabel EmptyLabel = new XRLabel();
                // Translate takes a key in braces and a fallback text. The key here is spelled
                // "brak_dokumnetow", so any translation has to be stored under that exact
                // spelling.
                EmptyLabel.Text = "{brak_dokumnetow}".Translate("Brak dokumentów");
                EmptyLabel.TextAlignment = TextAlignment.MiddleCenter;
                // Read after the title was added, so the notice is placed below the title.
                EmptyLabel.TopF = GetCurrentTop(_ReportHeaderBand);
                EmptyLabel.WidthF = PageUsableWidth;

                _ReportHeaderBand.Controls.Add(EmptyLabel);

                // Returning here skips every header, group, detail and total, so the footer sum is
                // never added for an empty table.
                return;
            }

            /* Data column widths */
            Dictionary<string, float> columnWidths = new Dictionary<string, float>
            {
                { "korekta", 0 },
                { "kasjer", 100 },
                { "stanowisko", 80 },
                { "formaplatnosci", 80 },
                { "bilans", 60 },
                { "netto", 55 },
                { "vat", 55 },
            };

            /* Header band style */
            _PageHeaderBand.HeightF = 0;

            /* Create table header */
            XR_Extended_Table headerTable = new XR_Extended_Table();
            headerTable.BeginInit();
            headerTable.WidthF = PageUsableWidth;

            XR_Extended_TableRow headerRow = new XR_Extended_TableRow();
            headerTable.Rows.Add(headerRow);

            // "korekta" has width 0 and is set as the fill column. The fixed columns add up to
            // 100+80+80+60+55+55 = 430, so on a usable width of 700 it gets 270.
            AddHeaderCell(headerRow, "{korekta}".Translate("Korekta"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["korekta"], "korekta");
            AddHeaderCell(headerRow, "{kasjer}".Translate("Kasjer"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["kasjer"]);
            AddHeaderCell(headerRow, "{stanowisko}".Translate("Stanowisko"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["stanowisko"]);
            AddHeaderCell(headerRow, "{forma_platnosci}".Translate("Forma płatności"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["formaplatnosci"]);
            AddHeaderCell(headerRow, "{brutto}".Translate("Brutto"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["bilans"]);
            AddHeaderCell(headerRow, "{netto}".Translate("Netto"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["netto"]);
            AddHeaderCell(headerRow, "{vat}".Translate("Vat"), Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["vat"]);
            headerRow.SetColumnFill("korekta", 0);

            headerTable.TopF = GetCurrentTop(_PageHeaderBand);
            headerTable.EndInit();
            _PageHeaderBand.Controls.Add(headerTable);

            /* Create group header band */
            GroupHeaderBand DayIDGroupHeader = new GroupHeaderBand();
            DayIDGroupHeader.HeightF = 20;
            // The group fields run SortField first, in SortOrder, and then id_korekty. Each
            // correction therefore gets its own header, and its item rows print under it in the
            // detail band.
            DayIDGroupHeader.Level = 0;
            Bands.Add(DayIDGroupHeader);

            GroupField DayGroupField = new GroupField();
            DayGroupField.FieldName = SortField;
            DayGroupField.SortOrder = SortOrder;
            GroupField ReceiptGroupField = new GroupField();
            ReceiptGroupField.FieldName = "id_korekty";
            DayIDGroupHeader.GroupFields.Add(DayGroupField);
            DayIDGroupHeader.GroupFields.Add(ReceiptGroupField);

            /* Create detail table */
            XR_Extended_Table dataTable1 = new XR_Extended_Table();
            dataTable1.BeginInit();
            dataTable1.WidthF = PageUsableWidth;

            /* Add detail row */
            XR_Extended_TableRow dataRow1 = new XR_Extended_TableRow();
            dataTable1.Rows.Add(dataRow1);
            // Height 1 with CanShrink lets the row size itself to the two-line correction text.
            // The top border separates corrections, and the light grey fill marks the row as the
            // group heading.
            dataRow1.HeightF = 1;
            dataRow1.CanShrink = true;
            dataRow1.Borders = BorderSide.Top;
            dataRow1.BackColor = Color.FromArgb(250, 250, 250);

            /* Set style settings to work with footer */
            DayIDGroupHeader.EvenStyleName = "Style_TableData_EvenRow";

            // Calculated cell filled by korekta_GetValue for each row. It is set Multiline so the
            // "\n" in its text breaks onto a second line.
            XRLabel numerKorektyCell = AddDataBindCellCalculated(dataRow1, string.Empty, FieldType.String, string.Empty, korekta_GetValue, Style_TableData, TextAlignment.MiddleLeft, 0, "korekta");
            numerKorektyCell.Multiline = true;

            AddDataBindCell(dataRow1, "pracownik", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["kasjer"]);
            AddDataBindCell(dataRow1, "stanowisko", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["stanowisko"]);
            AddDataBindCell(dataRow1, "forma_platnosci_zwrotu", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["formaplatnosci"]);
            // bilans is printed under the "Brutto" header.
            AddDataBindCell(dataRow1, "bilans", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["bilans"]);
            AddDataBindCell(dataRow1, "netto", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["netto"]);
            AddDataBindCell(dataRow1, "vat", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["vat"]);

            dataRow1.SetColumnFill("korekta", 0);

            #region Komentarz

            XR_Extended_TableRow commentRow = new XR_Extended_TableRow();
            // A second row in the same table, placed below the amounts. It has one fill cell, so
            // the comment spans the full usable width.
            dataTable1.Rows.Add(commentRow);
            commentRow.HeightF = 1;
            commentRow.CanShrink = true;
            commentRow.Borders = BorderSide.Top;
            commentRow.BackColor = Color.FromArgb(250, 250, 250);

            DayIDGroupHeader.EvenStyleName = "Style_TableData_EvenRow";

            AddDataBindCell(commentRow, "komentarz", String.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "komentarz");

            commentRow.SetColumnFill("komentarz", 0);

            #endregion

            dataTable1.EndInit();

            DayIDGroupHeader.Controls.Add(dataTable1);

            /* Create footer line table */
            XR_Extended_Table footerTable = new XR_Extended_Table();
            footerTable.BeginInit();
            footerTable.WidthF = PageUsableWidth;

            /* Add one line to detail table */
            XR_Extended_TableRow footerRow = new XR_Extended_TableRow();
            footerTable.Rows.Add(footerRow);
            footerRow.HeightF = 1;
            footerRow.CanShrink = true;

            /* Set band lines */
            _DetailBand.HeightF = 1;
            _DetailBand.Borders = BorderSide.Top;
            // With UseBorders off in the style priority, the band's own top border applies, which
            // draws a line above each item.
            _DetailBand.StylePriority.UseBorders = false;

            AddWciecieCell(footerRow, 1);

            AddDataBindCell(footerRow, "pozycja", String.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pozycja");
            // "pozycja" takes the width left after the two quantity cells. With a usable width of
            // 700 that is 700 − 110 − 100 = 490.
            AddDataBindCell(footerRow, "ilosc_na_oryginale", "Na oryginale: " + ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, 110f);
            AddDataBindCell(footerRow, "ilosc_zwroconych", "Zwrócone: " + ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, 100);

            footerRow.SetColumnFill("pozycja", 0);

            footerTable.EndInit();

            /* Add detail band to report */
            _DetailBand.Controls.Add(footerTable);

            /* Create summary table */
            XR_Extended_Table totalTable = new XR_Extended_Table();
            totalTable.BeginInit();
            // This matches the other tables, because footerTable was given PageUsableWidth.
            totalTable.WidthF = footerTable.WidthF;

            XR_Extended_TableRow totalRow = new XR_Extended_TableRow();
            totalTable.Rows.Add(totalRow);

            // A fill cell of width 0 pushes the total right; empty Netto and Vat cells after it
            // keep it under the Brutto column of the same width.
            AddDataCell(totalRow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
            // The Sum of bilans prints once in the report footer. Group level 1 takes one bilans per
            // correction group (sort field, id_korekty), so a correction with several items counts
            // once.
            AddDataBindCellTotalRunning(totalRow, "bilans", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columnWidths["bilans"], "bilans", SummaryFunc.Sum, 1);
            // These empty cells of 55 each, after the 60-wide total, leave 170 of fixed width.
            // "razem" then fills the rest: PageUsableWidth − 170, the same as the korekta, kasjer,
            // stanowisko and forma płatności columns above (0 fill + 100 + 80 + 80 =
            // PageUsableWidth − 430 + 260).
            AddDataCell(totalRow, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, columnWidths["netto"], "netto");
            AddDataCell(totalRow, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, columnWidths["vat"], "vat");

            totalRow.SetColumnFill("razem", 0);

            totalTable.EndInit();

            /* Add summary to report footer */
            _ReportFooterBand.Controls.Add(totalTable);
        }

        private void korekta_GetValue(object sender, GetValueEventArgs e)
        {
            // Builds two lines: the correction and invoice numbers with the invoice date formatted
            // by Config.DateFormat, then the return date and time after a line break and two
            // spaces. The cast needs faktura_datawystawienia to hold a DateTime; DBNull or any
            // other type throws.
            e.Value =
                $"{GetCurrentColumnValue("numer_korekty")} {"{_do_faktury}".Translate("do faktury")} " +
                $"{GetCurrentColumnValue("numer_faktury")} {"{_z_dnia}".Translate("z dnia")} " +
                ((DateTime)GetCurrentColumnValue("faktura_datawystawienia")).ToString(Config.DateFormat) + " \n  " +
                $"{"{data_i_godzina_zwrotu}".Translate("Data i godzina zwrotu")}: {GetCurrentColumnValue("datagodzina_zwrotu")}";
        }
    }
}
