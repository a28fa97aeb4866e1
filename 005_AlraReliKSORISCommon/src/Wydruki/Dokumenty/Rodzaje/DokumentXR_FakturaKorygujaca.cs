/*
 * Lays out the printed form of a corrective VAT invoice on top of the DokumentXR base report, and
 * binds it only to the document positions whose gross price is above zero. When
 * BeforeStandardPanelsAdded runs, it builds the column header row with a grouped gross total
 * first, and then the detail band. Each position prints as four stacked rows: a grey "before"
 * caption, the values before correction, a grey "after" caption and the values after correction.
 * An optional description row follows. The report also registers calculated fields that derive
 * before and after quantities and amounts from Zwrot, AktIlosc, CenaBrutto and the VAT rate, and
 * the footer total sums one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    /// <summary>
    /// Print report for a corrective invoice; the bound Dokument must be a
    /// DokumentFakturaKorygujacaVat, because the header section casts to that type.
    /// </summary>
    public class DokumentXR_FakturaKorygujaca : DokumentXR
    {
        /// <summary>
        /// Column header table placed in GroupHeaderBand; MakeNaglowekSuma replaces the instance
        /// created in the constructor.
        /// </summary>
        private XRTable _HeaderTable;

        /// <summary>
        /// Detail table holding the four rows per position plus the description row; it is created
        /// in the constructor and filled by MakeDetailBand.
        /// </summary>
        private XRTable _PozycjeTable;

        public DokumentXR_FakturaKorygujaca(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            _HeaderTable = new XRTable();
            _PozycjeTable = new XRTable();
            // Turns on the original/copy marker in the report header and the per-rate VAT summary
            // in the footer.
            ReportHeaderElements["OryginalKopia"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = true;
            // Where is lazy, so the filter runs each time the report enumerates the data source
            // and does not copy the positions; positions with CenaBrutto of zero or below never
            // print and never enter the footer total.
            DataSource = ((IEnumerable<DokumentPozycja>)Dokument.PozycjeDokumentu).Where((DokumentPozycja p) => p.CenaBrutto > 0m);
        }

        protected override void BeforeStandardPanelsAdded()
        {
            // The base step runs first, then the header and total, then the detail band; the total
            // cell binds to WartoscBruttoZwrot, the calculated field that MakeDetailBand
            // registers.
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }

        protected override void AddSekcjaNaglowekUwagiPodNumerem()
        {
            base.AddSekcjaNaglowekUwagiPodNumerem();
            // A direct cast, so any other document type throws InvalidCastException here.
            DokumentFakturaKorygujacaVat dokumentFakturaKorygujacaVat = (DokumentFakturaKorygujacaVat)base.Dokument;
            // The label is hidden only when the template explicitly turns this element off,
            // because the visibility default is true.
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                // The label reads "Do faktury ", then the original invoice's full number, then " z
                // dnia " and its issue date in Config.DateFormatDokument.
                ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", "Do faktury " + dokumentFakturaKorygujacaVat.FakturaOryginalna.NumerPelny + " z dnia " + dokumentFakturaKorygujacaVat.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument)));
            }
        }

        /// <summary>
        /// Builds the column header row in GroupHeaderBand and a one-row "RAZEM" total in
        /// GroupFooterBand, with the total cell aligned under the gross value column.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = (float)PageUsableWidth;
            _HeaderTable.HeightF = 50f;
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);
            _HeaderTable.BeginInit();
            XtraReports.ExtendedXRTableRow extendedXRTableRow = new XtraReports.ExtendedXRTableRow();
            extendedXRTableRow.HeightF = 50f;
            extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("Lp"));
            extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("Jm"));
            // This is the same setting that MakeDetailBand reads, so the header and the detail
            // columns line up: the fifth column is either the net price or PKWIU, never both.
            if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto"))
            {
                extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("CenaNetto"));
            }
            else
            {
                extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("PKWIU"));
            }

            XRTableCell hc = GetHeaderCellForColumn("CenaBrutto");
            extendedXRTableRow.Cells.Add(hc);
            extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            extendedXRTableRow.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            // The gross value header cell is kept so that the footer sum cell can copy its
            // position and width.
            XRTableCell hc1 = GetHeaderCellForColumn("WartoscBrutto");
            extendedXRTableRow.Cells.Add(hc1);
            _HeaderTable.Rows.Add(extendedXRTableRow);
            // Called only once every cell is present and the row is already in the table.
            extendedXRTableRow.SetColumnFill("Nazwa");
            _HeaderTable.EndInit();
            GroupHeaderBand.Controls.Add(_HeaderTable);
            // The sum restarts for each group and is printed with two decimals and group
            // separators through "{0:n2}".
            XRSummary summary = new XRSummary();
            summary.Func = SummaryFunc.Sum;
            summary.Running = SummaryRunning.Group;
            summary.FormatString = "{0:n2}";
            XRTable sumaTable = new XRTable();
            sumaTable.WidthF = (float)PageUsableWidth;
            sumaTable.HeightF = 10f;
            sumaTable.Borders = BorderSide.None;
            sumaTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DokumentXR.DEFAULTFONT);
            sumaTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);
            XRTableRow sumaRow = new XRTableRow();
            sumaRow.HeightF = 10f;
            XRTableCell razemCell = new XRTableCell();
            razemCell.Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:");
            razemCell.Borders = BorderSide.Right;
            razemCell.TextAlignment = TextAlignment.MiddleRight;
            // The label takes all width except the gross column; for example, a usable width of
            // 190 and a gross column of 25 leave a 165-wide label with the sum cell to its right.
            razemCell.WidthF = sumaTable.WidthF - hc1.WidthF;
            razemCell.Padding = _Style_DetailCell.Padding;
            XRTableCell sumaCell = new XRTableCell();
            // Summing WartoscBruttoZwrot gives the group's gross change; positions returning 2 at
            // 12.30 and 1 at 5.00 give -24.60 and -5.00, a total of -29.60.
            sumaCell.DataBindings.Add("Text", base.DataSource, "WartoscBruttoZwrot");
            sumaCell.Summary = summary;
            sumaCell.Multiline = true;
            sumaCell.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            sumaCell.LeftF = hc1.LeftF;
            sumaCell.WidthF = hc1.WidthF;
            sumaCell.TextAlignment = TextAlignment.MiddleRight;
            sumaCell.Padding = _Style_DetailCell.Padding;
            sumaRow.Cells.Add(razemCell);
            sumaRow.Cells.Add(sumaCell);
            sumaTable.Rows.Add(sumaRow);
            GroupFooterBand.Controls.Add(sumaTable);
        }

        /// <summary>
        /// Registers the calculated fields and two cell styles, then builds the four data and
        /// caption rows and the description row, all sharing the columns of the header row.
        /// </summary>
        protected void MakeDetailBand()
        {
            CalculatedField iloscPrzed = new CalculatedField();
            base.CalculatedFields.Add(iloscPrzed);
            iloscPrzed.DataSource = base.DataSource;
            // Quantity before correction is the returned quantity plus the current one; for
            // example, Zwrot 1 and AktIlosc 3 give 4.
            iloscPrzed.Expression = "[Zwrot]+[AktIlosc]";
            iloscPrzed.Name = "IloscPrzed";
            CalculatedField wartoscBruttoPrzed = new CalculatedField();
            base.CalculatedFields.Add(wartoscBruttoPrzed);
            wartoscBruttoPrzed.DataSource = base.DataSource;
            // With CenaBrutto 10, the same example gives 40 before, 30 after and -10 returned, so
            // the before value minus the after value always equals the negated return value.
            wartoscBruttoPrzed.Expression = "([Zwrot]+[AktIlosc])*[CenaBrutto]";
            wartoscBruttoPrzed.Name = "WartoscBruttoPrzed";
            CalculatedField wartoscBruttoPo = new CalculatedField();
            base.CalculatedFields.Add(wartoscBruttoPo);
            wartoscBruttoPo.DataSource = base.DataSource;
            wartoscBruttoPo.Expression = "[AktIlosc]*[CenaBrutto]";
            wartoscBruttoPo.Name = "WartoscBruttoPo";
            CalculatedField wartoscBruttoZwrot = new CalculatedField();
            base.CalculatedFields.Add(wartoscBruttoZwrot);
            wartoscBruttoZwrot.DataSource = base.DataSource;
            // The -1 makes returns negative, so the footer sum shows a decrease as a negative
            // gross amount.
            wartoscBruttoZwrot.Expression = "-1 * [Zwrot]*[CenaBrutto]";
            wartoscBruttoZwrot.Name = "WartoscBruttoZwrot";
            CalculatedField wartoscVatPrzed = new CalculatedField();
            base.CalculatedFields.Add(wartoscVatPrzed);
            wartoscVatPrzed.DataSource = base.DataSource;
            // VAT is taken out of a gross amount as gross × rate / (100 + rate), with the rate in
            // percent; for example, gross 123 at rate 23 gives 23.
            wartoscVatPrzed.Expression = "((([Zwrot]+[AktIlosc])*[CenaBrutto]) * StawkaVAT_Wartosc)/(100+StawkaVAT_Wartosc)";
            wartoscVatPrzed.Name = "WartoscVatPrzed";
            CalculatedField wartoscVatPo = new CalculatedField();
            base.CalculatedFields.Add(wartoscVatPo);
            wartoscVatPo.DataSource = base.DataSource;
            // This is the same extraction applied to the after-correction gross amount, AktIlosc ×
            // CenaBrutto.
            wartoscVatPo.Expression = "(([AktIlosc]*[CenaBrutto]) * StawkaVAT_Wartosc)/(100+StawkaVAT_Wartosc)";
            wartoscVatPo.Name = "WartoscVatPo";
            // A copy of the detail cell style that keeps only the left and right borders, so
            // stacked rows of one position show no lines between them; alignment and font are
            // reset, so cells using it do not take those from the style.
            XRControlStyle inlineStyle = new XRControlStyle(_Style_DetailCell);
            inlineStyle.Borders = BorderSide.Left | BorderSide.Right;
            inlineStyle.Name = "_inlineStyle";
            inlineStyle.ResetTextAlignment();
            inlineStyle.ResetFont();
            base.StyleSheet.Add(inlineStyle);
            // Inherits the side borders and padding of inlineStyle and adds white bold 8-point
            // text on grey, left aligned, for the caption rows.
            XRControlStyle greyStyle = new XRControlStyle(inlineStyle);
            greyStyle.Name = "_greyStyle";
            greyStyle.ForeColor = System.Drawing.Color.White;
            greyStyle.BackColor = System.Drawing.Color.Gray;
            greyStyle.Font = new System.Drawing.Font(ExtendedXtraReport.FONTFAMILY, 8f, System.Drawing.FontStyle.Bold);
            greyStyle.TextAlignment = TextAlignment.MiddleLeft;
            base.StyleSheet.Add(greyStyle);
            // The band and each of the four rows are 8 units high.
            _DetailBand.HeightF = 8f;
            _PozycjeTable.BeginInit();
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);
            _PozycjeTable.WidthF = (float)PageUsableWidth;
            XtraReports.ExtendedXRTableRow extendedXRTableRow = new XtraReports.ExtendedXRTableRow();
            extendedXRTableRow.HeightF = 8f;
            XtraReports.ExtendedXRTableRow extendedXRTableRow2 = new XtraReports.ExtendedXRTableRow();
            extendedXRTableRow2.HeightF = 8f;
            XtraReports.ExtendedXRTableRow extendedXRTableRow3 = new XtraReports.ExtendedXRTableRow();
            extendedXRTableRow3.HeightF = 8f;
            XtraReports.ExtendedXRTableRow extendedXRTableRow4 = new XtraReports.ExtendedXRTableRow();
            extendedXRTableRow4.HeightF = 8f;
            // The Lp cell is kept because its width later sets the indent of the description row.
            XRTableCell lpCell = GetCellForColumn("Lp", inlineStyle);
            extendedXRTableRow.Cells.Add(lpCell);
            // Only the first row shows the ordinal; the Lp cells below it stay blank.
            extendedXRTableRow2.Cells.Add(GetEmptyCellForColumn("Lp", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("Lp", inlineStyle));
            extendedXRTableRow4.Cells.Add(GetEmptyCellForColumn("Lp", null));
            // The captions sit in the Nazwa column, and every other cell of a caption row is a
            // blank grey cell.
            XRTableCell emptyCellForColumn = GetEmptyCellForColumn("Nazwa", greyStyle);
            emptyCellForColumn.Text = WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_jest", "JEST NA DOKUMENCIE KORYGOWANYM");
            extendedXRTableRow.Cells.Add(emptyCellForColumn);
            extendedXRTableRow2.Cells.Add(GetCellForColumn("Nazwa", inlineStyle));
            XRTableCell emptyCellForColumn2 = GetEmptyCellForColumn("Nazwa", greyStyle);
            emptyCellForColumn2.Text = WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_ma_byc", "MA BYĆ PO KOREKCIE");
            emptyCellForColumn2.BackColor = System.Drawing.Color.Gray;
            extendedXRTableRow3.Cells.Add(emptyCellForColumn2);
            extendedXRTableRow4.Cells.Add(GetCellForColumn("Nazwa", null));
            // The quantity column shows the before value in row 2 and the after value in row 4.
            extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", greyStyle));
            extendedXRTableRow2.Cells.Add(GetCellForColumn("IloscPrzedKorekta", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", greyStyle));
            extendedXRTableRow4.Cells.Add(GetCellForColumn("IloscPoKorekcie"));
            extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("Jm", greyStyle));
            extendedXRTableRow2.Cells.Add(GetCellForColumn("Jm", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("Jm", greyStyle));
            extendedXRTableRow4.Cells.Add(GetCellForColumn("Jm", null));
            if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto"))
            {
                extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("CenaNetto", greyStyle));
                extendedXRTableRow2.Cells.Add(GetCellForColumn("CenaNetto", inlineStyle));
                extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("CenaNetto", greyStyle));
                extendedXRTableRow4.Cells.Add(GetCellForColumn("CenaNetto", null));
            }
            else
            {
                extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("PKWIU", greyStyle));
                extendedXRTableRow2.Cells.Add(GetCellForColumn("PKWIU", inlineStyle));
                extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("PKWIU", greyStyle));
                extendedXRTableRow4.Cells.Add(GetCellForColumn("PKWIU", null));
            }

            GetCellForColumn("CenaBrutto");
            extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("CenaBrutto", greyStyle));
            extendedXRTableRow2.Cells.Add(GetCellForColumn("CenaBrutto", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("CenaBrutto", greyStyle));
            extendedXRTableRow4.Cells.Add(GetCellForColumn("CenaBrutto", null));
            extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("StawkaVat", greyStyle));
            extendedXRTableRow2.Cells.Add(GetCellForColumn("StawkaVat", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("StawkaVat", greyStyle));
            extendedXRTableRow4.Cells.Add(GetCellForColumn("StawkaVat", null));
            // In each caption row, the empty cells take the column name of the data row beneath
            // them, which is why row 3 switches to the PoKorekcie names.
            extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("WartoscVatPrzedKorekta", greyStyle));
            extendedXRTableRow2.Cells.Add(GetCellForColumn("WartoscVatPrzedKorekta", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("WartoscVatPoKorekcie", greyStyle));
            extendedXRTableRow4.Cells.Add(GetCellForColumn("WartoscVatPoKorekcie"));
            GetCellForColumn("WartoscBruttoPrzedKorekta");
            extendedXRTableRow.Cells.Add(GetEmptyCellForColumn("WartoscBruttoPrzedKorekta", greyStyle));
            extendedXRTableRow2.Cells.Add(GetCellForColumn("WartoscBruttoPrzedKorekta", inlineStyle));
            extendedXRTableRow3.Cells.Add(GetEmptyCellForColumn("WartoscBruttoPoKorekcie", greyStyle));
            extendedXRTableRow4.Cells.Add(GetCellForColumn("WartoscBruttoPoKorekcie"));
            // The row order gives the printed sequence: before caption, before values, after
            // caption, after values.
            _PozycjeTable.Rows.Add(extendedXRTableRow);
            _PozycjeTable.Rows.Add(extendedXRTableRow2);
            _PozycjeTable.Rows.Add(extendedXRTableRow3);
            _PozycjeTable.Rows.Add(extendedXRTableRow4);
            // Each of the four rows gets the same SetColumnFill call on Nazwa, after it has been
            // added to the table.
            extendedXRTableRow.SetColumnFill("Nazwa");
            extendedXRTableRow2.SetColumnFill("Nazwa");
            extendedXRTableRow3.SetColumnFill("Nazwa");
            extendedXRTableRow4.SetColumnFill("Nazwa");
            XRTableRow opisRow = new XRTableRow();
            XRTableCell opisCell = new XRTableCell();
            opisCell.DataBindings.Add("Text", base.DataSource, "OpisDoPozycji");
            opisCell.Styles.Style = _Style_DetailCell;
            // With StylePriority turned off for padding, font and back color, the values set below
            // override _Style_DetailCell.
            opisCell.StylePriority.UsePadding = false;
            opisCell.StylePriority.UseFont = false;
            opisCell.StylePriority.UseBackColor = false;
            opisCell.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
            opisCell.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);
            // The left padding adds the Lp column width so the description starts under Nazwa; for
            // example, a padding of 2 and an Lp width of 10.6 give 12, because the cast drops the
            // fraction.
            opisCell.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)lpCell.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            opisRow.Cells.Add(opisCell);
            // The row is hidden by default, and opisRule shows it only for positions whose
            // OpisDoPozycji has a length above zero.
            opisRow.Visible = false;
            opisRow.HeightF = 5f;
            FormattingRule opisRule = new FormattingRule();
            opisRule.Condition = "Len(OpisDoPozycji)>0";
            opisRule.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            // The rule is both registered in the report's FormattingRuleSheet and attached to the
            // row.
            base.FormattingRuleSheet.Add(opisRule);
            opisRow.FormattingRules.Add(opisRule);
            _PozycjeTable.Rows.Add(opisRow);
            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);
        }
    }
}
