/*
 * Builds a report of voucher sales and returns on top of the own-sales report it inherits from.
 * The constructor registers the filters and filter groups the report offers, and getDostepneFiltry
 * refills the voucher-series choice list before handing back the base filter set. The SQL is
 * assembled through overridden hooks that share one DBQueryBuilder. FromPart joins document lines
 * to their voucher rows, series, VAT rates and document parties. SelectFields emits sums for
 * sales, returns and their difference, and SelectFieldsWyliczanie re-aggregates those same columns
 * from their gross amounts.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Vouchery
{
    public class SprzedazVoucheryWlasny : Sprzedaz.SprzedazWlasny
    {
        /// <summary>
        /// Returns a new list on every call, so a caller that edits it does not change what later
        /// calls get.
        /// </summary>
        public override List<string> getKategorieGrupowania()
        {
            return new List<string>()
            {
                "dokument",
                "pozycja_dokumentu",
                "bon"
            };
        }


        private bool requireBilety(FilterData filter)
        {
            return false;
        }

        /// <summary>
        /// Reloads the series list from the database each time the filters are requested, limited
        /// to the type id in the filter. The settings object is changed in place, so the base
        /// result carries the new data. This needs the constructor to have registered
        /// "vouchery_seria" with MultiSelectFilterSettings; otherwise the lookup throws, or the
        /// cast yields null and the assignment throws.
        /// </summary>
        public override Dictionary<string, FilterInformation> getDostepneFiltry()
        {
            MultiSelectFilterSettings settings = _DostepneFiltry["vouchery_seria"].Settings as MultiSelectFilterSettings;
            var filtr = new DBFilterData();
            filtr.Add("IdTypu[]", new int[] { 2 });//Vouchery
            settings.Data = BonSeria.GetData(filtr).Cast<BaseObject>().ToList();

            return base.getDostepneFiltry();
        }
        /// <summary>
        /// Order matters here: the indexer on "dokument_typy" after these calls needs that entry to
        /// exist by then, or it throws KeyNotFoundException.
        /// </summary>
        public SprzedazVoucheryWlasny()
        {

            AddStandardFilter("sposob_wyliczania_nettovat");
            AddStandardFilter("vouchery_seria");
            AddStandardFilter("seriabonow_text_search");
            AddStandardFilter("seriabonow_slowniki");
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            AddStandardFilterGroup("dokumentpozycja");
            (_DostepneFiltry["dokument_typy"].Settings as MultiSelectFilterSettings).Data = TypDokumentu.GetWszystkieTypy().Where(td => TYPY_DOKUMENTOW.Contains( td.Id)).Cast<BaseObject>().ToList() ;
        }

        /// <summary>
        /// warunek is an optional SQL condition that restricts which rows count toward every
        /// column, and every column alias ends with sufix.
        /// </summary>
        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            string warunekcase = string.Empty;
            string warunekand = string.Empty;
            string warunekelsers = string.Empty;
            // With an empty condition the three wrappers stay empty and every joined row counts.
            // With a condition such as x > 0, each summed term becomes CASE WHEN x > 0 THEN term
            // ELSE 0 END.
            if (warunek.Length  > 0)
            {
                warunekcase = $"CASE WHEN {warunek} THEN ";
                warunekelsers = " ELSE 0 END";
                warunekand = " AND " + warunek;
            }
            if (requireBilety(filtr))
            {
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}) ELSE 0 END),0),{DokladnoscObliczen}) as sprzedaz_netto{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, {DokladnoscObliczen}) ),0),{DokladnoscObliczen}) as sprzedaz_vat{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN dop_cenabrutto ELSE 0 END), 0),{DokladnoscObliczen}) as sprzedaz_brutto{sufix}");
                querybuilder.AppendSelect($"COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN 1 ELSE 0 END), 0) as sprzedaz_ilosc{sufix}");

                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand}THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , {DokladnoscObliczen}) ELSE 0 END),0),{DokladnoscObliczen}) as zwroty_netto{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, {DokladnoscObliczen}) ),0),{DokladnoscObliczen}) as zwroty_vat{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN dop_cenabrutto ELSE 0 END), 0),{DokladnoscObliczen}) as zwroty_brutto{sufix}");
                querybuilder.AppendSelect($"COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN 1 ELSE 0 END), 0) as zwroty_ilosc{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}) ELSE 0 END),0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}) ELSE 0 END),0),{DokladnoscObliczen}) as roznica_netto{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, {DokladnoscObliczen})),0) - COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, {DokladnoscObliczen})),0),{DokladnoscObliczen}) as roznica_vat{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN dop_cenabrutto ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN dop_cenabrutto ELSE 0 END), 0),{DokladnoscObliczen}) as roznica_brutto{sufix}");
                querybuilder.AppendSelect($"COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonysprzedane) {warunekand} THEN 1 ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpo_bonyzwrocone) {warunekand} THEN 1 ELSE 0 END), 0) as roznica_ilosc{sufix}");
            }
            else
            {
                // Net is gross minus the VAT contained in gross, where VAT is gross * rate / (100
                // + rate), rounded per row to DokladnoscObliczen. Example: 2 sold at 61.50 with a
                // rate of 23 gives gross 123.00, VAT 123 * 23 / 123 = 23.00 and net 100.00.
                // COALESCE turns a group with no matching rows into 0 instead of NULL.
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM({warunekcase}dpo_iloscsprzedanych * dop_cenabrutto - ROUND( dpo_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}){warunekelsers}),0),{DokladnoscObliczen}) as sprzedaz_netto{sufix}");
                // VAT is rounded per row before summing, the same way the net column subtracts it.
                // The summed net plus the summed VAT therefore equals the summed gross before the
                // outer rounding.
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( {warunekcase}dpo_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) {warunekelsers} , {DokladnoscObliczen})),0),{DokladnoscObliczen}) as sprzedaz_vat{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM({warunekcase}dpo_iloscsprzedanych * dop_cenabrutto {warunekelsers}), 0),{DokladnoscObliczen}) as sprzedaz_brutto{sufix}");
                // Quantities are summed as they are, with no rounding.
                querybuilder.AppendSelect($"COALESCE(SUM({warunekcase}dpo_iloscsprzedanych{warunekelsers}), 0) as sprzedaz_ilosc{sufix}");

                // The returns columns repeat the sales formulas with the returned quantity in
                // place of the sold one.
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM({warunekcase}dpo_ilosczwroconych * dop_cenabrutto - ROUND( dpo_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}){warunekelsers}),0),{DokladnoscObliczen}) as zwroty_netto{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( {warunekcase}dpo_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc){warunekelsers}, {DokladnoscObliczen})),0),{DokladnoscObliczen}) as zwroty_vat{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM({warunekcase}dpo_ilosczwroconych * dop_cenabrutto{warunekelsers}), 0),{DokladnoscObliczen}) as zwroty_brutto{sufix}");
                querybuilder.AppendSelect($"COALESCE(SUM({warunekcase}dpo_ilosczwroconych{warunekelsers}), 0) as zwroty_ilosc{sufix}");

                // Each difference is built as the sales sum minus the returns sum, each wrapped in
                // its own COALESCE. A group with no returns therefore shows its sales values
                // rather than NULL.
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM({warunekcase}dpo_iloscsprzedanych * dop_cenabrutto - ROUND( dpo_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}){warunekelsers}),0) - COALESCE(SUM({warunekcase}dpo_ilosczwroconych * dop_cenabrutto - ROUND( dpo_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), {DokladnoscObliczen}){warunekelsers}),0),{DokladnoscObliczen}) as roznica_netto{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM(ROUND( {warunekcase}dpo_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc){warunekelsers}, {DokladnoscObliczen})),0) - COALESCE(SUM(ROUND({warunekcase} dpo_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc){warunekelsers}, {DokladnoscObliczen})),0),{DokladnoscObliczen}) as roznica_vat{sufix}");
                querybuilder.AppendSelect($"ROUND(COALESCE(SUM({warunekcase}dpo_iloscsprzedanych * dop_cenabrutto{warunekelsers}), 0) - COALESCE(SUM({warunekcase}dpo_ilosczwroconych * dop_cenabrutto{warunekelsers}), 0),{DokladnoscObliczen}) as roznica_brutto{sufix}");
                // The quantity difference can be negative when more was returned than sold in the
                // group.
                querybuilder.AppendSelect($"COALESCE(SUM({warunekcase}dpo_iloscsprzedanych{warunekelsers}), 0) - COALESCE(SUM({warunekcase}dpo_ilosczwroconych{warunekelsers}), 0) as roznica_ilosc{sufix}");
            }

        }
         /// <summary>
         /// Reads the sprzedaz, zwroty and roznica columns together with sta_wartosc from the
         /// query's source rather than from base tables. Unlike SelectFields, VAT here is taken
         /// from the summed gross without per-row rounding, and net is total gross minus total VAT,
         /// so only the final figures are rounded.
         /// </summary>
         protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
      {
            // Example at two decimal places: gross 123 at rate 23 plus gross 10 at rate 8 gives
            // VAT 23 + 0.7407 = 23.7407, shown as 23.74, and net 133 - 23.7407 = 109.2593, shown
            // as 109.26.
            querybuilder.AppendSelect($"ROUND(SUM(sprzedaz_brutto{sufix}) - SUM(sprzedaz_brutto{sufix} * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen})  as sprzedaz_netto{sufix}");
            querybuilder.AppendSelect($"ROUND(SUM(sprzedaz_brutto{sufix} * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as sprzedaz_vat{sufix}");
            querybuilder.AppendSelect($"ROUND(SUM(sprzedaz_brutto{sufix}),{DokladnoscObliczen}) as sprzedaz_brutto{sufix}");
            // Sales and return quantities are cast to INT, while the difference below is cast to
            // BIGINT.
            querybuilder.AppendSelect($"SUM(sprzedaz_ilosc{sufix}) ::INT as sprzedaz_ilosc{sufix}");

            querybuilder.AppendSelect($"ROUND(SUM(zwroty_brutto{sufix}) - SUM(zwroty_brutto{sufix} * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as zwroty_netto{sufix}");
            querybuilder.AppendSelect($"ROUND(SUM(zwroty_brutto{sufix} * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as zwroty_vat{sufix}");
            querybuilder.AppendSelect($"ROUND(SUM(zwroty_brutto{sufix}),{DokladnoscObliczen}) as zwroty_brutto{sufix}");
            querybuilder.AppendSelect($"SUM(zwroty_ilosc{sufix}) ::INT as zwroty_ilosc{sufix}");

            querybuilder.AppendSelect($"ROUND(SUM(roznica_brutto{sufix}) - SUM(roznica_brutto{sufix} * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as roznica_netto{sufix}");
            querybuilder.AppendSelect($"ROUND(SUM(roznica_brutto{sufix} * sta_wartosc / (100 + sta_wartosc)),{DokladnoscObliczen}) as roznica_vat{sufix}");
            querybuilder.AppendSelect($"ROUND(SUM(roznica_brutto{sufix}),{DokladnoscObliczen}) as roznica_brutto{sufix}");
            querybuilder.AppendSelect($"SUM(roznica_ilosc{sufix}) ::BIGINT as roznica_ilosc{sufix}");
        }

        /// <summary>
        /// Starts from document lines and inner-joins their voucher rows, so a line with no voucher
        /// row drops out of the report.
        /// </summary>
        protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_dokumentypozycje");
            querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjebony ON dpo_idpozycjidokumentu = dop_id");
            if (requireBilety(filtr))
            {
                querybuilder.AppendJoin("INNER JOIN t_bony ON bon_id =ANY(dpo_bonysprzedane) OR bil_id=ANY(dpo_bonyzwrocone)");
            }
            // The series join supplies bos_wartoscislownikow, which the dictionary joins below
            // read.
            querybuilder.AppendJoin("INNER JOIN t_bonyserie on dpo_idseriibonu = bos_id");
            // Each grouping field named bon_slownik_<n> adds one left join on the values of
            // dictionary n, aliased seriabonow_slownik_<n>. For example, bon_slownik_7 keeps rows
            // where the series' JSONB entry under key '7' contains the value's slw_id. A suffix
            // that does not parse as an int adds no join, and because the id is parsed as an int,
            // only a number is placed into the SQL text. The left join keeps series that have no
            // value in that dictionary.
            foreach (var slownikbony in PolaGrupowania.Where(p => p.StartsWith("bon_slownik_")))
            {
                int idslownika = 0;
                if (int.TryParse(slownikbony.Replace("bon_slownik_", string.Empty), out idslownika))
                {
                    querybuilder.AppendJoin($@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = {idslownika}
                                ) seriabonow_slownik_{idslownika} ON bos_wartoscislownikow->'{idslownika}' @> seriabonow_slownik_{idslownika}.slw_id::TEXT::JSONB");
                }
            }
            // The VAT rate join is inner because every amount formula uses sta_wartosc, so a line
            // with no matching rate is excluded.
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");
            // The document join is inner and carries its own condition. The party joins are left
            // joins and pass no condition of their own, so documents without a buyer, recipient or
            // client stay in the report.
            AppendStandardJoin(querybuilder, "dokument", KlasaRaportuBase.JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", KlasaRaportuBase.JOIN_TYPE.LEFT, string.Empty);
            AppendStandardJoin(querybuilder, "dokument_odbiorca", KlasaRaportuBase.JOIN_TYPE.LEFT, string.Empty);
            AppendStandardJoin(querybuilder, "dokument_klient", KlasaRaportuBase.JOIN_TYPE.LEFT, string.Empty);
        }
    }
}
