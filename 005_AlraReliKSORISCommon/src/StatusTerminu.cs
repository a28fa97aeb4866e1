/*
 * Reads the rows of t_statusyterminow into StatusTerminu objects, keeping only the id and name.
 * The static Statusy list caches them on first read, and setting it to null makes the next read
 * query the database again.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Status terminu
    /// </summary>
    public class StatusTerminu : BaseObject
    {
        private static List<StatusTerminu> _Statusy;
        public static List<StatusTerminu> Statusy
        {
            get
            {
                if (_Statusy == null)
                {
                    _Statusy = GetData();
                }
                return _Statusy;
            }
            set { _Statusy = value; }
        }


        public StatusTerminu() { }
        public StatusTerminu(DataRow row)
        {
            Id = DBHelper.GetIntVal("ste_id", row);
            Nazwa = DBHelper.GetStringVal("ste_nazwa", row);
        }

        /// <summary>
        /// Passes DefaultFilter, which is an empty DBFilterData.
        /// </summary>
        public static List<StatusTerminu> GetData() => GetData(DefaultFilter());

        public static List<StatusTerminu> GetData(DBFilterData filter)
        {
            List<StatusTerminu> data = new List<StatusTerminu>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_statusyterminow");
            // Sorted by ste_kolejnosc, and ste_aktywny only orders rows that share the same
            // ste_kolejnosc.
            qb.AppendOrderBy("ste_kolejnosc,ste_aktywny");

            string sqlSelect = qb.GetQuery(false);

            DataSet ds = (DataSet)iDB.instance.Query(sqlSelect, "Statusy").Result;
            if (ds.Tables.Contains("Statusy"))
            {
                foreach (DataRow row in ds.Tables["Statusy"].Rows)
                {
                    StatusTerminu status = new StatusTerminu(row);
                    data.Add(status);
                }
            }
            return data;
        }

        public static DBFilterData DefaultFilter()
        {
            return new DBFilterData();
        }
    }


}
