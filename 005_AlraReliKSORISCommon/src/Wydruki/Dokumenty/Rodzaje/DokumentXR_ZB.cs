/*
 * Builds a document printout whose positions table has the headings Lp, Nazwa and Ilosc and, for
 * each position, the cells Lp, Nazwa and Zwrot, plus a description row shown only when the
 * description text is non-empty. The constructor sets the PodsumowanieStawekVAT footer element to
 * false and binds all document positions without filtering. The header and detail tables are built
 * in BeforeStandardPanelsAdded, after the base step has run. They use the base report's template,
 * styles, column cells and group header band.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_ZB : DokumentXR
    {
        /// <summary>
        /// MakeNaglowekSuma assigns a new table here before filling it.
        /// </summary>
        XRTable _HeaderTable = new DevExpress.XtraReports.UI.XRTable();
        
        XRTable _PozycjeTable= new DevExpress.XtraReports.UI.XRTable();

        /// <summary>
        /// DataSource is set after the base constructor, from the base's Dokument, and takes every
        /// position with no price or quantity filter.
        /// </summary>
        public DokumentXR_ZB(Common.Dokumenty.Dokument dokument, Common.Dokumenty.DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
          
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            DataSource = Dokument.PozycjeDokumentu;
        }

        /// <summary>
        /// Runs the base step first, then builds the header and then the detail table; both add
        /// controls to bands owned by the base report.
        /// </summary>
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

            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);

            XtraReports.ExtendedXRTableRow row = new XtraReports.ExtendedXRTableRow();
            row.HeightF = 40;
            _HeaderTable.BeginInit();

            row.Cells.Add(GetHeaderCellForColumn("Lp"));
            XRTableCell nazwaHeaderKomCell = GetHeaderCellForColumn("Nazwa");
            row.Cells.Add(nazwaHeaderKomCell);
            

            row.Cells.Add(GetHeaderCellForColumn("Ilosc"));

            _HeaderTable.Rows.Add(row);
            row.SetColumnFill("Nazwa");
            _HeaderTable.EndInit();
            GroupHeaderBand.Controls.Add(_HeaderTable);
        }

        protected void MakeDetailBand()
        {
            _DetailBand.HeightF = 8;
            
            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;

            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);

            XtraReports.ExtendedXRTableRow xrTableRow2 = new XtraReports.ExtendedXRTableRow();
            xrTableRow2.HeightF = 8;

            // Its width sets the extra left padding of the description cell below.
            XRTableCell xrTableCell2 = GetCellForColumn("Lp");
            xrTableRow2.Cells.Add(xrTableCell2);

            XRTableCell xrTableCell3 = GetCellForColumn("Nazwa");
            xrTableRow2.Cells.Add(xrTableCell3);

            XRTableCell xrTableCell5 = GetCellForColumn("Zwrot");
            xrTableRow2.Cells.Add(xrTableCell5);

            XRTableRow xrRowDetailOpis = new XRTableRow();
            XRTableCell xrTableDetailOpis = new XRTableCell();
            // Binds to DataSource as it stands when this method runs.
            xrTableDetailOpis.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            xrTableDetailOpis.Styles.Style = _Style_DetailCell;
            xrTableDetailOpis.StylePriority.UsePadding = false;
            xrTableDetailOpis.StylePriority.UseFont = false;
            xrTableDetailOpis.StylePriority.UseBackColor = false;

            xrTableDetailOpis.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            xrTableDetailOpis.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);

            // Left padding adds the Lp column width to the style padding, so description text
            // starts past the Lp column.
            xrTableDetailOpis.Padding = new DevExpress.XtraPrinting.PaddingInfo(_Style_DetailCell.Padding.Left + (int)xrTableCell2.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);

            xrRowDetailOpis.Cells.Add(xrTableDetailOpis);
            // Hidden by default. The rule below, whose visibility setting is True, is the only
            // thing that changes it when a description exists.
            xrRowDetailOpis.Visible = false;
            xrRowDetailOpis.HeightF = 5;

            
            FormattingRule rule = new FormattingRule();
            rule.Condition = "Len(OpisDoPozycji)>0";
            rule.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            this.FormattingRuleSheet.Add(rule);
            xrRowDetailOpis.FormattingRules.Add(rule);


            // The values row must be in the table before SetColumnFill is called on it, and both
            // rows go in before EndInit.
            _PozycjeTable.Rows.Add(xrTableRow2);
            xrTableRow2.SetColumnFill("Nazwa");
            _PozycjeTable.Rows.Add(xrRowDetailOpis);
            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);
        }
    }
}
