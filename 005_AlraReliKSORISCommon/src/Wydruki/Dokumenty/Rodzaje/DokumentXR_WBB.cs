/*
 * Builds the printed layout for a ticket-issue document, with one table row per document item. The
 * constructor turns off the VAT-rate summary footer element and binds the report to
 * Dokument.PozycjeDokumentu. BeforeStandardPanelsAdded then adds a heading table to the group
 * header band and an item table to the detail band. Both tables list the same five columns in the
 * same order, so headings and values line up. Fonts and fills come from the template entries under
 * "pozycje".
 */
namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    using System.Drawing;
    using DevExpress.XtraReports.UI;
    using AlraRel.iKSORIS.Common;
    using AlraRel.iKSORIS.Common.Dokumenty;
    using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
    using AlraRel.iKSORIS.Common.XtraReports;
    
    /// <summary>
    /// Wystawienie biletów
    /// </summary>
    public class DokumentXR_WBB : DokumentXR
    {
        #region Strukturalne obiekty
        private XRTable _HeaderTable = new XRTable();
        private XRTable _PozycjeTable = new XRTable();
        #endregion

        #region Konstruktory
        /// <summary>
        /// Every bound cell built later reads its fields from the items in
        /// Dokument.PozycjeDokumentu, the data source set here.
        /// </summary>
        public DokumentXR_WBB(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            //ukryj dodatkowe elementy
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            
            //binding datasource
            DataSource = Dokument.PozycjeDokumentu;
        }
        #endregion

        #region Overridy
        /// <summary>
        /// The base steps run first, then the heading table is built before the item table.
        /// </summary>
        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();

            this.MakeNaglowekSuma();
            this.MakeDetailBand();
        }

        /// <summary>
        /// Creates a fresh 40-unit-high heading table as wide as the usable page, holding a single
        /// row of five column headings.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);

            var headerRow1 = new ExtendedXRTableRow() { HeightF = 40 };
            _HeaderTable.BeginInit();

            headerRow1.Cells.Add(GetHeaderCellForColumn("Lp"));
            var cNazwa = GetHeaderCellForColumn("Nazwa");
            headerRow1.Cells.Add(cNazwa);
            headerRow1.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("Jm"));
            headerRow1.Cells.Add(GetHeaderCellForColumn("PKWIU"));

            _HeaderTable.Rows.Add(headerRow1);
            // SetColumnFill is called only after the row has been added to the table, and it names
            // "Nazwa" as its column.
            headerRow1.SetColumnFill("Nazwa");

            _HeaderTable.EndInit();

            // Puts the heading in the group header band, so it prints at the start of the item
            // group rather than with every item.
            GroupHeaderBand.Controls.Add(_HeaderTable);
        }

        protected void MakeDetailBand()
        {
            //
            // Pozycje dokumentu, bez nagłówka i stopki
            //
            _DetailBand.HeightF = 8;
            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
            

            var row1 = new ExtendedXRTableRow(){HeightF = 8};
            // cLp is kept in a variable because its width later sets the indent of the description
            // row.
            var cLp = GetCellForColumn("Lp");
            row1.Cells.Add(cLp);
            row1.Cells.Add(GetCellForColumn("Nazwa"));
            row1.Cells.Add(GetCellForColumn("Ilosc"));
            row1.Cells.Add(GetCellForColumn("Jm"));
            row1.Cells.Add(GetCellForColumn("PKWIU"));

            // The second row holds a single cell that shows the item's OpisDoPozycji text.
            var row2 = new XRTableRow();
            var cOpis = new XRTableCell();
            cOpis.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            cOpis.Styles.Style = _Style_DetailCell;
            // Turning these style priorities off lets the cell's own padding, font and fill
            // override _Style_DetailCell.
            cOpis.StylePriority.UsePadding = false;
            cOpis.StylePriority.UseFont = false;
            cOpis.StylePriority.UseBackColor = false;
            cOpis.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cOpis.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);
            // The left padding adds the Lp column width, so the description starts under the name
            // text. For example, style padding 2 and an Lp width of 30.6 give 2 + 30 = 32, because
            // the cast truncates.
            cOpis.Padding = new DevExpress.XtraPrinting.PaddingInfo(_Style_DetailCell.Padding.Left + (int)cLp.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            row2.Cells.Add(cOpis);
            // The row is hidden by default. The rule below shows it only when OpisDoPozycji has a
            // length above zero, so an item without a description prints as one line.
            row2.Visible = false;
            row2.HeightF = 5;

            var fr = new DevExpress.XtraReports.UI.FormattingRule();
            fr.Condition = "Len(OpisDoPozycji)>0";
            fr.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;

            // The rule is registered in the report's rule sheet as well as attached to the row.
            this.FormattingRuleSheet.Add(fr);
            row2.FormattingRules.Add(fr);
            
            // The row order matters: the item values come first and the optional description
            // second.
            _PozycjeTable.Rows.Add(row1);
            row1.SetColumnFill("Nazwa");
            _PozycjeTable.Rows.Add(row2);
            _PozycjeTable.EndInit();

            _DetailBand.Controls.Add(_PozycjeTable);
        }
        #endregion

       
    }
}
