/*
 * Lays out a printed document whose item list is bound to the document's positions. It has a
 * column header table in the group header band, a one-row gross-value total in the group footer
 * band, and a detail band repeated once per position. BeforeStandardPanelsAdded runs the base step
 * first, then MakeNaglowekSuma, then MakeDetailBand. The footer's total cell copies its position
 * and width from the header's WartoscBrutto cell, so the header is built before the footer. Fonts
 * and fills for each area come from the document template by section and element name, with a
 * fallback default.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_RV : DokumentXR
    {
        XRTable _HeaderTable = new XRTable();
        /// <summary>
        /// Detail table filled by MakeDetailBand; unlike the header table, it is the instance
        /// created here.
        /// </summary>
        XRTable _PozycjeTable = new XRTable();

        #region Konstruktor

        public DokumentXR_RV (Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // Each position produces one pass of the detail band, and the data bindings in
            // MakeNaglowekSuma and MakeDetailBand pass this same DataSource.
            DataSource = Dokument.PozycjeDokumentu;
        }

        #endregion

        #region BeforeStandardPanelsAdded

        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();

            MakeNaglowekSuma();
            MakeDetailBand();
        }

        #endregion

        #region Nagłówek tabeli i stopka tabeli z SUMĄ

        //w tym panelu są podsumowania ceny/wartości
        protected void MakeNaglowekSuma ()
        {

            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;

            _HeaderTable.BeginInit();

            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);

            ExtendedXRTableRow xrTableRow1 = new ExtendedXRTableRow();
            xrTableRow1.HeightF = 40;

            //Lp
            xrTableRow1.Cells.Add(GetHeaderCellForColumn("Lp"));            

            //Nazwa towaru/Usługi/Pozycji - ta komórka decyduje o szerokości
            xrTableRow1.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            //NumerVouchera
            xrTableRow1.Cells.Add(GetHeaderCellForColumn("NumerVouchera"));

            //Stawka VAT
            xrTableRow1.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            //Wartość VAT (zł)
            xrTableRow1.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            //Wartość brutto (zł)
            XRTableCell vb = GetHeaderCellForColumn("WartoscBrutto");
            // Kept in vb because the total row below takes its LeftF and WidthF.
            xrTableRow1.Cells.Add(vb);

            //dodaj wiersz do tabeli
            _HeaderTable.Rows.Add(xrTableRow1);

            //pozwol komorce zająć resztę paska
            xrTableRow1.SetColumnFill("Nazwa");

            _HeaderTable.EndInit();
            GroupHeaderBand.Controls.Add(_HeaderTable);

            //STOPKA TABELI Z SUMĄ

            XRSummary xrSummary = new XRSummary();
            xrSummary.Func = DevExpress.XtraReports.UI.SummaryFunc.Sum;
            // Running per group, so the sum restarts for each group; FormatString gives two
            // decimals with culture-dependent separators, e.g. 1234.5 prints as 1,234.50 under an
            // English culture.
            xrSummary.Running = DevExpress.XtraReports.UI.SummaryRunning.Group;
            xrSummary.FormatString = "{0:n2}";

            XRTable sumaTable = new XRTable();
            sumaTable.WidthF = this.PageUsableWidth;
            sumaTable.HeightF = 10;
            sumaTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            sumaTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            sumaTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);

            XRTableRow sumaTableRow1 = new XRTableRow();
            sumaTableRow1.HeightF = 10;

            XRTableCell sumaTableCell1 = new XRTableCell();
            sumaTableCell1.Text = "RAZEM:";
            sumaTableCell1.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            sumaTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // The label takes all the width left of the gross-value column: with a usable width of
            // 700 and vb at 80 it gets 620, which places the total under WartoscBrutto.
            sumaTableCell1.WidthF = sumaTable.WidthF - vb.WidthF;
            sumaTableCell1.Padding = _Style_DetailCell.Padding;
            XRTableCell sumaTableCell2 = new XRTableCell();
            // Bound to each position's WartoscBrutto; with the summary attached, it prints the
            // group total instead of a single value.
            sumaTableCell2.DataBindings.Add("Text", this.DataSource, "WartoscBrutto");
            sumaTableCell2.Summary = xrSummary;
            sumaTableCell2.Multiline = true;
            sumaTableCell2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            // Read after the header row is complete and SetColumnFill has run on it.
            sumaTableCell2.LeftF = vb.LeftF;
            sumaTableCell2.WidthF = vb.WidthF;
            sumaTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            sumaTableCell2.Padding = _Style_DetailCell.Padding;            

            sumaTableRow1.Cells.Add(sumaTableCell1);
            sumaTableRow1.Cells.Add(sumaTableCell2);

            sumaTable.Rows.Add(sumaTableRow1);
            

            //dodaj wiersz stopki tabeli (SUMA) do pasma GroupFooter
            GroupFooterBand.Controls.Add(sumaTable);

        }
        #endregion

        #region Pozycje

        protected void MakeDetailBand()
        {
            _DetailBand.HeightF = 8;
            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = base.PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);

            ExtendedXRTableRow dataRow = new ExtendedXRTableRow();
            dataRow.HeightF = 8;

            //Lp
            XRTableCell lacell = GetCellForColumn("Lp");
            dataRow.Cells.Add(lacell);

            //Nazwa towaru/Usługi/Pozycji - ta komórka decyduje o szerokości
            dataRow.Cells.Add(GetCellForColumn("Nazwa"));
            //NumerVouchera
            dataRow.Cells.Add(GetCellForColumn("NumerVouchera"));
            
            //Stawka VAT
            dataRow.Cells.Add(GetCellForColumn("StawkaVat"));
            //Wartość VAT (zł)
            dataRow.Cells.Add(GetCellForColumn("WartoscVat"));
            //Wartość brutto (zł)
            var vbcell = GetCellForColumn("WartoscBrutto");
            dataRow.Cells.Add(vbcell);

            XRTableRow opisDoPozycjiRow = new XRTableRow();
            XRTableCell odpcell = new XRTableCell();
            // A second row carries the position's free-text description in a single cell.
            odpcell.DataBindings.Add("Text", DataSource, "OpisDoPozycji");            
            odpcell.Styles.Style = _Style_DetailCell;
            // Dropping style priority for padding, font and back color lets the values set below
            // override _Style_DetailCell, whose other properties still apply.
            odpcell.StylePriority.UsePadding = false;
            odpcell.StylePriority.UseFont = false;
            odpcell.StylePriority.UseBackColor = false;
            odpcell.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            odpcell.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);

            // Left padding adds the Lp cell's width, truncated to an int, so the text starts under
            // the Nazwa column: style padding 2 and an Lp width of 30.6 give 32.
            odpcell.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)lacell.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);

            opisDoPozycjiRow.Cells.Add(odpcell);
            // Hidden by default and shown only by the rule below, so a position with an empty
            // description prints and exports no blank row.
            opisDoPozycjiRow.Visible = false;
            opisDoPozycjiRow.HeightF = 5;

            //reguła - jeżeli opisDoPozycji jest puste - nie pokazuj - tj. nie eksportuj i nie drukuj
            FormattingRule rule2 = new FormattingRule();
            rule2.Condition = "Len(OpisDoPozycji)>0";
            rule2.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            // The rule is registered in the report's rule sheet and then attached to the row in
            // the next step.
            this.FormattingRuleSheet.Add(rule2);

            opisDoPozycjiRow.FormattingRules.Add(rule2);

            // The item row is added before the description row, so the description prints beneath
            // it. SetColumnFill follows once the row is in the table, in the same order as the
            // header.
            _PozycjeTable.Rows.Add(dataRow);
            dataRow.SetColumnFill("Nazwa"); //pozwol komorce zająć resztę paska
            //dodaj wiersz do tabeli
            _PozycjeTable.Rows.Add(opisDoPozycjiRow);

            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);
        }

        #endregion

    }
}
