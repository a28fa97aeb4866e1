/*
 * Provides the cycle schemes stored in t_cykleschematy, each with an id, a name and two decimal
 * limits. Schematy loads the whole table through GetData on its first read and keeps the list in a
 * static field. Every later read, from any caller, returns that same list without querying again.
 */
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Cykle
{
    public class CyklSchemat : BaseObject
    {
        /// <summary>
        /// Null until Schematy is first read; after that it holds the list that each later read
        /// returns.
        /// </summary>
        private static List<CyklSchemat> _Schematy;

        private decimal _Limit;
        private decimal _LimitMax;
        public static List<CyklSchemat> Schematy
        {
            get
            {
                if (_Schematy == null)
                {
                    _Schematy = GetData(new DBFilterData());
                }
                return _Schematy;
            }
        }

        public decimal Limit
        {
            get
            {
                return this._Limit;
            }
            set
            {
                this._Limit = value;
            }
        }

        public decimal LimitMax
        {
            get
            {
                return this._LimitMax;
            }
            set
            {
                this._LimitMax = value;
            }
        }

        public CyklSchemat(DataRow row)
        {
            Id = DBHelper.GetIntVal("csh_id", row);
            Nazwa = DBHelper.GetStringVal("csh_nazwa", row);
            Limit = DBHelper.GetDecimalVal("csh_limit", row);
            // LimitMax comes from the csh_maksymalnylimit column and Limit from csh_limit; both
            // are read as decimals.
            LimitMax = DBHelper.GetDecimalVal("csh_maksymalnylimit", row);
        }

        /// <summary>
        /// The query has no condition, so the result is the full table, or an empty list if the
        /// result set lacks the Schematy table.
        /// </summary>
        public static List<CyklSchemat> GetData(DBFilterData filter)
        {
            List<CyklSchemat> list = new List<CyklSchemat>();

            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_cykleschematy");
            string data = query.GetQuery();
            DataSet ds = (DataSet)Database.iDB.instance.Query(data, "Schematy").Result;
            if (ds.Tables.Contains("Schematy"))
            {

                foreach (DataRow row in ds.Tables["Schematy"].Rows)
                {
                    CyklSchemat obj = new CyklSchemat(row);
                    list.Add(obj);
                }
            }
            return list;
        }

    }
}
