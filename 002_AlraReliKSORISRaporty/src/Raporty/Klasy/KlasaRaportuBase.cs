/*
 * Base for report classes: it holds the filters a report offers, the settings read from the
 * incoming filter data and protected helpers that build PostgreSQL query text through
 * DBQueryBuilder. Filters come from FilterManager by name or by group into _DostepneFiltry. The
 * virtual column, sort, query and chart members return empty lists, empty strings, null or false
 * here. PrepareSettings fills PolaGrupowania, which the grouping helpers take as input and
 * AppendStandardJoin reads directly to choose optional joins, so it must run before joins are
 * built. AddStandardQueryParam converts a value to its database form by runtime type before
 * setting it on the builder.
 */
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Wykresy;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy
{
    public class KlasaRaportuBase
    {
        /// <summary>
        /// None of these four flags is read anywhere in this class; they are only stored.
        /// </summary>
        public bool OptionKolumny { get; set; }
        public bool OptionDokladnoscObliczen { get; set; }
        public bool OptionSortowanie { get; set; }
        public bool OptionSzczegoly { get; set; }

        /// <summary>
        /// Starts at 2 and is overwritten in PrepareSettings from the "dokladnosc_obliczen" entry,
        /// with the current value passed as the fallback argument.
        /// </summary>
        public int DokladnoscObliczen { get; set; } = 2;
        /// <summary>
        /// Keys of the requested grouping fields. PrepareSettings replaces the list, and
        /// AppendStandardJoin checks it for exact keys and prefixes to decide which extra joins to
        /// add.
        /// </summary>
        protected List<string> PolaGrupowania { get; set; } = new List<string>();

        /// <summary>
        /// Set from the "sortsql" entry in PrepareSettings, empty when absent; nothing in this
        /// class uses it.
        /// </summary>
        protected string SortSQL { get; set; }

        /// <summary>
        /// Filters the report exposes, keyed by filter name. getDostepneFiltry hands out this same
        /// instance, so changes made through the returned dictionary change the report's filters.
        /// </summary>
        protected Dictionary<string, FilterInformation> _DostepneFiltry = new Dictionary<string, FilterInformation>();

        #region uniwerslane dane wejsciowe (filtry)
       
        /// <summary>
        /// Adds to a caller-supplied dictionary rather than the report's own. Dictionary.Add throws
        /// ArgumentException if the name is already present, unlike AddStandardFilterGroup, which
        /// skips existing keys.
        /// </summary>
        protected FilterInformation AddStandardFilter(Dictionary<string, FilterInformation> filtry, string name)
        {
            filtry.Add(name, FilterManager.GetStandardFilterInformation(name));
            return filtry[name];
        }
        /// <summary>
        /// Returns the stored entry so the caller can adjust it after adding. A repeated name
        /// throws from Dictionary.Add instead of being skipped.
        /// </summary>
        protected FilterInformation AddStandardFilter(string name)
        {
            _DostepneFiltry.Add(name, FilterManager.GetStandardFilterInformation(name));
            return _DostepneFiltry[name];
        }
        /// <summary>
        /// Unknown names are ignored, so removing a filter that was never added is harmless.
        /// </summary>
        protected void DelStandardFilter(string name)
        {
            if (_DostepneFiltry.ContainsKey(name))
            {
                _DostepneFiltry.Remove(name);
            }
        }

        /// <summary>
        /// Delegates to AddFiltry, so an empty or null group adds nothing and keys already
        /// registered keep their existing entry.
        /// </summary>
        protected void AddStandardFilterGroup(string group_name)
        {
            this.AddFiltry(FilterManager.GetStandardFilterInformationByGroup(group_name));
        }
        /// <summary>
        /// Same keep-first rule as AddFiltry, but the target is the caller's dictionary and there
        /// is no early return for an empty group.
        /// </summary>
        protected void AddStandardFilterGroup(Dictionary<string, FilterInformation> filtry, string group_name)
        {
            foreach (KeyValuePair<string, FilterInformation> item in FilterManager.GetStandardFilterInformationByGroup(group_name))
            {
                if (!filtry.ContainsKey(item.Key))
                {
                    filtry.Add(item.Key, item.Value);
                }
            }
        }
        /// <summary>
        /// Merges without overwriting: an entry already present under a key wins over the incoming
        /// one. Null or empty input returns at once.
        /// </summary>
        public void AddFiltry(Dictionary<string, FilterInformation> range)
        {
            if (range == null || range.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<string, FilterInformation> item in range)
            {
                if (!_DostepneFiltry.ContainsKey(item.Key))
                {
                    _DostepneFiltry.Add(item.Key, item.Value);
                }
            }
        }

        #endregion

        #region inicjalizacja kolumn oraz opcji filtrów

        /// <summary>
        /// Base report has no columns; the default column list below is derived from whatever an
        /// override returns.
        /// </summary>
        public virtual List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>();
        }
        /// <summary>
        /// By default every column is a default column. For example, if GetKolumny yields columns
        /// named "a" and "b", this returns ["a", "b"].
        /// </summary>
        public virtual List<string> GetDomyslneKolumny()
        {
            return GetKolumny().Select(k => k.Name).ToList();
        }
        public virtual List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>();
        }
        /// <summary>
        /// Returns the live field, not a copy.
        /// </summary>
        public virtual Dictionary<string, FilterInformation> getDostepneFiltry()
        {
            return _DostepneFiltry;
        }
        #endregion
        #region metody pomocnicze dla query builder

        /// <summary>
        /// Produces only the output column names, two per recognised grouping key. For a key whose
        /// PoleGrupowania.Value is "abc" and sufix "_2", it yields "abc_id_2" and "abc_value_2".
        /// Keys missing from PoleGrupowania.DostepnePola are skipped silently, so the list can be
        /// shorter than the input.
        /// </summary>
        protected List<string> SQLPolaGrupowaniaSelectNames(List<string> polaGrupowania, string sufix = "")
        {
            List<string> groupby = new List<string>();
            foreach (string pole_grupowania in polaGrupowania)
            {
                if (PoleGrupowania.DostepnePola.ContainsKey(pole_grupowania))
                {
                    PoleGrupowania pg = PoleGrupowania.DostepnePola[pole_grupowania];
                    groupby.Add(pg.Value + "_id" + sufix);
                    groupby.Add(pg.Value + "_value" + sufix);
                }
            }
            return groupby;
        }
        /// <summary>
        /// SELECT-list counterpart of SQLPolaGrupowaniaSelectNames: each recognised key gives its
        /// id and value expressions aliased with exactly the names that method produces, so the two
        /// stay aligned when an outer query selects from an inner one.
        /// </summary>
        protected List<string> SQLPolaGrupowaniaSelect(List<string> polaGrupowania, string sufix = "")
        {
            List<string> groupby = new List<string>();
            foreach (string pole_grupowania in polaGrupowania)
            {
                if (PoleGrupowania.DostepnePola.ContainsKey(pole_grupowania))
                {
                    PoleGrupowania pg = PoleGrupowania.DostepnePola[pole_grupowania];
                    groupby.Add(pg.SQLSelectId + " as " + pg.Value + "_id" + sufix);
                    groupby.Add(pg.SQLSelectValue + " as " + pg.Value + "_value" + sufix);
                }
            }
            return groupby;
        }
        /// <summary>
        /// One GROUP BY expression per recognised key, in input order; unknown keys are dropped as
        /// in the select helpers.
        /// </summary>
        protected List<string> SQLPolaGrupowaniaGroup(List<string> polaGrupowania)
        {
            List<string> groupby = new List<string>();
            foreach (string pole_grupowania in polaGrupowania)
            {
                if (PoleGrupowania.DostepnePola.ContainsKey(pole_grupowania))
                {
                    PoleGrupowania pg = PoleGrupowania.DostepnePola[pole_grupowania];
                    groupby.Add(pg.SQLGroupBy);
                }
            }
            return groupby;
        }
        /// <summary>
        /// FROM makes the named table the query's base table in the cases that check for it;
        /// anywhere else it behaves as a LEFT join.
        /// </summary>
        public enum JOIN_TYPE
        {
            INNER,
            LEFT,
            FROM
        }
        /// <summary>
        /// Appends the joins for a named entity. Most cases join a main table, using poleLaczenia
        /// as its ON condition or a default condition, then add dependent lookup joins. Several
        /// cases also read PolaGrupowania, so it must already hold the grouping fields. Names with
        /// no case add nothing.
        /// </summary>
        protected void AppendStandardJoin(DBQueryBuilder query, string nazwa, JOIN_TYPE type, string poleLaczenia = "")
        {
            // Anything other than INNER, including FROM, becomes "LEFT JOIN" here, so cases that
            // never test for FROM still produce a LEFT join when given it.
            string jointype = string.Empty;
            if (type == JOIN_TYPE.INNER)
            {
                jointype = "INNER JOIN";
            }
            else
            {
                jointype = "LEFT JOIN";
            }
            switch (nazwa)
            {
                // A join condition is mandatory unless the term table is the base table; an empty
                // one throws iKsorisException.
                case "termin":
                    if (string.IsNullOrEmpty(poleLaczenia) && type != JOIN_TYPE.FROM)
                    {
                        throw new iKsorisException("Nie podane pole łączenia - " + nazwa);
                    }
                    if (type == JOIN_TYPE.FROM)
                    {
                        query.AppendFrom("t_terminy");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_terminy ON " + poleLaczenia);
                    }
                   
                    // As base table every term must have an event, object and status, so INNER is
                    // used. When terms are joined in, the caller's join type is reused, because an
                    // INNER dependent after a LEFT term join would drop the rows that had no term.
                    if (type == JOIN_TYPE.FROM)
                    {
                        query.AppendJoin("INNER JOIN t_wydarzenia ON ter_idwydarzenia = wyd_id");
                        query.AppendJoin("INNER JOIN t_obiekty ON ter_idobiektu = obi_id");
                        query.AppendJoin("INNER JOIN t_statusyterminow ON ter_idstatusu = ste_id");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_wydarzenia ON ter_idwydarzenia = wyd_id");
                        query.AppendJoin(jointype + " t_obiekty ON ter_idobiektu = obi_id");
                        query.AppendJoin(jointype + " t_statusyterminow ON ter_idstatusu = ste_id");
                    }
                    

                    // These lookups are optional for a term and are always LEFT so they never
                    // remove term rows.
                    query.AppendJoin("LEFT JOIN t_lokalizacje ON ter_idlokalizacji = lok_id");
                    query.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id");
                    query.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id");
                    query.AppendJoin("LEFT JOIN t_tematywydarzenkategorie ON twd_idkategorii = ktw_id");
                    query.AppendJoin("LEFT JOIN t_terminyiloscibiletow ON ter_id = til_idterminu");
                    query.AppendJoin("LEFT JOIN t_jezyki termin_jezyk ON ter_idjezyka = termin_jezyk.jez_id");

                    // The subquery is grouped by tor_idterminu, so each term gets at most one row
                    // carrying all organiser ids as an array and their names as a single string,
                    // and term rows are not multiplied by the number of organisers.
                    query.AppendJoin(@"LEFT JOIN
                                        (
                                            SELECT tor_idterminu,array_agg(kon_id) ids_organizatorow, array_to_string(array_agg(kod_nazwa), '','') nazwy_organizatorow
                                            FROM t_terminyorganizatorzy INNER JOIN v_kontrahenci ON tor_idorganizatora = kon_id
                                            GROUP BY tor_idterminu
                                        ) organizatorzy ON organizatorzy.tor_idterminu = ter_id");

                    // One join per dictionary grouping field. For "termin_slownik_12" the suffix
                    // parses to 12, the subquery keeps only dictionary 12's values, and a value
                    // matches when the JSONB array under key "12" in ter_wartoscislownikow
                    // contains its id. A suffix that is not an integer is skipped.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("termin_slownik_")))
                    {
                        int slownik_id = 0;
                        if(int.TryParse(pole.Replace("termin_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = " + slownik_id + @"
                                ) termin_slownik_" + slownik_id + " ON ter_wartoscislownikow->'" + slownik_id + "' @> termin_slownik_" + slownik_id + ".slw_id::TEXT::JSONB");
                        }
                    }
                    // The event dictionary join builds a one-key JSONB object per value row, e.g.
                    // {"5":[31]} for slownik 5 and value id 31, and matches when
                    // wyd_wartoscislownikow contains it. Unlike the term version, there is no
                    // subquery filtering by slw_idslownika.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("termin_wydarzenie_slownik_")))
                    {
                        int slownik_id = 0;
                        if (int.TryParse(pole.Replace("termin_wydarzenie_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(" LEFT JOIN t_slownikiwartosci wydarzenie_slownik_" + slownik_id + " ON wyd_wartoscislownikow @> ('{\"" + slownik_id + "\":['||wydarzenie_slownik_" + slownik_id + ".slw_id||']}')::JSONB");
                        }
                    }
                    // Same containment pattern as the event dictionaries, applied to the
                    // location's lok_wartoscislownikow and aliased lokalizacja_slownik_N.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("termin_lokalizacja_slownik_")))
                    {
                        int slownik_id = 0;
                        if (int.TryParse(pole.Replace("termin_lokalizacja_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(" LEFT JOIN t_slownikiwartosci lokalizacja_slownik_" + slownik_id + " ON lok_wartoscislownikow @> ('{\"" + slownik_id + "\":['||lokalizacja_slownik_" + slownik_id + ".slw_id||']}')::JSONB");
                        }
                    }
                    // Same containment pattern again, on the event group's wyg_wartoscislownikow,
                    // aliased grupa_wydarzen_slownik_N.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("termin_grupa_wydarzen_slownik_")))
                    {
                        int slownik_id = 0;
                        if (int.TryParse(pole.Replace("termin_grupa_wydarzen_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(" LEFT JOIN t_slownikiwartosci grupa_wydarzen_slownik_" + slownik_id + " ON wyg_wartoscislownikow @> ('{\"" + slownik_id + "\":['||grupa_wydarzen_slownik_" + slownik_id + ".slw_id||']}')::JSONB");
                        }
                    }

                    // Staff assignments are joined when any grouping field starts with
                    // "termin_personel_"; only rows with pzl_usuniety = FALSE match.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("termin_personel_")))
                    {
                        query.AppendJoin("LEFT JOIN t_pracownicyzlecenia ON ter_id = pzl_idterminu AND pzl_usuniety = FALSE AND (array_upper(:termin_personel,1) IS NULL OR  pzl_idpracownika =ANY(:termin_personel))");
                        query.AppendJoin("LEFT JOIN t_pracownicy personel ON personel.pra_id = pzl_idpracownika");
                        // Registers termin_personel with an empty int array. For an empty array,
                        // array_upper returns NULL in PostgreSQL, so the condition admits every
                        // non-deleted assignment of the term.
                        query.AddParamName("termin_personel", DBHelper.ParseIntArrayToDB(new int[0]));
                    }

                    break;
                // Starts from the participant's data row and reaches the contractor from it, then
                // the country and category. Only the first join uses the caller's type; the rest
                // are LEFT.
                case "bilet_uczestnik":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane bilet_uczestnik_dane ON bil_iddanychuczestnika = bilet_uczestnik_dane.kod_id");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane bilet_uczestnik_dane ON " + poleLaczenia);
                    }
                    query.AppendJoin("LEFT JOIN t_kontrahenci bilet_uczestnik ON bilet_uczestnik_dane.kod_idkontrahenta  = bilet_uczestnik.kon_id");
                    query.AppendJoin("LEFT JOIN t_kraje bilet_uczestnik_kraj ON bilet_uczestnik_dane.kod_idkraju  = bilet_uczestnik_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie bilet_uczestnik_kategoria ON bilet_uczestnik.kon_idkategorii  = bilet_uczestnik_kategoria.kok_id");
                    break;
                // Same shape as bilet_uczestnik, with the karnet's kar_iddanychuczestnika as the
                // default link and karnet_uczestnik_* aliases.
                case "karnet_uczestnik":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane karnet_uczestnik_dane ON kar_iddanychuczestnika = karnet_uczestnik_dane.kod_id");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane karnet_uczestnik_dane ON " + poleLaczenia);
                    }
                    query.AppendJoin("LEFT JOIN t_kontrahenci karnet_uczestnik ON karnet_uczestnik_dane.kod_idkontrahenta  = karnet_uczestnik.kon_id");
                    query.AppendJoin("LEFT JOIN t_kraje karnet_uczestnik_kraj ON karnet_uczestnik_dane.kod_idkraju  = karnet_uczestnik_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie karnet_uczestnik_kategoria ON karnet_uczestnik.kon_idkategorii  = karnet_uczestnik_kategoria.kok_id");
                    break;
                // Same shape, defaulting to the document's dok_iddanychkontrahenta and using
                // dokument_kontrahent_* aliases.
                case "dokument_kontrahent":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane dokument_kontrahent_dane ON dok_iddanychkontrahenta = dokument_kontrahent_dane.kod_id");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane dokument_kontrahent_dane ON " + poleLaczenia);
                    }
                    query.AppendJoin("LEFT JOIN t_kontrahenci dokument_kontrahent ON dokument_kontrahent_dane.kod_idkontrahenta  = dokument_kontrahent.kon_id");
                    query.AppendJoin("LEFT JOIN t_kraje dokument_kontrahent_kraj ON dokument_kontrahent_dane.kod_idkraju  = dokument_kontrahent_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie dokument_kontrahent_kategoria ON dokument_kontrahent.kon_idkategorii  = dokument_kontrahent_kategoria.kok_id");
                    break;
                // Same shape, defaulting to dok_iddanychodbiorcy and using dokument_odbiorca_*
                // aliases.
                case "dokument_odbiorca":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane dokument_odbiorca_dane ON dok_iddanychodbiorcy = dokument_odbiorca_dane.kod_id");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahencidane dokument_odbiorca_dane ON " + poleLaczenia);
                    }
                    query.AppendJoin("LEFT JOIN t_kontrahenci dokument_odbiorca ON dokument_odbiorca_dane.kod_idkontrahenta  = dokument_odbiorca.kon_id");
                    query.AppendJoin("LEFT JOIN t_kraje dokument_odbiorca_kraj ON dokument_odbiorca_dane.kod_idkraju  = dokument_odbiorca_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie dokument_odbiorca_kategoria ON dokument_odbiorca.kon_idkategorii  = dokument_odbiorca_kategoria.kok_id");
                    break;
                // Reverse direction: the contractor is joined first and its data row is reached
                // through kon_iddanych. The data join reuses the caller's join type, so an INNER
                // call also requires the data row.
                case "dokument_klient":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahenci dokument_klient ON dokument_klient.kon_id = dok_idklienta");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahenci dokument_klient ON " + poleLaczenia);
                    }
                    query.AppendJoin(jointype + " t_kontrahencidane dokument_klient_dane ON dokument_klient.kon_iddanych = dokument_klient_dane.kod_id");
                    query.AppendJoin("LEFT JOIN t_kraje dokument_klient_kraj ON dokument_klient_dane.kod_idkraju  = dokument_klient_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie dokument_klient_kategoria ON dokument_klient.kon_idkategorii  = dokument_klient_kategoria.kok_id");
                    break;
                // poleLaczenia is ignored here; the contractor is either the base table or joined
                // on rez_idodbiorcy, which needs the reservation table already in the query.
                case "rezerwacja_odbiorca":
                    if (type == JOIN_TYPE.FROM)
                    {
                        query.AppendFrom("t_kontrahenci rezerwacja_odbiorca ");
                    }
                    else {
                        query.AppendJoin(jointype + " t_kontrahenci rezerwacja_odbiorca  ON rezerwacja_odbiorca.kon_id = rez_idodbiorcy ");
                    }
                    // The data row is LEFT here, unlike the klient and karnet cases that reuse the
                    // caller's join type for it.
                    query.AppendJoin("LEFT JOIN t_kontrahencidane rezerwacja_odbiorca_dane ON rezerwacja_odbiorca.kon_iddanych = rezerwacja_odbiorca_dane.kod_id");
                    query.AppendJoin("LEFT JOIN t_kraje rezerwacja_odbiorca_kraj ON rezerwacja_odbiorca_dane.kod_idkraju  = rezerwacja_odbiorca_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie rezerwacja_odbiorca_kategoria ON rezerwacja_odbiorca.kon_idkategorii  = rezerwacja_odbiorca_kategoria.kok_id");
                    break;
                // Mirror of rezerwacja_odbiorca, linking on rez_idklientarezerwujacego and using
                // rezerwacja_klient_* aliases.
                case "rezerwacja_klient":
                    if (type == JOIN_TYPE.FROM)
                    {
                        query.AppendFrom("t_kontrahenci rezerwacja_klient ");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahenci rezerwacja_klient  ON rezerwacja_klient.kon_id = rez_idklientarezerwujacego ");
                    }
                    query.AppendJoin("LEFT JOIN t_kontrahencidane rezerwacja_klient_dane ON rezerwacja_klient.kon_iddanych = rezerwacja_klient_dane.kod_id");
                    query.AppendJoin("LEFT JOIN t_kraje rezerwacja_klient_kraj ON rezerwacja_klient_dane.kod_idkraju  = rezerwacja_klient_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie rezerwacja_klient_kategoria ON rezerwacja_klient.kon_idkategorii  = rezerwacja_klient_kategoria.kok_id");
                    break;
                // Contractor first, then its data row with the caller's join type, defaulting to
                // kar_idklientarezerwujacego.
                case "karnet_klient":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahenci karnet_klient ON karnet_klient.kon_id = kar_idklientarezerwujacego");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahenci karnet_klient ON " + poleLaczenia);
                    }
                    
                    query.AppendJoin(jointype + " t_kontrahencidane karnet_klient_dane ON karnet_klient.kon_iddanych = karnet_klient_dane.kod_id");
                    query.AppendJoin("LEFT JOIN t_kraje karnet_klient_kraj ON karnet_klient_dane.kod_idkraju  = karnet_klient_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie karnet_klient_kategoria ON karnet_klient.kon_idkategorii  = karnet_klient_kategoria.kok_id");
                    break;
                // Same as karnet_klient but linked through kar_idodbiorcy by default.
                case "karnet_odbiorca":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahenci karnet_odbiorca ON karnet_odbiorca.kon_id = kar_idodbiorcy");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahenci karnet_odbiorca ON " + poleLaczenia);
                    }
                    query.AppendJoin(jointype + " t_kontrahencidane karnet_odbiorca_dane ON karnet_odbiorca.kon_iddanych = karnet_odbiorca_dane.kod_id");
                    query.AppendJoin("LEFT JOIN t_kraje karnet_odbiorca_kraj ON karnet_odbiorca_dane.kod_idkraju  = karnet_odbiorca_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie karnet_odbiorca_kategoria ON karnet_odbiorca.kon_idkategorii  = karnet_odbiorca_kategoria.kok_id");
                    break;
                // Same pattern for the customer card, defaulting to kkl_idkontrahenta.
                case "kartaklienta_klient":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        query.AppendJoin(jointype + " t_kontrahenci kartaklienta_klient ON kartaklienta_klient.kon_id = kkl_idkontrahenta");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_kontrahenci kartaklienta_klient ON " + poleLaczenia);
                    }
                    query.AppendJoin(jointype + " t_kontrahencidane kartaklienta_klient_dane ON kartaklienta_klient.kon_iddanych = kartaklienta_klient_dane.kod_id");
                    query.AppendJoin("LEFT JOIN t_kraje kartaklienta_klient_kraj ON kartaklienta_klient_dane.kod_idkraju  = kartaklienta_klient_kraj.kra_id");
                    query.AppendJoin("LEFT JOIN t_kontrahencikategorie kartaklienta_klient_kategoria ON kartaklienta_klient.kon_idkategorii  = kartaklienta_klient_kategoria.kok_id");
                    break;
                // As with the term, a condition is required unless the document table is the base
                // table.
                case "dokument":
                    if (string.IsNullOrEmpty(poleLaczenia) && type!= JOIN_TYPE.FROM)
                    {
                        throw new iKsorisException("Nie podane pole łączenia - " + nazwa);
                    }
                    if (type == JOIN_TYPE.FROM)
                    {
                        query.AppendFrom("t_dokumenty");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_dokumenty ON " + poleLaczenia);
                    }

                    // Document type and payment form are INNER whatever the requested join type,
                    // so documents lacking either are excluded.
                    query.AppendJoin("INNER JOIN t_dokumentytypy ON dok_idtypudokumentu = dot_id");
                    // The subtype join is added only when grouping by subtype, and being INNER it
                    // then also limits rows to documents that have one.
                    if (PolaGrupowania.Contains("dokument_podtypdokumentu"))
                    {
                    query.AppendJoin("INNER JOIN t_dokumentypodtypy ON dok_idpodtypu = dpt_id");
                    }
                    query.AppendJoin("INNER JOIN t_dokumentyformyplatnosci ON dok_idformyplatnosci = dof_id");
                    // The postal code joins below refer to dokument_statystyka_kraj.kra_id, so
                    // this join must be appended before them.
                    query.AppendJoin("LEFT JOIN t_kraje dokument_statystyka_kraj ON dok_statystyka_idkraju  = dokument_statystyka_kraj.kra_id");



                    // Each postal-code subquery is grouped by country and code, giving at most one
                    // row per pair with the distinct values joined by commas, so a code covering
                    // several areas does not duplicate document rows.
                    if (PolaGrupowania.Contains("dokument_statystyka_kodpocztowy_wojewodztwo"))
                    {
                        query.AppendJoin(@"LEFT JOIN (SELECT kpo_idkraju,kpo_kod, array_to_string(array_agg(DISTINCT kpo_wojewodztwo),',','') as wartosc FROM t_kodypocztowe GROUP BY kpo_idkraju,kpo_kod) as kodywojewodztwa ON kodywojewodztwa.kpo_idkraju = dokument_statystyka_kraj.kra_id AND  kodywojewodztwa.kpo_kod = dok_statystyka_kodpocztowy");
                    }
                    if (PolaGrupowania.Contains("dokument_statystyka_kodpocztowy_gmina"))
                    {
                        query.AppendJoin(@"LEFT JOIN (SELECT kpo_idkraju,kpo_kod, array_to_string(array_agg(DISTINCT kpo_gmina),',','') as wartosc FROM t_kodypocztowe GROUP BY kpo_idkraju,kpo_kod) as kodygminy ON kodygminy.kpo_idkraju = dokument_statystyka_kraj.kra_id AND  kodygminy.kpo_kod = dok_statystyka_kodpocztowy");
                    }
                    if (PolaGrupowania.Contains("dokument_statystyka_kodpocztowy_powiat"))
                    {
                        query.AppendJoin(@"LEFT JOIN (SELECT kpo_idkraju,kpo_kod, array_to_string(array_agg(DISTINCT kpo_powiat),',','') as wartosc FROM t_kodypocztowe GROUP BY kpo_idkraju,kpo_kod) as kodypowiaty ON kodypowiaty.kpo_idkraju = dokument_statystyka_kraj.kra_id AND  kodypowiaty.kpo_kod = dok_statystyka_kodpocztowy");
                    }
                    if (PolaGrupowania.Contains("dokument_statystyka_kodpocztowy_miejscowosc"))
                    {
                        query.AppendJoin(@"LEFT JOIN (SELECT kpo_idkraju,kpo_kod, array_to_string(array_agg(DISTINCT kpo_miejscowosc),',','') as wartosc FROM t_kodypocztowe GROUP BY kpo_idkraju,kpo_kod) as kodymiejscowosci ON kodymiejscowosci.kpo_idkraju = dokument_statystyka_kraj.kra_id AND  kodymiejscowosci.kpo_kod = dok_statystyka_kodpocztowy");
                    }
                    if (PolaGrupowania.Contains("dokument_statystyka_kodpocztowy_ulica"))
                    {
                        query.AppendJoin(@"LEFT JOIN (SELECT kpo_idkraju,kpo_kod, array_to_string(array_agg(DISTINCT kpo_ulica),',','') as wartosc FROM t_kodypocztowe GROUP BY kpo_idkraju,kpo_kod) as kodyulice ON kodyulice.kpo_idkraju = dokument_statystyka_kraj.kra_id AND  kodyulice.kpo_kod = dok_statystyka_kodpocztowy");
                    }
                    // Combines town and street per postal code row. For town "A" with street "B"
                    // the entry is "A - B"; with a NULL or empty street it is just "A".
                    if (PolaGrupowania.Contains("dokument_statystyka_kodpocztowy_miejscowosculica"))
                    {

                        query.AppendJoin(@"LEFT JOIN (SELECT kpo_idkraju,kpo_kod, array_to_string(array_agg(DISTINCT kpo_miejscowosc||CASE WHEN COALESCE(kpo_ulica,'') = '' THEN '' ELSE ' - '||kpo_ulica END),',','') as wartosc FROM t_kodypocztowe GROUP BY kpo_idkraju,kpo_kod) as kodymiejscowosciulice ON kodymiejscowosciulice.kpo_idkraju = dokument_statystyka_kraj.kra_id AND  kodymiejscowosciulice.kpo_kod = dok_statystyka_kodpocztowy");
                    }
                    query.AppendJoin("LEFT JOIN t_kasy ON dok_idkasy = kas_id");
                    query.AppendJoin("LEFT JOIN t_pracownicy dokument_pracownik ON dok_idpracownika = dokument_pracownik.pra_id");
                    query.AppendJoin("LEFT JOIN t_stanowiska dokument_stanowisko ON dok_idstanowiska = dokument_stanowisko.stn_id");
                    // Depends on stn_idmodulu from the stanowisko join on the line above, so the
                    // order of these two joins matters.
                    query.AppendJoin("LEFT JOIN t_moduly dokument_modul ON stn_idmodulu = dokument_modul.mod_id ");
                    query.AppendJoin("LEFT JOIN t_numeracje dokument_numeracja ON dok_idnumeracji = dokument_numeracja.num_id");
                    query.AppendJoin("LEFT JOIN t_sposobydostawy ON dok_idsposobudostawy = sdo_id");
                    query.AppendJoin("LEFT JOIN t_firmydane dokument_sprzedawca ON dok_iddanychsprzedawcy = dokument_sprzedawca.daf_id");
                    query.AppendJoin("LEFT JOIN t_firmydane dokument_wystawca ON dok_iddanychwystawcy = dokument_wystawca.daf_id");



                    break;
                // Requires a condition unless reservations are the base table, then adds category,
                // contact language and employee lookups, all LEFT.
                case "rezerwacja":
                    if (string.IsNullOrEmpty(poleLaczenia) && type != JOIN_TYPE.FROM)
                    {
                        throw new iKsorisException("Nie podane pole łączenia - " + nazwa);
                    }
                    if (type == JOIN_TYPE.FROM)
                    {
                        query.AppendFrom("t_rezerwacje");
                    }
                    else
                    {
                        query.AppendJoin(jointype + " t_rezerwacje ON " + poleLaczenia);
                    }
                    query.AppendJoin("LEFT JOIN t_rezerwacjekategorie ON rez_idkategorii = rek_id");
                    query.AppendJoin("LEFT JOIN t_jezyki rezerwacja_jezyk ON rez_idjezykakontaktu = rezerwacja_jezyk.jez_id");
                    query.AppendJoin("LEFT JOIN t_pracownicy rezerwacja_pracownik ON rez_idpracownika = rezerwacja_pracownik.pra_id");

                    // Same dictionary subquery pattern as the term, over rez_wartoscislownikow
                    // with rezerwacja_slownik_N aliases.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("rezerwacja_slownik_")))
                    {
                        int slownik_id = 0;
                        if (int.TryParse(pole.Replace("rezerwacja_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = " + slownik_id + @"
                                ) rezerwacja_slownik_" + slownik_id + " ON rez_wartoscislownikow->'" + slownik_id + "' @> rezerwacja_slownik_" + slownik_id + ".slw_id::TEXT::JSONB");
                        }
                    }
                    break;
                // Always needs a join condition, since this case has no FROM form.
                case "pozycjacennika":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        throw new iKsorisException("Nie podane pole łączenia - " + nazwa);
                    }
                    query.AppendJoin(jointype + " t_cennikipozycje ON " + poleLaczenia);
                    
                    query.AppendJoin("LEFT JOIN t_biletykategorie on cpo_idkategorii = bka_id");
                    query.AppendJoin("LEFT JOIN t_cenniki on cpo_idcennika = cen_id");
                    // Ticket-group tables are joined only when one of these three grouping fields
                    // is requested.
                    if (PolaGrupowania.Contains("pozycja_dokumentu_bilet_grupa_biletow")
                        || PolaGrupowania.Contains("pozycja_cennika_grupa_biletow")
                        || PolaGrupowania.Contains("pozycja_dokumentu_bilet_grupa_biletow_z_cena"))
                    {
                        query.AppendJoin("LEFT JOIN t_cennikipozycjegrupybiletow ON cpb_idpozycjicennika = cpo_id");
                        query.AppendJoin("LEFT JOIN t_biletygrupy ON bgr_id = cpb_idgrupybiletow");
                    }

                    // Three prefixes are accepted and the first replace that leaves a number wins.
                    // For "pozycja_cennika_slownik_7", removing "pozycjacennika_slownik_" changes
                    // nothing and the parse fails, while the second replace leaves "7". Every
                    // prefix uses the alias pozycjacennika_slownik_N and the cpo_wartoscislownikow
                    // column.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("pozycjacennika_slownik_")|| p.StartsWith("pozycja_cennika_slownik_")|| p.StartsWith("pozycja_dokumentu_bilet_slownik_")))
                    {
                        int slownik_id = 0;
                        if (int.TryParse(pole.Replace("pozycjacennika_slownik_", string.Empty), out slownik_id)
                            || int.TryParse(pole.Replace("pozycja_cennika_slownik_", string.Empty), out slownik_id)
                            || int.TryParse(pole.Replace("pozycja_dokumentu_bilet_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = " + slownik_id + @"
                                ) pozycjacennika_slownik_" + slownik_id + " ON cpo_wartoscislownikow->'" + slownik_id + "' @> pozycjacennika_slownik_" + slownik_id + ".slw_id::TEXT::JSONB");
                        }
                    }
                    break;
                // Always needs a join condition. Category and unit of measure are LEFT, and the
                // product-group tables are added only for the "towar_grupa" grouping field.
                case "towar":
                    if (string.IsNullOrEmpty(poleLaczenia))
                    {
                        throw new iKsorisException("Nie podane pole łączenia - " + nazwa);
                    }
                    query.AppendJoin(jointype + " t_towary ON  " + poleLaczenia);
                    query.AppendJoin("LEFT JOIN t_towarykategorie ON tok_id = tow_idkategorii");
                    query.AppendJoin("LEFT JOIN t_jednostkimiary towarjm ON tow_idjm = towarjm.jmi_id");
                    if (PolaGrupowania.Contains("towar_grupa"))
                    {
                        query.AppendJoin("LEFT JOIN t_towarygrupy ON tgr_idtowaru = tow_id");
                        query.AppendJoin("LEFT JOIN t_grupytowarow ON tgr_idgrupytowarow = gto_id");
                    }

                    // Same dictionary subquery pattern, over tow_wartoscislownikow with
                    // towar_slownik_N aliases.
                    foreach (string pole in PolaGrupowania.Where(p => p.StartsWith("towar_slownik_")))
                    {
                        int slownik_id = 0;
                        if (int.TryParse(pole.Replace("towar_slownik_", string.Empty), out slownik_id))
                        {
                            query.AppendJoin(@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = " + slownik_id + @"
                                ) towar_slownik_" + slownik_id + " ON tow_wartoscislownikow->'" + slownik_id + "' @> towar_slownik_" + slownik_id + ".slw_id::TEXT::JSONB");
                        }
                    }

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Chooses a DBHelper conversion from the runtime type, tested in this order. Matching is
        /// on exact boxed types, so a long or double falls through to the exception, while
        /// List&lt;int&gt; and int[] share one converter, as do string[] and List&lt;string&gt;. A
        /// null value sets nothing and does not throw.
        /// </summary>
        protected void AddStandardQueryParam(DBQueryBuilder querybuilder, string name, object value)
        {
            if (value is int)
            {
                querybuilder.SetParamValue(name, DBHelper.ParseIntToDB(value));
            }
            else if (value is decimal)
            {
                querybuilder.SetParamValue(name, DBHelper.ParseDecimalToDB(value));
            }
            else if (value is List<int> || value is int[])
            {
                querybuilder.SetParamValue(name, DBHelper.ParseIntArrayToDB(value));
            }
            else if (value is DateTime)
            {
                querybuilder.SetParamValue(name, DBHelper.ParseDateToDB(value));
            }
            else if (value is bool)
            {
                querybuilder.SetParamValue(name, DBHelper.ParseBoolToDB(value));
            }
            else if (value is string)
            {
                querybuilder.SetParamValue(name, DBHelper.ParseStringToDB(value));
            }
            else if (value is string[] || value is List<string>)
            {
                querybuilder.SetParamValue(name, DBHelper.ParseStringArrayToDB(value));
            }
            else if (value != null)
            {
                throw new iKsorisException("Nieznany typ wartości filtra : " + name);
            }
        }
        #endregion

        /// <summary>
        /// Reads the report settings from the filter's DBParams. PolaGrupowania is always replaced,
        /// and becomes an empty list when "pola_grupowania" is absent, so grouping-dependent joins
        /// then add nothing. Overrides that also need these settings have to keep this call.
        /// </summary>
        public virtual void PrepareSettings(FilterData filtr)
        {
            DokladnoscObliczen = filtr.DBParams.GetInteger("dokladnosc_obliczen", DokladnoscObliczen);
            PolaGrupowania = filtr.DBParams.GetStringListToObject("pola_grupowania",new List<string>());
            SortSQL = filtr.DBParams.GetString("sortsql", string.Empty);
        }

        #region dane wyjściowe - tabela


        /// <summary>
        /// Base version produces no data; a report has to override it to return results.
        /// </summary>
        public virtual DataSet wykonajZapytanie(FilterData filtr)
        {
            return null;
        }
        #endregion



        #region wykres

        /// <summary>
        /// Charts are off unless a subclass overrides this; the other chart members return null,
        /// empty lists or empty strings to match.
        /// </summary>
        public virtual bool WykresCzyDostepny()
        {
            return false;
        }
        /// <summary>
        /// The base check accepts every filter by doing nothing; an override can throw to reject
        /// one.
        /// </summary>
        public virtual void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
        {
            return;
        }
        /// <summary>
        /// Base has no chart table to extract from the query result.
        /// </summary>
        public virtual DataTable WykresGetDataTable(DataSet ds)
        {
            return null;
        }
        /// <summary>
        /// No series are offered by default.
        /// </summary>
        public virtual List<SeriaWykresu> WykresGetDostepneSerie()
        {
            return new List<SeriaWykresu>();
        }
        /// <summary>
        /// Empty string means no argument field is set.
        /// </summary>
        public virtual string WykresPoleArgumentu(FilterData filtr)
        {
            return string.Empty;
        }
        /// <summary>
        /// Empty label by default.
        /// </summary>
        public virtual string WykresAxisXLabel(FilterData filtr)
        {
            return string.Empty;
        }
        #endregion

    }
}
