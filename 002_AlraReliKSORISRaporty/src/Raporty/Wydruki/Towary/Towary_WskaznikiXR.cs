/*
 * Builds, at run time, a DevExpress report of ticket, goods and document totals with derived
 * averages, grouped by the field names in PolaGrupowania, which must be set before GenerateRaport
 * runs. GenerateRaport first calls the base setup, then puts a two-row column header in the base
 * group header band and adds one group header band per grouping field. The innermost of those
 * bands prints row values and ratios through expression-bound cells. Each outer band and the
 * report footer print sum and average rows, and BeforePrint handlers compute their three ratio
 * cells. Those handlers find sibling cells by name in the same band, so the cell names given here
 * and the names the handlers look up must stay in step.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Towary
{
  /// <summary>
  /// Report whose layout is built entirely in code by GenerateRaport rather than by a designer.
  /// </summary>
  internal class Towary_WskaznikiXR : XR_BaseRaport
  {
    public Towary_WskaznikiXR() : base(true) { }
    /// <summary>
    /// Grouping field base names, outermost first; each name is used with "_id" and "_value"
    /// suffixes as data fields, and "_value" is also printed in the first column. A null list makes
    /// GenerateRaport throw at Count(), and an empty list adds no group bands at all.
    /// </summary>
    public List<string> PolaGrupowania;
    public bool WyswietlPodsumowanie;

    /// <summary>
    /// Builds the layout once per call; calling it twice on one instance would add a second set of
    /// bands and header tables to the same report.
    /// </summary>
    public void GenerateRaport(KlasaRaportuBase klasaraportu)
    {
      base.GenerateRaport(klasaraportu);

      // Fixed column widths keyed by column role, shared by the header, group rows and footer so
      // their columns line up. The "pole" width of 0 is the column later passed to SetColumnFill
      // in every row.
      Dictionary<string, float> dictColumnsWidth = new Dictionary<string, float>()
      {
        {"pole", 0},
        {"liczba", 75},
        {"wartosc", 90},

        {"wszystkie", 70},
        {"ztowarami", 70},
        {"srednia", 90},
        {"koszyk", 80},
        {"procent", 55}
      };


      // The column header goes into the base group header band, which is made visible here.
      this._BaseGroupHeaderBand.Visible = true;
      XR_Extended_Table tableHeader = new XR_Extended_Table();
      tableHeader.BeginInit();
      tableHeader.WidthF = PageUsableWidth;
      //pierwszy wiersz nagłówka
      XR_Extended_TableRow rowNaglowka01 = new XR_Extended_TableRow();
      tableHeader.Rows.Add(rowNaglowka01);
      
      // First header row: the empty "pole" cell sits over the label column, and each caption that
      // follows spans the widths of the second-row columns below it.
      AddHeaderEmptyCell(rowNaglowka01, Style_TableHeader,BorderSide.Right, 0, "pole");
      // BILETY spans 75 + 90 = 165, the width of the Liczba and Wartość cells beneath it in the
      // second row; TOWARY repeats the same pair.
      AddHeaderCell(rowNaglowka01, "BILETY", Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Top | BorderSide.Right , dictColumnsWidth["liczba"] + dictColumnsWidth["wartosc"]);
      AddHeaderCell(rowNaglowka01, "TOWARY", Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Top | BorderSide.Right , dictColumnsWidth["liczba"] + dictColumnsWidth["wartosc"]);
      // DOKUMENTY spans 70 + 70 = 140 over Wszystkie and Z towarami, the blank cell covers the
      // 90-wide average column, and WSKAŹNIKI spans 80 + 55 = 135 over Koszyk średni and %.
      AddHeaderCell(rowNaglowka01, "DOKUMENTY", Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Top | BorderSide.Right , dictColumnsWidth["wszystkie"] + dictColumnsWidth["ztowarami"]);
      AddHeaderCell(rowNaglowka01, string.Empty, Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Top | BorderSide.Right , dictColumnsWidth["srednia"]);
      AddHeaderCell(rowNaglowka01, "WSKAŹNIKI", Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Top | BorderSide.Right , dictColumnsWidth["koszyk"] + dictColumnsWidth["procent"]);
      rowNaglowka01.SetColumnFill("pole");

      //drugi wiersz nagłówka
      XR_Extended_TableRow rowNaglowka02 = new XR_Extended_TableRow();
      tableHeader.Rows.Add(rowNaglowka02);

      // Second header row: the cells are added in the same order and with the same widths as the
      // data cells in the group and footer rows, so reordering any one row breaks the column
      // alignment.
      AddHeaderEmptyCell(rowNaglowka02, Style_TableHeader, BorderSide.Right | BorderSide.Bottom, 0, "pole");
      AddHeaderCell(rowNaglowka02, "Liczba",         Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["liczba"]);
      AddHeaderCell(rowNaglowka02, "Wartość",        Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["wartosc"]);
      AddHeaderCell(rowNaglowka02, "Liczba",         Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["liczba"]);
      AddHeaderCell(rowNaglowka02, "Wartość",        Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["wartosc"]);
      AddHeaderCell(rowNaglowka02, "Wszystkie",      Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["wszystkie"]);
      AddHeaderCell(rowNaglowka02, "Z towarami",     Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["ztowarami"]);
      AddHeaderCell(rowNaglowka02, "Średnia liczba towarów na dokumencie", Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["srednia"]);
      AddHeaderCell(rowNaglowka02, "Koszyk średni",  Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["koszyk"]);
      AddHeaderCell(rowNaglowka02, "%",              Style_TableHeader, TextAlignment.MiddleCenter, dictColumnsWidth["procent"]);
      rowNaglowka02.SetColumnFill("pole");


      // EndInit closes the BeginInit above; the table is attached to its band only after both
      // header rows are complete.
      tableHeader.EndInit();
      this._BaseGroupHeaderBand.Controls.Add(tableHeader);
      // The data comes from the class's "master" table. The group field names below must exist
      // in it.
      this.DataMember = "master";


      // Builds the bands from the innermost grouping outward. Level is set from i so that entry 0 of
      // PolaGrupowania is the outermost group, and each group is keyed on both the "_id" and the
      // "_value" field.
      for (var i = this.PolaGrupowania.Count() - 1; i >= 0; i--)
      {
        // Every group header is 20 high, and its table rows are set to height 1 with CanShrink, so
        // row height is left to the cell contents and the band.
        ExtendedGroupHeaderBand groupHeader = new ExtendedGroupHeaderBand();
        groupHeader.HeightF = 20;
        // With three grouping fields: i = 2 gives Level 0, the band nearest the detail section,
        // and i = 0 gives Level 2, the outermost band.
        groupHeader.Level = this.PolaGrupowania.Count() - 1 - i; //im mniejszy tym bliżej sekcji szczegółów
        this.Bands.Add(groupHeader);
        // Both GroupFields belong to the same band, so a new group starts when either the id or
        // the displayed value changes.
        GroupField gidGroupField = new GroupField();
        gidGroupField.FieldName = this.PolaGrupowania[i] + "_id";
        groupHeader.GroupFields.Add(gidGroupField);
        GroupField nameGroupField = new GroupField();
        nameGroupField.FieldName = this.PolaGrupowania[i] + "_value";
        groupHeader.GroupFields.Add(nameGroupField);


        XR_Extended_Table tableDataControl = new XR_Extended_Table();
        tableDataControl.BeginInit();
        tableDataControl.WidthF = PageUsableWidth;


        // Only the last entry of PolaGrupowania, the innermost group, takes this branch; it shows
        // the field values of the current row through bindings. Every other level takes the else
        // branch and shows summaries over its group instead.
        if (i == this.PolaGrupowania.Count() - 1)
        {
          //Ostatnia grupa wewnetrzna - wyliczana lokalnie dla właśnie wyświetlonych danyuch
          XR_Extended_TableRow rowDataControl = new XR_Extended_TableRow();
          tableDataControl.Rows.Add(rowDataControl);
          // One top-bordered row per innermost group instance; EvenStyleName gives alternating
          // rows the even-row style.
          rowDataControl.HeightF = 1;
          rowDataControl.CanShrink = true;
          rowDataControl.Borders = BorderSide.Top;
          groupHeader.EvenStyleName = "Style_TableData_EvenRow";

          // The first cell shows the group's "_value" field; the remaining cells bind the raw
          // count and value columns and carry the "_suma" names that the else branch also uses.
          AddDataBindCell(rowDataControl, this.PolaGrupowania[i] + "_value", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0F , "pole");
          AddDataBindCell(rowDataControl, "bilety_ilosc", ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "bilety_ilosc_suma");
          AddDataBindCell(rowDataControl, "bilety_wartosc", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "bilety_wartosc_suma");
          AddDataBindCell(rowDataControl, "towary_ilosc", ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "towary_ilosc_suma");
          AddDataBindCell(rowDataControl, "towary_wartosc", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "towary_wartosc_suma");
          AddDataBindCell(rowDataControl, "paragony_ilosc", string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wszystkie"], "paragony_ilosc_suma");
          AddDataBindCell(rowDataControl, "paragony_towary_ilosc", string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["ztowarami"], "paragony_towary_ilosc_suma");
          // Average goods per document: towary_ilosc / paragony_towary_ilosc, for example 75 / 30
          // = 2.50; the Iif prints 0 instead of dividing when there are no documents with goods.
          // The cell name ends in i so each level gets its own calculated field.
          AddDataBindCellCalculated(rowDataControl, "Iif(paragony_towary_ilosc>0,  towary_ilosc / paragony_towary_ilosc,0)", DevExpress.XtraReports.UI.FieldType.Decimal, "{0:n2}", Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["srednia"], "srednia" + i);
          // Average basket: towary_wartosc / paragony_towary_ilosc, for example 450.00 / 30 =
          // 15.00, with 0 when the divisor is 0.
          AddDataBindCellCalculated(rowDataControl, "Iif(paragony_towary_ilosc>0, towary_wartosc / paragony_towary_ilosc,0)", DevExpress.XtraReports.UI.FieldType.Decimal, "{0:n2}", Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["koszyk"], "koszyk" + i);
          // bilety_ilosc is a numeric sum (decimal), so the count of receipts with goods is not
          // divided as integers before the *100.
          AddDataBindCellCalculated(rowDataControl, "Iif(bilety_ilosc > 0, paragony_towary_ilosc / bilety_ilosc *100,0)", DevExpress.XtraReports.UI.FieldType.Decimal, "{0:n2}", Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["procent"], "procent" + i);

          rowDataControl.SetColumnFill("pole");
        }
        else
        {
          //Grupa zewnętrzna liczona sumą
          XR_Extended_TableRow rowDataControl = new XR_Extended_TableRow();
          // The outer-group sum row: each numeric cell sums its column over all rows of this group
          // instance, and the row gets a WhiteSmoke background to set it apart from the innermost
          // rows.
          tableDataControl.Rows.Add(rowDataControl);
          rowDataControl.HeightF = 1;
          rowDataControl.CanShrink = true;
          rowDataControl.Borders = BorderSide.Top;
          rowDataControl.BackColor = Color.WhiteSmoke;
          groupHeader.EvenStyleName = "Style_TableData_EvenRow";

          AddDataBindCell(rowDataControl, this.PolaGrupowania[i] + "_value", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0F, "pole");
          // A "suma" label cell, 50 wide, follows the group value; the header has no column for
          // it.
          AddDataCell(rowDataControl, "suma", Style_TableData, TextAlignment.MiddleLeft, 50F);
          AddDataBindCellSummary(rowDataControl, "bilety_ilosc", ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "bilety_ilosc_suma", SummaryFunc.Sum);
          AddDataBindCellSummary(rowDataControl, "bilety_wartosc", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "bilety_wartosc_suma", SummaryFunc.Sum);
          AddDataBindCellSummary(rowDataControl, "towary_ilosc", ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "towary_ilosc_suma", SummaryFunc.Sum);
          AddDataBindCellSummary(rowDataControl, "towary_wartosc", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "towary_wartosc_suma", SummaryFunc.Sum);
          AddDataBindCellSummary(rowDataControl, "paragony_ilosc", string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wszystkie"], "paragony_ilosc_suma", SummaryFunc.Sum);
          AddDataBindCellSummary(rowDataControl, "paragony_towary_ilosc", string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["ztowarami"], "paragony_towary_ilosc_suma", SummaryFunc.Sum);
          // The three ratio columns are left empty in the sum row; the ratios are printed in the
          // average row below, computed from this row's sums.
          AddDataCell(rowDataControl, string.Empty, Style_TableData, TextAlignment.MiddleLeft, dictColumnsWidth["srednia"], "srednia_suma");
          AddDataCell(rowDataControl, string.Empty, Style_TableData, TextAlignment.MiddleLeft, dictColumnsWidth["koszyk"], "koszyk_suma");
          AddDataCell(rowDataControl, string.Empty, Style_TableData, TextAlignment.MiddleLeft, dictColumnsWidth["procent"], "procent_suma");

          rowDataControl.SetColumnFill("pole");

          //Następny wiersz srednich
          XR_Extended_TableRow rowDataControlAvg = new XR_Extended_TableRow();
          // Second row of the same outer band: per-column averages over the group, plus the three
          // ratios.
          tableDataControl.Rows.Add(rowDataControlAvg);
          rowDataControlAvg.HeightF = 1;
          rowDataControlAvg.CanShrink = true;
          rowDataControlAvg.BackColor = Color.WhiteSmoke;
          rowDataControlAvg.Borders = BorderSide.Top;

          AddDataCell(rowDataControlAvg, string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0F, "pole");
          AddDataCell(rowDataControlAvg, "średnia", Style_TableData, TextAlignment.MiddleLeft, 50F);
          // The count averages, such as paragony_ilosc on the lines that follow, use "{0:n2}"
          // because an average of whole counts can be fractional.
          AddDataBindCellSummary(rowDataControlAvg, "bilety_ilosc", ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "bilety_ilosc_srednia", SummaryFunc.Avg);
          AddDataBindCellSummary(rowDataControlAvg, "bilety_wartosc", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "bilety_wartosc_srednia", SummaryFunc.Avg);
          AddDataBindCellSummary(rowDataControlAvg, "towary_ilosc", ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "towary_ilosc_srednia", SummaryFunc.Avg);
          AddDataBindCellSummary(rowDataControlAvg, "towary_wartosc", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "towary_wartosc_srednia", SummaryFunc.Avg);
          AddDataBindCellSummary(rowDataControlAvg, "paragony_ilosc", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["wszystkie"], "paragony_ilosc_srednia", SummaryFunc.Avg);
          AddDataBindCellSummary(rowDataControlAvg, "paragony_towary_ilosc", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["ztowarami"], "paragony_towary_ilosc_srednia", SummaryFunc.Avg);
          // These cells have no binding; their BeforePrint handlers fill Text from the Tag of the
          // "_suma" cells in the sum row of this same band, so the ratio is the ratio of sums and
          // not the mean of per-row ratios.
          AddDataCell(rowDataControlAvg, string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["srednia"], "srednia").BeforePrint += new PrintEventHandler(cellsredniaSrednia_BeforePrint);
          AddDataCell(rowDataControlAvg, string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["koszyk"], "koszyk").BeforePrint += new PrintEventHandler(cellkoszykSrednia_BeforePrint);
          AddDataCell(rowDataControlAvg, string.Empty, Style_TableData, TextAlignment.MiddleRight, dictColumnsWidth["procent"], "procent").BeforePrint += new PrintEventHandler(cellprocentSrednia_BeforePrint);

          rowDataControlAvg.SetColumnFill("pole");
        }

        tableDataControl.EndInit();
        groupHeader.Controls.Add(tableDataControl);
      }
      
      // The detail band is given zero height and nothing is added to it here, so visible rows come
      // only from the group header bands.
      _DetailBand.HeightF = 0;

      // Report footer table: a grand total row and an average row, laid out with the same column
      // order and widths as the group rows.
      XR_Extended_Table tFooterDataControl = new XR_Extended_Table();
      tFooterDataControl.BeginInit();
      tFooterDataControl.WidthF = PageUsableWidth;

      XR_Extended_TableRow sumRow = new XR_Extended_TableRow();
      tFooterDataControl.Rows.Add(sumRow);
      sumRow.HeightF = 1;
      sumRow.CanShrink = true;
      sumRow.Borders = BorderSide.Top;

      // The footer "pole" column shows the word "suma" instead of a group value.
      AddDataCell(sumRow, "suma", Style_SummaryData, TextAlignment.MiddleRight, 0, "pole");
      // Each summary cell here is given both a cell format and a summary format, and uses
      // SummaryRunning.Group with the Sum function. The handlers below look these cells up with a
      // "SUM_" prefix added to the names given here.
      AddDataBindCellSummary(sumRow, "bilety_ilosc", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "bilety_ilosc_suma", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);
      AddDataBindCellSummary(sumRow, "bilety_wartosc", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "bilety_wartosc_suma", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
      AddDataBindCellSummary(sumRow, "towary_ilosc", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "towary_ilosc_suma", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);
      AddDataBindCellSummary(sumRow, "towary_wartosc", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "towary_wartosc_suma", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
      AddDataBindCellSummary(sumRow, "paragony_ilosc", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["wszystkie"], "paragony_ilosc_suma", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);
      AddDataBindCellSummary(sumRow, "paragony_towary_ilosc", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["ztowarami"], "paragony_towary_ilosc_suma", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);
      // The footer ratio columns are likewise blank on the sum row and are computed on the average
      // row.
      AddDataCell(sumRow, string.Empty, Style_SummaryData, TextAlignment.MiddleLeft, dictColumnsWidth["srednia"], "srednia_suma");
      AddDataCell(sumRow, string.Empty, Style_SummaryData, TextAlignment.MiddleLeft, dictColumnsWidth["koszyk"], "koszyk_suma");
      AddDataCell(sumRow, string.Empty, Style_SummaryData, TextAlignment.MiddleLeft, dictColumnsWidth["procent"], "procent_suma");

      sumRow.SetColumnFill("pole");

      // Footer average row: Avg summaries for each column plus three ratio cells filled by the
      // SumCell handlers.
      XR_Extended_TableRow sumRowAvg = new XR_Extended_TableRow();
      tFooterDataControl.Rows.Add(sumRowAvg);
      sumRowAvg.HeightF = 1;
      sumRowAvg.CanShrink = true;
      sumRowAvg.Borders = BorderSide.Top;

      AddDataCell(sumRowAvg, "średnia", Style_SummaryData, TextAlignment.MiddleRight, 0, "pole");
      // Counts are averaged with "{0:n2}" here, while on the sum row above they are printed with
      // no format string.
      AddDataBindCellSummary(sumRowAvg, "bilety_ilosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "bilety_ilosc_srednia", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Avg, "{0:n2}");
      AddDataBindCellSummary(sumRowAvg, "bilety_wartosc", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "bilety_wartosc_srednia", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Avg, MONEY_FORMAT);
      AddDataBindCellSummary(sumRowAvg, "towary_ilosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["liczba"], "towary_ilosc_srednia", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Avg, "{0:n2}");
      AddDataBindCellSummary(sumRowAvg, "towary_wartosc", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["wartosc"], "towary_wartosc_srednia", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Avg, MONEY_FORMAT);
      AddDataBindCellSummary(sumRowAvg, "paragony_ilosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["wszystkie"], "paragony_ilosc_srednia", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Avg, "{0:n2}");
      AddDataBindCellSummary(sumRowAvg, "paragony_towary_ilosc", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["ztowarami"], "paragony_towary_ilosc_srednia", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Avg, "{0:n2}");
      // These handlers read Summary.GetResult() from the footer's summary labels instead of cell
      // Tags, unlike the handlers used in the outer group bands.
      AddDataCell(sumRowAvg, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["srednia"], "srednia").BeforePrint += new PrintEventHandler(SumCellsredniaSrednia_BeforePrint);
      AddDataCell(sumRowAvg, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["koszyk"], "koszyk").BeforePrint += new PrintEventHandler(SumCellkoszykSrednia_BeforePrint);
      AddDataCell(sumRowAvg, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, dictColumnsWidth["procent"], "procent").BeforePrint += new PrintEventHandler(SumCellprocentSrednia_BeforePrint);

      sumRowAvg.SetColumnFill("pole");

      tFooterDataControl.EndInit();
      // The finished footer table is attached to the report footer band, after both rows are
      // complete.
      this._ReportFooterBand.Controls.Add(tFooterDataControl);
    }
    /// <summary>
    /// Footer percentage: summed paragony_towary_ilosc divided by summed bilety_ilosc, times 100.
    /// </summary>
    private void SumCellprocentSrednia_BeforePrint(object sender, PrintEventArgs e)
    {
      try
      {
        XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
        // FindControl is called with false, so the label must sit directly in this cell's band; a
        // missing label gives a null cast and throws into the catch.
        object iloscParagonow = ((XRLabel)cell.Band.FindControl("SUM_paragony_towary_ilosc_suma", false)).Summary.GetResult();
        object iloscKwitow = ((XRLabel)cell.Band.FindControl("SUM_bilety_ilosc_suma", false)).Summary.GetResult();
        // The unboxing casts succeed only when the summary result is a boxed decimal; any other
        // type throws. A zero or null count skips the division.
        if (iloscParagonow != null && iloscKwitow != null && (decimal)iloscKwitow > 0)
        {
          // For example, 30 documents with goods against 120 tickets gives 30 / 120 * 100 = 25.00.
          cell.Text = string.Format("{0:n2}", (decimal)iloscParagonow / (decimal)iloscKwitow * 100);
        }
        else
        {
          // Prints 0 with two decimals, formatted by the current culture, whenever the ratio
          // cannot be computed.
          cell.Text = string.Format("{0:n2}", 0);
        }
      }
      catch (Exception ex)
      {
        // Each handler wraps any failure in iKsorisException, logs it and rethrows, so a single
        // bad cell stops rendering instead of printing a wrong value.
        iKsorisException exLogged = new iKsorisException("Błąd w wyliczeniach", "SumCellprocentSrednia_BeforePrint", ex);
        exLogged.log();
        throw exLogged;
      }
    }
    /// <summary>
    /// Footer average basket: summed goods value per document with goods.
    /// </summary>
    private void SumCellkoszykSrednia_BeforePrint(object sender, PrintEventArgs e)
    {
      try
      {
        XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
        // The divisor is the summed paragony_towary_ilosc; the dividend is the summed
        // towary_wartosc, despite the variable name.
        object iloscParagonow = ((XRLabel)cell.Band.FindControl("SUM_paragony_towary_ilosc_suma", false)).Summary.GetResult();
        object iloscTowarow = ((XRLabel)cell.Band.FindControl("SUM_towary_wartosc_suma", false)).Summary.GetResult();
        // Here the guard checks the document count, because that is the divisor, for example
        // 450.00 / 30 = 15.00.
        if (iloscParagonow != null && iloscTowarow != null && (decimal)iloscParagonow > 0)
        {
          cell.Text = string.Format("{0:n2}", (decimal)iloscTowarow / (decimal)iloscParagonow);
        }
        else
        {
          cell.Text = string.Format("{0:n2}", 0);
        }
      }
      catch (Exception ex)
      {
        iKsorisException exLogged = new iKsorisException("Błąd w wyliczeniach", "SumCellkoszykSrednia_BeforePrint", ex);
        exLogged.log();
        throw exLogged;
      }
    }
    /// <summary>
    /// Footer average goods per document: summed towary_ilosc divided by summed
    /// paragony_towary_ilosc.
    /// </summary>
    private void SumCellsredniaSrednia_BeforePrint(object sender, PrintEventArgs e)
    {
      try
      {
        XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
        object iloscParagonow = ((XRLabel)cell.Band.FindControl("SUM_paragony_towary_ilosc_suma", false)).Summary.GetResult();
        object iloscTowarow = ((XRLabel)cell.Band.FindControl("SUM_towary_ilosc_suma", false)).Summary.GetResult();
        // Both results must be non-null boxed decimals and the divisor must be positive; otherwise
        // the cell shows zero.
        if (iloscParagonow != null && iloscTowarow != null && (decimal)iloscParagonow > 0)
        {
          // For example, 75 goods over 30 documents with goods gives 2.50.
          cell.Text = string.Format("{0:n2}", (decimal)iloscTowarow / (decimal)iloscParagonow);
        }
        else
        {
          cell.Text = string.Format("{0:n2}", 0);
        }
      }
      catch (Exception ex)
      {
        iKsorisException exLogged = new iKsorisException("Błąd w wyliczeniach", "SumCellsredniaSrednia_BeforePrint", ex);
        exLogged.log();
        throw exLogged;
      }
    }
    /// <summary>
    /// Outer-group percentage: reads the Tag of the "_suma" cells in the same band, not a summary
    /// result.
    /// </summary>
    private void cellprocentSrednia_BeforePrint(object sender, PrintEventArgs e)
    {
      try
      {
        XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
        // The casts unbox Tag as long; a missing cell, a null Tag or a Tag holding another type
        // throws and is handled by the catch.
        long iloscParagonow = (long)((XR_Extended_TableCell)cell.Band.FindControl("paragony_towary_ilosc_suma", false)).Tag;
        long iloscKwitow = (long)((XR_Extended_TableCell)cell.Band.FindControl("bilety_ilosc_suma", false)).Tag;
        // Only the ticket count is checked, since it is the divisor; the percentage of a group
        // with no tickets is printed as zero.
        if (iloscKwitow > 0)
        {
          // Casting to decimal before dividing keeps the fraction: 30 / 120 as longs would be 0,
          // while (decimal)30 / 120 * 100 gives 25.00.
          cell.Text = string.Format("{0:n2}", (decimal)iloscParagonow / iloscKwitow * 100);
        }
        else
        {
          cell.Text = string.Format("{0:n2}", 0);
        }
      }
      catch (Exception ex)
      {
        iKsorisException exLogged = new iKsorisException("Błąd w wyliczeniach", "cellprocentSrednia_BeforePrint", ex);
        exLogged.log();
        throw exLogged;
      }
    }
    /// <summary>
    /// Outer-group average basket: goods value Tag (decimal) divided by the documents-with-goods
    /// Tag (long).
    /// </summary>
    private void cellkoszykSrednia_BeforePrint(object sender, PrintEventArgs e)
    {
      try
      {
        XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
        long iloscParagonow = (long)((XR_Extended_TableCell)cell.Band.FindControl("paragony_towary_ilosc_suma", false)).Tag;
        // Here the value Tag must hold a boxed decimal, while the count Tag must hold a boxed
        // long.
        decimal iloscTowarow = (decimal)((XR_Extended_TableCell)cell.Band.FindControl("towary_wartosc_suma", false)).Tag;
        if (iloscParagonow > 0)
        {
          // The long divisor is promoted to decimal, so 450.00 / 30 gives 15.00 without integer
          // truncation.
          cell.Text = string.Format("{0:n2}", iloscTowarow / iloscParagonow);
        }
        else
        {
          cell.Text = string.Format("{0:n2}", 0);
        }
      }
      catch (Exception ex)
      {
        iKsorisException exLogged = new iKsorisException("Błąd w wyliczeniach", "cellkoszykSrednia_BeforePrint", ex);
        exLogged.log();
        throw exLogged;
      }
    }
    /// <summary>
    /// Outer-group average goods per document, computed from the same band's sums the same way as
    /// the basket handler.
    /// </summary>
    private void cellsredniaSrednia_BeforePrint(object sender, PrintEventArgs e)
    {
      try
      {
        XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
        // The goods count is unboxed as decimal and the document count as long, so the two Tags
        // must hold those exact types.
        long iloscParagonow = (long)((XR_Extended_TableCell)cell.Band.FindControl("paragony_towary_ilosc_suma", false)).Tag;
        decimal iloscTowarow = (decimal)((XR_Extended_TableCell)cell.Band.FindControl("towary_ilosc_suma", false)).Tag;
        if (iloscParagonow > 0)
        {
          // For example, 75 / 30 gives 2.50; with no documents with goods the else branch prints
          // zero instead.
          cell.Text = string.Format("{0:n2}", iloscTowarow / iloscParagonow);
        }
        else
        {
          cell.Text = string.Format("{0:n2}", 0);
        }
      }
      catch (Exception ex)
      {
        iKsorisException exLogged = new iKsorisException("Błąd w wyliczeniach", "cellsredniaSrednia_BeforePrint", ex);
        exLogged.log();
        throw exLogged;
      }
    }
  }
}
