/*
 * Counts valid entries and exits recorded in ticket control rows, grouped by the fields the user
 * chose, for a table or pivot report and an optional chart. wykonajZapytanie assembles one query:
 * grouping expressions go into SELECT, GROUP BY and ORDER BY, and two counters are added. Control
 * rows are joined to tickets, control points, zones, stations, seats and the standard term,
 * price-list and reservation tables. Every stored filter fragment and parameter is then applied
 * through FilterPart. The chart methods read the same grouping-key list and expect a result table
 * named "master".
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Statystyczne
{
  using DevExpress.XtraPivotGrid;
  using DevExpress.XtraReports.UI;
  using AlraRel.DevExpressTools.Translations;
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

  internal class KontrolaBiletow : KlasaRaportuBase, IKlasaRaportuGrupowanie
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
    /// "bilet_uczestnik" is one of the categories, and choosing a field from it triggers an extra
    /// join in wykonajZapytanie.
    /// </summary>
    public virtual List<string> getKategorieGrupowania()
    {
      return new List<string>
      {
        "bilet_kontrola",
        "pozycja_cennika",
        "rezerwacja",
        "termin",
        "bilet",
        "bilet_uczestnik"
      };
    }

    public bool GrupowanieRequired
    {
      get { return true; }
    }

    // Konstruktor
    public KontrolaBiletow()
    {
      OptionKolumny = true;
      AddStandardFilterGroup("kontrola"); // Wszystkie filtry dostępne w tym raporcie
      AddStandardFilterGroup("terminy"); // Wszystkie filtry dostępne w tym raporcie      
      AddStandardFilterGroup("pozycjacennika"); // Wszystkie filtry dostępne w tym raporcie      
      AddStandardFilterGroup("rezerwacja"); // Wszystkie filtry dostępne w tym raporcie      
      AddStandardFilterGroup("rezerwacjanabywca"); // Wszystkie filtry dostępne w tym raporcie 
      AddStandardFilterGroup("rezerwacjaodbiorca"); // Wszystkie filtry dostępne w tym raporcie 
    }

    /// <summary>
    /// Each stored SQL fragment becomes a separate WHERE condition, and every parameter is passed
    /// to AddStandardQueryParam by its key, whether or not a fragment uses it.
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

      // Each grouping expression is used both to group and to order, so rows come back sorted by
      // the grouping fields.
      foreach (string group in SQLPolaGrupowaniaGroup(PolaGrupowania))
      {
        querybuilder.AppendGroupBy(group);
        querybuilder.AppendOrderBy(group);
      }

      // bik_typwejscia 1 counts as an entry and 2 as an exit; rows with any other value add to
      // neither counter.
      querybuilder.AppendSelect("SUM(CASE WHEN bik_typwejscia = 1 THEN 1 ELSE 0 END)::INTEGER AS wejscia");
      querybuilder.AppendSelect("SUM(CASE WHEN bik_typwejscia = 2 THEN 1 ELSE 0 END)::INTEGER AS wyjscia");

      // First-entry mode turns on only when the parameter is the boxed int 2; a missing key,
      // another number or a non-int value uses the whole control table.
      if (filtr.DBParams.ContainsKey("kontrola_tylko_pierwsze_wejscie") && filtr.DBParams["kontrola_tylko_pierwsze_wejscie"] is int && (int)filtr.DBParams["kontrola_tylko_pierwsze_wejscie"] == 2)
      {
        DBQueryBuilder querybuilder_distinct = new DBQueryBuilder();
        // DISTINCT ON, together with the ORDER BY below, keeps the row with the lowest bik_id for
        // each ticket, zone and direction. For example, entries with ids 10 and 15 for one ticket
        // and zone leave only 10, so wejscia is 1.
        querybuilder_distinct.SetSelect("DISTINCT ON(bik_idbiletu, bik_idstrefy, bik_typwejscia) *");
        querybuilder_distinct.AppendFrom("t_biletykontrola");
        // Validity is checked inside the subquery so that the first row is chosen among valid rows
        // only.
        querybuilder_distinct.AppendWhere("bik_poprawny = TRUE");

        // Period filters are applied inside the subquery so the first row is picked within the
        // period. FilterPart later applies all fragments again to the outer query.
        foreach (var filter in filtr.SQL.Where(s => s.Key.StartsWith("kontrola_okres")))
        {
          querybuilder_distinct.AppendWhere(filter.Value);
        }
        querybuilder_distinct.AppendOrderBy("bik_idbiletu, bik_idstrefy, bik_typwejscia, bik_id");

        // Aliasing the subquery as t_biletykontrola keeps the table-qualified column references in
        // the joins below working in both branches.
        querybuilder.AppendFrom("(" + querybuilder_distinct.GetQuery(false) + ") t_biletykontrola");
      }
      else
        querybuilder.AppendFrom("t_biletykontrola");
      querybuilder.AppendJoin("INNER JOIN t_bilety ON bik_idbiletu = bil_id");
      querybuilder.AppendJoin("INNER JOIN t_punktykontroli ON bik_idpunktukontroli = pko_id ");
      querybuilder.AppendJoin("INNER JOIN t_strefy ON t_biletykontrola.bik_idstrefy = t_strefy.str_id ");
      querybuilder.AppendJoin("INNER JOIN t_stanowiska ON t_biletykontrola.bik_idstanowiska = t_stanowiska.stn_id");
      querybuilder.AppendJoin("LEFT JOIN t_miejsca on bil_idmiejsca = mie_id");
      querybuilder.AppendJoin("LEFT JOIN t_grupymiejsc on bil_idgrupymiejsc = gmi_id");
      querybuilder.AppendJoin("LEFT JOIN t_sektory on mie_idsektora = sek_id");
      AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.INNER, " bil_idterminu = ter_id");
      AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.INNER, " bil_idpozycjicennika = cpo_id");
      AppendStandardJoin(querybuilder, "rezerwacja", JOIN_TYPE.LEFT, " bil_idrezerwacji = rez_id");
      AppendStandardJoin(querybuilder, "rezerwacja_odbiorca", JOIN_TYPE.LEFT, "");
      AppendStandardJoin(querybuilder, "rezerwacja_klient", JOIN_TYPE.LEFT, "");

      // Grouping keys come from "pola_grupowania", with "pola_grupowania_pivot" used when the
      // first list is absent.
      var klucze_grupowania = new List<string>();
      if (filtr.DBParams.GetStringListToObject("pola_grupowania") != null)
      {
        klucze_grupowania = filtr.DBParams.GetStringListToObject("pola_grupowania");
      }
      else
      {
        klucze_grupowania = filtr.DBParams.GetStringListToObject("pola_grupowania_pivot");
      }

      // The participant join is added only when at least one chosen key belongs to a grouping
      // field of category "bilet_uczestnik".
      if (PoleGrupowania.DostepnePola.ToList().Where(pg => pg.Value.Kategoria == "bilet_uczestnik").Select(pg => pg.Key).Intersect(klucze_grupowania).Count() > 0)
        AppendStandardJoin(querybuilder, "bilet_uczestnik", JOIN_TYPE.LEFT, $"bilet_uczestnik_dane.kod_id = bil_iddanychuczestnika");

      // Only valid control rows are counted; in first-entry mode this repeats the subquery's
      // condition.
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
    /// A chart allows a single grouping field; more than one throws iKsorisException with a message
    /// for the user.
    /// </summary>
    public override void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
    {
      if (filtr.DBParams.GetStringListToObject("pola_grupowania").Count > 1)
        throw new iKsorisException("Wykres można wygenerować tylko dla jednego pola grupowania");
    }

    /// <summary>
    /// Reads the table named "master", the same name wykonajZapytanie passes to the query.
    /// </summary>
    public override System.Data.DataTable WykresGetDataTable(System.Data.DataSet ds)
    {
      return ds.Tables["master"];
    }

    /// <summary>
    /// The two series map to the wejscia and wyjscia columns produced by the query.
    /// </summary>
    public override List<SeriaWykresu> WykresGetDostepneSerie()
    {
      return new List<SeriaWykresu>
      {
        new SeriaWykresu("{wejscia}".Translate("Wejścia"), "wejscia", 1, "{wejscia}".Translate("Wejścia")),
        new SeriaWykresu("{wyjscia}".Translate("Wyjścia"), "wyjscia", 2, "{wyjscia}".Translate("Wyjścia")),
      };
    }

    /// <summary>
    /// The argument column is the grouping key with "_value" appended; for example, key "x" gives
    /// "x_value". Because of the single-field check, Last() is that one key.
    /// </summary>
    public override string WykresPoleArgumentu(FilterData filtr)
    {
      return filtr.DBParams.GetStringListToObject("pola_grupowania").Last() + "_value";
    }

    /// <summary>
    /// The X axis is labelled with the header text stored under "Pola grupowania".
    /// </summary>
    public override string WykresAxisXLabel(FilterData filtr)
    {
      return filtr.HeaderParams["Pola grupowania"];
    }
  }
}
