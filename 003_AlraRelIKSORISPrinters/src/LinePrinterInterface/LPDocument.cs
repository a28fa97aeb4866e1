/*
 * Holds a line-printer document: formatting flags, title, alignment, font size and an observable
 * list of lines. The ListChanged handler sets Document to this instance for every line added to
 * Lines. Because of that, the AddSimpleLine overloads and AddEmptyLine only have to append. Lines
 * has a private setter, so the list and its subscription last as long as the document.
 */
using System;
using System.ComponentModel;

namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    public class LPDocument
    {
        public const int DEFAULT_FONT_SIZE = 12;

        public LPFontSizeType FontSizeType { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Negative { get; set; }

        public string Title { get; set; } = "";
        public BindingList<LPLine> Lines { get; private set; } = new BindingList<LPLine>();
        public LPAlignment Align { get; set; } = LPAlignment.LEFT;
        public int FontSize { get; set; } = DEFAULT_FONT_SIZE;

        public LPDocument()
        {
            // The subscription is made in the only constructor, so every line added later is tied
            // back to this document.
            Lines.ListChanged += Lines_ListChanged;
        }

        private void Lines_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                Lines[e.NewIndex].Document = this;
            }
        }

        public LPLine AddSimpleLine(params LPLinePart[] part)
        {
            // Document is set here and again by the ListChanged handler on Add. The parts are
            // appended after the line is already in Lines.
            var line = new LPLine { Document = this };
            Lines.Add(line);
            foreach (var p in part)
            {
                line.Parts.Add(p);
            }
            return line;

        }

        public LPLine AddSimpleLine(params string[] value)
        {
            var line = new LPLine { Document = this };
            Lines.Add(line);
            foreach (var p in value)
            {
                line.Parts.Add(new LPLinePart
                {
                    Value = p
                });
            }
            return line;
        }

        /// <summary>
        /// Adds a line built by the caller (with its own alignment and font).
        /// </summary>
        public LPLine AddSimpleLine(LPLine line)
        {
            // The caller's line keeps its alignment and font, but its Document is overwritten with
            // this instance by the ListChanged handler.
            Lines.Add(line);
            return line;
        }

        public void AddEmptyLine()
        {
            // The empty line gets no parts, and its Document comes only from the ListChanged
            // handler.
            Lines.Add(new LPLine { Type = LPLineType.EMPTY });
        }

    }


}
