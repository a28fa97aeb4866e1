/*
 * Prints a correction of a goods-issue document as a DevExpress report. Each position is shown as
 * a four-row block with the state before and after the correction, and an optional description
 * line follows it. The constructor binds the report to all of the document's positions and
 * switches two header and footer elements. BeforeStandardPanelsAdded then runs MakeNaglowekSuma,
 * which puts a nine-column header in the group header and a RAZEM total in the group footer. After
 * that it runs MakeDetailBand, which registers the calculated fields and fills the detail band.
 * The RAZEM cell sums WartoscBruttoZwrot, a field defined only in MakeDetailBand, so the two
 * methods depend on each other through that name.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje {

    /// <summary>
    /// DokumentXR zbudowany z panelow z DevExpressa
    /// Droga prostsza - budowa kontrolek w reporcie
    /// </summary>
    public class DokumentXR_KWZ : DokumentXR {
        //-----------------------------------------------------------------box-------------------------
        XRTable _HeaderTable = new XRTable();
        /// <summary>
        /// Positions table that MakeDetailBand fills and places in the detail band; it is created
        /// at declaration, so it exists before that method runs.
        /// </summary>
        XRTable _PozycjeTable = new XRTable();
        //-----------------------------------------------------------------CTOR------------------------
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="dokument">Dokument do drukowania</param>
        /// <param name="wzorzec">Wzorzec drukowania</param>
        public DokumentXR_KWZ(Common.Dokumenty.Dokument dokument, Common.Dokumenty.DokumentWzorzec wzorzec)
            : base(dokument, wzorzec) {
            ReportHeaderElements["OryginalKopia"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;          //domyslnie nie drukowany na kwitach
            // The calculated fields and the RAZEM binding read DataSource when they are created,
            // so it has to be assigned before the panel-building methods run.
            DataSource = Dokument.PozycjeDokumentu;

        } // public DokumentXR_KWZ
          //--------------------------------------------------protected--------------------------------------------
        #region overrides

        protected override void BeforeStandardPanelsAdded() {
            base.BeforeStandardPanelsAdded();
            // MakeNaglowekSuma binds the total to WartoscBruttoZwrot, and MakeDetailBand is where
            // that calculated field is added, so both calls are needed for the total to resolve.
            MakeNaglowekSuma();
            MakeDetailBand();
        }
        /// <summary>
        /// Dodaje pod numerem etykietę z numerem i datą korygowanego dowodu wydania
        /// </summary>
        protected override void AddSekcjaNaglowekUwagiPodNumerem() {
            base.AddSekcjaNaglowekUwagiPodNumerem();
            // The cast throws InvalidCastException for any Dokument that is not a
            // DokumentKorektaDowoduWydania, so this report only works for correction documents.
            Common.Dokumenty.Rodzaje.DokumentKorektaDowoduWydania kwz = (Common.Dokumenty.Rodzaje.DokumentKorektaDowoduWydania)Dokument;
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
                ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", "Do wydania " + kwz.KorygowanyDowodWydania.NumerPelny + " z dnia " + kwz.KorygowanyDowodWydania.DataWystawienia.ToString(Config.DateFormatDokument)));

        }
        /// <summary>
        /// Rysuje nagłówek tabeli pozycji oraz podsumowanie RAZEM w stopce grupy
        /// </summary>
        protected void MakeNaglowekSuma() {
            // A new table is created and added to GroupHeaderBand on every call, so each call adds
            // another header.
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = (float)PageUsableWidth;
            _HeaderTable.HeightF = 50f;
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);
            //
            _HeaderTable.BeginInit();
            // The nine header cells follow the same column order as every detail row built in
            // MakeDetailBand, which keeps the columns aligned vertically.
            ExtendedXRTableRow r1 = new ExtendedXRTableRow();
            r1.HeightF = 50f;
            //
            r1.Cells.Add(GetHeaderCellForColumn("Lp"));
            r1.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            r1.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            r1.Cells.Add(GetHeaderCellForColumn("Jm"));
            r1.Cells.Add(GetHeaderCellForColumn("PKWIU"));
            var endColumn = GetHeaderCellForColumn("CenaBrutto");
            r1.Cells.Add(endColumn);
            r1.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
            r1.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
            // The WartoscBrutto header cell is kept because the RAZEM row takes its width and
            // position from it.
            var endColumn1 = GetHeaderCellForColumn("WartoscBrutto");
            r1.Cells.Add(endColumn1);
            //
            _HeaderTable.Rows.Add(r1);
            // Nazwa is set as the fill column after the row is in the table, the same call that is
            // made on each detail row.
            r1.SetColumnFill("Nazwa");
            _HeaderTable.EndInit();
            //
            GroupHeaderBand.Controls.Add(_HeaderTable);

            // Podsumowanie dla RAZEM
            XRSummary _XRSummary_GroupFooter = new XRSummary();
            // The sum restarts for each group and prints with two decimals; for example, values
            // -20 and -5.5 print as -25.50, with separators following the current culture.
            _XRSummary_GroupFooter.Func = SummaryFunc.Sum;
            _XRSummary_GroupFooter.Running = SummaryRunning.Group;
            _XRSummary_GroupFooter.FormatString = "{0:n2}";
            //podsumowanie razem
            XRTable _SumyTable = new XRTable();
            _SumyTable.WidthF = (float)PageUsableWidth;
            _SumyTable.HeightF = 10f;
            _SumyTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            _SumyTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            _SumyTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);

            //
            XRTableRow r = new XRTableRow();
            r.HeightF = 10f;
            //
            XRTableCell c = new XRTableCell();
            c.Text = "RAZEM:";
            c.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            c.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // The label covers everything left of the WartoscBrutto column: with a 190-wide table
            // and a 25-wide column it is 165 wide, so the total cell lands under that column.
            c.WidthF = _SumyTable.WidthF - endColumn1.WidthF;
            c.Padding = _Style_DetailCell.Padding;

            XRTableCell cw = new XRTableCell();
            // This is bound to the calculated field -1 * Zwrot * CenaBrutto and summed per group,
            // so a position with Zwrot 2 at CenaBrutto 10 adds -20 to the total.
            cw.DataBindings.Add("Text", base.DataSource, "WartoscBruttoZwrot");
            cw.Summary = _XRSummary_GroupFooter;
            cw.Multiline = true;
            cw.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            cw.LeftF = endColumn1.LeftF;
            cw.WidthF = endColumn1.WidthF;
            cw.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            cw.Padding = _Style_DetailCell.Padding;
            //
            r.Cells.Add(c);
            r.Cells.Add(cw);
            _SumyTable.Rows.Add(r);
            GroupFooterBand.Controls.Add(_SumyTable);
        }//protected void MakeNaglowekSuma(

        /// <summary>
        /// Rysuje Detail band - tworzy tabele pozycji ze stanem przed i po korekcie oraz wierszem opisu
        /// </summary>
        protected void MakeDetailBand() {
            #region Wartosci obliczeniowe i styl pozycji
            #region lokalne obliczeniowe wartosci

            // Six calculated fields derive the before and after figures, each on the same
            // DataSource. For example, with AktIlosc 3, Zwrot 2 and CenaBrutto 10: IloscPrzed is
            // 5, WartoscBruttoPrzed is 50, WartoscBruttoPo is 30 and WartoscBruttoZwrot is -20.
            CalculatedField cf1 = new CalculatedField();
            ((System.Collections.ObjectModel.Collection<DevExpress.XtraReports.UI.CalculatedField>)(this.CalculatedFields)).Add(cf1);
            ((DevExpress.XtraReports.UI.DataContainerComponent)(cf1)).DataSource = DataSource;
            cf1.Expression = "[Zwrot]+[AktIlosc]";
            cf1.Name = "IloscPrzed";

            CalculatedField cf2 = new CalculatedField();
            ((System.Collections.ObjectModel.Collection<DevExpress.XtraReports.UI.CalculatedField>)(this.CalculatedFields)).Add(cf2);
            ((DevExpress.XtraReports.UI.DataContainerComponent)(cf2)).DataSource = DataSource;
            cf2.Expression = "([Zwrot]+[AktIlosc])*[CenaBrutto]";
            cf2.Name = "WartoscBruttoPrzed";

            CalculatedField cf3 = new CalculatedField();
            ((System.Collections.ObjectModel.Collection<DevExpress.XtraReports.UI.CalculatedField>)(this.CalculatedFields)).Add(cf3);
            ((DevExpress.XtraReports.UI.DataContainerComponent)(cf3)).DataSource = DataSource;
            cf3.Expression = "[AktIlosc]*[CenaBrutto]";
            cf3.Name = "WartoscBruttoPo";

            CalculatedField cf4 = new CalculatedField();
            ((System.Collections.ObjectModel.Collection<DevExpress.XtraReports.UI.CalculatedField>)(this.CalculatedFields)).Add(cf4);
            ((DevExpress.XtraReports.UI.DataContainerComponent)(cf4)).DataSource = DataSource;
            cf4.Expression = "-1 * [Zwrot]*[CenaBrutto]";
            cf4.Name = "WartoscBruttoZwrot";

            CalculatedField cf5 = new CalculatedField();
            ((System.Collections.ObjectModel.Collection<DevExpress.XtraReports.UI.CalculatedField>)(this.CalculatedFields)).Add(cf5);
            ((DevExpress.XtraReports.UI.DataContainerComponent)(cf5)).DataSource = DataSource;
            // VAT is taken out of a gross amount as gross*rate/(100+rate); at a rate of 23, a
            // gross of 123 gives 123*23/123 = 23.
            cf5.Expression = "((([Zwrot]+[AktIlosc])*[CenaBrutto]) * StawkaVAT_Wartosc)/(100+StawkaVAT_Wartosc)";
            cf5.Name = "WartoscVatPrzed";

            CalculatedField cf6 = new CalculatedField();
            ((System.Collections.ObjectModel.Collection<DevExpress.XtraReports.UI.CalculatedField>)(this.CalculatedFields)).Add(cf6);
            ((DevExpress.XtraReports.UI.DataContainerComponent)(cf6)).DataSource = DataSource;
            cf6.Expression = "(([AktIlosc]*[CenaBrutto]) * StawkaVAT_Wartosc)/(100+StawkaVAT_Wartosc)";
            cf6.Name = "WartoscVatPo";


            // This copy of the detail style keeps only the left and right borders, so the stacked
            // rows of one position read as continuous columns; text alignment and font are reset
            // so the style does not impose them.
            XRControlStyle _Style_DetailCellEx = new XRControlStyle(_Style_DetailCell);
            ((DevExpress.XtraReports.UI.XRControlStyle)(_Style_DetailCellEx)).Borders = BorderSide.Left | BorderSide.Right;
            ((DevExpress.XtraReports.UI.XRControlStyle)(_Style_DetailCellEx)).Name = "_inlineStyle";
            ((DevExpress.XtraReports.UI.XRControlStyle)(_Style_DetailCellEx)).ResetTextAlignment();
            ((DevExpress.XtraReports.UI.XRControlStyle)(_Style_DetailCellEx)).ResetFont();
            // The style is registered in the StyleSheet because the detail cells reference it.
            StyleSheet.Add(_Style_DetailCellEx);
            #endregion

            #region Tabela detailband
            _DetailBand.HeightF = 8f;
            //
            _PozycjeTable.BeginInit();
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);
            _PozycjeTable.WidthF = (float)PageUsableWidth;
            //
            ExtendedXRTableRow r1 = new ExtendedXRTableRow();
            r1.HeightF = 8f;
            ExtendedXRTableRow r2 = new ExtendedXRTableRow();
            r2.HeightF = 8f;
            ExtendedXRTableRow r3 = new ExtendedXRTableRow();
            r3.HeightF = 8f;
            ExtendedXRTableRow r4 = new ExtendedXRTableRow();
            r4.HeightF = 8f;
            //
            XRTableCell c11 = GetCellForColumn("Lp", _Style_DetailCellEx);
            r1.Cells.Add(c11);
            r2.Cells.Add(GetEmptyCellForColumn("Lp", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("Lp", _Style_DetailCellEx));
            r4.Cells.Add(GetEmptyCellForColumn("Lp", null));

            var e12 = GetEmptyCellForColumn("Nazwa", _Style_DetailCellEx);
            // The label text sits in the Nazwa column, which is the only wide column.
            e12.Text = "JEST NA DOKUMENCIE KORYGOWANYM";
            r1.Cells.Add(e12);
            r2.Cells.Add(GetCellForColumn("Nazwa", _Style_DetailCellEx));
            var e32 = GetEmptyCellForColumn("Nazwa", _Style_DetailCellEx);
            e32.Text = "MA BYĆ PO KOREKCIE";
            r3.Cells.Add(e32);
            r4.Cells.Add(GetCellForColumn("Nazwa", null));

            r1.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("IloscPrzedKorekta", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", _Style_DetailCellEx));
            // r4 uses the overload without a style argument for the after-correction quantity.
            r4.Cells.Add(GetCellForColumn("IloscPoKorekcie"));

            r1.Cells.Add(GetEmptyCellForColumn("Jm", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("Jm", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("Jm", _Style_DetailCellEx));
            r4.Cells.Add(GetCellForColumn("Jm", null));

            r1.Cells.Add(GetEmptyCellForColumn("PKWIU", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("PKWIU", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("PKWIU", _Style_DetailCellEx));
            r4.Cells.Add(GetCellForColumn("PKWIU", null));

            var endColumn = GetCellForColumn("CenaBrutto");
            r1.Cells.Add(GetEmptyCellForColumn("CenaBrutto", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("CenaBrutto", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("CenaBrutto", _Style_DetailCellEx));
            r4.Cells.Add(GetCellForColumn("CenaBrutto", null));

            r1.Cells.Add(GetEmptyCellForColumn("StawkaVat", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("StawkaVat", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("StawkaVat", _Style_DetailCellEx));
            r4.Cells.Add(GetCellForColumn("StawkaVat", null));

            // Every row keeps the header's nine-column order, so each cell stays under its header
            // column.
            r1.Cells.Add(GetEmptyCellForColumn("WartoscVatPrzedKorekta", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("WartoscVatPrzedKorekta", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("WartoscVatPoKorekcie", _Style_DetailCellEx));
            r4.Cells.Add(GetCellForColumn("WartoscVatPoKorekcie"));

            var endColumn1 = GetCellForColumn("WartoscBruttoPrzedKorekta");
            r1.Cells.Add(GetEmptyCellForColumn("WartoscBruttoPrzedKorekta", _Style_DetailCellEx));
            r2.Cells.Add(GetCellForColumn("WartoscBruttoPrzedKorekta", _Style_DetailCellEx));
            r3.Cells.Add(GetEmptyCellForColumn("WartoscBruttoPoKorekcie", _Style_DetailCellEx));
            r4.Cells.Add(GetCellForColumn("WartoscBruttoPoKorekcie"));

            //
            _PozycjeTable.Rows.Add(r1);
            _PozycjeTable.Rows.Add(r2);
            _PozycjeTable.Rows.Add(r3);
            _PozycjeTable.Rows.Add(r4);
            // The fill column is set on every row after all of them are in the table, so the four
            // rows treat Nazwa the same way.
            r1.SetColumnFill("Nazwa");
            r2.SetColumnFill("Nazwa");
            r3.SetColumnFill("Nazwa");
            r4.SetColumnFill("Nazwa");

            // The description row is a single cell spanning the table, shown only when the
            // position has a description.
            XRTableRow r = new XRTableRow();
            XRTableCell cr = new XRTableCell();
            cr.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            cr.Styles.Style = _Style_DetailCell;
            cr.StylePriority.UsePadding = false;
            cr.StylePriority.UseFont = false;
            cr.StylePriority.UseBackColor = false;
            cr.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cr.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);
            // The left padding adds the Lp cell width so the text starts under Nazwa; for example,
            // padding 2 and an Lp width of 30.7 give 32, because the cast truncates.
            cr.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)c11.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            r.Cells.Add(cr);
            // The row is hidden by default; the rule below turns it visible, so an empty
            // description leaves no gap.
            r.Visible = false;
            r.HeightF = 5f;
            //
            FormattingRule changestyle = new FormattingRule();
            // The rule must also be in FormattingRuleSheet, besides the row's own rule list.
            changestyle.Condition = "Len(OpisDoPozycji)>0";
            changestyle.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            FormattingRuleSheet.Add(changestyle);
            r.FormattingRules.Add(changestyle);
            _PozycjeTable.Rows.Add(r);

            _PozycjeTable.EndInit();


            // The table is added to the band once and repeats for every position in DataSource.
            _DetailBand.Controls.Add(_PozycjeTable);
            #endregion
            #endregion
        }//protected void MakeDetailBand()



        #endregion overrides


    } //public class DokumentXR_KWZ {


}
