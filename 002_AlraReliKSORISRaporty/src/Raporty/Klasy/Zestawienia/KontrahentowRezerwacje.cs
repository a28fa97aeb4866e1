/*
 * Builds a per-contractor report of active and cancelled reservation counts, together with the
 * number and gross value of tickets held by those reservations. The constructor registers the
 * filters. wykonajZapytanie then builds two grouped subqueries, one over reservations and one over
 * tickets, both keyed by the contractor column chosen through kontrahent_rezerwacja_typ. It
 * inner-joins both subqueries to the contractor tables. The column list, the default columns and
 * the sort options refer to the aliases those subqueries produce.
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
    public class KontrahentowRezerwacje : Kontrahentow
    {
        public static readonly List<int> TYPY_DOKUMENTOW = new List<int>() { 1, 2, 3, 10, 14, 18, 19, 20, 21 };

        /// <summary>
        /// Extends the base column list with four aggregate columns. Each DataField must match an
        /// alias selected in wykonajZapytanie's subqueries (liczba_rezerwacji_aktywnych and the
        /// rest), or the column gets no data.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            var kolumny = base.GetKolumny();
            kolumny.AddRange(new List<Kolumna>()
            {
                new Kolumna()
                {
                    Header = "{rezerwacje_aktywne}".Translate("Rezerwacje aktywne"),
				    DataField = "liczba_rezerwacji_aktywnych",
				    Typ = Kolumna_Typ.DANE,
				    DataType = FieldType.Int32,
				    Width = 40,
			    },
                new Kolumna()
                {
                    Header = "{rezerwacje_anulowane}".Translate("Rezerwacje anulowane"),
                    DataField = "liczba_rezerwacji_anulowanych",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Int32,
                    Width = 40,
                },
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
                    Width = 40,
                },
            });
            return kolumny;
        }

        /// <summary>
        /// Returns a fresh list instead of extending the base defaults, so contractor fields shown
        /// by default must be listed here by name.
        /// </summary>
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
                "liczba_rezerwacji_aktywnych",
                "liczba_rezerwacji_anulowanych",
                "liczba_biletow",
                "wartosc_biletow",
            };
        }

        /// <summary>
        /// Both added options order by the active reservation count, an alias coming from the
        /// joined prezerwacje subquery.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            var sortowanie = base.GetOpcjeSortowania();
            sortowanie.AddRange(new List<SortOption>()
            {
                new SortOption() { Name = "{liczba_rezerwacji}".Translate("Liczba rezerwacji"), SQL = "liczba_rezerwacji_aktywnych" },
                new SortOption() { Name = "{liczba_rezerwacji_malejaco}".Translate("Liczba rezerwacji(malejąco)"), SQL = "liczba_rezerwacji_aktywnych DESC" },
            });
            return sortowanie;
        }

        /// <summary>
        /// Union drops duplicates, so a key present in both dictionaries is reported once.
        /// </summary>
        public override List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList().Union(_FiltryPodzapytanieBilety.Keys.ToList()).ToList();
        }

        /// <summary>
        /// Keys in this group become WHERE placeholders in both the reservation and the ticket
        /// subqueries.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();
        /// <summary>
        /// Keys in this group become placeholders only in the ticket subquery.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanieBilety = new Dictionary<string, FilterInformation>();

        public KontrahentowRezerwacje() : base()
        {
            // These three filters stay out of both dictionaries, so no subquery placeholder is
            // made for them; kontrahent_rezerwacja_typ is read directly in wykonajZapytanie to
            // pick the contractor column.
            AddStandardFilter("kontrahent_rezerwacja_typ");
            AddStandardFilter("kontrahent_bilety_ilosc");
            AddStandardFilter("kontrahent_bilety_wartosc");
            AddStandardFilterGroup(_FiltryPodzapytanie, "termin");
            AddStandardFilterGroup(_FiltryPodzapytanie, "wydarzenie");
            AddStandardFilterGroup(_FiltryPodzapytanie, "lokalizacja");
            AddStandardFilterGroup(_FiltryPodzapytanie, "obiekt");
            AddStandardFilterGroup(_FiltryPodzapytanie, "grupawydarzen");
            AddStandardFilterGroup(_FiltryPodzapytanie, "organizator");
            AddStandardFilterGroup(_FiltryPodzapytanie, "rezerwacja");

            AddStandardFilterGroup(_FiltryPodzapytanieBilety, "pozycjacennika");

            // Registers the groups only after they are filled, so every key added above goes in.
            AddFiltry(_FiltryPodzapytanie);
            AddFiltry(_FiltryPodzapytanieBilety);
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // Runs before any query text is built; SortSQL, read at the end of this method, is
            // used only after this call.
            PrepareSettings(filtr);

            var dBQueryBRezerwacja = new DBQueryBuilder();
            dBQueryBRezerwacja.UseNewLine = true;

            // Defaults to 1 when the parameter is absent. For example, 2 selects
            // rez_idklientarezerwujacego, and any value other than 1–3 keeps rez_idodbiorcy.
            var rolaKontrahenta = filtr.DBParams.GetInteger("kontrahent_rezerwacja_typ", 1);
            string kolumnaKontrahenta = "rez_idodbiorcy";
            switch (rolaKontrahenta)
            {
                case 1: 
                    kolumnaKontrahenta = "rez_idodbiorcy";
                    break;
                case 2:
                    kolumnaKontrahenta = "rez_idklientarezerwujacego";
                    break;
                case 3:
                    kolumnaKontrahenta = "rez_idnabywcy";
                    break;
            }
            dBQueryBRezerwacja.AppendSelect(kolumnaKontrahenta + " as idkontrahenta");
            // Rows with a NULL rez_anulowana add 1 to the active count and all other rows add 1 to
            // the cancelled count, so the two sums together equal the group's reservation rows.
            dBQueryBRezerwacja.AppendSelect("sum(CASE WHEN rez_anulowana IS NULL THEN 1 ELSE 0 END) as liczba_rezerwacji_aktywnych");
            dBQueryBRezerwacja.AppendSelect("sum(CASE WHEN rez_anulowana IS NOT NULL THEN 1 ELSE 0 END) as liczba_rezerwacji_anulowanych");
            // The reservation table is the FROM source here, so no join condition is passed.
            this.AppendStandardJoin(dBQueryBRezerwacja, "rezerwacja", KlasaRaportuBase.JOIN_TYPE.FROM, "");
            this.AppendStandardJoin(dBQueryBRezerwacja, "termin", JOIN_TYPE.INNER, "rez_idterminu = ter_id");
            // Adds one $$$key$$$ token per filter key, the same keys getQueryPartsFromFilters
            // returns.
            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                dBQueryBRezerwacja.AppendWhere("$$$" + key + "$$$");
            }
            // Reservations with no contractor in the chosen role are dropped rather than grouped
            // under NULL.
            dBQueryBRezerwacja.AppendWhere(kolumnaKontrahenta + " IS NOT NULL");
            dBQueryBRezerwacja.AppendGroupBy(kolumnaKontrahenta);


            var dBQueryBBilety = new DBQueryBuilder();
            dBQueryBBilety.UseNewLine = true;
            dBQueryBBilety.AppendSelect(kolumnaKontrahenta + " as idkontrahenta");
            // Only tickets with bil_status 0 are counted and valued; other statuses add 0 but
            // still keep their contractor's group row.
            dBQueryBBilety.AppendSelect("sum(CASE WHEN bil_status = 0 THEN 1 ELSE 0 END) as liczba_biletow");
            dBQueryBBilety.AppendSelect("sum(CASE WHEN bil_status = 0 THEN cpo_cenabrutto ELSE 0 END) as wartosc_biletow");
            dBQueryBBilety.AppendFrom("t_bilety");
            dBQueryBBilety.AppendJoin("INNER JOIN t_cennikipozycje ON bil_idpozycjicennika = cpo_id ");
            // With the LEFT join, a ticket without a reservation gets a NULL contractor column,
            // and the IS NOT NULL condition below then drops it.
            this.AppendStandardJoin(dBQueryBBilety, "rezerwacja", KlasaRaportuBase.JOIN_TYPE.LEFT, "bil_idrezerwacji = rez_id");
            this.AppendStandardJoin(dBQueryBBilety, "termin", JOIN_TYPE.INNER, "rez_idterminu = ter_id");
            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                dBQueryBBilety.AppendWhere("$$$" + key + "$$$");
            }
            // Ticket-only filters, such as the pricing-position group, narrow this subquery but
            // not the reservation counts.
            foreach (string key in _FiltryPodzapytanieBilety.Keys)
            {
                dBQueryBBilety.AppendWhere("$$$" + key + "$$$");
            }
            dBQueryBBilety.AppendWhere(kolumnaKontrahenta + " IS NOT NULL");
            dBQueryBBilety.AppendGroupBy(kolumnaKontrahenta);


            var dBQueryBKontrahenci = new DBQueryBuilder();
            dBQueryBKontrahenci.UseNewLine = true;
            dBQueryBKontrahenci.AppendFrom("t_kontrahenci");
            dBQueryBKontrahenci.AppendJoin("INNER JOIN t_kontrahencidane ON kon_iddanych = kod_id");
            dBQueryBKontrahenci.AppendJoin("LEFT JOIN t_kontrahencikategorie ON kon_idkategorii = kok_id");
            dBQueryBKontrahenci.AppendJoin("LEFT JOIN t_kraje ON kod_idkraju = kra_id");
            // Both subqueries are INNER-joined, so a contractor appears only if it has rows in
            // each one after the filters.
            dBQueryBKontrahenci.AppendJoin($"INNER JOIN ({dBQueryBRezerwacja.GetQuery(false)}) prezerwacje ON prezerwacje.idkontrahenta = kon_id");
            dBQueryBKontrahenci.AppendJoin($"INNER JOIN ({dBQueryBBilety.GetQuery(false)}) pbilety ON pbilety.idkontrahenta = kon_id");
            FilterPart(dBQueryBKontrahenci, filtr);
            // Excludes contractors that are deleted, forgotten, restricted from processing or
            // hidden.
            dBQueryBKontrahenci.AppendWhere("kon_usuniety = FALSE AND kon_zapomniany IS NULL AND kon_ograniczenieprzetwarzania IS NULL AND kon_ukryty IS NULL");
            // With no sort chosen (null or empty SortSQL), rows come out in ascending kon_id
            // order.
            if (string.IsNullOrEmpty(SortSQL))
            {
                dBQueryBKontrahenci.AppendOrderBy("kon_id ASC");
            }
            else
            {
                dBQueryBKontrahenci.AppendOrderBy(SortSQL);
            }

            var sql = dBQueryBKontrahenci.GetQuery(false);

            // Runs the text against the "master" connection name and casts the result to a
            // DataSet.
            return (DataSet)iDB.instance.Query(sql, "master").Result;
        }
    }
}
