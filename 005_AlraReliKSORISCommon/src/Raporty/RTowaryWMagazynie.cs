/*
 * Builds a report listing the goods held in the current workstation's warehouse. GenerateRaport
 * runs the base setup and then queries fr_towary_w_magazynie2 for that warehouse, passing the
 * literal text null for category and group. It binds the "Towary" table as the report's data
 * source and fills the header parameters. It then lays out three tables that must keep the same
 * column order: a two-row header, a detail row bound to the query's columns, and a footer of
 * report-wide totals. One width dictionary feeds all three tables so that their cells line up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Raporty {
  public class RTowaryWMagazynie : RBase {
    public RTowaryWMagazynie() : base() {
    }

    /// <summary>
    /// The base call runs before anything else, so the bands, styles and _ParametryRaportu used
    /// below exist when this method reads them.
    /// </summary>
    public override void GenerateRaport() {
      base.GenerateRaport();
      
      DBQueryBuilder qb = new DBQueryBuilder();
      qb.AppendFrom(@" fr_towary_w_magazynie2(:IdMagazynu,:IdKategorii,:IdGrupy) ");
      qb.SetParamValue("IdMagazynu", DBHelper.ParseIntToDB(Stanowisko.Aktualne.IdMagazynu));
      qb.SetParamValue("IdKategorii", "null");
      qb.SetParamValue("IdGrupy", "null");

      string sql = qb.GetQuery(false);
      // The query result is read synchronously through Result. The table name "Towary" given here
      // is the key used to pull the table out of the DataSet on the next lines.
      DataSet result = (DataSet)iDB.instance.Query(sql, "Towary").Result;

      base.DataSource = result.Tables["Towary"];
      _ParametryRaportu["Data i godzina"] = DateTime.Now.ToString();
      _ParametryRaportu["Magazyn"] = Stanowisko.Aktualne.Magazyn.Nazwa.ToString();
      pNazwaRaportu.Value = "Towary w magazynie";

      // The Id zew. column appears only if the data has an id_zewnetrzne column and at least one
      // row's value differs from "". A DBNull value casts to null through as string, which also
      // differs from "", so such a row counts as well.
      bool pokazIdZewnetrzne = (((DataTable)DataSource).Columns.Contains("id_zewnetrzne") ?
        ((DataTable)DataSource).AsEnumerable().Where(dr => (dr["id_zewnetrzne"] as string) != "").Count() > 0 :
        false);

      // Widths are in report units. A width of 0 marks a column that is later stretched by
      // SetColumnFill to take up the remaining page width.
      Dictionary<string, float> kolsize = new Dictionary<string, float>() {
        { "lp",         30 },
        { "nazwa",       0 },
        { "idzew",      70 },
        { "cena",       60 },
        { "cenanetto",  60 },
        { "stan",       60 },
        { "dostepne",   60 },
        { "zamowione",  45 },
        { "zablokowane", 45 },
        { "wart",       80 },
        { "wartnetto",  80 }
      };


      ExtendedXRTable headerTable = new ExtendedXRTable();
      headerTable.BeginInit();
      headerTable.WidthF = PageUsableWidth;
      headerTable.HeightF = 10;
      ExtendedXRTableRow headerRow1 = new ExtendedXRTableRow();
      headerTable.Rows.Add(headerRow1);


      // The unnamed cell spans Lp., Nazwa and the optional Id zew. columns. SetColumnFill("left")
      // widens it to whatever PageUsableWidth leaves after the three group cells, which is why the
      // optional column needs no case here.
      AddHeaderCell(headerRow1, "", Style_TableHeader, TextAlignment.MiddleCenter, 0, "left");
      // Each group width is the sum of the columns beneath it, so group edges match the second
      // row. For example, Stany is 60+60+45+45 = 210, and Zakup netto is 60+80 = 140.
      AddHeaderCell(headerRow1, "Stany", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["stan"] + kolsize["dostepne"] + kolsize["zamowione"] + kolsize["zablokowane"]);
      AddHeaderCell(headerRow1, "Zakup netto", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["cenanetto"] + kolsize["wartnetto"]);
      AddHeaderCell(headerRow1, "Sprzedaż brutto", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["cena"] + kolsize["wart"]);
      headerRow1.SetColumnFill("left");
      // Group cells get left, top and right borders but no bottom border.
      headerRow1.Cells.ToList().ForEach(rowcell => {
        rowcell.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
        rowcell.StylePriority.UseBorders = false;
      });

      // The cell order in this row must match the detail row and the footer row exactly. Adding or
      // moving a column means changing all three rows and kolsize together.
      ExtendedXRTableRow headerRow2 = new ExtendedXRTableRow();
      headerTable.Rows.Add(headerRow2);
      AddHeaderCell(headerRow2, "Lp.", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["lp"]);
      AddHeaderCell(headerRow2, "Nazwa", Style_TableHeader, TextAlignment.MiddleCenter, 0, "nazwa");
      if (pokazIdZewnetrzne) AddHeaderCell(headerRow2, "Id zew.", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["idzew"], "idzew");
      AddHeaderCell(headerRow2, "Stan", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["stan"]);
      AddHeaderCell(headerRow2, "Dost.", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["dostepne"]);
      AddHeaderCell(headerRow2, "Zam.", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["zamowione"]);
      AddHeaderCell(headerRow2, "Zabl.", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["zablokowane"]);
      AddHeaderCell(headerRow2, "Śr. cena", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["cenanetto"]);
      AddHeaderCell(headerRow2, "Wartość", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["wartnetto"]);
      AddHeaderCell(headerRow2, "Cena", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["cena"]);
      AddHeaderCell(headerRow2, "Wartość", Style_TableHeader, TextAlignment.MiddleCenter, kolsize["wart"]);
      headerRow2.SetColumnFill("nazwa");

      // The table is placed below whatever already sits in the report header band, rather than at
      // a fixed top position.
      headerTable.TopF = GetCurrentTop(_ReportHeaderBand);
      headerTable.EndInit();


      _ReportHeaderBand.Controls.Add(headerTable);
      _ReportHeaderBand.HeightF = 10;

      ExtendedXRTable _xrTable1 = new ExtendedXRTable();
      _xrTable1.BeginInit();
      _xrTable1.WidthF = PageUsableWidth;
      ExtendedXRTableRow _xrTableRow1 = new ExtendedXRTableRow();
      _xrTable1.Rows.Add(_xrTableRow1);
      _xrTableRow1.HeightF = 1f;
      _DetailBand.HeightF = 1f;
      // The Lp. cell is filled by AddLPCell rather than bound to a data column.
      AddLPCell(_xrTableRow1, Style_TableData, TextAlignment.BottomRight, kolsize["lp"], "lp");
      AddDataBindCell(_xrTableRow1, "tow_nazwa", "", Style_TableData, TextAlignment.MiddleRight, 0, "nazwa");
      if (pokazIdZewnetrzne) AddDataBindCell(_xrTableRow1, "tow_idzewnetrzne", "", Style_TableData, TextAlignment.MiddleRight, kolsize["idzew"], "idzew");
      // The format 0.###### shows up to six decimals and drops trailing zeros. For example,
      // 2.500000 prints as 2.5 and 3 prints as 3.
      AddDataBindCell(_xrTableRow1, "tom_stan", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, kolsize["stan"]);
      AddDataBindCell(_xrTableRow1, "tom_dostepne", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, kolsize["dostepne"]);
      AddDataBindCell(_xrTableRow1, "tom_zamowione", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, kolsize["zamowione"]);
      AddDataBindCell(_xrTableRow1, "ilosc_zablokowanych", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, kolsize["zablokowane"]);
      // Prices and values pass an empty format string, so how they look depends on how the bind
      // helper treats an empty format.
      AddDataBindCell(_xrTableRow1, "srednia_cena_netto", "", Style_TableData, TextAlignment.MiddleRight, kolsize["cenanetto"]);
      AddDataBindCell(_xrTableRow1, "wartosc_netto_zakupu", "", Style_TableData, TextAlignment.MiddleRight, kolsize["wartnetto"]);
      AddDataBindCell(_xrTableRow1, "tow_cenabrutto", "", Style_TableData, TextAlignment.MiddleRight, kolsize["cena"]);
      AddDataBindCell(_xrTableRow1, "wartosc_brutto_sprzedazy", "", Style_TableData, TextAlignment.MiddleRight, kolsize["wart"]);
      _xrTableRow1.SetColumnFill("nazwa");
      _xrTable1.EndInit();
      _DetailBand.Controls.Add(_xrTable1);

      // The footer table copies the detail table's width so that its cells line up with the data
      // columns above.
      ExtendedXRTable _xrTable2 = new ExtendedXRTable();
      _xrTable2.BeginInit();
      _xrTable2.WidthF = _xrTable1.WidthF;
      ExtendedXRTableRow _xrTableRow2 = new ExtendedXRTableRow();
      _xrTable2.Rows.Add(_xrTableRow2);
      // The RAZEM label cell has width 0 and is filled via SetColumnFill("razem"). It therefore
      // covers Lp., Nazwa and, when shown, Id zew.
      AddDataCell(_xrTableRow2, "RAZEM", Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
      // SummaryRunning.Report with SummaryFunc.Sum totals the column over every detail row of the
      // whole report, not per group or per page.
      AddDataBindCellSummary(_xrTableRow2, "tom_stan", "{0:0.######}", Style_SummaryData, TextAlignment.MiddleRight, kolsize["stan"], "STAN", DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:0.######}");
      AddDataBindCellSummary(_xrTableRow2, "tom_dostepne", "{0:0.######}", Style_SummaryData, TextAlignment.MiddleRight, kolsize["dostepne"], "DOSTĘPNE", DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:0.######}");
      AddDataBindCellSummary(_xrTableRow2, "tom_zamowione", "{0:0.######}", Style_SummaryData, TextAlignment.MiddleRight, kolsize["zamowione"], "ZAMÓWIONE", DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:0.######}");
      AddDataBindCellSummary(_xrTableRow2, "ilosc_zablokowanych", "{0:0.######}", Style_SummaryData, TextAlignment.MiddleRight, kolsize["zablokowane"], "ZABLOKOWANE", DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:0.######}");
      // This empty cell sits under the average net price column and keeps the later cells aligned,
      // since no total is shown for it.
      AddDataCell(_xrTableRow2, "", Style_TableData, TextAlignment.MiddleRight, kolsize["cenanetto"]);
      AddDataBindCellSummary(_xrTableRow2, "wartosc_netto_zakupu", "", Style_SummaryData, TextAlignment.MiddleRight, kolsize["wartnetto"], "WART. NETTO", DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "");
      // This empty cell sits under the gross price column for the same alignment reason, and the
      // gross sales value total follows it.
      AddDataCell(_xrTableRow2, "", Style_TableData, TextAlignment.MiddleRight, kolsize["cena"]);
      AddDataBindCellSummary(_xrTableRow2, "wartosc_brutto_sprzedazy", "", Style_SummaryData, TextAlignment.MiddleRight, kolsize["wart"], "WART. BRUTTO", DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "");
      _xrTableRow2.SetColumnFill("razem");
      _xrTable2.EndInit();
      _ReportFooterBand.Controls.Add(_xrTable2);
    }
  }
}
