/*
 * Prints a cash-flow document as a table of items with columns Lp, Nazwa and Kwota. Under each
 * item sits an optional description row, and a group footer sums the amounts. The constructor
 * binds the report to the document's items, which the cell bindings below refer to through
 * this.DataSource. BeforeStandardPanelsAdded builds the column header and summing footer first,
 * then the detail table. Header and detail cells come from GetHeaderCellForColumn and
 * GetCellForColumn with the same column keys, so the columns line up.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.iKSORIS.Common.XtraReports;


namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_ObrotSrodkowPienieznych : DokumentXR
    {
        /// <summary>
        /// The header table is replaced by a new instance in MakeNaglowekSuma. The items table is
        /// filled in MakeDetailBand.
        /// </summary>
        private XRTable _HeaderTable = new XRTable();
        private XRTable _PozycjeTable = new XRTable();

        public DokumentXR_ObrotSrodkowPienieznych(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            // This must be set before the bindings in MakeNaglowekSuma and MakeDetailBand are
            // created, because they bind against this.DataSource.
            this.DataSource = Dokument.PozycjeDokumentu;
        }

        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();

            this.MakeNaglowekSuma();
            this.MakeDetailBand();
        }

        protected void MakeNaglowekSuma()
        {
            this._HeaderTable = new XRTable();
            this._HeaderTable.WidthF = this.PageUsableWidth;
            this._HeaderTable.HeightF = 40f;

            // BeginInit and EndInit bracket the row setup so the table's layout is applied once,
            // after the cells are in place.
            this._HeaderTable.BeginInit();
            this._HeaderTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            this._HeaderTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);

            ExtendedXRTableRow row = new ExtendedXRTableRow();
            row.HeightF = 40f;
            row.Cells.Add(GetHeaderCellForColumn("Lp"));
            row.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            var cellWartoscBrutto = GetHeaderCellForColumn("Kwota");
            row.Cells.Add(cellWartoscBrutto);

            _HeaderTable.Rows.Add(row);
            // Nazwa is the column passed to SetColumnFill. The call comes after the row has been
            // added to the table.
            row.SetColumnFill("Nazwa");

            this._HeaderTable.EndInit();
            this.GroupHeaderBand.Controls.Add(this._HeaderTable);


            // Sums WartoscBrutto within each group and resets for the next group. The result is
            // shown with two decimals and digit grouping.
            XRSummary xrSummary = new XRSummary();
            xrSummary.Func = SummaryFunc.Sum;
            xrSummary.Running = SummaryRunning.Group;
            xrSummary.FormatString = "{0:n2}";

            XRTable groupFooterTable = new XRTable();
            groupFooterTable.WidthF = this.PageUsableWidth;
            groupFooterTable.HeightF = 10f;
            groupFooterTable.Borders = BorderSide.None;
            groupFooterTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            groupFooterTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);

            XRTableRow groupFooterHeaderRow = new XRTableRow();
            groupFooterHeaderRow.HeightF = 10f;

            XRTableCell cellRazemKwotaBrutto = new XRTableCell();
            cellRazemKwotaBrutto.Text = "RAZEM:";
            cellRazemKwotaBrutto.Borders = BorderSide.Right;
            cellRazemKwotaBrutto.TextAlignment = TextAlignment.MiddleRight;
            // The label cell takes all the width left of the amount column, so the total sits
            // under the header's Kwota column. For example, a table 500 wide with an amount column
            // 80 wide gives a label cell 420 wide.
            cellRazemKwotaBrutto.WidthF = groupFooterTable.WidthF - cellWartoscBrutto.WidthF;
            cellRazemKwotaBrutto.Padding = this._Style_DetailCell.Padding;

            XRTableCell cellWartoscBruttoXR = new XRTableCell();
            cellWartoscBruttoXR.DataBindings.Add("Text", DataSource, "WartoscBrutto");
            cellWartoscBruttoXR.Summary = xrSummary;
            cellWartoscBruttoXR.Multiline = true;
            cellWartoscBruttoXR.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            cellWartoscBruttoXR.LeftF = cellWartoscBrutto.LeftF;
            cellWartoscBruttoXR.WidthF = cellWartoscBrutto.WidthF;
            cellWartoscBruttoXR.TextAlignment = TextAlignment.MiddleRight;
            cellWartoscBruttoXR.Padding = this._Style_DetailCell.Padding;

            groupFooterHeaderRow.Cells.Add(cellRazemKwotaBrutto);
            groupFooterHeaderRow.Cells.Add(cellWartoscBruttoXR);

            groupFooterTable.Rows.Add(groupFooterHeaderRow);

            this.GroupFooterBand.Controls.Add(groupFooterTable);
        }

        protected void MakeDetailBand()
        {
            // The band is 8 high, matching the item row. The description row below it is 5 high
            // and hidden unless its rule shows it.
            this._DetailBand.HeightF = 8f;

            this._PozycjeTable.BeginInit();
            this._PozycjeTable.WidthF = this.PageUsableWidth;
            this._PozycjeTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            this._PozycjeTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);
            ExtendedXRTableRow row = new ExtendedXRTableRow();
            row.HeightF = 8f;
            var cellLP = GetCellForColumn("Lp");
            row.Cells.Add(cellLP);
            row.Cells.Add(GetCellForColumn("Nazwa"));
            var cellWartoscBrutto = GetCellForColumn("Kwota");
            row.Cells.Add(cellWartoscBrutto);

            XRTableRow opisRow = new XRTableRow();
            XRTableCell opisCell = new XRTableCell();
            opisCell.DataBindings.Add("Text", this.DataSource, "OpisDoPozycji");
            opisCell.Styles.Style = this._Style_DetailCell;
            // Turning off these style priorities lets the cell's own padding, font and back color
            // below win over the shared detail style.
            opisCell.StylePriority.UsePadding = false;
            opisCell.StylePriority.UseFont = false;
            opisCell.StylePriority.UseBackColor = false;
            opisCell.Font = this.WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            opisCell.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);
 
            // The left padding is widened by the Lp column width so the description starts under
            // the Nazwa column. For example, padding 2 and an Lp width of 30.6 give 32, because
            // the cast truncates the width.
            opisCell.Padding = new PaddingInfo(
                this._Style_DetailCell.Padding.Left + (int)cellLP.WidthF,
                this._Style_DetailCell.Padding.Right,
                this._Style_DetailCell.Padding.Top,
                this._Style_DetailCell.Padding.Bottom);

            opisRow.Cells.Add(opisCell);
            opisRow.Visible = false;
            opisRow.HeightF = 5f;

            // The description row is hidden by default and becomes visible only for items whose
            // OpisDoPozycji is non-empty. The rule is registered in the report's
            // FormattingRuleSheet and also attached to the row.
            FormattingRule fr = new FormattingRule();
            fr.Condition = "Len(OpisDoPozycji)>0";
            fr.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;

            this.FormattingRuleSheet.Add(fr);
            opisRow.FormattingRules.Add(fr);


            this._PozycjeTable.Rows.Add(row);
            row.SetColumnFill("Nazwa");
            this._PozycjeTable.Rows.Add(opisRow);
            this._PozycjeTable.EndInit();
            this._DetailBand.Controls.Add(this._PozycjeTable);
        }

    }
}
