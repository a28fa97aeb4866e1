/*
 * Builds the printed layout for a payment in or out: a three-column table with a money total. The
 * constructor hides the remarks under the original/copy mark, the amount-due panel and the
 * payment-method element, then binds the report to the document items. BeforeStandardPanelsAdded
 * adds a heading row to the group header band, a "RAZEM:" total to the group footer band and one
 * item row to the detail band. The total cell copies the left edge and width of the heading's
 * amount column, so it sits directly under the amounts.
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
    /// Wpłata/butria inkas, wypłata/ tip
    /// </summary>
    public class DokumentXR_WplataWyplata : DokumentXR
    {
        #region Strukturalne obiekty
        private XRTable _HeaderTable = new XRTable();
        private XRTable _PozycjeTable = new XRTable();
        #endregion

        #region Konstruktory
        public DokumentXR_WplataWyplata(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            //ukryj dodatkowe elementy
            ReportHeaderElements["UwagiPodOryginalKopia"] = false;
            // DoZaplatyPanel is a footer element, while the other two elements are header
            // elements.
            ReportFooterElements["DoZaplatyPanel"] = false;
            ReportHeaderElements["FormaPlatnosci"] = false;
            
            //binding datasource
            DataSource = Dokument.PozycjeDokumentu;
        }
        #endregion

        #region Overridy
        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();

            this.MakeNaglowekSuma();
            this.MakeDetailBand();
        }

        /// <summary>
        /// Builds the 50-unit heading table first, because the total row below reads its cell
        /// geometry from cKwota after SetColumnFill has run on the heading row.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 50;
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje","naglowek", Color.Transparent);

            var headerRow1 = new ExtendedXRTableRow(){ HeightF = 50 };
            
            headerRow1.Cells.Add(GetHeaderCellForColumn("Lp"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            // The WartoscBrutto heading is relabelled "Kwota". The cell is kept in a variable for
            // its position and width.
            var cKwota = GetHeaderCellForColumn("WartoscBrutto");
            cKwota.Text = "Kwota";
            headerRow1.Cells.Add(cKwota);
            
            _HeaderTable.Rows.Add(headerRow1);
            headerRow1.SetColumnFill("Nazwa");
            _HeaderTable.EndInit();

            GroupHeaderBand.Controls.Add(_HeaderTable);

            /* ********************************
             * Suma zbiorcza
             *********************************/
            XRSummary summary = new XRSummary();
            // Sums the bound WartoscBrutto values and resets for each group. Amounts of 120.5 and
            // 79.5 print as 200.00, with separators following the current culture.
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
            // The label cell takes all the width to the left of the amount column. With a
            // PageUsableWidth of 700 and a Kwota width of 120, it is 580 wide.
            var sumaUzbiegajacaCell = new XRTableCell
                {
                    Text="RAZEM:",
                    Borders = DevExpress.XtraPrinting.BorderSide.Right,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                    WidthF = sumaTable.WidthF - cKwota.WidthF,
                    Padding = _Style_DetailCell.Padding
                };
            // Placed at the Kwota column's left edge and with its width, so the total lines up
            // under the item amounts.
            var sumaWartosc = new XRTableCell
                {
                    Summary = summary,
                    Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom,
                    LeftF = cKwota.LeftF,
                    WidthF = cKwota.WidthF,
                    TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                    Padding = _Style_DetailCell.Padding
                };
            // This binding names the field that the summary adds up over the rows of the group.
            sumaWartosc.DataBindings.Add("Text", DataSource, "WartoscBrutto");
            sumaWartosc.Multiline = true;

            sumaRow.Cells.Add(sumaUzbiegajacaCell);
            sumaRow.Cells.Add(sumaWartosc);
            sumaTable.Rows.Add(sumaRow);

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
            var cLp = GetCellForColumn("Lp");
            // The binding is removed, so this cell is not filled from each item.
            cLp.DataBindings.Clear();
            row1.Cells.Add(cLp);
            var cNazwa = GetCellForColumn("Nazwa");
            // The name cell drops its binding and shows the document's Uwagi instead, so every
            // item row repeats the same document remarks.
            cNazwa.DataBindings.Clear();
            cNazwa.Text = this.Dokument.Uwagi;
            row1.Cells.Add(cNazwa);

            // Only the amount stays bound per item, and these are the values the footer total
            // sums.
            var cKwota = GetCellForColumn("WartoscBrutto");
            row1.Cells.Add(cKwota);
            
            
            _PozycjeTable.Rows.Add(row1);
            row1.SetColumnFill("Nazwa");

            _PozycjeTable.EndInit();

            _DetailBand.Controls.Add(_PozycjeTable);
        }
        #endregion

       
    }
}
