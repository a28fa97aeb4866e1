/*
 * Loads the lines of a BiletZbiorczy_2 as BiletZbiorczyPozycja_2 objects. It builds one line per
 * distinct bil_idmiejsca and bil_idgrupymiejsc among the t_bilety rows of this Id, with a row
 * count and a dop_cenabrutto sum. Place, place group and sector tables are joined onto the grouped
 * result. Opis combines the Termin name with this object's PozycjaCennika name.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.BiletyZbiorcze.Pozycje;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze.Typy
{
    public class BiletZbiorczy_2 : BiletZbiorczy
    {
        public BiletZbiorczy_2(DataRow row) : base(row)
        {
        }

        public override string Opis
        {
            get
            {
                return Termin.Nazwa + " " + PozycjaCennika.Nazwa;
            }
        }
        protected override List<BiletZbiorczyPozycja> GetPozycje()
        {
            List<BiletZbiorczyPozycja> ret = new List<BiletZbiorczyPozycja>();
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendSelect("bil_idmiejsca as idmiejsca");
            queryBuilder.AppendSelect("bil_idgrupymiejsc as idgrupymiejsc");            
            queryBuilder.AppendSelect("count(*) as liczba");
            queryBuilder.AppendSelect("sum(dop_cenabrutto) as wartosc");
            queryBuilder.AppendFrom("t_bilety");
            queryBuilder.AppendJoin("INNER JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id");
            queryBuilder.AppendWhere("bil_idbiletuzbiorczego = " + DBHelper.ParseIdToDB(Id));
            // The price item is not grouped here, so rows with different price items on one place
            // and group merge into a single line, and wartosc may sum mixed prices.
            queryBuilder.AppendGroupBy("bil_idmiejsca,bil_idgrupymiejsc");

            DBQueryBuilder dbQueryBuilder = new DBQueryBuilder();
            dbQueryBuilder.AddWith("pozycje", queryBuilder.GetQuery(false));
            dbQueryBuilder.AppendFrom("pozycje");
            dbQueryBuilder.AppendJoin("inner join t_miejsca ON pozycje.idmiejsca= mie_id");
            dbQueryBuilder.AppendJoin("INNER JOIN t_grupymiejsc ON pozycje.idgrupymiejsc= gmi_id");            
            dbQueryBuilder.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");

            // There is no default ORDER BY here, so without ZbiorczySortowanie the row order is up
            // to the database.
            if (Wzorzec.ZbiorczySortowanie != null && Wzorzec.ZbiorczySortowanie.Count > 0)
            {
                dbQueryBuilder.AppendOrderBy(string.Join(",", Wzorzec.ZbiorczySortowanie.ToArray()));
            }

            string sql = dbQueryBuilder.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(sql, "Pozycje").Result;
            // Returns an empty list when no Pozycje table comes back. The .Result above blocks the
            // calling thread.
            if (ds.Tables.Contains("Pozycje"))
            {
                foreach (DataRow row in ds.Tables["Pozycje"].Rows)
                {
                    BiletZbiorczyPozycja_2 pozycja = new BiletZbiorczyPozycja_2(row);
                    ret.Add(pozycja);
                }
            }
            return ret;
        }
    }
}
