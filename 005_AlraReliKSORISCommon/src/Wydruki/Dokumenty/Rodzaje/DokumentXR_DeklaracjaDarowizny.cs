/*
 * Lays out a DevExpress report for a document whose lines are listed by ordinal, name and amount,
 * with a group total underneath. The constructor binds the report to the document's line
 * collection. BeforeStandardPanelsAdded then builds the group header and footer first, and the
 * detail band after them. The footer total is positioned and sized from the header's amount cell,
 * so it lines up under that column. Each detail row has a second, hidden row for the line's
 * description. A formatting rule shows it only for lines that have one.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_DeklaracjaDarowizny : DokumentXR
    {
        private XRTable _HeaderTable = new XRTable();
        /// <summary>
        /// Filled in place by MakeDetailBand, whereas MakeNaglowekSuma assigns a fresh header table
        /// before building it.
        /// </summary>
        private XRTable _PozycjeTable = new XRTable();

        public DokumentXR_DeklaracjaDarowizny(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // Turns off the base footer element keyed "PodsumowanieStawekVAT" for this layout. The
            // data source has to be set here, because both Make methods bind cells to DataSource.
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            this.DataSource = Dokument.PozycjeDokumentu;
        }



        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }

        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;
            // Width and height are set before BeginInit. Font, fill and rows are applied between
            // BeginInit and EndInit.
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);

            ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
            headerRow.HeightF = 40;
            headerRow.Cells.Add(GetHeaderCellForColumn("Lp"));
            headerRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            // Kept so the footer total can copy this cell's left position and width.
            XRTableCell totalT = GetHeaderCellForColumn("Kwota");
            headerRow.Cells.Add(totalT);
            _HeaderTable.Rows.Add(headerRow);
            headerRow.SetColumnFill("Nazwa");

            _HeaderTable.EndInit();
            GroupHeaderBand.Controls.Add(_HeaderTable);

            // Sums the bound values and formats them with two decimals and group separators, e.g.
            // 1234.5 → "1,234.50" in an English culture.
            XRSummary summary = new XRSummary();
            summary.Func = SummaryFunc.Sum;
            // Group running resets for each group, so the footer shows the sum of that group's
            // lines, not of the whole report.
            summary.Running = SummaryRunning.Group;
            summary.FormatString = "{0:n2}";

            XRTable footerTable = new XRTable();
            footerTable.WidthF = PageUsableWidth;
            footerTable.HeightF = 10;
            footerTable.Borders = BorderSide.None;
            footerTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DokumentXR.DEFAULTFONT);
            footerTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);

            XRTableRow footerRow = new XRTableRow();
            footerRow.HeightF = 10;
            XRTableCell totalLabel = new XRTableCell();
            // The template can supply the label text; "RAZEM:" is used when it has none.
            totalLabel.Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:");
            totalLabel.Borders = BorderSide.Right;
            totalLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // The label takes all the width left of the amount column, e.g. 700 usable width minus
            // a 100-wide amount cell gives 600.
            totalLabel.WidthF = footerTable.WidthF - totalT.WidthF;
            totalLabel.Padding = _Style_DetailCell.Padding;
            XRTableCell totalTotal = new XRTableCell();
            // The summary aggregates the field bound here, so the total is the sum of
            // WartoscBrutto over the group's rows.
            totalTotal.DataBindings.Add("Text", DataSource, "WartoscBrutto");
            totalTotal.Summary = summary;
            totalTotal.Multiline = true;
            totalTotal.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            totalTotal.LeftF = totalT.LeftF;
            totalTotal.WidthF = totalT.WidthF;
            totalTotal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            totalTotal.Padding = _Style_DetailCell.Padding;
            footerRow.Cells.Add(totalLabel);
            footerRow.Cells.Add(totalTotal);
            footerTable.Rows.Add(footerRow);
            GroupFooterBand.Controls.Add(footerTable);
        }

        protected void MakeDetailBand()
        {
            // Matches the item row height, so the band has no extra space when the description row
            // stays hidden.
            this._DetailBand.HeightF = 8;

            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);

            ExtendedXRTableRow pozycjeRow = new ExtendedXRTableRow();
            pozycjeRow.HeightF = 8;
            XRTableCell lpT = GetCellForColumn("Lp");
            pozycjeRow.Cells.Add(lpT);
            pozycjeRow.Cells.Add(GetCellForColumn("Nazwa"));
            XRTableCell totalT = GetCellForColumn("Kwota");
            pozycjeRow.Cells.Add(totalT);

            XRTableRow rOpisDoPoz = new XRTableRow();
            XRTableCell cOpisDoPoz = new XRTableCell();
            cOpisDoPoz.DataBindings.Add("Text", this.DataSource, "OpisDoPozycji");
            cOpisDoPoz.Styles.Style = this._Style_DetailCell;
            // Turning off these style priorities lets the explicit font, fill and padding below
            // override the shared detail style.
            cOpisDoPoz.StylePriority.UsePadding = false;
            cOpisDoPoz.StylePriority.UseFont = false;
            cOpisDoPoz.StylePriority.UseBackColor = false;
            cOpisDoPoz.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
            cOpisDoPoz.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);
            // Left padding is widened by the Lp column width, so the description starts under the
            // name, e.g. padding 2 + Lp width 30 → 32. The cast drops any fractional part of the
            // width.
            cOpisDoPoz.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int) lpT.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            rOpisDoPoz.Cells.Add(cOpisDoPoz);
            // Hidden by default; the rule below makes it visible only when OpisDoPozycji has a
            // length above zero, so empty descriptions add no row.
            rOpisDoPoz.Visible = false;
            rOpisDoPoz.HeightF = 5;
            FormattingRule noShowOpisDoPozRule = new FormattingRule();
            noShowOpisDoPozRule.Condition = "Len(OpisDoPozycji)>0";
            noShowOpisDoPozRule.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            // The rule is registered on the report's rule sheet and also attached to the row,
            // which is what applies it.
            this.FormattingRuleSheet.Add(noShowOpisDoPozRule);
            rOpisDoPoz.FormattingRules.Add(noShowOpisDoPozRule);


            // The item row is added first and the description row second, so a description prints
            // directly beneath its line.
            _PozycjeTable.Rows.Add(pozycjeRow);
            pozycjeRow.SetColumnFill("Nazwa");
            _PozycjeTable.Rows.Add(rOpisDoPoz);
            _PozycjeTable.EndInit();
            this._DetailBand.Controls.Add(_PozycjeTable);
        }
    }
}
