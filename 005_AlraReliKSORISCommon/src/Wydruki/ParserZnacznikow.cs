/*
 * Fills a text template by replacing bracketed tags, in four regex passes. The first pass resolves
 * value tags from an object through reflection; the others insert labels, file paths and
 * caller-supplied extra values. Parse stores the target object, escape function and extra data in
 * static fields and runs all passes under one lock, because the MatchEvaluator callbacks read
 * those fields instead of receiving them as arguments. For a value tag, podmienZnacznik walks a
 * dotted property path through GetProperty, then applies the tag's format, line, length and case
 * options. Unresolvable paths usually leave the tag's own text in place, while null values become
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Wydruki.DateTimeFormat2;
using AlraRel.iKSORIS.Common.Pliki;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public static class ParserZnacznikow
    {
        /// <summary>
        /// The static fields below hold state for a single Parse call and are shared by all
        /// callers, so this one lock covers both setting and using them.
        /// </summary>
        private static readonly object SyncObject = new object();
        private static Object _CurrentObject = null;
        /// <summary>
        /// Matches names such as STRING3, TEXT12 or CHECKBOX1. It is not anchored, so the pattern
        /// is found anywhere inside a path segment.
        /// </summary>
        private static Regex _RegAdditional = new Regex(@"(?<type>(STRING)|(TEXT)|(CHECKBOX))(?<numer>(\d)+)");
        /// <summary>
        /// This field and the two around it are meaningful only inside Parse. A public evaluator
        /// called on its own sees whatever the last Parse call left here.
        /// </summary>
        private static Func<string, string> _EscapeFunc = null;
        private static Dictionary<string, string> _AdditionalData = null;

        public static string Parse(string tresc, Object obj, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            string wynik = tresc;

            lock (SyncObject)
            {
                _EscapeFunc = escapeFunc;
                _AdditionalData = additionaData;
                _CurrentObject = obj;
                // Tag grammar: "[" then an optional "!", a path of word characters, dots and
                // hyphens, and optional "!d", "#d", "@n" field number, "%n" line number and ":n"
                // parts. Any number of comma options may follow (jezyk=, znaki=, format=,
                // format2=, linia=, tryb=, lacznik= in plain or HTML-entity quotes, limit=,
                // params=) before the closing "]". Example:
                // "[Klient.Nazwa,znaki=wielkie,limit=10]".
                var regFormat = new Regex(@"(\[(?<trybreczny>!)?((?<name>((\w|\.|-)*)))(!(?<kolejnoscobiektu>(\d)))?(#(?<idobiektu>(\d)))?(@(?<numerpola>(\d)+))?(%(?<numerlinii>(\d)+))?((:(?<max_len>((\d+)))){0,1})((,(\W)*jezyk=(?<jezyk>(\w+)))|(,(\W)*znaki=(?<znaki>(\w+)))|(,(\W)*format=(?<format>((\w|-|\.|:|,)+)))|(,(\W)*format2=(?<format2>((\w|-|\.|:|,)+)))|(,(\W)*linia=(?<linia>(\d+)))|(,(\W)*tryb=(?<tryb>(\w+)))|(,(\W)*lacznik=(&#39;|&quot;|""|\')(?<lacznik>(.+?))(&#39;|&quot;|""|\'))|(,(\W)*limit=(?<limit>(\d+)))|(,(\W)*params=(?<params>(((\w|-)|;)+))))*(\]))");
                MatchEvaluator evaluator = podmienZnacznik;
                // Replace does not rescan its own output, but the later passes run over the
                // inserted values, so a property value containing "[PLIK@abc]" is expanded by the
                // file pass.
                wynik = regFormat.Replace(wynik, evaluator);

                //obsluga etykiet
                var regEtyketaBile = new Regex(@"(\[)(ETYKIETA@)(?<symbol>(\w+))((,(\W)*jezyk=(?<jezyk>(\w+)))|(,(\W)*znaki=(?<znaki>(\w+))))*(\])");
                // Label tags look like "[ETYKIETA@symbol]", optionally with jezyk= and znaki=
                // options.
                evaluator = podmienEtykiete;
                wynik = regEtyketaBile.Replace(wynik, evaluator);

                //obsługa pliki
                var regPliki = new Regex(@"(\[)(PLIK@)(?<symbol>([\w-]+))(\])");
                evaluator = podmienPliki;
                wynik = regPliki.Replace(wynik, evaluator);

                //obsługa danych dodatkowych
                var regDodatkowe = new Regex(@"(\[)(DANEDODATKOWE@)(?<symbol>([\w-]+))(\])");
                evaluator = podmienDaneDodatkowe;
                wynik = regDodatkowe.Replace(wynik, evaluator);
            }

            return wynik;
        }

        /// <summary>
        /// An absent dictionary or unknown key gives an empty string. These values, like labels and
        /// file paths, do not go through the escape function.
        /// </summary>
        private static string podmienDaneDodatkowe(Match match)
        {
            string symbol = match.Groups["symbol"].Value;
            if (_AdditionalData != null && _AdditionalData.ContainsKey(symbol))
                return _AdditionalData[symbol];
            return string.Empty;
        }

        /// <summary>
        /// Looks up the symbol with the fixed first argument "BILETY". An unknown file gives an
        /// empty string, otherwise its LocalPath is inserted.
        /// </summary>
        private static string podmienPliki(Match m)
        {
            string symbol = m.Groups["symbol"].Value;
            Plik plik = Plik.GetPlik("BILETY", symbol);
            if (plik == null)
            {
                return "";
            }
            return plik.LocalPath;
        }

        /// <summary>
        /// If the current object has a method named PodmienZnacznik in any letter case, and the
        /// first such method found takes one parameter, it handles the whole tag. Otherwise the
        /// generic reflection walk runs. The result is escaped unless the params option contains
        /// "noescape" anywhere, as in "[Opis,params=noescape]".
        /// </summary>
        public static string podmienZnacznik(Match m)
        {
            string pmsSlownik = m.Groups["params"].Value;
            MethodInfo metInfo = GetMethod(_CurrentObject, "PodmienZnacznik");
            string result = "";
            if (metInfo != null && metInfo.GetParameters().Length == 1)
            {
                result = (string)metInfo.Invoke(_CurrentObject, new object[] { m });
            }
            else
            {
                result = podmienZnacznik(_CurrentObject, m);
            }

            if (_EscapeFunc != null && !pmsSlownik.Contains("noescape"))
                result = _EscapeFunc(result);
            return result;
        }

        public static string GetLine(string value, int line)
        {
            if (line == 0) return value;
            string[] lines = value.Replace("\r","").Split('\n');
            if (lines.Length >= line)
                return lines[line - 1];
            return "";
        }

        /// <summary>
        /// An empty path, as in "[]", skips the loop and returns the tag text. Any exception,
        /// including one from a null parent, is caught and also returns the tag text.
        /// </summary>
        public static string podmienZnacznik(Object parent, Match m)
        {
            string nextAfterKod = m.Groups["name"].Value;
            bool ignorujBledy = m.Groups["trybreczny"].Success;

            try
            {
                string[] names = nextAfterKod.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                Object current = parent;
                foreach (string name in names)
                {
                    // The leaf is detected by comparing a segment's text with the final segment's
                    // text.
                    if (name == names.Last())
                    {
                        string converted = "";

                        //nietypowe  przypadki
                        if (current is WartosciSlownikow)
                        {
                            return (current as WartosciSlownikow).podmienZnacznik(name, m);
                        }
                        else if (current is PolaDodatkoweWartosci)
                        {
                            return (current as PolaDodatkoweWartosci).podmienZnacznik(name, m);
                        }

                        // Example: "[Towar.STRING3]" asks the PolaDodatkowe property of Towar for
                        // "STRING3". If that property is missing or holds another type, the result
                        // is empty.
                        var matchAdditional = _RegAdditional.Match(name);
                        if (matchAdditional.Success)
                        {
                            PropertyInfo additionalInfo = GetProperty(current, "PolaDodatkowe", "pl");
                            if (additionalInfo != null && additionalInfo.GetValue(current, null) is PolaDodatkoweWartosci)
                                return (additionalInfo.GetValue(current, null) as PolaDodatkoweWartosci).podmienZnacznik(matchAdditional.Groups["type"].Value + matchAdditional.Groups["numer"].Value, m);
                            else
                            {
                                return "";
                            }
                        }

                        // Any language other than "pl" makes GetProperty look for name +
                        // "Tlumaczenia" and selects that language from a PoleTlumaczenia value.
                        string jezyk = "pl";
                        if (m.Groups["jezyk"] != null && m.Groups["jezyk"].Value != "")
                        {
                            jezyk = m.Groups["jezyk"].Value;
                        }

                        PropertyInfo pInfo  = GetProperty(current, name, jezyk);

                        
                        // A missing property leaves the tag text as it stands, but a property
                        // whose value is null gives an empty string.
                        if (pInfo == null)
                            return m.Value;

                        object result = pInfo.GetValue(current, null);

                        if (result == null)
                            return "";

                        
                        
                        // format2 takes precedence over format, and format2 on a non-date value
                        // yields an empty string. format is applied only to DateTime, nullable
                        // DateTime and decimal values; other types ignore it and fall through to
                        // the later branches.
                        if (m.Groups["format2"].Success)
                        {
                            if (result is DateTime)
                                converted = DateTimeFormat2Provider.format((DateTime)result, m.Groups["format2"].Value, jezyk);
                            else if (result is DateTime? && ((result as DateTime?).HasValue))
                                converted = DateTimeFormat2Provider.format((result as DateTime?).Value, m.Groups["format2"].Value, jezyk);
                            else
                                converted = "";
                        }
                        else if (result is DateTime && m.Groups["format"].Success)
                        {
                            converted = ((DateTime)result).ToString(m.Groups["format"].Value);
                        }
                        else if (result is DateTime? && m.Groups["format"].Success)
                        {
                            if ((result as DateTime?).HasValue)
                            {
                                converted = (result as DateTime?).Value.ToString(m.Groups["format"].Value);
                            }
                            else
                            {
                                converted = "";
                            }
                        }
                        else if (result is decimal && m.Groups["format"].Success)
                        {
                            converted = ((decimal)result).ToString(m.Groups["format"].Value);
                        }
                        else if (result is AdditionalField && m.Groups["numerpola"].Success)
                        {
                            int numerPola = 0;
                            // The group holds only digits, so "[Karta@2]" asks the AdditionalField
                            // value for field 2.
                            int.TryParse(m.Groups["numerpola"].Value, out numerPola);
                            converted = (result as AdditionalField).GetFieldValue(numerPola);
                        }
                        else if (result is PoleTlumaczenia)
                        { 
                            converted = (result as PoleTlumaczenia)[jezyk];
                        }
                        else
                        {
                            converted = result.ToString();
                        }

                        int lineNumber  = 0;
                        // "%n" takes precedence over ",linia=n", and both use GetLine's 1-based
                        // numbering.
                        int.TryParse(m.Groups["numerlinii"].Value, out lineNumber);
                        if (lineNumber > 0)
                        {
                            converted = GetLine(converted, lineNumber);
                        }
                        else
                        {
                            //zamiezniczo name = numerlinii
                            int.TryParse(m.Groups["linia"].Value, out lineNumber);
                            if (lineNumber > 0)
                            {
                                converted = GetLine(converted, lineNumber);
                            }
                        }

                        int maxLen = 0;
                        // Example: "Warszawa" with limit=3 becomes "War". A limit of 0, or no
                        // limit, leaves the value whole.
                        int.TryParse(m.Groups["limit"].Value, out maxLen);
                        if (maxLen > 0 && maxLen < converted.Length)
                        {
                            converted = converted.Substring(0, maxLen);
                        }

                        //uwaga tu zawsze zwracaj converted
                        if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "wielkie")
                        {
                            return converted.ToUpper();
                        }
                        else if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "male")
                        {
                            return converted.ToLower();
                        }
                        return converted;
                    }
                    else
                    {
                        // An indexed segment such as "Pozycje_2" reads the property Pozycje and
                        // takes its second element, counting from 1. It works only when the value
                        // is an IEnumerable<object>, which through covariance includes sequences
                        // of reference-type items. Index 0 or an index past the end gives an empty
                        // string.
                        Regex reg = new Regex(@"(?<nazwa>([a-zA-z]*))_(?<numer>(\d+))");

                        if (reg.IsMatch(name))
                        {
                            Match m2 = reg.Match(name);
                            String trueName = m2.Groups["nazwa"].Value;
                            String number = m2.Groups["numer"].Value;
                            int num = 0;
                            int.TryParse(number, out num);
                            PropertyInfo pInfo2 = GetProperty(current, trueName, "pl");
                            if (pInfo2 != null)
                                current = pInfo2.GetValue(current, null);
                            else
                                current = null;

                            if ((current is IEnumerable<Object>) && ((current as IEnumerable<Object>).Count() >= num) && num > 0)
                                current = (current as IEnumerable<Object>).ElementAt(num - 1);
                            else
                                return "";
                        }
                        else
                        {
                            // A plain segment steps into the property value. A missing property or
                            // null value ends the walk with the tag text.
                            PropertyInfo pInfo2 = GetProperty(current, name, "pl");
                            if (pInfo2 != null)
                                current = pInfo2.GetValue(current, null);
                            else
                                current = null;
                        }
                        if (current == null)
                        {
                            return m.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return m.Value;
            }
            return m.Value;
        }

        private static string podmienEtykiete(Match m)
        {
            String etykietaKod = m.Groups["symbol"].Value;
            String jezyk = (m.Groups["jezyk"].Length > 0 ? m.Groups["jezyk"].Value : "pl");
            String etykieta = Etykieta.Value(etykietaKod, jezyk);

            if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "wielkie")
            {
                return etykieta.ToUpper();
            }
            else if (m.Groups["znaki"].Length > 0 && m.Groups["znaki"].Value == "male")
            {
                return etykieta.ToLower();
            }

            return etykieta;
        }

        /// <summary>
        /// Compares names case-insensitively and returns the first match. A non-"pl" language
        /// searches for name + "Tlumaczenia" instead, so "nazwa" with "en" finds NazwaTlumaczenia.
        /// A null object throws NullReferenceException, which this catch does not handle.
        /// </summary>
        public static PropertyInfo GetProperty(Object objectToCheck, string propertyName, String jezyk = "pl")
        {
            try
            {
                var typ = objectToCheck.GetType();
                if (jezyk == "pl")
                    return typ.GetProperties().FirstOrDefault(p => p.Name.ToUpper() == propertyName.ToUpper());
                else
                    return typ.GetProperties().FirstOrDefault(p => p.Name.ToUpper() == (propertyName + "Tlumaczenia").ToUpper());
            }
            catch (AmbiguousMatchException amEx)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first method whose name matches in any letter case, whatever its parameters,
        /// so the caller checks the parameter count.
        /// </summary>
        public static MethodInfo GetMethod(Object objectToCheck, string methodName)
        {
            try
            {
                return objectToCheck.GetType().GetMethods().FirstOrDefault<MethodInfo>(p => p.Name.ToUpper() == methodName.ToUpper());
            }
            catch (AmbiguousMatchException amEx)
            {
                return null;
            }
        }
    }
}
