/*
 * Lays out a DokumentXR report that prints only the document positions with a positive Ilosc. The
 * constructor chooses which standard header and footer elements appear and binds the filtered
 * positions as the data source. BeforeStandardPanelsAdded then fills the group header with a
 * nine-column heading table and the group footer with a total. It also fills the detail band with
 * a matching nine-column row plus an optional description row. The heading and detail rows add
 * their columns in the same order so values line up, and the footer total takes its position from
 * the heading's WartoscBrutto cell.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Drawing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_DowodWydania : DokumentXR
    {
        /// <summary>
        /// MakeNaglowekSuma replaces this table, so only the one built there is added to a band.
        /// </summary>
        private XRTable _HeaderTable;
        /// <summary>
        /// Created once here and filled by MakeDetailBand, which adds its rows to this same
        /// instance.
        /// </summary>
        private XRTable _PozycjeTable;
        public DokumentXR_DowodWydania(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            _HeaderTable = new XRTable();
            _PozycjeTable = new XRTable();
            ReportHeaderElements["OryginalKopia"] = true;
            ReportHeaderElements["UwagiNadNumerem"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
            // Positions with zero or negative Ilosc get no detail row and add nothing to the
            // footer sum.
            DataSource = Dokument.PozycjeDokumentu.Where(p => p.Ilosc > 0);
        }
        protected override void BeforeStandardPanelsAdded()
        {
            // Base setup runs first; both builders below read base.DataSource, which the
            // constructor has already set.
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40f;
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);
            var newRowHeader = new ExtendedXRTableRow();
            newRowHeader.HeightF = 40f;
            // The group header is given the same 40 height as the heading row it holds.
            GroupHeaderBand.HeightF = 40f;

            // MakeDetailBand must add its cells in this same order so each value sits under its
            // heading.
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Lp"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Jm"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("PKWIU"));
            var ch6 = GetHeaderCellForColumn("CenaBrutto"); newRowHeader.Cells.Add(ch6);
            newRowHeader.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            var ch9 = GetHeaderCellForColumn("WartoscBrutto"); newRowHeader.Cells.Add(ch9);

            _HeaderTable.Rows.Add(newRowHeader);

            //wydłużenie kolumny nazwa
            newRowHeader.SetColumnFill("Nazwa");

            _HeaderTable.EndInit();
            this.GroupHeaderBand.Controls.Add(_HeaderTable);
            

            // Running = Group restarts the total for each group, and {0:n2} prints two decimals
            // with group separators, e.g. 1200.5 and 30 give "1,230.50" under an en-US culture.
            var sum = new XRSummary() { Func = SummaryFunc.Sum, Running = SummaryRunning.Group, FormatString = "{0:n2}" };
            var tf = new XRTable() { WidthF = PageUsableWidth, HeightF = 10f, Borders = BorderSide.None, Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DokumentXR.DEFAULTFONT), BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", Color.Transparent) };
            var trf = new XRTableRow() { HeightF = 10f };
            // The title spans everything left of the WartoscBrutto column: with a usable width of
            // 700 and ch9 80 wide it is 620 wide, so the sum cell lands under that column. ch9 is
            // read after SetColumnFill and EndInit, so any width change they make is included.
            var cellTitle = new XRTableCell() { Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:"), Borders = BorderSide.Right, TextAlignment = TextAlignment.MiddleRight, WidthF = tf.WidthF - ch9.WidthF, Padding = _Style_DetailCell.Padding };
            var cellSum = new XRTableCell();
            // Bound to the same filtered source as the detail rows, so the sum covers only
            // positions with Ilosc above zero.
            cellSum.DataBindings.Add("Text", base.DataSource, "WartoscBrutto");
            cellSum.Summary = sum;
            cellSum.Multiline = true;
            cellSum.Borders = BorderSide.Bottom | BorderSide.Left | BorderSide.Right;
            cellSum.LeftF = ch9.LeftF;
            cellSum.WidthF = ch9.WidthF;
            cellSum.TextAlignment = TextAlignment.MiddleRight;
            cellSum.Padding = _Style_DetailCell.Padding;

            trf.Cells.Add(cellTitle);
            trf.Cells.Add(cellSum);
            tf.Rows.Add(trf);
            GroupFooterBand.Controls.Add(tf);

        }
        protected void MakeDetailBand()
        {
            // Matches the 8-high position row; the description row adds height only when it is
            // shown.
            _DetailBand.HeightF = 8f;

            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
            var newRow = new ExtendedXRTableRow();
            newRow.HeightF = 8f;

            var c0 = GetCellForColumn("Lp"); newRow.Cells.Add(c0);
            newRow.Cells.Add(GetCellForColumn("Nazwa"));
            newRow.Cells.Add(GetCellForColumn("Ilosc"));
            newRow.Cells.Add(GetCellForColumn("Jm"));
            newRow.Cells.Add(GetCellForColumn("PKWIU"));
            var c6 = GetCellForColumn("CenaBrutto"); newRow.Cells.Add(c6);
            newRow.Cells.Add(GetCellForColumn("StawkaVat"));
            newRow.Cells.Add(GetCellForColumn("WartoscVat"));
            var c9 = GetCellForColumn("WartoscBrutto"); newRow.Cells.Add(c9);

            var newRowOpis = new XRTableRow();
            var cell = new XRTableCell();
            cell.DataBindings.Add("Text", base.DataSource, "OpisDoPozycji");
            cell.Styles.Style = _Style_DetailCell;
            // With these StylePriority flags off, the cell uses the padding, font and back color
            // set below instead of those from _Style_DetailCell.
            cell.StylePriority.UsePadding = false;
            cell.StylePriority.UseFont = false;
            cell.StylePriority.UseBackColor = false;
            cell.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
            cell.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);
            // Left padding grows by the Lp cell width, truncated to int, so the description starts
            // past the Lp column: a base padding of 2 and an Lp width of 30.6 give 32.
            cell.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)c0.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            newRowOpis.Cells.Add(cell);
            // Hidden by default. The rule, registered in FormattingRuleSheet and attached to this
            // row, shows it only when OpisDoPozycji is non-empty, so a position without a
            // description prints as one row.
            newRowOpis.Visible = false;
            newRowOpis.HeightF = 5f;
            FormattingRule fr = new FormattingRule();
            fr.Condition = "Len(OpisDoPozycji)>0";
            fr.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            this.FormattingRuleSheet.Add(fr);
            newRowOpis.FormattingRules.Add(fr);
            // The position row goes in first so that its description row prints beneath it.
            _PozycjeTable.Rows.Add(newRow);

            newRow.SetColumnFill("Nazwa");

            _PozycjeTable.Rows.Add(newRowOpis);

            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);


        }


    }
}
