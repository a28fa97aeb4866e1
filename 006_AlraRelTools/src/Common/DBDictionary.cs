/*
 * Stores named values under string keys and reads them back as typed results. HasValue treats a
 * missing key, null and DBNull alike as absent, and each typed getter then returns its default (0,
 * "" or an empty array) instead of failing on lookup. The constants are shared key names.
 */
using System;
using System.Collections.Generic;

namespace AlraRel.Tools.Common
{
    /// <summary>
    /// Słownik nazwa → wartość: klucze filtrów zapytań (DBFilterData) i wyniki funkcji bazy
    /// (DBResultDictionary). Odczyt brakującego klucza lub wartości null daje wartość domyślną.
    /// </summary>
    public class DBDictionary : Dictionary<string, object>
    {
        public const string Id = "Id";
        public const string Ids = "Ids";
        public const string Aktywne = "Aktywne";
        public const string IdZlecenia = "IdZlecenia";
        public const string IdDokumentu = "IdDokumentu";

        public DBDictionary() { }
        public DBDictionary(Dictionary<string, object> values) : base(values) { }

        /// <summary>
        /// Dodaje wartość albo zastępuje wartość zapisaną wcześniej pod tym kluczem.
        /// </summary>
        public void AddValue(string key, object value)
        {
            this[key] = value;
        }

        public bool HasValue(string key)
        {
            object value;
            // DBNull counts as absent, so a value read from a database column behaves like a
            // missing key.
            return TryGetValue(key, out value) && value != null && !(value is DBNull);
        }

        public int GetIntValue(string key)
        {
            if (!HasValue(key))
                return 0;
            object value = this[key];
            if (value is string)
            {
                int result;
                // A string is parsed, and text that does not parse gives 0. For example, "12"
                // gives 12 and "abc" gives 0.
                return int.TryParse((string)value, out result) ? result : 0;
            }
            // Other types go through Convert.ToInt32, which rounds, so a double 2.6 gives 3.
            return Convert.ToInt32(value);
        }

        public string GetStringValue(string key)
        {
            if (!HasValue(key))
                return "";
            return this[key].ToString();
        }

        public int[] GetIntArrayValue(string key)
        {
            if (!HasValue(key))
                return new int[0];
            object value = this[key];
            if (value is int[])
                return (int[])value;
            if (value is IEnumerable<int>)
                return new List<int>((IEnumerable<int>)value).ToArray();
            return new int[0];
        }
    }
}
