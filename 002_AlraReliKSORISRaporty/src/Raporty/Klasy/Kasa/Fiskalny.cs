/*
 * Produces fiscal sales totals from document lines. wykonajZapytanie builds one SQL query that
 * sums gross value per issue date, station, cashier and VAT rate, derives net and VAT from that
 * sum, narrows rows with fixed conditions plus the user's filters, and returns the result as a
 * DataSet. The constructor registers the issue-period, cashier and station filters that reach the
 * query through filtr.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kasa
{
	public class Fiskalny : KlasaRaportuBase
	{
		public Fiskalny() 
		{
            AddStandardFilter("dokument_okres_wystawienia");	
            AddStandardFilter("dokument_kasjerzy");
            AddStandardFilter("dokument_stanowisko");
		}

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            DBQueryBuilder queryBuilder = new DBQueryBuilder
            {
                UseNewLine = true
            };

            queryBuilder.AppendSelect("t_dokumenty.dok_datawystawienia as data");
            queryBuilder.AppendSelect("cast(t_pracownicy.pra_imie || ' ' || t_pracownicy.pra_nazwisko as varchar) as kasjer");
            queryBuilder.AppendSelect("t_stanowiska.stn_nazwa as stanowisko");
            queryBuilder.AppendSelect("t_stawkivat.sta_nazwa as stawka_vat");
            queryBuilder.AppendSelect("SUM(dop_ilosc * dop_cenabrutto) as brutto");
            // Net is gross divided by one plus the rate percent, rounded to two places, with the
            // rate cast to NUMERIC so the division keeps fractions; e.g. gross 123.00 at rate 23
            // gives 123 / 1.23 = 100.00.
            queryBuilder.AppendSelect("ROUND(SUM(dop_ilosc * dop_cenabrutto) / (1 + CAST(t_stawkivat.sta_wartosc as NUMERIC) / 100), 2) as netto");
            // VAT is the gross sum minus the rounded net rather than a separately rounded figure,
            // so net plus VAT always equals gross; in the example above that is 23.00.
            queryBuilder.AppendSelect("SUM(dop_ilosc * dop_cenabrutto) - ROUND(SUM(dop_ilosc * dop_cenabrutto) / (1 + CAST(t_stawkivat.sta_wartosc as NUMERIC) / 100), 2) as vat");
            queryBuilder.AppendFrom("t_dokumenty");
            queryBuilder.AppendJoin("INNER JOIN t_dokumentypozycje ON dok_id = dop_iddokumentu");
            queryBuilder.AppendJoin("INNER JOIN t_stawkivat ON dop_idstawkivat = sta_id");
            queryBuilder.AppendJoin("INNER JOIN t_pracownicy ON t_dokumenty.dok_idpracownika = t_pracownicy.pra_id");
            queryBuilder.AppendJoin("INNER JOIN t_stanowiska ON t_dokumenty.dok_idstanowiska = t_stanowiska.stn_id");
            queryBuilder.AppendWhere("dop_cenabrutto > 0");
            queryBuilder.AppendWhere("dok_status IN (0,1,2,4)");
            queryBuilder.AppendWhere("t_dokumenty.dok_idtypudokumentu IN (1,2)");
            
            // Each SQL fragment built from the filters becomes one more WHERE condition, and the
            // loop below hands every DBParams entry to AddStandardQueryParam.
            foreach (KeyValuePair<string, string> field in filtr.SQL)
            {
                queryBuilder.AppendWhere(field.Value);
            }

            foreach (KeyValuePair<string, object> field in filtr.DBParams)
            {
                AddStandardQueryParam(queryBuilder, field.Key, field.Value);
            }

            // Every non-aggregated select column is grouped, including sta_wartosc used in the net
            // formula, giving one row per issue date, station, cashier and VAT rate.
            queryBuilder.AppendGroupBy("t_dokumenty.dok_datawystawienia, t_dokumenty.dok_idstanowiska, t_dokumenty.dok_idpracownika, t_stawkivat.sta_id, t_stawkivat.sta_wartosc, t_stawkivat.sta_nazwa, t_stanowiska.stn_nazwa, t_pracownicy.pra_imie, t_pracownicy.pra_nazwisko");
            queryBuilder.AppendOrderBy("t_dokumenty.dok_datawystawienia, t_stanowiska.stn_nazwa, t_pracownicy.pra_nazwisko, t_stawkivat.sta_nazwa");

            string query = queryBuilder.GetQuery(false);

            return (DataSet)iDB.instance.Query(query, "master").Result;
        }
    }
}
