/*
 * Reads packaging types (name, weight, active flag) from t_opakowania, ordered by name, and keeps
 * the full list in a static cache filled on the first read of Opakowania. A filter holding an "Id"
 * key narrows the query to that row, and other filter keys are ignored. Queries block until the
 * database returns.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Towary
{
    public class Opakowanie : BaseObject 
    {
        /// <summary>
        /// Loaded once, and nothing in this class refreshes it, so later database changes do not
        /// show in Opakowania.
        /// </summary>
        private static List<Opakowanie> _Opakowania = null;
        public static List<Opakowanie> Opakowania
        {
            get
            {
                if (_Opakowania == null)
                {
                    _Opakowania = GetData();
                }

                return _Opakowania;
            }
        }

        public decimal Waga { get; set; }
        /// <summary>
        /// The true default is overwritten by the constructor from opa_aktywny.
        /// </summary>
        public bool Aktywny { get; set; } = true;

        public Opakowanie(DataRow row)
        {
            Id = DBHelper.GetIntVal("opa_id", row);
            Nazwa = DBHelper.GetStringVal("opa_nazwa", row);
            Waga = DBHelper.GetDecimalVal("opa_waga", row);
            Aktywny = DBHelper.GetBoolVal("opa_aktywny", row);
        }

        #region pobieranie danych

        public static List<Opakowanie> GetData()
        {
            return GetData(new DBFilterData());
        }

        public static List<Opakowanie> GetData(DBFilterData filter)
        {
            List<Opakowanie> lista = new List<Opakowanie>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_opakowania");
            qb.AppendOrderBy("opa_nazwa");

            foreach (var item in filter)
            {
                if (item.Key == "Id")
                {
                    qb.AppendWhere("opa_id = :Id");
                    qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                }
            }

            string query = qb.GetQuery();
            // A result without an "Opakowania" table gives an empty list.
            DataSet ds = (DataSet)iDB.instance.Query(query, "Opakowania").Result;
            if (ds.Tables.Contains("Opakowania"))
            {
                foreach (DataRow row in ds.Tables["Opakowania"].Rows)
                {
                    lista.Add(new Opakowanie(row));
                }
            }

            return lista;
        }

        #endregion
    }
}
