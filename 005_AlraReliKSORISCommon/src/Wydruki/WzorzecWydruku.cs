/*
 * Loads print templates from t_wzorcebiletow. GetData maps each row to one template and can filter
 * by type. GetDataZeSterownikami left-joins the per-driver rows of t_wzorcebiletowsterowniki, so
 * one template can appear on several rows; it merges these into one object per wzb_id and attaches
 * each joined driver row, keyed by driver id, for SterownikGet. ObslugaZbiorczych checks once
 * whether any templates of type 11 exist and caches the answer.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class WzorzecWydruku
    {

        /// <summary>
        /// Null means the check has not run yet. Once it is set, the value is kept for the life of
        /// the process.
        /// </summary>
        private static bool? _ObslugaZbiorczych = null;

        /// <summary>
        /// Podaje, czy system obsługuje zbiorcze wydruki (odpowiednio skonfigurowane wzorce). 
        /// </summary>
        public static bool ObslugaZbiorczych
        {
            get
            {
                if (_ObslugaZbiorczych == null)
                {
                    try
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("Typ", 11);

                        List<WzorzecWydruku> wzorce = GetData(filter);

                        _ObslugaZbiorczych = wzorce.Count > 0;
                    }
                    catch (iKsorisException)
                    {
                        // A database error counts as no support, and this is cached too, so the
                        // query is not tried again.
                        _ObslugaZbiorczych = false;
                    }
                }

                return _ObslugaZbiorczych.Value;
            }
        }

        public int Id { get; set; }
        public string Nazwa { get; set; }
        public int[] NumeryDrukarek { get; set; }
        /// <summary>
        /// The key is the driver id. A second row for the same driver id makes Dictionary.Add
        /// throw.
        /// </summary>
        private Dictionary<int, WzorzecWydrukuSterownik> _Sterowniki = new Dictionary<int, WzorzecWydrukuSterownik>();
        public int ZbiorczyTyp { get; set; }
        public List<string> ZbiorczySortowanie { get; set; }

        public WzorzecWydruku(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("wzb_id", row);
            this.Nazwa = DBHelper.GetStringVal("wzb_nazwa", row);
            NumeryDrukarek = DBHelper.GetIntArrayVal("wzb_numerdrukarki", row);
            ZbiorczyTyp = DBHelper.GetIntVal("wzb_zbiorcze_typ", row);
            ZbiorczySortowanie = DBHelper.GetStringArrayVal("wzb_zbiorcze_sortowanie", row).ToList();
        }


        /// <summary>
        /// The results are sorted by wzb_id. Typ is the only filter key this method handles; an
        /// empty filter returns every template.
        /// </summary>
        public static List<WzorzecWydruku> GetData(DBFilterData filter)
        {
            List<WzorzecWydruku> list = new List<WzorzecWydruku>();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_wzorcebiletow");
            builder.AppendOrderBy(" wzb_id");

            foreach (var i in filter)
            {
                switch (i.Key)
                {
                    case "Typ":
                        builder.AppendWhere(" wzb_typ = :Typ");
                        builder.SetParamValue("Typ", DBHelper.ParseIntToDB(i.Value));
                        break;
                }
            }

            string query = builder.GetQuery();
            var res = iDB.instance.Query(query, "WzorceBiletow");
            DataSet dset = (DataSet)res.Result;

            if (dset.Tables.Contains("WzorceBiletow"))
            {
                foreach (DataRow prow in dset.Tables["WzorceBiletow"].Rows)
                {
                    WzorzecWydruku wws = new WzorzecWydruku(prow);
                    list.Add(wws);
                }

            }
            return list;
        }


        public static WzorceWydrukuCollection GetDataZeSterownikami(DBFilterData filter)
        {
            WzorceWydrukuCollection list = new WzorceWydrukuCollection();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_wzorcebiletow");

            // The driver filter goes in the join condition, not in WHERE. Templates with no
            // matching driver are still returned, just without any drivers attached.
            if (filter.ContainsKey("Sterowniki"))
            {
                builder.AppendJoin(" LEFT JOIN t_wzorcebiletowsterowniki ON wzb_id = wbs_idwzorca AND  wbs_idsterownika =ANY( :Sterowniki ) ");
            }
            else
            {
                builder.AppendJoin(" LEFT JOIN t_wzorcebiletowsterowniki ON wzb_id = wbs_idwzorca ");
            }

            // Sorting by wzb_id keeps all rows of one template together, and each template's
            // drivers are attached in wbs_id order.
            builder.AppendOrderBy(" wzb_id,wbs_id ");

            foreach (var i in filter)
            {
                switch (i.Key)
                {
                    case "Sterowniki":
                        builder.SetParamValue("Sterowniki", DBHelper.ParseIntArrayToDB(i.Value));
                        break;
                    case "NumeryDrukarek":
                        // The PostgreSQL && operator tests whether two arrays overlap. For
                        // example, a template with {1,3} matches the filter {3,5} because both
                        // contain 3.
                        builder.AppendWhere(" wzb_numerdrukarki && :NumeryDrukarek ");
                        builder.SetParamValue("NumeryDrukarek", DBHelper.ParseIntArrayToDB(i.Value));
                        break;
                }
            }

            string query = builder.GetQuery();
            var res = iDB.instance.Query(query, "WzorceBiletow");
            DataSet dset = (DataSet)res.Result;

            if (dset.Tables.Contains("WzorceBiletow"))
            {
                var rows = dset.Tables["WzorceBiletow"].Rows;

                // In the first pass, the first row of each wzb_id creates the template; later rows
                // with the same id are skipped.
                foreach (DataRow prow in rows)
                {
                    WzorzecWydruku wws = new WzorzecWydruku(prow);
                    if (list.GetById(wws.Id) == null)
                    {
                        list.Add(wws);
                    }
                }

                // In the second pass, only rows with a non-zero wbs_id create a driver entry. The
                // join condition makes wbs_idwzorca equal to wzb_id, so GetById finds the template
                // that the first pass added.
                foreach (DataRow row in rows)
                {
                    if (DBHelper.GetIntVal("wbs_id", row) != 0)
                    {
                        WzorzecWydrukuSterownik sterownik = new WzorzecWydrukuSterownik(row);
                        list.GetById(sterownik.IdWzorca).SterownikAdd(sterownik);
                    }

                }
            }

            return list;
        }

        public void SterownikAdd(WzorzecWydrukuSterownik wws)
        {
            _Sterowniki.Add(wws.IdSterownika, wws);
        }

        /// <summary>
        /// Returns null when the template has no row for that driver.
        /// </summary>
        public WzorzecWydrukuSterownik SterownikGet(int idSterownika)
        {

            if (_Sterowniki.ContainsKey(idSterownika))
            {
                return _Sterowniki[idSterownika];
            }
            else
            {
                return null;
            }
        }


    }
}
