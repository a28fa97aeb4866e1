/*
 * Builds the SQL for a gross-to-net sales report on document positions. Each position's gross
 * value is quantity times gross unit price. VAT is carved out of that gross value by the
 * position's rate, and net is gross minus VAT. Returned quantities go through the same formulas,
 * and a difference block subtracts returns from sales. The base class's GetSQLQuery calls
 * SelectFields and FromPart, and calls SelectFieldsWyliczanie only when VAT is to be computed from
 * summed gross per rate.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
    public class SprzedazCalkowitaWlasny : SprzedazWlasny
    {
        /// <summary>
        /// Only the "dokument" and "pozycja_dokumentu" categories are offered as grouping choices
        /// for this report.
        /// </summary>
        public override List<string> getKategorieGrupowania()
        {
            return new List<string>() { "dokument", "pozycja_dokumentu" };
        }

        /// <summary>
        /// Registers the calculation-method filter and the document, buyer and position filter
        /// groups. It then narrows the "dokument_typy" multi-select to the type ids in
        /// SprzedazWlasny.TYPY_DOKUMENTOW, so users cannot pick a type that WherePart would filter
        /// out anyway.
        /// </summary>
        public SprzedazCalkowitaWlasny()
            : base()
        {
            AddStandardFilter("sposob_wyliczania_nettovat");
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("nabywca");
            AddStandardFilterGroup("dokumentpozycja");

            (_DostepneFiltry["dokument_typy"].Settings as MultiSelectFilterSettings).Data = TypDokumentu.GetWszystkieTypy()
                .Where(td => SprzedazWlasny.TYPY_DOKUMENTOW.Contains(td.Id))
                .Cast<BaseObject>()
                .ToList();
        }

        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            // Per position, gross = ROUND(qty * gross price, 2) and VAT = ROUND(gross * rate /
            // (100 + rate), DokladnoscObliczen); net is their difference. Example: qty 3, price
            // 12.30, rate 23 gives gross 36.90, VAT 36.90 * 23 / 123 = 6.90 and net 30.00.
            // COALESCE makes an empty group sum to 0 rather than NULL.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2) - ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_netto");
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_vat");
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2)), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto");
            querybuilder.AppendSelect("COALESCE(SUM(dop_ilosc), 0) as sprzedaz_ilosc");

            // The same three formulas as the sales block, applied to dop_zwrot instead of
            // dop_ilosc, so returns are valued at the position's gross unit price.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2) - ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as zwroty_netto");
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as zwroty_vat");
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2)), 0)," + DokladnoscObliczen + ") as zwroty_brutto");
            querybuilder.AppendSelect("COALESCE(SUM(dop_zwrot), 0) as zwroty_ilosc");

            // Sales minus returns is worked out from the two separately summed and COALESCEd
            // expressions and rounded only once at the end. A group with sales but no returns
            // therefore still yields the full sales figure instead of NULL.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2) - ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2) - ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_netto");
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( ROUND(dop_ilosc * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND( ROUND(dop_zwrot * dop_cenabrutto,2) * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat");
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(dop_ilosc * dop_cenabrutto,2)), 0) - COALESCE(SUM(ROUND(dop_zwrot * dop_cenabrutto,2)), 0)," + DokladnoscObliczen + ") as roznica_brutto");
            querybuilder.AppendSelect("COALESCE(SUM(dop_ilosc), 0) - COALESCE(SUM(dop_zwrot), 0) as roznica_ilosc");
        }

        protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            // Used only in the outer query of the computed mode. Each inner row holds the gross
            // total for one VAT rate, so VAT is derived once from that summed gross rather than
            // position by position. The inner query's own net and VAT columns are not read here.
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto) - SUM(sprzedaz_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as sprzedaz_netto");
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat");
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto)," + DokladnoscObliczen + ") as sprzedaz_brutto");
            // Quantities are summed and cast to NUMERIC so they come out as decimals, matching the
            // decimal quantity columns.
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc) ::NUMERIC as sprzedaz_ilosc");

            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto) - SUM(zwroty_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto");
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat");
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto)," + DokladnoscObliczen + ") as zwroty_brutto");
            querybuilder.AppendSelect("SUM(zwroty_ilosc) ::NUMERIC as zwroty_ilosc");

            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto) - SUM(roznica_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto");
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat");
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto)," + DokladnoscObliczen + ") as roznica_brutto");
            querybuilder.AppendSelect("SUM(roznica_ilosc) ::NUMERIC as roznica_ilosc");
        }

        protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Rows start from document positions, so every figure is built line by line and not
            // from document totals.
            querybuilder.AppendFrom("t_dokumentypozycje");

            // The INNER join drops any position whose VAT rate id has no match, because the net
            // and VAT formulas need sta_wartosc.
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");

            // The document join is INNER with an explicit position-to-document condition, so
            // positions without a document are excluded. The party joins that follow are LEFT, so
            // a document missing one of those parties still counts.
            AppendStandardJoin(querybuilder, "dokument", KlasaRaportuBase.JOIN_TYPE.INNER, "dok_id = dop_iddokumentu");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", KlasaRaportuBase.JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_odbiorca", KlasaRaportuBase.JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_klient", KlasaRaportuBase.JOIN_TYPE.LEFT, "");
        }
    }
}
