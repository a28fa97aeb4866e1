/*
 * Builds the printed layout for a voucher redemption correction. Only document positions with a
 * positive Zwrot are bound as data, and each prints with a fixed returned status and an optional
 * description row beneath it. The base report calls BeforeStandardPanelsAdded. That method lets
 * the base run first, then puts the column titles and a gross total in the group bands and the
 * position table in the detail band. A note naming the original redemption document is added after
 * the base header remarks. Header, detail and total cells are fetched per column name, so their
 * columns line up.
 */
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Drawing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje
{
	public class DokumentXR_KRV : DokumentXR
	{
		private XRTable _HeaderTable;
		private XRTable _PozycjeTable;

		// /////////////
		// Konstruktor
		// /////////////
		public DokumentXR_KRV(Dokument dokument, DokumentWzorzec wzorzec)
			: base(dokument, wzorzec)
		{
			this._HeaderTable = new XRTable();
			this._PozycjeTable = new XRTable();

			// Positions with a Zwrot of zero or less are left out. Where is deferred, so the
			// filter runs each time the report enumerates this source. The total and the
			// description binding both use this same sequence.
			this.DataSource = this.Dokument.PozycjeDokumentu.Where(p => p.Zwrot > 0);
		}

		// /////////////
		// Metody pomocnicze
		// /////////////

		protected override void BeforeStandardPanelsAdded()
		{
			// The base setup runs first. The header with its total is built next, then the detail
			// table, and both bind to the DataSource set in the constructor.
			base.BeforeStandardPanelsAdded();

			this.MakeNaglowekSuma();
			this.MakeDetailBand();

		}

		protected override void AddSekcjaNaglowekUwagiPodNumerem()
		{
			base.AddSekcjaNaglowekUwagiPodNumerem();

			// The cast throws InvalidCastException if this report is given any other Dokument
			// type.
			var krv = (DokumentKorektaRealizacjiVoucherow)this.Dokument;

			// The note reads "Do dokumentu <full number> z dnia <issue date>", with the date
			// formatted by Config.DateFormatDokument. It is added only when the template marks
			// naglowek/uwagi_numeroryginalu as visible.
			if (this.WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
				this.ReportHeaderControls.Add(this.GetLabel("naglowek", "uwagi_numeroryginalu", "Do dokumentu " + krv.RVOryginalne.NumerPelny + " z dnia " + krv.RVOryginalne.DataWystawienia.ToString(Config.DateFormatDokument)));
		}

		protected void MakeNaglowekSuma()
		{
			this._HeaderTable = new XRTable();
			this._HeaderTable.WidthF = this.PageUsableWidth;
			this._HeaderTable.HeightF = 50;
			this._HeaderTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "naglowek", DokumentXR.DEFAULTFONT);
			this._HeaderTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);

			this._HeaderTable.BeginInit();

			var row = new ExtendedXRTableRow();
			row.HeightF = 50;

			row.Cells.Add(this.GetHeaderCellForColumn("Lp"));
			row.Cells.Add(this.GetHeaderCellForColumn("Nazwa"));
			row.Cells.Add(this.GetHeaderCellForColumn("NumerVouchera"));
			row.Cells.Add(this.GetHeaderCellForColumn("Status"));
			row.Cells.Add(this.GetHeaderCellForColumn("StawkaVat"));
			row.Cells.Add(this.GetHeaderCellForColumn("WartoscVat"));
			XRTableCell cellWartoscBrutto = this.GetHeaderCellForColumn("WartoscBrutto");
			row.Cells.Add(cellWartoscBrutto);

			this._HeaderTable.Rows.Add(row);
			// Nazwa takes the width the other columns leave. The call comes after the row has
			// joined the table, and the detail row repeats it so both tables keep the same column
			// widths.
			row.SetColumnFill("Nazwa");

			this._HeaderTable.EndInit();

			this.GroupHeaderBand.Controls.Add(this._HeaderTable);

			// Suma

			var funcSumaOgolem = new XRSummary();
			// Running = Group restarts the sum for each group instead of totalling the whole
			// report. The n2 format prints two decimals with group separators in the current
			// culture, so gross values 12.5 and 30 print as 42.50.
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
			cellPodsumowanieRazem.Text = "RAZEM:";
			cellPodsumowanieRazem.Borders = DevExpress.XtraPrinting.BorderSide.Right;
			cellPodsumowanieRazem.Font = new Font(cellPodsumowanieRazem.Font, FontStyle.Bold);
			cellPodsumowanieRazem.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			// The label fills everything left of the total. With a usable width of 190 and a
			// 25-wide WartoscBrutto header cell, the label is 165 wide, which puts the total under
			// the gross column.
			cellPodsumowanieRazem.WidthF = tableFooterMain.WidthF - cellWartoscBrutto.WidthF;
			cellPodsumowanieRazem.Padding = this._Style_DetailCell.Padding;

			XRTableCell cellSumaCal = new XRTableCell();
			// WartoscBrutto from the filtered source feeds the summary, so the cell shows the
			// group sum rather than a single row's value.
			cellSumaCal.DataBindings.Add("Text", this.DataSource, "WartoscBrutto");
			cellSumaCal.Summary = funcSumaOgolem;
			cellSumaCal.Multiline = true;
			cellSumaCal.Font = new Font(cellSumaCal.Font, FontStyle.Bold);
			cellSumaCal.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			cellSumaCal.LeftF = cellWartoscBrutto.LeftF;
			cellSumaCal.WidthF = cellWartoscBrutto.WidthF;
			cellSumaCal.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			cellSumaCal.Padding = this._Style_DetailCell.Padding;

			// Przypisanie
			rowFooterMain.Cells.Add(cellPodsumowanieRazem);
			rowFooterMain.Cells.Add(cellSumaCal);
			tableFooterMain.Rows.Add(rowFooterMain);

			this.GroupFooterBand.Controls.Add(tableFooterMain);
		}

		protected void MakeDetailBand()
		{
			this._DetailBand.HeightF = 8;

			// Pozycje -tabela
			this._PozycjeTable.BeginInit();
			this._PozycjeTable.WidthF = this.PageUsableWidth;
			this._PozycjeTable.Font = this.WzorzecDokumentu.GetFont("pozycje", "pozycje", DokumentXR.DEFAULTFONT);
			this._PozycjeTable.BackColor = this.WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);
			var rowPozycja = new ExtendedXRTableRow();
			rowPozycja.HeightF = 8;
			XRTableCell cellLp = this.GetCellForColumn("Lp");
			rowPozycja.Cells.Add(cellLp);
			rowPozycja.Cells.Add(this.GetCellForColumn("Nazwa"));
			rowPozycja.Cells.Add(this.GetCellForColumn("NumerVouchera"));
			XRTableCell cellStatus = this.GetCellForColumn("Status");
			// Every printed row gets the fixed status text ZWRÓCONY. The constructor filter
			// already limits rows to positions with a positive Zwrot.
			cellStatus.Text = "ZWRÓCONY"; 
			rowPozycja.Cells.Add(cellStatus);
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
			// The left padding is widened by the Lp column width so the description starts past
			// the number column. For example, padding 2 and an Lp width of 10.6 give 12, because
			// the cast truncates.
			cellNazwaOpisDoPozycji.Padding = new PaddingInfo(this._Style_DetailCell.Padding.Left + (int)cellLp.WidthF, this._Style_DetailCell.Padding.Right, this._Style_DetailCell.Padding.Top, this._Style_DetailCell.Padding.Bottom);
			rowOpisDoPozycji.Cells.Add(cellNazwaOpisDoPozycji);


			// The row is hidden by default. The rule below shows it only when OpisDoPozycji has at
			// least one character, so a position with an empty description prints as a single row.
			rowOpisDoPozycji.Visible = false;
			rowOpisDoPozycji.HeightF = 5;

			FormattingRule fr1 = new FormattingRule();
			fr1.Condition = "Len(OpisDoPozycji)>0";
			fr1.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
			this.FormattingRuleSheet.Add(fr1);
			rowOpisDoPozycji.FormattingRules.Add(fr1);


			this._PozycjeTable.Rows.Add(rowPozycja);
			rowPozycja.SetColumnFill("Nazwa");
			this._PozycjeTable.Rows.Add(rowOpisDoPozycji);

			this._PozycjeTable.EndInit();
			this._DetailBand.Controls.Add(this._PozycjeTable);



		}
	}
}
