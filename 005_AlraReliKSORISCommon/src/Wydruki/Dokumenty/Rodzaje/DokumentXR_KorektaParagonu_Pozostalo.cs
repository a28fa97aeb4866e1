/*
 * Builds a report section listing the document positions that have both a positive gross price and
 * a positive current quantity, under a title label that defaults to "POZOSTAŁO NA PARAGONIE". The
 * constructor stores the template, document and parent report, sets the filtered positions as the
 * data source, borrows the parent's cell styles and registers the description calculated field.
 * Only when at least one position passes the filter does it add the group header, detail and group
 * footer bands and fill them. The header holds the title and column headings taken from the parent
 * report. The footer holds a group sum of the current gross value, aligned under the gross-value
 * column, and the detail band has one row per position plus a description row shown only when the
 * description text is non-empty.
 */
using System;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_KorektaParagonu_Pozostalo : XtraReports.ExtendedXtraReport
    {
        /// <summary>
        /// Header and footer of the report's single group; they join the report only when some
        /// position passes the filter, and MakeNaglowekSuma fills both.
        /// </summary>
        protected GroupHeaderBand    GroupHeaderBand = new GroupHeaderBand();
        protected GroupFooterBand    GroupFooterBand = new GroupFooterBand();
        
        /// <summary>
        /// Source of the shared cell styles and of the header and data cell for each named column,
        /// so this section's columns line up with the parent's.
        /// </summary>
        private DokumentXR            ParentReport;
        private Common.Dokumenty.DokumentWzorzec   WzorzecDokumentu;
        private Common.Dokumenty.Dokument          Dokument;

        /// <summary>
        /// Supplies the OpisDoPozycji calculated field for each row. Text is produced only when the
        /// template marks position descriptions visible (default false) and the row is a
        /// DokumentPozycja; otherwise the value is empty, which keeps the description row hidden.
        /// Ticket positions get the template's ticket pattern filled in by the position, then
        /// remarks are appended after a space. The trim runs before the append, so a non-ticket
        /// position with remarks "X" yields " X".
        /// </summary>
        void cfOpisDoPozycji_GetValue(object sender, DevExpress.XtraReports.UI.GetValueEventArgs e)
        {
            Common.Dokumenty.DokumentPozycja dp = e.Row as Common.Dokumenty.DokumentPozycja;
            if (WzorzecDokumentu.IsVisible("pozycje", "pozycje_opisy", false) && dp != null)
            {
                String wartosc = "";

                String pattern = "";

                if (dp.Typ == (int)AlraRel.iKSORIS.Common.Dokumenty.TypPozycjiDokumentu.Bilet) // to pozycja z biletem
                {
                    pattern = WzorzecDokumentu.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_bilet", "");

                    // An empty or missing ticket pattern leaves the ticket text empty instead of
                    // being parsed.
                    if (!string.IsNullOrEmpty(pattern))
                    {
                        wartosc = dp.ParseBiletPattern(pattern);
                    }
                }

                wartosc = wartosc.Trim();

                if (dp.UwagiNaDokumencie.Length > 0)
                    wartosc += " " + dp.UwagiNaDokumencie;

                e.Value = wartosc;
            }
            else
                e.Value = "";
        }

        /// <summary>
        /// The data source must be set before MakeNaglowekSuma and MakeDetailBand run, because both
        /// bind cells and calculated fields to this.DataSource as it is at that moment.
        /// </summary>
        public DokumentXR_KorektaParagonu_Pozostalo
            (DokumentXR parentReport, 
            Common.Dokumenty.Dokument dokument, 
            Common.Dokumenty.DokumentWzorzec wzorzec
            )
            : base()
        {
            WzorzecDokumentu = wzorzec;

            Dokument = dokument;
            ParentReport = parentReport;
            // A deferred query, evaluated again each time it is enumerated; positions with zero or
            // negative gross price or quantity never appear.
            this.DataSource = dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0.0M && p.AktIlosc > 0);
            // The group header needs a group field to form a group, and the footer sum built later
            // runs per group.
            GroupField groupField = new GroupField("1");
            GroupHeaderBand.GroupFields.Add(groupField);
            GroupHeaderBand.Level = 1;

            StyleSheet.Add(ParentReport._Style_DetailHeaderCell);
            StyleSheet.Add(ParentReport._Style_DetailCell);
            // Registered before the bands are built, because the description cell binding and the
            // visibility rule in MakeDetailBand refer to the OpisDoPozycji name.
            CalculatedField calculatedField = new CalculatedField();
            calculatedField.Name = "OpisDoPozycji";
            calculatedField.GetValue += new GetValueEventHandler(cfOpisDoPozycji_GetValue);
            CalculatedFields.Add(calculatedField);

            // With no qualifying position, no band is added and the detail band is hidden, so the
            // section prints nothing.
            if (dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0.0M && p.AktIlosc > 0).Count() > 0)
            {
                Bands.Add(GroupHeaderBand);
                Bands.Add(_DetailBand);
                Bands.Add(GroupFooterBand);

                MakeNaglowekSuma();
                MakeDetailBand();
            }
            else
                _DetailBand.Visible=false;
        }

        /// <summary>
        /// Fills the group header with the title and a one-row table of column headings from the
        /// parent, and the group footer with the total row. The WartoscBrutto heading cell is kept
        /// as wVatCell so the footer's sum cell can copy its position and width.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            XRLabel label = new XRLabel();
            label.Text = WzorzecDokumentu.GetEtykietaAttr("pozycje", "pozostalo_na_paragonie", "POZOSTAŁO NA PARAGONIE");
            label.Font = new System.Drawing.Font(FONTFAMILY, 10f, System.Drawing.FontStyle.Bold);
            label.WidthF = 200;
            GroupHeaderBand.Controls.Add(label);
            XRTable lineTable = new XRTable();
            lineTable.WidthF = PageUsableWidth;
            lineTable.HeightF = 40;
            // Placed at the band's current top, computed after the label has been added.
            lineTable.TopF = GetCurrentTop(GroupHeaderBand);
            lineTable.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom |
                      DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            lineTable.BeginInit();

            lineTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
            lineTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);

            XtraReports.ExtendedXRTableRow row = new XtraReports.ExtendedXRTableRow();
            row.HeightF = 40;
            GroupHeaderBand.HeightF = 40;

            row.Cells.Add(ParentReport.GetHeaderCellForColumn("Lp"));
            row.Cells.Add(ParentReport.GetHeaderCellForColumn("Nazwa"));
            row.Cells.Add(ParentReport.GetHeaderCellForColumn("Ilosc"));
            row.Cells.Add(ParentReport.GetHeaderCellForColumn("Jm"));
            XRTableCell wBruttoCell = ParentReport.GetHeaderCellForColumn("CenaBrutto");
            row.Cells.Add(wBruttoCell);
            row.Cells.Add(ParentReport.GetHeaderCellForColumn("StawkaVat"));
            row.Cells.Add(ParentReport.GetHeaderCellForColumn("WartoscVat"));
            XRTableCell wVatCell = ParentReport.GetHeaderCellForColumn("WartoscBrutto");
            row.Cells.Add(wVatCell);
            lineTable.Rows.Add(row);
            row.SetColumnFill("Nazwa");
            lineTable.EndInit();
            GroupHeaderBand.Controls.Add(lineTable);

            // Sums the bound AktWartoscBrutto over each group and shows two decimals, e.g. rows
            // 24.60 and 10.00 give 34.60.
            XRSummary xrs = new XRSummary();
            xrs.Func = DevExpress.XtraReports.UI.SummaryFunc.Sum;
            xrs.Running = DevExpress.XtraReports.UI.SummaryRunning.Group;
            xrs.FormatString = "{0:n2}";

            XRTable lineTable2 = new XRTable();
            lineTable2.WidthF = PageUsableWidth;
            lineTable2.HeightF = 10;
            lineTable2.Borders = DevExpress.XtraPrinting.BorderSide.None;

            lineTable2.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DokumentXR.DEFAULTFONT);
            lineTable2.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);

            XRTableRow totalRow = new XRTableRow();
            totalRow.HeightF = 10;

            XRTableCell xctotal = new XRTableCell();
            xctotal.Text = "RAZEM:";
            xctotal.Borders = BorderSide.Right;
            xctotal.TextAlignment = TextAlignment.MiddleRight;
            // The label cell takes all the width to the left of the gross-value column, so the sum
            // sits under that column: a 700-wide table and an 80-wide column leave 620 for the
            // label.
            xctotal.WidthF = lineTable2.WidthF - (wVatCell.WidthF);
            xctotal.Padding = ParentReport._Style_DetailCell.Padding;
            XRTableCell wVatTotalCell = new XRTableCell();

            wVatTotalCell.DataBindings.Add("Text", this.DataSource, "AktWartoscBrutto");
            wVatTotalCell.Summary = xrs;            
            wVatTotalCell.Multiline = true;
            wVatTotalCell.Borders = BorderSide.Left | BorderSide.Bottom | BorderSide.Right;            
            wVatTotalCell.LeftF = wVatCell.LeftF;
            wVatTotalCell.WidthF = wVatCell.WidthF;
            wVatTotalCell.TextAlignment = TextAlignment.MiddleRight;            
            wVatTotalCell.Padding = ParentReport._Style_DetailCell.Padding;
            totalRow.Cells.Add(xctotal);
            totalRow.Cells.Add(wVatTotalCell);
            lineTable2.Rows.Add(totalRow);
            GroupFooterBand.Controls.Add(lineTable2);
        }

        /// <summary>
        /// Builds one detail table with two rows: a values row bound to the filtered positions and
        /// a description row bound to OpisDoPozycji.
        /// </summary>
        protected void MakeDetailBand()
        {
            CalculatedField calcField = new CalculatedField();
            CalculatedFields.Add(calcField);
            calcField.DataSource = this.DataSource;
            // Line gross value from the current quantity and the gross price, e.g. 2 × 12.30 =
            // 24.60.
            calcField.Expression = "[AktIlosc]*[CenaBrutto]";
            calcField.Name = "WartoscBruttoPo";
            CalculatedField calcField2 = new CalculatedField();
            CalculatedFields.Add(calcField2);
            calcField2.DataSource = this.DataSource;
            // VAT contained in the gross value, with the rate in percent: 24.60 × 23 / 123 = 4.60.
            calcField2.Expression = "(([AktIlosc]*[CenaBrutto]) * StawkaVAT_Wartosc)/(100+StawkaVAT_Wartosc)";
            calcField2.Name = "WartoscVatPo";
            _DetailBand.HeightF = 8;
            XtraReports.ExtendedXRTable detailTable = new XtraReports.ExtendedXRTable();
            detailTable.BeginInit();
            detailTable.WidthF = PageUsableWidth;
            detailTable.Borders = DevExpress.XtraPrinting.BorderSide.Bottom |
                      DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;

            detailTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
            detailTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);

            XtraReports.ExtendedXRTableRow xrTableRow2 = new XtraReports.ExtendedXRTableRow();
            xrTableRow2.HeightF = 8;

            XRTableCell xrTableCell2 = ParentReport.GetCellForColumn("Lp");
            // The Lp column shows the position's Id.
            xrTableCell2.DataBindings.Add("Text", this.DataSource, "Id");
            xrTableRow2.Cells.Add(xrTableCell2);

            XRTableCell xrTableCell3 = ParentReport.GetCellForColumn("Nazwa");
            xrTableRow2.Cells.Add(xrTableCell3);

            XRTableCell xrcIlosc = ParentReport.GetCellForColumn("Ilosc");
            xrcIlosc.DataBindings.Add(new XRBinding("Text", this.DataSource, "AktIlosc", DokumentXR.ILOSC_FORMAT));
            xrTableRow2.Cells.Add(xrcIlosc);

            XRTableCell xrTableCell6 = ParentReport.GetCellForColumn("Jm");
            xrTableRow2.Cells.Add(xrTableCell6);

            XRTableCell xrctbCena = ParentReport.GetCellForColumn("CenaBrutto");
            xrctbCena.DataBindings.Add(new XRBinding("Text", this.DataSource, "CenaBrutto"));
            xrTableRow2.Cells.Add(xrctbCena);

            XRTableCell xrTableCell9 = ParentReport.GetCellForColumn("StawkaVat");
            xrTableCell9.DataBindings.Add("Text", this.DataSource, "StawkaVAT_Nazwa");
            xrTableRow2.Cells.Add(xrTableCell9);

            XRTableCell xrcVat = ParentReport.GetCellForColumn("WartoscVat");
            xrcVat.DataBindings.Add(new XRBinding("Text", this.DataSource, "WartoscVatPo", "{0:n2}"));
            xrTableRow2.Cells.Add(xrcVat);

            XRTableCell xrcBrutto = ParentReport.GetCellForColumn("WartoscBrutto");
            xrcBrutto.DataBindings.Add(new XRBinding("Text", this.DataSource, "WartoscBruttoPo", "{0:n2}"));
            xrTableRow2.Cells.Add(xrcBrutto);

            XRTableRow xrRowDetailOpis = new XRTableRow();

            XRTableCell xrTableDetailOpis = new XRTableCell();
            xrTableDetailOpis.DataBindings.Add("Text", this.DataSource, "OpisDoPozycji");
            xrTableDetailOpis.Styles.Style = ParentReport._Style_DetailCell;
            // Turning off style priority for padding, font and back colour lets the values set
            // just below override the shared detail style.
            xrTableDetailOpis.StylePriority.UsePadding = false;
            xrTableDetailOpis.StylePriority.UseFont = false;
            xrTableDetailOpis.StylePriority.UseBackColor = false;

            xrTableDetailOpis.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
            xrTableDetailOpis.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);

            // Left padding adds the Lp column width to the style padding, so description text
            // starts past the Lp column; the int cast drops any fractional width.
            xrTableDetailOpis.Padding = new DevExpress.XtraPrinting.PaddingInfo(ParentReport._Style_DetailCell.Padding.Left + (int)xrTableCell2.WidthF, ParentReport._Style_DetailCell.Padding.Right, ParentReport._Style_DetailCell.Padding.Top, ParentReport._Style_DetailCell.Padding.Bottom);

            xrRowDetailOpis.Cells.Add(xrTableDetailOpis);
            // Starts hidden; only the formatting rule below can make it visible.
            xrRowDetailOpis.Visible = false;

            xrRowDetailOpis.HeightF = 5;

            FormattingRule rule = new FormattingRule();
            // The rule's visibility setting is True, so whenever the description is non-empty the
            // row is shown.
            rule.Condition = "Len(OpisDoPozycji)>0";
            rule.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            this.FormattingRuleSheet.Add(rule);
            xrRowDetailOpis.FormattingRules.Add(rule);


            detailTable.Rows.Add(xrTableRow2);
            xrTableRow2.SetColumnFill("Nazwa");
            detailTable.Rows.Add(xrRowDetailOpis);
            detailTable.EndInit();

            _DetailBand.Controls.Add(detailTable);

        }
    }
}
