/*
 * Extends the contractor listing with each contractor's net number and gross value of tickets,
 * computed in a grouped subquery over document positions. Ticket filters (date, event, location,
 * object, event group, organizer, price list position, document, document position) are kept in
 * _FiltryPodzapytanie. Their keys become $$$key$$$ placeholders inside the subquery and also the
 * part names returned by getQueryPartsFromFilters. The subquery text is embedded in the outer
 * builder's join, and the inherited FilterPart, run on the outer builder, sets those parts. All
 * other filter conditions, including the ticket count and value filters, are appended to the outer
 * WHERE clause, where the subquery's totals are visible.
 */
using DevExpress.XtraBars;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    public class KontrahentowSprzedazBiletow : Kontrahentow
    {

        /// <summary>
        /// Document type ids whose positions count towards ticket totals. The list is sent to the
        /// subquery as a database array compared with =ANY.
        /// </summary>
        public static readonly List<int> TYPY_DOKUMENTOW = new List<int>
        {
            1,
            2,
            3,
            10,
            14,
            18,
            19,
            20,
            21
        };

        /// <summary>
        /// Filters whose conditions belong inside the ticket subquery rather than in the outer
        /// query.
        /// </summary>
        protected Dictionary<string,FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();

        /// <summary>
        /// The two added columns read the totals that the subquery, joined as p, returns for each
        /// contractor.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            List<Kolumna> kolumny = base.GetKolumny();
            kolumny.AddRange(new List<Kolumna>
            {
                new Kolumna{ Header = "{liczba_biletow}".Translate("Liczba biletów"), DataField = "liczba_biletow", Typ = Kolumna_Typ.DANE, DataType = FieldType.Int32, Width = 40},
                new Kolumna{ Header = "{wartosc_biletow}".Translate("Wartość biletów"), DataField = "wartosc_biletow", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, Width = 80}
            });
            return kolumny;
        }

        /// <summary>
        /// The base class's eight defaults plus both ticket totals.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>
            {
                "kon_id",
                "kod_nazwa",
                "kod_adres",
                "kod_miejscowosc",
                "kod_kod",
                "kra_nazwa",
                "kon_email",
                "kon_telefon",

                "liczba_biletow",
                "wartosc_biletow"
            };
        }

        /// <summary>
        /// Returning the subquery filter keys makes FilterPart set those placeholders instead of
        /// appending their conditions to the outer WHERE.
        /// </summary>
        public override List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList();
        }
        /// <summary>
        /// Adds ascending and descending sorting by ticket count and by ticket value to the base
        /// options.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            List<SortOption> kolumny = base.GetOpcjeSortowania();
            kolumny.AddRange(new List<SortOption>
            {
                new SortOption{ Name = "{liczba_biletow}".Translate("Liczba biletów"), SQL = "liczba_biletow"},
                new SortOption{ Name = "{liczba_blietow_malejaco}".Translate("Liczba biletów (malejąco)"), SQL = "liczba_biletow DESC"},
                new SortOption{ Name = "{wartosc_biletow}".Translate("Wartość biletów"), SQL = "wartosc_biletow"},
                new SortOption{ Name = "{wartosc_biletow_malejaco}".Translate("Wartość biletów (malejąco)"), SQL = "wartosc_biletow DESC"},
            });
            return kolumny;
        }

        /// <summary>
        /// The count and value filters are not in _FiltryPodzapytanie, so FilterPart appends their
        /// SQL to the outer WHERE. The other groups are collected in the dictionary, which
        /// AddFiltry then registers.
        /// </summary>
        public KontrahentowSprzedazBiletow()
        {
            AddStandardFilter("kontrahent_bilety_ilosc");
            AddStandardFilter("kontrahent_bilety_wartosc");
            
            AddStandardFilterGroup(_FiltryPodzapytanie, "termin");
            AddStandardFilterGroup(_FiltryPodzapytanie, "wydarzenie");
            AddStandardFilterGroup(_FiltryPodzapytanie, "lokalizacja");
            AddStandardFilterGroup(_FiltryPodzapytanie, "obiekt");
            AddStandardFilterGroup(_FiltryPodzapytanie, "grupawydarzen");
            AddStandardFilterGroup(_FiltryPodzapytanie, "organizator");
            AddStandardFilterGroup(_FiltryPodzapytanie, "pozycjacennika");
            AddStandardFilterGroup(_FiltryPodzapytanie, "dokument");
            AddStandardFilterGroup(_FiltryPodzapytanie, "dokumentpozycja");

            AddFiltry(_FiltryPodzapytanie);
        }

        /// <summary>
        /// Does not call the base query method. PrepareSettings receives the filter, and the query
        /// is built entirely here.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);

            DBQueryBuilder builderPodzapytania = new DBQueryBuilder();
            builderPodzapytania.UseNewLine = true;

            builderPodzapytania.AppendSelect("kod_idkontrahenta as idkontrahenta");
            // Net sales per contractor: 5 sold and 1 returned at a gross price of 20 give a count
            // of 4 and a value of 100 - 20 = 80. COALESCE makes a missing quantity or a missing
            // price count as 0.
            builderPodzapytania.AppendSelect("sum(COALESCE(dpb_iloscsprzedanych,0)-COALESCE(dpb_ilosczwroconych,0)) as liczba_biletow");
            builderPodzapytania.AppendSelect("sum(COALESCE(dpb_iloscsprzedanych * dop_cenabrutto,0)-COALESCE(dpb_ilosczwroconych * dop_cenabrutto,0)) as wartosc_biletow");

            builderPodzapytania.AppendFrom("t_dokumentypozycje");
            builderPodzapytania.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            builderPodzapytania.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");

            // Standard joins for the document, its contractor, the event date and the price list
            // position. The empty condition of the LEFT join is left to AppendStandardJoin.
            AppendStandardJoin(builderPodzapytania, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(builderPodzapytania, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(builderPodzapytania, "termin", JOIN_TYPE.INNER, "dpb_idterminu = ter_id");
            AppendStandardJoin(builderPodzapytania, "pozycjacennika", JOIN_TYPE.INNER, "cpo_id = dpb_idpozycjicennika");

            foreach (var kolumna in _FiltryPodzapytanie.Keys)
            {
                // One placeholder per subquery filter key. A key with no filter entry ends up as
                // 1=1.
                builderPodzapytania.AppendWhere("$$$" + kolumna + "$$$" );
            }
            // Cancelled documents are dropped, and a NULL cancellation flag counts as not
            // cancelled. Only the listed document types and positions with a contractor are
            // summed, giving one row per contractor.
            builderPodzapytania.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
            builderPodzapytania.AppendWhere("dok_idtypudokumentu =ANY(" + DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW) + ")");
            builderPodzapytania.AppendWhere("kod_idkontrahenta IS NOT NULL");
            builderPodzapytania.AppendGroupBy("kod_idkontrahenta");


            DBQueryBuilder builder = new DBQueryBuilder();
            builder.UseNewLine = true;

            builder.AppendFrom("t_kontrahenci");
            builder.AppendJoin("INNER JOIN t_kontrahencidane ON kon_iddanych = kod_id");
            builder.AppendJoin("LEFT JOIN t_kontrahencikategorie ON kon_idkategorii = kok_id");
            builder.AppendJoin("LEFT JOIN t_kraje ON kod_idkraju = kra_id");
            // Because this is an INNER JOIN, contractors without any counted ticket position are
            // absent from the report.
            builder.AppendJoin("INNER JOIN (" + builderPodzapytania.GetQuery(false) + ") p ON p.idkontrahenta = kon_id");


            FilterPart(builder, filtr);

            // Applies the same exclusion of deleted, forgotten, restricted and hidden contractors
            // as the base report.
            builder.AppendWhere("kon_usuniety = FALSE AND kon_zapomniany IS NULL AND kon_ograniczenieprzetwarzania IS NULL AND kon_ukryty IS NULL");

            // When no sort option is chosen, rows come in ascending contractor number order.
            if (string.IsNullOrEmpty(SortSQL))
            {
                builder.AppendOrderBy("kon_id ASC");
            }
            else
            {
                builder.AppendOrderBy(SortSQL);
            }

            string query = builder.GetQuery(false);
            // Runs the finished query on the "master" connection and casts its Result to a
            // DataSet.
            return (DataSet)iDB.instance.Query(query, "master").Result;
        }

    }
}
