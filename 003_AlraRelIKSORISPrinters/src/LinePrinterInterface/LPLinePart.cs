/*
 * Holds one text segment of a line with its own optional formatting. Each Effective property uses
 * the part's value if set, otherwise the owning line's effective value, which itself falls back to
 * the document, otherwise a built-in default. Line is set by LPLine when the part is added to its
 * Parts. A part with no line resolves to DEFAULT alignment, size 12, REGULAR type and false flags.
 */
namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    public class LPLinePart
    {
        internal LPLine Line { get; set; }

        public string Value { get; set; }
        public LPAlignment Align { get; set; }
        public int? FontSize { get; set; }
        public LPFontSizeType? FontSizeType { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Underline { get; set; }
        public bool? Negative { get; set; }

        public LPAlignment AlignEffective
        {
            get
            {
                // DEFAULT means unset here too, so a part with DEFAULT takes the line's resolved
                // alignment. The line in turn may take it from the document.
                if (Align != LPAlignment.DEFAULT)
                    return Align;
                if (this.Line != null)
                    return this.Line.AlignEffective;
                return LPAlignment.DEFAULT;
            }
        }


        public int FontSizeEffective
        {
            get
            {
                // Example: part FontSize null and line FontSize 10 gives 10. If both are null and
                // a document is attached, the document's size is used.
                if (FontSize.HasValue)
                    return FontSize.Value;
                if (Line != null)
                    return Line.FontSizeEffective;
                return 12;
            }
        }

        public LPFontSizeType FontSizeTypeEffective
        {
            get
            {
                if (FontSizeType.HasValue)
                    return FontSizeType.Value;
                if (Line != null)
                    return Line.FontSizeTypeEffective;
                return LPFontSizeType.REGULAR;
            }
        }

        public bool BoldEffective
        {
            get
            {
                if (Bold.HasValue)
                    return Bold.Value;
                // HasValue is checked before the line, so an explicit false on the part overrides
                // a bold line or document.
                return (Line != null && Line.BoldEffective);
            }
        }

        public bool ItalicEffective
        {
            get
            {
                if (Italic.HasValue)
                    return Italic.Value;
                return (Line != null && Line.ItalicEffective);
            }
        }

        public bool UnderlineEffective
        {
            get
            {
                if (Underline.HasValue)
                    return Underline.Value;
                return (Line != null && Line.UnderlineEffective);
            }
        }

        public bool NegativeEffective
        {
            get
            {
                if (Negative.HasValue)
                    return Negative.Value;
                return (Line != null && Line.NegativeEffective);
            }
        }
    }
}
