/*
 * Builds a per-contractor report of net ticket count and net gross value from order documents,
 * counting sold minus returned quantities. The constructor puts nearly every filter into one
 * group, whose keys become WHERE placeholders in a single grouped subquery over document ticket
 * positions. That subquery is restricted to uncancelled documents of the types in TYPY_DOKUMENTOW.
 * The outer query inner-joins it to the contractor tables and orders the rows.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    public class KontrahentowZamowieniaBiletow : Kontrahentow
    {
        /// <summary>
        /// Used in wykonajZapytanie as the allowed dok_idtypudokumentu values; only type 4 is
        /// listed.
        /// </summary>
        public static readonly List<int> TYPY_DOKUMENTOW = new List<int>() { 4 }; //zamowienie

        /// <summary>
        /// The two added DataField names must match the aliases selected in wykonajZapytanie's
        /// subquery.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            var kolumny = base.GetKolumny();
            kolumny.AddRange(new List<Kolumna>()
            {
                new Kolumna()
                {
                    Header = "{liczba_biletow}".Translate("Liczba biletów"),
                    DataField = "liczba_biletow",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Int32,
                    Width = 40,
                },
                new Kolumna()
                {
                    Header = "{wartosc_biletow}".Translate("Wartość biletów"),
                    DataField = "wartosc_biletow",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Width = 80,
                },
            });
            return kolumny;
        }

        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>()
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
                "wartosc_biletow",
            };
        }

        /// <summary>
        /// Replaces the base options entirely with six fixed ones on number, name and creation
        /// date; none sorts by the ticket aggregates.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>()
            {
                new SortOption() { Name = "{numer}".Translate("Numer"), SQL = "kon_id" },
                new SortOption() { Name = "{numer_malejaco}".Translate("Numer (malejąco)"), SQL = "kon_id DESC" },
                new SortOption() { Name = "{nazwa}".Translate("Nazwa"), SQL = "kod_nazwa" },
                new SortOption() { Name = "{nazwa_malejaco}".Translate("Nazwa (malejąco)"), SQL = "kod_nazwa DESC" },
                new SortOption() { Name = "{data_dodanie}".Translate("Data dodania"), SQL = "kon_datautworzenia" },
                new SortOption() { Name = "{data_dodanie_malejaco}".Translate("Data dodania (malejąco)"), SQL = "kon_datautworzenia DESC" },
            };
        }

        /// <summary>
        /// Exactly the keys inlined as placeholders in the subquery.
        /// </summary>
        public override List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList();
        }

        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();

        public KontrahentowZamowieniaBiletow() : base()
        {
            // These two filters stay outside _FiltryPodzapytanie, so no subquery placeholder is
            // made for them.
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

            // Registered after filling, so all nine group keys are included.
            AddFiltry(_FiltryPodzapytanie);
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);
            var dbQueryB = new DBQueryBuilder();
            dbQueryB.UseNewLine = true;
            dbQueryB.AppendSelect("kod_idkontrahenta as idkontrahenta");
            // Missing quantities count as 0. Example: 5 sold and 2 returned give 3; with no
            // returns recorded, 5 sold give 5.
            dbQueryB.AppendSelect("sum(COALESCE(dpb_iloscsprzedanych,0)-COALESCE(dpb_ilosczwroconych,0)) as liczba_biletow");
            // Each product is coalesced separately, so a NULL quantity or price adds 0. Example: 5
            // sold, 2 returned at 10.00 give 50.00 − 20.00 = 30.00.
            dbQueryB.AppendSelect("sum(COALESCE(dpb_iloscsprzedanych * dop_cenabrutto,0)-COALESCE(dpb_ilosczwroconych * dop_cenabrutto,0)) as wartosc_biletow");
            dbQueryB.AppendFrom("t_dokumentypozycje");
            dbQueryB.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            // An INNER join, so positions whose VAT rate row is missing drop out, even though no
            // VAT column is selected.
            dbQueryB.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            AppendStandardJoin(dbQueryB, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            // LEFT join with no condition passed; positions whose document has no contractor are
            // removed by the kod_idkontrahenta IS NOT NULL condition below.
            AppendStandardJoin(dbQueryB, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(dbQueryB, "termin", JOIN_TYPE.INNER, "dpb_idterminu = ter_id");
            AppendStandardJoin(dbQueryB, "pozycjacennika", JOIN_TYPE.INNER, "cpo_id = dpb_idpozycjicennika" );

            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                dbQueryB.AppendWhere("$$$" + key + "$$$");
            }
            // A NULL dok_anulowany counts as not cancelled.
            dbQueryB.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
            // The type list is turned into a database array literal and matched with =ANY.
            dbQueryB.AppendWhere($"dok_idtypudokumentu =ANY({DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW)})");
            dbQueryB.AppendWhere("kod_idkontrahenta IS NOT NULL");
            dbQueryB.AppendGroupBy("kod_idkontrahenta");



        // The outer query over contractors; the aggregates arrive through the joined subquery p.
        var banquest = new DBQueryBuilder();
            banquest.UseNewLine = true;
            banquest.AppendFrom("t_kontrahenci");
            banquest.AppendJoin("INNER JOIN t_kontrahencidane ON kon_iddanych = kod_id");
            banquest.AppendJoin("LEFT JOIN t_kontrahencikategorie ON kon_idkategorii = kok_id");
            banquest.AppendJoin("LEFT JOIN t_kraje ON kod_idkraju = kra_id");
            // The INNER join keeps only contractors that have at least one matching document
            // position.
            banquest.AppendJoin($"INNER JOIN ({dbQueryB.GetQuery(false)}) p ON p.idkontrahenta = kon_id");
            FilterPart(banquest, filtr);
            // Excludes contractors that are deleted, forgotten, restricted from processing or
            // hidden.
            banquest.AppendWhere("kon_usuniety = FALSE AND kon_zapomniany IS NULL AND kon_ograniczenieprzetwarzania IS NULL AND kon_ukryty IS NULL");
            // With no sort chosen (null or empty SortSQL), rows come out in ascending kon_id
            // order.
            if (string.IsNullOrEmpty(SortSQL))
            {
                banquest.AppendOrderBy("kon_id ASC");
            }
            else
            {
                banquest.AppendOrderBy(SortSQL);
            }

            var sql = banquest.GetQuery(false);

            // Runs the text against the "master" connection name and casts the result to a
            // DataSet.
            return (DataSet)iDB.instance.Query(sql, "master").Result;
        }
    }
}
