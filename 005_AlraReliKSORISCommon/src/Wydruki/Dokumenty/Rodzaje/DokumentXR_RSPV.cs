/*
 * Lays out a DevExpress report for a document whose lines show ordinal, name, VAT rate, VAT amount
 * and gross value, with a group total of the gross values. The constructor binds the report to the
 * document's line collection; unlike the donation layout, it leaves the VAT-rate footer element as
 * the base sets it. BeforeStandardPanelsAdded then builds the header and footer tables, followed
 * by the detail band. The footer total borrows the gross-value header cell's position and width,
 * so the sum sits under that column. A hidden second row under each line shows the line's
 * description when one exists.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_RSPV : DokumentXR
    {
        private XRTable _HeaderTable = new XRTable();
        private XRTable _PozycjeTable = new XRTable();

        public DokumentXR_RSPV(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // Must be set before the Make methods run, since their data bindings take DataSource
            // as the binding source.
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
            // Dimensions are set before BeginInit; the styling and the row are applied between
            // BeginInit and EndInit.
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);

            ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
            headerRow.HeightF = 40;
            headerRow.Cells.Add(GetHeaderCellForColumn("Lp"));
            headerRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            headerRow.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            headerRow.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            // Kept so the footer total cell can be aligned to this column.
            XRTableCell totalT = GetHeaderCellForColumn("WartoscBrutto");
            headerRow.Cells.Add(totalT);
            _HeaderTable.Rows.Add(headerRow);
            headerRow.SetColumnFill("Nazwa");

            _HeaderTable.EndInit();
            GroupHeaderBand.Controls.Add(_HeaderTable);

            // Two-decimal sum with group separators, e.g. 10.5 + 20 → "30.50".
            XRSummary summary = new XRSummary();
            summary.Func = SummaryFunc.Sum;
            // Resets per group, so each group footer totals only that group's lines.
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
            // Fixed text here, not read from the template.
            totalLabel.Text = "RAZEM:";
            totalLabel.Borders = BorderSide.Right;
            totalLabel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // The label fills everything left of the gross column, e.g. 700 − 120 = 580, so the
            // sum cell starts exactly under that column.
            totalLabel.WidthF = footerTable.WidthF - totalT.WidthF;
            totalLabel.Padding = _Style_DetailCell.Padding;
            XRTableCell totalTotal = new XRTableCell();
            // Binding to WartoscBrutto is what the summary adds up; the cell shows the group sum,
            // not a single line's value.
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
            // Same height as the item row, so lines without a description take no extra space.
            _DetailBand.HeightF = 8;

            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);

            ExtendedXRTableRow pozycjeRow = new ExtendedXRTableRow();
            pozycjeRow.HeightF = 8;

            XRTableCell lpT = GetCellForColumn("Lp");
            pozycjeRow.Cells.Add(lpT);
            pozycjeRow.Cells.Add(GetCellForColumn("Nazwa"));
            pozycjeRow.Cells.Add(GetCellForColumn("StawkaVat"));
            pozycjeRow.Cells.Add(GetCellForColumn("WartoscVat"));
            XRTableCell totalT = GetCellForColumn("WartoscBrutto");
            pozycjeRow.Cells.Add(totalT);

            XRTableRow rOpisDoPoz = new XRTableRow();
            XRTableCell cOpisDoPoz = new XRTableCell();
            cOpisDoPoz.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            cOpisDoPoz.Styles.Style = _Style_DetailCell;
            // These priorities are switched off so the explicit font, fill and padding set below
            // win over _Style_DetailCell.
            cOpisDoPoz.StylePriority.UsePadding = false;
            cOpisDoPoz.StylePriority.UseFont = false;
            cOpisDoPoz.StylePriority.UseBackColor = false;
            cOpisDoPoz.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
            cOpisDoPoz.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);
            // The description is indented by the Lp cell width on top of the normal left padding,
            // so it starts under the name column. The width is cast to int, which drops any
            // fraction.
            cOpisDoPoz.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int) lpT.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            rOpisDoPoz.Cells.Add(cOpisDoPoz);
            // Starts hidden; the rule below shows it only when Len(OpisDoPozycji) > 0.
            rOpisDoPoz.Visible = false;
            rOpisDoPoz.HeightF = 5;
            FormattingRule noShowOpisDoPozRule = new FormattingRule();
            noShowOpisDoPozRule.Condition = "Len(OpisDoPozycji)>0";
            noShowOpisDoPozRule.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            // The rule must live in the report's rule sheet and also be attached to the row, which
            // is what applies it.
            FormattingRuleSheet.Add(noShowOpisDoPozRule);
            rOpisDoPoz.FormattingRules.Add(noShowOpisDoPozRule);


            // The item row goes before the description row, so each description prints beneath its
            // own line.
            _PozycjeTable.Rows.Add(pozycjeRow);
            pozycjeRow.SetColumnFill("Nazwa");
            _PozycjeTable.Rows.Add(rOpisDoPoz);
            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);
        }
    }
}
