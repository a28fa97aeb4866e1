/*
 * Models a database schema version as a major.minor pair and answers version questions against the
 * database. The current version is read once from the highest row of t_wersje and cached
 * statically, and CheckMinimumVersion compares against it. PobierzDateWersji caches installation
 * dates in a dictionary keyed by WersjaBazy, which works because Equals and GetHashCode compare
 * major and minor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Database
{
    public class WersjaBazy
    {
        private static WersjaBazy _AktualnaWersja;
        public static WersjaBazy AktualnaWersja
        {
            get
            {
                // Loaded on first access and then kept; if GetWersja throws, the field stays null
                // and the next access queries again.
                if (_AktualnaWersja == null)
                {
                    _AktualnaWersja = GetWersja();
                }
                return _AktualnaWersja;
            }
        }

        private int _Major;

        public int Major
        {
            get { return _Major; }
            set { _Major = value; }
        }

        private int _Minor;

        public int Minor
        {
            get { return _Minor; }
            set { _Minor = value; }
        }

        public String Text
        {
            // Formats as major.minor: 3 and 12 give "3.12".
            get { return Major.ToString() + "." + Minor.ToString(); }
        }

        public WersjaBazy(int major, int minor)
        {
            this.Major = major;
            this.Minor = minor;
        }

        /// <summary>
        ///  Konstruktor z odczytem wiersza z bazy
        /// </summary>
        /// <param name="row"></param>
        public WersjaBazy(DataRow row)
        {
            this.Major = DBHelper.GetIntVal("wer_major", row);
            this.Minor = DBHelper.GetIntVal("wer_minor", row);
        }



        /// <summary>
        ///  pobiera aktualną wersję bazy z bazy danych
        ///  !!! nie korzystaj bezpośrdnio !!!
        /// </summary>
        private static WersjaBazy GetWersja()
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect("wer_major,wer_minor");
            query.AppendFrom("t_wersje");
            // LIMIT 1 rides on the ORDER BY text, so only the highest version is returned, ordered
            // by major first, then minor.
            query.AppendOrderBy("wer_major DESC,wer_minor DESC LIMIT 1");

            DataSet wersja = (DataSet)iDB.instance.Query(query.GetQuery(false), "Wersje").Result;
            // A missing result table and an empty one both throw, with the query text in the
            // detailed message.
            if (wersja.Tables.Contains("Wersje"))
            {
                if (wersja.Tables["Wersje"].Rows.Count == 0)
                    throw new iKsorisException("Nie udało się pobrać wersji bazy", "Nie udało się pobrać wersji bazy (" + query.GetQuery(false) + ")");
                else
                {
                    DataRowCollection wiersze = wersja.Tables["Wersje"].Rows;
                    return new WersjaBazy(wiersze[0]);
                }
            }
            else
                throw new iKsorisException("Nie udało się pobrać wersji bazy", "Nie udało się pobrać wersji bazy (" + query.GetQuery(false) + ")");

        }


        /// <summary>
        /// Sprawdzanie czy aktualna wersja jest większa lub równa podanej
        /// </summary>
        /// <param name="major"></param>
        /// <returns></returns>
        public static bool CheckMinimumVersion(int major)
        {
            // Passing only a major accepts any minor of that major, because the minor floor is 0.
            return CheckMinimumVersion(major, 0);
        }

        public static bool CheckMinimumVersion(int major, int minor)
        {
            // Major decides first, and minor counts only when the majors are equal. With current
            // 3.5: (2,9) true, (3,5) true, (3,6) false, (4,0) false.
            if (WersjaBazy.AktualnaWersja.Major < major) return false;
            if (WersjaBazy.AktualnaWersja.Major > major) return true;
            return (WersjaBazy.AktualnaWersja.Minor >= minor);
        }

        /// <summary>
        /// Installation dates per version; entries are only added, so a version already looked up
        /// is served from here without a query.
        /// </summary>
        private static Dictionary<WersjaBazy, DateTime> _WersjeDaty = new Dictionary<WersjaBazy, DateTime>();

        /// <summary>
        ///  Pobiera datę wgrania wersji do bazy
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <returns></returns>        
        public static DateTime PobierzDateWersji(int major, int minor)
        {
            WersjaBazy wersja = new WersjaBazy(major, minor);
            // A freshly built instance finds an existing entry because keys compare by value, not
            // by reference.
            if (!_WersjeDaty.ContainsKey(wersja))
            {
                DBQueryBuilder query = new DBQueryBuilder();
                query.AppendSelect("wer_datainstalacji");
                query.AppendFrom("t_wersje");
                query.AppendWhere(" wer_major =:MAJOR AND wer_minor = :MINOR ");
                query.SetParamValue("MAJOR",major.ToString());
                query.SetParamValue("MINOR",minor.ToString());
                query.SetLimit(1);

                DateTime result = (DateTime)iDB.instance.ExecScalar(query.GetQuery(false));
                _WersjeDaty[wersja] = result;
            }
            return _WersjeDaty[wersja];
        }

        public override bool Equals(object obj)
        {
            return ((this.Major == ((WersjaBazy)obj).Major) && (this.Minor == ((WersjaBazy)obj).Minor));
        }

        public override int GetHashCode()
        {
            // Equal versions hash alike: 3.5 gives (3*397)^5 = 1191^5 = 1186.
            return (Major * 397) ^ Minor;
        }
    }
}
