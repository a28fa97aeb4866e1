/*
 * Lays out a DokumentXR report for a DokumentKorektaParagonu that lists only positions with both a
 * positive CenaBrutto and a positive Zwrot. The constructor turns off the OryginalKopia and
 * PodsumowanieStawekVAT elements and binds the filtered positions. BeforeStandardPanelsAdded
 * builds a titled eight-column heading and a footer total in the group bands. It then adds an
 * eight-column detail row with an optional description row, and places a subreport in the report
 * footer. AddSekcjaNaglowekUwagiPodNumerem adds a line naming ParagonOryginalny to the header.
 * Heading and detail cells go in the same order, and the footer total is placed from the heading's
 * WartoscBrutto cell.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Drawing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_KorektaParagonu : DokumentXR
    {
        /// <summary>
        /// MakeNaglowekSuma replaces this table, so only the one built there is added to a band.
        /// </summary>
        private XRTable _HeaderTable;
        private XRTable _PozycjeTable;

        public DokumentXR_KorektaParagonu(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            _HeaderTable = new XRTable();
            _PozycjeTable = new XRTable();
            ReportHeaderElements["OryginalKopia"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            // Both conditions must hold. For example, a position with Zwrot 2 and CenaBrutto 0 is
            // left out of both the detail rows and the footer sum, as is any position with Zwrot
            // 0.
            DataSource = Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0 && p.Zwrot > 0);
        }

        protected override void BeforeStandardPanelsAdded()
        {
            // Base panels come first, then the heading and sum, then the detail band, and last the
            // subreport.
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();

            //subreport z iformacja o pozostalej kwocie do zaplaty

            var sub = new DokumentXR_KorektaParagonu_Pozostalo(this, this.Dokument, this.WzorzecDokumentu);
            // The subreport gets this report along with the document and template, and is shown in
            // a 200-high control appended to ReportFooterControls.
            var subReportControl = new XRSubreport();
            subReportControl.ReportSource = sub;
            subReportControl.HeightF = 200;
            subReportControl.BackColor = Color.Red;
            this.ReportFooterControls.Add(subReportControl);
        }

        protected override void AddSekcjaNaglowekUwagiPodNumerem()
        {
            // The base section is added first, so the ParagonOryginalny line follows whatever it
            // places.
            base.AddSekcjaNaglowekUwagiPodNumerem();
            // This direct cast throws InvalidCastException for any other Dokument type, so this
            // report works only with a DokumentKorektaParagonu.
            var dok = (AlraRel.iKSORIS.Common.Dokumenty.Rodzaje.DokumentKorektaParagonu)Dokument;
            // The line is added only when the template's IsVisible check passes. It combines
            // ParagonOryginalny.NumerPelny with its DataWystawienia formatted by
            // Config.DateFormatDokument.
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                this.ReportHeaderControls.Add(
                    this.GetLabel("naglowek", "uwagi_numeroryginalu", "Do paragonu " + dok.ParagonOryginalny.NumerPelny + " z dnia " + dok.ParagonOryginalny.DataWystawienia.ToString(Config.DateFormatDokument), null)
                );
            }
        }

        protected void MakeNaglowekSuma()
        {
            // The title label is added to the band before the table, so the TopF computed below is
            // taken after it is in place.
            var lbl = new XRLabel()
            {
                Text = WzorzecDokumentu.GetEtykietaAttr("pozycje", "pozycje_zwrocone", "POZYCJE ZWRÓCONE"),
                Font = new Font(ExtendedXtraReport.FONTFAMILY, 10f, FontStyle.Bold),
                WidthF = 200
            };
            this.GroupHeaderBand.Controls.Add(lbl);


            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40f;
            _HeaderTable.TopF = GetCurrentTop(GroupHeaderBand);
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);
            var newRowHeader = new ExtendedXRTableRow();
            newRowHeader.HeightF = 40f;
            GroupHeaderBand.HeightF = 40f;
           
            // There is no PKWIU column here. The third detail cell shows Zwrot under this Ilosc
            // heading, so that slot shows the returned quantity.
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Lp"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("Jm"));
            var ch6 = GetHeaderCellForColumn("CenaBrutto"); newRowHeader.Cells.Add(ch6);
            newRowHeader.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            newRowHeader.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            var ch9 = GetHeaderCellForColumn("WartoscBrutto"); newRowHeader.Cells.Add(ch9);

            _HeaderTable.Rows.Add(newRowHeader);

            //wydłużenie kolumny nazwa ze względu na to, że nie ma cen netto w korektach
            newRowHeader.SetColumnFill("Nazwa");

            _HeaderTable.EndInit();
            this.GroupHeaderBand.Controls.Add(_HeaderTable);


            // The total restarts for each group and prints two decimals, e.g. 19.99 and 5 give
            // "24.99".
            var sum = new XRSummary() { Func = SummaryFunc.Sum, Running = SummaryRunning.Group, FormatString = "{0:n2}" };
            var tf = new XRTable() { WidthF = PageUsableWidth, HeightF = 10f, Borders = BorderSide.None, Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DokumentXR.DEFAULTFONT), BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", Color.Transparent) };
            var trf = new XRTableRow() { HeightF = 10f };
            // The title fills the width left of the WartoscBrutto column, e.g. 700 minus a 90-wide
            // ch9 gives 610. This keeps the sum cell under that column.
            var cellTitle = new XRTableCell() { Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:"), Borders = BorderSide.Right, TextAlignment = TextAlignment.MiddleRight, WidthF = tf.WidthF - ch9.WidthF, Padding = _Style_DetailCell.Padding };
            var cellSum = new XRTableCell();
            // Only positions that passed the constructor's filter are summed.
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
            _DetailBand.HeightF = 8f;

            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
            var newRow = new ExtendedXRTableRow();
            newRow.HeightF = 8f;

            var c0 = GetCellForColumn("Lp"); newRow.Cells.Add(c0);
            newRow.Cells.Add(GetCellForColumn("Nazwa"));
            // This value matches the constructor's filter, so it is always above zero on a printed
            // row.
            newRow.Cells.Add(GetCellForColumn("Zwrot"));
            newRow.Cells.Add(GetCellForColumn("Jm"));
            var c6 = GetCellForColumn("CenaBrutto"); newRow.Cells.Add(c6);
            newRow.Cells.Add(GetCellForColumn("StawkaVat"));
            newRow.Cells.Add(GetCellForColumn("WartoscVat"));
            var c9 = GetCellForColumn("WartoscBrutto"); newRow.Cells.Add(c9);

            var newRowOpis = new XRTableRow();
            var cell = new XRTableCell();
            cell.DataBindings.Add("Text", base.DataSource, "OpisDoPozycji");
            cell.Styles.Style = _Style_DetailCell;
            cell.StylePriority.UsePadding = false;
            cell.StylePriority.UseFont = false;
            cell.StylePriority.UseBackColor = false;
            cell.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
            cell.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);
            // The description is indented past the Lp column by adding the Lp width, truncated to
            // int, to the style's left padding.
            cell.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)c0.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            newRowOpis.Cells.Add(cell);
            // This row appears only when the formatting rule finds a non-empty OpisDoPozycji.
            newRowOpis.Visible = false;
            newRowOpis.HeightF = 5f;
            FormattingRule fr = new FormattingRule();
            fr.Condition = "Len(OpisDoPozycji)>0";
            fr.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            this.FormattingRuleSheet.Add(fr);
            newRowOpis.FormattingRules.Add(fr);
            _PozycjeTable.Rows.Add(newRow);

            newRow.SetColumnFill("Nazwa");

            _PozycjeTable.Rows.Add(newRowOpis);

            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);


        }
    }
}
