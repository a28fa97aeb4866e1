using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Klasa reprezentująca styl SVG.
    /// </summary>
    public class SvgStyle
    {
        /// <summary>
        /// The first occurrence of each property wins; later duplicates are ignored by Parse.
        /// </summary>
        Dictionary<string, string> _styleDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Ciąg znaków reprezentujący style dla danego komponentu.
        /// </summary>
        string _styleAttr = "";

        /// <summary>
        /// Tworzy obiekt stylu dla zadanego ciągu znaków.
        /// </summary>
        /// <param name="styleAttr"></param>
        public SvgStyle(string styleAttr)
        {
            Parse(styleAttr);
            _styleAttr = styleAttr;
        }

        /// <summary>
        /// Tworzy pusty obiekt stylu.
        /// </summary>
        public SvgStyle()
        {
        }

        /// <summary>
        /// Parsuje ciąg znaków dla danego stylu i tworzy listę stylów oraz ich wartości.
        /// </summary>
        /// <param name="cssText"></param>
        void Parse(string cssText)
        {
            // Each match is one "name:value" pair. For example, "fill:#fff;stroke:red" gives fill
            // → "#fff" and stroke → "red". The value keeps any spaces after the colon.
            MatchCollection matches = styleRegex.Matches(cssText);
            foreach (Match ma in matches)
            {
                string name = ma.Groups["name"].Value;
                string value = ma.Groups["value"].Value;
                string priority = ma.Groups["priority"].Value;

                // The "!important" priority is captured but has no effect on storage.
                if (!_styleDictionary.ContainsKey(name))
                    _styleDictionary.Add(name, value);
            }
        }

        /// <summary>
        /// Pobiera wartość dla danego atrybutu stylu.
        /// </summary>
        /// <param name="name">Atrybut stylu</param>
        /// <returns></returns>
        public string GetProperty(string name)
        {
            if (_styleDictionary.ContainsKey(name))
                return _styleDictionary[name];
            return "";
        }

        /// <summary>
        /// Ustawia wartość dla danego atrybutu stylu.
        /// </summary>
        /// <param name="name">Atrybut stylu</param>
        /// <param name="value"></param>
        public void SetProperty(string name, string value)
        {
            // Changes only the in-memory dictionary; the node's style attribute text is not
            // rewritten.
            if (_styleDictionary.ContainsKey(name))
                _styleDictionary[name] = value;
            else
                _styleDictionary.Add(name, value);
        }

        /// <summary>
        /// Wyrażenie regularne, którym dzieli się dany ciąg znaków atrybutu style na atrybuty wraz z ich wartościami.
        /// </summary>
        static Regex styleRegex = new Regex(
                @"(?<name>[A-Za-z\-0-9]+)\s*:(?<value>[^;\}!]+)(!\s?(?<priority>important))?;?");
    }
}
