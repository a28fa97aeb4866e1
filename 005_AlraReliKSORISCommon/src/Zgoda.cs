/*
 * Consent definitions read from t_zgody, joined with the per-module settings for Config.ID_MODULU.
 * A static list, loaded on the first read of Zgody, serves GetById. Zgody has no setter and no
 * method here resets it, so the first load is kept. Each row becomes a Zgoda through the DataRow
 * constructor, which also reads the module columns that come from the join.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
    public class Zgoda : BaseObject
    {
        #region Pola statyczne
        /// <summary>
        /// Cache behind Zgody; it is null until the first read.
        /// </summary>
        private static List<Zgoda> _Zgody;

        public static List<Zgoda> Zgody
        {
            get
            {
                if (_Zgody == null)
                {
                    _Zgody = GetData();
                }
                return _Zgody;
            }
        }
        #endregion

        /// <summary>
        /// Zgody standardowe: ich identyfikatory to zgoda1, zgoda2 i zgoda3 układu formularza
        /// </summary>
        public enum ZgodaEnum
        {
            REGULAMIN = 1,
            POLITYKA_PRYWATNOSCI = 2,
            NEWSLETTER = 3
        }

        #region Konstruktory
        public Zgoda(DataRow row)
        {
            Id = DBHelper.GetIntVal("zgo_id", row);
            Nazwa = DBHelper.GetStringVal("zgo_nazwa", row);
            Tresc = DBHelper.GetStringVal("zgo_tresc", row);
            Aktywna = DBHelper.GetBoolVal("zgo_aktywna", row);
            Kolejnosc = DBHelper.GetIntVal("zgo_kolejnosc", row);

            // A null column leaves RodzajeKontrahentow null, which is not the same as an empty
            // list.
            if (row.IsNull("zgo_rodzajekontrahentow"))
            {
                RodzajeKontrahentow = null;
            }
            else
            {
                RodzajeKontrahentow = new List<int>(DBHelper.GetIntArrayVal("zgo_rodzajekontrahentow", row));
            }
            // True only when the query has a zgm_id column and this row's value is not null, that
            // is, when the LEFT JOIN found settings for this module.
            WidocznaDlaModulu = DBHelper.ConstainsColumn("zgm_id", row) && !row.IsNull("zgm_id");
            WartoscDomyslna = DBHelper.GetBoolVal("zgm_wartoscdomyslna", row);
            Wymagana = DBHelper.GetBoolVal("zgm_wymagane", row);
        }
        #endregion

        #region Implementacja IDBObject
        public static List<Zgoda> GetData()
        {
            return GetData(new DBFilterData());
        }
        public static List<Zgoda> GetData(DBFilterData filter)
        {
            List<Zgoda> rv = new List<Zgoda>();

            // Results come back ordered by zgo_kolejnosc.
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_zgody");
            // The LEFT JOIN keeps consents that have no settings for this module and gives them
            // null zgm_ columns instead of dropping them. The module id is appended into the SQL
            // text.
            qb.AppendJoin("LEFT JOIN t_zgodymoduly ON zgo_id = zgm_idzgody AND zgm_idmodulu = " + Config.ID_MODULU);
            qb.AppendOrderBy("zgo_kolejnosc");
            string query = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Zgody").Result;
            // If the result has no Zgody table, the method returns an empty list.
            if (ds.Tables.Contains("Zgody"))
            {
                foreach (DataRow r in ds.Tables["Zgody"].Rows)
                {
                    Zgoda z = new Zgoda(r);
                    rv.Add(z);
                }
            }
            return rv;
        }
        #endregion

        #region Pomocnicze
        public static Zgoda GetById(int id)
        {
            // Searches the cached list, not the database, and returns null when no consent has
            // that id.
            return Zgody.FirstOrDefault(zg => zg.Id == id);
        }
        #endregion

        #region Właściwości
        public string Tresc
        {
            get;
            set;
        }

        public bool Aktywna
        {
            get;
            set;
        }

        public int Kolejnosc
        {
            get;
            set;
        }

        /// <summary>
        /// Lista z identyfikatorami rodzajów kontrahenta. Oznacza na jakim rodzaju kontrahenta będzie widoczna zgoda.
        /// </summary>
        public List<int> RodzajeKontrahentow
        {
            get;
            set;
        }

        public bool WidocznaDlaModulu
        {
            get;
            set;
        }

        public bool WartoscDomyslna
        {
            get;
            set;
        }

        public bool Wymagana
        {
            get;
            set;
        }
        #endregion
    }
}
