/*
 * Loads rows of t_zleceniaprzygotowaniapozycje joined with t_towary into
 * ZleceniePrzygotowaniaPozycja objects. ZleceniePrzygotowania calls GetData with an IdZlecenia
 * filter to fill its Pozycje list. The DataRow constructor builds the Towar from the joined row
 * alongside the zpp_ columns.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class ZleceniePrzygotowaniaPozycja
    {
        public int Id { get; set; }
        public int IdZlecenia { get; set; }
        public Towar Towar { get; set; }
        public int IdPozycjiDokumentu { get; set; }
        /// <summary>
        /// Read as a decimal, so fractional quantities keep their exact value.
        /// </summary>
        public decimal Ilosc { get; set; }

        public ZleceniePrzygotowaniaPozycja(DataRow row)
        {
            Id = DBHelper.GetIntVal("zpp_id", row);
            IdZlecenia = DBHelper.GetIntVal("zpp_idzlecenia", row);
            // Towar is built from this same row, so the row must come from a query that joins
            // t_towary.
            Towar = new Towar(row);
            IdPozycjiDokumentu = DBHelper.GetIntVal("zpp_idpozycjidokumentu", row);
            Ilosc = DBHelper.GetDecimalVal("zpp_ilosc", row);

        }
        /// <summary>
        /// With an empty filter every position in the table is returned, in no set order.
        /// </summary>
        public static List<ZleceniePrzygotowaniaPozycja> GetData(DBFilterData filter)
        {
            var retData = new List<ZleceniePrzygotowaniaPozycja>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_zleceniaprzygotowaniapozycje");
            // The INNER JOIN drops positions whose zpp_idtowaru has no matching row in t_towary.
            queryBuilder.AppendJoin("INNER JOIN t_towary on zpp_idtowaru = tow_id");

            foreach (KeyValuePair<string, object> param in filter)
            {
                switch (param.Key)
                {
                    case DBFilterData.Id:
                        queryBuilder.AppendWhere("zpp_id = :Id");
                        queryBuilder.SetParamValue(DBFilterData.Id, DBHelper.ParseIntToDB(param.Value));
                        break;
                    // The order id is bound under its own parameter name, so the Id and
                    // IdZlecenia filters can be combined.
                    case DBFilterData.IdZlecenia:
                        queryBuilder.AppendWhere("zpp_idzlecenia = :" + DBFilterData.IdZlecenia);
                        queryBuilder.SetParamValue(DBFilterData.IdZlecenia, DBHelper.ParseIntToDB(param.Value));
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // The result table is named Zlecenia here, as in ZleceniePrzygotowania.GetData, and it
            // only has to match the lookup on the next line.
            DataSet ds = (DataSet)iDB.instance.Query(query, "Zlecenia").Result;
            if (ds.Tables.Contains("Zlecenia"))
            {
                foreach (DataRow row in ds.Tables["Zlecenia"].Rows)
                {
                    retData.Add(new ZleceniePrzygotowaniaPozycja(row));
                }
            }

            return retData;
        }
    }
}
