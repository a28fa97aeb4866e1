/*
 * Reads application settings from t_ustawieniaparametry as JSON values keyed by symbol and serves
 * them through typed getters that take a default. The private Wartosci dictionary is loaded by
 * Reload on first use and is shared by all getters; calling Reload again refetches everything. A
 * getter accepts its native JSON type or a string. It converts the string once and writes the
 * converted token back into the cache. If the string cannot be converted, the getter removes that
 * symbol, so later calls go straight to their default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    public static class UstawieniaParametry
    {
        private static Dictionary<string, JToken> _Wartosci;
        /// <summary>
        /// Lazy access point used by every getter, so the first getter call triggers the database
        /// load.
        /// </summary>
        private static  Dictionary<string, JToken> Wartosci
        {
            get
            {
                if (_Wartosci == null)
                    Reload();
                return _Wartosci;
            }
        }

        public static void Reload()
        {
            _Wartosci = GetData(new DBFilterData());
        }

        /// <summary>
        /// The "Symbol" key is the only filter with an effect. Each non-empty usp_wartosc must be
        /// valid JSON: true becomes a Boolean token, 12 an Integer and "abc" (quoted) a String.
        /// JToken.Parse throws on anything else, which aborts the whole load. A later row with the
        /// same symbol overwrites an earlier one.
        /// </summary>
        public static Dictionary<string, JToken> GetData(DBFilterData filter)
        {
            var parametry = new Dictionary<string, JToken>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_ustawieniaparametry");
            qb.AppendOrderBy($"usp_symbol");
            foreach (var item in filter)
            {
                if (item.Key == "Symbol")
                {
                    qb.AppendWhere($"usp_symbol = :Symbol");
                    qb.SetParamValue("Symbol", DBHelper.ParseStringToDB(item.Value));
                }
            }

            String query = qb.GetQuery();
            DataSet dataSet = (DataSet)iDB.instance.Query(query, "Parametry").Result;
            if (dataSet.Tables.Contains("Parametry"))
            {
                foreach (DataRow row in dataSet.Tables["Parametry"].Rows)
                {
                    var symbol = DBHelper.GetStringVal("usp_symbol", row);
                    var wartosc = DBHelper.GetStringVal("usp_wartosc", row);
                    // Empty values are skipped, so such symbols are absent and their getters
                    // return the default.
                    if(wartosc != "")
                        parametry[symbol] = JToken.Parse(wartosc);
                }
            }

            return parametry;
        }

        public static bool GetBoolValue(string symbol, bool defaultValue = false)
        {
            // Accepts only Boolean and String tokens. For example, a stored "true" string converts
            // to true and is cached as a Boolean token, while a stored integer 1 returns the
            // default.
            if (Wartosci.ContainsKey(symbol) && (Wartosci[symbol].Type == JTokenType.Boolean || Wartosci[symbol].Type == JTokenType.String))
            {
                if (Wartosci[symbol].Type == JTokenType.Boolean)
                    return Wartosci[symbol].Value<bool>();
                else
                {
                    try
                    {
                        var value = Wartosci[symbol].ToObject<bool>();
                        Wartosci[symbol] = new JValue(value);
                        return value;
                    }
                    catch
                    {
                        // Removing the symbol means this and every later call returns the caller's
                        // own default without trying to parse again.
                        Wartosci.Remove(symbol);
                        return defaultValue;
                    }
                }
            }
            return defaultValue;
        }

        public static int GetIntValue(string symbol, int defaultValue = 0)
        {
            // Float tokens are not accepted, so a stored 2.5 yields the default rather than a
            // truncated 2.
            if (Wartosci.ContainsKey(symbol) && (Wartosci[symbol].Type == JTokenType.Integer || Wartosci[symbol].Type == JTokenType.String))
            {
                if (Wartosci[symbol].Type == JTokenType.Integer)
                    return Wartosci[symbol].Value<int>();
                else
                {
                    try
                    {
                        var value = Wartosci[symbol].ToObject<int>();
                        Wartosci[symbol] = new JValue(value);
                        return value;
                    }
                    catch
                    {
                        Wartosci.Remove(symbol);
                        return defaultValue;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The default is an int. Float tokens and numeric strings pass through float before the
        /// cast to decimal, which keeps about seven significant digits: 123456.789 comes back as
        /// 123456.8.
        /// </summary>
        public static decimal GetDecimaValue(string symbol, int defaultValue = 0)
        {
            if (Wartosci.ContainsKey(symbol) && (Wartosci[symbol].Type == JTokenType.Float || Wartosci[symbol].Type == JTokenType.Integer || Wartosci[symbol].Type == JTokenType.String))
            {
                if (Wartosci[symbol].Type == JTokenType.Float)
                    return (decimal)Wartosci[symbol].Value<float>();
                else if (Wartosci[symbol].Type == JTokenType.Integer)
                    return Wartosci[symbol].Value<int>();
                else
                {
                    try
                    {
                        var value = Wartosci[symbol].ToObject<float>();
                        Wartosci[symbol] = new JValue(value);
                        return (decimal)value;
                    }
                    catch
                    {
                        Wartosci.Remove(symbol);
                        return defaultValue;
                    }
                }
            }
            return defaultValue;
        }

        public static string GetStringValue(string symbol, string defaultValue = "")
        {
            // Only String tokens qualify, so numbers or booleans stored without quotes give the
            // default, as does an empty string.
            if (Wartosci.ContainsKey(symbol) && Wartosci[symbol].Type == JTokenType.String)
            {
                var text = Wartosci[symbol].Value<string>();
                if(string.IsNullOrEmpty(text))
                {
                    return defaultValue;
                }
                else
                {
                    return text;
                }
                
            }
            return defaultValue;
        }

        public static string GetHtmlColorValue(string symbol, string defaultValue = "")
        {
            var text = GetStringValue(symbol, defaultValue);
            // Prefixes "#" only to six-character text that lacks it. "FF0000" becomes "#FF0000";
            // "#FF0000" and three-character "F00" are returned unchanged.
            if(!text.StartsWith("#") && text.Length == 6)
            {
                return "#" + text;
            }
            return text;
        }

        public static string GetDateTimeFormatValue(string symbol, string defaultValue = "")
        {
            if (Wartosci.ContainsKey(symbol) && Wartosci[symbol].Type == JTokenType.String)
            {
                // The replacements run in order on the whole string, so their order matters.
                // Lowercase runs before uppercase for y/Y, and H→HH runs before G→H so that G ends
                // as a single H. For example, "d.m.Y H:i" becomes "dd.MM.yyyy HH:mm". Unlike
                // GetStringValue, an empty stored string is returned as empty rather than replaced
                // by the default.
                return Wartosci[symbol].Value<string>()
                .Replace("d", "dd")
                .Replace("j", "d")
                .Replace("m", "MM")
                .Replace("n", "M")
                .Replace("y", "yy")
                .Replace("Y", "yyyy")
                .Replace("H", "HH")
                .Replace("h", "hh")
                .Replace("G", "H")
                .Replace("g", "h")
                .Replace("i", "mm")
                .Replace("s", "ss");
            }
            return defaultValue;
        }

        public static List<string> GetStringListValue(string symbol, List<string> defaultValue)
        {

            if (Wartosci.ContainsKey(symbol) && Wartosci[symbol].Type == JTokenType.Array)
            {
                try
                {
                    // The list is built inside the try, so an element that cannot be read as a
                    // string is caught, the symbol is dropped, and the default is returned.
                    var list = new List<string>(Wartosci[symbol].Values<string>());
                    return list;
                }
                catch
                {
                    Wartosci.Remove(symbol);
                    return defaultValue;
                }
            }
            return defaultValue;
        }
    }
}
