/*
 * Loads the history entries of cycles from t_cyklehistoria and turns each result row into a
 * CyklHistoria object. GetData builds one query that left-joins employees, actions and positions,
 * so each returned row also carries the columns that the constructor hands to Pracownik, Akcja and
 * Stanowisko. Entries come back newest first, and the cycle id is the only filter the query
 * applies.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Cykle
{
    public class CyklHistoria
    {
        /// <summary>
        /// The nested objects and the chi_ fields are all read from the same joined row, so the row
        /// has to hold both the chi_ columns and the columns of the joined tables that the three
        /// nested constructors read.
        /// </summary>
        public CyklHistoria(DataRow row)
        {
            Pracownik = new Pracownik(row);
            Akcja = new Akcja(row);
            Stanowisko = new Stanowisko(row);
            Id = DBHelper.GetIntVal("chi_id", row);
            IdCyklu = DBHelper.GetIntVal("chi_idcyklu", row);
            IdAkcji = DBHelper.GetIntVal("chi_idakcji", row);
            IdPracownika = DBHelper.GetIntVal("chi_idpracownika", row);
            IdStanowiska = DBHelper.GetIntVal("chi_idstanowiska", row);
            DataWprowadzenia = DBHelper.GetDateTimeVal("chi_datawprowadzenia", row);
            Opis = DBHelper.GetStringVal("chi_opis", row);
        }

        public int Id { get; set; }
        public int IdCyklu { get; set; }
        public DateTime DataWprowadzenia { get; set; }
        public string Opis { get; set; }
        public int IdStanowiska { get; set; }
        public int IdPracownika { get; set; }
        public int IdAkcji { get; set; }
        public Akcja Akcja { get; set; }
        public Pracownik Pracownik { get; set; }
        public Stanowisko Stanowisko { get; set; }

        public static List<CyklHistoria> GetData(DBFilterData filter)
        {
            List<CyklHistoria> list = new List<CyklHistoria>();
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_cyklehistoria");
            query.AppendJoin("LEFT JOIN t_pracownicy ON chi_idpracownika = pra_id");
            query.AppendJoin("LEFT JOIN t_akcje ON chi_idakcji = akc_id");
            query.AppendJoin("LEFT JOIN t_stanowiska ON chi_idstanowiska = stn_id");
            query.AppendOrderBy(" chi_datawprowadzenia DESC ");

            // Keys other than IdCyklu are ignored, so an empty filter returns the history entries
            // of every cycle.
            foreach (KeyValuePair<string, object> item in filter)
            {
                if (item.Key == "IdCyklu")
                {
                    query.AppendWhere(" chi_idcyklu = :IdCyklu");
                    query.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(item.Value));
                }
            }
            string str = query.GetQuery();
            Console.WriteLine(str);
            DataSet dataSet =
                ((DataSet)AlraRel.iKSORIS.Common.Database.iDB.instance.Query(str, "t_cyklehistoria").Result);
            // If the result set has no t_cyklehistoria table, the method returns an empty list
            // rather than failing.
            if (dataSet.Tables.Contains("t_cyklehistoria"))
            {
                foreach (DataRow row in dataSet.Tables["t_cyklehistoria"].Rows)
                {
                    CyklHistoria cyklhi = new CyklHistoria(row);

                    list.Add(cyklhi);
                }
            }
            return list;
        }
    }
}
