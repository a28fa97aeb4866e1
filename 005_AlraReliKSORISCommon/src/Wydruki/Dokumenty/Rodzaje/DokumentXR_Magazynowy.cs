/*
 * Lays out a printed warehouse document as a DevExpress report built on DokumentXR. The
 * constructor chooses which standard header and footer elements appear, and binds the report to
 * the document lines that have a positive quantity. The overridden hooks add warehouse names to
 * the header, plus a link to a sales document when there is one. BeforeStandardPanelsAdded then
 * builds the column headings and the total in the group bands, followed by the per-line table in
 * the detail band. Both tables show net or gross columns according to Dokument.LiczOdNetto.
 */
namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    using DevExpress.Utils;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using AlraRel.iKSORIS.Common.Dokumenty;
    using AlraRel.iKSORIS.Common.XtraReports;
    using System.Linq;

    public class DokumentXR_Magazynowy : DokumentXR
    {
        /// <summary>
        /// Heading table for the group header band; MakeNaglowekSuma replaces the instance created
        /// in the constructor.
        /// </summary>
        private XRTable _HeaderTable;
        /// <summary>
        /// Per-line table for the detail band; it holds the value row and the optional description
        /// row.
        /// </summary>
        private XRTable _PozycjeTable;

        public DokumentXR_Magazynowy(Dokument dokument, DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)
        {
            _HeaderTable = new XRTable();
            _PozycjeTable = new XRTable();

            // Turns on the original/copy marker and the remarks above the number; the footer below
            // drops the VAT rate summary and the ticket specification.
            ReportHeaderElements["OryginalKopia"] = true;
            ReportHeaderElements["UwagiNadNumerem"] = true;

            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = false;

            // The footer sum and the description cell bind to this same filtered sequence, so
            // lines with zero or negative quantity are neither printed nor summed.
            DataSource = this.Dokument.PozycjeDokumentu.Where(p => p.Ilosc>decimal.Zero); // Na magazyn moga teraz przejsc rzeczy za 0zl, wiec musimy odfiltrowywac ilosc a nie cene.
        }

        /// <summary>
        /// Prints nothing when the template hides the "magazyn" element. An MM document gets two
        /// entries, the source from IdMagazynu and the destination from IdMagazynuDo; every other
        /// type gets a single entry for IdMagazynu.
        /// </summary>
        protected override void SekcjaMagazyny()
        {
            if (!WzorzecDokumentu.IsVisible("magazyn")) return;

            Magazyn magazynZrodlowy = Magazyn.GetDataById(Dokument.IdMagazynu);
            if (Dokument.IdTypuDokumentu == (int)DokumentyTypEnum.MM)
            {
                Magazyn magazynDocelowy = Magazyn.GetDataById(Dokument.IdMagazynuDo);
                SekcjaMagazyn("Magazyn źródłowy", magazynZrodlowy.Nazwa);
                SekcjaMagazyn("Magazyn docelowy", magazynDocelowy.Nazwa);
            }
            else
            {
                SekcjaMagazyn("Magazyn", magazynZrodlowy.Nazwa);
            }
        }

        /// <summary>
        /// The base remarks are added first. A sales link is added only when IdDokumentuSprzedazy
        /// is above zero; an id of zero or below adds nothing.
        /// </summary>
        override protected void AddSekcjaNaglowekUwagiPodOryginalKopia()
        {
            base.AddSekcjaNaglowekUwagiPodOryginalKopia();

            if (Dokument.IdDokumentuSprzedazy > 0)
            {
                var sprzedaz = Dokument.GetDataById(Dokument.IdDokumentuSprzedazy);
                var NumerDokumentu_CellNumer = GetLabel("naglowek", "numerdokumentusprzedazy", "Numer dokumentu sprzedaży: " + sprzedaz.NumerPelny, null);
                // When the template defines no "numerdokumentusprzedazy" position, the label is
                // forced visible so the number still prints; otherwise the visibility returned by
                // GetLabel stands.
                if (!WzorzecDokumentu.PozycjaExists("naglowek", "numerdokumentusprzedazy"))
                {
                    NumerDokumentu_CellNumer.Visible = true;
                }
                ReportHeaderControls.Add(NumerDokumentu_CellNumer);
            }


        }

        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }

        /// <summary>
        /// Builds a 40-high heading row for the group header and a one-row total for the group
        /// footer. Lp, Nazwa, Ilosc, Jm and PKWIU always appear. A net document adds net price and
        /// net value; a gross one adds gross price, VAT rate, VAT amount and gross value. The last
        /// heading cell is kept so the total can be placed under it.
        /// </summary>
        protected void MakeNaglowekSuma()
        {
            _HeaderTable = new XRTable();
            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;
            _HeaderTable.BeginInit();
            _HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);


            ExtendedXRTableRow row1 = new ExtendedXRTableRow();
            row1.HeightF = 40;
            this.GroupHeaderBand.HeightF = 40;
            row1.Cells.Add(GetHeaderCellForColumn("Lp"));
            row1.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            row1.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            row1.Cells.Add(GetHeaderCellForColumn("Jm"));
            row1.Cells.Add(GetHeaderCellForColumn("PKWIU"));

            XRTableCell cell_headerWartosc;
            if (Dokument.LiczOdNetto)
            {
                var cell_headerCenaNetto = GetHeaderCellForColumn("CenaNetto");
                row1.Cells.Add(cell_headerCenaNetto);

                cell_headerWartosc = GetHeaderCellForColumn("WartoscNetto");
                row1.Cells.Add(cell_headerWartosc);
            }
            else
            {
                var cell_headerCenaBrutto = GetHeaderCellForColumn("CenaBrutto");
                row1.Cells.Add(cell_headerCenaBrutto);
                row1.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
                row1.Cells.Add(GetHeaderCellForColumn("WartoscVat"));

                cell_headerWartosc = GetHeaderCellForColumn("WartoscBrutto");
                row1.Cells.Add(cell_headerWartosc);
            }

            _HeaderTable.Rows.Add(row1);
            row1.SetColumnFill("Nazwa"); // Ustawi wype³nienie uchwytu ... rozci¹gle

            _HeaderTable.EndInit();
            this.GroupHeaderBand.Controls.Add(_HeaderTable);


            //============================================
            XRSummary _Summary = new XRSummary();
            // The sum restarts for each group and prints with two decimals and group separators,
            // e.g. 1234.5 shows as 1,234.50 under an English culture.
            _Summary.Func = SummaryFunc.Sum;
            _Summary.Running = SummaryRunning.Group;
            _Summary.FormatString = "{0:n2}";

            XRTable footerTable = new XRTable();
            footerTable.WidthF = PageUsableWidth;
            footerTable.HeightF = 10;
            footerTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            footerTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            footerTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);
            XRTableRow row4 = new XRTableRow();
            row4.HeightF = 10;
            XRTableCell cell_SumaRAZEM = new XRTableCell();
            cell_SumaRAZEM.Text = "RAZEM:";
            cell_SumaRAZEM.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            cell_SumaRAZEM.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            cell_SumaRAZEM.Padding = _Style_DetailCell.Padding;


            XRTableCell cell_SumaWartosc = new XRTableCell();
            // Binds the same field that the value column shows, net or gross, so the total matches
            // the printed lines.
            if (Dokument.LiczOdNetto)
            {
                cell_SumaWartosc.DataBindings.Add("Text", DataSource, "WartoscNetto");
                // The label takes the table width minus the value heading width: a usable width of
                // 700 and a 90-wide value column leave 610.
                cell_SumaRAZEM.WidthF = footerTable.WidthF - cell_headerWartosc.WidthF;
            }
            else
            {
                cell_SumaWartosc.DataBindings.Add("Text", DataSource, "WartoscBrutto");
                cell_SumaRAZEM.WidthF = footerTable.WidthF - cell_headerWartosc.WidthF;
            }
            cell_SumaWartosc.Summary = _Summary;
            cell_SumaWartosc.Multiline = true;
            cell_SumaWartosc.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            // Left edge and width are copied from the value heading so the total lines up directly
            // beneath it.
            cell_SumaWartosc.LeftF = cell_headerWartosc.LeftF;
            cell_SumaWartosc.WidthF = cell_headerWartosc.WidthF;
            cell_SumaWartosc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            cell_SumaWartosc.Padding = _Style_DetailCell.Padding;

            row4.Cells.Add(cell_SumaRAZEM);
            row4.Cells.Add(cell_SumaWartosc);

            footerTable.Rows.Add(row4);
            this.GroupFooterBand.Controls.Add(footerTable);
            //============================================

        }

        /// <summary>
        /// Builds one 8-high row of line values with the heading's columns in the same order, then
        /// a description row that is shown only for lines with text in OpisDoPozycji.
        /// </summary>
        protected void MakeDetailBand()
        {
            _DetailBand.HeightF = 8;

            _PozycjeTable.BeginInit();
            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);


            ExtendedXRTableRow row2 = new ExtendedXRTableRow();
            row2.HeightF = 8;
            #region Dodawanie ek
            var lp = GetCellForColumn("Lp");
            row2.Cells.Add(lp);
            row2.Cells.Add(GetCellForColumn("Nazwa"));
            row2.Cells.Add(GetCellForColumn("Ilosc"));
            row2.Cells.Add(GetCellForColumn("Jm"));

            row2.Cells.Add(GetCellForColumn("PKWIU"));

            if (Dokument.LiczOdNetto)
            {
                var cell_rightColCena = GetCellForColumn("CenaNetto");
                row2.Cells.Add(cell_rightColCena);

                var cell_rightColWartosc = GetCellForColumn("WartoscNetto");
                row2.Cells.Add(cell_rightColWartosc);
            }
            else
            {
                var cell_rightColCena = GetCellForColumn("CenaBrutto");
                row2.Cells.Add(cell_rightColCena);
                row2.Cells.Add(GetCellForColumn("StawkaVat"));
                row2.Cells.Add(GetCellForColumn("WartoscVat"));

                var cell_rightColWartosc = GetCellForColumn("WartoscBrutto");
                row2.Cells.Add(cell_rightColWartosc);
            }

            // Dodatkowe opisy do pozycji
            XRTableRow rowOpisy = new XRTableRow();
            XRTableCell cellOpisy = new XRTableCell();
            cellOpisy.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
            // Takes the detail cell style but switches off its padding, font and back colour, so
            // the pozycje_opisy font and fill and the padding set below apply instead.
            cellOpisy.Styles.Style = this._Style_DetailCell;
            cellOpisy.StylePriority.UsePadding = false;
            cellOpisy.StylePriority.UseFont = false;
            cellOpisy.StylePriority.UseBackColor = false;
            cellOpisy.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cellOpisy.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);

            // Left padding grows by the Lp cell width so the description starts under Nazwa; a
            // style padding of 2 with a 30-wide Lp gives 32.
            cellOpisy.Padding = new PaddingInfo(this._Style_DetailCell.Padding.Left+(int)lp.WidthF, this._Style_DetailCell.Padding.Right, this._Style_DetailCell.Padding.Top, this._Style_DetailCell.Padding.Bottom);

            rowOpisy.Cells.Add(cellOpisy);
            // Hidden by default. The rule below, registered in FormattingRuleSheet and attached to
            // this row, shows it only when OpisDoPozycji has at least one character, so lines
            // without a description take no extra height.
            rowOpisy.Visible = false;
            rowOpisy.HeightF = 5;

            FormattingRule visRule = new FormattingRule();
            visRule.Condition = "Len(OpisDoPozycji)>0";
            visRule.Formatting.Visible = DefaultBoolean.True;
            this.FormattingRuleSheet.Add(visRule);

            rowOpisy.FormattingRules.Add(visRule);
            #endregion

            _PozycjeTable.Rows.Add(row2);
            row2.SetColumnFill("Nazwa");

            _PozycjeTable.Rows.Add(rowOpisy);
            _PozycjeTable.EndInit();


            _DetailBand.Controls.Add(_PozycjeTable);
        }


    }
}
