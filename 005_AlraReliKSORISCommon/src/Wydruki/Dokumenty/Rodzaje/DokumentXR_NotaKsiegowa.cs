/*
 * Lays out a printed accounting note as a DevExpress report built on DokumentXR, using gross
 * amounts only. The constructor chooses the standard header and footer elements, including the
 * ticket specification. It binds the report to lines whose gross price and quantity are both above
 * zero. BeforeStandardPanelsAdded then builds the column headings and total in the group bands,
 * and the per-line table with an optional description row in the detail band.
 */
namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    using DevExpress.Utils;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using AlraRel.iKSORIS.Common.Dokumenty;
    using AlraRel.iKSORIS.Common.XtraReports;
    using System;
    using System.Linq;

    public class DokumentXR_NotaKsiegowa : DokumentXR
    {
        /// <summary>
        /// Heading table for the group header; MakeNaglowekSuma replaces the instance created in
        /// the constructor.
        /// </summary>
        private XRTable _HeaderTable;
        private XRTable _PozycjeTable;

        public DokumentXR_NotaKsiegowa(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            _HeaderTable = new XRTable();
            _PozycjeTable = new XRTable();

            ReportHeaderElements["OryginalKopia"] = true;
            ReportHeaderElements["UwagiNadNumerem"] = true;

            // The footer prints the ticket specification but not the VAT rate summary.
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;

            // A line is printed and summed only when both CenaBrutto and Ilosc exceed zero; a
            // zero-price or zero-quantity line is dropped from both the table and the total.
            DataSource = this.Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > decimal.Zero && p.Ilosc > decimal.Zero);
        }

        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }

        /// <summary>
        /// Builds a 40-high heading with Lp, Nazwa, Ilosc, Jm, gross price and gross value. It then
        /// builds a group footer that holds the sum of WartoscBrutto, placed under the gross value
        /// heading.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);


            ExtendedXRTableRow row1 = new ExtendedXRTableRow();
            row1.HeightF = 40;
            this.GroupHeaderBand.HeightF = 40;
            row1.Cells.Add(GetHeaderCellForColumn("Lp"));
            row1.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            row1.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            row1.Cells.Add(GetHeaderCellForColumn("Jm"));

            var cell_headerCenaBrutto = GetHeaderCellForColumn("CenaBrutto");
            row1.Cells.Add(cell_headerCenaBrutto);

            var cell_headerWartoscBrutto = GetHeaderCellForColumn("WartoscBrutto");
            row1.Cells.Add(cell_headerWartoscBrutto);

            _HeaderTable.Rows.Add(row1);
            row1.SetColumnFill("Nazwa"); // Ustawi wype³nienie uchwytu ... rozci¹gle

            _HeaderTable.EndInit();
            this.GroupHeaderBand.Controls.Add(_HeaderTable);


            //============================================
            XRSummary _Summary = new XRSummary();
            _Summary.Func = SummaryFunc.Sum;
            // The sum restarts for each group and prints with two decimals, e.g. 1234.5 shows as
            // 1,234.50 under an English culture.
            _Summary.Running = SummaryRunning.Group;
            _Summary.FormatString = "{0:n2}";

            XRTable footerTable = new XRTable();
            footerTable.WidthF = PageUsableWidth;
            footerTable.HeightF = 10;
            footerTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            footerTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            footerTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);
            XRTableRow row4 = new XRTableRow();
            row4.HeightF = 10;
            XRTableCell cell_SumaRAZEM = new XRTableCell();
            // Label text comes from the template's podsumowanie element, with "RAZEM:" passed as
            // the default.
            cell_SumaRAZEM.Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:");
            cell_SumaRAZEM.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            cell_SumaRAZEM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // Takes all the width left of the value column: 700 usable minus a 90-wide value
            // heading leaves 610.
            cell_SumaRAZEM.WidthF = footerTable.WidthF - cell_headerWartoscBrutto.WidthF;
            cell_SumaRAZEM.Padding = _Style_DetailCell.Padding;

            XRTableCell cell_SumaWartosc = new XRTableCell();
            cell_SumaWartosc.DataBindings.Add("Text", DataSource, "WartoscBrutto");
            cell_SumaWartosc.Summary = _Summary;
            cell_SumaWartosc.Multiline = true;
            cell_SumaWartosc.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            // Position and width are copied from the gross value heading so the total sits
            // directly under it.
            cell_SumaWartosc.LeftF = cell_headerWartoscBrutto.LeftF;
            cell_SumaWartosc.WidthF = cell_headerWartoscBrutto.WidthF;
            cell_SumaWartosc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            cell_SumaWartosc.Padding = _Style_DetailCell.Padding;

            row4.Cells.Add(cell_SumaRAZEM);
            row4.Cells.Add(cell_SumaWartosc);

            footerTable.Rows.Add(row4);
            this.GroupFooterBand.Controls.Add(footerTable);
            //============================================

        }

        /// <summary>
        /// Builds one 8-high row of line values with the heading's columns in the same order, then
        /// a description row that is shown only for lines with text in OpisDoPozycji.
        /// </summary>
        protected void MakeDetailBand()
        {
            _DetailBand.HeightF = 8;

            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);


            ExtendedXRTableRow row2 = new ExtendedXRTableRow();
            row2.HeightF = 8;
            #region Dodawanie ek
            var lp = GetCellForColumn("Lp");
            row2.Cells.Add(lp);
            row2.Cells.Add(GetCellForColumn("Nazwa"));
            row2.Cells.Add(GetCellForColumn("Ilosc"));
            row2.Cells.Add(GetCellForColumn("Jm"));

            var cell_rightColCena = GetCellForColumn("CenaBrutto");
            row2.Cells.Add(cell_rightColCena);

            var cell_rightColWartosc = GetCellForColumn("WartoscBrutto");
            row2.Cells.Add(cell_rightColWartosc);

            // Dodatkowe opisy do pozycji
            XRTableRow rowOpisy = new XRTableRow();
            XRTableCell cellOpisy = new XRTableCell();
            cellOpisy.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            // Uses the detail cell style with its padding, font and back colour switched off, so
            // the pozycje_opisy font and fill and the padding below take effect.
            cellOpisy.Styles.Style = this._Style_DetailCell;
            cellOpisy.StylePriority.UsePadding = false;
            cellOpisy.StylePriority.UseFont = false;
            cellOpisy.StylePriority.UseBackColor = false;
            cellOpisy.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cellOpisy.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);

            // Left padding is widened by the Lp cell width so the text starts under Nazwa; a
            // padding of 2 with a 30-wide Lp gives 32.
            cellOpisy.Padding = new PaddingInfo(this._Style_DetailCell.Padding.Left+(int)lp.WidthF, this._Style_DetailCell.Padding.Right, this._Style_DetailCell.Padding.Top, this._Style_DetailCell.Padding.Bottom);

            rowOpisy.Cells.Add(cellOpisy);
            // Hidden by default; the registered rule makes the row visible only when
            // Len(OpisDoPozycji) is above zero.
            rowOpisy.Visible = false;
            rowOpisy.HeightF = 5;

            FormattingRule visRule = new FormattingRule();
            visRule.Condition = "Len(OpisDoPozycji)>0";
            visRule.Formatting.Visible = DefaultBoolean.True;
            this.FormattingRuleSheet.Add(visRule);

            rowOpisy.FormattingRules.Add(visRule);
            #endregion

            _PozycjeTable.Rows.Add(row2);
            row2.SetColumnFill("Nazwa");

            _PozycjeTable.Rows.Add(rowOpisy);
            _PozycjeTable.EndInit();


            _DetailBand.Controls.Add(_PozycjeTable);
        }


    }
}
