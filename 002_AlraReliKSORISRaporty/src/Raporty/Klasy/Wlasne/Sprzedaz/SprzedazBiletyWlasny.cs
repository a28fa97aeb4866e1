/*
 * Builds the SQL for a sales report over ticket document positions, giving net, VAT, gross and
 * quantity for sales, for returns and for their difference. requireBilety chooses between two
 * query shapes. When a ticket-level grouping field or ticket filter is present, FromPart joins
 * individual tickets and SelectFields prices each ticket. Otherwise SelectFields multiplies the
 * stored sold and returned quantities by the unit price. Both methods call requireBilety on the
 * same filter, so the select list and the joins always agree. SelectFieldsWyliczanie re-aggregates
 * columns that were already produced under these names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{

    public class SprzedazBiletyWlasny : SprzedazWlasny
    {
        /// <summary>
        /// Adds ticket-level categories to the document and reservation ones. Any field from the
        /// ticket-level categories switches the query into per-ticket mode through requireBilety.
        /// </summary>
        public override List<string> getKategorieGrupowania()
        {
            return new List<string>() { "dokument", "dokument_termin", "rezerwacja", "pozycja_dokumentu", "pozycja_dokumentu_bilet", "bilet", "bilet_uczestnik", "termin", "abonament", "bilet_kartarabatowa", "bilet_kartaportmonetka" };
        }

        /// <summary>
        /// Grouping fields come from pola_grupowania, or from pola_grupowania_pivot when the first
        /// is absent. The result is true if any of them is a key in PoleGrupowania.DostepnePola
        /// whose category is bilet, abonament, bilet_uczestnik, bilet_kartarabatowa or
        /// bilet_kartaportmonetka. It is also true if any of the five listed filter keys is
        /// present, whatever its value. Example: grouping only by dokument with none of those keys
        /// gives false.
        /// </summary>
        protected bool requireBilety(FilterData filter)
        {
            var pola_grupowania = new List<string>();
            if (filter.DBParams.GetStringListToObject("pola_grupowania") != null)
            {
                pola_grupowania = filter.DBParams.GetStringListToObject("pola_grupowania");
            }
            else
            {
                pola_grupowania = filter.DBParams.GetStringListToObject("pola_grupowania_pivot");
            }
            if (PoleGrupowania.DostepnePola.ToList().Where(pg => pg.Value.Kategoria == "bilet" || pg.Value.Kategoria == "abonament" || pg.Value.Kategoria == "bilet_uczestnik" || pg.Value.Kategoria == "bilet_kartarabatowa" || pg.Value.Kategoria == "bilet_kartaportmonetka").Select(pg => pg.Key).Intersect(pola_grupowania).Count() > 0
                || filter.DBParams.ContainsKey("bilet_kartarabatowa_kategoria")
                || filter.DBParams.ContainsKey("bilet_kartarabatowa_numer")
                || filter.DBParams.ContainsKey("bilet_kartaportmonetka_kategoria")
                || filter.DBParams.ContainsKey("bilet_kartaportmonetka_numer")
                || filter.DBParams.ContainsKey("bilety_statusy"))
            {
                return true;
            }
            return false;

        }

        public override Dictionary<string, FilterInformation> getDostepneFiltry()
        {
            return base.getDostepneFiltry();
        }

        public SprzedazBiletyWlasny() : base()
        {
            AddStandardFilter("sposob_wyliczania_nettovat");
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("terminy");
            AddStandardFilterGroup("pozycjacennika");
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            AddStandardFilterGroup("dokumentpozycja");
            AddStandardFilterGroup("rezerwacja");
            AddStandardFilterGroup("rezerwacjanabywca");
            AddStandardFilterGroup("rezerwacjaodbiorca");
            AddStandardFilterGroup("biletkartarabatowa");
            AddStandardFilter("cena_z_grupy_biletow");
            AddStandardFilter("bilety_statusy");
            // The distributor-price filter is added but made optional and not always shown; a
            // value of 2 switches pricing in SelectFields.
            var cenadystrybutora = AddStandardFilter("dystrybutorzy_cena");
            ((cenadystrybutora.Settings as ComboFilterSettings)).Required = false;
            ((cenadystrybutora.Settings as ComboFilterSettings)).AlwaysVisible = false;
            ((_DostepneFiltry["dokument_typy"].Settings) as MultiSelectFilterSettings).Data = TypDokumentu.GetWszystkieTypy().Where(td => SprzedazWlasny.TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
        }

        /// <summary>
        /// Appends twelve measures: net, VAT, gross and quantity for sprzedaz, zwroty and roznica
        /// (sales minus returns). Every alias ends in sufix, so the same method can emit several
        /// column sets. A non-empty warunek limits which rows contribute. Money values are rounded
        /// to DokladnoscObliczen places after summing.
        /// </summary>
        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            var _warunek = String.Empty;
            var dodatkowy_prefix = String.Empty;
            var dodatkowy_sufix = String.Empty;
            // The unit price is built in layers: the position's gross price, optionally replaced
            // by the distributor price, then optionally by cpb_wartosc. Each later choice wraps
            // the earlier one as a COALESCE fallback.
            var cena_body = "dop_cenabrutto" ;
            // The distributor price applies only when the parameter is present and equals 2. A
            // null cpo_cenadystrybutor falls back to dop_cenabrutto.
            if (filtr.DBParams.ContainsKey("dystrybutorzy_cena") && filtr.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2)
            {
                cena_body = "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)";
            }

            if (filtr.DBParams.ContainsKey("cena_z_grupy_biletow") && filtr.DBParams.GetInteger("cena_z_grupy_biletow", 0) == 1)
            {
                // This pricing mode needs one of the two pozycja_dokumentu_bilet_grupa_biletow
                // grouping fields, otherwise the report stops with iKsorisException. Only
                // pola_grupowania is checked, not the pivot list. With the distributor price also
                // on, the price becomes COALESCE(cpb_wartosc,
                // COALESCE(cpo_cenadystrybutor,dop_cenabrutto)).
                var polagr = filtr.DBParams.GetStringListToObject("pola_grupowania");
                if (!polagr.Contains("pozycja_dokumentu_bilet_grupa_biletow") && !polagr.Contains("pozycja_dokumentu_bilet_grupa_biletow_z_cena")) {
                    throw new iKsorisException("Obliczenia wg cen z grupy biletów wymagają pola grupowania Grupa biletów");
                }
                cena_body = " COALESCE(cpb_wartosc,"+ cena_body+")";
            }

            // The condition takes two forms. In the per-position branch it wraps each summed term
            // in CASE WHEN ... THEN ... ELSE 0 END; in the per-ticket branch it becomes an extra
            // AND inside the ticket test. Either way, rows that fail it add zero instead of being
            // dropped.
            if (warunek.Length > 0)
            {
                dodatkowy_prefix = "CASE WHEN " + warunek + " THEN ";
                dodatkowy_sufix = " ELSE 0 END";
                _warunek = " AND " + warunek;
            }
            // FromPart joins one t_bilety row per ticket found in either array. Each row adds its
            // price to sales when its id is in dpb_biletysprzedane, and to returns when it is in
            // dpb_biletyzwrocone. VAT is taken per ticket as price * rate / (100 + rate) and
            // rounded; net is the price minus that rounded VAT. Example: gross 123 at rate 23
            // gives VAT 123*23/123 = 23 and net 100.
            if (requireBilety(filtr))
            {
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN "+cena_body+" - ROUND( " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN "+cena_body+" ELSE 0 END), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN 1 ELSE 0 END), 0) as sprzedaz_ilosc" + sufix);

                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " +_warunek+" THEN "+ cena_body + " - ROUND( "+cena_body+" * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN " + cena_body + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN 1 ELSE 0 END), 0) as zwroty_ilosc" + sufix);

                // Each difference is the sold sum minus the returned sum of the same per-ticket
                // expression, then rounded once. COALESCE makes a side with no matching tickets
                // count as 0.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN " + cena_body + " - ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ELSE 0 END),0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN " + cena_body + " - ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, "+DokladnoscObliczen+")),0) - COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) "+_warunek+" THEN " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " +DokladnoscObliczen+")),0)," +DokladnoscObliczen+ ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN " + cena_body + " ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN " + cena_body + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);

                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + _warunek + " THEN 1 ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + _warunek + " THEN 1 ELSE 0 END), 0) as roznica_ilosc" + sufix);

                // Returns early so the quantity-based columns below are not added. With tickets
                // joined, each position row repeats once per matching ticket, and summing
                // dpb_iloscsprzedanych over those repeats would inflate the totals.
                return;
            }


            // Each position-ticket row contributes its stored quantity times the unit price. VAT
            // is extracted from that product and rounded per row, and net is the product minus
            // that rounded VAT. Example: 3 sold at 12.30 with rate 23 gives gross 36.90, VAT
            // 36.90*23/123 = 6.90 and net 30.00.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + dodatkowy_prefix + "dpb_iloscsprzedanych * " + cena_body + " - ROUND( dpb_iloscsprzedanych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + dodatkowy_sufix + "),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + dodatkowy_prefix + "dpb_iloscsprzedanych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) "+dodatkowy_sufix+" , " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + dodatkowy_prefix + "dpb_iloscsprzedanych * " + cena_body + " " + dodatkowy_sufix + "), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            querybuilder.AppendSelect("COALESCE(SUM(" + dodatkowy_prefix + "dpb_iloscsprzedanych"  + dodatkowy_sufix + "), 0) as sprzedaz_ilosc" + sufix);

            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + dodatkowy_prefix + "dpb_ilosczwroconych * " + cena_body + " - ROUND( dpb_ilosczwroconych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + dodatkowy_sufix + "),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + dodatkowy_prefix + "dpb_ilosczwroconych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" +dodatkowy_sufix+", "+DokladnoscObliczen+")),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + dodatkowy_prefix + "dpb_ilosczwroconych * " + cena_body + string.Empty + dodatkowy_sufix + "), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("COALESCE(SUM(" + dodatkowy_prefix + "dpb_ilosczwroconych"  + dodatkowy_sufix+ "), 0) as zwroty_ilosc" + sufix);

            // The returned sum is subtracted from the sold sum, and COALESCE turns a side with no
            // rows into 0. So a group with sales only shows roznica equal to sprzedaz.
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + dodatkowy_prefix + "dpb_iloscsprzedanych * " + cena_body + " - ROUND( dpb_iloscsprzedanych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")"+ dodatkowy_sufix + "),0) - COALESCE(SUM(" + dodatkowy_prefix + "dpb_ilosczwroconych * " + cena_body + " - ROUND( dpb_ilosczwroconych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + dodatkowy_sufix + "),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + dodatkowy_prefix + "dpb_iloscsprzedanych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)"+dodatkowy_sufix+", "+DokladnoscObliczen+")),0) - COALESCE(SUM(ROUND(" + dodatkowy_prefix + " dpb_ilosczwroconych * " + cena_body + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" +dodatkowy_sufix+", "+DokladnoscObliczen+")),0)," +DokladnoscObliczen+ ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + dodatkowy_prefix + "dpb_iloscsprzedanych * " + cena_body + string.Empty + dodatkowy_sufix + "), 0) - COALESCE(SUM(" + dodatkowy_prefix + "dpb_ilosczwroconych * " + cena_body + string.Empty + dodatkowy_sufix + "), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);

            querybuilder.AppendSelect("COALESCE(SUM(" + dodatkowy_prefix + "dpb_iloscsprzedanych"  + dodatkowy_sufix+ "), 0) - COALESCE(SUM(" + dodatkowy_prefix + "dpb_ilosczwroconych"  + dodatkowy_sufix + "), 0) as roznica_ilosc" + sufix);
        }


        /// <summary>
        /// Reads sprzedaz_, zwroty_ and roznica_ columns carrying sufix, together with sta_wartosc,
        /// from its source rows. Unlike SelectFields, it sums the unrounded VAT of each gross value
        /// and rounds only the total, so results can differ from SelectFields by rounding. Example:
        /// gross rows 12.30 and 24.60 at rate 23 give VAT ROUND(2.30 + 4.60) = 6.90 and net 30.00.
        /// </summary>
        protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ") - SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ")," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc" + sufix + ") ::INT as sprzedaz_ilosc" + sufix);

            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ") - SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ")," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("SUM(zwroty_ilosc" + sufix + ") ::INT as zwroty_ilosc" + sufix);

            // Difference VAT and net come from roznica_brutto alone, not from subtracting the
            // returns VAT from the sales VAT.
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ") - SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ")," + DokladnoscObliczen + ") as roznica_brutto" + sufix);

            querybuilder.AppendSelect("SUM(roznica_ilosc" + sufix + ") ::BIGINT as roznica_ilosc" + sufix);
        }

        /// <summary>
        /// Tables are added in dependency order: positions and ticket positions first, then
        /// tickets, seat groups and seats when requireBilety is true, then the VAT rate, term,
        /// price-list position and document, and finally the optional joins. Each INNER JOIN drops
        /// rows without a match. Positions lacking a VAT rate, term, price-list position or
        /// document, and tickets lacking a seat group or seat, are left out.
        /// </summary>
        protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_dokumentypozycje");
            querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            if (requireBilety(filtr))
            {
                // The OR gives one row per ticket listed in either array. A ticket in both arrays
                // still yields a single row, which SelectFields counts in both sales and returns.
                querybuilder.AppendJoin("INNER JOIN t_bilety ON bil_id =ANY(dpb_biletysprzedane) OR bil_id=ANY(dpb_biletyzwrocone)");
                querybuilder.AppendJoin("INNER JOIN t_grupymiejsc on bil_idgrupymiejsc = gmi_id");
                querybuilder.AppendJoin("INNER JOIN t_miejsca on bil_idmiejsca = mie_id");
            }
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");


            AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.INNER, "dpb_idterminu = ter_id");
            AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.INNER, "cpo_id = dop_idpozycjicennika");
            AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");

            // The LEFT join keeps positions whose dop_idrabatu has no match in t_rabaty.
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");

            // These joins read bil_ and mie_ columns, so they rely on the ticket joins added
            // earlier under the same requireBilety test.
            if (requireBilety(filtr)) {
                querybuilder.AppendJoin("LEFT JOIN t_sektory on mie_idsektora = sek_id");
                AppendStandardJoin(querybuilder, "bilet_uczestnik", JOIN_TYPE.LEFT);
                querybuilder.AppendJoin("LEFT JOIN t_karnety ON kar_id = bil_idkarnetu");
                querybuilder.AppendJoin("LEFT JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id");
                // t_kartyklienta and its categories are joined twice under separate aliases. The
                // biletkartarabatowa pair joins through bil_idkartyrabatowej and the
                // biletkartaportmonetka pair through bil_idkartyklienta, so each pair can be
                // filtered or grouped on its own.
                querybuilder.AppendJoin("LEFT JOIN t_kartyklienta biletkartarabatowa ON bil_idkartyrabatowej = biletkartarabatowa.kkl_id");
                querybuilder.AppendJoin("LEFT JOIN t_kartyklientakategorie biletkartarabatowakategoria ON biletkartarabatowa.kkl_idkategorii = biletkartarabatowakategoria.kkk_id");
                querybuilder.AppendJoin("LEFT JOIN t_kartyklienta biletkartaportmonetka ON bil_idkartyklienta = biletkartaportmonetka.kkl_id");
                querybuilder.AppendJoin("LEFT JOIN t_kartyklientakategorie biletkartaportmonetkakategoria ON biletkartaportmonetka.kkl_idkategorii = biletkartaportmonetkakategoria.kkk_id");

            }

            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT);

            // The reservation joins are LEFT, so positions with no matching dpb_idrezerwacji still
            // appear.
            AppendStandardJoin(querybuilder, "rezerwacja", JOIN_TYPE.LEFT, "rez_id = dpb_idrezerwacji");
            AppendStandardJoin(querybuilder, "rezerwacja_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "rezerwacja_klient", JOIN_TYPE.LEFT);
        }

    }
}
