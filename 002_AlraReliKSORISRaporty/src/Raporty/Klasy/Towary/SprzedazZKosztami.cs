/*
 * Builds the "Sales with costs" goods report: for each product and VAT rate it sums sold quantity,
 * sales value, warehouse cost and a cost from the product's purchase price, then derives profit
 * and margin. GetKolumny, GetDomyslneKolumny and GetOpcjeSortowania describe the columns and sort
 * choices, and their DataField and SQL strings must match the aliases built in wykonajZapytanie.
 * The constructor registers the report's filters. wykonajZapytanie reads the values those filters
 * produce through FilterPart, builds a grouped query, wraps it in an outer SELECT that adds the
 * profit columns and returns the resulting DataSet.
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using AlraRel.DevExpressTools.Translations;
    using AlraRel.iKSORIS.Common;
    using AlraRel.iKSORIS.Common.Dokumenty;
    using AlraRel.iKSORIS.Common.Database;
    using AlraRel.iKSORIS.Raporty.Filters;
    using AlraRel.iKSORIS.Raporty.Filters.Implementations;
    using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
    using AlraRel.Tools.Common;

    /// <summary>
    /// Klasa obsługuja wydruk raportu Sprzedaż z kosztami
    /// </summary>
    public class SprzedazZKosztami : KlasaRaportuBase
    {
        /// <summary>
        /// Zwraca listę kolumn dostępnych w wydruku.
        /// </summary>
        /// <returns>
        /// Skonfigurowane kolumny wydruku.
        /// </returns>
        public override List<Kolumna> GetKolumny()
        {
            // Each DataField must equal a column alias returned by wykonajZapytanie: the tow_/sta_
            // names come from the inner select, and zysk_* come from the outer wrapper query.
            // Grupa sets the group header the column appears under. Columns with an empty group
            // describe the product. The Sprzedaż, Koszt, Koszt kart. and Zysk groups each hold
            // brutto, netto and VAT values, and Zysk also holds the margin.
            return new List<Kolumna>()
                       {
                           new Kolumna()
                               {
                                   // Translate takes a translation key and the Polish fallback
                                   // text. The same key pattern repeats for every header and group
                                   // below.
                                   Grupa = string.Empty,
                                   Header = "{nazwa_towaru}".Translate("Nazwa towaru"), 
                                   DataField = "tow_nazwa",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.String,
                                   WidthAuto = true
                               },
                           new Kolumna() {
                                   Grupa = string.Empty,
                                   Header = "{cena_brutto}".Translate("Cena brutto"), 
                                   DataField = "tow_cenabrutto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.String,
                                   Width = 50
                               },
                            new Kolumna()
                               {
                                   Grupa = string.Empty,
                                   Header = "{cena_kart_netto}".Translate("Cena kart. netto"), 
                                   DataField = "tow_cenanettozakupu",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.String,
                                   Width = 50
                               },
                            new Kolumna()
                               {
                                   Grupa = string.Empty,
                                   Header = "{id_zewnetrzne}".Translate("Id zewnętrzne"), 
                                   DataField = "tow_idzewnetrzne",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.String,
                                   WidthAuto = true
                               },

                           new Kolumna()
                               {
                                   Grupa = string.Empty,
                                   Header = "{kod_kreskowy}".Translate("Kod kreskowy"), 
                                   DataField = "tow_kodkreskowy",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.String,
                                   WidthAuto = true
                               },

                            new Kolumna() {
                                   Grupa = string.Empty,
                                   Header = "{stawka_vat}".Translate("Stawka VAT"), 
                                   DataField = "sta_nazwa",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.String,
                                   Width = 40
                               },
                           new Kolumna()
                               {
                                   Grupa = "{sprzedaz}".Translate("Sprzedaż"),
                                   Header = "{ilosc}".Translate("Ilość"), 
                                   DataField = "ilosc",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Format = XR_BaseRaport.ILOSC_FORMAT,
                                   Width = 70,
                                   AllowSummary = true
                               },
                           new Kolumna()
                               {
                                   Grupa = "{sprzedaz}".Translate("Sprzedaż"),
                                   Header = "{wartosc_brutto}".Translate("Wartość brutto"), 
                                   DataField = "sprzedaz_brutto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },
                           new Kolumna()
                               {
                                   Grupa = "{sprzedaz}".Translate("Sprzedaż"),
                                   Header = "{wartosc_netto}".Translate("Wartość netto"), 
                                   DataField = "sprzedaz_netto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true,
                               },
                           new Kolumna()
                               {
                                   Grupa = "{sprzedaz}".Translate("Sprzedaż"),
                                   Header = "{wartosc_vat}".Translate("Wartość vat"),
                                   DataField = "sprzedaz_vat",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },
                           new Kolumna()
                               {
                                   Grupa = "{koszt}".Translate("Koszt"),
                                   Header = "{wartosc_brutto}".Translate("Wartość brutto"), 
                                   DataField = "koszt_brutto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },
                           new Kolumna()
                               {
                                   Grupa = "{koszt}".Translate("Koszt"),
                                   Header = "{wartosc_netto}".Translate("Wartość netto"), 
                                   DataField = "koszt_netto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true,
                               },
                           new Kolumna()
                               {
                                   Grupa = "{koszt}".Translate("Koszt"),
                                   Header = "{wartosc_vat}".Translate("Wartość vat"),
                                   DataField = "koszt_vat",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },

                           new Kolumna()
                               {
                                   Grupa = "{koszt_kart}".Translate("Koszt kart."),
                                   Header = "{wartosc_brutto}".Translate("Wartość brutto"),
                                   DataField= "koszt_kart_brutto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },
                           new Kolumna()
                               {
                                   Grupa = "{koszt_kart}".Translate("Koszt kart."),
                                   Header = "{wartosc_netto}".Translate("Wartość netto"), 
                                   DataField= "koszt_kart_netto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true,
                               },
                           new Kolumna()
                               {
                                   Grupa = "{koszt_kart}".Translate("Koszt kart."),
                                   Header = "{wartosc_vat}".Translate("Wartość vat"), 
                                   DataField= "koszt_kart_vat",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },

                           new Kolumna()
                               {
                                   Grupa = "{zysk}".Translate("Zysk"),
                                   Header = "{wartosc_brutto}".Translate("Wartość brutto"), 
                                   DataField = "zysk_brutto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },
                           new Kolumna()
                               {
                                   Grupa = "{zysk}".Translate("Zysk"),
                                   Header = "{wartosc_netto}".Translate("Wartość netto"), 
                                   DataField = "zysk_netto",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true,
                               },
                           new Kolumna()
                               {
                                   Grupa = "{zysk}".Translate("Zysk"),
                                   Header = "{wartosc_vat}".Translate("Wartość vat"),
                                   DataField = "zysk_vat",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Width = 100,
                                   AllowSummary = true
                               },
                         new Kolumna()
                               {
                                   Grupa = "{zysk}".Translate("Zysk"),
                                   Header = "{marza}".Translate("Marża"),
                                   DataField = "marza",
                                   Typ = Kolumna_Typ.DANE,
                                   DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                                   Format = "{0:#\\%}",
                                   Width = 100,
                                   AllowSummary = true
                               }
            };
        }

        /// <summary>
        /// Lists the DataField names shown when the user has not picked any columns. Every name
        /// must match a DataField in GetKolumny. Of those columns, only product name, gross price,
        /// quantity and the sales and warehouse-cost values are shown by default, so the
        /// purchase-price cost, profit and margin columns appear only on request.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>()
            {
                "tow_nazwa",
                "tow_cenabrutto",
                "ilosc",
                "sprzedaz_brutto",
                "sprzedaz_netto",
                "sprzedaz_vat",
                "koszt_brutto",
                "koszt_netto",
                "koszt_vat"
            };
        }

        public override List<SortOption> GetOpcjeSortowania()
        {
            // wykonajZapytanie appends a non-empty SortSQL to ORDER BY and falls back to tow_nazwa
            // ASC when SortSQL is empty.
            return new List<SortOption>()
                       {
                           new SortOption
                               {
                                   // The SQL text is a raw ORDER BY fragment over tow_nazwa, a
                                   // column selected and grouped on in wykonajZapytanie. Any new
                                   // option must sort by a column available after grouping.
                                   Name = "{nazwa_towaru}".Translate("Nazwa towaru"), SQL = "tow_nazwa"
                               },
                           new SortOption
                               {
                                   Name = "{nazwa_towaru_malejaco}".Translate("Nazwa towaru (malejąco)"), SQL = "tow_nazwa DESC"
                               },
                       };
        }

        /// <summary>
        /// These document-type ids are used twice. The constructor uses them to limit the choices
        /// in the dokument_typy filter. wykonajZapytanie uses them in a fixed WHERE condition, so
        /// only documents of these types ever count, even when the user picks no type.
        /// </summary>
        public static List<int> TYPY_DOKUMENTOW = new List<int>()
        {
            1,
            2,
            3,
            14,
            20,
            25,
            26,
            28,
            29
        };

        /// <summary>
        /// Switches on column choice and sorting, then registers the standard filters by name.
        /// Those filters supply the FilterData.SQL and DBParams entries that FilterPart later adds
        /// to the query.
        /// </summary>
        public SprzedazZKosztami()
            : base()
        {
            // These flags let the user pick columns from GetKolumny and a sort option from
            // GetOpcjeSortowania.
            OptionKolumny = true;
            OptionSortowanie = true;
            // "towar" is added as a filter group, while the others are single filters. They cover
            // warehouses, issue and tax-duty periods, employees, document subtypes and
            // workstations.
            AddStandardFilter("magazyny");
            AddStandardFilterGroup("towar");
            AddStandardFilter("dokument_okres_wystawienia");
            AddStandardFilter("dokument_okres_obowiazkupodatkowego");
            AddStandardFilter("dokument_pracownicy");
            AddStandardFilter("dokument_podtypy");
            AddStandardFilter("dokument_stanowisko");
            (AddStandardFilter("dokument_typy").Settings as MultiSelectFilterSettings).Data =
                TypDokumentu.GetData(new AlraRel.Tools.Common.DBFilterData()).Cast<BaseObject>()
                    .Where((dt) => TYPY_DOKUMENTOW.Contains(dt.Id)).ToList();
        }
        /// <summary>
        /// Pobiera listę parametrów filtra do zapytania.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            // The base version returns no names, so every filter condition goes to WHERE. An
            // override can return query-part names so that matching filter keys fill those named
            // parts instead.
            return new List<string>();
        }

        /// <summary>
        /// Dodaje parametry zapytania dla uruchomienia zapytania na bazie danych
        /// </summary>
        /// <param name="querybuilder">Obiekt tworzący zapytanie na podstawie ustawionych parametrów wejściowych</param>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Each name from getQueryPartsFromFilters is first set to the neutral condition "1=1".
            // A named part that no filter fills then leaves the query valid.
            querybuilder.SetQueryParts(this.getQueryPartsFromFilters(), "1=1");

            // Each FilterData.SQL entry pairs a key with an SQL condition, and the key decides
            // where the condition lands.
            foreach (KeyValuePair<string, string> item in filtr.SQL)
            {
                // getQueryPartsFromFilters is called again for every entry. An override should
                // therefore return the same names on each call.
                if (this.getQueryPartsFromFilters().Contains(item.Key))
                {
                    querybuilder.SetQueryPart(item.Key, item.Value);
                }
                else
                {
                    // This branch handles keys that are not named parts, and with the base
                    // getQueryPartsFromFilters that is every entry. Such conditions join the WHERE
                    // clause next to the fixed document-type condition.
                    querybuilder.AppendWhere(item.Value);
                }
            }

            // Each DBParams pair is passed to AddStandardQueryParam, which attaches the parameter
            // values that the filter SQL refers to.
            foreach (KeyValuePair<string, object> item in filtr.DBParams)
            {
                this.AddStandardQueryParam(querybuilder, item.Key, item.Value);
            }
        }
        /// <summary>
        /// Generuje zapytanie o sprzedaż towarów wraz z kosztami i zyskiem
        /// </summary>
        /// <param name="filtr">Filtr do raportu</param>
        /// <returns>
        /// zestaw danych do wyświetlenia w raporcie
        /// </returns>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // PrepareSettings receives the filter before the query is built, and SortSQL is read
            // only after this call.
            this.PrepareSettings(filtr);

            DBQueryBuilder querybuilder = new DBQueryBuilder();
            // The builder is filled in parts (select list, from, joins, group by, where, order by)
            // and turned into SQL text only by GetQuery below. Filter conditions added later in
            // FilterPart still end up in the statement.
            querybuilder.UseNewLine = true;
            querybuilder.AppendSelect("tow_id");
            querybuilder.AppendSelect("tow_nazwa");
            querybuilder.AppendSelect("tow_cenabrutto");
            querybuilder.AppendSelect("tow_cenanettozakupu");
            querybuilder.AppendSelect("tow_idzewnetrzne");
            querybuilder.AppendSelect("tow_kodkreskowy");
            querybuilder.AppendSelect("sta_wartosc");
            querybuilder.AppendSelect("sta_nazwa");
            // Each SUM adds up all document lines of a product that pass the filters, so a product
            // sold on many documents gives one row.
            querybuilder.AppendSelect("SUM(dto_ilosc) as ilosc");
            querybuilder.AppendSelect("SUM(dto_wartoscsprzedazynetto) as sprzedaz_netto");
            querybuilder.AppendSelect("SUM(dto_wartoscsprzedazybrutto) as sprzedaz_brutto");
            querybuilder.AppendSelect("SUM(dto_wartoscsprzedazyvat) as sprzedaz_vat");
            querybuilder.AppendSelect("SUM(dto_wartoscmagazynowanetto) as koszt_netto");
            querybuilder.AppendSelect("SUM(dto_wartoscmagazynowavat) as koszt_vat");
            querybuilder.AppendSelect("SUM(dto_wartoscmagazynowabrutto) as koszt_brutto");
            // Cost at the product's stored purchase price, not at warehouse value. Rounding is
            // applied after summing, not per line. For example, lines of 2 and 3 units at price
            // 4.50 give SUM = 9.00 + 13.50 = 22.50.
            querybuilder.AppendSelect("ROUND(SUM(dto_ilosc * tow_cenanettozakupu),2) as koszt_kart_netto");
            // The database functions f_cena_wylicz_brutto and f_cena_wylicz_vat get the purchase
            // net price, quantity and VAT rate value of each line. Their per-line results are
            // summed and rounded to two decimals, like koszt_kart_netto.
            querybuilder.AppendSelect("ROUND(SUM(f_cena_wylicz_brutto(tow_cenanettozakupu,dto_ilosc,sta_wartosc,true)),2) as koszt_kart_brutto");
            querybuilder.AppendSelect("ROUND(SUM(f_cena_wylicz_vat(tow_cenanettozakupu,dto_ilosc,sta_wartosc,true)),2) as koszt_kart_vat");
            // Margin in percent of gross sales, based on warehouse cost: sales 200 and cost 150
            // give (200 - 150) / 200 * 100 = 25. When gross sales sum to zero or less, the CASE
            // returns 0, which avoids a division by zero. GetKolumny formats the value as a number
            // followed by a percent sign.
            querybuilder.AppendSelect("CASE WHEN SUM(dto_wartoscsprzedazybrutto) >0 THEN  (SUM(dto_wartoscsprzedazybrutto) - SUM(dto_wartoscmagazynowabrutto))/SUM(dto_wartoscsprzedazybrutto)*100  ELSE 0 END as marza");
            // All joins are INNER. A product with no matching VAT rate, document line, document or
            // warehouse therefore drops out, and a product that was never sold gives no row.
            querybuilder.AppendFrom(" t_towary ");
            querybuilder.AppendJoin(" INNER JOIN t_stawkivat ON tow_idstawkivat = sta_id ");
            querybuilder.AppendJoin(" INNER JOIN t_dokumentytowary ON tow_id = dto_idtowaru ");
            querybuilder.AppendJoin(" INNER JOIN t_dokumenty ON dto_iddokumentu = dok_id ");
            querybuilder.AppendJoin(" INNER JOIN t_magazyny ON dto_idmagazynu = mag_id");
            // Rows are grouped per product together with its VAT rate, so the sta_ columns and the
            // tow_ columns listed here can be selected next to the sums.
            querybuilder.AppendGroupBy("tow_id,tow_nazwa,tow_cenabrutto,tow_idzewnetrzne,tow_kodkreskowy,sta_wartosc,sta_nazwa ");
            // The type ids are turned into SQL array text by DBHelper.ParseIntArrayToDB and
            // compared with =ANY. This fixed condition applies before any user filter.
            querybuilder.AppendWhere("dok_idtypudokumentu =ANY(" + DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW) + ")");
            
            // An empty or null SortSQL means no sort option was chosen. In that case the rows are
            // ordered by product name ascending.
            if (string.IsNullOrEmpty(this.SortSQL))
            {
                querybuilder.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                querybuilder.AppendOrderBy(this.SortSQL);
            }

            // Filters are added after the fixed clauses. Their WHERE conditions and parameters
            // must be in the builder before GetQuery turns it into text.
            this.FilterPart(querybuilder, filtr);
            string query = querybuilder.GetQuery(false);
            // The grouped query becomes the subquery "pod", and the outer SELECT adds the profit
            // columns from its sums. For example, net sales 100 and net warehouse cost 80 give
            // zysk_netto 20. Profit uses warehouse cost, not the purchase-price cost, and the
            // outer SELECT has no ORDER BY of its own.
            query = "SELECT *, sprzedaz_netto-koszt_netto as zysk_netto, sprzedaz_vat-koszt_vat as zysk_vat, sprzedaz_brutto - koszt_brutto as zysk_brutto FROM ( " + query + ") pod";
            // The query runs against the "master" connection name, and its Result is cast to
            // DataSet for the report.
            return (DataSet)iDB.instance.Query(query, "master").Result;
        }
    }
}
