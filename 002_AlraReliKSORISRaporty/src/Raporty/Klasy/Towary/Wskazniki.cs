/*
 * Builds a sales-indicator report from document lines: net ticket count and value, net goods count
 * and value, and counts of receipts, optionally grouped by document or term fields. The
 * constructor sets up optional grouping and filter groups and limits the document-type filter to a
 * fixed list. wykonajZapytanie builds one aggregate SQL query from the grouping columns, the fixed
 * sums, joins, base conditions and the caller's filter fragments and parameters, and returns the
 * result as the "master" table. GenerateReport passes that data to a printout, and the chart
 * members read the same table and define plain and ratio series over its columns.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Towary;
using AlraRel.iKSORIS.Raporty.Wykresy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    public class Wskazniki : KlasaRaportuBase, IKlasaRaportuGrupowanie, IKlasaRaportuOwnGenerate
    {
        /// <summary>
        /// This list both limits the types offered in the document-type filter and bounds the
        /// query's WHERE clause. `new` hides the base member of the same name.
        /// </summary>
        public static new List<int> TYPY_DOKUMENTOW = new List<int> { 1, 2, 3, 10, 14, 18, 19, 20, 21 };

        #region IRaportGrupowanie
        public List<string> getKategorieGrupowania()
        {
            return new List<string>() { "dokument", "termin" };
        }

        public bool GrupowanieRequired { get; } = false;
        #endregion

        #region IRaport
        public Wskazniki() : base()
        {
            // Setting Required to false lets the report run with no grouping field chosen.
            var polagrupowania = AddStandardFilter("pola_grupowania");
            ((polagrupowania.Settings) as PolaGrupowaniaFilterSettings).Kategorie = getKategorieGrupowania();
            ((polagrupowania.Settings) as PolaGrupowaniaFilterSettings).Required = false;
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("terminy");
            (_DostepneFiltry["dokument_typy"].Settings as MultiSelectFilterSettings).Data = TypDokumentu.GetWszystkieTypy().Where(td => TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
        }
        #endregion

        #region report generation part
        protected void SelectFields(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Tickets are counted net of returns, with missing values read as 0. For example, 5
            // sold and 2 returned gives 3. The outer COALESCE turns the NULL that SUM gives over
            // no rows into 0.
            querybuilder.AppendSelect("COALESCE(SUM(COALESCE(dpb_iloscsprzedanych,0) - COALESCE(dpb_ilosczwroconych,0)), 0) as bilety_ilosc");
            // Multiplies the net ticket count by the line's gross price. For example, 3 × 20.00
            // gives 60.00.
            querybuilder.AppendSelect("COALESCE(SUM( (COALESCE(dpb_iloscsprzedanych,0) - COALESCE(dpb_ilosczwroconych,0)) * dop_cenabrutto), 0) as bilety_wartosc");
            // Only lines with dop_typ = 2 count as goods; every other line adds 0.
            querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN dop_typ=2 THEN COALESCE(dop_ilosc,0) - COALESCE(dop_zwrot,0) ELSE 0 END), 0) as towary_ilosc");
            querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN dop_typ=2 THEN (COALESCE(dop_ilosc,0) - COALESCE(dop_zwrot,0))*dop_cenabrutto ELSE 0 END), 0) as towary_wartosc");
            // A document with several lines is counted once.
            querybuilder.AppendSelect("COALESCE(COUNT(DISTINCT dok_id),0) as paragony_ilosc");
            // Lines that are not goods yield NULL, which COUNT DISTINCT skips, so only documents
            // with at least one type-2 line are counted.
            querybuilder.AppendSelect("COALESCE(COUNT(DISTINCT CASE WHEN dop_typ = 2 THEN dok_id ELSE NULL END),0) as paragony_towary_ilosc");
        }

        protected void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_dokumentypozycje");
            // The LEFT JOIN keeps lines that have no ticket row; their ticket columns are NULL and
            // the sums treat them as 0. The INNER JOIN on VAT rates drops lines with no matching
            // rate.
            querybuilder.AppendJoin("LEFT JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");
            // The document join is inner because the cancellation and type conditions below read
            // dok_ columns.
            AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT, "");
            // The term is reached through the ticket row's term id, so only lines with ticket data
            // get term values.
            AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.LEFT, "dpb_idterminu = ter_id");
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);
            DBQueryBuilder qb = new DBQueryBuilder() { UseNewLine = true };

            foreach (var sel in SQLPolaGrupowaniaSelect(PolaGrupowania, ""))
            {
                qb.AppendSelect(sel);
            }
            foreach (var gb in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                // Each grouping expression goes into both GROUP BY and ORDER BY, so rows come out
                // sorted in grouping order.
                qb.AppendGroupBy(gb);
                qb.AppendOrderBy(gb);
            }
            SelectFields(qb, filtr);
            FromPart(qb, filtr);
            // A NULL cancellation flag is treated as not cancelled.
            qb.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
            // The type list is written into the SQL as an array literal rather than passed as a
            // parameter.
            qb.AppendWhere("dok_idtypudokumentu =ANY(" + DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW) + ")");
            foreach (var x in filtr.SQL)
            {
                qb.AppendWhere(x.Value);
            }
            foreach (var x in filtr.DBParams)
            {
                AddStandardQueryParam(qb, x.Key, x.Value);
            }
            string query = qb.GetQuery(false);
            query = qb.GetQuery(false);

            // Blocks on the query result. The "master" name is the table that WykresGetDataTable
            // later reads.
            return (DataSet)iDB.instance.Query(query, "master").Result;
        }
        #endregion

        #region wydruk
        public XtraReport GenerateReport(FilterData dbfilters)
        {
            var xr = new Towary_WskaznikiXR();
            xr.Init();
            xr.DataSource = wykonajZapytanie(dbfilters);
            xr.DisplayName = "{wskazniki}".Translate("Wskaźniki");
            xr.DrukujTytul = true;
            // Falls back to an empty list when no grouping fields were passed.
            xr.PolaGrupowania = dbfilters.DBParams.GetStringListToObject("pola_grupowania", new List<string>());
            xr.GenerateRaport(this);
            return xr;
        }
        #endregion

        #region wykres        
        public override bool WykresCzyDostepny()
        {
            return true;
        }
        /// <summary>
        /// The chart has a single argument axis, so asking for other than exactly one grouping field throws.
        /// </summary>
        public override void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
        {
            // For example, choosing zero or two grouping fields throws here, before any chart is
            // built.
            if (filtr.DBParams.GetStringListToObject("pola_grupowania", new List<string>()).Count != 1)
            {
                throw new iKsorisException("Wykres można wygenerować tylko dla jednego pola grupowania");
            }
        }
        public override DataTable WykresGetDataTable(DataSet ds)
        {
            return ds.Tables["master"];
        }
        public override List<SeriaWykresu> WykresGetDostepneSerie()
        {
            // Series that share the same number also share a unit label: 1 for counts, 2 for
            // values, 3 for percent. Series flagged true are ratios computed from the aggregate
            // columns. For example, 30 goods on 10 receipts that contain goods gives an average of
            // 3.
            return new List<SeriaWykresu>
            {
                new SeriaWykresu("{liczba_biletow}".Translate("Liczba biletów"), "bilety_ilosc", 1, "{liczba}".Translate("Liczba")),
                new SeriaWykresu("{wartosc_biletow}".Translate("Wartość biletów"), "bilety_wartosc", 2, "{wartosc}".Translate("Wartość")),
                new SeriaWykresu("{liczba_towarow}".Translate("Liczba towarów"), "towary_ilosc", 1, "{liczba}".Translate("Liczba")),
                new SeriaWykresu("{wartosc_towarow}".Translate("Wartość towartów"), "towary_wartosc", 2, "{wartosc}".Translate("Wartość")),
                new SeriaWykresu("{liczba_dokumentow}".Translate("Liczba dokumentów"), "paragony_ilosc", 1, "{liczba}".Translate("Liczba")),
                new SeriaWykresu("{liczba_dokumentow_z_towarami}".Translate("Liczba dokumentów z towarami"), "paragony_towary_ilosc", 1, "{liczba}".Translate("Liczba")),
                new SeriaWykresu("{srednia_liczba_towarow_na_paragonie}".Translate("Średnia liczba towarów na paragonie"), "DIV([towary_ilosc],[paragony_towary_ilosc])", 1, "{liczba}".Translate("Liczba"), true),
                new SeriaWykresu("{koszyk_sredni}".Translate("Koszyk średni"), "DIV([towary_wartosc],[paragony_towary_ilosc])", 2, "{wartosc}".Translate("Wartość"), true),
                new SeriaWykresu("%", "DIV([paragony_towary_ilosc],[bilety_ilosc])", 3, "{procent}".Translate("Procent"), true),
            };
        }
        public override string WykresPoleArgumentu(FilterData filtr)
        {
            // Because the precondition allows exactly one grouping field, Last() returns that
            // field, and "_value" is appended to it to name the argument column.
            return filtr.DBParams.GetStringListToObject("pola_grupowania").Last() + "_value";
        }
        public override string WykresAxisXLabel(FilterData filtr)
        {
            return filtr.HeaderParams["Pola grupowania"];
        }
        #endregion
    }
}
