/*
 * Loads warehouses from t_magazyny and keeps them in a lazily filled static list. GetDataById
 * looks an id up in that list and reloads the list once from the database when the id is missing.
 * If the reload does not find it either, it throws an iKsorisException.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
    public class Magazyn : BaseObject
    {
        private string _Symbol;

        public string Symbol
        {
            get => _Symbol;
            set => _Symbol = value;
        }

        public Magazyn(DataRow row) : this(row, "")
        {
        }

        /// <summary>
        /// The prefix lets rows whose warehouse columns carry an extra leading text be read, e.g.
        /// prefix "x_" reads "x_mag_id", "x_mag_nazwa" and "x_mag_symbol".
        /// </summary>
        public Magazyn(DataRow row, string prefix)
        {
            Id = DBHelper.GetIntVal(prefix + "mag_id", row);
            Nazwa = DBHelper.GetStringVal(prefix + "mag_nazwa", row);
            Symbol = DBHelper.GetStringVal(prefix + "mag_symbol", row);
        }

        private static List<Magazyn> _Magazyny;

        public static List<Magazyn> Magazyny
        {
            get
            {
                if (Magazyn._Magazyny == null)
                {
                    Magazyn._Magazyny = GetData(new DBFilterData());
                }
                return Magazyn._Magazyny;
            }
        }

        public static Magazyn GetDataById(int idMagazynu)
        {
            // On a miss, _Magazyny is cleared so the next Magazyny read queries the database
            // again, giving rows added after the first load a chance to be found.
            if (Magazyny.FirstOrDefault(m => m.Id == idMagazynu) == null)
            {
                _Magazyny = null;
            }

            var retVal = Magazyny.FirstOrDefault(m => m.Id == idMagazynu);

            if (retVal == null)
                throw new iKsorisException("Nie znaleziono magazynu", "Nie znaleziono magazynu o id:" + idMagazynu, (iKsorisException.ExeptionTranslationInfo)null);

            return retVal;
        }

        public static List<Magazyn> GetData(DBFilterData filter)
        {
            var magC = new List<Magazyn>();

            var qb = new DBQueryBuilder();
            qb.AppendFrom("t_magazyny");
            qb.AppendOrderBy("mag_nazwa,mag_id");

            // Only an "Id" key narrows the query and other keys are ignored, so an empty filter
            // returns all warehouses ordered by name, then id.
            foreach (var pair in filter)
            {
                if (pair.Key == "Id")
                {
                    qb.AppendWhere(" mag_id = :Id");
                    qb.AddParamName("Id", DBHelper.ParseIdToDB(pair.Value));
                }
            }

            string query = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Magazyny").Result;
            if (ds.Tables.Contains("Magazyny"))
                foreach (DataRow row in ds.Tables["Magazyny"].Rows)
                {
                    var mag = new Magazyn(row);
                    magC.Add(mag);
                }

            return magC;
        }
    }
}
