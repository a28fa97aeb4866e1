/*
 * Holds a record's extra field values as one JSON object keyed by field name, either parsed lazily
 * from raw text the first time Wartosci is read or started empty for a new record. Text-like
 * fields (string, text, HTML) are stored as objects keyed by language code, with "pl" as the
 * default, while bool, number and date fields are plain JSON values. The typed getters return ""
 * or null when a field is missing or has an unexpected JSON type, so callers never get a
 * conversion exception. ParseDB turns the object back into a quoted SQL literal. podmienZnacznik
 * uses the field definitions for the record's Kartoteka to pick a getter, then applies options
 * taken from named regex groups.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common.PolaDodatkowe
{

    public class PolaDodatkoweWartosci
    {
        /// <summary>
        /// Read only by podmienZnacznik, to find the field definitions and their types.
        /// </summary>
        private KARTOTEKA_ENUM Kartoteka { set; get; }

        /// <summary>
        /// JSON text passed to the constructor; it is read only by parse.
        /// </summary>
        private string RawData { set; get; }

        /// <summary>
        /// Null means not parsed yet; the Wartosci getter fills it on first access.
        /// </summary>
        private JObject _Wartosci;

        protected JObject Wartosci
        {
            get
            {
                // If parse throws, _Wartosci stays null, so every later access parses again and
                // throws again.
                if (_Wartosci == null)
                {
                    this.parse();
                }

                return _Wartosci;
            }
            set
            {
                _Wartosci = value;
            }
        }


        /// <summary>
        /// Nothing is parsed here, so malformed JSON surfaces only on the first read or write of a
        /// field, as an iKsorisException.
        /// </summary>
        public PolaDodatkoweWartosci(string rawData, KARTOTEKA_ENUM kartoteka)
        {
            this.RawData = rawData;
            this.Kartoteka = kartoteka;
        }

        public PolaDodatkoweWartosci(KARTOTEKA_ENUM kartoteka)
        {
            this.Kartoteka = kartoteka;
            // A new record starts with an empty object, so parse never runs and RawData stays
            // null.
            this.Wartosci = new JObject();
        }


        /// <summary>
        /// Parsuj surowe dnae
        /// </summary>        
        private void parse()
        {
            try
            {
                if (string.IsNullOrEmpty(this.RawData))
                {
                    this.Wartosci = new JObject();
                }
                else if (this.RawData == "[]")
                {
                    // "[]" is an empty JSON array, which JObject.Parse would reject because it is
                    // not an object, so it is treated like empty data.
                    this.Wartosci = new JObject();
                }
                else
                {
                    this.Wartosci = JObject.Parse(this.RawData);
                }
            }
            catch (JsonReaderException ex)
            {
                // The parser's message is passed on as the second argument, and the original
                // exception is kept as the inner exception.
                throw new iKsorisException("Błąd przetwarzania pól dodatkowych", ex.Message, ex);
            }
        }

        /// <summary>
        /// Obróbka danych w postaci odpowiedniej dla bazy danych
        /// </summary>
        /// <returns></returns>
        public string ParseDB()
        {
            // Single quotes are doubled for SQL and the whole text is wrapped in quotes, e.g.
            // {"a":"O'Neil"} becomes '{"a":"O''Neil"}'. Formatting.None keeps it on one line.
            return "'" + JsonConvert.SerializeObject(this.Wartosci, Formatting.None).Replace("'", "''") + "'";
        }


        public string getString(string name, string jezyk = "pl")
        {
            // The JObject indexer returns null for an absent name, which is handled by the first
            // branch.
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return "";
            }
            else if (jt is JObject x)
            {
                // Example: for {"opis":{"pl":"tak","en":"yes"}}, getString("opis", "en") returns
                // "yes", and a missing "de" key returns "".
                JToken jt2 = x[jezyk];
                if (jt2 != null && jt2.Type == JTokenType.String)
                {
                    return jt2.ToString();
                }
            }

            // A string stored directly under the name, not inside a language object, also ends
            // here and gives "".
            return "";
        }

        public void setString(string name, string value, string jezyk = "pl")
        {
            // The language object is created on the first write, so setString("opis", "x", "en")
            // on an empty record yields {"opis":{"en":"x"}}.
            if (!Wartosci.ContainsKey(name))
            {
                this.Wartosci[name] = new JObject();
            }

            // An existing language object is reused, so writing "en" leaves the "pl" value in
            // place.
            JObject jt = this.Wartosci[name] as JObject;

            jt[jezyk] = value;
        }


        /// <summary>
        /// podmienZnacznik routes TEXT fields here; the lookup is the same as in getString.
        /// </summary>
        public string getText(string name, string jezyk = "pl")
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return "";
            }
            else if (jt is JObject x)
            {
                JToken jt2 = x[jezyk];
                if (jt2 != null && jt2.Type == JTokenType.String)
                {
                    return jt2.ToString();
                }
            }

            return "";
        }

        public bool? getBool(string name)
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return null;
            }
            else if (jt.Type == JTokenType.Boolean && ((JValue)jt).Value != null)
            {
                // Only JSON true or false is read; a string such as "true" gives null.
                return (bool)((JValue)jt).Value;
            }

            return null;
        }

        public void setBool(string name, bool value)
        {
            // Replaces whatever was stored under the name, through Json.NET's implicit conversion
            // of bool to a JValue.
            Wartosci[name] = value;
        }

        public int? getInt(string name)
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return null;
            }
            else if (jt.Type == JTokenType.Integer && ((JValue)jt).Value != null)
            {
                // The boxed CLR type is compared by name. Any integer type other than Int64, Int32
                // or Int16 falls through to null.
                if (((JValue)jt).Value.GetType().Name == "Int64")
                {
                    return (int)(Int64)((JValue)jt).Value;
                }
                else if (((JValue)jt).Value.GetType().Name == "Int32")
                {
                    return (Int32)((JValue)jt).Value;
                }
                else if (((JValue)jt).Value.GetType().Name == "Int16")
                {
                    return (Int16)((JValue)jt).Value;
                }
            }

            // A number written with a fraction, even 3.0, has the type Float and returns null
            // here; getDecimal accepts it.
            return null;
        }

        /// <summary>
        /// Pobiera wartość decimal dla wskazanego pola dodatkowego
        /// </summary>
        /// <param name="name">Nazwa pola dodatkowego</param>
        /// <returns>Wartość decimal</returns>
        public decimal? getDecimal(string name)
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return null;
            }
            else if (jt.Type == JTokenType.Float && ((JValue)jt).Value != null)
            {
                // Convert.ToDecimal accepts the boxed double or decimal, e.g. 12.5 becomes 12.5m.
                return Convert.ToDecimal(((JValue)jt).Value);
            }
            else if (jt.Type == JTokenType.Integer && ((JValue)jt).Value != null)
            {
                // Integers are handled by CLR type as in getInt, but they are widened to decimal.
                if (((JValue)jt).Value.GetType().Name == "Int64")
                {
                    return (Int64)((JValue)jt).Value;
                }
                else if (((JValue)jt).Value.GetType().Name == "Int32")
                {
                    return (int)((JValue)jt).Value;
                }
                else if (((JValue)jt).Value.GetType().Name == "Int16")
                {
                    return (Int16)((JValue)jt).Value;
                }
            }

            return null;
        }

        public DateTime? getDateTime(string name)
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return null;
            }
            else if (jt.Type == JTokenType.Date)
            {
                // Json.NET turns ISO-like date strings into Date tokens while parsing by default,
                // so the value is already a DateTime.
                return (DateTime)((JValue)jt).Value;
            }
            else if (jt.Type == JTokenType.String)
            {
                // Strings the parser left as text are parsed with the current culture; text that
                // cannot be parsed gives null instead of an exception.
                if (DateTime.TryParse(jt.ToString(), out DateTime x))
                {
                    return x;
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Same logic as getDateTime; the time part is kept, not stripped.
        /// </summary>
        public DateTime? getDate(string name)
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return null;
            }
            else if (jt.Type == JTokenType.Date)
            {
                return (DateTime)((JValue)jt).Value;
            }
            else if (jt.Type == JTokenType.String)
            {
                if (DateTime.TryParse(jt.ToString(), out DateTime x))
                {
                    return x;
                }
                else
                {
                    return null;
                }
            }

            return null;
        }


        /// <summary>
        /// Returns the stored markup for the language unchanged, using the same lookup as
        /// getString.
        /// </summary>
        public string getHTML(string name, string jezyk = "pl")
        {
            JToken jt = Wartosci[name];

            if (jt == null)
            {
                return "";
            }
            else if (jt is JObject x)
            {
                JToken jt2 = x[jezyk];
                if (jt2 != null && jt2.Type == JTokenType.String)
                {
                    return jt2.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Renders one field for a template placeholder. prop is matched case-insensitively against
        /// the field names defined for Kartoteka. The named groups jezyk, format, numerlinii,
        /// linia, limit and znaki in m are optional. An unknown field or a missing value gives "".
        /// </summary>
        public string podmienZnacznik(string prop, Match m)
        {
            string xx = string.Empty;

            // Names are compared after ToUpper, so "opis" matches "OPIS". If several definitions
            // match, the first one is used.
            PoleDodatkowe pd = PoleDodatkowe.getPolaDlaKartoteki(this.Kartoteka).FirstOrDefault(x => x.Nazwa.ToUpper() == prop.ToUpper());

            if (pd == null)
            {
                return "";
            }

            string jezyk = "pl";
            // A group name the pattern lacks gives a failed group with an empty Value, so the
            // empty-string check is what keeps "pl" as the default.
            if (m.Groups["jezyk"] != null)
            {
                if (m.Groups["jezyk"].Value != "")
                {
                    jezyk = m.Groups["jezyk"].Value;
                }
            }

            // A type not listed below leaves xx empty, but the line, limit and case steps still
            // run on "".
            switch (pd.Typ)
            {
                case "STRING":
                    xx = this.getString(pd.Nazwa, jezyk);

                    break;

                case "TEXT":
                    xx = this.getText(pd.Nazwa, jezyk);

                    break;

                case "HTML":
                    xx = this.getHTML(pd.Nazwa, jezyk);

                    break;

                case "BOOL":
                    bool? vB = this.getBool(pd.Nazwa);
                    if (!vB.HasValue)
                    {
                        return "";
                    }

                    // bool.ToString produces "True" or "False", capitalised.
                    xx = vB.ToString();

                    break;
                case "DATETIME":
                    DateTime? vDT = this.getDateTime(pd.Nazwa);
                    if (!vDT.HasValue)
                    {
                        return "";
                    }

                    // A format group such as "yyyy-MM-dd" is passed to DateTime.ToString; without
                    // one, Config.DateTimeFormat is used.
                    if (m.Groups["format"].Success)
                    {
                        xx = vDT.Value.ToString(m.Groups["format"].Value);
                    }
                    else
                    {
                        xx = vDT.Value.ToString(Config.DateTimeFormat);
                    }
                    break;

                case "DATE":
                    // DATE also reads through getDateTime; only the default format differs, which
                    // is Config.DateFormat.
                    DateTime? vD = this.getDateTime(pd.Nazwa);
                    if (!vD.HasValue)
                    {
                        return "";
                    }

                    if (m.Groups["format"].Success)
                    {
                        xx = vD.Value.ToString(m.Groups["format"].Value);
                    }
                    else
                    {
                        xx = vD.Value.ToString(Config.DateFormat);
                    }

                    break;

                case "DECIMAL":
                    decimal? vDec = this.getDecimal(pd.Nazwa);
                    if (!vDec.HasValue)
                    {
                        return "";
                    }

                    if (m.Groups["format"].Success)
                    {
                        xx = vDec.Value.ToString(m.Groups["format"].Value);
                    }
                    else
                    {
                        // Without a format, the nullable's ToString gives the decimal's
                        // current-culture text.
                        xx = vDec.ToString();
                    }

                    break;

                case "INT":
                    // INT reads through getDecimal, so a stored 2.5 prints as "2.5", and a format
                    // group is ignored.
                    decimal? vInt = this.getDecimal(pd.Nazwa);
                    if (!vInt.HasValue)
                    {
                        return "";
                    }

                    xx = vInt.ToString();

                    break;
            }

            int numerlinii = 0;
            // numerlinii takes precedence over linia. A missing or non-numeric group leaves 0,
            // which skips line selection; "2" passes 2 to ParserZnacznikow.GetLine.
            Int32.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
            if (numerlinii > 0)
            {
                xx = ParserZnacznikow.GetLine(xx, numerlinii);
            }
            else
            {
                Int32.TryParse(m.Groups["linia"].Value, out numerlinii);
                if (numerlinii > 0)
                {
                    xx = ParserZnacznikow.GetLine(xx, numerlinii);
                }
            }

            int limit = 0;

            // Applied after line selection, e.g. limit 5 turns "Warszawa" into "Warsz". A value of
            // 0, or one not shorter than the text, leaves it whole.
            Int32.TryParse(m.Groups["limit"].Value, out limit);
            if (limit > 0)
            {
                if (limit < xx.Length)
                {
                    xx = xx.Substring(0, limit);
                }
            }

            // Case is changed last, after truncation: "wielkie" gives upper case, "male" gives
            // lower case, and any other value leaves the text as is.
            if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "wielkie")
            {
                return xx.ToUpper();
            }
            else if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "male")
            {
                return xx.ToLower();
            }
            else
            {
                return xx;
            }
        }
    }
}
