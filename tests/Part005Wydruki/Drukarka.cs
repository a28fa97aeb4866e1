/*
 * Recording line printer for tests: each document sent to PrintLPDocument is kept in Dokumenty in
 * call order and reported as printed, and Linie turns a document back into one string per line.
 */
using System.Collections.Generic;
using System.Linq;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace Tests.Part005Wydruki
{
    /// <summary>A receipt printer that keeps what it is given (40 characters a line).</summary>
    internal class Drukarka : ILinePrinter
    {
        public List<LPDocument> Dokumenty = new List<LPDocument>();
        public bool PrintLPDocument(LPDocument document) { Dokumenty.Add(document); return true; }
        public int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false) { return 40; }

        /// <summary>
        /// Part values are joined with no separator, so alignment and bold are lost; tests read
        /// those from the parts themselves.
        /// </summary>
        public static List<string> Linie(LPDocument doc)
        {
            return doc.Lines.Select(l => string.Concat(l.Parts.Select(p => p.Value))).ToList();
        }
    }
}
