/*
 * Lays out a VAT invoice printout with DevExpress XtraReports on top of DokumentXR. The
 * constructor turns on extra header and footer elements and feeds the report only those document
 * positions whose gross price and quantity are both above zero. When the BeforeStandardPanelsAdded
 * hook runs, it first builds the column header and the RAZEM total in the group header and footer
 * bands. It then builds the detail band: one data row per position, plus a description row that
 * shows only when the position has one. The header and the data row choose their columns from the
 * same setting, so the two cell lists must stay in the same order.
 */
using System;
using System.Linq;
using System.Drawing;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
	public class DokumentXR_FakturaVAT : DokumentXR
	{
		private XRTable _HeaderTable;
		/// <summary>
		/// Holds the per-position data row and the description row; it is filled in MakeDetailBand
		/// and placed in the detail band.
		/// </summary>
		private XRTable _PozycjeTable;
		public DokumentXR_FakturaVAT(Dokument dokument, DokumentWzorzec wzorzec)
			: base(dokument, wzorzec)
		{
			_HeaderTable = new XRTable();
			_PozycjeTable = new XRTable();

			// Turns on these named optional header sections for this document type.
			ReportHeaderElements["OryginalKopia"] = true;
			ReportHeaderElements["UwagiNadNumerem"] = true;

			ReportFooterElements["PodsumowanieStawekVAT"] = true;
			ReportFooterElements["SpecyfikacjaBiletow"] = true;

			// Przygotuj źródło danych.
			this.DataSource = Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0 && p.Ilosc>0);
		}

		protected override void BeforeStandardPanelsAdded()
		{
			// The base step runs before the header, footer and detail tables are built here.
			base.BeforeStandardPanelsAdded();

			MakeNaglowekSuma();
			MakeDetailBand();
		}

		protected void MakeNaglowekSuma()
		{
			//---------- Dodajemy nagłówek ----------

			_HeaderTable = new XRTable();
			_HeaderTable.WidthF = PageUsableWidth;
			_HeaderTable.HeightF = 40;
			_HeaderTable.BeginInit();
			// Pobierz styl z wzorca.
			_HeaderTable.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
			_HeaderTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);

			// Dodaj komórki nagłówka.
			ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
			headerRow.HeightF = 40;

			// The band gets the same height as the header row, so the 40-unit table fits inside
			// it.
			GroupHeaderBand.HeightF = 40;

			headerRow.Cells.Add(GetHeaderCellForColumn("Lp"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Ilosc"));
			headerRow.Cells.Add(GetHeaderCellForColumn("Jm"));
			// If the setting is true, the fifth column shows the net price; otherwise it shows
			// PKWIU. MakeDetailBand makes the same check, so both rows keep the same column count
			// and order.
			if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto", false))
			{
				headerRow.Cells.Add(GetHeaderCellForColumn("CenaNetto"));
			}
			else
			{
				headerRow.Cells.Add(GetHeaderCellForColumn("PKWIU"));
			}
			XRTableCell headerCenaBruttoCell = GetHeaderCellForColumn("CenaBrutto");
			headerRow.Cells.Add(headerCenaBruttoCell);
			headerRow.Cells.Add(GetHeaderCellForColumn("StawkaVat"));
			headerRow.Cells.Add(GetHeaderCellForColumn("WartoscVat"));
			XRTableCell headerBruttoCell = GetHeaderCellForColumn("WartoscBrutto");
			headerRow.Cells.Add(headerBruttoCell);

			_HeaderTable.Rows.Add(headerRow);
			// The WartoscBrutto header cell's final LeftF and WidthF are read further down, after
			// this call and EndInit, to place the total cell under that column.
			headerRow.SetColumnFill("Nazwa");

			_HeaderTable.EndInit();

			// Dodaj nagłówek do panelu.
			GroupHeaderBand.Controls.Add(_HeaderTable);

			//---------- Dodajemy podsumowanie ----------
			// Użyj wyrażenia sumującego [WartoscBrutto] do obliczenia Sumy dla komórki WartoscBrutto.
			XRSummary mySummary = new XRSummary();
			mySummary.Func = SummaryFunc.Sum;
			// The sum restarts for each group, and "{0:n2}" prints it with two decimals and group
			// separators, e.g. 1234.5 becomes 1,234.50 under an en-US culture.
			mySummary.Running = SummaryRunning.Group;
			mySummary.FormatString = "{0:n2}";

			// Stwórz wiersz, gdzie tekst zajmuje szerokość wszystkich kolumn poza ostatnią.
			// Ostatnia komórka wyświetla wyliczoną sumę z wyrażenia ustawionego w powyższym kroku.
			XRTable footerTable = new XRTable();
			footerTable.WidthF = PageUsableWidth;
			footerTable.HeightF = 10;
			footerTable.Borders = BorderSide.None;
			footerTable.Font = WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DEFAULTFONT);
			footerTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "podsumowanie", Color.Transparent);

			// Stwórz wiersz.
			XRTableRow footerRow = new XRTableRow();
			footerRow.HeightF = 10;

			// Stwórz komórki
			XRTableCell footerCellText = new XRTableCell();
			// Uses the template's label for the total, or "RAZEM:" when the template gives none.
			footerCellText.Text = WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:");
			footerCellText.Borders = BorderSide.Right;
			footerCellText.TextAlignment = TextAlignment.MiddleRight;
			// Skopiuj szerokość wszystkich kolumn poza ostatnią.
			footerCellText.WidthF = footerTable.WidthF - headerBruttoCell.WidthF;
			footerCellText.Padding = _Style_DetailCell.Padding;

			//    Komórka podsumowująca [WartoscBrutto]
			XRTableCell footerCellSum = new XRTableCell();
			// With the Summary set below, this binding shows the total of WartoscBrutto across the
			// group's rows, not one row's value. For rows of 100.00 and 23.50 it shows 123.50.
			// Positions left out by the constructor's filter don't count.
			footerCellSum.DataBindings.Add("Text", DataSource, "WartoscBrutto");
			footerCellSum.Summary = mySummary;
			footerCellSum.Multiline = true;
			footerCellSum.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
			// The cell is aligned and sized to match the WartoscBrutto header cell, so the total
			// sits under its column.
			footerCellSum.LeftF = headerBruttoCell.LeftF;
			footerCellSum.WidthF = headerBruttoCell.WidthF;
			// Justuj tekst podsumowania w prawo.
			footerCellSum.TextAlignment = TextAlignment.MiddleRight;
			footerCellSum.Padding = _Style_DetailCell.Padding;

			// Dodaj komórki do wiersza
			footerRow.Cells.Add(footerCellText);
			footerRow.Cells.Add(footerCellSum);

			// Dodaj wiersz do tabeli.
			footerTable.Rows.Add(footerRow);

			// Dodaj tabelę z podsumowaniem do raportu.
			GroupFooterBand.Controls.Add(footerTable);
		}

		protected void MakeDetailBand()
		{

			// The band gets the same height as the data row, so each position starts at the height
			// of one 8-unit row.
			_DetailBand.HeightF = 8;
			_PozycjeTable.BeginInit();
			_PozycjeTable.WidthF = PageUsableWidth;
			_PozycjeTable.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
			_PozycjeTable.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);


			//---------- Dodajemy komórki danych ----------
			ExtendedXRTableRow Wiersz = new ExtendedXRTableRow();
			Wiersz.HeightF = 8;

			XRTableCell cellLp = GetCellForColumn("Lp");
			Wiersz.Cells.Add(cellLp);
			Wiersz.Cells.Add(GetCellForColumn("Nazwa"));
			Wiersz.Cells.Add(GetCellForColumn("Ilosc"));
			Wiersz.Cells.Add(GetCellForColumn("Jm"));
			if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto", false))
			{
				Wiersz.Cells.Add(GetCellForColumn("CenaNetto"));
			}
			else
			{
				Wiersz.Cells.Add(GetCellForColumn("PKWIU"));
			}
			XRTableCell cellCenaBrutto = GetCellForColumn("CenaBrutto");
			Wiersz.Cells.Add(cellCenaBrutto);
			Wiersz.Cells.Add(GetCellForColumn("StawkaVat"));
			Wiersz.Cells.Add(GetCellForColumn("WartoscVat"));
			XRTableCell cellWartoscBrutto = GetCellForColumn("WartoscBrutto");
			Wiersz.Cells.Add(cellWartoscBrutto);

			XRTableRow wierszOpisDoPozycji = new XRTableRow();
			XRTableCell cellOpisDoPozycji = new XRTableCell();
			// Binds each position's description text. The row holding it is shown or hidden by the
			// rule further down.
			cellOpisDoPozycji.DataBindings.Add("Text", DataSource, "OpisDoPozycji");
			cellOpisDoPozycji.Styles.Style = _Style_DetailCell;
			// Tylko kolor i czcionka z opisu, a padding komórki.
			cellOpisDoPozycji.StylePriority.UsePadding = false;
			// The cell keeps its own padding, font and background instead of taking them from
			// _Style_DetailCell; the font and fill come from the template's "pozycje_opisy" entry.
			cellOpisDoPozycji.StylePriority.UseFont = false;
			cellOpisDoPozycji.StylePriority.UseBackColor = false;
			cellOpisDoPozycji.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DEFAULTFONT);
			cellOpisDoPozycji.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);

			// Przesuń komórkę opisu do pozycji w 2 komórce tabeli.
			cellOpisDoPozycji.Padding = new PaddingInfo(_Style_DetailCell.Padding.Left + (int)cellLp.WidthF, _Style_DetailCell.Padding.Right, _Style_DetailCell.Padding.Top, _Style_DetailCell.Padding.Bottom);
			// The padding set just above adds the Lp cell's width to the left padding, truncated
			// to an int. With a left padding of 2 and an Lp width of 30.6, the text starts 32
			// units in, under the Nazwa column.
			wierszOpisDoPozycji.Cells.Add(cellOpisDoPozycji);
			// Wyłącz - ukrwyaj wiersz opisu, jeśli opis pusty.
			wierszOpisDoPozycji.Visible = false;
			// Realny wysokość wiersza będzie możliwa do obliczenia przy wyłączonym stylu binarnym tabeli.
			wierszOpisDoPozycji.HeightF = 5;
			// Pokaż wiersz opisu tylko, jeśli tekst nie jest pusty.
			FormattingRule frOpis = new FormattingRule();
			// The row starts hidden, and this rule makes it visible only when OpisDoPozycji has at
			// least one character. Positions with no description add no extra row.
			frOpis.Condition = "Len(OpisDoPozycji)>0";
			frOpis.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
			// The rule is registered in the report's rule sheet and then attached to the row.
			this.FormattingRuleSheet.Add(frOpis);
			wierszOpisDoPozycji.FormattingRules.Add(frOpis);

			// Dodaj komórki danych do tabeli.
			_PozycjeTable.Rows.Add(Wiersz);
			Wiersz.SetColumnFill("Nazwa");
			// Adding the row after the data row prints the description under its position.
			_PozycjeTable.Rows.Add(wierszOpisDoPozycji);

			_PozycjeTable.EndInit();

			// Dodaj tabelę danych do panelu szczegółów.
			_DetailBand.Controls.Add(_PozycjeTable);
		}
	}
}
