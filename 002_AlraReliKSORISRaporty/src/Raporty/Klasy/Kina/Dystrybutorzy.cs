/*
 * Builds a cinema distributor report. One grouped SQL query sums sold and returned tickets, with a
 * net/VAT/gross split, per event group, organiser set, event, venue, screening or day, and price
 * label. GenerateReport calls GetDaneGlowne with 1 for per-screening rows, and with 2 for
 * day-level rows when another grouping is chosen. It then turns the optional percentage filters
 * into deduction lines, each taken from the summed net difference. Finally it hands the data and
 * these lines to Inne_DystrybutorzyXR. The filter set is registered by the virtual AddFilters,
 * which subclasses can replace.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kina
{
    public class Dystrybutorzy : KlasaRaportuBase, IKlasaRaportuOwnGenerate
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 1 of dystrybutorzy_grupowanie maps to
        /// TERMINY when GenerateReport casts it. Any value other than 1 also loads day-level data.
        /// </summary>
        public enum GRUPOWANIE
        {
            TERMINY = 1,
            WYDARZENIA,
            ORGANIZATORZY,
            GRUPY_WYDARZEN,
            PODSUMOWANIE
        }

        public Dystrybutorzy()
        {
            // AddFilters is virtual and is called from this constructor, so a subclass override
            // (as in PISF) runs instead and decides which filters are offered.
            AddFilters();
        }

        protected virtual void AddFilters()
        {
            AddStandardFilter("dystrybutorzy_grupowanie");
            AddStandardFilter("nazwa_kina");
            AddStandardFilter("termin_okres");
            AddStandardFilter("wydarzenia");
            AddStandardFilter("organizatorzy");
            AddStandardFilter("grupy_wydarzen");
            AddStandardFilter("obiekty");
            AddStandardFilter("termin");
            AddStandardFilter("wydarzenia_archiwalne");
            AddStandardFilter("dystrybutorzy_cena");
            AddStandardFilter("pozycje_grupowanie");
            // The four percent filters feed the deduction lines in GenerateReport. Each line
            // appears only when its key is present in DBParams.
            AddStandardFilter("dystrybutorzy_procent_pisf");
            AddStandardFilter("dystrybutorzy_procent_zaiks");
            AddStandardFilter("dystrybutorzy_procent_sfp");
            AddStandardFilter("dystrybutorzy_procent_stoart");
        }

        /// <summary>
        /// Runs one grouped query over screenings. With grupowanie 1 there is one row per
        /// screening, carrying ter_id and ter_od. Any other value merges the screenings of a day
        /// into one row, with id_terminu 0 and the date at midnight. Rows are further split by
        /// price label and VAT rate.
        /// </summary>
        protected DataSet GetDaneGlowne(int grupowanie, FilterData parameters)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            // Value 2 of dystrybutorzy_cena switches pricing to the distributor price, falling
            // back to the document gross price where the price-list entry has none. A missing key
            // or any other value uses the gross price.
            bool flag = parameters.DBParams.ContainsKey("dystrybutorzy_cena") && parameters.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2;
            // Value 2 of pozycje_grupowanie adds the item name to the price label, so items with
            // the same price but different names become separate rows.
            bool flag2 = parameters.DBParams.ContainsKey("pozycje_grupowanie") && parameters.DBParams.GetInteger("pozycje_grupowanie", 1) == 2;
            string text = (flag ? "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)" : "dop_cenabrutto");
            // With a price of 20 the label is '20 zł', or '20 zł - ' followed by dop_nazwa when
            // flag2 is set. COALESCE turns a missing price into an empty label.
            string text2 = (flag2 ? ("COALESCE((" + text + "||' zł - '||dop_nazwa)::TEXT,'')") : ("COALESCE((" + text + "||' zł')::TEXT,'')"));
            dBQueryBuilder.SetSelect("wyg_id as id_grupy, wyg_nazwa as nazwa_grupy");
            dBQueryBuilder.AppendSelect("array_to_string(organizatorzy.ids_organizatorow,'','') as id_organizatora, organizatorzy.nazwy_organizatorow as nazwa_organizatora");
            dBQueryBuilder.AppendSelect("wyd_id as id_wydarzenia, wyd_nazwa as nazwa_wydarzenia");
            dBQueryBuilder.AppendSelect("obi_id as id_obiektu,obi_nazwa as nazwa_obiektu");
            if (grupowanie == 1)
            {
                dBQueryBuilder.AppendSelect("ter_id as id_terminu,ter_od as termin_od");
            }
            else
            {
                dBQueryBuilder.AppendSelect("0::INTEGER as id_terminu,date(ter_od)::TIMESTAMP as termin_od");
            }
            dBQueryBuilder.AppendSelect(text2 + " as pozycja");
            // Net is gross minus the VAT contained in it, with sta_wartosc as a percent rate. For
            // example, gross 123.00 at rate 23 gives VAT 123*23/123 = 23.00 and net 100.00. This
            // works only because sta_wartosc is in the GROUP BY, so each row has a single rate.
            dBQueryBuilder.AppendSelect("COALESCE(COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) - COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) as sprzedaz_netto");
            dBQueryBuilder.AppendSelect("COALESCE(COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) as sprzedaz_vat");
            dBQueryBuilder.AppendSelect("COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) as sprzedaz_brutto");
            dBQueryBuilder.AppendSelect("COALESCE(SUM(dpb_iloscsprzedanych), 0) as sprzedaz_ilosc");
            // Returns use the same formulas as sales, applied to dpb_ilosczwroconych.
            dBQueryBuilder.AppendSelect("COALESCE(COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) - COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) as zwrot_netto");
            dBQueryBuilder.AppendSelect("COALESCE(COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) as zwrot_vat");
            dBQueryBuilder.AppendSelect("COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) as zwrot_brutto");
            dBQueryBuilder.AppendSelect("COALESCE(SUM(dpb_ilosczwroconych), 0) as zwrot_ilosc");
            // The difference columns subtract returns from sales for each measure. GenerateReport
            // sums roznica_netto to compute the deductions.
            dBQueryBuilder.AppendSelect("COALESCE(COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) - COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) - COALESCE(COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) - COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) as roznica_netto");
            dBQueryBuilder.AppendSelect("COALESCE(COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) - COALESCE(COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) * sta_wartosc / (100 + sta_wartosc),0) as roznica_vat");
            dBQueryBuilder.AppendSelect("COALESCE(SUM(dpb_iloscsprzedanych * " + text + "), 0) - COALESCE(SUM(dpb_ilosczwroconych * " + text + "), 0) as roznica_brutto");
            dBQueryBuilder.AppendSelect("COALESCE(SUM(dpb_iloscsprzedanych), 0) - COALESCE(SUM(dpb_ilosczwroconych), 0) as roznica_ilosc");
            dBQueryBuilder.AppendSelect("50::NUMERIC as procent");
            // dop_cena exposes the same price expression used in the sums, so the report sees the
            // price the amounts were computed from.
            dBQueryBuilder.AppendSelect(text + " as dop_cena");
            dBQueryBuilder.AppendFrom(" t_terminy");
            dBQueryBuilder.AppendJoin("INNER JOIN t_wydarzenia ON ter_idwydarzenia = wyd_id");
            dBQueryBuilder.AppendJoin("INNER JOIN t_obiekty ON ter_idobiektu = obi_id ");
            // Tickets come in through a LEFT JOIN, so a screening without a matching document
            // still yields a row with zero sums and a null price. Cancelled documents are
            // excluded, with a null flag counting as not cancelled, and only the listed document
            // types count.
            dBQueryBuilder.AppendJoin("LEFT JOIN\r\n                                (SELECT * FROM t_dokumenty\r\n\r\n                                       INNER JOIN t_dokumentypozycje ON  dok_id = dop_iddokumentu\r\n\r\n                                    INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id\r\n                                    INNER JOIN t_stawkivat on dop_idstawkivat = sta_id\r\n                                    INNER JOIN t_cennikipozycje on cpo_id = dop_idpozycjicennika\r\n                                    LEFT JOIN t_kasy ON dok_idkasy = kas_id\r\n                                    WHERE COALESCE(dok_anulowany, FALSE) = FALSE AND dok_idtypudokumentu IN(1, 2, 3, 5, 6, 10, 14, 18, 19, 20, 21, 25, 26, 27)\r\n                                ) dokumenty ON  ter_id = dpb_idterminu");
            // LEFT join, so screenings without an event group keep their row, with null group
            // columns.
            dBQueryBuilder.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id");
            dBQueryBuilder.AppendJoin("LEFT JOIN\r\n                                (\r\n                                    SELECT tor_idterminu, array_agg(kon_id) ids_organizatorow, array_to_string(array_agg(kod_nazwa), '', '') nazwy_organizatorow\r\n\r\n                                      FROM t_terminyorganizatorzy INNE JOIN v_kontrahenci ON tor_idorganizatora = kon_id\r\n                                    GROUP BY tor_idterminu\r\n                                ) organizatorzy ON organizatorzy.tor_idterminu = ter_id");
            // Each prebuilt SQL fragment from the filters is added as a WHERE condition.
            foreach (KeyValuePair<string, string> item in parameters.SQL)
            {
                dBQueryBuilder.AppendWhere(item.Value);
            }
            foreach (KeyValuePair<string, object> item2 in parameters.DBParams)
            {
                AddStandardQueryParam(dBQueryBuilder, item2.Key, item2.Value);
            }
            // The price and label expressions appear ungrouped in the SELECT, so the GROUP BY must
            // repeat them verbatim. Any new non-aggregate SELECT column needs a matching entry in
            // both branches.
            if (grupowanie == 1)
            {
                dBQueryBuilder.AppendGroupBy("wyg_id, wyg_nazwa," +
                    "organizatorzy.ids_organizatorow, organizatorzy.nazwy_organizatorow, wyd_id, wyd_nazwa," +
                    "obi_id,obi_nazwa,ter_id,ter_od," + text + "," + text2 + ",sta_wartosc ");
            }
            else
            {
                // In day mode, HAVING drops groups whose price is null, which removes screenings
                // with no ticket documents. Per-screening mode keeps them with zero sums.
                dBQueryBuilder.AppendGroupBy("wyg_id, wyg_nazwa," +
                    "organizatorzy.ids_organizatorow, organizatorzy.nazwy_organizatorow, wyd_id, wyd_nazwa," +
                    "obi_id,obi_nazwa,date(ter_od)," + text + "," + text2 +
                    ",sta_wartosc HAVING " + text + " IS NOT NULL");
            }
            string query = dBQueryBuilder.GetQuery();
            // The query is waited on synchronously through Result. GenerateReport reads the table
            // back under the name Dystrybutorzy passed here.
            return (DataSet)iDB.instance.Query(query, "Dystrybutorzy").Result;
        }

        public virtual XtraReport GenerateReport(FilterData dbfilters)
        {
            int grupowanie = 1;
            DataSet dataGlowne = GetDaneGlowne(grupowanie, dbfilters);
            if (dbfilters.DBParams.GetInteger("dystrybutorzy_grupowanie", 1) != 1)
            {
                GetDaneGlowne(2, dbfilters);
            }
            List<DystrybutorzyPodsumowanieRow> list = new List<DystrybutorzyPodsumowanieRow>();
            // Sums roznica_netto over every per-screening row. The cast to decimal relies on the
            // COALESCE wrappers keeping the column non-null.
            decimal roznicanetto = dataGlowne.Tables["Dystrybutorzy"].AsEnumerable().Sum(p => (decimal)p["roznica_netto"]);
            decimal procentpisf = 0, procentzaiks = 0, procentsfp = 0, procentstoart = 0;
            // Each percent value is a plain multiplier with no division by 100, and the result is
            // rounded to 2 decimals. For example, roznicanetto 1000.00 with a value of 0.02 gives
            // 20.00.
            if (dbfilters.DBParams.ContainsKey("dystrybutorzy_procent_pisf"))
            {
                procentpisf = Math.Round(roznicanetto * dbfilters.DBParams.GetDecimal("dystrybutorzy_procent_pisf", 0M), 2);
                list.Add(new DystrybutorzyPodsumowanieRow
                {
                    opis = TranslatorExtension.Translate("{procent_dla_pisf}", "Procent dla PISF"),
                    kwota = procentpisf
                });
            }
            if (dbfilters.DBParams.ContainsKey("dystrybutorzy_procent_zaiks"))
            {
                procentzaiks = Math.Round(roznicanetto * dbfilters.DBParams.GetDecimal("dystrybutorzy_procent_zaiks", 0M), 2);
                list.Add(new DystrybutorzyPodsumowanieRow
                {
                    opis = TranslatorExtension.Translate("{procent_dla_zaiks}", "Procent dla ZAIKS"),
                    kwota = procentzaiks
                });
            }
            if (dbfilters.DBParams.ContainsKey("dystrybutorzy_procent_sfp"))
            {
                procentsfp = Math.Round(roznicanetto * dbfilters.DBParams.GetDecimal("dystrybutorzy_procent_sfp", 0M), 2);
                list.Add(new DystrybutorzyPodsumowanieRow
                {
                    opis = TranslatorExtension.Translate("{procent_dla_sfp}", "Procent dla SFP"),
                    kwota = procentsfp
                });
            }
            if (dbfilters.DBParams.ContainsKey("dystrybutorzy_procent_stoart"))
            {
                procentstoart = Math.Round(roznicanetto * dbfilters.DBParams.GetDecimal("dystrybutorzy_procent_stoart", 0M), 2);
                list.Add(new DystrybutorzyPodsumowanieRow
                {
                    opis = TranslatorExtension.Translate("{procent_dla_stoart}", "Procent dla STOART"),
                    kwota = procentstoart
                });
            }
            // The closing line subtracts all four deductions from the net difference. Deductions
            // whose filter was absent stay 0, so 1000.00 with only a 20.00 PISF line leaves
            // 980.00.
            if (list.Count > 0)
            {
                list.Add(new DystrybutorzyPodsumowanieRow
                {
                    opis = TranslatorExtension.Translate("{wartosc_do_rozliczenia}", "Wartość do rozliczenia"),
                    kwota = roznicanetto - procentpisf - procentsfp - procentstoart - procentzaiks
                });
            }

            Inne_DystrybutorzyXR inne_DystrybutorzyXR = new Inne_DystrybutorzyXR();
            inne_DystrybutorzyXR.DisplayName = TranslatorExtension.Translate("{dystrybutorzy}", "Dystrybutorzy");
            // DisplayName is set before Init and the remaining properties after it. PISF follows
            // the same order.
            inne_DystrybutorzyXR.Init();
            inne_DystrybutorzyXR.ParametryRaportu = dbfilters.HeaderParams;
            inne_DystrybutorzyXR.Settings = dbfilters.WydrukParams;
            inne_DystrybutorzyXR.DrukujTytul = false;
            inne_DystrybutorzyXR.DrukujDaneFirmy = true;
            inne_DystrybutorzyXR.NazwaKina = dbfilters.DBParams.GetString("nazwa_kina", string.Empty);
            // The raw integer is cast without a range check: 1 is TERMINY, 2 WYDARZENIA, and so on
            // up to 5 for PODSUMOWANIE.
            inne_DystrybutorzyXR.Typ = (GRUPOWANIE)dbfilters.DBParams.GetInteger("dystrybutorzy_grupowanie", 1);
            inne_DystrybutorzyXR.DataSource = dataGlowne;
            // Any grouping other than per screening also gets day-level data, queried with
            // grupowanie 2.
            if (dbfilters.DBParams.GetInteger("dystrybutorzy_grupowanie", 1) != 1)
            {
                inne_DystrybutorzyXR.DaneDzienne = GetDaneGlowne(2, dbfilters);
            }
            // Wyliczenie is assigned only when at least one percent line exists.
            if (list.Count > 0)
            {
                inne_DystrybutorzyXR.Wyliczenie = list;
            }
            inne_DystrybutorzyXR.GenerateRaport(this);
            return inne_DystrybutorzyXR;
        }
    }
}
