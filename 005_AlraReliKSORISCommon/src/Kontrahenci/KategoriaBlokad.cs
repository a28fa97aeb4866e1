/*
 * Loads blocking categories from table t_kontrahenciblokadykategorie into KategoriaBlokad objects,
 * each holding Id and Nazwa. GetData builds the SQL from a DBFilterData, the static Wszystkie
 * caches the unfiltered result, and GetDataById narrows the query to one id.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class KategoriaBlokad : BaseObject
    {
        private static List<KategoriaBlokad> _Wszystkie;
        /// <summary>
        /// On first read, Wszystkie queries the database only when
        /// WersjaBazy.CheckMinimumVersion(72, 2) passes. Otherwise it caches an empty list, so no
        /// query against the table is ever sent.
        /// </summary>
        public static List<KategoriaBlokad> Wszystkie {
            get {
                if (_Wszystkie == null)
                {
                    if (WersjaBazy.CheckMinimumVersion(72, 2))
                    {
                        _Wszystkie = GetData();
                    } else
                    {
                        _Wszystkie = new List<KategoriaBlokad>();
                    }
                }
                return _Wszystkie;
            }
            // Setting null clears the cache, so the next read loads it again.
            set => _Wszystkie = value;
        }

        public KategoriaBlokad()
        {

        }

        public KategoriaBlokad(System.Data.DataRow row)
        {
            Id = DBHelper.GetIntVal("kbk_id", row);
            Nazwa = DBHelper.GetStringVal("kbk_nazwa", row);
        }

        public static List<KategoriaBlokad> GetData()
        {
            return GetData(DefaultFilter());
        }

        public static List<KategoriaBlokad> GetData(DBFilterData filter)
        {
            List<KategoriaBlokad> wyniki = new List<KategoriaBlokad>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_kontrahenciblokadykategorie");

            qb.AppendOrderBy("kbk_nazwa");

            // Only the "Id" key adds a WHERE clause; any other key in the filter is ignored, so
            // DefaultFilter returns every row, sorted by kbk_nazwa.
            foreach (var param in filter)
            {
                if (param.Key == "Id")
                {
                    qb.AppendWhere("kbk_id = :Id");
                    qb.SetParamValue("Id", DBHelper.ParseIntToDB(param.Value));
                }
            }

            string sql = qb.GetQuery(false);

            // The async query is blocked on with .Result. If the DataSet has no
            // "KontrahenciKategorie" table, an empty list comes back instead of an exception.
            var result = iDB.instance.Query(sql, "KontrahenciKategorie").Result; //async
            System.Data.DataSet dsWyniki = (System.Data.DataSet)result;

            if (!dsWyniki.Tables.Contains("KontrahenciKategorie"))
            {
                return wyniki;
            }
            foreach (System.Data.DataRow row in dsWyniki.Tables["KontrahenciKategorie"].Rows)
            {
                var item = new KategoriaBlokad(row);
                wyniki.Add(item);
            }
            return wyniki;

        }

        /// <summary>
        /// Pobierz kategorię po jej ID
        /// </summary>
        /// <param name="idKategorii"></param>
        /// <returns></returns>
        public static KategoriaBlokad GetDataById(int idKategorii)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", idKategorii);
            var wynik = GetData(filter);

            // Null is returned both when no row has the id and when more than one row is returned.
            if (wynik.Count == 1)
            {
                return wynik[0];
            }

            return null;

        }

        public static DBFilterData DefaultFilter()
        {
            DBFilterData filter = new DBFilterData();
            return filter;
        }

        /// <summary>
        /// String conversion of a category yields its Nazwa.
        /// </summary>
        public override string ToString()
        {
            return Nazwa;
        }
    }
}
