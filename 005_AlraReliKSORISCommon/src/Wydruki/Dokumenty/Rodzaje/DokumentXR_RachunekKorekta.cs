/*
 * Builds the printed layout of a correction document that lists each position twice, once as it
 * stood on the corrected document and once as it should be after the correction. The constructor
 * sets the header and footer options and binds the report to the document's positions. The
 * overridden BeforeStandardPanelsAdded hook then builds the column header with its group total,
 * followed by the detail band. Calculated fields derive the before, after and returned quantities
 * and gross values from the Zwrot, AktIlosc and CenaBrutto fields. The footer sums the returned
 * gross value per group. A header note names the original document and its issue date.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
    public class DokumentXR_RachunekKorekta : AlraRel.iKSORIS.Common.Wydruki.Dokumenty.DokumentXR
    {
        DevExpress.XtraReports.UI.XRTable _HeaderTable = new DevExpress.XtraReports.UI.XRTable();
        DevExpress.XtraReports.UI.XRTable _PozycjeTable = new DevExpress.XtraReports.UI.XRTable();


        /// <summary>
        /// The dokument passed in must be a DokumentFakturaKorygujacaVat, because
        /// AddSekcjaNaglowekUwagiPodNumerem casts it to that type and the cast throws otherwise.
        /// </summary>
        public DokumentXR_RachunekKorekta(AlraRel.iKSORIS.Common.Dokumenty.Dokument dokument, AlraRel.iKSORIS.Common.Dokumenty.DokumentWzorzec wzorzec)
            : base(dokument, wzorzec)

        {
            // Turns on the notes section under the document number, which
            // AddSekcjaNaglowekUwagiPodNumerem fills, and turns off the VAT rate summary in the
            // footer.
            this.ReportHeaderElements["UwagiPodNumerem"] = true;
            this.ReportFooterElements["PodsumowanieStawekVAT"] = false;
            // Every data binding and calculated field created later takes this.DataSource, so it
            // has to be set here before BeforeStandardPanelsAdded runs.
            this.DataSource = Dokument.PozycjeDokumentu;
        }

        /// <summary>
        /// Calls the base hook first, then adds the header table and the detail table to the bands
        /// that the base class provides.
        /// </summary>
        protected override void BeforeStandardPanelsAdded()
        {
            base.BeforeStandardPanelsAdded();
            MakeNaglowekSuma();
            MakeDetailBand();
        }

        /// <summary>
        /// Adds a label naming the original document after the base notes, but only when the
        /// template does not hide the "uwagi_numeroryginalu" element.
        /// </summary>
        protected override void AddSekcjaNaglowekUwagiPodNumerem()
        {
            base.AddSekcjaNaglowekUwagiPodNumerem();
            var dok = (AlraRel.iKSORIS.Common.Dokumenty.Rodzaje.DokumentFakturaKorygujacaVat)Dokument;
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                // The check is case-sensitive, so only these two spellings are tested. Any other
                // type name, such as one in all capitals, falls through to the "Do rachunku"
                // wording.
                if (dok.FakturaOryginalna.TypDokumentu.Nazwa.Contains("Faktura") || dok.FakturaOryginalna.TypDokumentu.Nazwa.Contains("faktura"))
                    this.ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", "Do faktury " +dok.FakturaOryginalna.NumerPelny +" z dnia "+dok.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument)));
                else
                    this.ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", "Do rachunku " + dok.FakturaOryginalna.NumerPelny + " z dnia " + dok.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument)));
            }
        }

        /// <summary>
        /// Builds one 50-high header row in the group header and a one-row total table in the group
        /// footer. The footer needs the header's WartoscBrutto cell to line itself up, so that cell
        /// is kept in a local.
        /// </summary>
        protected void MakeNaglowekSuma()
        {

            _HeaderTable = new DevExpress.XtraReports.UI.XRTable();
            this._HeaderTable.WidthF = this.PageUsableWidth;
            this._HeaderTable.HeightF = 50;
            this._HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            this._HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", System.Drawing.Color.Transparent);
            this._HeaderTable.BeginInit();

            AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow RowN = new AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow();
            RowN.HeightF = 50;

            RowN.Cells.Add(GetHeaderCellForColumn("Lp"));
            RowN.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            RowN.Cells.Add(GetHeaderCellForColumn("Ilosc"));
            RowN.Cells.Add(GetHeaderCellForColumn("Jm"));

            DevExpress.XtraReports.UI.XRTableCell cellCenaBrutto = GetHeaderCellForColumn("CenaBrutto");
            RowN.Cells.Add(cellCenaBrutto);
            DevExpress.XtraReports.UI.XRTableCell cellWartoscBrutto = GetHeaderCellForColumn("WartoscBrutto");
            RowN.Cells.Add(cellWartoscBrutto);
            
            _HeaderTable.Rows.Add(RowN);

            // Called after the row has been added to the table, just as for each detail row in
            // MakeDetailBand.
            RowN.SetColumnFill("Nazwa");


            this._HeaderTable.EndInit();
            this.GroupHeaderBand.Controls.Add(this._HeaderTable);


            DevExpress.XtraReports.UI.XRSummary XRSummary1 = new DevExpress.XtraReports.UI.XRSummary();
            XRSummary1.Func = DevExpress.XtraReports.UI.SummaryFunc.Sum;
            // Running per group makes the sum restart with each group instead of adding up over
            // the whole report.
            XRSummary1.Running = DevExpress.XtraReports.UI.SummaryRunning.Group;
            XRSummary1.FormatString = "{0:n2}";

            DevExpress.XtraReports.UI.XRTable FooterTable = new DevExpress.XtraReports.UI.XRTable();
            FooterTable.WidthF = this.PageUsableWidth;
            FooterTable.HeightF = 10;
            FooterTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            FooterTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            FooterTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", System.Drawing.Color.Transparent);

            DevExpress.XtraReports.UI.XRTableRow RowF = new DevExpress.XtraReports.UI.XRTableRow();
            RowF.HeightF = 10;

            DevExpress.XtraReports.UI.XRTableCell cellSummaryText = new DevExpress.XtraReports.UI.XRTableCell();
            cellSummaryText.Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:");
            cellSummaryText.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            cellSummaryText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // The caption cell takes all the width left of the gross value column, so the total
            // sits under that column. For example, with a usable width of 190 and a WartoscBrutto
            // cell 25 wide, the caption is 165 wide.
            cellSummaryText.WidthF = FooterTable.WidthF - cellWartoscBrutto.WidthF;
            cellSummaryText.Padding = _Style_DetailCell.Padding;

            DevExpress.XtraReports.UI.XRTableCell cellSummaryValue = new DevExpress.XtraReports.UI.XRTableCell();
            // Binds by name to the WartoscBruttoZwrot calculated field, which MakeDetailBand adds
            // later, so that field's name and this string must stay the same.
            cellSummaryValue.DataBindings.Add("Text", this.DataSource, "WartoscBruttoZwrot");
            cellSummaryValue.Summary = XRSummary1;
            cellSummaryValue.Multiline = true;
            cellSummaryValue.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            cellSummaryValue.LeftF = cellWartoscBrutto.LeftF;
            cellSummaryValue.WidthF = cellWartoscBrutto.WidthF;
            cellSummaryValue.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            cellSummaryValue.Padding = _Style_DetailCell.Padding;


            RowF.Cells.Add(cellSummaryText);
            RowF.Cells.Add(cellSummaryValue);

            FooterTable.Rows.Add(RowF);
            this.GroupFooterBand.Controls.Add(FooterTable);
        }

        /// <summary>
        /// Defines the calculated fields, then builds one detail table per position with four
        /// 8-high rows and an optional description row. Rows are added in a fixed order: a caption,
        /// the values before the correction, a caption, and the values after it.
        /// </summary>
        protected void MakeDetailBand()
        {

            DevExpress.XtraReports.UI.CalculatedField IloscPrzed = new DevExpress.XtraReports.UI.CalculatedField();
            this.CalculatedFields.Add(IloscPrzed);
            IloscPrzed.DataSource = DataSource;
            // Quantity before the correction is the returned quantity plus the current quantity.
            // For example, Zwrot 2 and AktIlosc 3 give 5.
            IloscPrzed.Expression = "[Zwrot]+[AktIlosc]";
            IloscPrzed.Name = "IloscPrzed";

            DevExpress.XtraReports.UI.CalculatedField WartoscBruttoPrzed = new DevExpress.XtraReports.UI.CalculatedField();
            this.CalculatedFields.Add(WartoscBruttoPrzed);
            WartoscBruttoPrzed.DataSource = DataSource;
            WartoscBruttoPrzed.Expression = "([Zwrot]+[AktIlosc])*[CenaBrutto]";
            WartoscBruttoPrzed.Name = "WartoscBruttoPrzed";

            DevExpress.XtraReports.UI.CalculatedField WartoscBruttoPo = new DevExpress.XtraReports.UI.CalculatedField();
            this.CalculatedFields.Add(WartoscBruttoPo);
            WartoscBruttoPo.DataSource = DataSource;
            WartoscBruttoPo.Expression = "[AktIlosc]*[CenaBrutto]";
            WartoscBruttoPo.Name = "WartoscBruttoPo";

            DevExpress.XtraReports.UI.CalculatedField WartoscBruttoZwrot = new DevExpress.XtraReports.UI.CalculatedField();
            this.CalculatedFields.Add(WartoscBruttoZwrot);
            WartoscBruttoZwrot.DataSource = DataSource;
            // The returned gross value is negated. With Zwrot 2 and CenaBrutto 10 it is -20, and
            // the group footer sums these values.
            WartoscBruttoZwrot.Expression = "-1 * [Zwrot]*[CenaBrutto]";
            WartoscBruttoZwrot.Name = "WartoscBruttoZwrot";


            // A copy of the detail cell style that keeps only the left and right borders. It
            // clears text alignment and font so that the cells and the table supply those values.
            DevExpress.XtraReports.UI.XRControlStyle inlineStyleHeader = new DevExpress.XtraReports.UI.XRControlStyle(_Style_DetailCell);
            inlineStyleHeader.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            inlineStyleHeader.Name = "_inlineStyle";
            inlineStyleHeader.ResetTextAlignment();
            inlineStyleHeader.ResetFont();
            this.StyleSheet.Add(inlineStyleHeader);

            // Matches the 8-high rows below.
            base._DetailBand.HeightF = 8;

            this._PozycjeTable.BeginInit();
            this._PozycjeTable.WidthF = this.PageUsableWidth;
            this._PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            this._PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", System.Drawing.Color.Transparent);

            AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow Li = new AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow();
            Li.HeightF = 8;

            AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow Zw = new AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow();
            Zw.HeightF = 8;

            AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow Ib = new AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow();
            Ib.HeightF = 8;
           
            AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow Wb = new AlraRel.iKSORIS.Common.XtraReports.ExtendedXRTableRow();
            Wb.HeightF = 8;



            // LpCell is kept so that the description row can indent by its width.
            DevExpress.XtraReports.UI.XRTableCell LpCell = GetCellForColumn("Lp", inlineStyleHeader);
            Li.Cells.Add(LpCell);
            Zw.Cells.Add(GetEmptyCellForColumn("Lp", inlineStyleHeader));
            Ib.Cells.Add(GetEmptyCellForColumn("Lp", inlineStyleHeader));
            // Unlike the other three rows, every cell of Wb is created with a null style instead
            // of the inline style.
            Wb.Cells.Add(GetEmptyCellForColumn("Lp", null));


            // The Li row holds only the position number and this caption. Each of its value
            // columns is an empty cell, so the columns stay aligned with the rows below.
            DevExpress.XtraReports.UI.XRTableCell cellNazwaIl = GetEmptyCellForColumn("Nazwa", inlineStyleHeader);
            cellNazwaIl.Text= "JEST NA DOKUMENCIE KORYGOWANYM";
            Li.Cells.Add(cellNazwaIl);

            Zw.Cells.Add(GetCellForColumn("Nazwa", inlineStyleHeader));

            DevExpress.XtraReports.UI.XRTableCell cellNazwaPo = GetEmptyCellForColumn("Nazwa", inlineStyleHeader);
            cellNazwaPo.Text = "MA BYĆ PO KOREKCIE";
            Ib.Cells.Add(cellNazwaPo);
            // Wb repeats the name, unit and price from Zw but shows the quantity and gross value
            // after the correction.
            Wb.Cells.Add(GetCellForColumn("Nazwa", null));

            Li.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", inlineStyleHeader));
            Zw.Cells.Add(GetCellForColumn("IloscPrzedKorekta", inlineStyleHeader));
            Ib.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", inlineStyleHeader));
            Wb.Cells.Add(GetCellForColumn("IloscPoKorekcie"));


            Li.Cells.Add(GetEmptyCellForColumn("Jm",inlineStyleHeader));
            Zw.Cells.Add(GetCellForColumn("Jm", inlineStyleHeader));
            Ib.Cells.Add(GetEmptyCellForColumn("Jm", inlineStyleHeader));
            Wb.Cells.Add(GetCellForColumn("Jm", null));


            GetCellForColumn("CenaBrutto");
            Li.Cells.Add(GetEmptyCellForColumn("CenaBrutto", inlineStyleHeader));
            Zw.Cells.Add(GetCellForColumn("CenaBrutto", inlineStyleHeader));
            Ib.Cells.Add(GetEmptyCellForColumn("CenaBrutto", inlineStyleHeader));
            Wb.Cells.Add(GetCellForColumn("CenaBrutto", null));

            GetCellForColumn("WartoscBruttoPrzedKorekta");
            Li.Cells.Add(GetEmptyCellForColumn("WartoscBruttoPrzedKorekta", inlineStyleHeader));
            Zw.Cells.Add(GetCellForColumn("WartoscBruttoPrzedKorekta", inlineStyleHeader));
            Ib.Cells.Add(GetEmptyCellForColumn("WartoscBruttoPoKorekcie", inlineStyleHeader));
            Wb.Cells.Add(GetCellForColumn("WartoscBruttoPoKorekcie"));


            this._PozycjeTable.Rows.Add(Li);
            this._PozycjeTable.Rows.Add(Zw);
            this._PozycjeTable.Rows.Add(Ib);
            this._PozycjeTable.Rows.Add(Wb);
            Li.SetColumnFill("Nazwa");
            Zw.SetColumnFill("Nazwa");
            Ib.SetColumnFill("Nazwa");
            Wb.SetColumnFill("Nazwa");

            

            DevExpress.XtraReports.UI.XRTableRow rowOpis = new DevExpress.XtraReports.UI.XRTableRow();

            DevExpress.XtraReports.UI.XRTableCell cellOpisPozycji = new DevExpress.XtraReports.UI.XRTableCell();
            // Holds the position's free-text description in one cell spanning the table width.
            cellOpisPozycji.DataBindings.Add("Text", this.DataSource, "OpisDoPozycji");
            cellOpisPozycji.Styles.Style = _Style_DetailCell;
            // Turning these style priorities off lets the padding, font and fill set on the cell
            // itself override _Style_DetailCell.
            cellOpisPozycji.StylePriority.UsePadding = false;
            cellOpisPozycji.StylePriority.UseFont = false;
            cellOpisPozycji.StylePriority.UseBackColor = false;
            cellOpisPozycji.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            cellOpisPozycji.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", System.Drawing.Color.Transparent);

            // Widens the left padding by the Lp cell's width so the text starts under the name
            // column. For example, a padding of 2 and an Lp width of 10 give 12.
            cellOpisPozycji.Padding = new DevExpress.XtraPrinting.PaddingInfo(_Style_DetailCell.Padding.Left + (int)LpCell.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
            rowOpis.Cells.Add(cellOpisPozycji);
            // Hidden by default; ruleOpis below shows the row only for positions whose
            // OpisDoPozycji is not empty.
            rowOpis.Visible = false;

            rowOpis.HeightF = 5;

            DevExpress.XtraReports.UI.FormattingRule ruleOpis = new FormattingRule();
            ruleOpis.Condition = "Len(OpisDoPozycji)>0";
            ruleOpis.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            // The rule is registered in the report's rule sheet and then attached to the row.
            this.FormattingRuleSheet.Add(ruleOpis);


            rowOpis.FormattingRules.Add(ruleOpis);

            _PozycjeTable.Rows.Add(rowOpis);




            this._PozycjeTable.EndInit();
            // The table goes into the detail band, so it repeats once for each record of the data
            // source.
            this._DetailBand.Controls.Add(this._PozycjeTable);
        }



    }
}
