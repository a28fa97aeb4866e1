/*
 * Builds a DevExpress report over the "Dystrybutorzy" data member that prints only group-level
 * sums, never individual detail rows. Rows are grouped on two levels: an outer group keyed by the
 * caller-supplied GroupDisplayName and GroupValueName fields, and an inner group by "dop_cena" and
 * "pozycja". Each inner and outer group shows net, VAT, gross and viewer sums, and the report
 * footer shows a grand total row. Procent, GroupValueName and GroupDisplayName must be set before
 * GenerateRaport, because they are read while the bands are built. BeforePrint handlers then hide
 * inner groups whose viewer sum is zero and fill the optional percentage cells.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy
{
    internal class Inne_Dystrybutorzy_GrupowanieXR : XR_BaseRaport
    {
        /// <summary>
        /// Percentage applied to the net sum in the optional "%" column. Any value of zero or below
        /// leaves that column out of every table.
        /// </summary>
        public decimal Procent = 0;

        /// <summary>
        /// Data field the outer group is keyed on. It is paired with GroupDisplayName, which sorts
        /// the groups and supplies their label.
        /// </summary>
        public string GroupValueName = String.Empty;
        public string GroupDisplayName = String.Empty;

        public Inne_Dystrybutorzy_GrupowanieXR() : base(false)
        {
        }

        /// <summary>
        /// Builds the full band layout in one pass. It should run once per instance, since each
        /// call adds new bands and tables.
        /// </summary>
        public void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);

            Init();

            #region Konfiguracja Wymiarów w raporcie

            // Widths of the value columns. "pole" has width 0 because it is the fill column that
            // takes whatever width the fixed columns leave.
            Dictionary<string, float> columnSize = new Dictionary<string, float>()
            {
                {"pole", 0},
                {"suma", 70f},
                {"netto", 90f},
                {"vat", 90f},
                {"brutto", 90f},
                {"liczba", 50f},
                {"procent", 65f}
            };

            // Column captions sit in the base group header band, above the two grouping levels
            // built below.
            _BaseGroupHeaderBand.Visible = true;
            var header_table = new XR_Extended_Table();
            header_table.BeginInit();
            header_table.WidthF = PageUsableWidth;
            var header_row = new XR_Extended_TableRow();
            header_table.Rows.Add(header_row);
            AddHeaderEmptyCell(header_row, Style_TableHeader, DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom, 0, "pole");
            AddHeaderCell(header_row, "netto", Style_TableHeader, TextAlignment.MiddleCenter, columnSize["netto"]);
            AddHeaderCell(header_row, "vat", Style_TableHeader, TextAlignment.MiddleCenter, columnSize["vat"]);
            AddHeaderCell(header_row, "brutto", Style_TableHeader, TextAlignment.MiddleCenter, columnSize["brutto"]);
            AddHeaderCell(header_row, "liczba widzów", Style_TableHeader, TextAlignment.MiddleCenter, columnSize["liczba"]);
            // The same Procent > 0 check guards every table, so the header and all data rows keep
            // the same column count and stay aligned.
            if (Procent > 0)
            {
                AddHeaderCell(header_row, "%", Style_TableHeader, TextAlignment.MiddleCenter, columnSize["procent"]);
            }
            header_row.SetColumnFill("pole");
            header_table.EndInit();
            _BaseGroupHeaderBand.Controls.Add(header_table);

            #endregion Konfiguracja Wymiarów w raporcie

            DataMember = "Dystrybutorzy";

            #region Konfiguracja danych w Raporcie

            #region GroupHeaderBand

            var groupPozycjaHeaderBand = new ExtendedGroupHeaderBand()
            {
                HeightF = 20f,
                Level = 1
            };
            Bands.Add(groupPozycjaHeaderBand);

            // Inner groups are sorted by "dop_cena" and then split by "pozycja". Rows with the
            // same price but a different position form separate groups.
            groupPozycjaHeaderBand.GroupFields.Add(new GroupField("dop_cena", XRColumnSortOrder.Ascending));
            groupPozycjaHeaderBand.GroupFields.Add(new GroupField("pozycja"));

            var table = new XR_Extended_Table();
            table.BeginInit();
            table.WidthF = PageUsableWidth;
            var headerRow = new XR_Extended_TableRow();
            table.Rows.Add(headerRow);
            headerRow.HeightF = 1;
            headerRow.CanShrink = true;
            headerRow.Borders = BorderSide.Top;
            groupPozycjaHeaderBand.EvenStyleName = "Style_TableData_EvenRow";

            // The label cell shows the "pozycja" value of the group.
            var col = AddDataBindCell(headerRow, "pozycja", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnSize["pole"], "pole");

            // These summary cells use the keys "roznica_netto" and "roznica_ilosc". The
            // BeforePrint handlers look up the cells by those keys with FindControl, so renaming
            // them breaks the handlers.
            var cell = AddDataBindCellSummary(headerRow, "roznica_netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columnSize["netto"], "roznica_netto", SummaryFunc.Sum);
            var cell1 = AddDataBindCellSummary(headerRow, "roznica_vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columnSize["vat"], "roznica_vat", SummaryFunc.Sum);
            var cell2 = AddDataBindCellSummary(headerRow, "roznica_brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columnSize["brutto"], "roznica_brutto", SummaryFunc.Sum);
            var cell3 = AddDataBindCellSummary(headerRow, "roznica_ilosc", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnSize["liczba"], "roznica_ilosc", SummaryFunc.Sum);

            if (Procent > 0)
            {
                var procentCell = AddDataCell(headerRow, String.Empty, Style_TableData, TextAlignment.MiddleRight, columnSize["procent"], "procent");
                // The percentage is computed at print time from the netto cell in the same row,
                // not bound to data.
                procentCell.BeforePrint += procentCell_BeforePrint;
            }
            headerRow.SetColumnFill("pole");
            table.EndInit();
            groupPozycjaHeaderBand.Controls.Add(table);
            // Lets the handler suppress inner groups whose summed viewer count is zero.
            groupPozycjaHeaderBand.BeforePrint += groupPozycjaHeaderBand_BeforePrint;

            #endregion GroupHeaderBand

            #region GroupHeaderBand1

            // In DevExpress, a higher Level places a group band farther from the detail band. This
            // Level 2 group therefore encloses the Level 1 "pozycja" groups.
            var groupDetailHeaderBand = new ExtendedGroupHeaderBand()
            {
                HeightF = 20f,
                Level = 2
            };
            Bands.Add(groupDetailHeaderBand);

            // Outer groups are ordered by their display text and then split by the value field.
            groupDetailHeaderBand.GroupFields.Add(new GroupField(GroupDisplayName, XRColumnSortOrder.Ascending));
            groupDetailHeaderBand.GroupFields.Add(new GroupField(GroupValueName));

            var table1 = new XR_Extended_Table();
            table1.BeginInit();
            table1.WidthF = PageUsableWidth;
            var headerRow1 = new XR_Extended_TableRow();
            table1.Rows.Add(headerRow1);
            headerRow1.HeightF = 1;
            headerRow1.CanShrink = true;
            headerRow1.Borders = BorderSide.Top;
            groupDetailHeaderBand.EvenStyleName = "Style_TableData_EvenRow";

            // The outer header prints only the group label, using the summary style, with no sums.
            var col_det = AddDataBindCell(headerRow1, GroupDisplayName, String.Empty, Style_SummaryData, TextAlignment.MiddleLeft, columnSize["pole"], "pole");
            headerRow1.SetColumnFill("pole");
            table1.EndInit();
            groupDetailHeaderBand.Controls.Add(table1);

            #endregion GroupHeaderBand1

            // Detail rows get zero height, so only the group and footer rows carry visible
            // content.
            _DetailBand.HeightF = 0;

            #region GroupFooterBand

            // This footer has the same Level as the outer header, so it closes each outer group
            // with that group's totals.
            var groupSumaFooterBand = new GroupFooterBand()
            {
                HeightF = 20f,
                Level = 2
            };
            Bands.Add(groupSumaFooterBand);

            XR_Extended_Table table2 = new XR_Extended_Table();
            table2.BeginInit();
            table2.WidthF = PageUsableWidth;
            XR_Extended_TableRow SumaRow = new XR_Extended_TableRow();
            table2.Rows.Add(SumaRow);
            SumaRow.HeightF = 1;
            SumaRow.CanShrink = true;
            SumaRow.Borders = BorderSide.Top;
            groupSumaFooterBand.EvenStyleName = "Style_TableData_EvenRow";

            // The "suma" label is given a width of 70, but SetColumnFill below makes it the fill
            // column.
            var sumacol = AddDataCell(SumaRow, "{^suma}".Translate("SUMA"), Style_TableData, TextAlignment.MiddleRight, columnSize["suma"], "suma");

            var sumacell = AddDataBindCellSummary(SumaRow, "roznica_netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columnSize["netto"], "roznica_netto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            var sumacell1 = AddDataBindCellSummary(SumaRow, "roznica_vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columnSize["vat"], "roznica_vat", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            var sumacell2 = AddDataBindCellSummary(SumaRow, "roznica_brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columnSize["brutto"], "roznica_brutto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            // Viewer counts use no display format but pass MONEY_FORMAT as the summary format. The
            // grand total row below passes an empty format instead.
            var sumacell3 = AddDataBindCellSummary(SumaRow, "roznica_ilosc", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnSize["liczba"], "roznica_ilosc", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            if (Procent > 0)
            {
                var procentCell = AddDataCell(SumaRow, String.Empty, Style_TableData, TextAlignment.MiddleRight, columnSize["procent"], "procent");
                procentCell.BeforePrint += procentCell_BeforePrint;
            }
            SumaRow.SetColumnFill("suma");
            table2.EndInit();
            groupSumaFooterBand.Controls.Add(table2);

            #endregion GroupFooterBand

            #region Druga Suma

            // Grand total row placed in the report footer, labelled "RAZEM" and styled as summary
            // data.
            XR_Extended_Table table3 = new XR_Extended_Table();
            table3.BeginInit();
            table3.WidthF = PageUsableWidth;
            XR_Extended_TableRow SumaRow2 = new XR_Extended_TableRow();
            table3.Rows.Add(SumaRow2);
            // The label column has no fixed width and fills the space that the value columns
            // leave.
            var sumacol2 = AddDataCell(SumaRow2, "{^razem}".Translate("RAZEM"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");

            var sumacell4 = AddDataBindCellSummary(SumaRow2, "roznica_netto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columnSize["netto"], "roznica_netto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            var sumacell5 = AddDataBindCellSummary(SumaRow2, "roznica_vat", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columnSize["vat"], "roznica_vat", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            var sumacell6 = AddDataBindCellSummary(SumaRow2, "roznica_brutto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columnSize["brutto"], "roznica_brutto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            var sumacell7 = AddDataBindCellSummary(SumaRow2, "roznica_ilosc", String.Empty, Style_SummaryData, TextAlignment.MiddleRight, columnSize["liczba"], "roznica_ilosc", SummaryRunning.Group, SummaryFunc.Sum, String.Empty);
            if (Procent > 0)
            {
                var procentCell = AddDataCell(SumaRow2, String.Empty, Style_SummaryData, TextAlignment.MiddleRight, columnSize["procent"], "procent");
                procentCell.BeforePrint += procentCell_BeforePrint;
            }

            SumaRow2.SetColumnFill("razem");

            table3.EndInit();
            _ReportFooterBand.Controls.Add(table3);

            #endregion Druga Suma

            #endregion Konfiguracja danych w Raporcie
        }

        /// <summary>
        /// Runs before each inner group header prints.
        /// </summary>
        private void groupPozycjaHeaderBand_BeforePrint(object sender, PrintEventArgs e)
        {
            var group = (ExtendedGroupHeaderBand)sender;
            Console.WriteLine("FUNKCJA BEFORE PRINT:" + group.Name);
            // This reads the printed viewer sum of the group, not a data field.
            var cell1_roznica = (XR_Extended_TableCell)group.FindControl("roznica_ilosc", false);
            // When the text fails to parse, TryParse yields 0, so such a group is hidden the same
            // way as a true zero. For example, text "0" cancels the band, while "12" prints it.
            Int32.TryParse(cell1_roznica.Text, out int roznica_ilosc);
            if (roznica_ilosc == 0)
            {
                // Cancelling removes this header band, and with it the row for this price and
                // position.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Shared by the percentage cells in the inner header, the outer footer and the grand total
        /// row. Each call reads the netto cell of its own band.
        /// </summary>
        private void procentCell_BeforePrint(object sender, PrintEventArgs e)
        {
            var cell = (XR_Extended_TableCell)sender;
            // A cell not yet placed in a band has nothing to read, so its text is left unchanged.
            if (cell.Band != null)
            {
                var nettoCell = (XR_Extended_TableCell)cell.Band.FindControl("roznica_netto", false);
                // The net value comes from the text already printed in the netto cell, so it must
                // parse from the MONEY_FORMAT output. A failed parse gives 0.
                Decimal.TryParse(nettoCell.Text, out decimal netto);
                if (netto > 0)
                {
                    // For example, netto 200 with Procent 5 gives 200 * 5 / 100 = 10.
                    cell.Text = string.Format(MONEY_FORMAT, netto * Procent / 100);
                }
                else
                {
                    // Zero, negative or unparseable net sums print a formatted zero rather than a
                    // negative or blank percentage.
                    cell.Text = string.Format(MONEY_FORMAT, 0);
                }
            }
        }
    }
}
