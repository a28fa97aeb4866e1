/*
 * Builds the printed layout for an order or invoice: a nine-column item table, an optional
 * description line under each item and a gross total. The constructor turns on the VAT-rate
 * summary and ticket-specification footer elements and binds the report to
 * Dokument.PozycjeDokumentu. BeforeStandardPanelsAdded puts the heading row in the group header
 * band, the "RAZEM:" total under the WartoscBrutto column in the group footer band and the item
 * rows in the detail band. Heading and item rows list the same columns in the same order, which
 * keeps their cells aligned.
 */
namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    using System;
    using System.Drawing;
    using DevExpress.XtraReports.UI;
    using AlraRel.iKSORIS.Common;
    using AlraRel.iKSORIS.Common.Dokumenty;
    using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
    using AlraRel.iKSORIS.Common.XtraReports;
    
    /// <summary>
    /// Zamówienie/faktura.
    /// </summary>
    public class DokumentXR_Zamowienie : DokumentXR
    {
        #region Strukturalne obiekty
        private XRTable _HeaderTable = new XRTable();
        private XRTable _PozycjeTable = new XRTable();
        #endregion

        #region Konstruktory
        public DokumentXR_Zamowienie(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            //ukryj dodatkowe elementy
            ReportFooterElements["PodsumowanieStawekVAT"] = true;
            // Both footer elements are set to true, so these sections are printed for this
            // document type.
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
            
            //binding datasource
            DataSource = Dokument.PozycjeDokumentu;
        }
        #endregion

        #region Overridy
        /// <summary>
        /// The base steps run first, then the heading and total are built before the item table.
        /// </summary>
        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();

            this.MakeNaglowekSuma();
            this.MakeDetailBand();
        }

        /// <summary>
        /// Creates a fresh 40-unit-high heading table as wide as the usable page, then the total
        /// table that reads its geometry from cWartoscBrutto.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje","naglowek", Color.Transparent);

            var headerRow1 = new ExtendedXRTableRow(){ HeightF = 40 };
            
            headerRow1.Cells.Add(GetHeaderCellForColumn("Lp"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("Jm"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("PKWIU"));
            var cCenaBrutto = GetHeaderCellForColumn("CenaBrutto");
            headerRow1.Cells.Add(cCenaBrutto);
            headerRow1.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            var cWartoscBrutto = GetHeaderCellForColumn("WartoscBrutto");
            headerRow1.Cells.Add(cWartoscBrutto);
            
            _HeaderTable.Rows.Add(headerRow1);
            // SetColumnFill runs once the row is in the table. The WartoscBrutto cell width used
            // below is read after this call.
            headerRow1.SetColumnFill("Nazwa");
            _HeaderTable.EndInit();

            GroupHeaderBand.Controls.Add(_HeaderTable);

            /* ********************************
             * Suma zbiorcza
             *********************************/
            XRSummary summary = new XRSummary();
            // Sums the gross value of every item bound in the group, resets for each group and
            // formats the result with two decimals. Items of 10.00, 24.60 and 5.40 give 40.00.
            summary.Func = SummaryFunc.Sum;
            summary.Running = SummaryRunning.Group;
            summary.FormatString = "{0:n2}";

            XRTable sumaTable = new XRTable();
            sumaTable.WidthF = PageUsableWidth;
            sumaTable.HeightF = 10;
            sumaTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            sumaTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            sumaTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", Color.Transparent);
            var sumaRow = new XRTableRow(){ HeightF = 10 };
            // The label takes the remaining width left of the gross column. A page width of 720
            // and a WartoscBrutto width of 90 give a 630-wide label.
            var sumaUzbiegajacaCell = new XRTableCell
                {
                    Text="RAZEM:",
                    Borders = DevExpress.XtraPrinting.BorderSide.Right,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                    WidthF = sumaTable.WidthF - cWartoscBrutto.WidthF,
                    Padding = _Style_DetailCell.Padding
                };
            // Copies the left edge and width of the WartoscBrutto heading cell, so the sum prints
            // directly under the gross values.
            var sumaWartosc = new XRTableCell
                {
                    Summary = summary,
                    Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom,
                    LeftF = cWartoscBrutto.LeftF,
                    WidthF = cWartoscBrutto.WidthF,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                    Padding = _Style_DetailCell.Padding
                };
            // This binding names the field the summary totals over the group's item rows.
            sumaWartosc.DataBindings.Add("Text", DataSource, "WartoscBrutto");
            sumaWartosc.Multiline = true;

            sumaRow.Cells.Add(sumaUzbiegajacaCell);
            sumaRow.Cells.Add(sumaWartosc);
            sumaTable.Rows.Add(sumaRow);

            // The group footer band receives the total, so it prints once after the group's items.
            GroupFooterBand.Controls.Add(sumaTable);
        }

        protected void MakeDetailBand()
        {
            //
            // Pozycje dokumentu, bez nagłówka i stopki
            //
            _DetailBand.HeightF = 8;
            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);

            var row1 = new ExtendedXRTableRow(){HeightF = 8};
            // cLp is kept in a variable because its width sets the indent of the description row.
            var cLp = GetCellForColumn("Lp");
            row1.Cells.Add(cLp);
            row1.Cells.Add(GetCellForColumn("Nazwa"));
            row1.Cells.Add(GetCellForColumn("Ilosc"));
            row1.Cells.Add(GetCellForColumn("Jm"));
            row1.Cells.Add(GetCellForColumn("PKWIU"));
            var cCenaBrutto = GetCellForColumn("CenaBrutto");
            row1.Cells.Add(cCenaBrutto);
            row1.Cells.Add(GetCellForColumn("StawkaVat"));
            row1.Cells.Add(GetCellForColumn("WartoscVat"));
            var cWartoscBrutto = GetCellForColumn("WartoscBrutto");
            row1.Cells.Add(cWartoscBrutto);

            // The second row holds a single cell for the item's OpisDoPozycji text.
            var row2 = new XRTableRow();
            var cOpis = new XRTableCell();
            cOpis.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            cOpis.Styles.Style = _Style_DetailCell;
            // With these priorities off, the padding, font and fill set below replace the values
            // from _Style_DetailCell.
            cOpis.StylePriority.UsePadding = false;
            cOpis.StylePriority.UseFont = false;
            cOpis.StylePriority.UseBackColor = false;
            cOpis.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cOpis.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);
            // The left indent is the style padding plus the truncated Lp width, so the description
            // starts under the name. Padding 3 and an Lp width of 25.9 give 3 + 25 = 28.
            cOpis.Padding = new DevExpress.XtraPrinting.PaddingInfo(_Style_DetailCell.Padding.Left + (int)cLp.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            row2.Cells.Add(cOpis);
            // The row stays hidden unless the rule below finds a non-empty OpisDoPozycji. Items
            // without a description therefore use only the 8-unit value row.
            row2.Visible = false;
            row2.HeightF = 5;

            var fr = new DevExpress.XtraReports.UI.FormattingRule();
            fr.Condition = "Len(OpisDoPozycji)>0";
            fr.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;

            // The rule is added to the report's rule sheet as well as to the row's own rules.
            this.FormattingRuleSheet.Add(fr);
            row2.FormattingRules.Add(fr);
            
            // The value row comes first and the optional description row second.
            _PozycjeTable.Rows.Add(row1);
            row1.SetColumnFill("Nazwa");
            _PozycjeTable.Rows.Add(row2);
            _PozycjeTable.EndInit();

            _DetailBand.Controls.Add(_PozycjeTable);
        }
        #endregion

       
    }
}
