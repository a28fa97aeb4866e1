/*
 * Builds a grouped sales report that sets two date ranges side by side. The constructor replaces
 * the single period filter with two. wykonajZapytanie reads their SQL fragments from filtr.SQL and
 * builds one grouped query in which each period's measures carry their own suffix. When
 * sposob_wyliczania_nettovat is 2, that query is wrapped in an outer one. GetKolumny,
 * GetDomyslneKolumny and WykresGetDostepneSerie all refer to the same _1/_2 field names, so
 * renaming a field means changing all three lists.
 */
using DevExpress.XtraPivotGrid;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Wykresy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
  public class SprzedazBiletyWlasnyPorownawczyTerminy : SprzedazBiletyWlasny
  {
    /// <summary>
    /// Returns a fixed list and does not call the base method. Only these six categories are
    /// offered for grouping, and a category from the base report is lost unless it is added here.
    /// </summary>
    public override List<string> getKategorieGrupowania()
    {
      return new List<string>() { "dokument", "rezerwacja", "pozycja_dokumentu", "pozycja_dokumentu_bilet", "bilet", "termin" };
    }

    /// <summary>
    /// Defines 24 data columns: three groups (sprzedaz, zwroty, roznica) times four measures
    /// (netto, VAT, brutto, ilosc) times two periods. The period number is appended to both the
    /// group label and the DataField. For example, returns brutto for the second period is
    /// zwroty_brutto_2, under the label getEtykieta returns for "zwroty" followed by " 2". Every
    /// column is a summable Double in the pivot data area. Widths are 75, 65, 90 and 50 for netto,
    /// VAT, brutto and quantity, and the three money measures use MONEY_FORMAT.
    /// </summary>
    public override List<Kolumna> GetKolumny()
    {
      return new List<Kolumna>
      {
        new Kolumna
        {
          // The Grupa text is built for each column from getEtykieta, a space and the period
          // number, so the four columns of one group and period carry identical Grupa strings.
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 1",
          Header = TranslatorExtension.Translate("{^netto}", "NETTO"),
          DataField = "sprzedaz_netto_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 75
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 1",
          Header = TranslatorExtension.Translate("{^vat}", "VAT"),
          DataField = "sprzedaz_vat_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 65
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 1",
          Header = TranslatorExtension.Translate("{^brutto}", "BRUTTO"),
          DataField = "sprzedaz_brutto_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 90
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 1",
          Header = TranslatorExtension.Translate("{^ilosc}", "ILOŚĆ"),
          DataField = "sprzedaz_ilosc_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = string.Empty,
          Width = 50
        },

        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 1",
          Header = TranslatorExtension.Translate("{^netto}", "NETTO"),
          DataField = "zwroty_netto_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 75
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 1",
          Header = TranslatorExtension.Translate("{^vat}", "VAT"),
          DataField = "zwroty_vat_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 65
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 1",
          Header = TranslatorExtension.Translate("{^brutto}", "BRUTTO"),
          DataField = "zwroty_brutto_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 90
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 1",
          Header = TranslatorExtension.Translate("{^ilosc}", "ILOŚĆ"),
          DataField = "zwroty_ilosc_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = string.Empty,
          Width = 50
        },

        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 1",
          Header = TranslatorExtension.Translate("{^netto}", "NETTO"),
          DataField = "roznica_netto_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 75
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 1",
          Header = "VAT",
          DataField = "roznica_vat_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 65
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 1",
          Header = TranslatorExtension.Translate("{^brutto}", "BRUTTO"),
          DataField = "roznica_brutto_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 90
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 1",
          Header = TranslatorExtension.Translate("{^ilosc}", "ILOŚĆ"),
          DataField = "roznica_ilosc_1",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.INTEGER_FORMAT,
          Width = 50
        },

        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 2",
          Header = TranslatorExtension.Translate("{^netto}", "NETTO"),
          DataField = "sprzedaz_netto_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 75
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 2",
          Header = TranslatorExtension.Translate("{^vat}", "VAT"),
          DataField = "sprzedaz_vat_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 65
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 2",
          Header = TranslatorExtension.Translate("{^brutto}", "BRUTTO"),
          DataField = "sprzedaz_brutto_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 90
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("sprzedaz", "SPRZEDAZ") + " 2",
          Header = TranslatorExtension.Translate("{^ilosc}", "ILOŚĆ"),
          DataField = "sprzedaz_ilosc_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = string.Empty,
          Width = 50
        },

        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 2",
          Header = TranslatorExtension.Translate("{^netto}", "NETTO"),
          DataField = "zwroty_netto_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 75
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 2",
          Header = TranslatorExtension.Translate("{^vat}", "VAT"),
          DataField = "zwroty_vat_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 65
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 2",
          Header = TranslatorExtension.Translate("{^brutto}", "BRUTTO"),
          DataField = "zwroty_brutto_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 90
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("zwroty", "ZWROTY") + " 2",
          Header = TranslatorExtension.Translate("{^ilosc}", "ILOŚĆ"),
          DataField = "zwroty_ilosc_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = string.Empty,
          Width = 50
        },

        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 2",
          Header = TranslatorExtension.Translate("{^netto}", "NETTO"),
          DataField = "roznica_netto_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 75
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 2",
          Header = TranslatorExtension.Translate("{^vat}", "VAT"),
          DataField = "roznica_vat_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 65
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 2",
          Header = TranslatorExtension.Translate("{^brutto}", "BRUTTO"),
          DataField = "roznica_brutto_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.MONEY_FORMAT,
          Width = 90
        },
        new Kolumna
        {
          Grupa = SprzedazWlasny.getEtykieta("roznica", "RÓŻNICA") + " 2",
          Header = TranslatorExtension.Translate("{^ilosc}", "ILOŚĆ"),
          DataField = "roznica_ilosc_2",
          Typ = Kolumna_Typ.DANE,
          AllowSummary = true,
          PivotArea = PivotArea.DataArea,
          DataType = DevExpress.XtraReports.UI.FieldType.Double,
          Format = XR_BaseRaport.INTEGER_FORMAT,
          Width = 50
        },
      };
    }

    /// <summary>
    /// Columns shown by default are the brutto and quantity differences for each period. Every
    /// entry is a DataField defined in GetKolumny.
    /// </summary>
    public override List<string> GetDomyslneKolumny()
    {
      return new List<string>
      {
        "roznica_brutto_1",
        "roznica_ilosc_1",
        "roznica_brutto_2",
        "roznica_ilosc_2"
      };
    }

    /// <summary>
    /// Names the two filters whose SQL fragments wykonajZapytanie reads as
    /// filtr.SQL["termin_okres_1"] and filtr.SQL["termin_okres_2"]. Renaming a period filter in the
    /// constructor means renaming it here and in those lookups too.
    /// </summary>
    public override List<string> getQueryPartsFromFilters()
    {
      return new List<string>
      {
        "termin_okres_1",
        "termin_okres_2"
      };
    }

    /// <summary>
    /// Returns true when at least one entry of the pola_grupowania parameter is a key of
    /// PoleGrupowania.DostepnePola whose Kategoria is "bilet". For example, grouping by two fields
    /// where one has that category gives an intersection of one element and so true. An empty
    /// grouping list gives false.
    /// </summary>
    bool requireBilety(FilterData filter)
    {
      if (filter.DBParams.GetStringListToObject("pola_grupowania").Intersect(PoleGrupowania.DostepnePola.ToList().Where(pg => pg.Value.Kategoria == "bilet").Select(pg => pg.Key)).Count() > 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Adds the two period filters and then drops the inherited single-period filter
    /// "termin_okres", so the user sets two ranges instead of one.
    /// </summary>
    public SprzedazBiletyWlasnyPorownawczyTerminy()
    {
      AddStandardFilter("termin_okres_1");
      AddStandardFilter("termin_okres_2");

      _DostepneFiltry.Remove("termin_okres");
    }

    /// <summary>
    /// Builds and runs the comparison query. The inner query selects and groups by the chosen
    /// grouping fields and adds measure fields for each period. It then gets its joins, conditions
    /// and filters from FromPart, WherePart and FilterPart, and is finally restricted to rows that
    /// fall in either period.
    /// </summary>
    public override DataSet wykonajZapytanie(FilterData filtr)
    {
      PrepareSettings(filtr);
      PrepareSettings(filtr);

      // A sposob_wyliczania_nettovat value of 2 switches to WYLICZAJ. Any other value, including
      // the default of 1, leaves MetodaWyliczania as it was.
      if (filtr.DBParams.GetInteger("sposob_wyliczania_nettovat", 1) == 2)
      {
        MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ;
      }

      DBQueryBuilder querybuilder = new DBQueryBuilder();
      querybuilder.UseNewLine = true;

      // SELECT and GROUP BY entries come from the same PolaGrupowania list, so each grouping field
      // appears in both clauses. An empty list adds no grouping columns.
      foreach (string fieldselect in SQLPolaGrupowaniaSelect(PolaGrupowania, ""))
      {
        querybuilder.AppendSelect(fieldselect);
      }

      foreach (string fieldgroup in SQLPolaGrupowaniaGroup(PolaGrupowania))
      {
        querybuilder.AppendGroupBy(fieldgroup);
      }

      // Measures are added once per period. Each call gets the suffix that matches the _1/_2
      // DataField names in GetKolumny and that period's own SQL condition, so both periods end up
      // as separate columns of the same result row.
      SelectFields(querybuilder, filtr, "_1", filtr.SQL["termin_okres_1"]);
      SelectFields(querybuilder, filtr, "_2", filtr.SQL["termin_okres_2"]);

      // In WYLICZAJ mode the inner rows are also split by sta_wartosc. The outer query below
      // groups only by the grouping field names, so rows that differ only in sta_wartosc are
      // merged again there.
      if (MetodaWyliczania == FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
      {
        querybuilder.AppendSelect("sta_wartosc");
        querybuilder.AppendGroupBy("sta_wartosc");
      }

      FromPart(querybuilder, filtr);
      WherePart(querybuilder, filtr);
      FilterPart(querybuilder, filtr);

      // Keeps only rows matching at least one period's condition. A row that falls only in period
      // 1 passes this filter. Which suffix's measures it feeds depends on the condition passed to
      // each SelectFields call above.
      querybuilder.AppendWhere("(" + filtr.SQL["termin_okres_1"] + " OR " + filtr.SQL["termin_okres_2"] + ")");

      string q = querybuilder.GetQuery(false);

      // In WYLICZAJ mode the finished inner query becomes the subquery podzapytanie. Without this
      // branch, q runs unchanged.
      if (MetodaWyliczania == FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
      {
        querybuilder = new DBQueryBuilder();
        querybuilder.UseNewLine = true;

        // The outer query selects, groups and orders by the names from
        // SQLPolaGrupowaniaSelectNames, so its rows come back sorted by the grouping fields.
        foreach (string fieldselect in SQLPolaGrupowaniaSelectNames(PolaGrupowania, ""))
        {
          querybuilder.AppendSelect(fieldselect);
          querybuilder.AppendGroupBy(fieldselect);
          querybuilder.AppendOrderBy(fieldselect);
        }
        // Each period's values are added to the outer query with the same _1/_2 suffixes used in
        // the inner query.
        SelectFieldsWyliczanie(querybuilder, filtr, "_1");
        SelectFieldsWyliczanie(querybuilder, filtr, "_2");
        querybuilder.AppendFrom("(" + q + ") podzapytanie");
        q = querybuilder.GetQuery(false);
      }

      // Runs q through iDB.instance.Query with "master" and returns its Result cast to DataSet.
      return (DataSet)iDB.instance.Query(q, "master").Result;
    }

    /// <summary>
    /// Offers four chart series, one per period for quantity and one per period for brutto, reading
    /// the roznica_ilosc and roznica_brutto columns defined in GetKolumny. The two quantity series
    /// share the number 1 and one common label. The two value series share 2 and another common
    /// label.
    /// </summary>
    public override List<SeriaWykresu> WykresGetDostepneSerie()
    {
      return new List<SeriaWykresu>
      {
        new SeriaWykresu(TranslatorExtension.Translate("{liczba_sprzedanych_blietow_w_okresie_1}", "Liczba sprzedanych biletów w okresie 1"), "roznica_ilosc_1", 1, TranslatorExtension.Translate("{liczba_sprzedanych_blietow}", "Liczba sprzedanych biletów"), false),
        new SeriaWykresu(TranslatorExtension.Translate("{liczba_sprzedanych_blietow_w_okresie_2}", "Liczba sprzedanych biletów w okresie 2"), "roznica_ilosc_2", 1, TranslatorExtension.Translate("{liczba_sprzedanych_blietow}", "Liczba sprzedanych biletów"), false),

        new SeriaWykresu(TranslatorExtension.Translate("{wartosc_sprzedanych_blietow_w_okresie_1}", "Wartość sprzedanych biletów w okresie 1"), "roznica_brutto_1", 2, TranslatorExtension.Translate("{wartosc_sprzedanych_blietow}", "Wartość sprzedanych biletów"), false),
        new SeriaWykresu(TranslatorExtension.Translate("{wartosc_sprzedanych_blietow_w_okresie_2}", "Wartość sprzedanych biletów w okresie 2"), "roznica_brutto_2", 2, TranslatorExtension.Translate("{wartosc_sprzedanych_blietow}", "Wartość sprzedanych biletów"), false),
      };
    }
  }
}
