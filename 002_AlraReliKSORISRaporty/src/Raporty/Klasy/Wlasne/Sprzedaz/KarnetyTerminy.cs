/*
 * Builds a sales report that spreads each sold or returned pass (karnet) over the individual terms
 * its tickets belong to. FromPart builds a per-ticket subquery that gives each ticket an equal
 * share of its pass position's gross price, and joins it to the document positions that list the
 * pass as sold or returned. SelectFields then sums those shares into net, VAT, gross and count
 * columns for sales, returns and their difference. Term filters are kept in a separate dictionary
 * and are placed in the subquery's WHERE, while all other filters act on the outer query.
 */
using DevExpress.XtraEditors.Filtering.Templates;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
	public class KarnetyTerminy : SprzedazWlasny
	{
		/// <summary>
		/// Filters that apply inside the per-ticket subquery rather than to the outer query; its
		/// keys become the "$$$key$$$" placeholders that FromPart writes into the subquery's WHERE.
		/// </summary>
		protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();
		/// <summary>
		/// Returns the keys of the subquery filter dictionary, which are the same names FromPart
		/// uses for its WHERE placeholders.
		/// </summary>
		public override List<string> getQueryPartsFromFilters()
		{
			return _FiltryPodzapytanie.Keys.ToList();
		}

		/// <summary>
		/// Grouping levels offered by this report, from the whole document down to a single term.
		/// </summary>
		public override List<string> getKategorieGrupowania()
		{
			return new List<string>()
			{
				"dokument",
				"pozycja_dokumentu",
				"karnet",
				"termin",
			};
		}

        public override List<Kolumna> GetKolumny()
        {
            return base.GetKolumny();
        }

		/// <summary>
		/// Only the "terminy" group goes into _FiltryPodzapytanie, so term filters narrow the
		/// tickets before they are summed. The document, buyer, recipient, price-list and position
		/// groups filter the outer query. The document type list is then narrowed to
		/// SprzedazWlasny.TYPY_DOKUMENTOW; this relies on the "sprzedaż_dokument" group having
		/// already registered "dokument_typy".
		/// </summary>
		public KarnetyTerminy()
		{
			//filtry standardowe
			AddStandardFilter("sposob_wyliczania_nettovat");
			AddStandardFilterGroup("sprzedaż_dokument");
			AddStandardFilter("karnet_definicja");
			AddStandardFilterGroup("pozycjacennika");
			AddStandardFilterGroup("dokumentnabywca");
			AddStandardFilterGroup("dokumentodbiorca");
			AddStandardFilterGroup("dokumentpozycja");
			AddStandardFilterGroup(_FiltryPodzapytanie, "terminy");
			((_DostepneFiltry["dokument_typy"].Settings as MultiSelectFilterSettings)).Data = TypDokumentu.GetWszystkieTypy().Where((td) => SprzedazWlasny.TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
			AddFiltry(_FiltryPodzapytanie);
		}

		/// <summary>
		/// Each column sums wartosc_biletu over rows whose pass is in the position's sold or
		/// returned array, with warunek ANDed into every CASE. Because FromPart yields one row per
		/// ticket, the sums add up ticket shares and the counts count tickets, not passes. sufix is
		/// appended to every alias so the same set can be selected more than once under different
		/// names.
		/// </summary>
		protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
		{
			var warunekS = string.Empty;
			// An empty warunek leaves the CASE with only the array-membership test.
			if (warunek.Length > 0)
			{
				warunekS = " AND " + warunek;
			}

			// Net is the gross share minus its VAT part, where the VAT part is rounded first.
			// Example: a share of 123 at rate 23 gives VAT 123*23/123 = 23, so net is 100.
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(" +
					"CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
                    "wartosc_biletu - " +
					"ROUND( wartosc_biletu * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" +
					" ELSE 0 END),0)," + DokladnoscObliczen + ") " +
				"as sprzedaz_netto" + sufix);
			// VAT is rounded per ticket row before summing. This keeps sprzedaz_vat +
			// sprzedaz_netto equal to sprzedaz_brutto, up to the final rounding.
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
					"wartosc_biletu * " +
					"t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " +
					"ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") " +
				"as sprzedaz_vat" + sufix);
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(" +
					"CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
					"wartosc_biletu ELSE 0 END), 0)," + DokladnoscObliczen + ") " +
				"as sprzedaz_brutto" + sufix);
			// Adds 1 per matching ticket row. COALESCE turns an all-null group into 0.
			querybuilder.AppendSelect("COALESCE(SUM(" +
					"CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
					"1 ELSE 0 END), 0) " +
				"as sprzedaz_ilosc" + sufix);

			// The returns columns mirror the sales columns, but test the pass against
			// dpk_karnetyzwrocone.
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(" +
				"CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"wartosc_biletu - " +
				"ROUND( wartosc_biletu * t_stawkivat.sta_wartosc / " +
					"(100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ")" +
				" ELSE 0 END),0)," + DokladnoscObliczen + ") " +
				"as zwroty_netto" + sufix);
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"wartosc_biletu * t_stawkivat.sta_wartosc / " +
				"(100 + t_stawkivat.sta_wartosc) " +
				"ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") " +
				"as zwroty_vat" + sufix);
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(" +
				"CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"wartosc_biletu ELSE 0 " +
				"END), 0)," + DokladnoscObliczen + ") " +
				"as zwroty_brutto" + sufix);
			querybuilder.AppendSelect("COALESCE(SUM(" +
				"CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"1 ELSE 0 " +
				"END), 0) " +
				"as zwroty_ilosc" + sufix);

			// The difference is computed from the two separate sums, not per row. A pass listed
			// only as returned therefore lowers the result. Example: sold 100 net, returned 40 net
			// gives 60.
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
				"wartosc_biletu - ROUND( wartosc_biletu * t_stawkivat.sta_wartosc / " +
				"(100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0) " +
				"- COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"wartosc_biletu - " +
				"ROUND( wartosc_biletu * t_stawkivat.sta_wartosc / " +
					"(100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") " +
				"ELSE 0 END),0)," + DokladnoscObliczen + ") " +
				"as roznica_netto" + sufix);
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
				"wartosc_biletu * " +
				"t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " +
				"ELSE 0 END, " + DokladnoscObliczen + ")),0) " +
				"- COALESCE(SUM(ROUND( CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"wartosc_biletu * " +
				"t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " +
				"ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") " +
				"as roznica_vat" + sufix);
			querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
				"wartosc_biletu" +
				" ELSE 0 END), 0) - " +
				"COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"wartosc_biletu ELSE 0 " +
				"END), 0)," + DokladnoscObliczen + ") " +
				"as roznica_brutto" + sufix);
			querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetysprzedane) " + warunekS + " THEN " +
				"1 ELSE 0 END), 0) - " +
				"COALESCE(SUM(CASE WHEN kar_id =ANY(dpk_karnetyzwrocone) " + warunekS + " THEN " +
				"1 ELSE 0 " +
				"END), 0) " +
				"as roznica_ilosc" + sufix);
		}

		/// <summary>
		/// Used when VAT is recomputed from totals instead of summed from positions. Each
		/// expression reads the gross sums and sta_wartosc produced by an inner query and derives
		/// net and VAT from the summed gross. Example: gross 246 at rate 23 gives VAT 246*23/123 =
		/// 46 and net 200, rounded once rather than per ticket.
		/// </summary>
		protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, String sufix = "")
		{
			querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto) - SUM(sprzedaz_brutto * sta_wartosc / (100 + sta_wartosc)),"+ DokladnoscObliczen + ")" +
				"  as sprzedaz_netto");
			querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat");
			querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto)," + DokladnoscObliczen + ") as sprzedaz_brutto");
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc) ::INT as sprzedaz_ilosc");
			querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto) - SUM(zwroty_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto");
			querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat");
			querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto)," + DokladnoscObliczen + ") as zwroty_brutto");
			querybuilder.AppendSelect("SUM(zwroty_ilosc) ::INT as zwroty_ilosc");
			querybuilder.AppendSelect("ROUND(SUM(roznica_brutto) - SUM(roznica_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto");
			querybuilder.AppendSelect("ROUND(SUM(roznica_brutto * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat");
			querybuilder.AppendSelect("ROUND(SUM(roznica_brutto)," + DokladnoscObliczen + ") as roznica_brutto");
			querybuilder.AppendSelect("SUM(roznica_ilosc) ::BIGINT as roznica_ilosc");
		}

		/// <summary>
		/// The subquery yields one row per ticket of every pass whose tickets have a term, carrying
		/// the pass, term and the ticket's share of the position's gross price. The outer query
		/// starts from document positions, reaches their pass definitions and passes, and joins
		/// each pass to its ticket rows. The term is joined through the subquery's id_terminu, so
		/// every result row belongs to exactly one term.
		/// </summary>
		protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
		{
			var subQuery = new DBQueryBuilder();
            subQuery.UseNewLine = true;
			// The ticket's share is the position's gross price divided by the number of tickets in
			// the pass. Example: 100 over 4 tickets gives 25 per ticket.
			subQuery.AppendSelect("kar_id as id_karnetu,      ter_id as id_terminu,      bil_id as id_biletu,      dop_cenabrutto / ilosci_w_karnecie.ilosc as wartosc_biletu");
			subQuery.AppendFrom("t_bilety");
			subQuery.AppendJoin("INNER JOIN t_karnety ON bil_idkarnetu = kar_id");
			subQuery.AppendJoin("INNER JOIN t_dokumentypozycje ON dop_id = kar_idpozycjidokumentu");
			AppendStandardJoin(subQuery, "termin", JOIN_TYPE.INNER, "bil_idterminu = ter_id");
			// Counts the tickets of each pass; only passes having at least one ticket joined to a
			// term are counted. This count is the divisor for wartosc_biletu above.
			subQuery.AppendJoin(@"INNER JOIN (
             SELECT
                kar_id as id_karnetu,
                COUNT(bil_id) as ilosc
              FROM t_karnety
              INNER JOIN t_bilety ON kar_id = bil_idkarnetu
              WHERE kar_id IN (SELECT DISTINCT(kar_id) FROM t_karnety inner join t_bilety on bil_idkarnetu = kar_id inner join t_terminy on bil_idterminu = ter_id )
              GROUP BY kar_id
            ) as ilosci_w_karnecie ON ilosci_w_karnecie.id_karnetu = kar_id");
			// Each subquery filter becomes a placeholder condition named after its key.
			foreach (var key in _FiltryPodzapytanie.Keys)	subQuery.AppendWhere("$$$" + key + "$$$");

			querybuilder.AppendFrom("t_dokumentypozycje");
			querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjekarnety ON dpk_idpozycjidokumentu = dop_id");
			querybuilder.AppendJoin("INNER JOIN t_karnetydefinicje ON dpk_iddefinicjikarnetu = kdf_id");
			// A pass matches if the position lists it as sold or as returned. SelectFields then
			// decides per column which of the two arrays applies.
			querybuilder.AppendJoin("INNER JOIN t_karnety ON kar_id =ANY(dpk_karnetysprzedane) OR kar_id =ANY(dpk_karnetyzwrocone) ");
			// The inner join drops passes that have no ticket rows in the subquery.
			querybuilder.AppendJoin("INNER JOIN (" + subQuery.GetQuery(false) + ") karnety_bilety ON karnety_bilety.id_karnetu = kar_id");
			querybuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
			querybuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");
			AppendStandardJoin(querybuilder, "karnet_uczestnik", JOIN_TYPE.LEFT, "");
			AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
			AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
			AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
			AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT, "");
			AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.INNER, "cpo_id = dop_idpozycjicennika");
			// Links the term to the ticket's term from the subquery, not to anything on the
			// document.
			AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.INNER, "ter_id = karnety_bilety.id_terminu");
			AppendStandardJoin(querybuilder, "karnet_klient", JOIN_TYPE.LEFT, "");
			AppendStandardJoin(querybuilder, "karnet_odbiorca", JOIN_TYPE.LEFT, "");
		}
	}
}
