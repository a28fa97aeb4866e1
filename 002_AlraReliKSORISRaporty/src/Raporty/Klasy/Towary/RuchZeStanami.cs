/*
 * Builds a stock-movement report: for each product it gives the quantity and value on hand at the
 * start of a chosen period, what came in and went out during that period, and what was left at its
 * end. The column, default-column and sort lists describe the report's layout, and their DataField
 * and SQL strings must match aliases that the query produces. wykonajZapytanie picks one of two
 * query builders by database version. Each builder makes an inner query with one row per
 * product-warehouse pair, applies the user's filters to it through FilterPart, and wraps it in an
 * outer query that sums those rows per product and runs it on the "master" connection.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    /// <summary>
    /// Report class whose constructor registers the warehouse, period and product filters.
    /// PrepareSettings, SortSQL, AddStandardQueryParam and the option flags used below are not
    /// defined here but inherited.
    /// </summary>
    public class RuchZeStanami : KlasaRaportuBase
    {
        /// <summary>
        /// Returns every column a user can pick. Each DataField is an alias selected by the outer
        /// query in both wykonajZapytanieNew and wykonajZapytanieOld, so renaming an alias on one
        /// side means changing it on the other.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>()
            {
                new Kolumna
                {
                    // An empty Grupa keeps the descriptive product columns out of the four grouped
                    // blocks that follow: start state, inflow, outflow and end state. The numeric
                    // columns use ILOSC_FORMAT for quantities and MONEY_FORMAT for values, and set
                    // AllowSummary.
                    Grupa = string.Empty,
                    Header =  "{nazwa_towaru}".Translate("Nazwa towaru"),
                    DataField = "tow_nazwa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,

                    WidthAuto  = true
                },
                new Kolumna
                {
                    Grupa = string.Empty,
                    Header =  "{cena_brutto}".Translate("Cena brutto"),
                    DataField = "tow_cenabrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType= FieldType.String,
                    TextAlign= DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                    Width = 50
                },
                new Kolumna
                {
                    Grupa = string.Empty,
                    Header =  "{cena_netto_kartotekowa}".Translate("Cena netto (kartotekowa)"),
                    DataField = "tow_cenanettozakupu",
                    Typ = Kolumna_Typ.DANE,
                    DataType= FieldType.String,
                    TextAlign= DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                    Width = 80
                },
                                new Kolumna
                {
                    Grupa = string.Empty,
                    Header =  "{id_zewnetrzne}".Translate("Id zewnętrzne"),
                    DataField = "tow_idzewnetrzne",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    WidthAuto = true
                },
                new Kolumna
                {
                    Grupa =string.Empty,
                    Header = "{kod_kreskowy}".Translate("Kod kreskowy"),
                    DataField = "tow_kodkreskowy",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    WidthAuto = true
                },
                new Kolumna
                {
                    Grupa =string.Empty,
                    Header = "{stawka_VAT}".Translate("Stawka VAT"),
                    DataField = "sta_nazwa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 40
                },
                 new Kolumna
                {
                     Grupa = "{stan_poczatkowy}".Translate("Stan początkowy"),

                    Header = "{ilosc}".Translate("Ilość"),
                    DataField = "poczatek_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width = 70,
                    AllowSummary = true
                },
                new Kolumna
                {
                        Grupa = "{stan_poczatkowy}".Translate("Stan początkowy"),
                    Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"),
                    DataField = "poczatek_sprzedaz_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                    new Kolumna
                {
                        Grupa = "{stan_poczatkowy}".Translate("Stan początkowy"),
                    Header = "{Wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"),
                    DataField = "poczatek_partia_wartoscnetto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                    new Kolumna
                {
                    Grupa = "{przychod}".Translate("Przychód"),
                    Header = "{ilosc}".Translate("Ilość"),
                    DataField = "przychod_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width = 70,
                    AllowSummary = true
                },
                new Kolumna
                {
                        Grupa = "{przychod}".Translate("Przychód"),

                        Header ="{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"),
                    DataField = "przychod_partia_wartoscnetto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                new Kolumna
                {
                        Grupa = "{przychod}".Translate("Przychód"),

                        Header = "{wartosc_z_dokumentu}".Translate("Wartość z dokumentu"),
                    DataField = "przychod_dokument_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                    new Kolumna
                {
                        Grupa = "{przychod}".Translate("Przychód"),

                        Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"),
                    DataField = "przychod_sprzedaz_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                  new Kolumna
                {
                        Grupa = "{rozchod}".Translate("Rozchód"),

                        Header = "{ilosc}".Translate("Ilość"),
                    DataField = "rozchod_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width = 70,
                    AllowSummary = true
                },
                    new Kolumna
                {
                        Grupa = "{rozchod}".Translate("Rozchód"),


                        Header = "{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"),
                    DataField = "rozchod_partia_wartoscnetto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                new Kolumna
                {
                        Grupa = "{rozchod}".Translate("Rozchód"),

                        Header = "{wartosc_z_dokumentu}".Translate("Wartość z dokumentu"),
                    DataField = "rozchod_dokument_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                    new Kolumna
                {
                        Grupa = "{rozchod}".Translate("Rozchód"),

                        Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"),
                    DataField = "rozchod_sprzedaz_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                    new Kolumna
                {
                        Grupa = "{stan_koncowy}".Translate("Stan końcowy"),

                        Header = "{stan}".Translate("Stan"),
                    DataField = "koniec_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width = 70,
                    AllowSummary = true
                },
                    new Kolumna
                {
                        Grupa = "{stan_koncowy}".Translate("Stan końcowy"),

                        Header = "{wartosc_kartotekowa_brutto}".Translate("Wartość kartotekowa brutto"),
                    DataField = "koniec_sprzedaz_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
                  new Kolumna
                {
                        Grupa = "{stan_koncowy}".Translate("Stan końcowy"),

                        Header = "{wartosc_magazynowa_netto}".Translate("Wartość magazynowa netto"),
                    DataField = "koniec_partia_wartoscnetto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100,
                    AllowSummary = true
                },
            };
        }

        /// <summary>
        /// Returns the preselected subset of DataField names, and each entry must exist in
        /// GetKolumny. Quantities are shown for every block. The document value is shown for inflow
        /// and outflow, and the card gross value for the opening and closing state. Net batch
        /// values, the net card price, identifiers, barcode and VAT rate are left for the user to
        /// add.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>() {
                "tow_nazwa",
                "tow_cenabrutto",
                "poczatek_ilosc",
                "poczatek_sprzedaz_wartoscbrutto",
                "przychod_ilosc",
                "przychod_dokument_wartoscbrutto",
                "rozchod_ilosc",
                "rozchod_dokument_wartoscbrutto",
                "koniec_ilosc",
                "koniec_sprzedaz_wartoscbrutto"
                };
        }


        /// <summary>
        /// Offers ascending and descending order by product name. Each SQL string is an ORDER BY
        /// fragment that names the outer query's tow_nazwa column. When SortSQL is empty, the query
        /// builders fall back to tow_nazwa ASC.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>()
            {
                new SortOption()
                {
                    Name = "{nazwa_towaru}".Translate("Nazwa towaru"),
                    SQL = "tow_nazwa"
                },
                new SortOption()
                {
                    
                    Name = "{nazwa_towaru_malejąco}".Translate("Nazwa towaru (malejąco)"),
                    SQL = "tow_nazwa DESC"
                },
            

            };
        }

        /// <summary>
        /// Names the query parts that FilterPart treats as replaceable placeholders rather than
        /// extra WHERE conditions. The list is empty here, so every filter condition is appended to
        /// the WHERE clause. An override can route chosen filter keys into named parts instead.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string>();
        }

        public RuchZeStanami() : base()
        {
            // Enables the column chooser and sort selection, which GetKolumny and
            // GetOpcjeSortowania feed.
            OptionKolumny = true;
            OptionSortowanie = true;
    
            // Every subquery in both builders compares dates with :okres_od and :okres_do, so the
            // report cannot split movements into before-period and in-period without values for
            // those parameters. The warehouse and product filters narrow the inner query's
            // product-warehouse rows.
            AddStandardFilter("magazyny");
            AddStandardFilter("okres");
            AddStandardFilterGroup("towar");
        }



        /// <summary>
        /// Copies a filter into a query builder in three steps: default the named placeholders,
        /// place each SQL entry, then register each parameter. Both query builders call it on the
        /// inner query, so conditions remove product-warehouse rows before the outer query sums
        /// them per product.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Every placeholder name first receives "1=1", a condition that is always true, so a
            // placeholder that no filter fills still yields valid SQL. A matching filter entry
            // later overwrites it.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            foreach (var q in filtr.SQL)
            {
                // getQueryPartsFromFilters is called again for every entry, so an override must
                // return the same names on every call or entries could be routed inconsistently.
                if (getQueryPartsFromFilters().Contains(q.Key))
                {
                    querybuilder.SetQueryPart(q.Key, q.Value);
                }
                else
                {
                    // Conditions land in the inner query, which selects t_towary.* and
                    // t_stawkivat.* and joins t_magazyny. Filter SQL can therefore refer to
                    // columns of those tables and of the four subquery aliases.
                    querybuilder.AppendWhere(q.Value);
                }
            }
            foreach (var v in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder,v.Key, v.Value);
            }
        }

        /// <summary>
        /// Chooses the query by database version: version 63.4 or later uses wykonajZapytanieNew,
        /// and older databases use wykonajZapytanieOld. Both return the same column aliases, so
        /// GetKolumny serves either one. They differ only in how the outflow subqueries reach
        /// prices and documents.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            if (WersjaBazy.CheckMinimumVersion(63,4))
            {
                return wykonajZapytanieNew(filtr);
            }
            else
            {
                return wykonajZapytanieOld(filtr);
            }

        }

        /// <summary>
        /// Builds and runs the report query for newer databases, with outflows linked directly to
        /// their document lines.
        /// </summary>
        public DataSet wykonajZapytanieNew(FilterData filtr)
        {
            // Called with the filter before any SQL is built. SortSQL, which is read at the end,
            // is never assigned in this class.
            PrepareSettings(filtr);
            // The inner query "pod" yields one row per t_towarymagazyny entry, that is, per
            // product in a warehouse. Each of the four LEFT JOINed subqueries is grouped by
            // warehouse and product, so it adds at most one row per pair and never multiplies
            // rows.
            var pod = new DBQueryBuilder();
            pod.UseNewLine = true;
            // These wildcards carry every product and VAT-rate column up to the outer query. The
            // outer query selects and groups by tow_* and sta_* columns taken from here.
            pod.AppendSelect("t_towary.*");
            pod.AppendSelect("t_stawkivat.*");
            // The opening state is everything received before okres_od minus everything issued
            // before it. COALESCE turns a missing subquery row, meaning no movement, into 0, so a
            // product with no history starts at 0 instead of NULL.
            pod.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) as poczatek_ilosc");
            pod.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) as poczatek_partia_wartoscnetto");
            pod.AppendSelect("COALESCE(przychody.ilosc,0) as przychod_ilosc");
            pod.AppendSelect("COALESCE(przychody.partia_wartoscnetto,0) as przychod_partia_wartoscnetto");
            pod.AppendSelect("COALESCE(przychody.dokument_wartoscbrutto,0) as przychod_dokument_wartoscbrutto");
            pod.AppendSelect("COALESCE(rozchody.ilosc,0) as rozchod_ilosc");
            pod.AppendSelect("COALESCE(rozchody.partia_wartoscnetto,0) as rozchod_partia_wartoscnetto");
            pod.AppendSelect("COALESCE(rozchody.dokument_wartoscbrutto,0) as rozchod_dokument_wartoscbrutto");
            // Closing equals opening plus inflows minus outflows in the period. Example: 10
            // received and 4 issued before the period give poczatek_ilosc 6. With 5 received and 3
            // issued during the period, koniec_ilosc = 10 − 4 + 5 − 3 = 8. The next line applies
            // the same formula to partia_wartoscnetto.
            pod.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) + COALESCE(przychody.ilosc,0)- COALESCE(rozchody.ilosc,0) as koniec_ilosc");
            pod.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) + COALESCE(przychody.partia_wartoscnetto,0) - COALESCE(rozchody.partia_wartoscnetto,0)  as koniec_partia_wartoscnetto");
            // Because the query starts from t_towarymagazyny and uses inner joins, only products
            // with a warehouse link, an existing warehouse and a VAT rate appear. Such products
            // appear even with no movement at all, showing zeros.
            pod.AppendFrom("t_towarymagazyny ");
            pod.AppendJoin("INNER JOIN t_magazyny ON t_magazyny.mag_id = tom_idmagazynu");
            pod.AppendJoin("INNER JOIN t_towary ON t_towary.tow_id = tom_idtowaru");
            pod.AppendJoin("INNER JOIN t_stawkivat ON t_towary.tow_idstawkivat = t_stawkivat.sta_id");
            // Sums inflows within the period. Each batch row adds its quantity, its net batch
            // value (quantity × top_cenanetto) and its document gross value (quantity × the
            // document line's dop_cenabrutto). date() drops the time part, so a batch dated at any
            // hour of okres_do is still included.
            pod.AppendJoin(@"LEFT JOIN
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

            // Computes the same sums for batches dated before okres_od, used only for the opening
            // state. Together with the previous subquery, every batch up to the end of okres_do is
            // counted exactly once.
            pod.AppendJoin(@" LEFT JOIN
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

            // Sums outflows in the period. Each issue row links straight to its document line
            // through tor_idpozycjidokumentu and takes its net value from its own tor_cenanetto.
            // The join to t_dokumenty drops rows of documents whose dok_anulowany is true, and a
            // NULL flag counts as not cancelled. The inflow subqueries have no such document join.
            pod.AppendJoin(@"LEFT JOIN
        (
            SELECT
            tor_idmagazynu as idmagazynu,
            tor_idtowaru as idtowaru,
            SUM(tor_ilosc) as ilosc,
            SUM(tor_ilosc * tor_cenanetto) as partia_wartoscnetto,
            SUM(tor_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
            FROM t_towarymagazynyrozchody
            INNER JOIN t_dokumentypozycje ON tor_idpozycjidokumentu = dop_id
            INNER JOIN t_dokumenty ON dop_iddokumentu = dok_id
            WHERE date(tor_datadokumentu) >= :okres_od AND date(tor_datadokumentu) <= :okres_do AND COALESCE(dok_anulowany,FALSE) = FALSE
            GROUP BY tor_idmagazynu, tor_idtowaru
        ) rozchody ON rozchody.idtowaru = t_towary.tow_id AND rozchody.idmagazynu = t_magazyny.mag_id 

            ");

            // Sums outflows dated before okres_od under the same rules, including the cancellation
            // check. The result is subtracted to form the opening state.
            pod.AppendJoin(@"LEFT JOIN
        (
          SELECT
             tor_idmagazynu as idmagazynu,
            tor_idtowaru as idtowaru,
            SUM(tor_ilosc) as ilosc,
            SUM(tor_ilosc * tor_cenanetto) as partia_wartoscnetto,
            SUM(tor_ilosc * dop_cenabrutto) as dokument_wartoscbrutto
            FROM t_towarymagazynyrozchody
            INNER JOIN t_dokumentypozycje ON tor_idpozycjidokumentu = dop_id
            INNER JOIN t_dokumenty ON dop_iddokumentu = dok_id
            WHERE date(tor_datadokumentu) < :okres_od AND COALESCE(dok_anulowany,FALSE) = FALSE
            GROUP BY tor_idmagazynu, tor_idtowaru
        ) rozchody_poczatek ON rozchody_poczatek.idtowaru = t_towary.tow_id AND rozchody_poczatek.idmagazynu = t_magazyny.mag_id 
            ");

            // Filters are applied here, after all joins are in place, so a condition may use any
            // joined table or subquery alias.
            FilterPart(pod, filtr);


            // The outer query collapses all warehouses of a product into one row, grouped by
            // exactly the product and VAT columns it outputs.
            var query = new DBQueryBuilder();
            query.UseNewLine = true;
            query.AppendSelect("tow_id");
            query.AppendSelect("tow_nazwa");
            query.AppendSelect("tow_cenabrutto");
            query.AppendSelect("tow_cenanettozakupu");
            query.AppendSelect("tow_idzewnetrzne");
            query.AppendSelect("tow_kodkreskowy");
            query.AppendSelect("sta_wartosc");
            query.AppendSelect("sta_nazwa");
            // Quantities and net or document values are plain sums of the inner rows. For example,
            // 6 units in one warehouse and 2 in another give poczatek_ilosc 8.
            query.AppendSelect("SUM(poczatek_ilosc) as poczatek_ilosc");
            query.AppendSelect("SUM(pod.poczatek_partia_wartoscnetto) as poczatek_partia_wartoscnetto");
            // Card gross values are not taken from history. They multiply the product's current
            // tow_cenabrutto by the summed quantity, so price 12.50 and 8 units give 100.00.
            // Changing a product's price therefore changes these figures for any period, past ones
            // included.
            query.AppendSelect("tow_cenabrutto * SUM(poczatek_ilosc) as poczatek_sprzedaz_wartoscbrutto");
            query.AppendSelect("SUM(pod.przychod_ilosc) as przychod_ilosc");
            query.AppendSelect("SUM(pod.przychod_partia_wartoscnetto) as przychod_partia_wartoscnetto");
            query.AppendSelect("SUM(pod.przychod_dokument_wartoscbrutto) as przychod_dokument_wartoscbrutto");
            query.AppendSelect("tow_cenabrutto * SUM(przychod_ilosc) as przychod_sprzedaz_wartoscbrutto");
            query.AppendSelect("SUM(pod.rozchod_ilosc) as rozchod_ilosc");
            query.AppendSelect("SUM(pod.rozchod_partia_wartoscnetto) as rozchod_partia_wartoscnetto");
            query.AppendSelect("SUM(pod.rozchod_dokument_wartoscbrutto) as rozchod_dokument_wartoscbrutto");
            query.AppendSelect("tow_cenabrutto * SUM(rozchod_ilosc) as rozchod_sprzedaz_wartoscbrutto");
            query.AppendSelect("SUM(pod.koniec_ilosc) as koniec_ilosc");
            query.AppendSelect("SUM(pod.koniec_partia_wartoscnetto) as koniec_partia_wartoscnetto");
            query.AppendSelect("tow_cenabrutto * SUM(koniec_ilosc) as koniec_sprzedaz_wartoscbrutto");
            // The inner query's text is embedded as a derived table aliased pod, which is why
            // several sums qualify their columns with pod. The :okres_od and :okres_do
            // placeholders stay inside the final SQL.
            query.AppendFrom($"({pod.GetQuery(false)}) pod ");
            query.AppendGroupBy("tow_id,tow_nazwa,tow_cenabrutto,tow_cenanettozakupu,tow_idzewnetrzne,tow_kodkreskowy,sta_wartosc,sta_nazwa ");
            // Without a chosen sort option, rows are ordered by product name ascending. Otherwise
            // SortSQL is inserted as it stands, so it must name columns of this outer query.
            if (string.IsNullOrEmpty(SortSQL))
            {
                query.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                query.AppendOrderBy(SortSQL);
            }

            var q = query.GetQuery(false);

            // Runs the SQL on the "master" connection, reads .Result and casts it to DataSet. The
            // cast throws InvalidCastException if the result is of another type.
            return (DataSet)iDB.instance.Query(q, "master").Result;
        }
        /// <summary>
        /// Variant for databases older than 63.4. Apart from the two outflow subqueries it matches
        /// wykonajZapytanieNew line for line, so changes to columns, filters or the outer query
        /// must be made in both methods.
        /// </summary>
        public DataSet wykonajZapytanieOld(FilterData filtr)
        {
            PrepareSettings(filtr);
            var pod = new DBQueryBuilder();
            pod.UseNewLine = true;
            pod.AppendSelect("t_towary.*");
            pod.AppendSelect("t_stawkivat.*");
            pod.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) as poczatek_ilosc");
            pod.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) as poczatek_partia_wartoscnetto");
            pod.AppendSelect("COALESCE(przychody.ilosc,0) as przychod_ilosc");
            pod.AppendSelect("COALESCE(przychody.partia_wartoscnetto,0) as przychod_partia_wartoscnetto");
            pod.AppendSelect("COALESCE(przychody.dokument_wartoscbrutto,0) as przychod_dokument_wartoscbrutto");
            pod.AppendSelect("COALESCE(rozchody.ilosc,0) as rozchod_ilosc");
            pod.AppendSelect("COALESCE(rozchody.partia_wartoscnetto,0) as rozchod_partia_wartoscnetto");
            pod.AppendSelect("COALESCE(rozchody.dokument_wartoscbrutto,0) as rozchod_dokument_wartoscbrutto");
            pod.AppendSelect("COALESCE(przychody_poczatek.ilosc,0) - COALESCE(rozchody_poczatek.ilosc,0) + COALESCE(przychody.ilosc,0)- COALESCE(rozchody.ilosc,0) as koniec_ilosc");
            pod.AppendSelect("COALESCE(przychody_poczatek.partia_wartoscnetto,0) - COALESCE(rozchody_poczatek.partia_wartoscnetto,0) + COALESCE(przychody.partia_wartoscnetto,0) - COALESCE(rozchody.partia_wartoscnetto,0)  as koniec_partia_wartoscnetto");
            pod.AppendFrom("t_towarymagazyny ");
            pod.AppendJoin("INNER JOIN t_magazyny ON t_magazyny.mag_id = tom_idmagazynu");
            pod.AppendJoin("INNER JOIN t_towary ON t_towary.tow_id = tom_idtowaru");
            pod.AppendJoin("INNER JOIN t_stawkivat ON t_towary.tow_idstawkivat = t_stawkivat.sta_id");
            pod.AppendJoin(@"LEFT JOIN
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

            pod.AppendJoin(@" LEFT JOIN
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

            // In the older schema, an outflow takes its net value from its source batch
            // (tor_idpartii to top_cenanetto) rather than from the issue row. Its document line is
            // found by matching the document id and checking that tor_id is in the line's
            // dop_rozchody array with = ANY. There is no join to t_dokumenty here, so cancelled
            // documents are not filtered out.
            pod.AppendJoin(@"LEFT JOIN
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

            // Applies the same older linkage to outflows dated before okres_od, whose sums are
            // subtracted to form the opening state.
            pod.AppendJoin(@"LEFT JOIN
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

            FilterPart(pod, filtr);


            // From here on the outer query, grouping, sorting and execution are identical to
            // wykonajZapytanieNew.
            var query = new DBQueryBuilder();
            query.UseNewLine = true;
            query.AppendSelect("tow_id");
            query.AppendSelect("tow_nazwa");
            query.AppendSelect("tow_cenabrutto");
            query.AppendSelect("tow_cenanettozakupu");
            query.AppendSelect("tow_idzewnetrzne");
            query.AppendSelect("tow_kodkreskowy");
            query.AppendSelect("sta_wartosc");
            query.AppendSelect("sta_nazwa");
            query.AppendSelect("SUM(poczatek_ilosc) as poczatek_ilosc");
            query.AppendSelect("SUM(pod.poczatek_partia_wartoscnetto) as poczatek_partia_wartoscnetto");
            query.AppendSelect("tow_cenabrutto * SUM(poczatek_ilosc) as poczatek_sprzedaz_wartoscbrutto");
            query.AppendSelect("SUM(pod.przychod_ilosc) as przychod_ilosc");
            query.AppendSelect("SUM(pod.przychod_partia_wartoscnetto) as przychod_partia_wartoscnetto");
            query.AppendSelect("SUM(pod.przychod_dokument_wartoscbrutto) as przychod_dokument_wartoscbrutto");
            query.AppendSelect("tow_cenabrutto * SUM(przychod_ilosc) as przychod_sprzedaz_wartoscbrutto");
            query.AppendSelect("SUM(pod.rozchod_ilosc) as rozchod_ilosc");
            query.AppendSelect("SUM(pod.rozchod_partia_wartoscnetto) as rozchod_partia_wartoscnetto");
            query.AppendSelect("SUM(pod.rozchod_dokument_wartoscbrutto) as rozchod_dokument_wartoscbrutto");
            query.AppendSelect("tow_cenabrutto * SUM(rozchod_ilosc) as rozchod_sprzedaz_wartoscbrutto");
            query.AppendSelect("SUM(pod.koniec_ilosc) as koniec_ilosc");
            query.AppendSelect("SUM(pod.koniec_partia_wartoscnetto) as koniec_partia_wartoscnetto");
            query.AppendSelect("tow_cenabrutto * SUM(koniec_ilosc) as koniec_sprzedaz_wartoscbrutto");
            query.AppendFrom($"({pod.GetQuery(false)}) pod ");
            query.AppendGroupBy("tow_id,tow_nazwa,tow_cenabrutto,tow_cenanettozakupu,tow_idzewnetrzne,tow_kodkreskowy,sta_wartosc,sta_nazwa ");
            if (string.IsNullOrEmpty(SortSQL))
            {
                query.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                query.AppendOrderBy(SortSQL);
            }

            var q = query.GetQuery(false);

            return (DataSet)iDB.instance.Query(q, "master").Result;
        }
    }
}
