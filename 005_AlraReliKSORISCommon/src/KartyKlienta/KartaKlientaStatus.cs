/*
 * Loads card statuses from t_kartyklientastatusy, ordered by kks_kolejnosc, and maps each row to
 * an object. GetQuery builds the SQL from a filter, GetData runs it and converts the rows, and
 * Statusy keeps the unfiltered result in a static field on first access. GetAktywneOrById then
 * filters that cached list in memory without querying again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public class KartaKlientaStatus : BaseObject
    {
        /// <summary>
        /// Shared by all callers and filled once by Statusy. Nothing in this class resets it, so
        /// later changes to the table are not seen through Statusy.
        /// </summary>
        private static List<KartaKlientaStatus> _Statusy;

        public static List<KartaKlientaStatus> Statusy
        {
            get
            {
                if (_Statusy == null)
                {
                    _Statusy = GetData(new DBFilterData());
                }

                return _Statusy;
            }
        }

        #region Właściwości

        public bool KartaAktywna { get; set; }

        public bool Aktywny { get; set; }

        public int Kolejnosc { get; set; }

        public bool Doladowania { get; set; }


        #endregion
        public KartaKlientaStatus()
        {
        }

        public KartaKlientaStatus(DataRow row)
        {
            Id = DBHelper.GetIntVal("kks_id", row);
            Nazwa = DBHelper.GetStringVal("kks_nazwa", row);
            KartaAktywna = DBHelper.GetBoolVal("kks_kartaaktywna", row);
            Aktywny = DBHelper.GetBoolVal("kks_aktywny", row);
            Kolejnosc = DBHelper.GetIntVal("kks_kolejnosc", row);
            Doladowania = DBHelper.GetBoolVal("kks_kartadoladowania", row);
        }

        private static DBQueryBuilder GetQuery(DBFilterData filter)
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendFrom("t_kartyklientastatusy");
            query.AppendOrderBy("kks_kolejnosc");

            // Only the "Id" key adds a condition and any other key is ignored, so an empty filter
            // returns every status.
            foreach (KeyValuePair<string, object> item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        query.AppendWhere("kks_id = :Id");
                        query.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
                        break;
                }
            }

            Console.WriteLine(query.GetQuery());

            return query;
        }

        public static List<KartaKlientaStatus> GetData(DBFilterData filter)
        {
            List<KartaKlientaStatus> result = new List<KartaKlientaStatus>();

            DBQueryBuilder query = GetQuery(filter);

            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "Statusy").Result;

            // When the result has no "Statusy" table, the method returns an empty list instead of
            // failing.
            if (ds.Tables.Contains("Statusy"))
            {
                foreach (DataRow row in ds.Tables["Statusy"].Rows)
                {
                    KartaKlientaStatus status = new KartaKlientaStatus(row);

                    result.Add(status);
                }
            }

            return result;
        }

        public static List<KartaKlientaStatus> GetAktywneOrById(int id)
        {
            // Keeps the active statuses plus the one whose Id matches, even if it is inactive. For
            // example, if status 3 is inactive, id 3 returns the active ones and status 3, while
            // an id that matches nothing returns only the active ones.
            return Statusy.Where(s => s.Aktywny || s.Id == id)
                          .ToList();
        }
    }
}
