/*
 * Loads identity document types from t_rodzajedokumentowtozsamosci, sorted by name. The
 * parameterless GetData passes an empty filter to the filtered overload, and Lista keeps that full
 * result in a static field on first access. The class has no base class and declares its own Id
 * and Nazwa.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class RodzajDokumentu
    {
        /// <summary>
        /// Filled once by Lista and not cleared in this class. Filtered reads bypass it by calling
        /// GetData with a filter.
        /// </summary>
        private static List<RodzajDokumentu> _Lista;
        
        public int Id { get; set; }

        public string Nazwa { get; set; }

        public string Skrot { get; set; }

        public RodzajDokumentu(DataRow row)
        {
            Id = DBHelper.GetIntVal("rdo_id", row);
            Nazwa = DBHelper.GetStringVal("rdo_nazwa", row);
            Skrot = DBHelper.GetStringVal("rdo_skrot", row);
        }

        public static List<RodzajDokumentu> Lista
        {
            get
            {
                if (_Lista == null)
                {
                    _Lista = GetData();
                }

                return _Lista;
            }
        }

        public static List<RodzajDokumentu> GetData()
        {
            return GetData(new DBFilterData());
        }

        public static List<RodzajDokumentu> GetData(DBFilterData filter)
        {
            List<RodzajDokumentu> result = new List<RodzajDokumentu>();
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendFrom("t_rodzajedokumentowtozsamosci");

            query.AppendOrderBy("rdo_nazwa");

            // Only the "Id" key adds a condition; other keys are ignored, so an empty filter
            // returns all rows.
            foreach (KeyValuePair<string, object> item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        query.AppendWhere("rdo_id = :Id");
                        query.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }

            string q = query.GetQuery();

            DataSet ds = (DataSet)iDB.instance.Query(q, "RodzajeDokumentow").Result;

            // A missing result table gives an empty list.
            if (ds.Tables.Contains("RodzajeDokumentow"))
            {
                foreach (DataRow row in ds.Tables["RodzajeDokumentow"].Rows)
                {
                    RodzajDokumentu wiersz = new RodzajDokumentu(row);

                    result.Add(wiersz);
                }
            }

            return result;
        }
    }
}
