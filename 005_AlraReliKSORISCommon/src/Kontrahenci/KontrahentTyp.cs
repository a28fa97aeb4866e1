/*
 * Loads contractor types from t_kontrahencitypy, ordered by kot_id, and keeps them in a static
 * list on first access. TypyFiltrowane and TypyDomyslne derive id lists from that cached list on
 * every read. Because GetData always returns a list, even an empty one, the database is queried
 * only once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class KontrahentTyp : BaseObject
    {
        #region Właściwości statyczne

        /// <summary>
        /// Set once by Typy; nothing in this class clears it.
        /// </summary>
        private static List<KontrahentTyp> _Typy;
        
        public static List<KontrahentTyp> Typy
        {
            get
            {
                if (_Typy == null)
                {
                    _Typy = GetData();
                }

                return _Typy;
            }   
        }

        /// <summary>
        /// Only types whose FiltrStandardowy is exactly 1 are included. For example, types with the
        /// values 1, 0 and 2 yield just the id of the first.
        /// </summary>
        public static List<int> TypyFiltrowane => Typy.Where(k => k.FiltrStandardowy == 1).Select(k => k.Id).ToList();

        /// <summary>
        /// Builds a new list on each access, so callers can change it without affecting the cache.
        /// </summary>
        public static List<int> TypyDomyslne => Typy.Where(k => k.FiltrDomyslny).Select(k => k.Id).ToList();

        #endregion

        #region Właściwości

        public int FormularzStandardowy { get; set; }

        public int FiltrStandardowy { get; set; }

        /// <summary>
        /// Ten filtr będzie używany gdy w podanym panelu nie będzie zdefiniowany filtr dla typu kontrahenta.
        /// </summary>
        public bool FiltrDomyslny { get; set; }

        #endregion
        
        public KontrahentTyp(DataRow row)
        {
            Id = DBHelper.GetIntVal("kot_id", row);
            Nazwa = DBHelper.GetStringVal("kot_nazwa", row);
            FormularzStandardowy = DBHelper.GetIntVal("kot_formularzstandardowy", row);
            FiltrStandardowy = DBHelper.GetIntVal("kot_filtrstandardowy", row);
            FiltrDomyslny = DBHelper.GetBoolVal("kot_filtrdomyslny", row);
        }

        public static List<KontrahentTyp> GetData()
        {
            List<KontrahentTyp> result = new List<KontrahentTyp>();
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendFrom("t_kontrahencitypy");

            query.AppendOrderBy("kot_id");

            string q = query.GetQuery();

            DataSet ds = (DataSet)iDB.instance.Query(q, "KontrahenciTypy").Result;

            // If there is no matching table, the result is an empty list, and Typy then caches it.
            if (ds.Tables.Contains("KontrahenciTypy"))
            {
                foreach (DataRow row in ds.Tables["KontrahenciTypy"].Rows)
                {
                    KontrahentTyp typ = new KontrahentTyp(row);

                    result.Add(typ);
                }
            }
            
            return result;
        }
    }
}
