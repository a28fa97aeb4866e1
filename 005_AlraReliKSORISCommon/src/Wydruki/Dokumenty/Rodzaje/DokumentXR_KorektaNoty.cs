/*
 * Builds a DevExpress XtraReport printout of a correction to an accounting note. Each item with a
 * positive gross price is printed as a block: a grey caption row, the values before the
 * correction, a second grey caption row, the values after it, and an optional notes row. The
 * constructor sets the data source and the header and footer switches. BeforeStandardPanelsAdded
 * then builds the column header and the per-group sum footer, and after that the detail band. The
 * detail band's calculated fields derive the before, after and returned amounts from Zwrot,
 * AktIlosc and CenaBrutto, and the footer sums the returned amount.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;

using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
	/// <summary>
	/// Report layout for a correction note, shown next to the note it corrects.
	/// </summary>
	public class DokumentXR_KorektaNoty : DokumentXR
	{
		/// <summary>
		/// Replaced with a new table in MakeNaglowekSuma, so the instance created in the
		/// constructor is not the one that gets printed.
		/// </summary>
		private XRTable _HeaderTable;
		/// <summary>
		/// Filled by MakeDetailBand with the four value rows and the notes row, then placed in the
		/// detail band.
		/// </summary>
		private XRTable _PozycjeTable;

		public DokumentXR_KorektaNoty(Dokument dokument, DokumentWzorzec wzorzec)
			: base(dokument, wzorzec)
		{
			_HeaderTable = new XRTable();
			_PozycjeTable = new XRTable();

            ReportHeaderElements["OryginalKopia"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"]=false;

			// A deferred LINQ query, so it is re-evaluated on each enumeration. Items whose
			// CenaBrutto is zero or below are left out of every band, including the footer sum,
			// because this same query is the source for all bindings and calculated fields.
			this.DataSource = Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0);
		}



		protected override void BeforeStandardPanelsAdded()
		{
			base.BeforeStandardPanelsAdded();

			// The header table and sum footer are built before the detail band.
			MakeNaglowekSuma();
			MakeDetailBand();
		}

        protected override void AddSekcjaNaglowekUwagiPodNumerem()
        {
            base.AddSekcjaNaglowekUwagiPodNumerem();

            // The cast throws InvalidCastException for any other document type, so this override
            // works only with DokumentKorektaNotyKsiegowej.
            DokumentKorektaNotyKsiegowej notakor = (DokumentKorektaNotyKsiegowej) Dokument;
            // Adds a label such as "Do noty <full number> z dnia <date>" only when the template
            // shows naglowek/uwagi_numeroryginalu. The date is formatted with
            // Config.DateFormatDokument.
            if(WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
                ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", "Do noty " + notakor.NotaOryginalna.NumerPelny + " z dnia " + notakor.NotaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument), null));
        }

		

		protected void MakeNaglowekSuma()
		{
			_HeaderTable = new XRTable();
			_HeaderTable.WidthF = PageUsableWidth;
			_HeaderTable.HeightF = 50;
            _HeaderTable.Font=WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            _HeaderTable.BackColor=WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);

			_HeaderTable.BeginInit();
			ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
			headerRow.HeightF = 50;

			// The six header cells follow the same column order (Lp, Nazwa, quantity, Jm,
			// CenaBrutto, gross value) as the cells of every detail row, so header and body
			// columns line up.
			headerRow.Cells.Add(GetHeaderCellForColumn("Lp"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Ilosc"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Jm"));
			XRTableCell cenaBruttoHeaderCell = GetHeaderCellForColumn("CenaBrutto");
			headerRow.Cells.Add(cenaBruttoHeaderCell);

			XRTableCell wartoscBruttoHeaderCell = GetHeaderCellForColumn("WartoscBrutto");
			headerRow.Cells.Add(wartoscBruttoHeaderCell);

			
			_HeaderTable.Rows.Add(headerRow);
			// The row is added to the table before SetColumnFill("Nazwa") is called. Every detail
			// row makes the same call with the same column.
			headerRow.SetColumnFill("Nazwa");
			_HeaderTable.EndInit();

			GroupHeaderBand.Controls.Add(_HeaderTable);



			// Sums per group and formats with two decimals and group separators.
			XRSummary wartoscBruttoSum = new XRSummary();
			wartoscBruttoSum.Func = SummaryFunc.Sum;
			wartoscBruttoSum.Running = SummaryRunning.Group;
			wartoscBruttoSum.FormatString = "{0:n2}";


			XRTable sumTable = new XRTable();
			sumTable.WidthF = PageUsableWidth;
			sumTable.HeightF =10;
			sumTable.Borders = DevExpress.XtraPrinting.BorderSide.None;
            sumTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
            sumTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", Color.Transparent);
			XRTableRow sumRow = new XRTableRow();
			sumRow.HeightF = 10;

			XRTableCell sumLabel = new XRTableCell();
			sumLabel.Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie","RAZEM:");
			sumLabel.Borders = DevExpress.XtraPrinting.BorderSide.Right;
			sumLabel.TextAlignment = TextAlignment.MiddleRight;
			// The label takes the full width minus the gross-value column, so the sum cell sits
			// under that column. For example, a width of 700 and a header cell of 80 give a label
			// of 620.
			sumLabel.WidthF = sumTable.WidthF - wartoscBruttoHeaderCell.WidthF;
			sumLabel.Padding = _Style_DetailCell.Padding;


			XRTableCell sumCell = new XRTableCell();
            // Bound to the calculated field WartoscBruttoZwrot, which MakeDetailBand defines. With
            // the summary, the cell shows the group total of -Zwrot*CenaBrutto. For example, rows
            // returning 2 at 10.00 and 1 at 5.00 print -25.00.
            sumCell.DataBindings.Add("Text", this.DataSource, "WartoscBruttoZwrot");
			sumCell.Summary = wartoscBruttoSum;
			sumCell.Multiline = true;
			sumCell.Borders = DevExpress.XtraPrinting.BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
			// Copies the position and width of the gross-value header cell so the total stays
			// aligned with it.
			sumCell.LeftF = wartoscBruttoHeaderCell.LeftF;
			sumCell.WidthF = wartoscBruttoHeaderCell.WidthF;
			sumCell.TextAlignment = TextAlignment.MiddleRight;
			sumCell.Padding = _Style_DetailCell.Padding;

			sumRow.Cells.Add(sumLabel);
			sumRow.Cells.Add(sumCell);

			sumTable.Rows.Add(sumRow);

			GroupFooterBand.Controls.Add(sumTable);

		}

		protected void MakeDetailBand()
		{
            // Worked example with AktIlosc 3, Zwrot 2 and CenaBrutto 10: IloscPrzed is 5,
            // WartoscBruttoPrzed is 50, WartoscBruttoPo is 30 and WartoscBruttoZwrot is -20.
            CalculatedField iloscPrzed = new CalculatedField();
            CalculatedFields.Add(iloscPrzed);
            iloscPrzed.DataSource = this.DataSource;
            iloscPrzed.Expression = "[Zwrot]+[AktIlosc]";
            iloscPrzed.Name = "IloscPrzed";
            
            CalculatedField wartoscPrzed = new CalculatedField();
            CalculatedFields.Add(wartoscPrzed);
            wartoscPrzed.DataSource = this.DataSource;
            wartoscPrzed.Expression = "([Zwrot]+[AktIlosc])*[CenaBrutto]";
            wartoscPrzed.Name = "WartoscBruttoPrzed";

            CalculatedField wartoscPo = new CalculatedField();
            CalculatedFields.Add(wartoscPo);
            wartoscPo.DataSource = this.DataSource;
            wartoscPo.Expression = "[AktIlosc]*[CenaBrutto]";
            wartoscPo.Name = "WartoscBruttoPo";
        
            CalculatedField wartoscZwrot = new CalculatedField();
            CalculatedFields.Add(wartoscZwrot);
            wartoscZwrot.DataSource = this.DataSource;
            // The negative sign makes this equal to WartoscBruttoPo minus WartoscBruttoPrzed, so a
            // return appears as a decrease in the footer sum.
            wartoscZwrot.Expression = "-1 * [Zwrot]*[CenaBrutto]";
            wartoscZwrot.Name = "WartoscBruttoZwrot";
      
            // Copies the shared detail style and keeps only the left and right borders. Without
            // top and bottom borders, the rows of one item read as one block.
            XRControlStyle style_DetailCell = new XRControlStyle(_Style_DetailCell);
            style_DetailCell.Borders = DevExpress.XtraPrinting.BorderSide.Left|BorderSide.Right;
            style_DetailCell.Name = "_inlineStyle";

            // Clears the copied alignment and font so this style no longer sets them.
            style_DetailCell.ResetTextAlignment();
            style_DetailCell.ResetFont();
            StyleSheet.Add(style_DetailCell);

            // Caption style derived from the inline style: bold white 8pt text on grey,
            // left-aligned. The caption cells in the first and third rows use it.
            XRControlStyle style_DetailCell_inlineGreyBackground = new XRControlStyle(style_DetailCell);
            style_DetailCell_inlineGreyBackground.Name = "_greyStyle";
            style_DetailCell_inlineGreyBackground.ForeColor=Color.White;
            style_DetailCell_inlineGreyBackground.BackColor=Color.Gray;
            style_DetailCell_inlineGreyBackground.Font=new Font(ExtendedXtraReport.FONTFAMILY, 8f, FontStyle.Bold);
            style_DetailCell_inlineGreyBackground.TextAlignment=TextAlignment.MiddleLeft;
            StyleSheet.Add(style_DetailCell_inlineGreyBackground);

			// The band height matches the 8-unit row height.
			_DetailBand.HeightF = 8;
			_PozycjeTable.BeginInit();

            _PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            _PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
            
            _PozycjeTable.WidthF = PageUsableWidth;

            // Row order per item: lpRow holds Lp plus the "before" caption, nazwaRow the values
            // before correction, mazBycRow the "after" caption, and merytRow the values after
            // correction.
            ExtendedXRTableRow lpRow = new ExtendedXRTableRow();
            lpRow.HeightF=8;
            ExtendedXRTableRow nazwaRow = new ExtendedXRTableRow();
            nazwaRow.HeightF=8;
            ExtendedXRTableRow mazBycRow = new ExtendedXRTableRow();
            mazBycRow.HeightF=8;
            ExtendedXRTableRow merytRow = new ExtendedXRTableRow();
            merytRow.HeightF=8;
            
			// Kept in a variable because its width later sets the notes row's indent.
			XRTableCell lpCell = GetCellForColumn("Lp",style_DetailCell);

            lpRow.Cells.Add(lpCell);
            nazwaRow.Cells.Add(GetEmptyCellForColumn("Lp", style_DetailCell));
            mazBycRow.Cells.Add(GetEmptyCellForColumn("Lp", style_DetailCell));
            merytRow.Cells.Add(GetEmptyCellForColumn("Lp",null));


			// The caption text comes from the template, with the built-in text used as the
			// default.
			XRTableCell nazwaCell = GetEmptyCellForColumn("Nazwa", style_DetailCell_inlineGreyBackground);
            nazwaCell.Text = WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_jest", "JEST NA DOKUMENCIE KORYGOWANYM");
			lpRow.Cells.Add(nazwaCell);

            nazwaRow.Cells.Add(GetCellForColumn("Nazwa", style_DetailCell));

			XRTableCell korektaCell = GetEmptyCellForColumn("Nazwa", style_DetailCell_inlineGreyBackground);
            korektaCell.Text = WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_ma_byc", "MA BYĆ PO KOREKCIE");
            korektaCell.BackColor = Color.Gray;
            mazBycRow.Cells.Add(korektaCell);

            merytRow.Cells.Add(GetCellForColumn("Nazwa", null));

			XRTableCell iloscPrzedCell = GetEmptyCellForColumn("IloscPrzedKorekta", style_DetailCell_inlineGreyBackground);
			lpRow.Cells.Add(iloscPrzedCell);

            // The before-correction row uses the IloscPrzedKorekta column, and the
            // after-correction row uses IloscPoKorekcie.
            nazwaRow.Cells.Add(GetCellForColumn("IloscPrzedKorekta", style_DetailCell));

            XRTableCell iloscPoCell = GetEmptyCellForColumn("IloscPrzedKorekta", style_DetailCell_inlineGreyBackground);
            mazBycRow.Cells.Add(iloscPoCell);

            merytRow.Cells.Add(GetCellForColumn("IloscPoKorekcie"));



			XRTableCell jmCell = GetEmptyCellForColumn("Jm", style_DetailCell_inlineGreyBackground);
			lpRow.Cells.Add(jmCell);

            nazwaRow.Cells.Add(GetCellForColumn("Jm", style_DetailCell));

            XRTableCell jmCell2 = GetEmptyCellForColumn("Jm", style_DetailCell_inlineGreyBackground);
            mazBycRow.Cells.Add(jmCell2);

            merytRow.Cells.Add(GetCellForColumn("Jm", null));


            GetCellForColumn("CenaBrutto");

			XRTableCell vatCell1 = GetEmptyCellForColumn("CenaBrutto", style_DetailCell_inlineGreyBackground);
            lpRow.Cells.Add(vatCell1);

            nazwaRow.Cells.Add(GetCellForColumn("CenaBrutto", style_DetailCell));

            XRTableCell vatCell2 = GetEmptyCellForColumn("CenaBrutto", style_DetailCell_inlineGreyBackground);
            mazBycRow.Cells.Add(vatCell2);

            merytRow.Cells.Add(GetCellForColumn("CenaBrutto", null));


            GetCellForColumn("WartoscBruttoPrzedKorekta");

            XRTableCell wartoscBruttoCell1 = GetEmptyCellForColumn("WartoscBruttoPrzedKorekta", style_DetailCell_inlineGreyBackground);
            lpRow.Cells.Add(wartoscBruttoCell1);

            nazwaRow.Cells.Add(GetCellForColumn("WartoscBruttoPrzedKorekta", style_DetailCell));

            // Each caption row needs one cell per column so that every row has the same six-cell
            // layout as the header.
            XRTableCell wartoscBruttoCell2 = GetEmptyCellForColumn("WartoscBruttoPoKorekcie", style_DetailCell_inlineGreyBackground);
            mazBycRow.Cells.Add(wartoscBruttoCell2);

            merytRow.Cells.Add(GetCellForColumn("WartoscBruttoPoKorekcie"));


           
            // The order in which rows are added is the order in which they print, so the "before"
            // block prints above the "after" block.
            _PozycjeTable.Rows.Add(lpRow);
            _PozycjeTable.Rows.Add(nazwaRow);
            _PozycjeTable.Rows.Add(mazBycRow);
            _PozycjeTable.Rows.Add(merytRow);

            lpRow.SetColumnFill("Nazwa");
            nazwaRow.SetColumnFill("Nazwa");
            mazBycRow.SetColumnFill("Nazwa");
            merytRow.SetColumnFill("Nazwa");



            // Notes row for OpisDoPozycji. It spans the table in a single cell.
            XRTableRow uwagiRow = new XRTableRow();
            XRTableCell uwagiCell = new XRTableCell();
            uwagiCell.DataBindings.Add("Text", this.DataSource, "OpisDoPozycji");
            uwagiCell.Styles.Style = _Style_DetailCell;
            // Turning these priorities off lets the cell's own padding, font and back colour
            // override the style's values.
            uwagiCell.StylePriority.UsePadding = false;
            uwagiCell.StylePriority.UseFont = false;
            uwagiCell.StylePriority.UseBackColor = false;

            uwagiCell.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
            uwagiCell.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);


            // Adds the Lp cell width to the left padding so the notes start under the Nazwa
            // column. For example, padding 2 and Lp width 30.7 give 32, because the cast truncates
            // the width.
            uwagiCell.Padding = new PaddingInfo (_Style_DetailCell.Padding.Left+(int)(lpCell.WidthF),_Style_DetailCell.Padding.Right,_Style_DetailCell.Padding.Top,_Style_DetailCell.Padding.Bottom);
            uwagiRow.Cells.Add(uwagiCell);
            // Hidden by default. The rule below makes the row visible only for items that have a
            // note.
            uwagiRow.Visible=false;
            uwagiRow.HeightF=5;


            FormattingRule opisRule = new FormattingRule();
            // Shows the row when OpisDoPozycji has a length above zero.
            opisRule.Condition = "Len(OpisDoPozycji)>0";
            opisRule.Formatting.Visible= DevExpress.Utils.DefaultBoolean.True;

            // The rule is registered in the report's rule sheet and attached to the row.
            FormattingRuleSheet.Add(opisRule);
            uwagiRow.FormattingRules.Add(opisRule);

           

            _PozycjeTable.Rows.Add(uwagiRow);

			_PozycjeTable.EndInit();

			_DetailBand.Controls.Add(_PozycjeTable);
		}


	}
}
