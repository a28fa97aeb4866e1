/*
 * Builds a per-product report that sets sale value against cost, and against a cost taken from the
 * product's card net purchase price, then derives VAT, profit and margin. The constructor
 * registers the filters and limits the document type choices to TYPY_DOKUMENTOW. GetKolumny,
 * GetDomyslneKolumny and GetOpcjeSortowania describe what the user can show and sort by.
 * wykonajZapytanie calls PrepareSettings and then nests four queries: raw sale rows, per-product
 * sums, VAT splits, and finally profit and margin, ordered by SortSQL or by name. User filters
 * reach only the innermost query, through FilterPart.
 */
using System.Collections.Generic;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.Tools.Common;
using System.Data;
using System.Linq;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Towary;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    public class SprzedazZKosztami2 : KlasaRaportuBase
    {
        /// <summary>
        /// Used both by the constructor, which limits the document type filter to these ids, and by
        /// wykonajZapytanie, which always restricts dok_idtypudokumentu to them. A type outside
        /// this list is therefore excluded even when nothing is picked in the filter.
        /// </summary>
        public static List<int> TYPY_DOKUMENTOW = new List<int> { 1, 2, 3, 14, 20, 25, 26, 28, 29 };

        public override List<Kolumna> GetKolumny()
        {
            // Columns are grouped under shared headers for sale, cost, card cost and profit. Each
            // DataField must match an alias produced by the final query of wykonajZapytanie: for
            // example, sprzedaz_netto comes from the third query level and marza from the fourth.
            return new List<Kolumna>
        {
            new Kolumna { Grupa = string.Empty, Header = TranslatorExtension.Translate("{nazwa_towaru}","Nazwa towaru"), DataField="tow_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
            new Kolumna { Grupa = string.Empty, Header = TranslatorExtension.Translate("{cena_brutto}","Cena brutto"), DataField="tow_cenabrutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.String,Width=50 },
            new Kolumna { Grupa = string.Empty, Header = TranslatorExtension.Translate("{cena_kart_netto}","Cena kart. netto"), DataField="tow_cenanettozakupu", Typ = Kolumna_Typ.DANE, DataType = FieldType.String,Width=50 },
            new Kolumna { Grupa = string.Empty, Header = TranslatorExtension.Translate("{id_zewnetrzne}","Id zewnętrzne"), DataField="tow_idzewnetrzne", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
            new Kolumna { Grupa = string.Empty, Header = TranslatorExtension.Translate("{kod_kreskowy}","Kod kreskowy"), DataField="tow_kodkreskowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true },
            new Kolumna { Grupa = string.Empty, Header = TranslatorExtension.Translate("{stawka_vat}","Stawka VAT"), DataField="sta_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String,Width=40 },

            new Kolumna { Grupa = TranslatorExtension.Translate("{sprzedaz}","Sprzedaż"),Header = TranslatorExtension.Translate("{ilosc}","Ilość"), DataField="ilosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format=XR_BaseRaport.ILOSC_FORMAT, Width=70,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{sprzedaz}","Sprzedaż"),Header = TranslatorExtension.Translate("{wartosc_brutto}","Wartość brutto"), DataField="sprzedaz_brutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{sprzedaz}","Sprzedaż"),Header = TranslatorExtension.Translate("{wartosc_netto}","Wartość netto"), DataField="sprzedaz_netto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{sprzedaz}","Sprzedaż"),Header = TranslatorExtension.Translate("{wartosc_vat}","Wartość vat"), DataField="sprzedaz_vat", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            
            new Kolumna { Grupa = TranslatorExtension.Translate("{koszt}","Koszt"),Header = TranslatorExtension.Translate("{wartosc_brutto}","Wartość brutto"), DataField="koszt_brutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{koszt}","Koszt"),Header = TranslatorExtension.Translate("{wartosc_netto}","Wartość netto"), DataField="koszt_netto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{koszt}","Koszt"),Header = TranslatorExtension.Translate("{wartosc_vat}","Wartość vat"), DataField="koszt_vat", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
           
            new Kolumna { Grupa = TranslatorExtension.Translate("{koszt_kart}","Koszt kart."),Header = TranslatorExtension.Translate("{wartosc_brutto}","Wartość brutto"), DataField="koszt_kart_brutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{koszt_kart}","Koszt kart."),Header = TranslatorExtension.Translate("{wartosc_netto}","Wartość netto"), DataField="koszt_kart_netto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{koszt_kart}","Koszt kart."),Header = TranslatorExtension.Translate("{wartosc_vat}","Wartość vat"), DataField="koszt_kart_vat", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            
            new Kolumna { Grupa = TranslatorExtension.Translate("{zysk}","Zysk"),Header = TranslatorExtension.Translate("{wartosc_brutto}","Wartość brutto"), DataField="zysk_brutto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{zysk}","Zysk"),Header = TranslatorExtension.Translate("{wartosc_netto}","Wartość netto"), DataField="zysk_netto", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{zysk}","Zysk"),Header = TranslatorExtension.Translate("{wartosc_vat}","Wartość vat"), DataField="zysk_vat", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width=100,AllowSummary=true},
            new Kolumna { Grupa = TranslatorExtension.Translate("{zysk}","Zysk"),Header = TranslatorExtension.Translate("{marza}","Marża"), DataField="marza", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Format="{0:#\\%}", Width=100,AllowSummary=true},
        };
        }

        /// <summary>
        /// Default column keys, each matching a DataField in GetKolumny.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            // Each key is a DataField from GetKolumny. Card cost, profit, margin, VAT rate, card
            // net price, external id and barcode are left out of the default set.
            return new List<string>
            {
                "tow_nazwa", "tow_cenabrutto", "ilosc", "sprzedaz_brutto", "sprzedaz_netto", "sprzedaz_vat", "koszt_brutto", "koszt_netto", "koszt_vat"
            };
        }

        /// <summary>
        /// Metoda zwraca listę posortowanych opcji sortowania raportu
        /// </summary>
        /// <returns>Lista opcji sortowania</returns>
        public override List<SortOption> GetOpcjeSortowania()
        {
            // The SQL text of each option is a fragment that must be valid in the ORDER BY of the
            // outermost query, where tow_nazwa is still a column.
            return new List<SortOption>
            {
                new SortOption { Name = "Nazwa towaru", SQL = "tow_nazwa" },
                new SortOption { Name = "Nazwa towaru (malejąco)", SQL = "tow_nazwa DESC" },
            };
        }

        /// <summary>
        /// Lists query part names that FilterPart fills by filter key instead of appending to
        /// WHERE. The list is empty here, so every filter condition ends up in WHERE unless a
        /// subclass overrides this method.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string> { };
        }

        public SprzedazZKosztami2()
            : base()
        {
            // Enables column choice and sorting. The document type filter, added last, is given
            // only the types in TYPY_DOKUMENTOW; its Settings is cast to MultiSelectFilterSettings
            // so that its Data list can be replaced.
            OptionKolumny = true;
            OptionSortowanie = true;
            AddStandardFilter("magazyny");
            AddStandardFilterGroup("towar");
            AddStandardFilter("dokument_okres_wystawienia");
            AddStandardFilter("dokument_okres_obowiazkupodatkowego");
            AddStandardFilter("dokument_pracownicy");
            AddStandardFilter("dokument_podtypy");
            AddStandardFilter("dokument_stanowisko");

            (AddStandardFilter("dokument_typy").Settings as MultiSelectFilterSettings).Data = AlraRel.iKSORIS.Common.Dokumenty.TypDokumentu.GetData(new DBFilterData()).Cast<BaseObject>().Where(dt => TYPY_DOKUMENTOW.Contains(dt.Id)).ToList();
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Passes "1=1", a condition true for every row, as the value for the listed parts, so
            // a listed part that no filter sets does not narrow the result.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            // A key named in getQueryPartsFromFilters fills that named part; any other filter's
            // SQL is added as a further WHERE condition. The list is rebuilt on each check.
            foreach (var param in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(param.Key))
                {
                    querybuilder.SetQueryPart(param.Key, param.Value);
                }
                else
                    querybuilder.AppendWhere(param.Value);
            }
            // Named parameter values from the filters are bound through AddStandardQueryParam
            // after all conditions are placed.
            foreach (var param in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);

            DBQueryBuilder query = new DBQueryBuilder();
            query.UseNewLine = true;
            query.AppendSelect("tow_id");
            query.AppendSelect("tow_nazwa");
            query.AppendSelect("tow_cenabrutto");
            query.AppendSelect("tow_cenanettozakupu");
            query.AppendSelect("tow_idzewnetrzne");
            query.AppendSelect("tow_kodkreskowy");
            query.AppendSelect("sta_wartosc");
            query.AppendSelect("sta_nazwa");
            query.AppendSelect("dop_cenabrutto");

            // Each joined row is either a disposal (tor_) or a batch (top_) tied to the sale
            // position. A disposal's quantity counts as sold, a batch's quantity is negated, and
            // the disposal wins when both are present. A position split over two disposals of 3
            // and 2 gives two rows, later summed to 5.
            query.AppendSelect("CASE WHEN tor_id IS NOT NULL THEN tor_ilosc ELSE -1 * top_ilosc END as ilosc");
            // The net unit price comes from the same disposal or batch; multiplied by ilosc at the
            // next level, it becomes koszt_netto.
            query.AppendSelect("CASE WHEN tor_id IS NOT NULL THEN tor_cenanetto ELSE top_cenanetto END as cenanetto");

            query.AppendFrom(" t_dokumentypozycje ");
            query.AppendFrom(" INNER JOIN t_towary ON dop_idtowaru = tow_id");
            query.AppendJoin(" INNER JOIN t_stawkivat ON tow_idstawkivat = sta_id ");
            query.AppendJoin(" INNER JOIN t_dokumenty ON dop_iddokumentu = dok_id ");
            query.AppendJoin(" INNER JOIN t_magazyny ON dop_idmagazynu = mag_id");
            // Both joins are LEFT so that a position appears whether it has disposals, batches or
            // both. The WHERE below then drops positions with neither, which would otherwise carry
            // a NULL quantity.
            query.AppendJoin(" LEFT JOIN t_towarymagazynyrozchody ON dop_id = tor_idpozycjidokumentusprzedazy ");
            query.AppendJoin(" LEFT JOIN t_towarymagazynypartie ON dop_id = top_idpozycjidokumentusprzedazy");
            query.AppendWhere("tor_id IS NOT NULL OR top_id IS NOT NULL");
            
            query.AppendWhere("dop_typ = 2");
            query.AppendWhere("tow_idtypu = 2");
            query.AppendWhere("dok_idtypudokumentu =ANY(" + DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW) + ")"); // Typy dokumentów na jakiej podstawie wliczone zostają dane ;
            // User filters are applied here, before grouping, so they can test per-document and
            // per-warehouse columns that the later levels no longer carry.
            FilterPart(query, filtr);
            // The text returned here is wrapped by the next builder as the derived table pod.
            string dataquery = query.GetQuery(false);

            query = new DBQueryBuilder();
            query.AppendSelect("tow_id");
            query.AppendSelect("tow_nazwa");
            query.AppendSelect("tow_cenabrutto");
            query.AppendSelect("tow_cenanettozakupu");
            query.AppendSelect("tow_idzewnetrzne");
            query.AppendSelect("tow_kodkreskowy");
            query.AppendSelect("sta_wartosc");
            query.AppendSelect("sta_nazwa");
            // Grouping by every product column gives one row per product, with values summed over
            // all its sale rows. For example, a sale of 5 and a negated batch row of -1, both at
            // gross 10, give ilosc 4 and sprzedaz_brutto 40.
            query.AppendSelect("SUM(ilosc) as ilosc");
            query.AppendSelect("SUM(dop_cenabrutto * ilosc) as sprzedaz_brutto");
            query.AppendSelect("SUM(cenanetto * ilosc) as koszt_netto");
            // Card cost uses the product's own tow_cenanettozakupu rather than the disposal or
            // batch price, passed together with the row's quantity and VAT rate.
            query.AppendSelect("SUM(f_cena_wylicz_netto(tow_cenanettozakupu,ilosc,sta_wartosc,true)) as koszt_kart_netto");

            // Every non-aggregated column selected above has to appear here, or the database
            // rejects the query.
            query.AppendGroupBy("tow_id,tow_nazwa,tow_cenabrutto,tow_cenanettozakupu,tow_idzewnetrzne,tow_kodkreskowy,sta_wartosc,sta_nazwa ");
            query.AppendFrom("(" + dataquery + ") pod"); 
            dataquery = query.GetQuery(false);

            query = new DBQueryBuilder();
            query.AppendSelect("*");
            // The sums are already totals, so the helper functions get quantity 1. The boolean
            // argument is false where a gross total is passed in (sales) and true where a net
            // total is passed in (costs).
            query.AppendSelect("f_cena_wylicz_netto(sprzedaz_brutto,1,sta_wartosc,false) as sprzedaz_netto");
            query.AppendSelect("f_cena_wylicz_vat(sprzedaz_brutto,1,sta_wartosc,false) as sprzedaz_vat");

            query.AppendSelect("f_cena_wylicz_vat(koszt_netto,1,sta_wartosc,true) as koszt_vat");
            query.AppendSelect("f_cena_wylicz_brutto(koszt_netto,1,sta_wartosc,true) as koszt_brutto");
            query.AppendSelect("f_cena_wylicz_vat(koszt_kart_netto,1,sta_wartosc,true) as koszt_kart_vat");
            query.AppendSelect("f_cena_wylicz_brutto(koszt_kart_netto,1,sta_wartosc,true) as koszt_kart_brutto");
            query.AppendFrom("(" + dataquery + ") pod2");
            dataquery = query.GetQuery(false);

            query = new DBQueryBuilder();
            query.AppendSelect("*");
            // Profit subtracts cost from sale for each of net, VAT and gross; card cost takes no
            // part in profit.
            query.AppendSelect("sprzedaz_netto-koszt_netto as zysk_netto");
            query.AppendSelect("sprzedaz_vat-koszt_vat as zysk_vat");
            query.AppendSelect("sprzedaz_brutto - koszt_brutto as zysk_brutto");
            // Margin is gross profit as a percentage of gross sales, and 0 when sales are zero,
            // negative or NULL, which avoids dividing by them. For example, sales of 123 and cost
            // of 100 give 23/123*100 ≈ 18.7, which the column format {0:#\%} shows as 19% without
            // multiplying again.
            query.AppendSelect("CASE WHEN COALESCE(sprzedaz_brutto,0) >0 THEN  (sprzedaz_brutto - koszt_brutto)/sprzedaz_brutto*100  ELSE 0 END as marza");
            query.AppendFrom("(" + dataquery + ") pod3");
            // An empty SortSQL falls back to ascending product name, the same order as the first
            // sort option.
            if (string.IsNullOrEmpty(SortSQL))
            {
                query.AppendOrderBy("tow_nazwa ASC");
            }
            else
            {
                query.AppendOrderBy(SortSQL);
            }
            dataquery = query.GetQuery(false);
            // The result set is requested under the table name master and cast to DataSet.
            return (DataSet)iDB.instance.Query(dataquery, "master").Result;
        }
    }
}
