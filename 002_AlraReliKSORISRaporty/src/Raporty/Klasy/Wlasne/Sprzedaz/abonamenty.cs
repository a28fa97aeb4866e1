/*
 * Builds the SQL pieces for a sales report of season tickets (karnety). Document positions are
 * joined to the tickets they sold or returned, and each joined ticket row is sorted into sales or
 * returns by a CASE test against the position's two ticket arrays. SelectFields produces net, VAT,
 * gross and count columns for sales, returns and their difference. SelectFieldsWyliczanie sums
 * already computed gross and count columns and recomputes net and VAT from them. FromPart supplies
 * the joined tables that SelectFields refers to. The constructor registers the available filters
 * and narrows the document-type choices.
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
    using AlraRel.iKSORIS.Common;
    using AlraRel.iKSORIS.Raporty.Filters;
    using AlraRel.iKSORIS.Raporty.Filters.Implementations;
    using AlraRel.iKSORIS.Raporty.Wykresy;
    using AlraRel.Tools.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Abonamenty : SprzedazWlasny
    {
        /// <summary>
        /// Grouping is offered only over document and karnet fields in this report.
        /// </summary>
        public override List<string> getKategorieGrupowania()
        {
            return new List<string> { "dokument",
                "karnet" };
        }

        /// <summary>
        /// Registers the filter groups first. The last statement then replaces the choices of the
        /// registered "dokument_typy" filter with only the document types whose Id is in
        /// TYPY_DOKUMENTOW.
        /// </summary>
        public Abonamenty() : base()
        {
            AddStandardFilter("sposob_wyliczania_nettovat"); // Udostępnij do wykorzystania filtr w danej klasie
            AddStandardFilterGroup("sprzedaż_dokument"); // Wszystkie filtry dostępne w tym raporcie
                        AddStandardFilter("karnet_definicja"); // Wszystkie filtry dostępne w tym raporcie                  
            AddStandardFilterGroup("dokumentnabywca"); // Wszystkie filtry dostępne w tym raporcie
            AddStandardFilterGroup("dokumentodbiorca"); // Wszystkie filtry dostępne w tym raporcie
            AddStandardFilterGroup("dokumentpozycja"); // Wszystkie filtry dostępne w tym raporcie

            //Zmiana filtra typów
            (_DostepneFiltry["dokument_typy"].Settings as MultiSelectFilterSettings).Data = Common.Dokumenty.TypDokumentu.GetWszystkieTypy().Where(td => TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
        }

        /// <summary>
        /// sufix is appended to every column alias, so the same column set can be selected more
        /// than once under different names. When warunek is not empty, it is ANDed into every CASE
        /// test, so only tickets that match it contribute.
        /// </summary>
        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            var subselect = string.Empty;
            var cenaIlosc = "dop_cenabrutto";
            // Only the value 2 switches to the distributor price; a missing key or any other value
            // keeps the position's gross price. COALESCE still falls back to dop_cenabrutto on
            // rows where cpo_cenadystrybutor is NULL.
            if (filtr.DBParams.ContainsKey("dystrybutorzy_cena") &&
                filtr.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2) //Użyj ceny dystrybutora, jeśli bilet rejestrowany
                cenaIlosc = "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)";
            // With an empty condition no extra AND is added and the CASE tests only check array
            // membership.
            if (warunek.Length > 0)
            {
                subselect = $" AND {warunek}";
            }

            // Net is the price minus the VAT part, with the VAT part rounded per row before
            // subtracting, so on each row net plus VAT equals gross. Example with 2 decimals:
            // gross 123.00 at rate 23 gives VAT 123*23/123 = 23.00 and net 100.00.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN " + cenaIlosc + " - ROUND( " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen.ToString() + ") as sprzedaz_netto" + sufix);
            // VAT is rounded per row and then summed, matching the per-row rounding used for
            // sprzedaz_netto, so summed net and VAT add up to summed gross.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN " + cenaIlosc + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            // Counts distinct karnet ids rather than tickets, so several sold tickets of one
            // karnet count once. ELSE NULL keeps non-matching rows out of COUNT.
            querybuilder.AppendSelect("COALESCE(COUNT(DISTINCT CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN bil_idkarnetu ELSE NULL END), 0) as sprzedaz_ilosc" + sufix);

            // Returns repeat the sales formulas but test membership in dpb_biletyzwrocone.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN " + cenaIlosc + " - ROUND( " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN " + cenaIlosc + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("COALESCE(COUNT(DISTINCT CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN bil_idkarnetu ELSE null END), 0) as zwroty_ilosc" + sufix);

            //Ilość sprzedanych - ilość zwróconych
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN " + cenaIlosc + " - ROUND( " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN " + cenaIlosc + " - ROUND( " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            // The difference columns repeat the full sales and returns expressions and subtract
            // them inside one ROUND, because a select list cannot refer to its own aliases.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN " + cenaIlosc + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN " + cenaIlosc + " ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN " + cenaIlosc + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
            // Distinct sold karnety minus distinct returned karnety, so the result can be
            // negative; for example, 2 sold and 3 returned gives -1.
            querybuilder.AppendSelect("COALESCE(COUNT(DISTINCT CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + subselect + " THEN bil_idkarnetu ELSE null END), 0) - COALESCE(COUNT(DISTINCT CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + subselect + " THEN bil_idkarnetu ELSE null END), 0) as roznica_ilosc" + sufix);

        }

        /// <summary>
        /// Sums gross and count columns named with the same sufix, using sta_wartosc from the rows
        /// being aggregated. Here VAT is computed on each gross value and rounded once on the sum,
        /// so results may differ by rounding from SelectFields, which rounds VAT per row.
        /// </summary>
        protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            //Sprzedaz
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ") - SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen +") " + " as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen +") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + "),"+ DokladnoscObliczen +") as sprzedaz_brutto" + sufix);
            // SUM of counts is cast back to INT so the column type matches a plain count.
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc" + sufix + ") ::INT as sprzedaz_ilosc" + sufix);

            //Zwroty
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ") - SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen +") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen +") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + "),"+ DokladnoscObliczen +") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("SUM(zwroty_ilosc" + sufix + ") ::INT as zwroty_ilosc" + sufix);

            //Ilość sprzedanych - ilość zwróconych
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ") - SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen +") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen +") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + "),"+ DokladnoscObliczen +") as roznica_brutto" + sufix);
            // The count difference is cast to BIGINT, while the other counts are cast to INT.
            querybuilder.AppendSelect("SUM(roznica_ilosc" + sufix + ") ::BIGINT as roznica_ilosc" + sufix);


        }

        protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_dokumentypozycje");

            // Each position is joined to its ticket-link rows, which hold the sold and returned
            // ticket id arrays.
            querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            // A ticket matches when its id is in either array, giving one joined row per ticket. A
            // ticket listed in both arrays of one position still yields a single row, which
            // SelectFields counts in both the sales and the returns sums.
            querybuilder.AppendJoin("INNER JOIN t_bilety ON bil_id =ANY(dpb_biletysprzedane) OR bil_id=ANY(dpb_biletyzwrocone)");
            // The inner join keeps only tickets that belong to a karnet, so tickets without a
            // karnet never reach the sums.
            querybuilder.AppendJoin("INNER JOIN t_karnety ON bil_idkarnetu = kar_id");
            querybuilder.AppendJoin("INNER JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id");
            // Supplies sta_wartosc for every VAT expression; as an inner join it drops positions
            // whose VAT rate id matches no row.
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            // Left join, so positions without a discount are kept.
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");

            // The document join gets an explicit condition, while the standard joins below pass an
            // empty one.
            AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "karnet_uczestnik", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "karnet_klient", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "karnet_odbiorca", JOIN_TYPE.LEFT, "");



        }
    }
}
