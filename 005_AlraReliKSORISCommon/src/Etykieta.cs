/*
 * Gives label texts by symbol and language, reading per-language values stored as a JSON object in
 * ety_wartosci. The first Value call loads every row of t_etykiety into a static dictionary, and
 * later calls reuse it until CleanEtykiety clears it and the next call reloads. A missing symbol
 * returns an empty string. A missing language falls back to "pl" and then to an empty string.
 */
using System;
using Newtonsoft.Json.Linq;

using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;
using AlraRel.iKSORIS.Common.Database;


namespace AlraRel.iKSORIS.Common
{
    public class Etykieta
    {
        protected static Dictionary<string, Etykieta> _Etykiety = null;
        protected Dictionary<string, string> _Wartosci = null;
        public static void CleanEtykiety()
        {
            _Etykiety = null;
        }
        /// <summary>
        /// With values {"pl":"Kasa","en":"Till"}, the call Value(symbol, "de") returns "Kasa".
        /// </summary>
        public static string Value(string symbol, string lang="pl")
        {
            if (Etykieta._Etykiety == null)
            {
                _Etykiety = Etykieta.GetData(new DBFilterData());
            }
            if (!_Etykiety.ContainsKey(symbol))
            {
                return "";
            }
            Etykieta etykieta = _Etykiety[symbol];
            if (etykieta.Wartosc.ContainsKey(lang))
                return etykieta.Wartosc[lang];
            if (etykieta.Wartosc.ContainsKey("pl"))
                return etykieta.Wartosc["pl"];
            return "";
        }
        public int Id { get; set; }
        public string Symbol
        {
            get;set;
        }
        public string WartosciString
        {
            get;set;
        }
        /// <summary>
        /// Parses once and caches the result. The dictionary is created before parsing, so
        /// unreadable JSON leaves it empty and it is never parsed again. Non-string JSON values are
        /// stored as their JSON text.
        /// </summary>
        public Dictionary<string, string> Wartosc
        {
            get
            {
                if (_Wartosci == null)
                {
                    try
                    {
                        _Wartosci = new Dictionary<string, string>();
                        JObject o = JObject.Parse(WartosciString);
                        IEnumerable<JProperty> properties = o.Properties();
                        foreach (JProperty prop in properties)
                        {
                            _Wartosci[prop.Name] = prop.Value.ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _Wartosci;
            }
        }

        public Etykieta(DataRow row)
        {
            Id = DBHelper.GetIntVal("ety_id", row);
            Symbol = DBHelper.GetStringVal("ety_symbol", row);
            WartosciString = DBHelper.GetStringVal("ety_wartosci", row);
        }

        /// <summary>
        /// Only the filter key "Id" narrows the query, so an empty filter loads every label.
        /// </summary>
        public static Dictionary<string,Etykieta> GetData(DBFilterData filter)
        {
            Dictionary<string, Etykieta> objCollection = new Dictionary<string, Etykieta>();
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_etykiety");
            queryBuilder.AppendOrderBy("ety_id");

            foreach (KeyValuePair<string, object> kvp in filter)
            {
                if (kvp.Key == "Id")
                {
                    queryBuilder.AppendWhere("ety_id = :Id");
                    queryBuilder.SetParamValue("Id", DBHelper.ParseIntToDB(kvp.Value));
                }
            }

            string query = queryBuilder.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Etykiety").Result;
            if (ds.Tables.Contains("Etykiety"))
            {
                foreach (DataRow row in ds.Tables["Etykiety"].Rows)
                {
                    Etykieta e = new Etykieta(row);

                    // Rows come ordered by ety_id, so when symbols repeat, the row with the lowest
                    // id is kept.
                    if(!objCollection.ContainsKey(e.Symbol))
                        objCollection[e.Symbol] = e;
                }
            }
            return objCollection;
        }
    }
}
