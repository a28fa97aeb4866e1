/*
 * Builds a stock-on-date report: for each product it adds up batch receipts and subtracts issues
 * dated up to the chosen date, giving quantity, average net purchase price and purchase and sale
 * values with VAT. GetKolumny, GetDomyslneKolumny and GetOpcjeSortowania describe what can be
 * shown and sorted, and the constructor turns on columns, sorting, details and the standard
 * filters. The public wykonajZapytanie runs the private one for a per-product "master" table and,
 * when details are requested, again for a per-warehouse "detail" table, then links them on tow_id.
 * Each pass wraps the grouped query in an outer select that fills the getQueryPartsFromFilters
 * placeholders, and only the master pass fills them with filter SQL.
 */
using Newtonsoft.Json;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    public class StanMagazynowyNaDzien : KlasaRaportuBase
    {
        /// <summary>
        /// Every DataField must match a column alias produced by the SQL in the private
        /// wykonajZapytanie. mag_nazwa is a SZCZEGOLY column because only the detail query selects
        /// it, and the Grupa values put the purchase and sale columns under two shared headings.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>
            {
                new Kolumna { Grupa = string.Empty, Header = string.Empty, DataField = "mag_nazwa", Typ = Kolumna_Typ.SZCZEGOLY, DataType = DevExpress.XtraReports.UI.FieldType.String, WidthAuto = true },
                new Kolumna { Grupa = string.Empty, Header = "{nazwa_towaru}".Translate("Nazwa towaru"), DataField = "tow_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, WidthAuto = true },
                new Kolumna { Grupa = string.Empty, Header = "{cena_brutto}".Translate("Cena brutto"), DataField = "tow_cenabrutto", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50 },
                new Kolumna { Grupa = string.Empty, Header = "{vat}".Translate("VAT"), DataField = "sta_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, TextAlign= DevExpress.XtraPrinting.TextAlignment.MiddleRight, Width = 50 },        
                new Kolumna { Grupa = string.Empty, Header = "{id_zewnetrzne}".Translate("Id zewnętrzne"), DataField = "tow_idzewnetrzne", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, WidthAuto = true },
                new Kolumna { Grupa = string.Empty, Header = "{kod_kreskowy}".Translate("Kod kreskowy"), DataField = "tow_kodkreskowy", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, WidthAuto = true },

                // stan magazynowy
                new Kolumna { Grupa = string.Empty, Header = "{stan}".Translate("Stan"), DataField = "tom_stan", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Double, Format = XR_BaseRaport.ILOSC_FORMAT, Width = 40 , AllowSummary = true, ShowInDetailRaport = true},

                // zakup netto
                 new Kolumna { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{cena_kart}".Translate("Cena kart."), DataField = "tow_cenanettozakupu", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50, ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{sr_cena}".Translate("Śr. cena"), DataField = "srednia_cena_netto", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50, ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{wartosc_brutto}".Translate("Wartość brutto"), DataField = "wartosc_brutto_zakupu", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true, ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{wartosc_netto}".Translate("Wartość netto"), DataField = "wartosc_netto_zakupu", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true, ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{wartosc_vat}".Translate("Wartość vat"), DataField = "wartosc_vat_zakupu", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 60, AllowSummary = true, ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{zakup_netto}".Translate("Zakup netto"), Header = "{wart_kart}".Translate("Wart kart."), DataField = "wartosc_netto_zakupu_kartotekowa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 50, AllowSummary = true, ShowInDetailRaport = true},



                // sprzedaz brutto
                 new Kolumna { Grupa = "{sprzedaz_brutto}".Translate("Sprzedaż brutto"), Header = "{wartosc_brutto}".Translate("Wartość brutto"), DataField = "wartosc_brutto_sprzedazy", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true ,ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{sprzedaz_brutto}".Translate("Sprzedaż brutto"), Header = "{wartosc_netto}".Translate("Wartość netto"), DataField = "wartosc_netto_sprzedazy", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 70, AllowSummary = true ,ShowInDetailRaport = true},
                 new Kolumna { Grupa = "{sprzedaz_brutto}".Translate("Sprzedaż brutto"), Header = "{wartosc_vat}".Translate("Wartość vat"), DataField = "wartosc_vat_sprzedazy", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 60 , AllowSummary = true ,ShowInDetailRaport = true},

            };
        }

        /// <summary>
        /// Column keys shown when the user has not chosen columns.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>
            {
                "tow_nazwa",
                "tom_stan",
                "tom_dostepne",
                "srednia_cena_netto",
                "wartosc_netto_zakupu",
                "tow_cenabrutto",
                "wartosc_brutto_sprzedazy"
            };
        }

        /// <summary>
        /// The SQL strings name aliases of the grouped query, so a new option must use a selected
        /// column name.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>
            {
                new SortOption() { Name = "{nazwa_towaru}".Translate("Nazwa towaru"), SQL = "tow_nazwa" },
                new SortOption() { Name = "{nazwa_towaru_malejaco}".Translate("Nazwa towaru (malejąco)"), SQL = "tow_nazwa DESC" },
                new SortOption() { Name = "{stan}".Translate("Stan"), SQL = "tom_stan" },
                new SortOption() { Name = "{stan_malejaco}".Translate("Stan (malejąco)"), SQL = "tom_stan DESC" }
            };
        }

        public StanMagazynowyNaDzien()
        {
            OptionKolumny = true;
            OptionSortowanie = true;
            OptionSzczegoly = true;
            // The "data" filter supplies the :data parameter that both dated subqueries compare
            // against.
            AddStandardFilter("data");
            AddStandardFilter("magazyny");
            AddStandardFilter("towar_stan");
            AddStandardFilterGroup("towar");
        }

        /// <summary>
        /// Filter SQL whose key is listed here replaces the matching $$$key$$$ placeholder instead
        /// of being ANDed into WHERE. The placeholder sits in the outer select, where computed
        /// values such as tom_stan already exist as plain columns.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string> { "towar_stan" } ;
        }
            /// <summary>
            /// Applies the filters to the inner grouped query, where they restrict rows before
            /// aggregation.
            /// </summary>
            protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
            {
                // Each listed placeholder defaults to 1=1 so it stays valid SQL when no filter
                // supplies it.
                querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

                foreach (var item in filtr.SQL)
                {
                    // Keyed parts are skipped for WHERE; the outer wrapper applies them.
                    if (getQueryPartsFromFilters().Contains(item.Key)){ querybuilder.SetQueryPart(item.Key, item.Value); continue; }
                    querybuilder.AppendWhere(item.Value);
                }

                // Copies the filter parameter values, such as the report date, into the builder.
                foreach (var item in filtr.DBParams)
                {
                    AddStandardQueryParam(querybuilder, item.Key, item.Value);
                }
            }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // Settings are prepared before the queries run, since the private wykonajZapytanie
            // reads SortSQL.
            PrepareSettings(filtr);
            var ds = wykonajZapytanie(filtr, false);
            // A missing "szczegoly" key means the master table alone is returned.
            if (filtr.WydrukParams.ContainsKey("szczegoly") && filtr.WydrukParams.GetBoolValue("szczegoly", true))
            {
                var ds2 = wykonajZapytanie(filtr, true);
                ds.Merge(ds2);
                // The key on tow_id lets Rows.Find look up a product in one step.
                ds.Tables["master"].PrimaryKey = new DataColumn[] { ds.Tables["master"].Columns["tow_id"] };
                // The detail pass does not fill the towar_stan part, so it can hold products the
                // master pass filtered out. Those rows are deleted, walking from the end so
                // indices not yet visited stay the same.
                for (int i = ds.Tables["detail"].Rows.Count - 1; i >= 0; i--)
                {
                    var row = ds.Tables["detail"].Rows[i];
                    if (ds.Tables["master"].Rows.Find(row["tow_id"]) == null) row.Delete();
                }
                List<DataColumn> parentc = new List<DataColumn>();
                List<DataColumn> childc = new List<DataColumn>();
                parentc.Add(ds.Tables["master"].Columns["tow_id"]);
                childc.Add(ds.Tables["detail"].Columns["tow_id"]);
                // The last argument creates constraints, so every remaining detail row must have a
                // master row with the same tow_id; the pruning above has to come first.
                ds.Relations.Add("detail", parentc.ToArray(), childc.ToArray(), true);
            }
            return ds;
        }
        /// <summary>
        /// Builds one grouped query over product and warehouse stock rows; with szczegoly each
        /// warehouse gets its own row, otherwise quantities and values are summed over all
        /// warehouses that pass the filters.
        /// </summary>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            DBQueryBuilder querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;
            querybuilder.AppendSelect("t_towary.tow_id");
            querybuilder.AppendSelect("t_towary.tow_nazwa");
            querybuilder.AppendSelect("t_towary.tow_cenabrutto");
            querybuilder.AppendSelect("t_towary.tow_cenanettozakupu");
            querybuilder.AppendSelect("t_towary.tow_idzewnetrzne");
            querybuilder.AppendSelect("t_towary.tow_kodkreskowy");
            querybuilder.AppendSelect("t_stawkivat.sta_nazwa");
            if (szczegoly)
            {
                // Adding the warehouse to SELECT and GROUP BY is what splits the totals per
                // warehouse.
                querybuilder.AppendSelect("mag_id,mag_nazwa");
            }
            // Stock is received quantity minus issued quantity; COALESCE turns a missing receipt
            // or issue side into 0. Example: 10 received, 4 issued gives tom_stan 6.
            querybuilder.AppendSelect("SUM((COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0)))::DECIMAL as tom_stan");
            // Average price is remaining net value divided by the absolute stock, rounded to 2
            // places, or 0 when stock is 0, so there is no division by zero. Example: 10 received
            // at 5.00 is 50, 4 issued at 5.00 is 20, so 30 / 6 = 5.00.
            querybuilder.AppendSelect("CASE WHEN SUM(COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0)) <> 0 THEN ROUND(SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0))/ABS(SUM(COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0))),2) ELSE 0 END  as srednia_cena_netto");
            // Sale value uses the product's current gross price, not historical prices.
            querybuilder.AppendSelect("SUM((COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0))) * t_towary.tow_cenabrutto as wartosc_brutto_sprzedazy");

            // The sale VAT and net amounts pass the gross value to the database functions with the
            // last argument false, while the purchase amounts below pass net values with true.
            querybuilder.AppendSelect("f_cena_wylicz_vat(1, SUM((COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0))) * t_towary.tow_cenabrutto,sta_wartosc,false)  as wartosc_vat_sprzedazy");
            querybuilder.AppendSelect("f_cena_wylicz_netto(1, SUM((COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0))) * t_towary.tow_cenabrutto,sta_wartosc,false) as wartosc_netto_sprzedazy");


            // Issues are valued at the net price of the batch they came from, so this is the net
            // value of what is left.
            querybuilder.AppendSelect("SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0)) as wartosc_netto_zakupu");
            querybuilder.AppendSelect("f_cena_wylicz_vat(1, SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0)),sta_wartosc,true) as wartosc_vat_zakupu");
            querybuilder.AppendSelect("f_cena_wylicz_brutto(1, SUM(COALESCE(przychody.wartoscnetto,0)-COALESCE(rozchody.wartoscnetto,0)),sta_wartosc,true) as wartosc_brutto_zakupu");
            // This value uses the product card's purchase price (0 when null) instead of batch
            // prices.
            querybuilder.AppendSelect("SUM((COALESCE(przychody.ilosc,0)-COALESCE(rozchody.ilosc,0))) * COALESCE(t_towary.tow_cenanettozakupu,0) as wartosc_netto_zakupu_kartotekowa");

            // Only product-warehouse pairs present in t_towarymagazyny appear; the inner joins
            // drop pairs lacking a warehouse, product or VAT rate.
            querybuilder.AppendFrom("t_towarymagazyny");
            querybuilder.AppendJoin("INNER JOIN t_magazyny ON t_magazyny.mag_id = tom_idmagazynu");
            querybuilder.AppendJoin("INNER JOIN t_towary ON t_towary.tow_id = tom_idtowaru");
            querybuilder.AppendJoin("INNER JOIN t_stawkivat ON t_towary.tow_idstawkivat = t_stawkivat.sta_id");
            // Receipts per warehouse and product, counting only batches whose document date is on
            // or before :data.
            querybuilder.AppendJoin(@"LEFT JOIN
    	                        (
                                    SELECT 
                                    t_towarymagazynypartie.top_idmagazynu as idmagazynu,
                                    t_towarymagazynypartie.top_idtowaru as idtowaru,
                                    SUM(t_towarymagazynypartie.top_ilosc) as ilosc,
                                    SUM(t_towarymagazynypartie.top_ilosc * t_towarymagazynypartie.top_cenanetto) as wartoscnetto
                                    FROM t_towarymagazynypartie                
                                    WHERE date(top_datadokumentu) <= date(:data)                     
                                    GROUP BY t_towarymagazynypartie.top_idmagazynu, t_towarymagazynypartie.top_idtowaru
                                ) przychody ON przychody.idtowaru = t_towary.tow_id AND przychody.idmagazynu = t_magazyny.mag_id");
            // Issues per warehouse and product up to :data, joined to their batch to get the net
            // price; the left joins keep pairs with no receipts or no issues.
            querybuilder.AppendJoin(@"LEFT JOIN
    	(
            SELECT 
            t_towarymagazynyrozchody.tor_idmagazynu as idmagazynu,
            t_towarymagazynyrozchody.tor_idtowaru as idtowaru,
            SUM(t_towarymagazynyrozchody.tor_ilosc) as ilosc,
            SUM(t_towarymagazynyrozchody.tor_ilosc * t_towarymagazynypartie.top_cenanetto) as wartoscnetto
            FROM t_towarymagazynyrozchody
            INNER JOIN t_towarymagazynypartie ON t_towarymagazynypartie.top_id = t_towarymagazynyrozchody.tor_idpartii
            WHERE date(tor_datadokumentu) <= date(:data)
            GROUP BY t_towarymagazynyrozchody.tor_idmagazynu, t_towarymagazynyrozchody.tor_idtowaru
        ) rozchody ON rozchody.idtowaru = t_towary.tow_id AND rozchody.idmagazynu = t_magazyny.mag_id ");
            // sta_wartosc is grouped because the VAT functions use it outside an aggregate.
            querybuilder.AppendGroupBy("t_towary.tow_id,t_towary.tow_nazwa,t_towary.tow_cenabrutto,t_towary.tow_idzewnetrzne,t_towary.tow_kodkreskowy,t_stawkivat.sta_nazwa,t_stawkivat.sta_wartosc");
            if (szczegoly)
            {
                querybuilder.AppendGroupBy("mag_id,mag_nazwa");
            }

            // Filters are applied after SELECT, FROM and GROUP BY are set up, adding to the WHERE
            // of this inner query.
            FilterPart(querybuilder, filtr);
            

            // Without a chosen sort option rows come out by product name.
            if (string.IsNullOrEmpty(SortSQL))
            {
                querybuilder.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                querybuilder.AppendOrderBy(SortSQL);
            }
            string qs = querybuilder.GetQuery(false);

            // The grouped query becomes a subquery so the keyed filter parts can test its computed
            // columns.
            var builder = new DBQueryBuilder();
            builder.AppendFrom(" (" + qs + ") as podzapytanie");
            builder.AppendWhere("$$$towar_stan$$$");
            // The placeholder defaults to 1=1 before any filter value is put in.
            builder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            // Keyed filter parts and their parameters are applied to the wrapper only on the
            // master pass, so the detail pass returns every warehouse row.
            if (!szczegoly) { 
                foreach (var item in filtr.SQL)
                {
                    if (getQueryPartsFromFilters().Contains(item.Key)){ builder.SetQueryPart(item.Key, item.Value); }
                }

                foreach (var item in filtr.DBParams)
                {
                    AddStandardQueryParam(builder, item.Key, item.Value);
                }
             }

            qs = builder.GetQuery(false);
            if (szczegoly)
            {
                // The table names "detail" and "master" are the ones the public wykonajZapytanie
                // uses to merge, prune and relate the results.
                return (DataSet)iDB.instance.Query(qs, "detail").Result;
            }
            return (DataSet)iDB.instance.Query(qs, "master").Result;
        }
    }
}
