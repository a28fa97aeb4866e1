/*
 * Builds a sales report over document line items. Each line is joined to its product, VAT rate,
 * discount, document and the document's parties. For both sales and returns it sums gross value
 * and quantity, then derives net and VAT from gross. SelectFields computes the figures from raw
 * line rows, while SelectFieldsWyliczanie re-aggregates rows that already carry sprzedaz_,
 * zwroty_, roznica_ and sta_wartosc columns. The constructor registers filters and narrows the
 * choices of the document-type filter.
 */
using System.Collections.Generic;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{

    public class SprzedazTowaryWlasny : SprzedazWlasny
    {
        /// <summary>
        /// Builds a new list on each call, so a caller that changes it does not affect later calls.
        /// </summary>
        public override List<string> getKategorieGrupowania()
        {
            return new List<string>() {
                "dokument",
                "pozycja_dokumentu",
                "towar"
            };
        }

        public SprzedazTowaryWlasny()
        {
                     // Registers one filter, sposob_wyliczania_nettovat, and then whole filter
                     // groups.
                     AddStandardFilter("sposob_wyliczania_nettovat");
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("towar");
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            // By the final statement, _DostepneFiltry must hold a dokument_typy entry whose
            // Settings is a MultiSelectFilterSettings, or the lookup or cast throws. That
            // statement limits the entry's choices to document types whose Id is in
            // TYPY_DOKUMENTOW.
            AddStandardFilterGroup("dokumentpozycja");
			((MultiSelectFilterSettings)_DostepneFiltry["dokument_typy"].Settings).Data = TypDokumentu.GetWszystkieTypy().Where(td => TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
        }


        /// <summary>
        /// Each line's gross is ROUND(quantity * gross price, 2), and VAT is taken out of gross as
        /// gross * rate / (100 + rate). For example, quantity 3 at 12.30 and rate 23 gives gross
        /// 36.90, VAT 36.90 * 23 / 123 = 6.90 and net 30.00.
        /// </summary>
        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            // Rounding happens per line before SUM, so each total equals the sum of rounded line
            // values. COALESCE turns the NULL that SUM returns over no rows into 0.
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2) - ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0),{DokladnoscObliczen}) as sprzedaz_netto");
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0),{DokladnoscObliczen}) as sprzedaz_vat");
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2)), 0),2) as sprzedaz_brutto");
            querybuilder.AppendSelect($"COALESCE(SUM(dop_ilosc), 0) as sprzedaz_ilosc");
            // Returns use the same formulas with dop_zwrot in place of dop_ilosc.
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2) - ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0),{DokladnoscObliczen}) as zwroty_netto");
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0),{DokladnoscObliczen}) as zwroty_vat");
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2)), 0),{DokladnoscObliczen}) as zwroty_brutto");
            querybuilder.AppendSelect($"COALESCE(SUM(dop_zwrot), 0) as zwroty_ilosc");
            // Differences subtract the returns sum from the sales sum, and each side is COALESCEd
            // on its own so that a missing side counts as 0. For example, net sales of 30.00 and
            // net returns of 10.00 give 20.00.
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2) - ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0) - COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2) - ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0),{DokladnoscObliczen}) as roznica_netto");
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0) - COALESCE(SUM(ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen})),0),{DokladnoscObliczen}) as roznica_vat");
            querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2)), 0) - COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2)), 0),{DokladnoscObliczen}) as roznica_brutto");
            querybuilder.AppendSelect($"COALESCE(SUM(dop_ilosc), 0) - COALESCE(SUM(dop_zwrot), 0) as roznica_ilosc");
        }
        /// <summary>
        /// VAT here is computed from each input row's gross and sta_wartosc, and the result is
        /// rounded only once, after summing. These totals can therefore differ by rounding from the
        /// per-line-rounded values of SelectFields.
        /// </summary>
        protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            querybuilder.AppendSelect($"ROUND(SUM(sprzedaz_brutto) - SUM(sprzedaz_brutto * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen})  as sprzedaz_netto");
            querybuilder.AppendSelect($"ROUND(SUM(sprzedaz_brutto * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as sprzedaz_vat");
            querybuilder.AppendSelect($"ROUND(SUM(sprzedaz_brutto),{DokladnoscObliczen}) as sprzedaz_brutto");
            // Sales, return and difference quantities are summed without a cast, so fractional
            // quantities are kept.
            querybuilder.AppendSelect($"SUM(sprzedaz_ilosc) as sprzedaz_ilosc");
            querybuilder.AppendSelect($"ROUND(SUM(zwroty_brutto) - SUM(zwroty_brutto * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as zwroty_netto");
            querybuilder.AppendSelect($"ROUND(SUM(zwroty_brutto * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as zwroty_vat");
            querybuilder.AppendSelect($"ROUND(SUM(zwroty_brutto),{DokladnoscObliczen}) as zwroty_brutto");
            querybuilder.AppendSelect($"SUM(zwroty_ilosc) as zwroty_ilosc");
            querybuilder.AppendSelect($"ROUND(SUM(roznica_brutto) - SUM(roznica_brutto * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as roznica_netto");
            querybuilder.AppendSelect($"ROUND(SUM(roznica_brutto * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as roznica_vat");
            querybuilder.AppendSelect($"ROUND(SUM(roznica_brutto),{DokladnoscObliczen}) as roznica_brutto");
            querybuilder.AppendSelect($"SUM(roznica_ilosc) as roznica_ilosc");
         }
        /// <summary>
        /// The INNER joins drop lines that have no matching product, VAT rate or document. The LEFT
        /// joins keep lines that lack a discount or party, leaving those columns NULL.
        /// </summary>
        protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
                    querybuilder.AppendFrom("t_dokumentypozycje");
            AppendStandardJoin(querybuilder, "towar", JOIN_TYPE.INNER, "dop_idtowaru = tow_id");
            // This join must stay because SelectFields reads t_stawkivat.sta_wartosc for every VAT
            // and net figure.
            querybuilder.AppendJoin($"INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            querybuilder.AppendJoin($"LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");
            AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, $"dop_iddokumentu = dok_id");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT, "");

        }
    }
}
