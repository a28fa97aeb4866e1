/*
 * Represents a company row from t_firmy with its licence fields, loads all companies, and caches
 * the one flagged as licensee in LicencjobiorcaDane.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common
{
    public class Firma : BaseObject
    {
        private static Firma _LicencjobiorcaDane;

        public string LicencjaDla { get; set; }
        public bool Licencjobiorca { get; set; }

        /// <summary>
        /// Loads every company and keeps the first with Licencjobiorca set; with none it throws
        /// iKsorisException and leaves the cache null, so each later read queries again. The
        /// updater reads LicencjaDla from it.
        /// </summary>
        public static Firma LicencjobiorcaDane
        {
            get
            {
                if (_LicencjobiorcaDane == null)
                {
                    _LicencjobiorcaDane = GetData(new DBFilterData()).Where(f => f.Licencjobiorca).FirstOrDefault();
                    if (_LicencjobiorcaDane == null)
                    {
                        throw new iKsorisException("Brak danych licencjobiorcy");
                    }
                }
                return _LicencjobiorcaDane;
            }
        }

        /// <summary>
        /// Reads only fir_id, fir_nazwa, fir_licencjadla and fir_licencjobiorca, so it also works
        /// on the joined rows DaneFirmy passes in.
        /// </summary>
        public Firma(DataRow row)
        {
            Id = DBHelper.GetIntVal("fir_id", row);
            Nazwa = DBHelper.GetStringVal("fir_nazwa", row);
            LicencjaDla = DBHelper.GetStringVal("fir_licencjadla", row);
            Licencjobiorca = DBHelper.GetBoolVal("fir_licencjobiorca", row);
        }


        /// <summary>
        /// Reads every row of t_firmy with no sort; a missing result table yields an empty list.
        /// </summary>
        public static List<Firma> GetData(DBFilterData filter = null)
        {
            List<Firma> result = new List<Firma>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_firmy");
            Console.WriteLine(qb.GetQuery());
            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "Firmy").Result;

            if (ds.Tables.Contains("Firmy"))
            {
                foreach (DataRow row in ds.Tables["Firmy"].Rows)
                {
                    Firma item = new Firma(row);
                    result.Add(item);
                }
            }

            return result;
        }
    }
}
