/*
 * Maps rows of t_strefy to Strefa objects holding an id and a name. GetData reads the zones sorted
 * by name and then by id, optionally limited to one id. GetDataById wraps GetData and returns a
 * single zone or null.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Kontrola
{
    public class Strefa : BaseObject
    {
        public Strefa(DataRow row) : this(row, "")
        {
        }

        /// <summary>
        /// The prefix goes in front of each column name, so zone columns can be read under other
        /// names. For example, prefix "s_" reads s_str_id and s_str_nazwa, while the one-argument
        /// constructor reads the plain names.
        /// </summary>
        public Strefa(DataRow row, string prefix)
        {
            Id = DBHelper.GetIntVal(prefix + "str_id", row);
            Nazwa = DBHelper.GetStringVal(prefix + "str_nazwa", row);
        }

        public static List<Strefa> GetData(DBFilterData filter)
        {
            List<Strefa> list = new List<Strefa>();

            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_strefy");
            query.AppendOrderBy("str_nazwa,str_id");

            // Only the Id key adds a condition; any other key is ignored, and then every zone is
            // returned.
            foreach (KeyValuePair<string, object> item in filter)
            {
                if (item.Key == "Id")
                {
                    query.AppendWhere(" str_id = :Id");
                    query.AddParamName("Id", DBHelper.ParseIdToDB(item.Value));
                }
            }

            DataSet dataSet = ((DataSet)AlraRel.iKSORIS.Common.Database.iDB.instance.Query(query.GetQuery(), "Strefy").Result);
            if (dataSet.Tables.Contains("Strefy"))
            {
                foreach (DataRow row in dataSet.Tables["Strefy"].Rows)
                {
                    Strefa tmpObj = new Strefa(row);
                    list.Add(tmpObj);
                }
            }
            return list;
        }

        public static Strefa GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);

            List<Strefa> list = GetData(filter);
            // A zone is returned only when exactly one row matches. No match, or more than one
            // match, gives null.
            if (list.Count == 1)
                return list[0];

            return null;
        }
    }
}
