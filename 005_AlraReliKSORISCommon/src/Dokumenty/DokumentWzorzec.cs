/*
 * Loads document templates from the t_wzorcedokumentow table, parses each row's XML template text
 * into an XmlDocument, and answers layout questions by reading that XML: visibility, fonts,
 * borders, fill colours, alignment, widths, margins, labels, content and formats. Instance methods
 * ending in Val take an absolute XPath into Wzorzec, while static methods ending in Child read a
 * named direct child element of a node the caller already holds, such as one returned by
 * GetPozycje. Section and position helpers build paths of the form
 * /wzorzec/sekcja[@name=...]/pozycja[@name=...]/element and return the caller's default when a
 * node is missing or its text cannot be parsed. The static DokumentWzorzecCollection property
 * loads every template on first read and keeps it for later reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraPrinting;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentWzorzec
    {
        /// <summary>
        /// Shared cache for all callers. It stays null until the first get loads it; assigning null
        /// through the setter makes the next get query the database again.
        /// </summary>
        private static DokumentWzorzecCollection _DokumentWzorzecCollection;
        public static DokumentWzorzecCollection DokumentWzorzecCollection
        {
            get
            {
                if (_DokumentWzorzecCollection == null)
                {
                    // Loads through the parameterless GetData, which passes a freshly constructed
                    // filter and orders rows by wzd_id.
                    _DokumentWzorzecCollection = GetData();
                }

                return _DokumentWzorzecCollection;
            }
            set
            {
                _DokumentWzorzecCollection = value;
            }
        }

        private int _Id;
        /// <summary>
        /// Id
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        private string _Nazwa;
        /// <summary>
        /// Nazwa
        /// </summary>
        public string Nazwa
        {
            get
            {
                return _Nazwa;
            }
            set
            {
                _Nazwa = value;
            }
        }

        /// <summary>
        /// Filled from the wzd_idtypowdokumentow column via DBHelper.GetIntArrayVal.
        /// </summary>
        private int[] _TypyDokumentow;
        /// <summary>
        /// TypyDokumentow
        /// </summary>
        public int[] TypyDokumentow
        {
            get
            {
                return _TypyDokumentow;
            }
            set
            {
                _TypyDokumentow = value;
            }
        }

        private bool _Zablokowany;
        /// <summary>
        /// Zablokowany
        /// </summary>
        public bool Zablokowany
        {
            get
            {
                return _Zablokowany;
            }
            set
            {
                _Zablokowany = value;
            }
        }

        private string _WzorzecString;
        /// <summary>
        /// WzorzecString
        /// </summary>
        public string WzorzecString
        {
            get
            {
                return _WzorzecString;
            }
            set
            {
                // Setting the text also rebuilds Wzorzec, so the template XML is parsed once here
                // and every later lookup reads the parsed document.
                _WzorzecString = value;

                try
                {
                    // The new document is assigned before LoadXml runs. If parsing throws for any
                    // reason, Wzorzec is left as an empty document with no root element, so every
                    // XPath lookup finds nothing and returns its default.
                    _Wzorzec = new XmlDocument();
                    _Wzorzec.LoadXml(_WzorzecString);
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message);
                    Console.WriteLine(exc.Source);
                }
            }
        }

        
        /// <summary>
        /// Assigning Wzorzec directly does not update WzorzecString, so after such an assignment
        /// the two can differ.
        /// </summary>
        private XmlDocument _Wzorzec;
        public XmlDocument Wzorzec
        {
            get
            {
                return _Wzorzec;
            }
            set
            {
                _Wzorzec = value;
            }
        }
        
        public Font DefaultFont = new Font("Arial", 10f, FontStyle.Regular);

        /// <summary>
        /// Maps one database row to a template. WzorzecString is assigned through its property so
        /// that its setter parses the XML.
        /// </summary>
        public DokumentWzorzec(DataRow row)
        {
            Id = DBHelper.GetIntVal("wzd_id", row);
            Nazwa = DBHelper.GetStringVal("wzd_nazwa", row);
            TypyDokumentow = DBHelper.GetIntArrayVal("wzd_idtypowdokumentow", row);
            Zablokowany = DBHelper.GetBoolVal("wzd_zablokowany", row);
            WzorzecString = DBHelper.GetStringVal("wzd_wzorzec", row);
        }

        public static DokumentWzorzecCollection GetData()
        {
            return GetData(new DBFilterData());
        }

        /// <summary>
        /// Builds a query over t_wzorcedokumentow ordered by wzd_id. Only the filter keys Id and
        /// IdTypowDokumentow add a WHERE condition with a bound parameter; any other key is
        /// skipped. Each returned row becomes one DokumentWzorzec, in query order.
        /// </summary>
        public static DokumentWzorzecCollection GetData(DBFilterData filter)
        {
            DokumentWzorzecCollection collection = new DokumentWzorzecCollection();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_wzorcedokumentow");
            qb.AppendOrderBy("wzd_id");

            foreach (var data in filter)
            {
                switch (data.Key)
                {
                    case "Id":
                        qb.AppendWhere(" wzd_id = :Id ");
                        qb.SetParamValue("Id", DBHelper.ParseIntToDB(data.Value));
                        break;
                    case "IdTypowDokumentow": 
                        qb.AppendWhere(" wzd_idtypowdokumentow = :IdTypowDokumentow ");
                        qb.SetParamValue("IdTypowDokumentow", DBHelper.ParseIntArrayToDB(data.Value));
                        break;
                    default:
                        break;
                }
            }

            string query = qb.GetQuery(false);

            // The query result is read from the table named WzorceDokumentow, the same name passed
            // to the query call.
            DataSet ds = (DataSet)Common.Database.iDB.instance.Query(query, "WzorceDokumentow").Result;
            // If the result has no such table, the method returns an empty collection and does not
            // throw.
            if (ds.Tables.Contains("WzorceDokumentow"))
            {
                foreach (DataRow row in ds.Tables["WzorceDokumentow"].Rows)
                {
                    DokumentWzorzec wzorzec = new DokumentWzorzec(row);
                    collection.Add(wzorzec);
                }
            }
            return collection;
        }


        
        /// <summary>
        /// Returns true whenever the XPath selects a node, even one with empty text. The Get...
        /// overloads for border, fill and width use it to decide whether to read a value or fall
        /// back.
        /// </summary>
        public bool HasValue(string path)
        {
            XmlNode node = Wzorzec.SelectSingleNode(path);
            if (node == null)
            {
                return false;
            }
            return true;
        }

        
        public int GetIntVal(string path)
        {
            return GetIntVal(path, 0);
        }

        
        /// <summary>
        /// Returns the default when the node is missing or its InnerText is not an integer. For
        /// example, &lt;width&gt;12&lt;/width&gt; gives 12, while "12px" or an empty element gives
        /// defaultValue.
        /// </summary>
        public int GetIntVal(string path, int defaultValue)
        {
            XmlNode node = Wzorzec.SelectSingleNode(path);
            if (node == null)
            {
                return defaultValue;
            }

            // TryParse sets result to 0 when it fails, so the method must return defaultValue
            // explicitly rather than result.
            int result = defaultValue;
            if (int.TryParse(node.InnerText, out result))
            {
                return result;
            }
            return defaultValue;
        }


        public static int GetIntChild(XmlNode node, string childName)
        {
            return GetIntChild(node, childName, 0);
        }

        /// <summary>
        /// The node[childName] indexer matches only the first direct child element with that name,
        /// not deeper descendants. A null node returns the default, so callers can pass a lookup
        /// result straight in.
        /// </summary>
        public static int GetIntChild(XmlNode node, string childName, int defaultValue)
        {
            if (node == null)
            {
                return defaultValue;
            }
            if (node[childName] == null)
            {
                return defaultValue;
            }

            int result = defaultValue;
            if (int.TryParse(node[childName].InnerText, out result))
            {
                return result;
            }
            return defaultValue;
        }
        
        /// <summary>
        /// The default is used only when the node is missing. An element that exists but is empty
        /// returns an empty string, which the border, alignment and colour readers then treat the
        /// same as a missing value.
        /// </summary>
        public string GetStringVal(string path, string defaultValue)
        {
            XmlNode node = Wzorzec.SelectSingleNode(path);
            if (node == null)
            {
                return defaultValue;
            }

            return node.InnerText;
        }

        public static string GetStringChild(XmlNode node, string childName, string defaultValue)
        {
            if (node == null)
            {
                return defaultValue;
            }
            if (node[childName] == null)
            {
                return defaultValue;
            }

            return node[childName].InnerText;
        }


        public Font GetFontVal(string path, Font defaultValue)
        {
            if (Wzorzec.SelectSingleNode(path) == null)
            {
                return defaultValue;
            }

            int fontSize = GetIntVal(path + "/size", (int)defaultValue.Size);
            string fontStyle = GetStringVal(path + "/style", "");

            FontStyle style = FontStyle.Regular;

            if (fontStyle.Length == 0)
            {
                style = defaultValue.Style;
            }
            else
            {
                if (fontStyle.Contains("B"))
                {
                    style |= FontStyle.Bold;
                }
                if (fontStyle.Contains("U"))
                {
                    style |= FontStyle.Underline;
                }
                if (fontStyle.Contains("I"))
                {
                    style |= FontStyle.Italic;
                }
            }
            return new Font(defaultValue.FontFamily, fontSize, style);
        }

        /// <summary>
        /// Applies the same size and style rules as GetFontVal, reading size and style from under
        /// node's childName element.
        /// </summary>
        public static Font GetFontChild(XmlNode node, string childName, Font defaultValue)
        {
            if (node == null)
            {
                return defaultValue;
            }
            if (node[childName] == null)
            {
                return defaultValue;
            }

            int fontSize = GetIntChild(node[childName], "size", (int)defaultValue.Size);
            string fontStyle = GetStringChild(node[childName], "style", "");

            FontStyle style = FontStyle.Regular;

            if (fontStyle.Length == 0)
            {
                style = defaultValue.Style;
            }
            else
            {
                if (fontStyle.Contains("B"))
                {
                    style |= FontStyle.Bold;
                }
                if (fontStyle.Contains("U"))
                {
                    style |= FontStyle.Underline;
                }
                if (fontStyle.Contains("I"))
                {
                    style |= FontStyle.Italic;
                }
            }
            return new Font(defaultValue.FontFamily, fontSize, style);
        }

        /// <summary>
        /// Letters L, R, T and B combine into border sides, so "LRB" gives Left, Right and Bottom.
        /// A missing or empty value returns the default, but a non-empty value with none of these
        /// letters gives BorderSide.None.
        /// </summary>
        public BorderSide GetBorderVal(string path, BorderSide defaultValue)
        {
            string borderValue = GetStringVal(path, "");
            if (string.IsNullOrEmpty(borderValue))
            {
                return defaultValue;
            }

            BorderSide border = BorderSide.None;
            if (borderValue.Contains("L"))
            {
                border |= BorderSide.Left;
            }
            if (borderValue.Contains("R"))
            {
                border |= BorderSide.Right;
            }
            if (borderValue.Contains("T"))
            {
                border |= BorderSide.Top;
            }
            if (borderValue.Contains("B"))
            {
                border |= BorderSide.Bottom;
            }

            return border;
        }

        /// <summary>
        /// Same letter rules as GetBorderVal, applied to a child element of node. A null node or
        /// missing child falls back to the default through GetStringChild.
        /// </summary>
        public static BorderSide GetBorderChild(XmlNode node, string childName, BorderSide defaultValue)
        {
            string borderValue = GetStringChild(node, childName, "");
            if (string.IsNullOrEmpty(borderValue))
            {
                return defaultValue;
            }

            BorderSide border = BorderSide.None;
            if (borderValue.Contains("L"))
            {
                border |= BorderSide.Left;
            }
            if (borderValue.Contains("R"))
            {
                border |= BorderSide.Right;
            }
            if (borderValue.Contains("T"))
            {
                border |= BorderSide.Top;
            }
            if (borderValue.Contains("B"))
            {
                border |= BorderSide.Bottom;
            }

            return border;
        }

        /// <summary>
        /// Only the exact strings "L", "R" and "C" are recognised, and each maps to a vertically
        /// centred alignment. Any other text, such as "l" or "Left", returns the default.
        /// </summary>
        public TextAlignment GetAlignVal(string path, TextAlignment defaultValue)
        {
            string alignValue = GetStringVal(path, "");
            if (string.IsNullOrEmpty(alignValue))
            {
                return defaultValue;
            }

            if (alignValue == "L")
            {
                return TextAlignment.MiddleLeft;
            }
            else if (alignValue == "R")
            {
                return TextAlignment.MiddleRight;
            }
            else if (alignValue == "C")
            {
                return TextAlignment.MiddleCenter;
            }
            return defaultValue;
        }

        public static TextAlignment GetAlignChild(XmlNode node, string childName, TextAlignment defaultValue)
        {
            string alignValue = GetStringChild(node, childName, "");
            if (string.IsNullOrEmpty(alignValue))
            {
                return defaultValue;
            }

            if (alignValue == "L")
            {
                return TextAlignment.MiddleLeft;
            }
            else if (alignValue == "R")
            {
                return TextAlignment.MiddleRight;
            }
            else if (alignValue == "C")
            {
                return TextAlignment.MiddleCenter;
            }
            return defaultValue;
        }

        /// <summary>
        /// Adds a leading # when it is missing, so "FF0000" becomes "#FF0000" and
        /// ColorTranslator.FromHtml returns red. Any text that FromHtml rejects returns the default
        /// instead of throwing.
        /// </summary>
        public Color GetColorVal(string path, Color defaultValue)
        {
            string colorValue = GetStringVal(path, "");
            if (string.IsNullOrEmpty(colorValue))
            {
                return defaultValue;
            }

            try
            {
                if (!colorValue.StartsWith("#"))
                {
                    colorValue = "#" + colorValue;
                }
                return ColorTranslator.FromHtml(colorValue);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Same parsing as GetColorVal, applied to a child element of node.
        /// </summary>
        public static Color GetColorChild(XmlNode node, string childName, Color defaultValue)
        {
            string colorValue = GetStringChild(node, childName, "");
            if (string.IsNullOrEmpty(colorValue))
            {
                return defaultValue;
            }

            try
            {
                if (!colorValue.StartsWith("#"))
                {
                    colorValue = "#" + colorValue;
                }
                return ColorTranslator.FromHtml(colorValue);
            }
            catch
            {
                return defaultValue;
            }
        }


        
        /// <summary>
        /// Only the integer 1 means true. The default is passed on as 1 or 0, so a missing node or
        /// non-numeric text such as "true" returns the default, while "2" returns false.
        /// </summary>
        public bool GetBoolVal(string path, bool defaultValue = false)
        {
            return GetIntVal(path, defaultValue ? 1 : 0) == 1;
        }

        /// <summary>
        /// Same 1-means-true rule as GetBoolVal, reading a child element of node.
        /// </summary>
        public static bool GetBoolChild(XmlNode node, string childName, bool defaultValue = false)
        {
            return GetIntChild(node, childName, defaultValue ? 1 : 0) == 1;
        }


        
        /// <summary>
        /// Each side comes from a margines element under /wzorzec/ustawienia, chosen by its typ
        /// attribute. Each side falls back to the matching side of defaultValue on its own.
        /// </summary>
        public Padding GetPadding(Padding defaultValue)
        {
            string sekcjaName = "/wzorzec/ustawienia";
            return new Padding()
            {
                Top = GetIntVal(sekcjaName + "/margines[@typ='top']", defaultValue.Top),
                Bottom = GetIntVal(sekcjaName + "/margines[@typ='bottom']", defaultValue.Bottom),
                Left = GetIntVal(sekcjaName + "/margines[@typ='left']", defaultValue.Left),
                Right = GetIntVal(sekcjaName + "/margines[@typ='right']", defaultValue.Right)
            };
        }

        
        /// <summary>
        /// A section missing from the template counts as hidden. A section that exists but has no
        /// widoczna element counts as visible.
        /// </summary>
        public bool IsVisible(string nazwaSekcji)
        {
            if (Wzorzec.SelectSingleNode("/wzorzec/sekcja[@name='" + nazwaSekcji + "']") == null)
            {
                return false;
            }

            return GetBoolVal("/wzorzec/sekcja[@name='" + nazwaSekcji + "']/widoczna", true);
        }

        
        /// <summary>
        /// Section-level width. The position overload GetWidth(sekcja, pozycja, default) uses it as
        /// its fallback.
        /// </summary>
        public int GetWidth(string sekcjaName, int defaultValue)
        {
            return GetIntVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/width", defaultValue);
        }

        public BorderSide GetBorder(string sekcjaName, BorderSide defaultValue)
        {
            return GetBorderVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/border", defaultValue);
        }

        public Font GetFont(string sekcjaName, Font defaultValue)
        {
            return GetFontVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/font", defaultValue);
        }

        
        /// <summary>
        /// Checks only that the position element exists, whatever its contents.
        /// </summary>
        public bool PozycjaExists(string nazwaSekcji, string pozycjaName)
        {
            if (Wzorzec.SelectSingleNode("/wzorzec/sekcja[@name='" + nazwaSekcji + "']/pozycja[@name='" + pozycjaName + "']") == null)
            {
                return false;
            }

            return true;
        }

        
        /// <summary>
        /// Returns every pozycja node of the section, for use with the static node-based readers
        /// below. An unknown section gives an empty list.
        /// </summary>
        public XmlNodeList GetPozycje(string sekcjaName)
        {
            return Wzorzec.SelectNodes("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja");
        }

        
        /// <summary>
        /// Unlike the section overload, this does not check whether the section exists. A missing
        /// position or missing widoczna element returns defaultValue, which is false unless the
        /// caller passes something else.
        /// </summary>
        public bool IsVisible(string sekcjaName, string pozycjaName, bool defaultValue = false)
        {
            return GetBoolVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/widoczna", defaultValue);
        }

        /// <summary>
        /// Reads an attribute of the pozycja element itself rather than a child element. An integer
        /// value of 1 gives true, any other integer gives false, and a missing position, a missing
        /// attribute or a non-integer value returns the default.
        /// </summary>
        public bool GetBoolAttr(string sekcjaName, string pozycjaName, string attrName, bool defaultValue = false)
        {
            string path = "/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']";
            XmlNode pozycjaNode = Wzorzec.SelectSingleNode(path);
            if (pozycjaNode == null)
            {
                return defaultValue;
            }
            XmlAttribute attribute = pozycjaNode.Attributes[attrName];
            if (attribute == null)
            {
                return defaultValue;
            }
            int result;
            if (int.TryParse(attribute.Value, out result))
            {
                return result == 1;
            }
            return defaultValue;
        }

        public string GetEtykieta(string sekcjaName, string pozycjaName, string defaultValue)
        {
            return GetStringVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/etykieta", defaultValue);
        }

        /// <summary>
        /// Reads the etykieta attribute of the position. An attribute node's InnerText is its
        /// value. GetEtykieta reads the etykieta child element instead.
        /// </summary>
        public string GetEtykietaAttr(string sekcjaName, string pozycjaName, string defaultValue)
        {
            return GetStringVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/@etykieta", defaultValue);
        }

        
        public string GetTresc(string sekcjaName, string pozycjaName, string defaultValue)
        {
            return GetStringVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/tresc", defaultValue);
        }

        
        public string GetFormat(string sekcjaName, string pozycjaName, string defaultValue)
        {
            return GetStringVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/format", defaultValue);
        }


        
        /// <summary>
        /// Column labels are stored as etykieta attributes of kolumna elements under the position
        /// named kolumny_etykiety inside the given section.
        /// </summary>
        public string GetKolumnaName(string sekcjaName, string kolumnaName, string defaultValue)
        {
            return GetStringVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='kolumny_etykiety']/kolumna[@name='" + kolumnaName + "']/@etykieta", defaultValue);
        }
        
        /// <summary>
        /// Two-level cascade in which the section font overrides the default and the position font
        /// overrides the result. Example: default Arial 10 Regular, section size 12 and no style
        /// gives Arial 12 Regular; position style "B" with no size then gives Arial 12 Bold.
        /// </summary>
        public Font GetFont(string sekcjaName, string pozycjaName, Font defaultValue)
        {
            Font font = defaultValue;
            font = GetFont(sekcjaName, font);
            return GetFontVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/font", font);
        }


        
        /// <summary>
        /// No section-level fallback: if the position has no border element, the default is
        /// returned directly.
        /// </summary>
        public BorderSide GetBorder(string sekcjaName, string pozycjaName, BorderSide defaultValue)
        {
            if (HasValue("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/border"))
            {
                return GetBorderVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/border", defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Like GetBorder, there is no section fallback. A fill value that cannot be parsed also
        /// returns the default through GetColorVal.
        /// </summary>
        public Color GetFill(string sekcjaName, string pozycjaName, Color defaultValue)
        {
            if (HasValue("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/fill"))
            {
                return GetColorVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/fill", defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Three-level fallback: the position width if the element exists, otherwise the section
        /// width, otherwise defaultValue. A position width element that exists but is not numeric
        /// returns defaultValue and does not fall back to the section.
        /// </summary>
        public int GetWidth(string sekcjaName, string pozycjaName, int defaultValue)
        {
            if (HasValue("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/width"))
            {
                return GetIntVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/width", defaultValue);
            }
            else
            {
                return GetWidth(sekcjaName, defaultValue);
            }
        }

        /// <summary>
        /// Reads the position's align element only, with no section-level fallback, using
        /// GetAlignVal's letter rules.
        /// </summary>
        public TextAlignment GetAling(string sekcjaName, string pozycjaName, TextAlignment defaultValue)
        {
            return GetAlignVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/align", defaultValue);
        }

        
        public string GetValueDlaPozycji(string sekcjaName, string pozycjaName, string elementName, string defaultValue = "")
        {
            return GetStringVal("/wzorzec/sekcja[@name='" + sekcjaName + "']/pozycja[@name='" + pozycjaName + "']/" + elementName, defaultValue);
        }

        /// <summary>
        /// Node-based counterpart of IsVisible for nodes from GetPozycje. A null node or missing
        /// widoczna element returns the default, which is false unless the caller passes something
        /// else.
        /// </summary>
        public static bool IsVisible(XmlNode node, bool defaultValue = false)
        {
            return GetBoolChild(node, "widoczna", defaultValue);
        }

        public static string GetEtykieta(XmlNode node, string defaultValue)
        {
            return GetStringChild(node, "etykieta", defaultValue);
        }


        public static string GetTresc(XmlNode node, string defaultValue)
        {
            return GetStringChild(node, "tresc", defaultValue);
        }

        public static string GetFormat(XmlNode node, string defaultValue = "")
        {
            return GetStringChild(node, "format", defaultValue);
        }

        /// <summary>
        /// Reads size and style from node's font child. Unlike GetFont(sekcja, pozycja, default),
        /// no section font is applied, so any section-level font must already be in defaultValue.
        /// </summary>
        public static Font GetFont(XmlNode node, Font defaultValue)
        {
            return GetFontChild(node, "font", defaultValue);
        }


        public static BorderSide GetBorder(XmlNode node, BorderSide defaultValue)
        {
            return GetBorderChild(node, "border", defaultValue);
        }

        public static Color GetFill(XmlNode node, Color defaultValue)
        {
            return GetColorChild(node, "fill", defaultValue);
        }

        /// <summary>
        /// Reads only node's own width child, with no section fallback; the caller supplies any
        /// section width as defaultValue.
        /// </summary>
        public static int GetWidth(XmlNode node, int defaultValue)
        {
            return GetIntChild(node, "width", defaultValue);
        }

        public static TextAlignment GetAling(XmlNode node, TextAlignment defaultValue)
        {
            return GetAlignChild(node, "align", defaultValue);
        }
        
        public string GetValueDlaPozycji(XmlNode node, string elementName, string defaultValue)
        {
            return GetStringChild(node, elementName, defaultValue);
        }
    }

    /// <summary>
    /// Plain list of templates with nothing added, used as the type of the cached static collection
    /// and as GetData's return type.
    /// </summary>
    public class DokumentWzorzecCollection : List<DokumentWzorzec>
    {
        public DokumentWzorzecCollection()
        {
        }
    }
}
