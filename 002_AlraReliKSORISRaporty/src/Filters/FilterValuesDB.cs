/*
 * Holds filter values by name and reads them back either as typed values or as SQL literal text.
 * The scalar getters accept the scalar itself or a list of that type, and from a list they take
 * the first element. They fall back to the given default when the key is missing, the list is
 * empty or the stored type differs. In those same cases the ...ToDB methods return the text NULL,
 * so the result can be spliced into SQL.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    public class FilterValuesDB : Dictionary<string, object>
    {
        public string GetString(string name, string defaultValue = "")
        {
            if (!ContainsKey(name))
            {
                return defaultValue;
            }
            // Type checks are exact: a name holding an int or a DateTime yields the default, not
            // its text.
            if (this[name] is string)
            {
                return ((string)this[name]);
            }
            // Example: a value of List<string> { "A", "B" } returns "A"; an empty list returns
            // defaultValue.
            if (this[name] is List<string>)
            {
                if ((this[name] as List<string>).Count > 0)
                {
                    return ((this[name] as List<string>)[0]);
                }
                else
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        public DateTime GetDate(string name)
        {
            // DateTime.MinValue stands for no date when the key is absent or does not hold a
            // DateTime.
            return GetDate(name, DateTime.MinValue);
        }

        public DateTime GetDate(string name, DateTime defaultValue)
        {
            if (!ContainsKey(name))
            {
                return defaultValue;
            }
            if (this[name] is DateTime)
            {
                return ((DateTime)this[name]);
            }
            return defaultValue;
        }

        public int GetInteger(string name, int defaultValue)
        {
            if (!ContainsKey(name))
            {
                return defaultValue;
            }
            // Only a boxed int matches; a long or a decimal stored under the name returns
            // defaultValue.
            if (this[name] is int)
            {
                return ((int)this[name]);
            }
            if (this[name] is List<int>)
            {
                if ((this[name] as List<int>).Count > 0)
                {
                    return ((this[name] as List<int>)[0]);
                }
                else
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        public decimal GetDecimal(string name, decimal defaultValue)
        {
            if (!ContainsKey(name))
            {
                return defaultValue;
            }
            if (this[name] is decimal)
            {
                return ((decimal)this[name]);
            }
            if (this[name] is List<decimal>)
            {
                if ((this[name] as List<decimal>).Count > 0)
                {
                    return ((this[name] as List<decimal>)[0]);
                }
                else
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        public List<int> GetIntegerListToObject(string name)
        {
            if (ContainsKey(name))
            {
                // The as cast gives null when the key exists but holds something other than
                // List<int>, so callers must handle null in both cases.
                return this[name] as List<int>;
            }
            return null;
        }

        public List<string> GetStringListToObject(string name, List<string> defaultValue)
        {
            if (ContainsKey(name))
            {
                // A present key holding something other than a string list returns null, not
                // defaultValue.
                return this[name] as List<string>;
            }
            return defaultValue;
        }

        public List<string> GetStringListToObject(string name)
        {
            return GetStringListToObject(name, null);
        }

        /// <summary>
        /// Example: List&lt;int&gt; { 7, 9 } gives "7"; an empty list, a missing key or a non-int
        /// value gives NULL.
        /// </summary>
        public string GetIntToDB(string name)
        {
            if (ContainsKey(name))
            {
                if (this[name] is int)
                {
                    return this[name].ToString();
                }
                if (this[name] is List<int>)
                {
                    if ((this[name] as List<int>).Count > 0)
                    {
                        return (this[name] as List<int>)[0].ToString();
                    }
                    else
                    {
                        return "NULL";
                    }
                }
                return "NULL";
            }
            else
            {
                return "NULL";
            }
        }

        public string GetDateToDB(string name)
        {
            if (ContainsKey(name))
            {
                // Whatever is stored is handed to DBHelper for formatting; only a missing key is
                // answered here.
                return DBHelper.ParseDateToDB(this[name]);
            }
            return "NULL";
        }

        public string GetStringListToDB(string name)
        {
            if (ContainsKey(name))
            {
                // Expects the stored value to be a List<string>; the array goes to DBHelper with
                // NULL as its fallback text.
                return DBHelper.ParseStringArrayToDB((this[name] as List<string>).ToArray(), "NULL");
            }
            return "NULL";
        }
    }
}
