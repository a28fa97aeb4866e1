/*
 * Loads TerminPlatnosci rows from t_slownikterminowplatnosci into a TerminPlatnosciCollection, a
 * List subclass. The unfiltered collection is cached in a static property on first read, and
 * assigning null makes the next read reload it. The static GetData can narrow the load by the
 * Aktywny flag. The instance GetData turns LiczbaDni into a date, and GetByIds selects entries
 * from a loaded collection.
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
    /// Marks instances as serializable; the static cache is not part of any instance.
    /// </summary>
    [Serializable]
    public class TerminPlatnosci
    {
        #region Statyczne
        /// <summary>
        /// Termin płatności
        /// </summary>
        private static TerminPlatnosciCollection _TerminPlatnosciCollection;
        public static TerminPlatnosciCollection TerminPlatnosciCollection
        {
            get
            {
                // Loaded with an empty filter, so the cache holds active and inactive terms alike.
                if (_TerminPlatnosciCollection == null)
                    _TerminPlatnosciCollection = GetData(new DBFilterData());
                return _TerminPlatnosciCollection;
            }
            set
            {
                _TerminPlatnosciCollection = value;
            }
        }
        #endregion Statyczne

        #region Properties
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public int LiczbaDni { get; set; }
        public bool Aktywny { get; set; }
        public bool Systemowy { get; set; }
        #endregion Properties

        public TerminPlatnosci() { }
        public TerminPlatnosci(DataRow row)
        {
            Id = DBHelper.GetIntVal("stp_id", row);
            Nazwa = DBHelper.GetStringVal("stp_nazwa", row);
            LiczbaDni = DBHelper.GetIntVal("stp_liczbadni", row);
            Aktywny = DBHelper.GetBoolVal("stp_aktywny", row);
            Systemowy = DBHelper.GetBoolVal("stp_systemowy", row);
        }

        public static TerminPlatnosciCollection GetData(DBFilterData filter)
        {
            TerminPlatnosciCollection data = new TerminPlatnosciCollection();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_slownikterminowplatnosci");
            // Only positive day counts act as a sort key. Rows with 0 or fewer days all get a null
            // key, so their order among themselves and against positive rows depends on how the
            // database orders nulls. For example, positive rows with 30, 7 and 14 days sort by
            // value.
            qb.AppendOrderBy("CASE WHEN stp_liczbadni > 0 THEN stp_liczbadni ELSE null END");

            foreach (KeyValuePair<string, object> pair in filter)
            {
                if (pair.Key == "Aktywny")
                {
                    qb.AppendWhere(" stp_aktywny = :Aktywny");
                    // The value goes through ParseBoolToDB, so passing false selects inactive
                    // terms rather than dropping the condition.
                    qb.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(pair.Value));
                }
            }

            string sqlSelect = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(sqlSelect, "TerminyPlatnosci").Result;
            if (ds.Tables.Contains("TerminyPlatnosci"))
            {
                foreach (DataRow row in ds.Tables["TerminyPlatnosci"].Rows)
                {
                    TerminPlatnosci termin = new TerminPlatnosci(row);
                    data.Add(termin);
                }
            }
            return data;
        }

        public DateTime GetData()
        {
            // Counts from the current local date and time, then drops the time. With LiczbaDni 14
            // the result is midnight 14 days from today, with 0 it is today at midnight, and a
            // negative value gives a past date.
            DateTime data = DateTime.Now;
            data = data.AddDays(LiczbaDni);
            return data.Date;
        }
    }

    public class TerminPlatnosciCollection : List<TerminPlatnosci>
    {
        public TerminPlatnosciCollection()
        { }
        public TerminPlatnosciCollection(IEnumerable<TerminPlatnosci> list) : base(list) { }

        public TerminPlatnosciCollection GetByIds(List<int> ids)
        {
            TerminPlatnosciCollection foundTerminy = new TerminPlatnosciCollection();
            // Keeps the order of this collection, not the order of ids. Repeated ids do not repeat
            // entries, and ids with no match are simply absent.
            foundTerminy.AddRange(this.Where(tp => ids.Contains(tp.Id)).ToList());
            return foundTerminy;
        }
    }

}
