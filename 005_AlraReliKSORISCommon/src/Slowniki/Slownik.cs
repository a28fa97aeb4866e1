/*
 * Loads dictionaries and their values from the database and turns one record's dictionary choices
 * into text. Slownik keeps a process-wide list of dictionaries read once from t_slowniki, and each
 * dictionary fetches its own values through SlownikWartosc.GetDataBySlownik the first time they
 * are read. WartosciSlownikow holds a map from dictionary id to the chosen value ids. It parses
 * that map lazily from JSON, writes it back with ParseDB, and podmienZnacznik resolves it to text
 * through Slownik.GetWartosci. Every database read blocks on the query's Result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common.Slowniki
{
    public class Slownik : BaseObject
    {
        #region cache

        /// <summary>
        /// Filled on the first read of Slowniki and kept for the life of the process. Nothing in
        /// this class clears it, so dictionaries added later are not picked up by this list.
        /// </summary>
        private static List<Slownik> _Slowniki = null;
        public static List<Slownik> Slowniki
        {
            get
            {
                if (_Slowniki == null)
                {
                    _Slowniki = GetData();
                }

                return _Slowniki;
            }
        }

        #endregion

        public List<int> Kartoteki { get; set; }
        public bool Multiple { get; set; }

        /// <summary>
        /// Per-instance cache of this dictionary's values, loaded in slw_kolejnosc order on the
        /// first read of Wartosci.
        /// </summary>
        private List<SlownikWartosc> _Wartosci;
        public List<SlownikWartosc> Wartosci
        {
            get
            {
                if (_Wartosci == null)
                {
                    _Wartosci = SlownikWartosc.GetDataBySlownik(Id);
                }

                return _Wartosci;
            }
        }

        /// <summary>
        /// Looks the id up in the cached Slowniki list. An unknown id gives a new empty list rather
        /// than null, so callers can enumerate the result directly.
        /// </summary>
        public static List<SlownikWartosc> GetWartosci(int idSlownika)
        {
            var slownik = Slowniki.FirstOrDefault(s => s.Id == idSlownika);
            if (slownik == null)
            {
                return new List<SlownikWartosc>();
            }
            return slownik.Wartosci;
        }

        public Slownik(DataRow row)
        {
            Id = DBHelper.GetIntVal("slo_id", row);
            Nazwa = DBHelper.GetStringVal("slo_nazwa", row);
            Kartoteki = DBHelper.GetIntArrayVal("slo_kartoteki", row).ToList();
            Multiple = DBHelper.GetBoolVal("slo_multiple", row);
        }

        #region pobieranie danych

        /// <summary>
        /// Reads every row of t_slowniki, ordered by name. When the result set has no "Slowniki"
        /// table, the list comes back empty.
        /// </summary>
        public static List<Slownik> GetData()
        {
            List<Slownik> lista = new List<Slownik>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_slowniki");
            qb.AppendOrderBy("slo_nazwa");

            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "Slowniki").Result;
            if (ds.Tables.Contains("Slowniki"))
            {
                foreach (DataRow row in ds.Tables["Slowniki"].Rows)
                {
                    lista.Add(new Slownik(row));
                }
            }

            return lista;
        }

        #endregion
    }

    public class SlownikWartosc : BaseObject
    {
        public int IdSlownika { get; set; }
        public string WartoscDlaKlienta { get; set; }
        public PoleTlumaczenia WartoscDlaKlientaTlumaczenia { get; set; }

        public SlownikWartosc(DataRow row)
        {
            Id = DBHelper.GetIntVal("slw_id", row);
            Nazwa = DBHelper.GetStringVal("slw_wartosc", row);
            WartoscDlaKlienta = DBHelper.GetStringVal("slw_wartoscdlaklienta", row);
            // The whole translations column goes to PoleTlumaczenia, which podmienZnacznik later
            // indexes by language code.
            WartoscDlaKlientaTlumaczenia = new PoleTlumaczenia(DBHelper.GetStringVal("slw_wartoscdlaklienta_tlumaczenia", row));
            IdSlownika = DBHelper.GetIntVal("slw_idslownika", row);
            StringField = new AdditionalField("slw_string", AdditionalFieldType.custom, row);
        }

        #region pobieranie danych

        /// <summary>
        /// Only an "IdSlownika" filter key adds a condition, and any other key is ignored. Without
        /// that key, every value of every dictionary is returned, ordered by slw_kolejnosc.
        /// </summary>
        public static List<SlownikWartosc> GetData(DBFilterData filter)
        {
            List<SlownikWartosc> lista = new List<SlownikWartosc>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_slownikiwartosci");
            qb.AppendOrderBy("slw_kolejnosc");

            foreach (var item in filter)
            {
                if (item.Key == "IdSlownika")
                {
                    qb.AppendWhere("slw_idslownika = :IdSlownika");
                    qb.SetParamValue("IdSlownika", DBHelper.ParseIntToDB(item.Value));
                }
            }

            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "SlownikiWartosci").Result;
            if (ds.Tables.Contains("SlownikiWartosci"))
            {
                foreach (DataRow row in ds.Tables["SlownikiWartosci"].Rows)
                {
                    lista.Add(new SlownikWartosc(row));
                }
            }

            return lista;
        }

        public static List<SlownikWartosc> GetDataBySlownik(int idSlownika)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("IdSlownika", idSlownika);

            return GetData(filter);
        }

        #endregion
    }

    /// <summary>
    /// One record's choices across dictionaries: each dictionary id maps to the ids of its chosen
    /// values. Built from raw data, it parses on the first read of Values; the other constructor
    /// starts with an empty map.
    /// </summary>
    public class WartosciSlownikow
    {
        private Dictionary<int, List<int>> _Values;
        /// <summary>
        /// Setting null makes the next read parse RawData again.
        /// </summary>
        public Dictionary<int, List<int>> Values
        {
            get
            {
                if (_Values == null)
                {
                    Parse();
                }

                return _Values;
            }
            set
            {
                _Values = value;
            }
        }

        private KARTOTEKA_ENUM Kartoteka{ get; set; }

        private string RawData { get; set; }

        /// <summary>
        /// Returns the chosen values in the dictionary's own order, not the stored order. With
        /// dictionary values 10, 11, 12 and stored ids [12, 10], the result is 10 then 12. A
        /// dictionary with no entry gives an empty list.
        /// </summary>
        public List<SlownikWartosc> GetWartosci(int idSlownika)
        {
            if (!Values.ContainsKey(idSlownika))
            {
                return new List<SlownikWartosc>();
            }
            return Slownik.GetWartosci(idSlownika).Where(w => Values[idSlownika].Contains(w.Id)).ToList();
        }

        /// <summary>
        /// Replaces the whole list of chosen ids for the dictionary, creating the entry if needed.
        /// The list is stored as given, not copied.
        /// </summary>
        public void SetWartosci(int idSlownika, List<int> values)
        {
            if (!Values.ContainsKey(idSlownika))
            {
                Values.Add(idSlownika, new List<int>());
            }

            Values[idSlownika] = values;
        }

        public WartosciSlownikow(string rawData, KARTOTEKA_ENUM kartoteka)
        {
            RawData = rawData;
            Kartoteka = kartoteka;
        }

        public WartosciSlownikow(KARTOTEKA_ENUM kartoteka)
        {
            Kartoteka = kartoteka;
            Values = new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Expects a JSON object whose names are dictionary ids and whose values are arrays of
        /// value ids, e.g. {"4":[10,12]}. Names that are not integers, or are zero or negative, are
        /// skipped, as are entries that throw InvalidCastException when read as ints. _Values is
        /// set first so that Values.Add below reaches the new map without calling Parse again.
        /// </summary>
        private void Parse()
        {
            _Values = new Dictionary<int, List<int>>();

            if (string.IsNullOrEmpty(RawData))
            {
                return;
            }

            var json = JObject.Parse(RawData);

            foreach (JProperty prop in json.Properties())
            {
                int idSlownika = 0;
                if (int.TryParse(prop.Name, out idSlownika) && idSlownika > 0)
                {
                    try
                    {
                        List<int> values = prop.Value.Values<int>().ToList();
                        Values.Add(idSlownika, values);
                    }
                    catch (InvalidCastException)
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Serializes the map as compact JSON wrapped in single quotes for use in SQL text, so {4:
        /// [10, 12]} becomes '{"4":[10,12]}'.
        /// </summary>
        public string ParseDB()
        {
            return "'" + JsonConvert.SerializeObject(Values, Formatting.None) + "'";
        }
        /// <summary>
        /// Replaces a template marker, and prop must be a dictionary id or the marker becomes empty
        /// text. Named groups steer the output: jezyk picks the language, lacznik the separator
        /// (default newline), numerlinii or else linia a single line, limit a maximum length, and
        /// znaki "wielkie" or "male" the case. Groups the pattern lacks read as empty and keep the
        /// defaults.
        /// </summary>
        public string podmienZnacznik(string prop, Match m)
        {
            string wartosc = string.Empty;

            // sprawdź czy to id slownika 
            int idSlownika = 0;
            if (!int.TryParse(prop, out idSlownika))
            {
                return "";
            }

            // wartoscdlaklienta to potencjalnie teksty wielojęzyczne
            // domyślnie pl
            string jezyk = "pl";
            if (m.Groups["jezyk"] != null && m.Groups["jezyk"].Value != "")
            {
                jezyk = m.Groups["jezyk"].Value;
            }

            var wartosci = GetWartosci(idSlownika);
            string lacznik = System.Environment.NewLine;
            if (m.Groups["lacznik"].Length > 0)
            {
                lacznik = m.Groups["lacznik"].Value;
            }

            // Polish uses the plain client value, and any other code reads that language from the
            // translations field.
            if (jezyk == "pl") wartosc = string.Join(lacznik, wartosci.Select(w => w.WartoscDlaKlienta).ToArray()); 
            else wartosc = string.Join(lacznik, wartosci.Select(w => w.WartoscDlaKlientaTlumaczenia[jezyk]).ToArray());

            // obcięcie do wybranej linii
            int linia = 0;
            // numerlinii takes precedence over linia. A value that does not parse or is not
            // positive keeps the joined text whole.
            int.TryParse(m.Groups["numerlinii"].Value, out linia);
            if (linia > 0)
            {
                wartosc = AlraRel.iKSORIS.Common.Wydruki.ParserZnacznikow.GetLine(wartosc, linia);
            }
            else
            {
                int.TryParse(m.Groups["linia"].Value, out linia);
                if (linia > 0)
                {
                    wartosc = AlraRel.iKSORIS.Common.Wydruki.ParserZnacznikow.GetLine(wartosc, linia);
                }
            }

            // ograniczenie liczby znaków

            int limit = 0;
            // Keeps only the first limit characters, so with limit 3 "abcdef" becomes "abc". A
            // zero, negative or unparsable limit changes nothing.
            int.TryParse(m.Groups["limit"].Value, out limit);
            if (limit > 0)
            {
                if (limit < wartosc.Length)
                {
                    wartosc = wartosc.Substring(0, limit);
                }
            }
            // ToUpper and ToLower use the current culture.
            if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "wielkie")
            {
                return wartosc.ToUpper();
            }
            else if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "male")
            {
                return wartosc.ToLower();
            }
            else
            {
                return wartosc;
            }
        }

        }

    
}
