/*
 * Turns an SVG text node into a filled glyph outline drawn with System.Drawing. The constructor
 * calls Update, which builds a path from the node's inner text. The font family, size and style
 * for that path come from the style attribute first and from plain attributes second. The start
 * point is shifted up from the SVG baseline to the top of the glyphs. The element's transform is
 * applied to the finished path, and the region is built from that path. Paint fills the region and
 * then outlines the same path, using colours and pens from SvgElement.
 */
using System;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace AlraRel.Tools.Svg
{
    /// <summary>
    /// Element SVG odpowiadający za tekst w grafice.
    /// </summary>
    public class SvgTextElement : SvgElement
    {
        /// <summary>
        /// Update runs here so GraphicsPath and Region exist before first use; SetAttribute and
        /// SetValue do not rebuild them, so after changing text, position, font or transform,
        /// Update has to be called again.
        /// </summary>
        public SvgTextElement(XmlNode node)
            : base(node)
        {
            Update();
        }

        public override void Update()
        {
            base.Update();
            // The path is stored before the region is made from it; were it still null on the next
            // line, the GraphicsPath getter would call Update again.
            GraphicsPath = GetGraphicsPath();
            Region = new Region(GraphicsPath);
        }

        /// <summary>
        /// Pobienie ścieżki dla tekstu.
        /// </summary>
        /// <returns></returns>
        public GraphicsPath GetGraphicsPath()
        {
            GraphicsPath path = new GraphicsPath();

            // InnerText joins the text of all child nodes, so text in nested tspan elements is
            // drawn as one string at this element's own x and y.
            string text = GetValue();

            FontFamily fontFamily = GetFontFamily();
            float emSize = GetEmSize();
            FontStyle fontStyle = GetFontStyle();

            // The point is worked out in untransformed coordinates; the transform is applied
            // afterwards to the whole laid-out path.
            PointF point = GetPoint(text, fontFamily, fontStyle, emSize);
            // AddString takes the style as an int, hence the cast; GenericTypographic leaves out
            // the extra padding of the default format, so the glyphs start at the computed point.
            path.AddString(text, fontFamily, (int)fontStyle, emSize, point, StringFormat.GenericTypographic);

            Transform.Transform(path);
            return path;
        }

        /// <summary>
        /// Narysowanie ścieżki grafiki wektorowej dla danego tekstu.
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            // Reading Region and GraphicsPath goes through their getters, which call Update when
            // either one is null.
            Region region = Region;
            GraphicsPath path = GraphicsPath;
            using (Brush brush = GetBrush())
                g.FillRegion(brush, region);

            // An outline is drawn in both branches: with the stroke colour and line caps when a
            // stroke attribute or style entry exists, otherwise with a one-pixel pen in the fill
            // colour over the glyph edges. A stroke of none gives a transparent pen.
            if (HasAttribute("stroke") || _style.GetProperty("stroke") != "")
                using (Pen pen = GetPen())
                    g.DrawPath(pen, path);
            else
                using (Pen pen = GetPenFillColor())
                    g.DrawPath(pen, path);
        }

        /// <summary>
        /// Pobranie punku.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="font"></param>
        /// <param name="style"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private PointF GetPoint(string value, FontFamily font, FontStyle style, float size)
        {
            // pozycja bazowa ścieżki na rysunku
            float x;
            // Only a single plain number parses, read with invariant culture so the decimal point
            // is '.'; a missing attribute, a list such as "10 20" or a value with units like "5px"
            // leaves x at 0.
            if (!HasAttribute("x") || !float.TryParse(GetAttribute("x"), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out x))
            {
                x = 0f;
            }

            float y;
            // The same rules as x apply; this y is the SVG baseline, not the top of the text.
            if (!HasAttribute("y") || !float.TryParse(GetAttribute("y"), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out y))
            {
                y = 0f;
            }
            // height holds the em height and ascent the cell ascent, both in font design units;
            // their ratio scales the pixel size down to the part above the baseline.
            float height, fontHeight;
            int ascent;

            // Built in pixels so that its Size equals the requested em size; only its Size and
            // Unit are used below.
            Font newFont = new Font(font, size, style, GraphicsUnit.Pixel);

            // Wysokość czcionki w pikselach
            height = font.GetEmHeight(style);
            float fontSizeInPixels = Converter.ToGraphicsUnit(newFont.Size, newFont.Unit, GraphicsUnit.Pixel);

            // Wysokośc "ponad linią"
            ascent = font.GetCellAscent(style);

            // The offset is the ascent, in pixels. For an em height of 2048, an ascent of 1854
            // and a size of 20 px, it is about 18.1. SVG y marks the baseline, while AddString
            // places text by its top.
            fontHeight = (fontSizeInPixels / height) * ascent;

            // For y = 100 and the 18.1 offset in the example above, the top of the glyphs is
            // placed at about 81.9, so the baseline lands near 100.
            return new PointF(x, y - fontHeight);
        }

        /// <summary>
        /// Pobranie czcionki.
        /// </summary>
        /// <returns></returns>
        public FontFamily GetFontFamily()
        {
            // Arial is used when no font-family is given or when the name matches no installed
            // family.
            FontFamily ff = new FontFamily("Arial");
            // A font-family in the style wins; the plain attribute is checked only when the style
            // has none, so an unmatched style name gives Arial even if the attribute names an
            // installed font. Matching is exact and case-sensitive, so quoted names or lists such
            // as "Arial, sans-serif" do not match an installed name.
            foreach (FontFamily fonty in FontFamily.Families)
            {
                if (_style.GetProperty("font-family") != "")
                {
                    if (_style.GetProperty("font-family") == fonty.Name)
                    {
                        ff = new FontFamily(_style.GetProperty("font-family"));
                        break;
                    }
                }
                else
                    if (HasAttribute("font-family") && GetAttribute("font-family") == fonty.Name)
                    {
                        ff = new FontFamily(GetAttribute("font-family"));
                        break;
                    }
            }
            return ff;
        }

        /// <summary>
        /// Pobranie wielkości czcionki.
        /// </summary>
        /// <returns></returns>
        public float GetEmSize()
        {
            // 10 is the size used when no font-size is set, when parsing fails, and when the
            // result is 0.
            float emSize = 10;

            string text = "";
            int def = 0;

            // The style entry takes precedence over the attribute.
            if (_style.GetProperty("font-size") != "")
                text = _style.GetProperty("font-size");
            else
                if (HasAttribute("font-size"))
                    text = GetAttribute("font-size");

            // The first unit found by Contains picks the factor, in the order px, pt, pc, mm, cm,
            // in, then no unit. The factors give 90 units per inch: 1 pt = 90/72 = 1.25, 1 pc = 12
            // pt = 15, 1 mm = 90/25.4 = 3.543307, 1 cm = 10 mm. For example, "12pt" gives 15,
            // "4mm" about 14.17 and "14px" stays 14.
            if (text != "")
            {
                if (text.Contains("px"))
                {
                    text = text.Replace("px", "").Trim();
                    // int.TryParse is tried first, and a decimal such as "12.5" falls through to
                    // the float parse. When that fails too, the out argument sets emSize to 0,
                    // which the check at the end turns back into 10; the other unit branches
                    // behave the same way.
                    if (int.TryParse(text, out def))
                        emSize = def;
                    else
                        float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize);
                }
                else
                    if (text.Contains("pt"))
                    {
                        text = text.Replace("pt", "").Trim();
                        if (int.TryParse(text, out def))
                            emSize = def * 1.25f;
                        else
                        {
                            if (float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize))
                                emSize *= 1.25f;
                        }
                    }
                    else
                        if (text.Contains("pc"))
                        {
                            text = text.Replace("pc", "").Trim();
                            if (int.TryParse(text, out def))
                                emSize = def * 15f;
                            else
                            {
                                if (float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize))
                                    emSize *= 15f;
                            }
                        }
                        else
                            if (text.Contains("mm"))
                            {
                                text = text.Replace("mm", "").Trim();
                                if (int.TryParse(text, out def))
                                    emSize = def * 3.543307f;
                                else
                                {
                                    if (float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize))
                                        emSize *= 3.543307f;
                                }
                            }
                            else
                                if (text.Contains("cm"))
                                {
                                    text = text.Replace("cm", "").Trim();
                                    if (int.TryParse(text, out def))
                                        emSize = def * 35.43307f;
                                    else
                                    {
                                        if (float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize))
                                            emSize *= 35.43307f;
                                    }
                                }
                                else
                                    if (text.Contains("in"))
                                    {
                                        // Any value containing "in" lands here, so "inherit"
                                        // becomes "herit", fails to parse and ends as the default
                                        // 10.
                                        text = text.Replace("in", "").Trim();
                                        if (int.TryParse(text, out def))
                                            emSize = def * 90f;
                                        else
                                        {
                                            if (float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize))
                                                emSize *= 90f;
                                        }
                                    }
                                    else
                                    {
                                        // A plain number is scaled like points, so "12" gives 15;
                                        // units not listed, such as em or %, fail both parses
                                        // here.
                                        if (int.TryParse(text, out def))
                                            emSize = def * 1.25f;
                                        else
                                        {
                                            if (float.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out emSize))
                                                emSize *= 1.25f;
                                        }
                                    }
            }
            // This catches failed parses and an explicit zero; negative sizes pass through
            // unchanged.
            if (emSize == 0)
                emSize = 10;
            return emSize;
        }

        /// <summary>
        /// Pobranie stylu dla tekstu.
        /// </summary>
        /// <returns></returns>
        private FontStyle GetFontStyle()
        {
            FontStyle fs = FontStyle.Regular;
            if (!HasAttribute("font-weight") && !HasAttribute("font-style") && !HasAttribute("text-decoration") && _style.GetProperty("font-weight") == "" && _style.GetProperty("font-style") == "" && _style.GetProperty("text-decoration") == "")
            {
                fs = FontStyle.Regular;
            }
            else
            {
                // isSetting marks that a flag has replaced Regular; flags found later are ORed in,
                // so bold and italic together give Bold | Italic.
                bool isSetting = false;
                // Each property is looked up in the style first, and the attribute is consulted
                // whenever the style value is not the one tested, so style font-weight:normal with
                // attribute font-weight="bold" still gives Bold. Values compare exactly, so
                // "bolder", "700" or "Italic" add nothing.
                if (_style.GetProperty("font-weight") == "bold")
                {
                    if (isSetting)
                        fs |= FontStyle.Bold;
                    else
                    {
                        fs = FontStyle.Bold;
                        isSetting = true;
                    }
                }
                else
                     if (HasAttribute("font-weight") && GetAttribute("font-weight") == "bold")
                    {
                        if (isSetting)
                            fs |= FontStyle.Bold;
                        else
                            fs = FontStyle.Bold;
                        isSetting = true;
                    }
                if (_style.GetProperty("font-style") == "italic")
                {
                    if (isSetting)
                        fs |= FontStyle.Italic;
                    else
                    {
                        fs = FontStyle.Italic;
                        isSetting = true;
                    }
                }
                else
                    if (HasAttribute("font-style") && GetAttribute("font-style") == "italic")
                    {
                        if (isSetting)
                            fs |= FontStyle.Italic;
                        else
                            fs = FontStyle.Italic;
                        isSetting = true;
                    }
                // Underline and line-through are tested separately, so a style underline plus an
                // attribute line-through sets both, while a single value naming both words matches
                // neither.
                if (_style.GetProperty("text-decoration") == "underline")
                {
                    if (isSetting)
                        fs |= FontStyle.Underline;
                    else
                    {
                        fs = FontStyle.Underline;
                        isSetting = true;
                    }
                }
                else
                    if (HasAttribute("text-decoration") && GetAttribute("text-decoration") == "underline")
                    {
                        if (isSetting)
                            fs |= FontStyle.Underline;
                        else
                            fs = FontStyle.Underline;
                        isSetting = true;
                    }
                if (_style.GetProperty("text-decoration") == "line-through")
                {
                    if (isSetting)
                        fs |= FontStyle.Strikeout;
                    else
                    {
                        fs = FontStyle.Strikeout;
                        isSetting = true;
                    }
                }
                else
                    if (HasAttribute("text-decoration") && GetAttribute("text-decoration") == "line-through")
                    {
                        if (isSetting)
                            fs |= FontStyle.Strikeout;
                        else
                            fs = FontStyle.Strikeout;
                        isSetting = true;
                    }
            }
            return fs;
        }
    }
}
