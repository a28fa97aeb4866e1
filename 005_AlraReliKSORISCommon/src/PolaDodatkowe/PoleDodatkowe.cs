/*
 * Loads extra field definitions from t_kartotekipoladodatkowe and serves them grouped by kartoteka
 * id. All definitions, hidden ones included, are read once into a static cache on the first
 * request, and later requests are answered from it.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.JSONWebService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.PolaDodatkowe
{
    public class PoleDodatkowe : BaseObject
    {
        /// <summary>
        /// Callers receive the cached list itself, so changing a returned list changes it for every
        /// later caller.
        /// </summary>
        protected static Dictionary<int, List<PoleDodatkowe>> _Pola;

        public static List<PoleDodatkowe> getPolaDlaKartoteki(KARTOTEKA_ENUM kartoteka)
        {
            return getPolaDlaKartoteki((int)kartoteka);
        }

        public static List<PoleDodatkowe> getPolaDlaKartoteki(int kartoteka)
        {
            if (_Pola == null)
                WczytajPola();
            // An id with no fields gets a new empty list, which is not cached.
            if (_Pola.ContainsKey(kartoteka))
                return _Pola[kartoteka];
            else
                return new List<PoleDodatkowe>();
        }

        public int IdKartoteki { get; set; }
        public string Typ { get; set; }
        public string Etykieta { get; set; }
        public bool Wymagane { get; set; }
        public bool Ukryte { get; set; }

        public PoleDodatkowe(DataRow row) : base()
        {
            this.Id = DBHelper.GetIntVal("kpd_id", row);
            // The name is stored lower-case and the type upper-case, so comparisons against them
            // must use those cases.
            this.Nazwa = DBHelper.GetStringVal("kpd_nazwa", row).ToLower();
            this.IdKartoteki = DBHelper.GetIntVal("kpd_idkartoteki", row);
            this.Typ = DBHelper.GetStringVal("kpd_typ", row).ToUpper();
            this.Etykieta = DBHelper.GetStringVal("kpd_etykieta", row);
            this.Wymagane = DBHelper.GetBoolVal("kpd_wymagane", row);
            this.Ukryte = DBHelper.GetBoolVal("kpd_ukryte", row);
        }

        /// <summary>
        /// The only recognised filter is "!Ukryte" with the value false, which drops hidden fields.
        /// Its value must be a bool or the cast throws, and other keys are ignored.
        /// </summary>
        public static List<PoleDodatkowe> GetData(DBFilterData filter)
        {
            List<PoleDodatkowe> list = new List<PoleDodatkowe>();
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_kartotekipoladodatkowe");
            query.AppendOrderBy("kpd_id");

            foreach (var kvp in filter)
            {
                if (kvp.Key == "!Ukryte" && (bool)kvp.Value == false)
                    query.AppendWhere(" kpd_ukryte = false ");
            }

            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "PolaDodatkowe").Result;
            if (ds.Tables.Contains("PolaDodatkowe"))
            {
                foreach (DataRow row in ds.Tables["PolaDodatkowe"].Rows)
                {
                    PoleDodatkowe pole = new PoleDodatkowe(row);
                    list.Add(pole);
                }
            }

            return list;
        }

        /// <summary>
        /// The dictionary is filled locally and assigned after the query, so if the query throws,
        /// _Pola stays null and the next call tries again.
        /// </summary>
        private static void WczytajPola()
        {
            var pola = new Dictionary<int, List<PoleDodatkowe>>();
            // An empty filter is passed, so hidden fields are cached too, in kpd_id order within
            // each kartoteka.
            var wszystkiePola = PoleDodatkowe.GetData(new DBFilterData());
            foreach (var pole in wszystkiePola)
            {
                if (!pola.ContainsKey(pole.IdKartoteki))
                    pola.Add(pole.IdKartoteki, new List<PoleDodatkowe>());
                pola[pole.IdKartoteki].Add(pole);
            }
            _Pola = pola;
        }
    }
}
