/*
 * Builds the SQL for a report of voucher-package sales and returns on document positions, on top
 * of the SprzedazWlasny base report. The constructor and getDostepneFiltry fill the filter option
 * lists. FromPart joins positions to their voucher-package rows, bon series, VAT rates, documents
 * and any requested dictionary values. SelectFields emits summed net, VAT, gross and count columns
 * for sales, returns and their difference, and SelectFieldsWyliczanie then re-derives net and VAT
 * from the gross sums of that first level. Every generated alias ends with the caller's sufix.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraPivotGrid;
using AlraRel.Tools;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Vouchery
{
    public class SprzedazPakietow : SprzedazWlasny
    {
        /// <summary>
        /// Returns the three grouping category keys this report offers, as a new list on each call.
        /// </summary>
        public override List<string> getKategorieGrupowania()
        {
            return new List<string>
            {
                "dokument",
                "pozycja_dokumentu",
                "pakietvoucherow"
            };
        }

        private bool requireBilety(FilterData filter)
        {
            return false;
        }

        /// <summary>
        /// Reloads the voucher-series option list on every call, so the choices reflect current
        /// data, then returns the base class's filter dictionary.
        /// </summary>
        public override Dictionary<string, FilterInformation> getDostepneFiltry()
        {
            var filterS_seria = _DostepneFiltry["vouchery_seria"].Settings as MultiSelectFilterSettings;
            var filter_bilet_seria = new DBFilterData();
            // The series lookup is restricted to the IdTypu value 3 only.
            filter_bilet_seria.Add("IdTypu[]", new int[] { 3 } );
            filterS_seria.Data = BonSeria.GetData(filter_bilet_seria).Cast<BaseObject>().ToList();

            return base.getDostepneFiltry();
        }

        /// <summary>
        /// The filter registration below must run before the dokument_typy lookup, which reads an
        /// entry from _DostepneFiltry.
        /// </summary>
        public SprzedazPakietow() : base()
        {
            AddStandardFilter("sposob_wyliczania_nettovat");
            AddStandardFilter("vouchery_seria");
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            AddStandardFilterGroup("dokumentpozycja");
            var filter_restrictions = _DostepneFiltry["dokument_typy"].Settings as MultiSelectFilterSettings;
            // Narrows the document-type filter options to the types whose Id appears in
            // TYPY_DOKUMENTOW.
            filter_restrictions.Data = TypDokumentu.GetWszystkieTypy().Where((TypDokumentu td) => TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
        }

        /// <summary>
        /// Appends twelve aggregate columns (netto, vat, brutto and ilosc for sprzedaz, zwroty and
        /// roznica), each aliased with sufix, so several column sets can sit in one query under
        /// distinct names.
        /// </summary>
        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            string whenStart = string.Empty;
            string whenConditionTen = string.Empty;
            string whenEnd = string.Empty;

            // With a non-empty warunek, each summed term is wrapped as CASE WHEN warunek THEN term
            // ELSE 0 END. Rows failing the condition add zero instead of being filtered out, so
            // other column sets in the same query still see them.
            if (warunek.Length > 0)
            {
                whenStart = "CASE WHEN " + warunek + " THEN ";
                whenEnd = " ELSE 0 END";
                whenConditionTen = " AND " + warunek;
            }



            if (requireBilety(filtr))
            {
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN dop_cenabrutto ELSE 0 END), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN 1 ELSE 0 END), 0) as sprzedaz_ilosc" + sufix);

                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + "THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN dop_cenabrutto ELSE 0 END), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN 1 ELSE 0 END), 0) as zwroty_ilosc" + sufix);

                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN dop_cenabrutto - ROUND( dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN dop_cenabrutto ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN dop_cenabrutto ELSE 0 END), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietysprzedane) " + whenConditionTen + " THEN 1 ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpv_pakietyzwrocone) " + whenConditionTen + " THEN 1 ELSE 0 END), 0) as roznica_ilosc" + sufix);
                return;
            }



            // VAT is taken out of the gross price: vat = brutto * rate / (100 + rate), rounded per
            // row to DokladnoscObliczen, and netto = brutto - vat. For example, quantity 2 at a
            // gross price of 123 with rate 23 gives brutto 246, vat 246*23/123 = 46 and netto 200.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + whenStart + "dpv_iloscsprzedanych * dop_cenabrutto - ROUND( dpv_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + whenEnd + "),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + whenStart + "dpv_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " + whenEnd + " , " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + whenStart + "dpv_iloscsprzedanych * dop_cenabrutto " + whenEnd + "), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            // COALESCE turns the NULL that SUM returns over no rows into 0, so empty groups show
            // zeros.
            querybuilder.AppendSelect("COALESCE(SUM(" + whenStart + "dpv_iloscsprzedanych" + whenEnd + "), 0) as sprzedaz_ilosc" + sufix);

            // Returns use the same formulas as sales, with dpv_ilosczwroconych in place of
            // dpv_iloscsprzedanych.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + whenStart + "dpv_ilosczwroconych * dop_cenabrutto - ROUND( dpv_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + whenEnd + "),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + whenStart + "dpv_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + whenEnd + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + whenStart + "dpv_ilosczwroconych * dop_cenabrutto" + whenEnd + "), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("COALESCE(SUM(" + whenStart + "dpv_ilosczwroconych" + whenEnd + "), 0) as zwroty_ilosc" + sufix);

            // The difference is computed from the two unrounded sums and rounded once. Sales netto
            // 200 and returns netto 100 give roznica_netto 100.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + whenStart + "dpv_iloscsprzedanych * dop_cenabrutto - ROUND( dpv_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + whenEnd + "),0) - COALESCE(SUM(" + whenStart + "dpv_ilosczwroconych * dop_cenabrutto - ROUND( dpv_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + whenEnd + "),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + whenStart + "dpv_iloscsprzedanych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + whenEnd + ", " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND(" + whenStart + " dpv_ilosczwroconych * dop_cenabrutto * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + whenEnd + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + whenStart + "dpv_iloscsprzedanych * dop_cenabrutto" + whenEnd + "), 0) - COALESCE(SUM(" + whenStart + "dpv_ilosczwroconych * dop_cenabrutto" + whenEnd + "), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
            // roznica_ilosc can be negative when more units were returned than sold within the
            // group.
            querybuilder.AppendSelect("COALESCE(SUM(" + whenStart + "dpv_iloscsprzedanych" + whenEnd + "), 0) - COALESCE(SUM(" + whenStart + "dpv_ilosczwroconych" + whenEnd + "), 0) as roznica_ilosc" + sufix);

        }

        /// <summary>
        /// Dodaje pola z informacjami do klauzuli select zapytania, ktore beda wykorzystane przy wyliczaniu wartosci
        /// </summary>
        /// <param name="querybuilder">
        /// Obiekt reprezentujacy zapytanie
        /// </param>
        /// <param name="filtr">
        /// Filtry uzytkownika
        /// </param>
        protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            // Works on the sufixed columns of the first-level query. Netto is gross minus VAT,
            // with the VAT share taken per row from that row's sta_wartosc and rounded only after
            // summing. Rows with brutto 123 at rate 23 and 108 at rate 8 give vat 23 + 8 = 31 and
            // netto 231 - 31 = 200.
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ") - SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ")," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            // The count sum is cast to INT so the column comes back as an integer rather than a
            // numeric sum.
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc" + sufix + ") ::INT as sprzedaz_ilosc" + sufix);

            // Returns are re-derived from zwroty_brutto the same way.
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ") - SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ")," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("SUM(zwroty_ilosc" + sufix + ") ::INT as zwroty_ilosc" + sufix);

            // The difference is re-derived from the already subtracted roznica_brutto, not from
            // the sales and returns columns, so it can differ from their difference by rounding.
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ") - SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ")," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
            // Unlike the other two counts, this one is cast to BIGINT.
            querybuilder.AppendSelect("SUM(roznica_ilosc" + sufix + ") ::BIGINT as roznica_ilosc" + sufix);
        }

        protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // The base table is document positions, and every aggregate in SelectFields sums over
            // these rows.
            querybuilder.AppendFrom("t_dokumentypozycje");

            // An inner join, so positions with no voucher-package row are left out. A position
            // with several package rows appears once per row and is summed once per row.
            querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjepakietyvoucherow ON dpv_idpozycjidokumentu = dop_id");
            querybuilder.AppendJoin("INNER JOIN t_bonyserie on dpv_idseriibonu = bos_id");
            // Each grouping field named seriabonow_slownik_N asks for the values of dictionary N
            // for the bon series. Names whose suffix does not parse as an int are skipped.
            foreach (string p in PolaGrupowania.Where((string p) => p.StartsWith("seriabonow_slownik_")))
            {
                int num2 = 0;

                if (int.TryParse(p.Replace("seriabonow_slownik_", string.Empty), out num2))
                {
                    // For seriabonow_slownik_7, this joins dictionary 7's values as alias
                    // seriabonow_slownik_7. A value matches when the series JSON under key '7'
                    // contains its slw_id as JSONB. If that key holds an array of several ids, the
                    // row is repeated once per matching value. It is a left join, so series with
                    // no value keep their rows.
                    querybuilder.AppendJoin("LEFT JOIN\r\n                                (\r\n                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci \r\n                                  where slw_idslownika  = " + num2 + "\r\n                                ) seriabonow_slownik_" + num2 + " ON bos_wartoscislownikow->'" + num2 + "' @> seriabonow_slownik_" + num2 + ".slw_id::TEXT::JSONB");

                }



            }
            // An inner join, so positions without a matching VAT rate drop out. sta_wartosc from
            // this table feeds every VAT expression in SelectFields.
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            // A left join, so positions without a discount keep their rows.
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");
            // Each position is tied to its document through dop_iddokumentu. The contractor,
            // recipient and client joins that follow are left joins, so documents lacking them are
            // kept.
            AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT);

        }
    }
}
