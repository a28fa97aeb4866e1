/*
 * Loads the lines of a BiletZbiorczy_1 as BiletZbiorczyPozycja_1 objects. It creates one line per
 * distinct combination of bil_idmiejsca, bil_idgrupymiejsc and bil_idpozycjicennika among the
 * t_bilety rows whose bil_idbiletuzbiorczego equals this Id. GetPozycje builds that grouping as an
 * inner query and wraps it in a WITH clause named pozycje. It then joins the place, place group,
 * price item, VAT rate, category and sector tables onto it. Opis is just the Termin name.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.BiletyZbiorcze.Pozycje;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze.Typy
{
    public class BiletZbiorczy_1 : BiletZbiorczy
    {
        public BiletZbiorczy_1(DataRow row) : base(row)
        {
        }
        
        public override string Opis
        {
            get
            {
                return Termin.Nazwa;
            }
        }

        protected override List<BiletZbiorczyPozycja> GetPozycje()
        {
            List<BiletZbiorczyPozycja> ret = new List<BiletZbiorczyPozycja>();
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendSelect("bil_idmiejsca as idmiejsca");
            queryBuilder.AppendSelect("bil_idgrupymiejsc as idgrupymiejsc");
            queryBuilder.AppendSelect("bil_idpozycjicennika as idpozycjicennika");
            // Per group, liczba is the row count and wartosc the sum of dop_cenabrutto from the
            // joined document lines. For example, three rows on one place, group and price item at
            // 20 each give liczba 3 and wartosc 60.
            queryBuilder.AppendSelect("count(*) as liczba");
            queryBuilder.AppendSelect("sum(dop_cenabrutto) as wartosc");
            queryBuilder.AppendFrom("t_bilety");
            queryBuilder.AppendJoin("INNER JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id");
            queryBuilder.AppendWhere("bil_idbiletuzbiorczego = " + DBHelper.ParseIdToDB(Id));
            queryBuilder.AppendGroupBy("bil_idmiejsca,bil_idgrupymiejsc,bil_idpozycjicennika");

            DBQueryBuilder dbQueryBuilder = new DBQueryBuilder();
            dbQueryBuilder.AddWith("pozycje", queryBuilder.GetQuery(false));
            dbQueryBuilder.AppendFrom("pozycje");
            dbQueryBuilder.AppendJoin("inner join t_miejsca ON pozycje.idmiejsca= mie_id");
            dbQueryBuilder.AppendJoin("INNER JOIN t_grupymiejsc ON pozycje.idgrupymiejsc= gmi_id");
            dbQueryBuilder.AppendJoin("inner join t_cennikipozycje ON pozycje.idpozycjicennika = cpo_id");
            dbQueryBuilder.AppendJoin("INNER JOIN t_stawkivat On cpo_idstawkivat = sta_id ");
            // These two LEFT JOINs keep lines with no category or no sector. The INNER JOINs above
            // drop a line whose place, group, price item or VAT rate row is missing.
            dbQueryBuilder.AppendJoin("LEFT JOIN t_biletykategorie ON t_biletykategorie.bka_id  = t_cennikipozycje.cpo_idkategorii  ");
            dbQueryBuilder.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");

            // Columns from Wzorzec.ZbiorczySortowanie are used when the list is non-empty.
            // Otherwise lines are sorted by cpo_kolejnosc ascending, then cpo_nazwa descending.
            if (Wzorzec.ZbiorczySortowanie != null && Wzorzec.ZbiorczySortowanie.Count > 0)
            {
                dbQueryBuilder.AppendOrderBy(string.Join(",", Wzorzec.ZbiorczySortowanie.ToArray()));
            }
            else
            {
                dbQueryBuilder.AppendOrderBy("cpo_kolejnosc ASC,cpo_nazwa DESC");
            }

            string sql = dbQueryBuilder.GetQuery(false);
            // .Result blocks until the query finishes. If the DataSet has no Pozycje table, the
            // method returns an empty list.
            DataSet ds = (DataSet)iDB.instance.Query(sql, "Pozycje").Result;
            if (ds.Tables.Contains("Pozycje"))
            {
                foreach (DataRow row in ds.Tables["Pozycje"].Rows)
                {
                    BiletZbiorczyPozycja_1 pozycja = new BiletZbiorczyPozycja_1(row);
                    ret.Add(pozycja);
                }
            }
            return ret;
        }
    }
}
