/*
 * Builds the SQL for a report of pass ("karnet") sales and returns, taken from document positions
 * and their pass rows. The constructor registers the filters and limits the document-type choice
 * to TYPY_DOKUMENTOW. FromPart and SelectFields both call requireBilety with the same filter, so
 * they switch together between two modes. In per-pass mode every joined t_karnety row is one pass.
 * In aggregate mode the stored sold and returned quantities are multiplied by the position price.
 * SelectFieldsWyliczanie then re-derives net and VAT from already summed gross columns in an outer
 * query.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
    public class Karnety : SprzedazWlasny
    {
        /// <summary>
        /// Grouping categories this report offers; requireBilety checks the "karnet" category among
        /// these.
        /// </summary>
        public override List<String> getKategorieGrupowania()
        {
            return new List<String> { "dokument", "pozycja_dokumentu", "karnet" };
        }

        private bool requireBilety(FilterData filter)
        {
            // Intersects the grouping fields chosen in "pola_grupowania" with the keys of
            // available fields in category "karnet", excluding field "definicja". Grouping only by
            // pass definition gives 0, so the cheaper aggregate mode is kept. Any other pass field
            // gives at least 1, so individual passes must be joined.
            int requireBilety = filter.DBParams.GetStringListToObject("pola_grupowania").Intersect(PoleGrupowania.DostepnePola.ToList().Where(pg => pg.Value.Kategoria == "karnet" && pg.Value.Pole != "definicja").Select(pg => pg.Key)).Count();
            if (requireBilety > 0) return true;

            return false;
        }

        public Karnety() : base()
        {
            // Filter names and groups are resolved by the base class; the groups add document,
            // price-list, buyer, recipient and position filters.
            AddStandardFilter("sposob_wyliczania_nettovat");
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilter("karnet_definicja");
            AddStandardFilter("karnet_okres_waznosci");
            AddStandardFilterGroup("pozycjacennika");
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            AddStandardFilterGroup("dokumentpozycja");

            ((_DostepneFiltry["dokument_typy"].Settings) as MultiSelectFilterSettings).Data = (TypDokumentu.GetWszystkieTypy().Where(td => TYPY_DOKUMENTOW.Contains(td.Id)).Cast<Common.BaseObject>()).ToList();
        }

        override protected void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", String warunek = "")
        {
            // All three parts stay empty when warunek is empty, so every expression below is
            // emitted unchanged.
            string conditionStart = String.Empty;
            string condition = String.Empty;
            string conditionEnd = String.Empty;

            // The two modes apply warunek differently. Per-pass mode appends " AND warunek" inside
            // its own CASE. Aggregate mode wraps each summed expression in CASE WHEN warunek THEN
            // … ELSE 0 END, so rows failing the condition add 0.
            if (warunek.Length > 0)
            {
                conditionStart = "CASE WHEN " + warunek + " THEN ";
                conditionEnd = " ELSE 0 END";
                condition = " AND " + warunek;
            }

            // Per-pass mode must match the t_karnety join added by FromPart, because kar_id exists
            // only there. Each row adds dop_cenabrutto once and counts as 1.
            if (requireBilety(filtr))
            {
                // Net is gross minus the VAT share gross * rate / (100 + rate), rounded to
                // DokladnoscObliczen. For gross 123 at rate 23 the VAT is 23 and the net is 100.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) "+condition+" THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                // VAT is rounded per row before summing, the same rounded amount that the net
                // column subtracts. This keeps row-level net plus VAT equal to gross.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) "+condition+" THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) "+condition+" THEN dop_cenabrutto ELSE 0 END), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + condition + " THEN 1 ELSE 0 END), 0) as sprzedaz_ilosc" + sufix);
                // Returns use the same formulas, matched against dpk_karnetyzwrocone instead of
                // dpk_karnetysprzedane.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN dop_cenabrutto ELSE 0 END), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN 1 ELSE 0 END), 0) as zwroty_ilosc" + sufix);
                // Differences repeat the full sale and return expressions, because a select list
                // cannot refer to its own aliases. The result is sales minus returns, rounded
                // once.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + condition + " THEN dop_cenabrutto - ROUND(  dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0) - COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + condition + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND( CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + condition + " THEN dop_cenabrutto ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN dop_cenabrutto ELSE 0 END), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + condition + " THEN 1 ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + condition + " THEN 1 ELSE 0 END), 0) as roznica_ilosc" + sufix);
            }
            else
            {
                // Aggregate mode scales by the stored quantity. For 3 sold at 40 gross and rate
                // 23, gross is 120. VAT is 120*23/123 ≈ 22.44 at two decimals, and net is 97.56.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + conditionStart + "dpk_iloscsprzedanych * dop_cenabrutto - ROUND( dpk_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + conditionEnd + "),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + conditionStart + "dpk_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " + conditionEnd + " , " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + conditionStart + "dpk_iloscsprzedanych * dop_cenabrutto " + conditionEnd + "), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(" + conditionStart + "dpk_iloscsprzedanych" + conditionEnd + "), 0) as sprzedaz_ilosc" + sufix);
                // Return columns mirror the sale columns using dpk_ilosczwroconych.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + conditionStart + "dpk_ilosczwroconych * dop_cenabrutto - ROUND( dpk_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + conditionEnd + "),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + conditionStart + "dpk_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + conditionEnd + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + conditionStart + "dpk_ilosczwroconych * dop_cenabrutto" + conditionEnd + "), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(" + conditionStart + "dpk_ilosczwroconych" + conditionEnd + "), 0) as zwroty_ilosc" + sufix);
                // Sales minus returns per measure; COALESCE turns an empty group's NULL sums into
                // 0 before subtracting.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + conditionStart + "dpk_iloscsprzedanych * dop_cenabrutto - ROUND( dpk_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + conditionEnd + "),0) - COALESCE(SUM(" + conditionStart + "dpk_ilosczwroconych * dop_cenabrutto - ROUND( dpk_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + conditionEnd + "),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + conditionStart + "dpk_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + conditionEnd + ", " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND(" + conditionStart + " dpk_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + conditionEnd + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + conditionStart + "dpk_iloscsprzedanych * dop_cenabrutto" + conditionEnd + "), 0) - COALESCE(SUM(" + conditionStart + "dpk_ilosczwroconych * dop_cenabrutto" + conditionEnd + "), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(" + conditionStart + "dpk_iloscsprzedanych" + conditionEnd + "), 0) - COALESCE(SUM(" + conditionStart + "dpk_ilosczwroconych" + conditionEnd + "), 0) as roznica_ilosc" + sufix);
            }

        }

        /// <summary>
        /// Works on an inner result that already holds the suffixed gross and count columns plus
        /// sta_wartosc. Only the gross sums are taken over. VAT is recomputed as SUM(gross * rate /
        /// (100 + rate)), and net as gross sum minus that unrounded VAT sum, rounded once at the
        /// end.
        /// </summary>
        override protected void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ") - SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ")," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            // Counts are cast to INT so the result holds whole numbers rather than a numeric sum.
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc" + sufix + ") ::INT as sprzedaz_ilosc" + sufix);

            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ") - SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ")," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("SUM(zwroty_ilosc" + sufix + ") ::INT as zwroty_ilosc" + sufix);

            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ") - SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ")," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
            // The difference count is cast to BIGINT instead of INT like the other two counts.
            querybuilder.AppendSelect("SUM(roznica_ilosc" + sufix + ") ::BIGINT as roznica_ilosc" + sufix);
        }

        /// <summary>
        /// Join chain shared by both modes; only the per-pass joins depend on requireBilety.
        /// </summary>
        override protected void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_dokumentypozycje");
            // Inner joins keep only positions that have pass rows with an existing definition.
            // Each position may yield one row per such pass row.
            querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjekarnety ON dpk_idpozycjidokumentu = dop_id");
            querybuilder.AppendJoin("INNER JOIN t_karnetydefinicje ON dpk_iddefinicjikarnetu = kdf_id");

            if (requireBilety(filtr))
            {
                // The OR joins every pass listed in either array, one row per pass. The CASE tests
                // in SelectFields then decide whether a row counts as a sale, a return, or both
                // when an id is in both arrays.
                querybuilder.AppendJoin("INNER JOIN t_karnety ON kar_id =ANY(dpk_karnetysprzedane) OR kar_id =ANY(dpk_karnetyzwrocone) ");
                // Left joins keep passes that have no participant, client or recipient.
                AppendStandardJoin(querybuilder, "karnet_uczestnik", JOIN_TYPE.LEFT);
                AppendStandardJoin(querybuilder, "karnet_klient", JOIN_TYPE.LEFT);
                AppendStandardJoin(querybuilder, "karnet_odbiorca", JOIN_TYPE.LEFT);
            }

            // Inner join: positions without a VAT rate drop out. sta_wartosc feeds every VAT
            // formula above.
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            // Left join so positions without a discount are kept.
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");

            // The document is joined through the position's document id; the kontrahent, odbiorca
            // and klient joins below depend on this alias.
            AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT);
            // Inner join: only positions linked to a price-list position remain in the report.
            AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.INNER, "cpo_id = dop_idpozycjicennika");
        }
    }
}
