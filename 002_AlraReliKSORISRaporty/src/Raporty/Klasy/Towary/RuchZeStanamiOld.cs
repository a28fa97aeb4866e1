/*
 * Builds a stock movement report per product: for the chosen period it returns opening stock,
 * receipts, issues and closing stock, each as a quantity and as several values. wykonajZapytanie
 * picks one of two query builders by database version. Both build an inner query with one row per
 * product-warehouse pair and apply the user's filters to it through FilterPart. An outer query
 * then sums those pairs into one row per product and sorts them. GetKolumny, GetDomyslneKolumny
 * and GetOpcjeSortowania describe the columns and sort choices for that result, so their field
 * names must match the aliases produced by the SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    /// <summary>
    /// Holds no state of its own; SortSQL, which both query methods read, is inherited from the
    /// base class, and the constructor only switches on options and registers filters.
    /// </summary>
    public class RuchZeStanamiOld : KlasaRaportuBase
    {

        /// <summary>
        /// Each Kolumna's DataField must equal a column alias returned by both wykonajZapytanieNew
        /// and wykonajZapytanieOld, otherwise the column has no data. Grupa places columns under a
        /// shared band (opening stock, receipts, issues, closing stock), while the empty Grupa
        /// leaves the product columns ungrouped. Decimal columns carry AllowSummary, so they can be
        /// totalled, and use the base report's quantity or money format.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {          

            // The four banded sections follow the report's arithmetic: opening stock plus receipts
            // minus issues gives closing stock, for quantity and for warehouse net value.
            return new List<Kolumna>() {
                new Kolumna()                        { Grupa = ""       , Header = "{nazwa_towaru}".Translate("Nazwa towaru"), DataField = "tow_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
                new Kolumna()                        { Grupa = ""       , Header = "{cena_brutto}".Translate( "Cena brutto"), DataField = "tow_cenabrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, TextAlign =  TextAlignment.MiddleRight, Width  = 50 },
                new Kolumna()                        { Grupa = ""       , Header = "{cena_netto_kartotekowa}".Translate("Cena netto (kartotekowa)"), DataField = "tow_cenanettozakupu", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, TextAlign =  TextAlignment.MiddleRight, Width  = 80 },
                new Kolumna()                        { Grupa = ""       , Header = "{id_zewnetrzne}".Translate("Id zewnętrzne"), DataField = "tow_idzewnetrzne", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
                new Kolumna()                        { Grupa = ""       , Header = "{kod_kreskowy}".Translate("Kod kreskowy"), DataField = "tow_kodkreskowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
                new Kolumna()                        { Grupa = ""       , Header = "stawka_vat".Translate("Stawka VAT"), DataField = "sta_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width  = 40 },
                new Kolumna()                        { Grupa = "{stan_poczatkowy}".Translate("Stan początkowy"), Header = "{ilosc}".Translate("Ilość"), DataField = "poczatek_ilosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.ILOSC_FORMAT, Width  = 70  , AllowSummary = true },
                new Kolumna()                        { Grupa = "{stan_poczatkowy}".Translate("Stan początkowy"), Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"), DataField = "poczatek_sprzedaz_wartoscbrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100  , AllowSummary = true },
                new Kolumna()                        { Grupa = "{stan_poczatkowy}".Translate("Stan początkowy"), Header = "{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"), DataField = "poczatek_partia_wartoscnetto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100  , AllowSummary = true },
                new Kolumna()                        { Grupa = "{przychod}".Translate("Przychód"), Header = "{ilosc}".Translate("Ilość"), DataField = "przychod_ilosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.ILOSC_FORMAT, Width  = 70  , AllowSummary = true },
                new Kolumna()                        { Grupa = "{przychod}".Translate("Przychód"), Header = "{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"), DataField = "przychod_partia_wartoscnetto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100  , AllowSummary = true },
                new Kolumna()                        { Grupa = "{przychod}".Translate("Przychód"), Header = "{wartosc_z_dokumentu}".Translate("Wartość z dokumentu"), DataField = "przychod_dokument_wartoscbrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100  , AllowSummary = true },
                new Kolumna()                        { Grupa = "{przychod}".Translate("Przychód"), Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"), DataField = "przychod_sprzedaz_wartoscbrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100 , AllowSummary = true   },
                new Kolumna()                        { Grupa = "{rozchod}".Translate("Rozchód"), Header = "{ilosc}".Translate("Ilość"), DataField = "rozchod_ilosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.ILOSC_FORMAT, Width  = 70 , AllowSummary = true   },
                new Kolumna()                        { Grupa = "{rozchod}".Translate("Rozchód"), Header = "{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"), DataField = "rozchod_partia_wartoscnetto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100, AllowSummary = true    },
                new Kolumna()                        { Grupa = "{rozchod}".Translate("Rozchód"), Header = "{wartosc_z_dokumentu}".Translate("Wartość z dokumentu"), DataField = "rozchod_dokument_wartoscbrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100, AllowSummary = true    },
                new Kolumna()                        { Grupa = "{rozchod}".Translate("Rozchód"), Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"), DataField = "rozchod_sprzedaz_wartoscbrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100, AllowSummary = true    },
                new Kolumna()                        { Grupa = "{stan_koncowy}".Translate("Stan końcowy"), Header = "{stan}".Translate("Stan"), DataField = "koniec_ilosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.ILOSC_FORMAT, Width  = 70, AllowSummary = true    },
                new Kolumna()                        { Grupa = "{stan_koncowy}".Translate("Stan końcowy"), Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"), DataField = "koniec_sprzedaz_wartoscbrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100, AllowSummary = true    },
                new Kolumna()                        { Grupa = "{stan_koncowy}".Translate("Stan końcowy"), Header = "{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"), DataField = "koniec_partia_wartoscnetto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width  = 100, AllowSummary = true    },
            };


        }

        /// <summary>
        /// Columns shown when the user has chosen none. Each entry is a DataField from GetKolumny,
        /// so renaming a field there needs the same change here.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>() { "tow_nazwa", "tow_cenabrutto", "poczatek_ilosc", "poczatek_sprzedaz_wartoscbrutto", "przychod_ilosc", "przychod_dokument_wartoscbrutto", "rozchod_ilosc", "rozchod_dokument_wartoscbrutto", "koniec_ilosc", "koniec_sprzedaz_wartoscbrutto" };
        }
        /// <summary>
        /// Each SQL value is an ORDER BY fragment on tow_nazwa, the same form as the ascending
        /// fallback that both query methods use when SortSQL is empty.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>() {
                new SortOption(){ Name = "{nazwa_towaru}".Translate("Nazwa towaru"), SQL = "tow_nazwa"},
                new SortOption(){ Name = "{nazwa_towaru_malejaco}".Translate("Nazwa towaru (malejąco)"), SQL = "tow_nazwa DESC"}
            };
        }

        /// <summary>
        /// Hook for subclasses: names of query parts that FilterPart fills from matching filter SQL
        /// entries instead of appending them to WHERE. Here it returns an empty list, so every
        /// filter condition ends up in the WHERE clause.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string> { };
        }

        /// <summary>
        /// Turning on OptionKolumny and OptionSortowanie offers the user the choices from
        /// GetKolumny and GetOpcjeSortowania.
        /// </summary>
        public RuchZeStanamiOld() : base()
        {
            OptionKolumny = true;
            OptionSortowanie = true;

            // These standard filters supply the warehouse, period and product conditions and
            // parameters that FilterPart later applies to the inner query.
            AddStandardFilter("magazyny");
            AddStandardFilter("okres");
            AddStandardFilterGroup("towar");
        }

        /// <summary>
        /// Applies a FilterData to a query builder. It is called on the inner per-warehouse query,
        /// before the outer query groups rows by product. So a warehouse or product condition
        /// removes product-warehouse rows before their amounts are summed; restricting to one
        /// warehouse, for example, makes every total reflect that warehouse only.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Every part named by getQueryPartsFromFilters starts as 1=1, a condition that is
            // always true, so a named part with no matching filter entry leaves the query
            // unrestricted.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            // A key listed by getQueryPartsFromFilters replaces its named part, and any other
            // entry's SQL is appended to WHERE. getQueryPartsFromFilters is called again on each
            // loop step, so an override has to return the same names every time.
            foreach (var sqlPart in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(sqlPart.Key))
                    querybuilder.SetQueryPart(sqlPart.Key, sqlPart.Value);
                else
                    querybuilder.AppendWhere(sqlPart.Value);
            }
            // Passes every filter parameter to the builder through the base class helper. This is
            // the only place in this class where parameters are added, and the subqueries
            // reference :okres_od and :okres_do.
            foreach (var param in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }
        }

        /// <summary>
        /// Chooses the query by database version. At or above the checked version, issues are read
        /// from t_dokumentytowary; below it, from t_towarymagazynyrozchody. Both paths return the
        /// same column aliases, so the column definitions serve either one.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            //dla baz o wersji starszej niż 63.4 ten raport w wersji 'new' nie zadziała prawidłowo
            if (Common.Database.WersjaBazy.CheckMinimumVersion(63, 4))
                return wykonajZapytanieNew(filtr);
            else
                return wykonajZapytanieOld(filtr);
        }

        /// <summary>
        /// Receipts come from stock batches, and issues from document goods lines, skipping
        /// cancelled documents and lines with zero or negative quantity. Returns one row per
        /// product with the aliases listed in GetKolumny, plus tow_id and sta_wartosc.
        /// </summary>
        public DataSet wykonajZapytanieNew(FilterData filtr)
        {
            // Both query methods call PrepareSettings with the filter before building any SQL.
            PrepareSettings(filtr);

            // Inner query: one row per row of t_towarymagazyny, that is, a product held in a
            // warehouse. Its INNER JOINs drop pairs whose warehouse, product or VAT rate row is
            // missing.
            var querybuilderPodzapytanie = new DBQueryBuilder();
            querybuilderPodzapytanie.UseNewLine = true;
            // Selecting all product and VAT columns lets filters and the outer query refer to tow_
            // and sta_ columns through the pod alias without naming the source tables.
            querybuilderPodzapytanie.AppendSelect("t_towary.*");
            querybuilderPodzapytanie.AppendSelect("t_stawkivat.*");
            // A LEFT JOIN yields NULL for a pair with no movements, and NULL would make the whole
            // difference NULL. COALESCE turns each missing aggregate into 0 first.
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) as poczatek_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) as poczatek_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody.ilosc,0) as przychod_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody.partia_wartoscnetto,0) as przychod_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody.dokument_wartoscbrutto,0) as przychod_dokument_wartoscbrutto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(rozchody.ilosc,0) as rozchod_ilosc");            
            querybuilderPodzapytanie.AppendSelect("COALESCE(rozchody.partia_wartoscnetto,0) as rozchod_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(rozchody.dokument_wartoscbrutto,0) as rozchod_dokument_wartoscbrutto");
            // Closing stock is computed from all four aggregates. Example: 10 received and 4
            // issued before the period give an opening of 6; 5 received and 3 issued within it
            // give 6 + 5 - 3 = 8.
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) + COALESCE(przychody.ilosc,0)- COALESCE(rozchody.ilosc,0) as koniec_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) + COALESCE(przychody.partia_wartoscnetto,0) - COALESCE(rozchody.partia_wartoscnetto,0)  as koniec_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendFrom("t_towarymagazyny ");

            querybuilderPodzapytanie.AppendJoin("INNER JOIN t_magazyny ON t_magazyny.mag_id = tom_idmagazynu");
            querybuilderPodzapytanie.AppendJoin("INNER JOIN t_towary ON t_towary.tow_id = tom_idtowaru");
            querybuilderPodzapytanie.AppendJoin("INNER JOIN t_stawkivat ON t_towary.tow_idstawkivat = t_stawkivat.sta_id");

            //przychody  
            querybuilderPodzapytanie.AppendJoin(@"LEFT JOIN
    (
        SELECT
        t_towarymagazynypartie.top_idmagazynu as idmagazynu,
        t_towarymagazynypartie.top_idtowaru as idtowaru,
        SUM(t_towarymagazynypartie.top_ilosc) as ilosc,
        SUM(t_towarymagazynypartie.top_ilosc * t_towarymagazynypartie.top_cenanetto) as partia_wartoscnetto,
        SUM(t_towarymagazynypartie.top_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
        FROM t_towarymagazynypartie
        INNER JOIN t_dokumentypozycje on top_idpozycjidokumentu = dop_id
        WHERE date(top_datadokumentu) >= :okres_od AND date(top_datadokumentu) <= :okres_do
        GROUP BY t_towarymagazynypartie.top_idmagazynu, t_towarymagazynypartie.top_idtowaru
    ) przychody ON przychody.idtowaru = t_towary.tow_id AND przychody.idmagazynu = t_magazyny.mag_id 

            ");

            // Receipts before okres_od. The receipts join above covers the period with both bounds
            // inclusive, so each batch falls in exactly one of the two, before or within the
            // period. date() drops the time part, so a batch dated any time on the okres_do day
            // still counts. Net value is quantity times the batch net price; document value is
            // quantity times the gross price of the linked document position.
            querybuilderPodzapytanie.AppendJoin(@" LEFT JOIN
    (
        SELECT
        t_towarymagazynypartie.top_idmagazynu as idmagazynu,
        t_towarymagazynypartie.top_idtowaru as idtowaru,
        SUM(t_towarymagazynypartie.top_ilosc) as ilosc,
        SUM(t_towarymagazynypartie.top_ilosc * t_towarymagazynypartie.top_cenanetto) as partia_wartoscnetto,
        SUM(t_towarymagazynypartie.top_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
        FROM t_towarymagazynypartie
        INNER JOIN t_dokumentypozycje on top_idpozycjidokumentu = dop_id
        WHERE date(top_datadokumentu) < :okres_od
        GROUP BY t_towarymagazynypartie.top_idmagazynu, t_towarymagazynypartie.top_idtowaru
    ) przychody_poczatek ON przychody_poczatek.idtowaru = t_towary.tow_id AND przychody_poczatek.idmagazynu = t_magazyny.mag_id 

            ");


            // Issues within the period, summed from goods lines of documents issued in it. Only
            // positive quantities and documents not marked cancelled count, and a NULL
            // dok_anulowany is treated as not cancelled. Net and gross values come from amounts
            // stored on each line, not from prices times quantity.
            querybuilderPodzapytanie.AppendJoin(@"LEFT JOIN
        (
            SELECT
            dto_idmagazynu as idmagazynu,
            dto_idtowaru as idtowaru,
            SUM(dto_ilosc) as ilosc,
            SUM(dto_wartoscmagazynowanetto) as partia_wartoscnetto,
            SUM(dto_wartoscsprzedazybrutto) as dokument_wartoscbrutto
            FROM t_dokumentytowary
            INNER JOIN t_dokumenty ON dto_iddokumentu = dok_id
            WHERE date(dok_datawystawienia) >= :okres_od AND date(dok_datawystawienia) <= :okres_do AND dto_ilosc > 0 AND COALESCE(dok_anulowany,FALSE) = FALSE
            GROUP BY dto_idmagazynu, dto_idtowaru
        ) rozchody ON rozchody.idtowaru = t_towary.tow_id AND rozchody.idmagazynu = t_magazyny.mag_id 

            ");


            // The same issue aggregate for documents issued before okres_od. It is subtracted from
            // receipts before the period to give opening stock.
            querybuilderPodzapytanie.AppendJoin(@"LEFT JOIN
        (
          SELECT
            dto_idmagazynu as idmagazynu,
            dto_idtowaru as idtowaru,
            SUM(dto_ilosc) as ilosc,
            SUM(dto_wartoscmagazynowanetto) as partia_wartoscnetto,
            SUM(dto_wartoscsprzedazybrutto) as dokument_wartoscbrutto
            FROM t_dokumentytowary
            INNER JOIN t_dokumenty ON dto_iddokumentu = dok_id
            WHERE date(dok_datawystawienia) < :okres_od AND dto_ilosc > 0 AND COALESCE(dok_anulowany,FALSE) = FALSE
            GROUP BY dto_idmagazynu, dto_idtowaru
        ) rozchody_poczatek ON rozchody_poczatek.idtowaru = t_towary.tow_id AND rozchody_poczatek.idmagazynu = t_magazyny.mag_id 
            ");


            // Filters go on the inner query, so they act on product-warehouse rows before the
            // outer sums.
            FilterPart(querybuilderPodzapytanie, filtr);

            // Outer query over the inner result, aliased pod. It sums the per-warehouse rows into
            // one row per product.
            var querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;

            querybuilder.AppendSelect("tow_id");
            querybuilder.AppendSelect("tow_nazwa");
            querybuilder.AppendSelect("tow_cenabrutto");
            querybuilder.AppendSelect("tow_cenanettozakupu");
            querybuilder.AppendSelect("tow_idzewnetrzne");
            querybuilder.AppendSelect("tow_kodkreskowy");
            querybuilder.AppendSelect("sta_wartosc");
            querybuilder.AppendSelect("sta_nazwa");
            querybuilder.AppendSelect("SUM(poczatek_ilosc) as poczatek_ilosc");
            querybuilder.AppendSelect("SUM(pod.poczatek_partia_wartoscnetto) as poczatek_partia_wartoscnetto");
            // Catalog gross values multiply the summed quantity by the product's stored gross
            // price, not by any price from the movements. Example: 6 units in one warehouse and 4
            // in another at 2.50 give 10 × 2.50 = 25.00.
            querybuilder.AppendSelect("tow_cenabrutto * SUM(poczatek_ilosc) as poczatek_sprzedaz_wartoscbrutto");
            querybuilder.AppendSelect("SUM(pod.przychod_ilosc) as przychod_ilosc");
            querybuilder.AppendSelect("SUM(pod.przychod_partia_wartoscnetto) as przychod_partia_wartoscnetto");
            querybuilder.AppendSelect("SUM(pod.przychod_dokument_wartoscbrutto) as przychod_dokument_wartoscbrutto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(przychod_ilosc) as przychod_sprzedaz_wartoscbrutto");
            querybuilder.AppendSelect("SUM(pod.rozchod_ilosc) as rozchod_ilosc");
            querybuilder.AppendSelect("SUM(pod.rozchod_partia_wartoscnetto) as rozchod_partia_wartoscnetto");
            querybuilder.AppendSelect("SUM(pod.rozchod_dokument_wartoscbrutto) as rozchod_dokument_wartoscbrutto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(rozchod_ilosc) as rozchod_sprzedaz_wartoscbrutto");
            querybuilder.AppendSelect("SUM(pod.koniec_ilosc) as koniec_ilosc");
            querybuilder.AppendSelect("SUM(pod.koniec_partia_wartoscnetto) as koniec_partia_wartoscnetto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(koniec_ilosc) as koniec_sprzedaz_wartoscbrutto");

            // The inner query's SQL is inlined as a derived table named pod, which the pod.
            // prefixes above refer to.
            querybuilder.AppendFrom("("+ querybuilderPodzapytanie.GetQuery(false) + ") pod ");
            
            // Every non-aggregated SELECT column must appear here, otherwise the database rejects
            // the query, so a plain column added to the SELECT list needs adding here too.
            // Grouping on tow_id keeps two products with the same name apart.
            querybuilder.AppendGroupBy("tow_id,tow_nazwa,tow_cenabrutto,tow_cenanettozakupu,tow_idzewnetrzne,tow_kodkreskowy,sta_wartosc,sta_nazwa ");

            // With no sort chosen, rows fall back to ascending product name; otherwise SortSQL
            // becomes the ORDER BY text.
            if (string.IsNullOrEmpty(SortSQL))
            {
                querybuilder.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                querybuilder.AppendOrderBy(SortSQL);
            }

            string sSql = querybuilder.GetQuery(false);
            
            // Runs on the connection named master and casts the result to DataSet. The returned
            // columns keep the SQL aliases that GetKolumny binds by DataField.
            return (DataSet)Common.Database.iDB.instance.Query(sSql, "master").Result;            
        }

        /// <summary>
        /// Same query shape and output aliases as wykonajZapytanieNew; only the two issue
        /// subqueries differ, reading issue rows from t_towarymagazynyrozchody. Columns, grouping
        /// and sort are repeated here, so either path fills the same report columns.
        /// </summary>
        public DataSet wykonajZapytanieOld(FilterData filtr)
        {
            PrepareSettings(filtr);

            var querybuilderPodzapytanie = new DBQueryBuilder();
            querybuilderPodzapytanie.UseNewLine = true;
            querybuilderPodzapytanie.AppendSelect("t_towary.*");
            querybuilderPodzapytanie.AppendSelect("t_stawkivat.*");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) as poczatek_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) as poczatek_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody.ilosc,0) as przychod_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody.partia_wartoscnetto,0) as przychod_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody.dokument_wartoscbrutto,0) as przychod_dokument_wartoscbrutto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(rozchody.ilosc,0) as rozchod_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(rozchody.partia_wartoscnetto,0) as rozchod_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(rozchody.dokument_wartoscbrutto,0) as rozchod_dokument_wartoscbrutto");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) + COALESCE(przychody.ilosc,0)- COALESCE(rozchody.ilosc,0) as koniec_ilosc");
            querybuilderPodzapytanie.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) + COALESCE(przychody.partia_wartoscnetto,0) - COALESCE(rozchody.partia_wartoscnetto,0)  as koniec_partia_wartoscnetto");
            querybuilderPodzapytanie.AppendFrom("t_towarymagazyny ");

            querybuilderPodzapytanie.AppendJoin("INNER JOIN t_magazyny ON t_magazyny.mag_id = tom_idmagazynu");
            querybuilderPodzapytanie.AppendJoin("INNER JOIN t_towary ON t_towary.tow_id = tom_idtowaru");
            querybuilderPodzapytanie.AppendJoin("INNER JOIN t_stawkivat ON t_towary.tow_idstawkivat = t_stawkivat.sta_id");

            //przychody  
            querybuilderPodzapytanie.AppendJoin(@"LEFT JOIN
    (
        SELECT
        t_towarymagazynypartie.top_idmagazynu as idmagazynu,
        t_towarymagazynypartie.top_idtowaru as idtowaru,
        SUM(t_towarymagazynypartie.top_ilosc) as ilosc,
        SUM(t_towarymagazynypartie.top_ilosc * t_towarymagazynypartie.top_cenanetto) as partia_wartoscnetto,
        SUM(t_towarymagazynypartie.top_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
        FROM t_towarymagazynypartie
        INNER JOIN t_dokumentypozycje on top_idpozycjidokumentu = dop_id
        WHERE date(top_datadokumentu) >= :okres_od AND date(top_datadokumentu) <= :okres_do
        GROUP BY t_towarymagazynypartie.top_idmagazynu, t_towarymagazynypartie.top_idtowaru
    ) przychody ON przychody.idtowaru = t_towary.tow_id AND przychody.idmagazynu = t_magazyny.mag_id 

            ");

            // Receipts before the period, identical to the matching receipts subquery in
            // wykonajZapytanieNew.
            querybuilderPodzapytanie.AppendJoin(@" LEFT JOIN
    (
        SELECT
        t_towarymagazynypartie.top_idmagazynu as idmagazynu,
        t_towarymagazynypartie.top_idtowaru as idtowaru,
        SUM(t_towarymagazynypartie.top_ilosc) as ilosc,
        SUM(t_towarymagazynypartie.top_ilosc * t_towarymagazynypartie.top_cenanetto) as partia_wartoscnetto,
        SUM(t_towarymagazynypartie.top_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
        FROM t_towarymagazynypartie
        INNER JOIN t_dokumentypozycje on top_idpozycjidokumentu = dop_id
        WHERE date(top_datadokumentu) < :okres_od
        GROUP BY t_towarymagazynypartie.top_idmagazynu, t_towarymagazynypartie.top_idtowaru
    ) przychody_poczatek ON przychody_poczatek.idtowaru = t_towary.tow_id AND przychody_poczatek.idmagazynu = t_magazyny.mag_id 

            ");

            //rozchody
            querybuilderPodzapytanie.AppendJoin(@"LEFT JOIN
        (
            SELECT
            t_towarymagazynyrozchody.tor_idmagazynu as idmagazynu,
            t_towarymagazynyrozchody.tor_idtowaru as idtowaru,
            SUM(t_towarymagazynyrozchody.tor_ilosc) as ilosc,
            SUM(t_towarymagazynyrozchody.tor_ilosc * t_towarymagazynypartie.top_cenanetto) as partia_wartoscnetto,
            SUM(t_towarymagazynyrozchody.tor_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
            FROM t_towarymagazynyrozchody
            INNER JOIN t_towarymagazynypartie ON t_towarymagazynypartie.top_id = t_towarymagazynyrozchody.tor_idpartii
            inner join t_dokumentypozycje on tor_iddokumentu = dop_iddokumentu AND tor_id =ANY(dop_rozchody)
            WHERE date(tor_datadokumentu) >= :okres_od AND date(tor_datadokumentu) <= :okres_do
            GROUP BY t_towarymagazynyrozchody.tor_idmagazynu, t_towarymagazynyrozchody.tor_idtowaru
        ) rozchody ON rozchody.idtowaru = t_towary.tow_id AND rozchody.idmagazynu = t_magazyny.mag_id 

            ");

            // Issues before the period. Like the in-period issue join above, each issue row takes
            // its net price from its batch through tor_idpartii. Its gross price comes from the
            // document position whose dop_rozchody array contains the issue id, matched with
            // PostgreSQL's =ANY. Rows are selected by tor_datadokumentu alone.
            querybuilderPodzapytanie.AppendJoin(@"LEFT JOIN
        (
            SELECT
            t_towarymagazynyrozchody.tor_idmagazynu as idmagazynu,
            t_towarymagazynyrozchody.tor_idtowaru as idtowaru,
            SUM(t_towarymagazynyrozchody.tor_ilosc) as ilosc,
            SUM(t_towarymagazynyrozchody.tor_ilosc * t_towarymagazynypartie.top_cenanetto) as partia_wartoscnetto,
            SUM(t_towarymagazynyrozchody.tor_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
            FROM t_towarymagazynyrozchody
            INNER JOIN t_towarymagazynypartie ON t_towarymagazynypartie.top_id = t_towarymagazynyrozchody.tor_idpartii
            inner join t_dokumentypozycje on tor_iddokumentu = dop_iddokumentu AND tor_id =ANY(dop_rozchody)
            WHERE date(tor_datadokumentu) < :okres_od
            GROUP BY t_towarymagazynyrozchody.tor_idmagazynu, t_towarymagazynyrozchody.tor_idtowaru
        ) rozchody_poczatek ON rozchody_poczatek.idtowaru = t_towary.tow_id AND rozchody_poczatek.idmagazynu = t_magazyny.mag_id 
            ");

            // As in wykonajZapytanieNew, filters act on the inner product-warehouse rows before
            // any summing.
            FilterPart(querybuilderPodzapytanie, filtr);

            var querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;

            querybuilder.AppendSelect("tow_id");
            querybuilder.AppendSelect("tow_nazwa");
            querybuilder.AppendSelect("tow_cenabrutto");
            querybuilder.AppendSelect("tow_cenanettozakupu");
            querybuilder.AppendSelect("tow_idzewnetrzne");
            querybuilder.AppendSelect("tow_kodkreskowy");
            querybuilder.AppendSelect("sta_wartosc");
            querybuilder.AppendSelect("sta_nazwa");
            querybuilder.AppendSelect("SUM(poczatek_ilosc) as poczatek_ilosc");
            querybuilder.AppendSelect("SUM(pod.poczatek_partia_wartoscnetto) as poczatek_partia_wartoscnetto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(poczatek_ilosc) as poczatek_sprzedaz_wartoscbrutto");
            querybuilder.AppendSelect("SUM(pod.przychod_ilosc) as przychod_ilosc");
            querybuilder.AppendSelect("SUM(pod.przychod_partia_wartoscnetto) as przychod_partia_wartoscnetto");
            querybuilder.AppendSelect("SUM(pod.przychod_dokument_wartoscbrutto) as przychod_dokument_wartoscbrutto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(przychod_ilosc) as przychod_sprzedaz_wartoscbrutto");
            querybuilder.AppendSelect("SUM(pod.rozchod_ilosc) as rozchod_ilosc");
            querybuilder.AppendSelect("SUM(pod.rozchod_partia_wartoscnetto) as rozchod_partia_wartoscnetto");
            querybuilder.AppendSelect("SUM(pod.rozchod_dokument_wartoscbrutto) as rozchod_dokument_wartoscbrutto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(rozchod_ilosc) as rozchod_sprzedaz_wartoscbrutto");
            querybuilder.AppendSelect("SUM(pod.koniec_ilosc) as koniec_ilosc");
            querybuilder.AppendSelect("SUM(pod.koniec_partia_wartoscnetto) as koniec_partia_wartoscnetto");
            querybuilder.AppendSelect("tow_cenabrutto * SUM(koniec_ilosc) as koniec_sprzedaz_wartoscbrutto");

            querybuilder.AppendFrom("(" + querybuilderPodzapytanie.GetQuery(false) + ") pod ");

            // Matches the non-aggregated SELECT columns above, as in wykonajZapytanieNew.
            querybuilder.AppendGroupBy("tow_id,tow_nazwa,tow_cenabrutto,tow_cenanettozakupu,tow_idzewnetrzne,tow_kodkreskowy,sta_wartosc,sta_nazwa ");

            if (string.IsNullOrEmpty(SortSQL))
            {
                querybuilder.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                querybuilder.AppendOrderBy(SortSQL);
            }

            string sSql = querybuilder.GetQuery(false);

            // Returns the same column set as wykonajZapytanieNew, read from the master connection.
            return (DataSet)Common.Database.iDB.instance.Query(sSql, "master").Result;
        }

        
    }
}
