/*
 * Maps rows of t_kategoriezlecenprzygotowania to ZleceniePrzygotowaniaKategoria objects and loads
 * them, optionally by id. The DataRow constructor is also used by ZleceniePrzygotowania, which
 * passes it a row joined with this table, so both queries must supply the kzp_ columns under the
 * same names.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class ZleceniePrzygotowaniaKategoria : BaseObject
    {
        /// <summary>
        /// Określa operacje na zleceniach dla tej kategorii przy sprzedaży
        /// </summary>
        public enum ObslugaNumeruZewnetrznegoEnum
        {
            /// <summary>
            /// Zlecenie nie posiada numeru zewnętrznego
            /// </summary>
            Brak = 0,
            /// <summary>
            /// Zlecenie posiada numer zewnętrzny, ale podanie go jest opcjonalne
            /// </summary>
            Opcjonalny = 1,
            /// <summary>
            /// Zlecenie posiada numer zewnętrzny i jest wymagane jego podanie
            /// </summary>
            Wymagany = 2
        }
        /// <summary>
        /// Filled from kzp_numer_drukarki as an int array, so one category can list several printer
        /// numbers.
        /// </summary>
        public int[] NumaryDrukarek { get; set; }
        public ObslugaNumeruZewnetrznegoEnum ObslugaNumeruZewnetrznego { get; set; }
        public bool Aktywna { get; set; }

        public ZleceniePrzygotowaniaKategoria(DataRow row)
        {
            Id = DBHelper.GetIntVal("kzp_id", row);
            Nazwa = DBHelper.GetStringVal("kzp_nazwa", row);
            NumaryDrukarek = DBHelper.GetIntArrayVal("kzp_numer_drukarki", row);
            // The cast accepts any stored integer, so a value outside 0 to 2 becomes an unnamed
            // enum value instead of failing.
            ObslugaNumeruZewnetrznego = (ObslugaNumeruZewnetrznegoEnum)DBHelper.GetIntVal("kzp_obsluga_numeru_zewnetrznego", row);
            Aktywna = DBHelper.GetBoolVal("kzp_aktywna", row);
        }

        public static List<ZleceniePrzygotowaniaKategoria> GetData(DBFilterData filter)
        {
            var retData = new List<ZleceniePrzygotowaniaKategoria>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_kategoriezlecenprzygotowania");

            // Only DBFilterData.Id is acted on, so with an empty filter every category is
            // returned, in no set order.
            foreach (KeyValuePair<string, object> param in filter)
            {
                if (param.Key == DBFilterData.Id)
                {
                    queryBuilder.AppendWhere("kzp_id = :Id");
                    queryBuilder.SetParamValue(DBFilterData.Id, DBHelper.ParseIntToDB(param.Value));
                }
            }

            string query = queryBuilder.GetQuery(false);
            // Blocks on the query's Result, and the result table name must match the one checked
            // below.
            DataSet ds = (DataSet)iDB.instance.Query(query, "KategorieZlecen").Result;
            if (ds.Tables.Contains("KategorieZlecen"))
            {
                // Each row becomes one category through the same constructor that
                // ZleceniePrzygotowania uses for its joined rows.
                foreach (DataRow row in ds.Tables["KategorieZlecen"].Rows)
                {
                    retData.Add(new ZleceniePrzygotowaniaKategoria(row));
                }
            }

            return retData;
        }
    }
}
