using System;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Bazowa klasa reprezentująca element SVG.
    /// </summary>
    public class SvgElement
    {
        SvgCollection _ParentCollection;
        /// <summary>
        /// Ścieżka geometryczna - jej komponent rysujący.
        /// </summary>
        internal GraphicsPath GraphicsPath
        {
            get
            {
                // The path is built lazily: the first read calls the virtual Update, which each
                // subclass uses to fill this field, so the getter never needs a separate
                // initialisation call.
                if (_GraphicsPath == null)
                    Update();
                return _GraphicsPath;
            }
            set { _GraphicsPath = value; }
        }
        GraphicsPath _GraphicsPath;

        /// <summary>
        /// Kształt reprezentujący komponent.
        /// </summary>
        internal Region Region
        {
            get
            {
                // Same lazy rule as GraphicsPath: the first read of an empty region runs Update. A
                // subclass whose Update never sets Region gets null back here.
                if (_Region == null)
                    Update();
                return _Region;
            }
            set { _Region = value; }
        }
        Region _Region;

        /// <summary>
        /// Kolekcja po której można poruszać się w grafice podczas wykrywania obsługi zdarzeń.
        /// </summary>
        public SvgCollection ParentCollection
        {
            get { return _ParentCollection; }
            set { _ParentCollection = value; }
        }

        /// <summary>
        /// Ścieżka rysowania komponentu.
        /// </summary>
        /// <param name="relPath"></param>
        /// <returns></returns>
        public string GetImagePath(string relPath)
        {
            // A non-empty ImagesPath from the parent collection takes precedence over the
            // application base folder. relPath is appended as is, so the prefix has to end with a
            // separator.
            if (!string.IsNullOrEmpty(ParentCollection.Attributes.ImagesPath))
                return ParentCollection.Attributes.ImagesPath + relPath;
            else
                return AppDomain.CurrentDomain.BaseDirectory + relPath;
        }

        /// <summary>
        /// Zwraca kształt (zazwyczaj prostokąt) reprezentujący obszar komponentu.
        /// </summary>
        /// <returns></returns>
        public Region GetRegion()
        {
            // Callers get their own copy and may transform or dispose it without touching the
            // cached region used for hit testing.
            return Region.Clone();
        }

        public delegate void SVGMouseEventDelegate(SvgElement el);

        /// <summary>
        /// Zdarzenie reagujące na kliknięcie w komponent.
        /// </summary>
        public event SVGMouseEventDelegate SVGMouseClick;

        /// <summary>
        /// Zdarzenie reagujące na najechanie na komponent.
        /// </summary>
        public event SVGMouseEventDelegate SVGMouseHoverOn;

        /// <summary>
        /// Zdarzenie reagujące na opuszczenie komponentu.
        /// </summary>
        public event SVGMouseEventDelegate SVGMouseHoverOff;

        /// <summary>
        /// Metoda wywołująca zdarzenie kliknięcia w komponent.
        /// </summary>
        public void MouseClicked()
        {
            // The null check skips the call when no handler is attached. Each of the three raisers
            // passes this element so one handler can serve many shapes.
            if (SVGMouseClick != null)
                SVGMouseClick(this);
        }

        /// <summary>
        /// Metoda wywołąująca zdarzenie opuszczenia komponentu.
        /// </summary>
        public void MouseHoverOff()
        {
            if (SVGMouseHoverOff != null)
                SVGMouseHoverOff(this);
        }

        /// <summary>
        /// Metoda wywołująca zdarzenie najechania na komponent.
        /// </summary>
        public void MouseHoverOn()
        {
            if (SVGMouseHoverOn != null)
                SVGMouseHoverOn(this);
        }

        /// <summary>
        /// Element Xml reprezentujący komponent SVG
        /// </summary>
        public XmlNode Node
        {
            get { return _node; }
        }

        /// <summary>
        /// Styl SVG dla danego komponentu.
        /// </summary>
        public SvgStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// Transformacja zastosowana do komponentu.
        /// </summary>
        protected SvgTransform Transform
        {
            get { return _transform; }
            set { _transform = value; }
        }

        /// <summary>
        /// Element Xml reprezentujący komponent SVG.
        /// </summary>
        protected XmlNode _node;

        /// <summary>
        /// Styl komponentu.
        /// </summary>
        protected SvgStyle _style;

        SvgTransform _transform;
        /// <summary>
        /// Ustawia styl oraz transformację dla komponentu SVG na podstawie elementu Xml.
        /// </summary>
        /// <param name="node"></param>
        public SvgElement(XmlNode node)
        {
            _node = node;

            // Style and transform are parsed once here. Later edits to those two attributes go
            // through SetAttribute, which re-parses them; direct changes to the XML node are not
            // picked up.
            if (HasAttribute("style"))
                _style = new SvgStyle(GetAttribute("style"));
            else
                _style = new SvgStyle();

            if (HasAttribute("transform"))
                _transform = new SvgTransform(GetAttribute("transform"));
            else
                _transform = new SvgTransform();
        }

        /// <summary>
        /// Metoda rysująca komponent na danej powierzchni.
        /// </summary>
        /// <param name="g"></param>
        public virtual void Paint(Graphics g)
        {
        }

        /// <summary>
        /// Pobiera wartość atrybutu komponentu o podanej nazwie.
        /// </summary>
        /// <param name="name">Nazwa atrybutu</param>
        /// <returns></returns>
        public string GetAttribute(string name)
        {
            // Returns an empty string for a missing attribute, so callers cannot tell a missing
            // attribute from an attribute set to "".
            if (Node.Attributes[name] != null)
                return Node.Attributes[name].Value;
            return "";
        }

        /// <summary>
        /// Zapisuje wartość danego atrybutu komponentu.
        /// </summary>
        /// <param name="name">Nazwa atrybutu</param>
        /// <param name="value">Wartość atrybutu</param>
        public void SetAttribute(string name, string value)
        {
            if (HasAttribute(name))
            {
                // Every attribute with a matching name is overwritten, not only the first one.
                foreach (XmlAttribute att in Node.Attributes)
                    if (att.Name == name)
                        att.Value = value;
            }
            else
            {
                // A new attribute is created through the owner document because XmlDocument only
                // accepts attributes that belong to the same document.
                XmlAttribute att = Node.OwnerDocument.CreateAttribute(name);
                att.Value = value;
                Node.Attributes.Append(att);
            }

            // The cached style and transform objects are rebuilt so that the next GetColor, GetPen
            // or path calculation sees the new value. Cached paths and regions are not rebuilt
            // until Update runs.
            if (name == "style")
                _style = new SvgStyle(GetAttribute("style"));

            if (name == "transform")
                _transform = new SvgTransform(GetAttribute("transform"));
        }

        /// <summary>
        /// Sprawdza, czy komponent posiada dany atrybut.
        /// </summary>
        /// <param name="name">Nazwa atrybutu</param>
        /// <returns></returns>
        public bool HasAttribute(string name)
        {
            foreach (XmlAttribute att in Node.Attributes)
                if (att.Name == name)
                    return true;
            return false;
        }

        /// <summary>
        /// Zwraca wartość szablonową komponentu.
        /// </summary>
        /// <returns></returns>
        public string GetValue()
        {
            // InnerText joins the text of all child nodes, so for nested markup the result is the
            // flattened text.
            return _node.InnerText;
        }

        /// <summary>
        /// Ustawia wartość szablonową komponentu.
        /// </summary>
        /// <param name="value">Wartość komponentu</param>
        public void SetValue(string value)
        {
            _node.InnerText = value;
        }

        /// <summary>
        /// Sprawdza, czy komponent zawiera punkt (w obszarze komponentu).
        /// </summary>
        /// <param name="p">Punkt</param>
        /// <returns></returns>
        public virtual bool Contains(Point p)
        {
            // The base element never reports a hit. Shapes that take part in click and hover
            // handling override this.
            return false;
        }

        /// <summary>
        /// Pisanie wypełnienia 
        /// </summary>
        /// <returns></returns>
        public Brush GetBrush()
        {
            // The fill colour falls back to black when neither style nor attribute sets it. The
            // caller owns the brush and must dispose it.
            return new SolidBrush(GetColor("fill", "#000000"));
        }

        /// <summary>
        /// Pobiera ołówek dla obszaru komponentu.
        /// </summary>
        /// <returns></returns>
        public Pen GetPen()
        {
            // Only the colour and line caps are taken from the SVG data; the width stays at the
            // default of one pixel. Unknown stroke-linecap values keep the default caps.
            Pen pen = new Pen(GetColor("stroke", "#000000"));
            if (HasAttribute("stroke-linecap"))
            {
                switch (GetAttribute("stroke-linecap"))
                {
                    case "round":
                        pen.StartCap = LineCap.Round;
                        pen.EndCap = LineCap.Round;
                        break;
                    case "butt":
                        pen.StartCap = LineCap.Flat;
                        pen.EndCap = LineCap.Flat;
                        break;
                    case "square":
                        pen.StartCap = LineCap.Square;
                        pen.EndCap = LineCap.Square;
                        break;
                }
            }
            return pen;
        }

        public Pen GetPenFillColor()
        {
            return new Pen(GetColor("fill", "#000000"));
        }

        /// <summary>
        /// Zwraca kolor dla danego komponentu zgodnie z wartością w atrybucie style lub fill.
        /// </summary>
        /// <returns></returns>
        public Color GetColor()
        {
            // The lookup order is: "color" in style, then "fill" in style, then the fill
            // attribute, then black. For example, style="fill:red" with fill="blue" gives red.
            string Property = Style.GetProperty("color");

            if (Property == "")
                Property = Style.GetProperty("fill");

            if (Property == "" && HasAttribute("fill"))
                Property = GetAttribute("fill");

            if (Property == "")
                Property = "#000000";

            // "none" maps to a transparent colour, so painting with it leaves no visible mark.
            if (Property == "none")
                return Color.Transparent;

            if (Property.StartsWith("#"))
                return ColorTranslator.FromHtml(Property);

            if (Property.StartsWith("rgb"))
                return ColorFromRGBString(Property);

            // Names are resolved through the known colour names of System.Drawing. Anything
            // unrecognised falls through to black.
            if (Color.FromName(Property).IsKnownColor)
                return Color.FromName(Property);

            return Color.Black;
        }

        /// <summary>
        /// Pobiera kolor zgodnie z wartością atrybutu style.
        /// </summary>
        /// <param name="propertyName">Nazwa atrybutu elementu "fill" "stroke" co kolwiek</param>
        /// <param name="defaultColor">Domyślny kolor</param>
        /// <returns></returns>
        public Color GetColor(string propertyName, string defaultColor)
        {
            // The style property wins over the plain attribute of the same name. For example,
            // style="stroke:#ff0000" beats stroke="blue".
            string Property = Style.GetProperty(propertyName);

            if (Property == "" && HasAttribute(propertyName))
                Property = GetAttribute(propertyName);

            if (Property == "")
                Property = defaultColor;

            if (Property == "none")
                return Color.Transparent;

            if (Property.StartsWith("#"))
                return ColorTranslator.FromHtml(Property);

            if (Property.StartsWith("rgb"))
                return ColorFromRGBString(Property);

            if (Color.FromName(Property).IsKnownColor)
                return Color.FromName(Property);

            return Color.Black;
        }

        /// <summary>
        /// Zwraca kolor na podstawie ciągu znaków rgb.
        /// </summary>
        /// <param name="rgb"></param>
        /// <returns></returns>
        public Color ColorFromRGBString(string rgb)
        {
            try
            {
                // Integer or percentage components with optional spaces match, for example
                // "rgb(255, 0, 0)" or "rgb(100%,0%,0%)". Other forms have no match, so match[0]
                // throws and the catch returns pink.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"rgb\(\s*(?<r>\d+(\.\d+)?%?)\s*,\s*(?<g>\d+(\.\d+)?%?)\s*,\s*(?<b>\d+(\.\d+)?%?)\s*\)");
                System.Text.RegularExpressions.MatchCollection match = regex.Matches(rgb);
                string r = match[0].Groups["r"].Value;
                string g = match[0].Groups["g"].Value;
                string b = match[0].Groups["b"].Value;

                int red;
                if (!TryParseRgbComponent(r, out red))
                    return Color.Black;

                int green;
                if (!TryParseRgbComponent(g, out green))
                    return Color.Black;

                int blue;
                if (!TryParseRgbComponent(b, out blue))
                    return Color.Black;

                // Components outside 0..255 make FromArgb throw, which also ends in the catch.
                return Color.FromArgb(red, green, blue);
            }
            catch { return Color.Pink; }
        }

        private static bool TryParseRgbComponent(string s, out int value)
        {
            if (s.EndsWith("%"))
            {
                double percent;
                if (!double.TryParse(s.TrimEnd('%'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percent))
                {
                    value = 0;
                    return false;
                }
                value = (int)Math.Round(percent * 255 / 100);
                return true;
            }
            return int.TryParse(s, out value);
        }

        /// <summary>
        /// Inne podejście do tworzenia wartosci dziesietnych
        /// </summary>
        public static float ParseFloatValue(string val)
        {
            // Null or empty input gives 0 instead of an exception.
            if (string.IsNullOrEmpty(val))
            {
                return 0;
            }
            float res;
            bool isContainesDot = val.Contains(".");
            // Exp
            if (val.Contains("e"))
            {
                if (float.TryParse(val, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out res))
                {
                    return res;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                if (isContainesDot)// punkt jest 
                {
                    // Every "..." inside a value that contains a dot becomes "000". For example,
                    // "1...5" is parsed as 10005.
                    val = val.Replace("...", "000");
                }

                // The invariant culture is used so that "." is always the decimal separator,
                // whatever the system locale. AllowThousands also accepts "," as a group
                // separator, so "1,000" gives 1000.
                if (float.TryParse(val, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out res))
                {
                    return res;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Metoda resetująca elementy SVG (np. po przemieszczeniach)
        /// </summary>
        public virtual void Update()
        {
        }
    }
}
