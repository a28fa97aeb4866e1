/*
 * Represents one printable line: its own optional formatting plus a list of text parts. Each
 * nullable setting resolves through an Effective property that uses the line's value if set, then
 * the owning Document's value, then a built-in default. Parts added to Parts get their Line
 * reference set by the ListChanged handler, so their unset settings resolve through this line.
 * IsFormatted reports whether the line or any part ends up with non-default styling. Until
 * Document is assigned, fallbacks go straight to the built-in defaults.
 */
using System;
using System.ComponentModel;

namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    public class LPLine
    {
        public bool IsFormatted
        {
            get
            {
                // The line's resolved settings are checked first, so a styled line returns without
                // walking its parts. Only the size type is compared, not the numeric FontSize.
                if (BoldEffective ||
                    FontSizeTypeEffective != LPFontSizeType.REGULAR ||
                    ItalicEffective ||
                    UnderlineEffective ||
                    NegativeEffective)
                    return true;
                // A part with nothing set resolves through this line and so matches the line's
                // result. Only parts with their own overriding values can change the outcome here.
                foreach (LPLinePart part in Parts)
                {
                    if (part.BoldEffective ||
                    part.FontSizeTypeEffective != LPFontSizeType.REGULAR ||
                    part.ItalicEffective ||
                    part.UnderlineEffective ||
                    part.NegativeEffective)
                        return true;
                }
                return false;
            }
        }


        internal LPDocument Document { get; set; }

        public LPLineType Type { get; set; }
        public LPAlignment Align { get; set; }
        public int? FontSize { get; set; }
        public LPFontSizeType? FontSizeType { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Underline { get; set; }
        public bool? Negative { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }

        /// <summary>
        /// The private setter keeps this list instance fixed, so the ListChanged subscription made
        /// in the constructor stays attached.
        /// </summary>
        public BindingList<LPLinePart> Parts { get; private set; } = new BindingList<LPLinePart>();

        public LPLine()
        {
            // Without this subscription, parts added later would have a null Line and would ignore
            // this line's formatting.
            this.Parts.ListChanged += Parts_ListChanged;
        }

        private void Parts_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only insertions set the back-reference. e.NewIndex is the position of the newly
            // added item.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                Parts[e.NewIndex].Line = this;
            }
        }

        /// <summary>
        /// The constructor chains to the parameterless one first, so the handler is attached before
        /// Add and each part receives its Line from it.
        /// </summary>
        public LPLine(params LPLinePart[] part) : this()
        {
            foreach(LPLinePart p in part)
            {
                this.Parts.Add(p);
            }
        }

        public LPLine(params string[] value) : this()
        {
            foreach (string p in value)
            {
                // Line is assigned here and again by the ListChanged handler. Both assignments
                // store this line.
                this.Parts.Add(new LPLinePart() { Value = p, Line = this });
            }
        }


        public LPAlignment AlignEffective
        {
            get
            {
                // Align is not nullable, so DEFAULT serves as "unset" and passes the decision to
                // the document. If both are DEFAULT, the result is DEFAULT.
                if (Align != LPAlignment.DEFAULT)
                    return Align;
                if (this.Document != null)
                    return this.Document.Align;
                return LPAlignment.DEFAULT;
            }
        }


        public LPFontSizeType FontSizeTypeEffective
        {
            get
            {
                if (FontSizeType.HasValue)
                    return FontSizeType.Value;
                if (Document != null)
                    return Document.FontSizeType;
                return LPFontSizeType.REGULAR;
            }
        }


        public int FontSizeEffective
        {
            get
            {
                if (FontSize.HasValue)
                    return FontSize.Value;
                if (Document != null)
                    return Document.FontSize;
                // 12 is used only when neither the line nor a document supplies a size.
                return 12;
            }
        }


        public bool BoldEffective
        {
            get
            {
                if (Bold.HasValue)
                    return Bold.Value;
                // An unset Bold with no document resolves to false. A document only matters when
                // this line leaves the value null.
                return (Document != null && Document.Bold);
            }
        }

        public bool ItalicEffective
        {
            get
            {
                if (Italic.HasValue)
                    return Italic.Value;
                return (Document != null && Document.Italic);
            }
        }

        public bool UnderlineEffective
        {
            get
            {
                if (Underline.HasValue)
                    return Underline.Value;
                return (Document != null && Document.Underline);
            }
        }

        public bool NegativeEffective
        {
            get
            {
                if (Negative.HasValue)
                    return Negative.Value;
                return (Document != null && Document.Negative);
            }
        }
    }
}
