/*
 * Builds a day-by-day breakdown of distributor sales. A caption row holds the column headings, and
 * a group header per termin_od and id_terminu pair shows the date and the summed net, VAT, gross
 * and quantity. Detail rows are sorted by dop_cena, and a RAZEM footer row closes the report. All
 * four tables give the right-hand columns the same fixed widths from cellsizes, with a zero-width
 * first column passed to SetColumnFill. The percentage column appears only when Procent is above
 * zero: the detail value comes from a calculated expression, and the footer value comes from a
 * BeforePrint handler that reads the footer's net total.
 */
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy
{
    internal class Inne_Dystrybutorzy_DziennyXR : Base.XR_BaseRaport
    {
        #region VARIABLES
        /// <summary>
        /// At zero or below, no table gets a percentage column and the footer handler is never
        /// attached.
        /// </summary>
        public decimal Procent = 0;
        #endregion

        #region baseraport
        public Inne_Dystrybutorzy_DziennyXR()
            : base(false)
        { }

        public override void GenerateRaport(Klasy.KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            Init();

            // Widths shared by every table; "pole" is zero because that column is passed to
            // SetColumnFill, and "suma" is used only by the group row's SUMA label.
            Dictionary<string, float> cellsizes = new Dictionary<string, float>
                                                  {
                                                      {"pole", 0}, {"suma", 70}, {"netto", 90},
                                                      {"vat", 90}, {"brutto", 90}, {"liczba", 50},
                                                      {"procent", 65}
                                                  };
             

            #region RAPORT
            _BaseGroupHeaderBand.Visible = true;

            #region Caption

            var caption_bloktytul = new Base.XR_Extended_Table();
            caption_bloktytul.BeginInit();
            caption_bloktytul.WidthF = PageUsableWidth;

            var caption_row = new Base.XR_Extended_TableRow();
            caption_bloktytul.Rows.Add(caption_row);

            AddHeaderEmptyCell(caption_row, Style_TableHeader, BorderSide.Right | BorderSide.Bottom, 0, "pole");
            AddHeaderCell(caption_row, "netto", Style_TableHeader, TextAlignment.MiddleCenter, cellsizes["netto"]);
            AddHeaderCell(caption_row, "vat", Style_TableHeader, TextAlignment.MiddleCenter, cellsizes["vat"]);
            AddHeaderCell(caption_row, "brutto", Style_TableHeader, TextAlignment.MiddleCenter, cellsizes["brutto"]);
            AddHeaderCell(caption_row, "liczba", Style_TableHeader, TextAlignment.MiddleCenter, cellsizes["liczba"]);
            // The same Procent check guards the percentage cell in all four rows, keeping their
            // column counts equal so the columns line up.
            if (Procent > decimal.Zero) AddHeaderCell(caption_row, "procent", Style_TableHeader, TextAlignment.MiddleCenter, cellsizes["procent"]);

            caption_row.SetColumnFill("pole", 0);

            caption_bloktytul.EndInit();
            _BaseGroupHeaderBand.Controls.Add(caption_bloktytul);

            #endregion

            // Binds to the table named "Dystrybutorzy"; the name must match the table in the
            // daily dataset exactly.
            DataMember = "Dystrybutorzy";

            // Level-1 group header: a change in either termin_od or id_terminu starts a new group,
            // so two screenings on the same date get separate group rows.
            Base.ExtendedGroupHeaderBand reportheaderdata = new Base.ExtendedGroupHeaderBand()
                                              {
                                                  HeightF = 20,
                                                  Level = 1
                                              };
            Bands.Add(reportheaderdata);
            reportheaderdata.GroupFields.Add(new GroupField("termin_od"));
            reportheaderdata.GroupFields.Add(new GroupField("id_terminu"));
            var blokDane = new Base.XR_Extended_Table();
            blokDane.BeginInit();
            blokDane.WidthF = PageUsableWidth;

            var row = new Base.XR_Extended_TableRow { HeightF = 1, CanShrink = true, Borders = BorderSide.Top };
            blokDane.Rows.Add(row);

            // Alternate groups take the even-row style.
            reportheaderdata.EvenStyleName = "Style_TableData_EvenRow";


            #region summary cell

            // Shows the group's date in bold; UseFont = false lets the cell's own Font take
            // precedence over Style_SummaryData.
            var cellsum = AddDataBindCell(row, "termin_od", DATE_FORMAT, Style_SummaryData, TextAlignment.MiddleLeft, cellsizes["pole"], "data");
            cellsum.Font = new System.Drawing.Font(FONTFAMILY, 10F,
                                                   System.Drawing.FontStyle.Bold);
            cellsum.StylePriority.UseFont = false;

            var cella = AddDataCell(row, AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{^suma}", "SUMA"), Style_TableData, TextAlignment.MiddleRight, cellsizes["suma"]);
            // These summary cells sum the group's roznica_* values; the quantity cell gets an
            // empty format string because it is a count, not money.
            var cellnetto = AddDataBindCellSummary(row, "roznica_netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["netto"], "roznica_netto", SummaryFunc.Sum);
            var cellvat = AddDataBindCellSummary(row, "roznica_vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["vat"], "roznica_vat", SummaryFunc.Sum);
            var cell = AddDataBindCellSummary(row, "roznica_brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["brutto"], "roznica_brutto", SummaryFunc.Sum);
            var cellcnt = AddDataBindCellSummary(row, "roznica_ilosc", string.Empty, Style_TableData, TextAlignment.MiddleRight, cellsizes["liczba"], "roznica_ilosc", SummaryFunc.Sum);
            // The group row's percentage cell stays empty, since no handler is attached to it.
            if (Procent > decimal.Zero) AddDataCell(row, string.Empty , Style_TableData, TextAlignment.MiddleRight, cellsizes["procent"], "procent");

            row.SetColumnFill("data", 0);
            #endregion

            blokDane.EndInit();
            reportheaderdata.Controls.Add(blokDane);


            var detailneta = new Base.XR_Extended_Table();
            detailneta.BeginInit();
            detailneta.WidthF = PageUsableWidth;

            var rowdetail = new Base.XR_Extended_TableRow { HeightF = 1, CanShrink = true };
            detailneta.Rows.Add(rowdetail);

            _DetailBand.HeightF = 1;
            // Within each group, detail rows are ordered by dop_cena ascending.
            _DetailBand.SortFields.Add(new GroupField("dop_cena", XRColumnSortOrder.Ascending));

            AddDataBindCell(rowdetail, "pozycja", string.Empty, Style_TableData, TextAlignment.MiddleRight, 0, "pole");
            AddDataBindCell(rowdetail, "roznica_netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["netto"]);
            AddDataBindCell(rowdetail, "roznica_vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["vat"]);
            AddDataBindCell(rowdetail, "roznica_brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["brutto"]);
            AddDataBindCell(rowdetail, "roznica_ilosc", string.Empty, Style_TableData, TextAlignment.MiddleRight, cellsizes["liczba"]);
            // InvariantCulture keeps a decimal point in the expression, whereas a comma-decimal
            // culture would write 12,5 and break the expression syntax. For example, Procent =
            // 12.5 yields "[roznica_netto] *12.5 /100", and a row with roznica_netto 80 then shows
            // 10.00.
            if (Procent > decimal.Zero) AddDataBindCellCalculated(rowdetail, "[roznica_netto] *" + Procent.ToString(System.Globalization.CultureInfo.InvariantCulture) + " /100", DevExpress.XtraReports.UI.FieldType.Decimal, MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, cellsizes["procent"], "procent");

            rowdetail.SetColumnFill("pole", 0);

            detailneta.EndInit();
            _DetailBand.Controls.Add(detailneta);


            var footerdata = new Base.XR_Extended_Table();
            footerdata.BeginInit();
            footerdata.WidthF = PageUsableWidth;

            var rowtotal = new Base.XR_Extended_TableRow();
            footerdata.Rows.Add(rowtotal);

            // Footer cells are named after their columns so the BeforePrint handler can find the
            // "roznica_netto" total by name.
            AddDataCell(rowtotal, AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{^razem}", "RAZEM"), Style_SummaryData, TextAlignment.MiddleRight, 0 , "razem");
            AddDataBindCellSummary(rowtotal, "roznica_netto", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, cellsizes["netto"], "roznica_netto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(rowtotal, "roznica_vat", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, cellsizes["vat"], "roznica_vat", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(rowtotal, "roznica_brutto", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, cellsizes["brutto"], "roznica_brutto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(rowtotal, "roznica_ilosc", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, cellsizes["liczba"], "roznica_ilosc", SummaryRunning.Group, SummaryFunc.Sum, string.Empty);
            if (Procent > decimal.Zero)
            {
                var cell3 = AddDataCell(rowtotal, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, cellsizes["procent"], "procent");
                // The footer percentage is computed at print time from the printed net total
                // rather than by a summary expression.
                cell3.BeforePrint += cellsum_BeforePrint;
            }

            rowtotal.SetColumnFill("razem", 0);

            footerdata.EndInit();
            #endregion
            _ReportFooterBand.Controls.Add(footerdata);

        }

        /// <summary>
        /// Looks up the "roznica_netto" cell in the same band, parses its displayed text and prints
        /// Procent percent of it. For example, a net text of 2000.00 with Procent 10 prints 200.00
        /// in MONEY_FORMAT.
        /// </summary>
        private void cellsum_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            Base.XR_Extended_TableCell tabela = (Base.XR_Extended_TableCell)sender;
            // A cell not placed in a band keeps its text unchanged.
            if (tabela.Band != null)
            {
                var cell1 = (Base.XR_Extended_TableCell)tabela.Band.FindControl("roznica_netto", false);
                decimal sum;
                // Parsing uses the current culture; text that does not parse leaves sum at 0.
                decimal.TryParse(cell1.Text, out sum);
                // Zero or negative totals, and unparsed text, print as 0 rather than as a negative
                // share.
                if (sum > 0)
                {
                    tabela.Text = string.Format(MONEY_FORMAT, sum * Procent / 100);
                }
                else
                {
                    tabela.Text = string.Format(MONEY_FORMAT, 0);
                }
            }
        }
        #endregion
    }
}
