/*
 * Loads ticket categories from t_biletykategorie as id/name objects, with no caching, sorted by
 * name and then id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
    public class KategoriaBiletow : BaseObject
    {
        /// <summary>
        /// Id and Nazwa are inherited from BaseObject and filled from bka_id and bka_nazwa.
        /// </summary>
        public KategoriaBiletow(DataRow row)
        {
            Id = DBHelper.GetIntVal("bka_id", row);
            Nazwa = DBHelper.GetStringVal("bka_nazwa", row);
        }

        /// <summary>
        /// Only the filter key Id narrows the query, to a single bka_id; other keys are ignored. An
        /// empty filter returns all categories, and a missing result table an empty list.
        /// </summary>
        public static List<KategoriaBiletow> GetData(DBFilterData filter)
        {
            List<KategoriaBiletow> result = new List<KategoriaBiletow>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_biletykategorie");
            qb.AppendOrderBy("bka_nazwa,bka_id");

            foreach (var item in filter)
            {
                if (item.Key == "Id")
                {
                    qb.AppendWhere(" bka_id = :Id");
                    qb.AddParamName("Id", DBHelper.ParseIdToDB(item.Value));
                }
            }

            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "BiletyKategorie").Result;


            if (ds.Tables.Contains("BiletyKategorie"))
            {
                foreach (DataRow row in ds.Tables["BiletyKategorie"].Rows)
                {
                    KategoriaBiletow item = new KategoriaBiletow(row);
                    result.Add(item);
                }
            }

            return result;
        }
    }
}
