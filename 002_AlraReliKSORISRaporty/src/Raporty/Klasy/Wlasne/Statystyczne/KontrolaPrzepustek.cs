/*
 * Counts valid entries and exits from control rows tied to passes, grouped by the user's chosen
 * fields, and feeds the same table, pivot and chart flow as the ticket control report.
 * wykonajZapytanie puts grouping expressions into SELECT, GROUP BY and ORDER BY and adds the two
 * counters. It joins control rows to passes, control points, zones, stations and pass categories,
 * plus optional contractor and employee data. Then it applies every stored filter fragment and
 * parameter through FilterPart. There is no first-entry mode here, so every valid control row is
 * counted.
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Statystyczne
{
  using DevExpress.XtraPivotGrid;
  using DevExpress.XtraReports.UI;
  using AlraRel.DevExpressTools.Translations;
  using AlraRel.iKSORIS.Common;
  using AlraRel.iKSORIS.Common.Database;
  using AlraRel.iKSORIS.Common.Exceptions;
  using AlraRel.iKSORIS.Raporty.Filters;
  using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
  using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
  using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
  using AlraRel.iKSORIS.Raporty.Wykresy;
  using AlraRel.Tools.Common;
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;

  public class KontrolaPrzepustek : KlasaRaportuBase, IKlasaRaportuGrupowanie
  {
    // Definicja kolumn raportu
    public override List<Kolumna> GetKolumny()
    {
      return new List<Kolumna>
      {
        new Kolumna { Header = "{wejscia}".Translate("Wejścia"), DataField = "wejscia", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Format = XR_BaseRaport.INTEGER_FORMAT, Width = 75 },
        new Kolumna { Header = "{wyjscia}".Translate("Wyjścia"), DataField = "wyjscia", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Format = XR_BaseRaport.INTEGER_FORMAT, Width = 65 },
      };
    }

    /// <summary>
    /// Grouping is offered only over control and pass fields.
    /// </summary>
    public virtual List<string> getKategorieGrupowania()
    {
      return new List<string>
      {
        "kontrola",
        "przepustka",
      };
    }

    public bool GrupowanieRequired
    {
      get { return true; }
    }

    // Konstruktor
    public KontrolaPrzepustek()
    {
      OptionKolumny = true;
      AddStandardFilterGroup("kontrola"); // Wszystkie filtry dostępne w tym raporcie
      AddStandardFilterGroup("przepustka"); // Wszystkie filtry dostępne w tym raporcie              
    }

    /// <summary>
    /// Each stored SQL fragment becomes its own WHERE condition, and every parameter is handed to
    /// AddStandardQueryParam by its key.
    /// </summary>
    protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
    {
      //Dodaj zapisane zapytania z checkboxów
      foreach (KeyValuePair<string, string> sql in filtr.SQL)
      {
        querybuilder.AppendWhere(sql.Value);
      }

      //Dodaj zapisane parametry
      foreach (KeyValuePair<string, object> par in filtr.DBParams)
      {
        AddStandardQueryParam(querybuilder, par.Key, par.Value);
      }
    }

    public override System.Data.DataSet wykonajZapytanie(FilterData filtr)
    {
      // Runs before PolaGrupowania is read below.
      base.PrepareSettings(filtr);

      //Główne zapytanie
      DBQueryBuilder querybuilder = new DBQueryBuilder() { UseNewLine = true };

      // Zapytanie główne
      foreach (string sel in base.SQLPolaGrupowaniaSelect(PolaGrupowania))
      {
        querybuilder.AppendSelect(sel);
      }

      // Each grouping expression is used both to group and to order the rows.
      foreach (string group in SQLPolaGrupowaniaGroup(PolaGrupowania))
      {
        querybuilder.AppendGroupBy(group);
        querybuilder.AppendOrderBy(group);
      }

      // Type 1 is counted as an entry and type 2 as an exit; other values add to neither.
      querybuilder.AppendSelect("SUM(CASE WHEN bik_typwejscia = 1 THEN 1 ELSE 0 END)::INTEGER AS wejscia");
      querybuilder.AppendSelect("SUM(CASE WHEN bik_typwejscia = 2 THEN 1 ELSE 0 END)::INTEGER AS wyjscia");

      querybuilder.AppendFrom("t_biletykontrola");
      // The inner join keeps only control rows whose bik_idprzepustki matches a pass.
      querybuilder.AppendJoin("INNER JOIN t_przepustki ON bik_idprzepustki = prz_id");
      querybuilder.AppendJoin("INNER JOIN t_punktykontroli ON bik_idpunktukontroli = pko_id ");
      querybuilder.AppendJoin("INNER JOIN t_strefy ON t_biletykontrola.bik_idstrefy = t_strefy.str_id ");
      querybuilder.AppendJoin("INNER JOIN t_stanowiska ON t_biletykontrola.bik_idstanowiska = t_stanowiska.stn_id");
      // A pass must have a matching category or its control rows are dropped.
      querybuilder.AppendJoin("INNER JOIN t_przepustkikategorie ON prz_idkategorii = prk_id");
      // Left joins keep passes without contractor data or an employee. The contractor table is
      // reached through the contractor-data alias, so that join must come first.
      querybuilder.AppendJoin("LEFT JOIN t_kontrahencidane kontrahentdane ON prz_iddanychkontrahenta = kod_id");
      querybuilder.AppendJoin("LEFT JOIN t_kontrahenci kontrahent ON kontrahentdane.kod_idkontrahenta = kon_id");
      querybuilder.AppendJoin("LEFT JOIN t_pracownicy pracownik ON pracownik.pra_id = prz_idpracownika");

      // Only valid control rows are counted.
      querybuilder.AppendWhere("bik_poprawny = TRUE");
      FilterPart(querybuilder, filtr);

      //Wywołanie raportu
      string sql = querybuilder.GetQuery(false);

      //Pobierz dane z bazy
      return (DataSet)iDB.instance.Query(sql, "master").Result;
    }

    public override bool WykresCzyDostepny()
    {
      return true;
    }

    /// <summary>
    /// A chart allows a single grouping field; more than one throws iKsorisException.
    /// </summary>
    public override void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
    {
      if (filtr.DBParams.GetStringListToObject("pola_grupowania").Count > 1)
        throw new iKsorisException("Wykres można wygenerować tylko dla jednego pola grupowania");
    }

    /// <summary>
    /// Reads the table named "master", the name passed to the query in wykonajZapytanie.
    /// </summary>
    public override System.Data.DataTable WykresGetDataTable(System.Data.DataSet ds)
    {
      return ds.Tables["master"];
    }

    public override List<SeriaWykresu> WykresGetDostepneSerie()
    {
      return new List<SeriaWykresu>
      {
        new SeriaWykresu("{wejscia}".Translate("Wejścia"), "wejscia", 1, "{wejscia}".Translate("Wejścia")),
        new SeriaWykresu("{wyjscia}".Translate("Wyjścia"), "wyjscia", 2, "{wyjscia}".Translate("Wyjścia")),
      };
    }

    /// <summary>
    /// The argument column is the single grouping key with "_value" appended.
    /// </summary>
    public override string WykresPoleArgumentu(FilterData filtr)
    {
      return filtr.DBParams.GetStringListToObject("pola_grupowania").Last() + "_value";
    }

    public override string WykresAxisXLabel(FilterData filtr)
    {
      return filtr.HeaderParams["Pola grupowania"];
    }
  }
}
