/*
 * Reads JPK codes from t_jpk_kody into objects and keeps the unfiltered list in a static cache.
 * Kod_RO, Kod_FP and Kod_WEW pick codes with Ids 1, 2 and 3 from that cache. GetData returns an
 * empty list without querying when the database version is too low.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.JPK
{
    public class JPK_Kod : BaseObject
    {
        #region dane statyczne

        private static List<JPK_Kod> _Kody;

        /// <summary>
        /// The first read runs an unfiltered query and stores its result, and every later read
        /// returns that same list. If the version check failed at that moment, the empty list is
        /// what gets cached.
        /// </summary>
        public static List<JPK_Kod> Kody { get { if (_Kody == null) _Kody = GetData(new DBFilterData()); return _Kody; } }
        /// <summary>
        /// Returns null when the cache has no code with this Id, for example when the version check
        /// produced an empty list.
        /// </summary>
        public static JPK_Kod Kod_RO { get { return Kody.FirstOrDefault(k => k.Id == 1); } }
        public static JPK_Kod Kod_FP { get { return Kody.FirstOrDefault(k => k.Id == 2); } }
        public static JPK_Kod Kod_WEW { get { return Kody.FirstOrDefault(k => k.Id == 3); } }

        #endregion

        public int Typ { get; set; }

        public string IdZewnetrzne { get; set; }
        public string Opis { get; set; }

        public JPK_Kod(DataRow row)
        {
            Id = DBHelper.GetIntVal("jko_id", row);
            Nazwa = DBHelper.GetStringVal("jko_nazwa", row);
            IdZewnetrzne = DBHelper.GetStringVal("jko_idzewnetrzne", row);
            Opis = DBHelper.GetStringVal("jko_opis", row);
            Typ = DBHelper.GetIntVal("jko_typ", row);
        }

        public static List<JPK_Kod> GetData(DBFilterData filter)
        {
            // CheckMinimumVersion is called with 70 and 2; when it fails, no query is built or
            // run.
            if (!WersjaBazy.CheckMinimumVersion(70, 2)) return new List<JPK_Kod>();

            List<JPK_Kod> list = new List<JPK_Kod>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_jpk_kody");
            qb.AppendOrderBy("jko_typ, jko_nazwa");

            // Only the "Id" key adds a condition; any other key in the filter is skipped.
            foreach (var f in filter)
            {
                switch (f.Key)
                {
                    case "Id":
                        qb.AppendWhere(" jko_id = :Id");
                        qb.AddParamName("Id", DBHelper.ParseIdToDB(f.Value));
                        break;
                }
            }
            var ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "Kody").Result;
            // When the result has no Kody table, the empty list is returned.
            if (ds.Tables.Contains("Kody"))
            {
                foreach (var r in ds.Tables["Kody"].Rows)
                {
                    JPK_Kod obj = new JPK_Kod((DataRow)r);
                    list.Add(obj);
                }
            }
            return list;
        }
    }


    
}
