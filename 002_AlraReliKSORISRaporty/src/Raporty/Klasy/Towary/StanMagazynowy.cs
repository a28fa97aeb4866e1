/*
 * Builds a stock report for products, summed over warehouses, with an optional breakdown per
 * warehouse. The class declares the report's columns, default columns and sort options, and its
 * constructor registers the warehouse, stock and product filters. The public wykonajZapytanie
 * calls the private overload once for a "master" table with one row per product. When details are
 * requested, it calls it again for a "detail" table with one row per product and warehouse, merges
 * the two and links them by tow_id. Each query is an aggregating inner select wrapped in an outer
 * select, so filter keys listed by getQueryPartsFromFilters act on aggregated results.
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    using global::AlraRel.iKSORIS.Common.Database;
    using global::AlraRel.iKSORIS.Raporty.Filters;
    using global::AlraRel.iKSORIS.Raporty.Raporty.Klasy;
    using global::AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
    using AlraRel.Tools.Common;
    using System.Collections.Generic;
    using System.Data;
    using AlraRel.DevExpressTools.Translations;
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraPrinting;

    /// <summary>
    /// Raport stany towarow
    /// </summary>
    /// <seealso cref="AlraRel.iKSORIS.Raporty.Raporty.Klasy.KlasaRaportuBase" />
    public class StanMagazynowy : KlasaRaportuBase
    {
        /// <summary>
        /// Definiowanie kolumn.
        /// </summary>
        /// <returns></returns>
        public override List<Kolumna> GetKolumny()
        {
            // mag_nazwa is the only SZCZEGOLY column, and only the detail query selects it.
            // Columns sharing a Grupa value appear under one group header. Quantity and value
            // columns set AllowSummary, while the two unit-price columns do not.
            return new List<Kolumna>()
            {
                new Kolumna() { Grupa = string.Empty, Header = string.Empty, DataField = "mag_nazwa", Typ = Kolumna_Typ.SZCZEGOLY, DataType = FieldType.String, WidthAuto = true },

                new Kolumna() { Grupa = string.Empty, Header = "{nazwa_towaru}".Translate("Nazwa towaru"), DataField = "tow_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
                new Kolumna() { Grupa = string.Empty, Header = "{id_zewnetrzne}".Translate("Id zewnętrzne"), DataField = "tow_idzewnetrzne", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
                new Kolumna() { Grupa = string.Empty, Header = "{kod_kreskowy}".Translate("Kod kreskowy"), DataField = "tow_kodkreskowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
                new Kolumna() { Grupa = string.Empty, Header = "{vat}".Translate("VAT"), DataField = "sta_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, TextAlign = TextAlignment.MiddleRight, Width = 50 },

                new Kolumna() { Grupa = "{stany}".Translate("Stany") ,Header = "{stan}".Translate("Stan"), DataField = "tom_stan", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.ILOSC_FORMAT, Width =40, AllowSummary = true, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{stany}".Translate("Stany"),Header = "{dost}".Translate("Dost."), DataField = "tom_dostepne", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.ILOSC_FORMAT, Width =40, AllowSummary = true, ShowInDetailRaport = true },

                new Kolumna() { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{cena_kart}".Translate("Cena kart."), DataField = "tow_cenanettozakupu", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{zakup_netto}".Translate("Zakup netto"),Header = "{sr_cena}".Translate("Śr. cena"), DataField = "srednia_cena_netto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{zakup_netto}".Translate("Zakup netto"),Header = "{wartosc_brutto}".Translate("Wartość brutto"), DataField = "wartosc_brutto_zakupu", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format =XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{zakup_netto}".Translate("Zakup netto"),Header = "{wartosc_netto}".Translate("Wartość netto"), DataField = "wartosc_netto_zakupu", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{zakup_netto}".Translate("Zakup netto"),Header = "{wartosc_vat}".Translate("Wartość vat"), DataField = "wartosc_vat_zakupu", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 60, AllowSummary = true, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{zakup_netto}".Translate("Zakup netto"),Header = "{wart_kart}".Translate("Wart kart."), DataField = "wartosc_netto_zakupu_kartotekowa", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50, AllowSummary = true, ShowInDetailRaport = true },

                new Kolumna() { Grupa = "{sprzedaz_brutto}".Translate("Sprzedaż brutto"), Header = "{wartosc_brutto}".Translate("Wartość brutto"), DataField = "wartosc_brutto_sprzedazy", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{sprzedaz_brutto}".Translate("Sprzedaż brutto"), Header = "{wartosc_netto}".Translate("Wartość netto"), DataField = "wartosc_netto_sprzedazy", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true, ShowInDetailRaport = true },
                new Kolumna() { Grupa = "{sprzedaz_brutto}".Translate("Sprzedaż brutto"),Header = "{wartosc_vat}".Translate("Wartość vat"), DataField = "wartosc_vat_sprzedazy", Typ = Kolumna_Typ.DANE, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 60, AllowSummary = true, ShowInDetailRaport = true },

            };
        }

        /// <summary>
        /// Lists the DataField names selected by default. Each one is a column alias produced by
        /// the private query.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {

            return new List<string>()
            {
                "tow_nazwa",
                "tom_stan",
                "tom_dostepne",
                "srednia_cena_netto",
                "wartosc_netto_zakupu",
                "tow_cenabrutto",
                "wartosc_brutto_sprzedazy",
            };
        }

        /// <summary>
        /// Definiowanie opcji sortowania.
        /// </summary>
        /// <returns></returns>
        public override List<SortOption> GetOpcjeSortowania()
        {
            // Each SQL value is passed unchanged as the ORDER BY text, so it must name a column of
            // the inner query.
            return new List<SortOption>()
            {
                new SortOption(){Name = "{nazwa_towaru}".Translate("Nazwa towaru"), SQL = "tow_nazwa"},
                new SortOption(){Name = "{nazwa_towaru_malejaco}".Translate("Nazwa towaru (malejąco)"), SQL = "tow_nazwa DESC"},
                new SortOption(){Name = "{stan}".Translate("Stan"), SQL = "tom_stan"},
                new SortOption(){Name = "{stan_malejaco}".Translate("Stan (malejąco)"), SQL = "tom_stan DESC"}

            };
        }

        /// <summary>
        /// lista kluczy zapytania, ktore naleza do zapytania wynikowego, a nie podrzednego
        /// </summary>
        /// <returns></returns>
        public virtual List<string> getQueryPartsFromFilters()
        {
            // Names filter keys whose SQL goes into the outer query's $$$key$$$ placeholder
            // instead of the inner WHERE. The outer select sees the inner query's output aliases,
            // such as the summed tom_stan, so a condition here tests totals rather than single
            // stock rows.
            return new List<string>()
            {
                "towar_stan",
            };
        }

        /// <summary>
        /// Registers the filters whose SQL and parameters later arrive in FilterData.SQL and
        /// FilterData.DBParams.
        /// </summary>
        public StanMagazynowy()
        {
            OptionKolumny = true;
            OptionSortowanie = true;
            OptionSzczegoly = true;
            AddStandardFilter("magazyny");
            AddStandardFilter("towar_stan");
            AddStandardFilterGroup("towar");
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Gives each listed query part a default of "1=1", an always-true condition, so a
            // placeholder that no filter fills still yields valid SQL.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            // Routes each filter fragment by key: a key from getQueryPartsFromFilters becomes a
            // query part, and any other key is added to the inner WHERE.
            foreach (KeyValuePair<string, string> qpart in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(qpart.Key))
                {
                    querybuilder.SetQueryPart(qpart.Key, qpart.Value);
                }
                else
                {
                    querybuilder.AppendWhere(qpart.Value);
                }
            }
            // Adds parameters for every filter to the inner builder, including parameters used by
            // the fragments routed to query parts.
            foreach (KeyValuePair<string, object> dbparam in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, dbparam.Key, dbparam.Value);
            }
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // Settings are prepared first because the private overload reads SortSQL when it
            // builds ORDER BY.
            this.PrepareSettings(filtr);
            // The master query runs with szczegoly false, so it has one row per product and
            // applies the towar_stan filter.
            var ds = wykonajZapytanie(filtr, false);

            // ContainsKey is checked first, so the default of true in GetBoolValue only applies
            // when the key is present. A missing "szczegoly" entry means no detail table.
            if (filtr.WydrukParams.ContainsKey("szczegoly") && filtr.WydrukParams.GetBoolValue("szczegoly", true))
            {
                var ds2 = wykonajZapytanie(filtr, true);
                // Merge adds the "detail" table to the DataSet that already holds "master".
                ds.Merge(ds2);

                //w tabeli detail zostawic tylko towary, ktore sa w tabeli master
                ds.Tables["master"].PrimaryKey = new DataColumn[] { ds.Tables["master"].Columns["tow_id"] };
                // The detail query does not apply the towar_stan filter, so it can return products
                // that the master filtered out. The loop uses tow_id as the master key and deletes
                // any detail row without a master row. It runs backwards so the remaining indexes
                // stay valid if Delete removes a row from the collection.
                for (int i = ds.Tables["detail"].Rows.Count - 1; i >= 0; --i)
                {
                    var r = ds.Tables["detail"].Rows[i];
                    // Rows.Find searches on the primary key just set. Master has at most one row
                    // per tow_id because tow_id is part of its GROUP BY.
                    if (ds.Tables["master"].Rows.Find(r["tow_id"]) == null)
                    {
                        r.Delete();
                    }
                }

                //dodanie relacji miedzy tabelami
                var parentColumns = new List<DataColumn>();
                var childColumns = new List<DataColumn>();

                parentColumns.Add(ds.Tables["master"].Columns["tow_id"]);
                childColumns.Add(ds.Tables["detail"].Columns["tow_id"]);

                // Passing true creates constraints, so each remaining detail row must have a
                // master row with the same tow_id, which the deletion loop has already ensured.
                ds.Relations.Add("detail", parentColumns.ToArray(), childColumns.ToArray(), true);
            }

            return ds;
        }

        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            // Builds the inner aggregating query. UseNewLine is set on this builder but not on the
            // outer one.
            DBQueryBuilder db = new DBQueryBuilder();
            db.UseNewLine = true;

            db.AppendSelect("t_towary.tow_id");
            db.AppendSelect("t_towary.tow_nazwa");
            db.AppendSelect("t_towary.tow_cenabrutto");
            db.AppendSelect("t_towary.tow_cenanettozakupu");
            db.AppendSelect("t_towary.tow_idzewnetrzne");
            db.AppendSelect("t_towary.tow_kodkreskowy");
            db.AppendSelect("t_stawkivat.sta_nazwa");
            // Selects the warehouse columns only in detail mode, paired with the extra GROUP BY
            // below.
            if (szczegoly)
                db.AppendSelect("mag_id,mag_nazwa");

            // COALESCE makes a missing left-joined row count as 0 instead of turning the sum into
            // NULL.
            db.AppendSelect("SUM(COALESCE(tom_stan,0))::DECIMAL as tom_stan");
            db.AppendSelect("SUM(COALESCE(tom_dostepne,0))::DECIMAL as tom_dostepne");
            db.AppendSelect("SUM(COALESCE(blokady.ilosc,0))::DECIMAL as ilosc_zablokowanych");

            // The batch stock equals received quantity minus issued quantity. For example, 10
            // received and 4 issued gives 6.
            db.AppendSelect("SUM((COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0)))::DECIMAL as stan_z_partii");
            // The average net price equals net value left divided by the absolute quantity left,
            // rounded to two decimals. For example, 10 units received at 5.00 (50.00) and 4 issued
            // at 5.00 (20.00) gives 30.00 / 6 = 5.00. The CASE returns 0 when the quantity left is
            // zero, which avoids division by zero.
            db.AppendSelect("CASE WHEN SUM(COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0)) <> 0 THEN ROUND(SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0))/ABS(SUM(COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0))),2) ELSE 0 END  as srednia_cena_netto");
            // The sales value is the summed stock times the product's gross price. The VAT and net
            // parts come from f_cena_wylicz_vat and f_cena_wylicz_netto, applied to that gross
            // amount with the rate's sta_wartosc.
            db.AppendSelect("SUM(t_towarymagazyny.tom_stan) * t_towary.tow_cenabrutto as wartosc_brutto_sprzedazy");
            db.AppendSelect("f_cena_wylicz_vat(1,SUM(t_towarymagazyny.tom_stan) * t_towary.tow_cenabrutto, sta_wartosc,FALSE) as wartosc_vat_sprzedazy");
            db.AppendSelect("f_cena_wylicz_netto(1,SUM(t_towarymagazyny.tom_stan) * t_towary.tow_cenabrutto, sta_wartosc,FALSE) as wartosc_netto_sprzedazy");
            db.AppendSelect("SUM(t_towarymagazyny.tom_stan) * t_towary.tow_cenabrutto as wartosc_brutto_sprzedazy");
            // The purchase net value is the batch value received minus the batch value issued. The
            // VAT and gross parts come from the database functions, called with true as their last
            // argument, unlike the sales calls.
            db.AppendSelect("SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0)) as wartosc_netto_zakupu");
            db.AppendSelect("f_cena_wylicz_vat(1, SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0)), sta_wartosc,true) as wartosc_vat_zakupu");
            db.AppendSelect("f_cena_wylicz_brutto(1, SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0)), sta_wartosc,true) as wartosc_brutto_zakupu");
            // The catalog purchase value uses the product's stored net purchase price instead of
            // batch prices.
            db.AppendSelect("SUM(t_towarymagazyny.tom_stan) * t_towary.tow_cenanettozakupu as wartosc_netto_zakupu_kartotekowa");

            // t_towarymagazyny gives one stock row per product and warehouse. The inner joins drop
            // any row whose warehouse, product or VAT rate cannot be found.
            db.AppendFrom("t_towarymagazyny");
            db.AppendJoin("INNER JOIN t_magazyny ON t_magazyny.mag_id = tom_idmagazynu");
            db.AppendJoin("INNER JOIN t_towary ON t_towary.tow_id = tom_idtowaru");
            db.AppendJoin("INNER JOIN t_stawkivat ON t_towary.tow_idstawkivat = t_stawkivat.sta_id");
            // Receipts are pre-aggregated to one row per warehouse and product before joining, so
            // the join cannot multiply stock rows and inflate the SUMs.
            db.AppendJoin(@"LEFT JOIN
                                (
                                    SELECT 
                                    t_towarymagazynypartie.top_idmagazynu as idmagazynu,
                                    t_towarymagazynypartie.top_idtowaru as idtowaru,
                                    SUM(t_towarymagazynypartie.top_ilosc) as ilosc,
                                    SUM(t_towarymagazynypartie.top_ilosc * t_towarymagazynypartie.top_cenanetto) as wartoscnetto
                                    FROM t_towarymagazynypartie
                                    GROUP BY t_towarymagazynypartie.top_idmagazynu, t_towarymagazynypartie.top_idtowaru
                                ) przychody ON przychody.idtowaru = t_towary.tow_id AND przychody.idmagazynu = t_magazyny.mag_id");
            // Issues are valued at the net price of the batch they were taken from, found through
            // tor_idpartii. They are aggregated per warehouse and product like the receipts.
            db.AppendJoin(@"LEFT JOIN
        (
            SELECT 
            t_towarymagazynyrozchody.tor_idmagazynu as idmagazynu,
            t_towarymagazynyrozchody.tor_idtowaru as idtowaru,
            SUM(t_towarymagazynyrozchody.tor_ilosc) as ilosc,
            SUM(t_towarymagazynyrozchody.tor_ilosc * t_towarymagazynypartie.top_cenanetto) as wartoscnetto
            FROM t_towarymagazynyrozchody
            INNER JOIN t_towarymagazynypartie ON t_towarymagazynypartie.top_id = t_towarymagazynyrozchody.tor_idpartii

            GROUP BY t_towarymagazynyrozchody.tor_idmagazynu, t_towarymagazynyrozchody.tor_idtowaru
        ) rozchody ON rozchody.idtowaru = t_towary.tow_id AND rozchody.idmagazynu = t_magazyny.mag_id ");
            // Reservations are summed per warehouse and product. They feed only
            // ilosc_zablokowanych, which has no column in GetKolumny.
            db.AppendJoin(@"LEFT JOIN 
        (
            SELECT 
            t_towarymagazynyblokady.tmb_idmagazynu as idmagazynu,
            t_towarymagazynyblokady.tmb_idtowaru as idtowaru,
            SUM(t_towarymagazynyblokady.tmb_ilosc) as ilosc
            FROM t_towarymagazynyblokady
            GROUP BY t_towarymagazynyblokady.tmb_idmagazynu,t_towarymagazynyblokady.tmb_idtowaru
         ) blokady ON blokady.idmagazynu = t_magazyny.mag_id AND blokady.idtowaru = t_towary.tow_id");

            // Groups by product. sta_wartosc is included so it can be passed to the VAT functions
            // outside an aggregate.
            db.AppendGroupBy("t_towary.tow_id,t_towary.tow_nazwa,t_towary.tow_cenabrutto,t_towary.tow_idzewnetrzne,t_towary.tow_kodkreskowy,t_stawkivat.sta_nazwa,sta_wartosc");


            // Adding the warehouse to GROUP BY splits each product's totals into one row per
            // warehouse.
            if (szczegoly)
                db.AppendGroupBy("mag_id,mag_nazwa");

            // Filters must be applied after the base joins exist, because their fragments refer to
            // the joined tables.
            FilterPart(db, filtr);

            // Sorts by product name ascending unless a sort option was chosen.
            if (string.IsNullOrEmpty(SortSQL))
                db.AppendOrderBy("tow_nazwa ASC");
            else
                db.AppendOrderBy(SortSQL);

            //wykonywanie zapytania-------------------
            string query = db.GetQuery(false);

            // tworzenie zapytania wynikowego z wykonanego podzapytania
            DBQueryBuilder querybuilderwynikowa = new DBQueryBuilder();
            // Wraps the finished inner query as the derived table "podzapytanie", whose columns
            // are the inner aliases.
            querybuilderwynikowa.AppendFrom(" (" + query + ") as podzapytanie");
            // This placeholder is the only WHERE of the outer query. SetQueryParts first sets it
            // to "1=1".
            querybuilderwynikowa.AppendWhere("$$$towar_stan$$$");
            querybuilderwynikowa.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            // Only the master query substitutes the towar_stan fragment and its parameters, so the
            // detail query keeps "1=1" and returns every warehouse row.
            if (!szczegoly)
            {
                foreach (KeyValuePair<string, string> qpart in filtr.SQL)
                {
                    if (getQueryPartsFromFilters().Contains(qpart.Key))
                    {
                        querybuilderwynikowa.SetQueryPart(qpart.Key, qpart.Value);
                    }
                }
                foreach (KeyValuePair<string, object> dbparam in filtr.DBParams)
                {
                    AddStandardQueryParam(querybuilderwynikowa, dbparam.Key, dbparam.Value);
                }
            }



            // The outer query selects from the derived table. Its select list depends on
            // DBQueryBuilder's behavior when no AppendSelect is made.
            query = querybuilderwynikowa.GetQuery(false);

            // The table name passed to Query ("detail" or "master") is the name the public method
            // later uses to look up, trim and relate the tables.
            if (szczegoly)
                return (DataSet)iDB.instance.Query(query, "detail").Result;

            return (DataSet)iDB.instance.Query(query, "master").Result;
        }
    }
}
