/*
 * Prints a free receipt as a DevExpress report that lists only the positions whose WartoscBrutto
 * is zero. The constructor turns off original/copy marking, the VAT summary, the payment panel,
 * the payment form and the contractor panel, turns on the ticket specification, and filters the
 * data source. BeforeStandardPanelsAdded then adds a four-column header (Lp, Nazwa, Ilosc, Jm) to
 * the group header. It also adds a detail table with one data row per position and an optional
 * description row. Unlike the correction report, it has no summary row and no calculated fields.
 */
using System.Linq;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje {

    /// <summary>
    /// DokumentXR zbudowany z panelow z DevExpressa
    /// Droga prostsza - budowa kontrolek w reporcie
    /// </summary>
    public class DokumentXR_ParagonBezplatny : DokumentXR {
        #region --------------------------------------- Vars ----------------------------------------
        //box
        XRTable _HeaderTable;
        /// <summary>
        /// This table is created in the constructor and filled by MakeDetailBand.
        /// </summary>
        XRTable _PozycjeTable;
        #endregion -------------------------------------- Vars ----------------------------------------
        #region --------------------------------------- Routine -------------------------------------
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="dokument">Dokument do drukowania</param>
        /// <param name="wzorzec">Wzorzec drukowania</param>
        public DokumentXR_ParagonBezplatny(Common.Dokumenty.Dokument dokument, Common.Dokumenty.DokumentWzorzec wzorzec)
          : base(dokument, wzorzec) {
            _HeaderTable = new XRTable();
            _PozycjeTable = new XRTable();

            ReportHeaderElements["OryginalKopia"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
            ReportFooterElements["DoZaplatyPanel"] = false;
            ReportHeaderElements["FormaPlatnosci"] = false;
            ReportHeaderElements["Kontrahent"] = false;

            // The filter is a deferred LINQ query that keeps only positions with WartoscBrutto
            // exactly 0; if none match, the report has no detail rows.
            DataSource = Dokument.PozycjeDokumentu
              .Where(p => p.WartoscBrutto == 0);
        } // public DokumentXR_ParagonBezplatny
        #endregion -------------------------------------- Routine -------------------------------------
        #region --------------------------------------- overrides Routine -------------------------------------
        #region overrides

        protected override void BeforeStandardPanelsAdded() {
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }//protected overrides void BeforeStandardPanelsAdded() {
        /// <summary>
        /// Rysuje nagłówek tabeli pozycji
        /// </summary>
        protected void MakeNaglowekSuma() {
            // This replaces the table created in the constructor, and each call adds another
            // header table to GroupHeaderBand.
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = (float)PageUsableWidth;
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);
            _HeaderTable.HeightF = 40f;
            //
            var r1 = new ExtendedXRTableRow();
            r1.HeightF = 40f;
            _HeaderTable.BeginInit();
            //
            r1.Cells.Add(GetHeaderCellForColumn("Lp"));
            var endColumn = GetHeaderCellForColumn("Nazwa");
            r1.Cells.Add(endColumn);
            r1.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            r1.Cells.Add(GetHeaderCellForColumn("Jm"));
            //
            _HeaderTable.Rows.Add(r1);
            r1.SetColumnFill("Nazwa");
            _HeaderTable.EndInit();
            //
            GroupHeaderBand.Controls.Add(_HeaderTable);
        }//protected void MakeNaglowekSuma(
         /// <summary>
         /// Rysuje Detail band - tworzy tabele pozycji z wierszem opisu
         /// </summary>
        protected void MakeDetailBand() {
            _DetailBand.HeightF = 1;
            _PozycjeTable.BeginInit();
            // The width is page width minus both margins, while the header table uses
            // PageUsableWidth.
            _PozycjeTable.WidthF = PageWidth - Margins.Left - Margins.Right;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);
            //
            ExtendedXRTableRow r1 = new ExtendedXRTableRow();
            r1.HeightF = 1f;
            //
            XRTableCell c11 = GetCellForColumn("Lp");
            r1.Cells.Add(c11);
            r1.Cells.Add(GetCellForColumn("Nazwa"));
            r1.Cells.Add(GetCellForColumn("Ilosc"));
            r1.Cells.Add(GetCellForColumn("Jm"));
            //
            XRTableRow r = new XRTableRow();
            XRTableCell cr = new XRTableCell();
            cr.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            cr.Styles.Style = _Style_DetailCell;
            cr.StylePriority.UsePadding = false;
            cr.StylePriority.UseFont = false;
            cr.StylePriority.UseBackColor = false;
            cr.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cr.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);
            cr.Padding = new DevExpress.XtraPrinting.PaddingInfo(_Style_DetailCell.Padding.Left + (int)c11.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            r.Cells.Add(cr);
            // The row is hidden unless the rule sees a non-empty description.
            r.Visible = false;
            r.HeightF = 5f;
            //
            FormattingRule changestyle = new FormattingRule();
            changestyle.Condition = "Len(OpisDoPozycji)>0";
            changestyle.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            FormattingRuleSheet.Add(changestyle);
            r.FormattingRules.Add(changestyle);
            //
            _PozycjeTable.Rows.Add(r1);
            // Nazwa is set as the fill column after r1 is in the table, as in the header.
            r1.SetColumnFill("Nazwa");
            _PozycjeTable.Rows.Add(r);
            //
            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);
        }//protected void MakeDetailBand()



        #endregion overrides
        #endregion -------------------------------------- overrides Routine -------------------------------------
    } //public class DokumentXR_ParagonBezplatny {


}
