/*
 * Builds the printed layout of a receipt. Only positions with a positive gross value are bound as
 * data, and they appear in a nine-column table with an optional description row under each
 * position. The constructor also turns on the VAT-rate summary and ticket specification footer
 * elements. BeforeStandardPanelsAdded lets the base run first, then fills the group header with
 * column titles, the group footer with a gross total and the detail band with the position table.
 * A centred NIP line is added after the original/copy header remarks when a NIP value is present.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Drawing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
	public class DokumentXR_Paragon : DokumentXR
	{
		private XRTable _HeaderTable;
		private XRTable _PozycjeTable;

		// /////////////
		// Konstruktor
		// /////////////

		public DokumentXR_Paragon(Dokument dokument, DokumentWzorzec wzorzec)
			: base(dokument, wzorzec)
		{
			this._HeaderTable = new XRTable();
			this._PozycjeTable = new XRTable();

			// These keys switch on footer sections of the base report, so receipts also print a
			// per-rate VAT summary and a ticket specification.
			this.ReportFooterElements["PodsumowanieStawekVAT"] = true;
			this.ReportFooterElements["SpecyfikacjaBiletow"] = true;
			// Positions with a WartoscBrutto of zero or less are left out, so the footer total
			// sums only the printed rows. The deferred Where is evaluated again on each
			// enumeration.
			this.DataSource = this.Dokument.PozycjeDokumentu.Where(p => p.WartoscBrutto > 0);
		}


		// /////////////
		// Metody pomocnicze
		// /////////////

		protected override void AddSekcjaNaglowekUwagiPodOryginalKopia()
		{
			base.AddSekcjaNaglowekUwagiPodOryginalKopia();

			// The NIP line needs both the template visibility flag and a non-empty
			// Paragon_NIP_Wartosc. A null or empty value adds no label.
			if (this.WzorzecDokumentu.IsVisible("naglowek", "paragonnip", true) && !string.IsNullOrEmpty(this.Dokument.Paragon_NIP_Wartosc))
			{
				// A lone {0} format just yields the value's text, so the label reads "NIP: "
				// followed by the stored value.
				var nip = this.GetLabel("naglowek", "paragonnip", $"NIP: {string.Format("{0}", this.Dokument.Paragon_NIP_Wartosc)}");
				// Visibility and centring are set explicitly on the label that GetLabel returns.
				nip.Visible = true;
				nip.TextAlignment = TextAlignment.MiddleCenter;
				this.ReportHeaderControls.Add(nip);
			}
		}

		protected override void BeforeStandardPanelsAdded()
		{
			base.BeforeStandardPanelsAdded();

			this.MakeNaglowekSuma();
			this.MakeDetailBand();
		}

		protected void MakeNaglowekSuma()
		{
			this._HeaderTable = new XRTable();
			this._HeaderTable.WidthF = this.PageUsableWidth;
			this._HeaderTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
			this._HeaderTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);
			this._HeaderTable.HeightF = 40;
			var row = new ExtendedXRTableRow();
			row.HeightF = 40;

			this._HeaderTable.BeginInit();

			row.Cells.Add(this.GetHeaderCellForColumn("Lp"));
			XRTableCell cellNazwa = this.GetHeaderCellForColumn("Nazwa");
			row.Cells.Add(cellNazwa);
			row.Cells.Add(this.GetHeaderCellForColumn("Ilosc"));
			row.Cells.Add(this.GetHeaderCellForColumn("Jm"));
			row.Cells.Add(this.GetHeaderCellForColumn("PKWIU"));
			XRTableCell cellCenaBrutto = this.GetHeaderCellForColumn("CenaBrutto");
			row.Cells.Add(cellCenaBrutto);
			row.Cells.Add(this.GetHeaderCellForColumn("StawkaVat"));
			row.Cells.Add(this.GetHeaderCellForColumn("WartoscVat"));
			XRTableCell cellWartoscBrutto = this.GetHeaderCellForColumn("WartoscBrutto");
			row.Cells.Add(cellWartoscBrutto);

			this._HeaderTable.Rows.Add(row);
			// Nazwa absorbs whatever width the other eight columns leave. The detail row makes the
			// same call, so header and position columns match.
			row.SetColumnFill("Nazwa");

			this._HeaderTable.EndInit();
			this.GroupHeaderBand.Controls.Add(this._HeaderTable);

			var funcSumaOgolem = new XRSummary();
			// The sum restarts per group and prints with two decimals in the current culture. For
			// example, gross values 10 and 5.5 print as 15.50.
			funcSumaOgolem.Func = SummaryFunc.Sum;
			funcSumaOgolem.Running = SummaryRunning.Group;
			funcSumaOgolem.FormatString = "{0:n2}";

			var tableFooterMain = new XRTable();
			tableFooterMain.WidthF = this.PageUsableWidth;
			tableFooterMain.HeightF = 10;
			tableFooterMain.Borders = BorderSide.None;
			tableFooterMain.Font = this.WzorzecDokumentu.GetFont("pozycje", "podsumowanie", DokumentXR.DEFAULTFONT);
			tableFooterMain.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "podsumowanie", Color.Transparent);
			var rowFooterMain = new XRTableRow();
			rowFooterMain.HeightF = 10;

			XRTableCell cellPodsumowanieRazem = new XRTableCell();
			// The caption comes from the template's pozycje/podsumowanie label, with RAZEM: passed
			// in as the default.
			cellPodsumowanieRazem.Text = this.WzorzecDokumentu.GetEtykieta("pozycje", "podsumowanie", "RAZEM:");
			cellPodsumowanieRazem.Borders = BorderSide.Right;
			cellPodsumowanieRazem.TextAlignment = TextAlignment.MiddleRight;
			// The label width is the table width minus the header's gross cell, for example 190 -
			// 25 = 165. That places the total directly under the WartoscBrutto column.
			cellPodsumowanieRazem.WidthF = tableFooterMain.WidthF - cellWartoscBrutto.WidthF;
			cellPodsumowanieRazem.Padding = this._Style_DetailCell.Padding;

			var cellSumaCal = new XRTableCell();
			// The gross values of the filtered positions feed the summary, so this cell prints
			// their group sum rather than one row's value.
			cellSumaCal.DataBindings.Add("Text", this.DataSource, "WartoscBrutto");
			cellSumaCal.Summary = funcSumaOgolem;
			cellSumaCal.Multiline = true;
			cellSumaCal.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
			cellSumaCal.LeftF = cellWartoscBrutto.LeftF;
			cellSumaCal.WidthF = cellWartoscBrutto.WidthF;
			cellSumaCal.TextAlignment = TextAlignment.MiddleRight;
			cellSumaCal.Padding = this._Style_DetailCell.Padding;

			rowFooterMain.Cells.Add(cellPodsumowanieRazem);
			rowFooterMain.Cells.Add(cellSumaCal);
			tableFooterMain.Rows.Add(rowFooterMain);

			this.GroupFooterBand.Controls.Add(tableFooterMain);
		}

		protected void MakeDetailBand()
		{
			this._DetailBand.HeightF = 1;

			// Pozycje -tabela
			this._PozycjeTable.BeginInit();
			// The width is the page width minus the left and right margins, for example 210 - 10 -
			// 10 = 190.
			this._PozycjeTable.WidthF = this.PageWidth - this.Margins.Left - this.Margins.Right;
			this._PozycjeTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
			this._PozycjeTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
			var rowPozycja = new ExtendedXRTableRow();
			rowPozycja.HeightF = 1;
			XRTableCell cellLp = this.GetCellForColumn("Lp");
			rowPozycja.Cells.Add(cellLp);
			rowPozycja.Cells.Add(this.GetCellForColumn("Nazwa"));
			rowPozycja.Cells.Add(this.GetCellForColumn("Ilosc"));
			rowPozycja.Cells.Add(this.GetCellForColumn("Jm"));
			rowPozycja.Cells.Add(this.GetCellForColumn("PKWIU"));
			rowPozycja.Cells.Add(this.GetCellForColumn("CenaBrutto"));
			rowPozycja.Cells.Add(this.GetCellForColumn("StawkaVat"));
			rowPozycja.Cells.Add(this.GetCellForColumn("WartoscVat"));
			XRTableCell cellWartoscBrutto = this.GetCellForColumn("WartoscBrutto");
			rowPozycja.Cells.Add(cellWartoscBrutto);

            // Wiersz z opisem 
            XRTableRow rowOpisDoPozycji = new XRTableRow();
			XRTableCell cellNazwaOpisDoPozycji = new XRTableCell();
			cellNazwaOpisDoPozycji.DataBindings.Add("Text", this.DataSource, "OpisDoPozycji");
			cellNazwaOpisDoPozycji.Styles.Style = this._Style_DetailCell;
			cellNazwaOpisDoPozycji.StylePriority.UsePadding = false;
			cellNazwaOpisDoPozycji.StylePriority.UseFont = false;
			cellNazwaOpisDoPozycji.StylePriority.UseBackColor = false;
			cellNazwaOpisDoPozycji.Font = this.WzorzecDokumentu.GetFont("pozycje", "pozycje_opisy", DokumentXR.DEFAULTFONT);
			cellNazwaOpisDoPozycji.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "pozycje_opisy", Color.Transparent);
			// The description's left padding grows by the Lp cell width, truncated to an integer,
			// so the text begins past the number column. For example, padding 2 plus an Lp width
			// of 8.9 gives 10.
			cellNazwaOpisDoPozycji.Padding = new PaddingInfo(this._Style_DetailCell.Padding.Left + (int)cellLp.WidthF, this._Style_DetailCell.Padding.Right, this._Style_DetailCell.Padding.Top, this._Style_DetailCell.Padding.Bottom);
			rowOpisDoPozycji.Cells.Add(cellNazwaOpisDoPozycji);

			// The row stays hidden unless the rule below finds a non-empty OpisDoPozycji, so
			// positions without a description print a single row.
			rowOpisDoPozycji.Visible = false;
			rowOpisDoPozycji.HeightF = 5;

			// Reguła formatowania wiersz z opisem - jeżeli opis do pozycji jest pusty to wiersz nie na się być wyświetlany
			FormattingRule fr1 = new FormattingRule();
			fr1.Condition = "Len(OpisDoPozycji)>0";
			fr1.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
			this.FormattingRuleSheet.Add(fr1);
			rowOpisDoPozycji.FormattingRules.Add(fr1);

			// The position row is added first, so its description appears beneath it.
			// SetColumnFill is called once the row belongs to the table, matching the header.
			this._PozycjeTable.Rows.Add(rowPozycja);
			rowPozycja.SetColumnFill("Nazwa");
			this._PozycjeTable.Rows.Add(rowOpisDoPozycji);

			this._PozycjeTable.EndInit();
			this._DetailBand.Controls.Add(this._PozycjeTable);
		}
	}
}
