/*
 * Lays out a KBB correction printout on top of DokumentXR. It lists every document position
 * unfiltered and turns off the VAT-rate summary. The header notes gain a line that refers to the
 * original WBB document, read by casting Dokument to DokumentKBB. The BeforeStandardPanelsAdded
 * hook builds a five-column header with no total row. Each position then gets four stacked rows: a
 * "before" label, the position's values, an "after" label, and a row with the corrected quantity.
 * A description row follows and is shown only when the position has a description.
 */
using System.Drawing;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.iKSORIS.Common.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
	public class DokumentXR_KBB : DokumentXR
	{
		XRTable _HeaderTable = new XRTable();
		XRTable _PozycjeTable = new XRTable();
		public DokumentXR_KBB(Dokument dokument, DokumentWzorzec wzorzec) : 
			base(dokument, wzorzec)
		{
			// Turns on the notes section under the number; its override below appends the
			// reference to the original document.
			ReportHeaderElements["UwagiPodNumerem"] = true;

			ReportFooterElements["PodsumowanieStawekVAT"] = false;


			// Przygotuj źródło danych.
			this.DataSource = Dokument.PozycjeDokumentu;
		}

		protected override void BeforeStandardPanelsAdded()
		{
			base.BeforeStandardPanelsAdded();

			MakeNaglowekSuma();
			MakeDetailBand();
		}

		protected override void AddSekcjaNaglowekUwagiPodNumerem()
		{
			base.AddSekcjaNaglowekUwagiPodNumerem();

			// The cast throws InvalidCastException when Dokument is not a DokumentKBB. It runs
			// before the visibility check, so it applies even when the line is hidden.
			var dokumentTmp = (DokumentKBB)Dokument;
			if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
			{
				// The line combines WBBOryginalne's full number with its issue date in
				// Config.DateFormatDokument. It throws NullReferenceException if WBBOryginalne is
				// null.
				ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_numeroryginalu", $"Do faktury Do wydania biletów bezpłatnych {dokumentTmp.WBBOryginalne.NumerPelny} z dnia {dokumentTmp.WBBOryginalne.DataWystawienia.ToString(Config.DateFormatDokument)}", null));

			}
		}

		protected void MakeNaglowekSuma()
        {
			_HeaderTable = new XRTable();
			_HeaderTable.WidthF = PageUsableWidth;
			// This header is 50 units tall, and the group header band's height is not set here.
			_HeaderTable.HeightF = 50;
			// Pobierz styl z wzorca.
			_HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
			_HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);

			// Dodaj komórki nagłówka.
			_HeaderTable.BeginInit();
			ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
			headerRow.HeightF = 50;
			headerRow.Cells.Add(GetHeaderCellForColumn("Lp"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Ilosc"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Jm"));
			// There are only five columns and no prices; each detail row below builds cells for
			// the same five column keys in this order.
			headerRow.Cells.Add(GetHeaderCellForColumn("PKWIU"));

			_HeaderTable.Rows.Add(headerRow);
			headerRow.SetColumnFill("Nazwa");

			_HeaderTable.EndInit();

			// Dodaj nagłówek do panelu.
			GroupHeaderBand.Controls.Add(_HeaderTable);
        }

		protected void MakeDetailBand()
        {
            // Wyliczone pole do zwrotu
            CalculatedField cf = new CalculatedField();
            // Registers a calculated field named IloscPrzed as the sum of Zwrot and AktIlosc, e.g.
            // Zwrot 2 and AktIlosc 5 give 7.
            this.CalculatedFields.Add(cf);
            cf.DataSource = DataSource;
            cf.Expression = "[Zwrot]+[AktIlosc]";
            cf.Name = "IloscPrzed";

			// Styl komórek wierszy pozycji
			XRControlStyle _inlineStyle = new XRControlStyle(_Style_DetailCell);
			// The style is a copy of the detail cell style with only left and right borders, so
			// the stacked rows join into one block per position. Resetting alignment and font lets
			// each cell's own settings apply.
			_inlineStyle.Borders = BorderSide.Left | BorderSide.Right;
			_inlineStyle.Name = "_inlineStyle";
			_inlineStyle.ResetTextAlignment();
			_inlineStyle.ResetFont();
			this.StyleSheet.Add(_inlineStyle);

			//---------- Dodajemy komórki danych ----------
			_DetailBand.HeightF = 8;
			_PozycjeTable.BeginInit();
			// Pobierz styl z wzorca.
			_PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
			_PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
			_PozycjeTable.WidthF = PageUsableWidth;
			
			// Four rows are printed for each position, in the order they are added to the table
			// below.
			ExtendedXRTableRow WierszPrzed = new ExtendedXRTableRow();
			WierszPrzed.HeightF = 8;
			ExtendedXRTableRow WierszZwrot = new ExtendedXRTableRow();
			WierszZwrot.HeightF = 8;
			ExtendedXRTableRow WierszPo = new ExtendedXRTableRow();
			WierszPo.HeightF = 8;
			ExtendedXRTableRow WierszSumaZam = new ExtendedXRTableRow();
			WierszSumaZam.HeightF = 8;

			// cellLp is kept because its width sets the description row's left indent.
			XRTableCell cellLp = GetCellForColumn("Lp", _inlineStyle);
			WierszPrzed.Cells.Add(cellLp);
			WierszZwrot.Cells.Add(GetEmptyCellForColumn("Lp", _inlineStyle));
			WierszPo.Cells.Add(GetEmptyCellForColumn("Lp", _inlineStyle));
			WierszSumaZam.Cells.Add(GetEmptyCellForColumn("Lp", null));
			XRTableCell cellNazwa = GetEmptyCellForColumn("Nazwa", _inlineStyle);
			// The "before" and "after" rows show only fixed labels in the Nazwa column; their
			// other cells are empty cells for the same column keys.
			cellNazwa.Text = "JEST NA DOKUMENCIE KORYGOWANYM";
			WierszPrzed.Cells.Add(cellNazwa);			
			WierszZwrot.Cells.Add(GetCellForColumn("Nazwa", _inlineStyle));
			XRTableCell cellWierszPo = GetEmptyCellForColumn("Nazwa", _inlineStyle);
			cellWierszPo.Text = "MA BYĆ PO KOREKCIE";
			WierszPo.Cells.Add(cellWierszPo);
			WierszSumaZam.Cells.Add(GetCellForColumn("Nazwa", null));
			WierszPrzed.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", _inlineStyle));
			WierszZwrot.Cells.Add(GetCellForColumn("IloscPrzedKorekta", _inlineStyle));
			WierszPo.Cells.Add(GetEmptyCellForColumn("IloscPrzedKorekta", _inlineStyle));
			// The fourth row takes its quantity from the IloscPoKorekcie column, while the second
			// row uses IloscPrzedKorekta.
			WierszSumaZam.Cells.Add(GetCellForColumn("IloscPoKorekcie"));
			WierszPrzed.Cells.Add(GetEmptyCellForColumn("Jm", _inlineStyle));
			WierszZwrot.Cells.Add(GetCellForColumn("Jm", _inlineStyle));
			WierszPo.Cells.Add(GetEmptyCellForColumn("Jm", _inlineStyle));
			WierszSumaZam.Cells.Add(GetCellForColumn("Jm", null));
			WierszPrzed.Cells.Add(GetEmptyCellForColumn("PKWIU", _inlineStyle));
			WierszZwrot.Cells.Add(GetCellForColumn("PKWIU", _inlineStyle));
			WierszPo.Cells.Add(GetEmptyCellForColumn("PKWIU", _inlineStyle));
			WierszSumaZam.Cells.Add(GetCellForColumn("PKWIU", null));

			// Dodaj komórki danych do tabeli.
			_PozycjeTable.Rows.Add(WierszPrzed);
			_PozycjeTable.Rows.Add(WierszZwrot);
			_PozycjeTable.Rows.Add(WierszPo);
			_PozycjeTable.Rows.Add(WierszSumaZam);

			// SetColumnFill runs on each of the four rows after they are all in the table, with
			// the same column key each time.
			WierszPrzed.SetColumnFill("Nazwa");
			WierszZwrot.SetColumnFill("Nazwa");
			WierszPo.SetColumnFill("Nazwa");
			WierszSumaZam.SetColumnFill("Nazwa");

			XRTableRow wierszOpisDoPozycji = new XRTableRow();
			XRTableCell cellOpisDoPozycji = new XRTableCell();

			cellOpisDoPozycji.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
			cellOpisDoPozycji.Styles.Style = _Style_DetailCell;
			// Tylko kolor i czcionka z opisu, a padding komórki.
			cellOpisDoPozycji.StylePriority.UsePadding = false;
			cellOpisDoPozycji.StylePriority.UseFont = false;
			cellOpisDoPozycji.StylePriority.UseBackColor = false;
			cellOpisDoPozycji.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
			cellOpisDoPozycji.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);

			// Przesuń komórkę opisu do pozycji w 2 komórce tabeli.
			cellOpisDoPozycji.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)cellLp.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
			// As in the invoice layout, the padding set above indents the description by the Lp
			// cell's width, so it starts under Nazwa.
			wierszOpisDoPozycji.Cells.Add(cellOpisDoPozycji);
			// Wyłącz - ukrwyaj wiersz opisu, jeśli opis pusty.
			wierszOpisDoPozycji.Visible = false;
			// Realny wysokość wiersza będzie możliwa do obliczenia przy wyłączonym stylu binarnym tabeli.
			wierszOpisDoPozycji.HeightF = 5;
			// Pokaż wiersz opisu tylko, jeśli tekst nie jest pusty.
			FormattingRule frOpis = new FormattingRule();
			// The row starts hidden, and this rule shows it only for positions whose OpisDoPozycji
			// is not empty.
			frOpis.Condition = "Len(OpisDoPozycji)>0";
			frOpis.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
			this.FormattingRuleSheet.Add(frOpis);
			wierszOpisDoPozycji.FormattingRules.Add(frOpis);

			// The description row comes after the four correction rows, so it prints below them.
			_PozycjeTable.Rows.Add(wierszOpisDoPozycji);

			_PozycjeTable.EndInit();

			// Dodaj tabelę danych do panelu szczegółów.
			_DetailBand.Controls.Add(_PozycjeTable);
		}
	}
}
