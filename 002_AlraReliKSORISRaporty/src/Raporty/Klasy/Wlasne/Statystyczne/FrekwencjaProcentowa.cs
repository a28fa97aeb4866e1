/*
 * Builds a ticket attendance and revenue report grouped by term, declaring its columns and filters
 * and then assembling and running SQL through DBQueryBuilder. The public wykonajZapytanie picks
 * the optional detail field from the filter and runs a master query. When a detail field is set,
 * it also runs a detail query and links the two tables with a DataRelation on the grouping
 * columns. The master query joins per-term seat totals and per-term ticket counts and amounts,
 * built as nested subqueries in FromPart, while the detail query joins tickets directly and groups
 * them by the detail field's expression. The PoleSzczegolow field carries the chosen detail field
 * from the public method into the private overload, so it must be set before that overload runs.
 */
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.DevExpressTools.Translations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Statystyczne
{
    /// <summary>
    /// Report class that requires grouping, offering "termin" as its grouping category.
    /// </summary>
    public class FrekwencjaProcentowa : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Detail field chosen for the current run, or null when none was requested or the
        /// requested name matched no entry in _PolaSzczegolow.
        /// </summary>
        private PoleSzczegolow PoleSzczegolow;
        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string>() { "termin" };
        }

        /// <summary>
        /// Always true, so the report cannot be built without a grouping.
        /// </summary>
        public bool GrupowanieRequired => true;

        /// <summary>
        /// Returns this report's detail column and data columns, followed by the base class
        /// columns, so the report-specific columns come first.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            // Each DataField here must match a column alias produced by SelectFields or by the
            // detail field's SelectPart, or the column finds no data.
            var retblock = new List<Kolumna>() {
                new Kolumna() { DataField = "pole_szczegolow", Typ = Kolumna_Typ.SZCZEGOLY, DataType = FieldType.String, WidthAuto = true },
                new Kolumna() { Grupa = String.Empty, Header = "{wlaczone_miejsca}".Translate("Włączone miejsca"), DataField = "liczba_miejsc", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{liczba_termonow}".Translate("Liczba terminów"), DataField = "liczba_terminow", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{zarezerwowane}".Translate("Zarezerwowane"), DataField = "zarezerwowane", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32,Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{zamowione}".Translate("Zamówione"), DataField = "zamowione", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32,Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{zarezerwowane+zamowione}".Translate("Zarezerwowane + Zamowione"), DataField = "zarezerwowanezamowione", ShowInDetailRaport = true, Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 85 },
                new Kolumna() { Grupa = String.Empty, Header = "{sprzedane+zarezerwowane+zamowione}".Translate("Sprzedane + Zarezerwowane + Zamowione"), DataField = "sprzedanezarezerwowanezamowione", ShowInDetailRaport = true, Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 85 },
                new Kolumna() { Grupa = String.Empty, Header = "{sprzedane}".Translate("Sprzedane"), DataField = "sprzedane", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32,Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{wplyw_brutto}".Translate("Wplyw brutto"), DataField = "wplywybrutto", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32,Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{wplyw_netto}".Translate("Wplyw netto"), DataField = "wplywynetto", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32,Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{wplyw_vat}".Translate("Wplyw vat"), DataField = "wplywyvat", Typ = Kolumna_Typ.DANE, ShowInDetailRaport = true, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32,Width = 75 },
                new Kolumna() { Grupa = String.Empty, Header = "{frekwencja_wyliczana}".Translate("Frekwencja wyliczana"), DataField = "frekwencja_wyliczana", ShowInDetailRaport = true, Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Decimal, Width = 75, SummaryFunc = SummaryFunc.Custom },
                new Kolumna() { Grupa = String.Empty, Header = "{frekwencja_srednia}".Translate("Frekwencja średnia"), DataField = "frekwencja_srednia", ShowInDetailRaport = true, Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Decimal,Width = 75, Format = "{0:n2}", SummaryFunc = SummaryFunc.Custom },
            };

            // Base columns go after the report-specific ones, so the own columns keep their
            // leading positions.
            retblock.AddRange(base.GetKolumny());

            return retblock;
        }

        /// <summary>
        /// Column names shown when the user has made no choice, and each must be a DataField from
        /// GetKolumny.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>() { "liczba_miejsc", "zarezerwowanezamowione","sprzedane", "frekwencja_wyliczana" };
        }

        /// <summary>
        /// Detail fields the user can pick; the constructor hands this list to the
        /// "pole_szczegolow" filter, and wykonajZapytanie looks entries up by Name.
        /// </summary>
        private List<PoleSzczegolow> _PolaSzczegolow = new List<PoleSzczegolow>();

        /// <summary>
        /// Each key becomes a "$$$key$$$" where entry in both the term-id and ticket subqueries of
        /// FromPart.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();

        /// <summary>
        /// Registers the single "pozycja_dokumentu" detail field and the filters whose values later
        /// arrive in FilterData.DBParams.
        /// </summary>
        public FrekwencjaProcentowa()
        {
            OptionKolumny = true;
            OptionSzczegoly = true;


            // Tickets with status 0 or 6 are labelled by price list position name and gross price,
            // others by document position. Status 1 and 2 count as sold, 0 as reserved, 6 as
            // ordered. Revenue counts only sold tickets with no karnet or a karnet definition of
            // kind 5 or 7. sta_wartosc sits in GroupPart because the net and VAT functions use it
            // outside an aggregate.
            _PolaSzczegolow.Add(new PoleSzczegolow()
            {
                Name = "pozycja_dokumentu",
                DisplayName = "{pozycja_dokumentu}".Translate("Pozycja dokumentu"),
                GroupPart = @"CASE WHEN bil_status IN (0,6) THEN cpo_nazwa || '('||cpo_cenabrutto||')'          ELSE dop_nazwa || '('||dop_cenabrutto||')' END, sta_wartosc",
                SelectPart = String.Join(" , ", new List<string>()
                                                    { @"CASE WHEN bil_status IN (0,6) THEN cpo_nazwa || '('||cpo_cenabrutto||')'          ELSE dop_nazwa || '('||dop_cenabrutto||')' END ::VARCHAR as pole_szczegolow",
                                                        @"COALESCE(sum(CASE WHEN bil_status IN (1,2) THEN 1 ELSE 0 END),0) as sprzedane" ,
                                                        @"COALESCE(sum(CASE WHEN bil_status IN (0) THEN 1 ELSE 0 END),0) as zarezerwowane",
                                                        @"COALESCE(sum(CASE WHEN bil_status IN (6) THEN 1 ELSE 0 END),0) as zamowione",
                                                        @"COALESCE(sum(CASE WHEN bil_status IN (0,6) THEN 1 ELSE 0 END),0) as zarezerwowanezamowione",
                                                        @"COALESCE(sum(CASE WHEN bil_status IN (0,1,2,6) THEN 1 ELSE 0 END),0) as sprzedanezarezerwowanezamowione",
                                                        @"COALESCE(sum(CASE WHEN (bil_status IN (1,2)) AND (bil_idkarnetu IS NULL OR kdf_rodzajkarnetu IN(5,7)) THEN dop_cenabrutto ELSE 0 END),0) as wplywybrutto ",
                                                        @"f_cena_wylicz_netto(COALESCE(sum(CASE WHEN (bil_status IN (1,2)) AND (bil_idkarnetu IS NULL OR kdf_rodzajkarnetu IN(5,7)) THEN dop_cenabrutto ELSE 0 END),0), 1, sta_wartosc,false) as wplywynetto ",
                                                        @"f_cena_wylicz_vat(COALESCE(sum(CASE WHEN (bil_status IN (1,2)) AND (bil_idkarnetu IS NULL OR kdf_rodzajkarnetu IN(5,7)) THEN dop_cenabrutto ELSE 0 END),0), 1, sta_wartosc,false) as wplywyvat " })
            });
            (AddStandardFilter("pole_szczegolow").Settings as PoleSzczegolowFilterSettings).Data = _PolaSzczegolow;

            // Reads which ticket kinds count toward attendance; PrepareSettings passes its value
            // to the printout.
            AddStandardFilter("raportfrekwencji_uwzglednianebilety");
            // Seat-category filter; when present, FromPart counts only seats whose category is in
            // the chosen list.
            AddStandardFilter("raportfrekwencji_uwzglednianemiejsca");

            // Adds the "terminy" filter group.
            AddStandardFilterGroup("terminy");
        }

        /// <summary>
        /// Adds the master query's aggregate columns, which read the "terminy" and "bilety"
        /// subqueries that FromPart joins in.
        /// </summary>
        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "",
            string warunek = "")
        {
            // Seat capacity is summed from the per-term seat totals, so it is only correct when
            // FromPart joins one "terminy" row per term.
            querybuilder.AppendSelect($"sum(terminy.iloscmiejsc)::BIGINT as liczba_miejsc");
            querybuilder.AppendSelect($"count(DISTINCT ter_id)::INTEGER as liczba_terminow");
            // The ticket subquery is left joined, so terms with no tickets yield NULL sums, which
            // COALESCE turns into 0.
            querybuilder.AppendSelect($"COALESCE(sum(bilety.zarezerwowane),0)::BIGINT as zarezerwowane");
            querybuilder.AppendSelect($"COALESCE(sum(bilety.sprzedane),0)::BIGINT as sprzedane");
            querybuilder.AppendSelect($"COALESCE(sum(bilety.zamowione),0)::BIGINT as zamowione");
            querybuilder.AppendSelect($"(COALESCE(sum(bilety.zarezerwowane),0) + COALESCE(sum(bilety.zamowione),0))::BIGINT as zarezerwowanezamowione");
            querybuilder.AppendSelect($"(COALESCE(sum(bilety.sprzedane),0)+COALESCE(sum(bilety.zarezerwowane),0) + COALESCE(sum(bilety.zamowione),0))::BIGINT as sprzedanezarezerwowanezamowione");
            // Percentage of sold tickets against seats, with a guard that yields 0 instead of
            // dividing when the seat sum is 0. For example, 30 sold of 120 seats gives 25.
            querybuilder.AppendSelect(
                $"COALESCE(CASE WHEN sum(terminy.iloscmiejsc) > 0 THEN (sum(bilety.sprzedane) /sum(terminy.iloscmiejsc))*100 ELSE 0 END,0) as frekwencja_sprzedane ");
            // Gross, net and VAT amounts were already worked out per VAT rate inside the ticket
            // subquery, so here they are only summed.
            querybuilder.AppendSelect($"COALESCE(sum(bilety.wartoscbrutto),0) as wplywybrutto");
            querybuilder.AppendSelect($"COALESCE(sum(bilety.wartoscnetto),0) as wplywynetto");
            querybuilder.AppendSelect($"COALESCE(sum(bilety.wartoscvat),0) as wplywyvat");
        }

        /// <summary>
        /// Builds the FROM and JOIN clauses. For the master query it nests three helper queries,
        /// and for the detail query it joins ticket-level tables directly.
        /// </summary>
        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr, bool szczegoly)
        {
            // Term-id subquery that limits seat counting to the same terms the filters select.
            var querybuilderQuantity = new DBQueryBuilder();
            AppendStandardJoin(querybuilderQuantity, "termin", KlasaRaportuBase.JOIN_TYPE.FROM, "");
            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                // Each key in _FiltryPodzapytanie becomes a "$$$key$$$" marker in the where
                // clause.
                querybuilderQuantity.AppendWhere($"$$${key}$$$");
            }
            querybuilderQuantity.SetSelect($"ter_id as id");
            // Per term and VAT rate ticket counts and gross value, taken from t_bilety joined to
            // karnets, their definitions and document positions.
            var querybuilderInternal = new DBQueryBuilder();
            querybuilderInternal.AppendSelect($"ter_id as idterminu");
            querybuilderInternal.AppendSelect($"COALESCE(sum(CASE WHEN bil_status IN (1,2) THEN 1 ELSE 0 END),0) as sprzedane");
            querybuilderInternal.AppendSelect($"COALESCE(sum(CASE WHEN bil_status IN (0) THEN 1 ELSE 0 END),0) as zarezerwowane");
            querybuilderInternal.AppendSelect($"COALESCE(sum(CASE WHEN bil_status IN (6) THEN 1 ELSE 0 END),0) as zamowione");
            // Gross value counts only sold tickets that have no karnet or whose karnet definition
            // kind is 5 or 7.
            querybuilderInternal.AppendSelect($"COALESCE(sum(CASE WHEN (bil_status IN (1,2)) AND (bil_idkarnetu IS NULL OR kdf_rodzajkarnetu IN(5,7)) THEN dop_cenabrutto ELSE 0 END),0) as wartoscbrutto");
            querybuilderInternal.AppendSelect($"dop_idstawkivat as idstawki");
            querybuilderInternal.AppendFrom($"t_bilety");
            querybuilderInternal.AppendJoin($"LEFT JOIN t_karnety ON bil_idkarnetu = kar_id");
            querybuilderInternal.AppendJoin($"LEFT JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id");
            querybuilderInternal.AppendJoin($"LEFT JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id");
            AppendStandardJoin(querybuilderInternal, "termin", KlasaRaportuBase.JOIN_TYPE.INNER, $"bil_idterminu = ter_id");
            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                querybuilderInternal.AppendWhere($"$$${key}$$$");
            }

            // Grouping by VAT rate as well as term keeps amounts at different rates apart, so net
            // and VAT can be computed per rate.
            querybuilderInternal.AppendGroupBy($"ter_id, dop_idstawkivat");
            // Collapses the per-rate rows into one row per term, joining t_stawkivat for the rate
            // value.
            var querybuilderKwoty = new DBQueryBuilder();
            querybuilderKwoty.AppendSelect($"idterminu");
            querybuilderKwoty.AppendSelect($"SUM(sprzedane) as sprzedane");
            querybuilderKwoty.AppendSelect($"SUM(zarezerwowane) as zarezerwowane");
            querybuilderKwoty.AppendSelect($"SUM(zamowione) as zamowione");
            querybuilderKwoty.AppendSelect($"SUM(wartoscbrutto) as wartoscbrutto");
            // Net and VAT are worked out per rate row and then summed. For example, gross 100 at
            // one rate and 50 at another are each converted with their own sta_wartosc before
            // being added.
            querybuilderKwoty.AppendSelect($"SUM(f_cena_wylicz_netto(wartoscbrutto, 1, sta_wartosc,false)) as wartoscnetto ");
            querybuilderKwoty.AppendSelect($"SUM(f_cena_wylicz_vat(wartoscbrutto, 1, sta_wartosc,false)) as wartoscvat ");
            // The inner query is embedded as text under the alias p.
            querybuilderKwoty.AppendFrom($"( " + querybuilderInternal.GetQuery(false) + " ) as p ");
            querybuilderKwoty.AppendJoin($"LEFT JOIN t_stawkivat ON p.idstawki = sta_id");
            querybuilderKwoty.AppendGroupBy($"idterminu");
            // Per-term seat capacity from t_terminymiejsca, counting only seats not marked
            // excluded.
            var querybuilderPeopleQuantity = new DBQueryBuilder();
            querybuilderPeopleQuantity.UseNewLine = true;
            querybuilderPeopleQuantity.AppendSelect($"tmi_idterminu");
            // With the seat-category filter present, only seats whose category is in the given
            // list are counted.
            if (filtr.DBParams.ContainsKey("raportfrekwencji_uwzglednianemiejsca"))
            {
                // A seat with no category is treated as category 0, so it counts only when 0 is in
                // the list.
                querybuilderPeopleQuantity.AppendSelect($"sum(CASE WHEN tmi_wylaczone = FALSE AND COALESCE(mie_idkategorii,0) =ANY(:kategorie_miejsc) THEN tmi_ilosc ELSE 0 END) as iloscmiejsc");
                querybuilderPeopleQuantity.SetParamValue("kategorie_miejsc", DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("raportfrekwencji_uwzglednianemiejsca").ToArray()));

            }
            else
            {
                // With no category filter, every seat not marked excluded is counted.
                querybuilderPeopleQuantity.AppendSelect($"sum(CASE WHEN tmi_wylaczone = FALSE THEN tmi_ilosc ELSE 0 END) as iloscmiejsc");
            }
            querybuilderPeopleQuantity.AppendFrom($"t_terminymiejsca");
            querybuilderPeopleQuantity.AppendJoin($"INNER JOIN t_miejsca ON tmi_idmiejsca = mie_id");
            // The inner join to the term-id subquery keeps only seat rows of the filtered terms.
            querybuilderPeopleQuantity.AppendJoin($"INNER JOIN (" + querybuilderQuantity.GetQuery(false) + ") terminy_ids ON terminy_ids.id = tmi_idterminu");
            querybuilderPeopleQuantity.AppendGroupBy($"tmi_idterminu");
            // The main query always starts from the standard term join; the branch below decides
            // what is attached to it.
            AppendStandardJoin(querybuilder, "termin", KlasaRaportuBase.JOIN_TYPE.FROM, "");

            // The master query needs only aggregated per-term data, while the detail query needs
            // individual ticket rows.
            if (!szczegoly)
            {
                // Inner join, so terms with no seat rows drop out of the master result.
                querybuilder.AppendJoin($" INNER JOIN (" + querybuilderPeopleQuantity.GetQuery(false) + ") terminy ON terminy.tmi_idterminu = ter_id ");
                // Left join, so terms without tickets stay in the result with NULL ticket sums.
                querybuilder.AppendJoin($" LEFT JOIN (" + querybuilderKwoty.GetQuery(false) + ") bilety ON bilety.idterminu = ter_id");
            }
            else
            {
                // Every ticket except status 8 is joined, one row per ticket, for the detail
                // field's SelectPart to aggregate.
                querybuilder.AppendJoin($"INNER JOIN t_bilety ON ter_id = bil_idterminu and bil_status <> 8");
                querybuilder.AppendJoin($"LEFT JOIN t_cennikipozycje ON bil_idpozycjicennika = cpo_id");
                querybuilder.AppendJoin($"LEFT JOIN t_karnety ON bil_idkarnetu = kar_id");
                querybuilder.AppendJoin($"LEFT JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id");
                // A document position is matched through either the ticket or its karnet, and
                // t_stawkivat then supplies the sta_wartosc used by the detail field.
                querybuilder.AppendJoin($"LEFT JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id OR kar_idpozycjidokumentu = dop_id");
                querybuilder.AppendJoin($"LEFT JOIN t_stawkivat ON dop_idstawkivat = sta_id");
            }
        }

        protected virtual void WherePart(DBQueryBuilder querybuilder, FilterData filtr)
        {
        }


        public override void PrepareSettings(FilterData filtr)
        {
            base.PrepareSettings(filtr);
            // Copies the "raportfrekwencji_uwzglednianebilety" value into the printout parameters
            // as "uwzgledniaj_we_frekwencji", defaulting to 1 when the filter gave no value.
            filtr.WydrukParams.Add("uwzgledniaj_we_frekwencji", filtr.DBParams.GetInteger("raportfrekwencji_uwzglednianebilety", 1));
        }

        /// <summary>
        /// Returns a DataSet with a "master" table and, when a detail field is chosen, a "detail"
        /// table related to it.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // An empty or missing "pole_szczegolow" value means no details; an unknown name also
            // leaves the field null through FirstOrDefault.
            if (filtr.DBParams.GetString("pole_szczegolow", String.Empty) != String.Empty)
                PoleSzczegolow = _PolaSzczegolow.FirstOrDefault(ps => ps.Name == filtr.DBParams.GetString("pole_szczegolow", String.Empty));          
            else
                PoleSzczegolow = null;


            // The base query logic runs here and again inside each private overload call.
            base.wykonajZapytanie(filtr);
            // The master query runs for every request, details or not.
            DataSet retDS = wykonajZapytanie(filtr, false);


            if (PoleSzczegolow != null)
            {
                DataSet detailsData = wykonajZapytanie(filtr, true);
                // Merge adds the "detail" table into the master DataSet so the relation below can
                // span both tables.
                retDS.Merge(detailsData);

                List<DataColumn> masterColumns = new List<DataColumn>();
                List<DataColumn> detailsColumns = new List<DataColumn>();

                // Both queries select the same grouping columns, so each grouping select name is
                // looked up in both tables.
                foreach (string selectname in SQLPolaGrupowaniaSelectNames(PolaGrupowania))
                {
                    masterColumns.Add(retDS.Tables["master"].Columns[selectname]);
                    detailsColumns.Add(retDS.Tables["detail"].Columns[selectname]);
                }

                // With constraints created, the master grouping columns must be unique and every
                // detail row must have a matching master row, or adding the relation throws.
                retDS.Relations.Add("detail", masterColumns.ToArray(), detailsColumns.ToArray(), true);

            }
            return retDS;
        }

        /// <summary>
        /// Builds and runs one query: the master query when szczegoly is false, the detail query
        /// when it is true.
        /// </summary>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            base.wykonajZapytanie(filtr);
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.UseNewLine = true;

            // Grouping columns are selected, grouped and ordered identically in both queries,
            // which lets wykonajZapytanie relate the tables by these columns.
            foreach (string pole in SQLPolaGrupowaniaSelect(PolaGrupowania))
                qb.AppendSelect(pole);
            foreach (string pole in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                qb.AppendGroupBy(pole);
                qb.AppendOrderBy(pole);
            }

            // The detail branch reads PoleSzczegolow, so it depends on the public overload having
            // set that field to a non-null value.
            if (szczegoly)
            {
                // The detail field's expression is added to the select and group lists, breaking
                // each grouping row down further.
                qb.AppendSelect(PoleSzczegolow.SelectPart);
                qb.AppendGroupBy(PoleSzczegolow.GroupPart);
            }
            else
                SelectFields(qb, filtr, "");
            FromPart(qb, filtr,szczegoly);

            // Each SQL condition supplied by the filters is appended to the where clause.
            foreach (var kp in filtr.SQL)
            {
                qb.AppendWhere(kp.Value);
            }

            // Each filter parameter is added to the query through AddStandardQueryParam.
            foreach (var kp in filtr.DBParams)
                AddStandardQueryParam(qb, kp.Key, kp.Value);

            string query = qb.GetQuery(false);

            // The result table is named "detail" or "master", and wykonajZapytanie relies on those
            // exact names to build the relation.
            if (szczegoly)
                return (DataSet)iDB.instance.Query(query, "detail").Result;
            else
                return (DataSet)iDB.instance.Query(query, "master").Result;
        }
    }
}
