/*
 * Builds a DevExpress sub-report that prints the document's VAT-rate summary as a bordered
 * four-column table: VAT rate, net, VAT and gross value. A header row repeats on every page. Below
 * it, one detail row is printed per entry of `StawkiVatPodsumowanie`, and a final row sums the
 * three amount columns over the whole report. Fonts, fills, borders, column captions and the
 * totals label are read from the template under the "pozycjevat" section, each with a fallback
 * default.
 */
using DevExpress.XtraReports.UI;
using System.Drawing;
using System.Drawing.Printing;
using AlraRel.iKSORIS.Common.Dokumenty;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Czesci
{
    public class Dokument_StawkiVatPodsumowanie : XtraReport
    {
        private GroupHeaderBand _PageHeader = new GroupHeaderBand();
        private DetailBand _Datail = new DetailBand();
        private GroupFooterBand _ReportFooter = new GroupFooterBand();

        public Dokument_StawkiVatPodsumowanie(DokumentXR parent, Dokument dokument, DokumentWzorzec wzorzec)
        {
            this.DataSource = dokument.StawkiVatPodsumowanie;
            // With zero margins, the 400-unit custom width exactly fits the columns below (80 +
            // 100 + 100 + 120), and each table takes `PageWidth` as its width.
            this.PaperKind = PaperKind.Custom;
            this.PageWidth = 400;
            Margins = new Margins(0, 0, 0, 0);

            // Report-wide font and border from the template section, falling back to
            // `DokumentXR.DEFAULTFONT` and no border.
            this.Font = wzorzec.GetFont("pozycjevat", DokumentXR.DEFAULTFONT);
            this.Borders = wzorzec.GetBorder("pozycjevat", DevExpress.XtraPrinting.BorderSide.None);

            _PageHeader.HeightF = 8;
            var _naglowekTable = new XRTable();
            _naglowekTable.HeightF = 8f;
            _naglowekTable.WidthF = this.PageWidth;
            _naglowekTable.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0);
            // Only the header table draws a top edge. The detail and totals tables leave it out
            // and rest on the bottom border of the row above, avoiding doubled lines.
            _naglowekTable.Borders = DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top;
            _naglowekTable.Font = wzorzec.GetFont("pozycjevat", "naglowek", DokumentXR.DEFAULTFONT);
            _naglowekTable.BackColor = wzorzec.GetFill("pozycjevat", "naglowek", Color.Transparent);
            _naglowekTable.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            ((System.ComponentModel.ISupportInitialize)_naglowekTable).BeginInit();
            XRTableRow _naglowekTR = new XRTableRow();
            _naglowekTR.HeightF = 8;
            XRTableCell _naglowekTS = new XRTableCell();
            // Caption is looked up by column key, with the Polish default used when the template
            // has none.
            _naglowekTS.Text = wzorzec.GetKolumnaName("pozycjevat", "stawka_vat", "Stawka VAT");
            _naglowekTS.WidthF = 80f;
            XRTableCell _naglowekTN = new XRTableCell();
            _naglowekTN.Text = wzorzec.GetKolumnaName("pozycjevat", "wartosc_netto", "Wartość netto");
            _naglowekTN.WidthF = 100f;
            XRTableCell _naglowekTV = new XRTableCell();
            _naglowekTV.Text = wzorzec.GetKolumnaName("pozycjevat", "wartosc_vat", "Wartość VAT");
            _naglowekTV.WidthF = 100f;
            XRTableCell _naglowekTB = new XRTableCell();
            _naglowekTB.Text = wzorzec.GetKolumnaName("pozycjevat", "wartosc_brutto", "Wartość brutto");
            _naglowekTB.WidthF = 120f;
            _naglowekTR.Cells.AddRange(new[] { _naglowekTS, _naglowekTN, _naglowekTV, _naglowekTB });
            _naglowekTable.Rows.Add(_naglowekTR);
            ((System.ComponentModel.ISupportInitialize)_naglowekTable).EndInit();
            _PageHeader.Controls.Add(_naglowekTable);

            _Datail.HeightF = 8;
            var _pozycjeTable = new XRTable();
            _pozycjeTable.HeightF = 8f;
            _pozycjeTable.Borders = DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            _pozycjeTable.WidthF = this.PageWidth;
            _pozycjeTable.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0);
            _pozycjeTable.Font = wzorzec.GetFont("pozycjevat", "pozycje", DokumentXR.DEFAULTFONT);
            _pozycjeTable.BackColor = wzorzec.GetFill("pozycjevat", "pozycje", Color.Transparent);

            ((System.ComponentModel.ISupportInitialize)_pozycjeTable).BeginInit();
            XRTableRow _pozycjeTR = new XRTableRow();
            _pozycjeTR.HeightF = 8;
            XRTableCell _pozycjeTS = new XRTableCell();
            // The rate name is printed as it comes from the data, with no format string.
            _pozycjeTS.Text = "[StawkaNazwa]";
            _pozycjeTS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            _pozycjeTS.WidthF = 80f;
            XRTableCell _pozycjeTN = new XRTableCell();
            _pozycjeTN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // "{0:n2}" prints two decimals with group separators in the current culture, for
            // example 1234.5 as 1,234.50 under an English culture.
            _pozycjeTN.DataBindings.Add("Text", DataSource, "WartoscNetto", "{0:n2}");
            _pozycjeTN.WidthF = 100f;
            XRTableCell _pozycjeTV = new XRTableCell();
            _pozycjeTV.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            _pozycjeTV.DataBindings.Add("Text", DataSource, "WartoscVAT", "{0:n2}");
            _pozycjeTV.WidthF = 100f;
            XRTableCell _pozycjeTB = new XRTableCell();
            _pozycjeTB.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            _pozycjeTB.DataBindings.Add("Text", DataSource, "WartoscBrutto", "{0:n2}");
            _pozycjeTB.WidthF = 120f;
            _pozycjeTR.Cells.AddRange(new[] { _pozycjeTS, _pozycjeTN, _pozycjeTV, _pozycjeTB });
            _pozycjeTable.Rows.Add(_pozycjeTR);
            ((System.ComponentModel.ISupportInitialize)_pozycjeTable).EndInit();
            _Datail.Controls.Add(_pozycjeTable);

            _ReportFooter.HeightF = 8;
            var _podsumowanieTable = new XRTable();
            _podsumowanieTable.HeightF = 8f;
            _podsumowanieTable.Borders = DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            _podsumowanieTable.WidthF = this.PageWidth;
            _podsumowanieTable.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0);
            _podsumowanieTable.Font = wzorzec.GetFont("pozycjevat", "podsumowanie", DokumentXR.DEFAULTFONT);
            _podsumowanieTable.BackColor = wzorzec.GetFill("pozycjevat", "podsumowanie", Color.Transparent);

            ((System.ComponentModel.ISupportInitialize)_podsumowanieTable).BeginInit();
            XRTableRow _podsumowanieTR = new XRTableRow();
            _podsumowanieTR.HeightF = 8;
            XRTableCell _podsumowanieTS = new XRTableCell();
            // Text of the totals label, taken from the template with "RAZEM:" as the fallback.
            _podsumowanieTS.Text = wzorzec.GetEtykieta("pozycjevat", "podsumowanie", "RAZEM:");
            _podsumowanieTS.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            _podsumowanieTS.WidthF = 80f;
            XRTableCell _podsumowanieTN = new XRTableCell();
            _podsumowanieTN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // With a summary set, the cell shows the sum of this bound field, not the value of a
            // single row.
            _podsumowanieTN.DataBindings.Add("Text", DataSource, "WartoscNetto");
            // Same two-decimal format as the detail cells, so the totals line up with the rows
            // above them.
            _podsumowanieTN.Summary.FormatString = "{0:n2}";
            _podsumowanieTN.Summary.Func = SummaryFunc.Sum;
            // Report running sums all rows of the report; if the table spills over a page,
            // the totals row still shows the overall total.
            _podsumowanieTN.Summary.Running = SummaryRunning.Report;
            _podsumowanieTN.WidthF = 100f;
            XRTableCell _podsumowanieTV = new XRTableCell();
            _podsumowanieTV.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            _podsumowanieTV.DataBindings.Add("Text", DataSource, "WartoscVAT");
            _podsumowanieTV.Summary.FormatString = "{0:n2}";
            _podsumowanieTV.Summary.Func = SummaryFunc.Sum;
            _podsumowanieTV.Summary.Running = SummaryRunning.Report;
            _podsumowanieTV.WidthF = 100f;
            XRTableCell _podsumowanieTB = new XRTableCell();
            _podsumowanieTB.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            _podsumowanieTB.DataBindings.Add("Text", DataSource, "WartoscBrutto");
            _podsumowanieTB.Summary.FormatString = "{0:n2}";
            _podsumowanieTB.Summary.Func = SummaryFunc.Sum;
            _podsumowanieTB.Summary.Running = SummaryRunning.Report;
            _podsumowanieTB.WidthF = 120f;
            _podsumowanieTR.Cells.AddRange(new[] { _podsumowanieTS, _podsumowanieTN, _podsumowanieTV, _podsumowanieTB });
            _podsumowanieTable.Rows.Add(_podsumowanieTR);
            ((System.ComponentModel.ISupportInitialize)_podsumowanieTable).EndInit();
            _ReportFooter.Controls.Add(_podsumowanieTable);

            // This header is a group header without group fields, so it wraps all rows. Repeating
            // it on every page puts the column captions above a table that continues onto another
            // page.
            _PageHeader.RepeatEveryPage = true;
            // Keeps the header on the same page as the first detail row, so it never appears alone
            // at the bottom of a page.
            _PageHeader.GroupUnion = GroupUnion.WithFirstDetail;
            // Band order: header, rows, then totals row.
            this.Bands.AddRange(new Band[] { _PageHeader, _Datail, _ReportFooter });
        }
    }
}
