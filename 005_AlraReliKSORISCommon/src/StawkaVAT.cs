/*
 * Loads StawkaVAT rows from t_stawkivat and serves them from a static dictionary keyed by Id. The
 * dictionary is filled on first access to Stawki and never rebuilt, since the property has no
 * setter. GetStawka reads from that dictionary, while GetData always queries the database and can
 * narrow the load to one Id. Equality and hashing depend only on Id, so two objects loaded
 * separately for the same rate compare equal.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    public class StawkaVAT : BaseObject
    {
        protected static Dictionary<int, StawkaVAT> _Stawki;
        public static Dictionary<int, StawkaVAT> Stawki
        {
            get
            {
                if (_Stawki == null)
                {
                    List<StawkaVAT> lista = GetData(new DBFilterData());
                    _Stawki = new Dictionary<int, StawkaVAT>();
                    foreach (StawkaVAT stawka in lista)
                    {
                        // Ids must be unique: Dictionary.Add throws ArgumentException on a
                        // repeated Id. By then _Stawki is already assigned, so later reads see
                        // only the rates added before the failure.
                        _Stawki.Add(stawka.Id, stawka);
                    }
                }
                return _Stawki;
            }
        }

        /// <summary>
        /// Zwraca stawkę po Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static StawkaVAT GetStawka(int id)
        {
            // An id not in the dictionary throws KeyNotFoundException instead of returning null.
            return Stawki[id];
        }

        /// <summary>
        /// Wartość (liczba)
        /// </summary>
        public int Wartosc { get; set; }

        /// <summary>
        /// Symbol PTU w programie (np. A, B C itd. )
        /// </summary>
        public string PTU { get; set; }
        public string IdZewnetrzne { get; set; }
        /// <summary>
        /// Zwolniona z VATu
        /// </summary>
        public bool Zwolniona { get; set; }

        public StawkaVAT(DataRow row)
        {
            Id = DBHelper.GetIntVal("sta_id", row);
            Nazwa = DBHelper.GetStringVal("sta_nazwa", row);
            Wartosc = DBHelper.GetIntVal("sta_wartosc", row);
            PTU = DBHelper.GetStringVal("sta_ptu", row);
            IdZewnetrzne = DBHelper.GetStringVal("sta_idzewnetrzne", row);
            Zwolniona = DBHelper.GetBoolVal("sta_zwolniona", row);
        }

        public static List<StawkaVAT> GetData(DBFilterData filter)
        {
            List<StawkaVAT> data = new List<StawkaVAT>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_stawkivat");
            qb.AppendOrderBy("sta_nazwa");
            foreach (KeyValuePair<string, object> pair in filter)
            {
                // Only the Id key is recognised, and other keys are ignored. An empty filter
                // returns all rates ordered by sta_nazwa.
                if (pair.Key == "Id")
                {
                    qb.AppendWhere("sta_id = :Id");
                    qb.SetParamValue("Id", DBHelper.ParseIntToDB(pair.Value));
                }
            }

            string sqlSelect = qb.GetQuery(false);

            DataSet ds = (DataSet)iDB.instance.Query(sqlSelect, "StawkiVAT").Result;
            if (ds.Tables.Contains("StawkiVAT"))
            {
                foreach (DataRow row in ds.Tables["StawkiVAT"].Rows)
                {
                    data.Add(new StawkaVAT(row));
                }
            }
            return data;
        }

        public override bool Equals(object obj)
        {
            StawkaVAT other = obj as StawkaVAT;
            // Null or an object of another type is never equal; otherwise only Id is compared.
            return other != null && this.Id.Equals(other.Id);
        }

        public override int GetHashCode()
        {
            // Returning Id keeps hashing consistent with Equals, so rates behave correctly as
            // dictionary keys and in sets.
            return this.Id;
        }

    }
}
