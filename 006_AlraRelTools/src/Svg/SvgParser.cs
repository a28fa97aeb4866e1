/*
 * Loads SVG markup into an XmlDocument and turns its elements into drawable element objects. Parse
 * wraps input that lacks an svg root, replaces &nbsp; with a space, loads the XML, and collects
 * every element below the root in document order, nested ones included. GetElemsList then builds
 * one object for each collected node whose name is a supported shape, text or image tag, and skips
 * all others, such as groups. Parse must run before GetElemsList, because only Parse sets the node
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Parser SVG Xml.
    /// </summary>
    public class SvgParser
    {

        XmlDocument _document;
        /// <summary>
        /// Dokument Xml.
        /// </summary>
        XmlDocument Document
        {
            get { return _document; }
        }

        List<XmlNode> _nodes;

        /// <summary>
        /// Lista elementów Xml odczytanych z dokumentu SVG.
        /// </summary>
        List<XmlNode> Nodes
        {
            // Returns a new list each time, so callers cannot add or remove entries of _nodes,
            // although the XmlNode objects themselves are shared.
            get { return new List<XmlNode>(_nodes); }
        }

        List<SvgElement> _elems;

        /// <summary>
        /// Konstruktor SVGParser.
        /// </summary>
        public SvgParser()
        {
        }

        /// <summary>
        /// Pobiera listę elementów SVG na podstawie wcześniej odczytywanych elementów XML.
        /// </summary>
        /// <returns></returns>
        public List<SvgElement> GetElemsList()
        {
            // Each call builds fresh element objects from the same nodes and replaces the list
            // returned by the previous call.
            _elems = new List<SvgElement>();
            foreach (XmlNode child in _nodes)
            {
                try
                {
                    // Name is the qualified name, so a prefixed tag such as svg:rect matches no
                    // case and is skipped, like any unknown tag.
                    switch (child.Name)
                    {
                        case "rect":
                            SvgElement rect = new SvgRectElement(child);
                            _elems.Add(rect);
                            break;
                        case "text":
                            SvgElement text = new SvgTextElement(child);
                            _elems.Add(text);
                            break;
                        case "image":
                            SvgImageElement image = new SvgImageElement(child);
                            _elems.Add(image);
                            break;
                        case "path":
                            SvgPathElement path = new SvgPathElement(child);
                            _elems.Add(path);
                            break;
                        case "polygon":
                            SvgPolygonElement polygon = new SvgPolygonElement(child);
                            _elems.Add(polygon);
                            break;
                        case "polyline":
                            SvgPolylineElement polyline = new SvgPolylineElement(child);
                            _elems.Add(polyline);
                            break;
                        case "line":
                            SvgLineElement line = new SvgLineElement(child);
                            _elems.Add(line);
                            break;
                        case "ellipse":
                            SvgElement ellipse = new SvgEllipse(child);
                            _elems.Add(ellipse);
                            break;
                        case "circle":
                            SvgElement cir = new SvgCircle(child);
                            _elems.Add(cir);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // The new exception has no inner exception; only the original message and the
                    // node's XML are kept in its text.
                    throw new Exception("Błąd parsowania SVG - " + e.Message + "," + child.OuterXml);
                }
            }
            return _elems;
        }

        /// <summary>
        /// Parsuje podany dokument w postaci ciągu znaków do elementów XML.
        /// </summary>
        /// <param name="data"></param>
        public void Parse(string data)
        {
            string newData;

            // The check is exact and case-sensitive at the very start, so input with leading
            // whitespace is treated as a fragment and wrapped.
            if (data.StartsWith("<svg"))
                newData = data;
            else
            {
                // The wrapper declares the SVG and XLink namespaces, so a fragment using the xlink
                // prefix loads, and it sets a fixed width, height and id.
                newData = "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" version=\"1.1\" width=\"489\" height=\"429\" id=\"wizualizacja\"  >";
                newData += data;
                newData += "</svg>";
            }

            // Both fields are replaced on every call, so a second Parse discards the nodes of the
            // first.
            _document = new XmlDocument();
            _nodes = new List<XmlNode>();

            // &nbsp; is an HTML entity that plain XML does not define, so it is replaced with a
            // space before loading. Otherwise LoadXml would throw.
            newData = newData.Replace("&nbsp;", " ");

            _document.LoadXml(newData);

            string xpath = "//*";
            XmlNodeList list = _document.SelectNodes(xpath);

            foreach (XmlNode node in list)
                if (!node.Equals(_document.DocumentElement))
                    _nodes.Add(node);
        }
    }
}
