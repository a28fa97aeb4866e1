/*
 * Reads settings from an XML document that LoadXml fetches from the database through iDB. Every
 * getter puts /root in front of its path, runs one XPath query on Document and falls back to the
 * caller's default when the node, its text or the attribute is missing. LoadXml must have loaded a
 * document before any getter runs, because each getter dereferences Document.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
    public static class UstawieniaXml
    {
        private static String _Xml;
        /// <summary>
        /// Paths are appended as they are, so they must begin with a slash: "/a/b" is queried as
        /// "/root/a/b".
        /// </summary>
        private static String _RootPath = "/root";

        public static XmlDocument Document
        {
            get;
            private set;
        }

        /// <summary>
        /// When the database returns a null result, Document keeps whatever it held before, which
        /// is null on the first call.
        /// </summary>
        public static void LoadXml()
        {
            DBResult dbr = iDB.instance.UstawieniaGet();
            if (dbr.Result != null)
            {
                _Xml = (string)dbr.Result;
                Document = new XmlDocument();
                Document.LoadXml(_Xml);
            }
        }
        public static bool HasNode(string path)
        {
            if (Document.SelectSingleNode(_RootPath + path) == null)
                return false;
            return true;
        }
        public static XmlNode getNode(String path)
        {
            return Document.SelectSingleNode(_RootPath + path);
        }
        public static String GetStringOption(String path, String defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (String.IsNullOrEmpty(rootNode.InnerText))
                return defaultValue;
            return rootNode.InnerText;

        }
        public static String GetStringAttribute(string path, string attname, string defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (rootNode.Attributes[attname] == null)
                return defaultValue;
            return rootNode.Attributes[attname].Value;
        }
        /// <summary>
        /// Collects the text of every matching node and skips empty ones. The default is added only
        /// when SelectNodes returns null, so a path whose matches all have empty text gives an
        /// empty list.
        /// </summary>
        public static List<String> GetStringOptionList(String path, String defaultValue)
        {
            List<String> rv = new List<String>();
            var nodes = Document.SelectNodes(_RootPath + path);
            if (nodes == null)
            {
                rv.Add(defaultValue);
                return rv;
            }
            foreach (XmlNode n in nodes)
            {
                if (!String.IsNullOrEmpty(n.InnerText))
                    rv.Add(n.InnerText);
            }
            return rv;
        }

        /// <summary>
        /// Only the exact text "true" gives true; "True", "1" or "yes" give false, not the default.
        /// </summary>
        public static bool GetBoolOption(String path, bool defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (String.IsNullOrEmpty(rootNode.InnerText))
                return defaultValue;
            if (rootNode.InnerText == "true")
                return true;
            return false;
        }

        /// <summary>
        /// Uses the same rule for an attribute: only the value "true" gives true, and a missing
        /// attribute gives the default.
        /// </summary>
        public static bool GetOptionBoolAttr(string path,string attrName, bool defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (rootNode.Attributes.GetNamedItem(attrName)==null)
                return defaultValue;
            if (rootNode.Attributes.GetNamedItem(attrName).Value == "true")
                return true;
            return false;
        }

        public static int GetIntOption(String path, int defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (String.IsNullOrEmpty(rootNode.InnerText))
                return defaultValue;
            // TryParse writes 0 into retVal when the text is not a valid integer, so "abc" returns
            // 0 rather than the default.
            int retVal = defaultValue;
            Int32.TryParse(rootNode.InnerText, out retVal);
            return retVal;
        }
        public static decimal GetDecimalOption(String path, decimal defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (String.IsNullOrEmpty(rootNode.InnerText))
                return defaultValue;
            decimal retVal = defaultValue;  
            // Dots are turned into the current culture's decimal separator so the parse accepts "1.5"
            // where the decimal separator is a comma; a failed parse gives 0, not the default.
            decimal.TryParse(rootNode.InnerText.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out retVal);
            return retVal;
        }

        /// <summary>
        /// Turns single-letter format codes into .NET date format strings through chained
        /// replacements whose order matters. "d" is doubled before "j" becomes "d", and "h" is
        /// doubled before "g" becomes "h", so these new letters are not expanded again. Traced
        /// through the chain, "d.m.Y H:i" becomes "dd.MM.yyyy HH:mm".
        /// </summary>
        public static string GetDateTimeFormatOption(string path, string defaultValue)
        {
            XmlNode rootNode = Document.SelectSingleNode(_RootPath + path);
            if (rootNode == null)
                return defaultValue;
            if (string.IsNullOrEmpty(rootNode.InnerText))
                return defaultValue;
            return rootNode.InnerText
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

    }
}
