/*
 * Turns an eService terminal report printout into a line-printer document, one source line at a
 * time. CreateDocument walks the printout lines in order and keeps only normal and insert lines.
 * It maps their bold, size and black-background flags onto LPLine styling and fits each text to
 * the printer's line width for that style. Text that fits is centred. Longer text is either
 * trimmed to its middle when only blanks are cut off, or split into two parts on one LPLine.
 */
using PaymentTerminalDesktop.Operatorzy.eService.Printout;
using PaymentTerminalDesktop.Operatorzy.eService.ReportResult;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using System;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter
{
    public class RaportTransakcjiLPEservice : RaportTransakcjiLP
    {
        /// <summary>
        /// Report printout whose Data.Printout lines are rendered; set by either constructor and
        /// read only in CreateDocument.
        /// </summary>
        private TerminalReportPrintoutEservice _Wydruk;

        /// <summary>
        /// Takes the printout from the report's TerminalReport.
        /// </summary>
        public RaportTransakcjiLPEservice(RaportWysylkiEservice raport)
        {
            _Wydruk = raport.TerminalReport;
        }

        public RaportTransakcjiLPEservice(TerminalReportPrintoutEservice printout, DateTime date)
        {
            _Wydruk = printout;
        }

        /// <summary>
        /// Stores the printer in the inherited _CurrentPrinter, then builds a fresh document on
        /// every call; the printer is needed here because the usable width depends on its font
        /// metrics.
        /// </summary>
        protected override LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();
            foreach (EcrPrintoutLine linia in _Wydruk.Data.Printout)
            {
                // Lines of any other type produce no output at all, not even an empty line.
                if (linia.lineType == EcrPrintoutLine.pr_LineType.pr_Normal || linia.lineType == EcrPrintoutLine.pr_LineType.pr_Insert)
                {
                    bool bold = linia.fontType == EcrPrintoutLine.pr_FontType.pr_Bold;
                    LPFontSizeType fontsize = LPFontSizeType.Normal;
                    // Sizes other than X2High and DoubleHigh print at normal size.
                    if (linia.size == EcrPrintoutLine.pr_Size.pr_X2High) { fontsize = LPFontSizeType.XDoubleHigh; }
                    else if (linia.size == EcrPrintoutLine.pr_Size.pr_DoubleHigh) { fontsize = LPFontSizeType.DoubleHigh; } 
                    bool negative = linia.background == EcrPrintoutLine.pr_Background.pr_Black;

                    if (string.IsNullOrEmpty(linia.text))
                        doc.AddEmptyLine();
                    else
                    {
                        // Width in characters for this line's size and boldness, so a double-high
                        // or bold line may get a different limit than a normal one.
                        int maxlength = printer.getLintWidth(12, fontsize, bold);
                        // jest za dluga (wymaga podzialu na 2 czesi)
                        if (maxlength < linia.text.Length)
                        {
                            // Half of the overflow, e.g. 50 characters against a limit of 42 gives
                            // 4, so the tests below look at the first 4 and the last 4 characters.
                            // With an odd overflow, such as 51 against 42, spaces is still 4 and
                            // the right-hand test covers the last 5.
                            int spaces = (linia.text.Length - maxlength) / 2;
                            // sprawdz czy ciecie jest na spacji do lewej
                            bool cutInSpaceLeft = string.IsNullOrWhiteSpace(linia.text.Substring(0, spaces));
                            bool cutInSpaceRight = string.IsNullOrWhiteSpace(linia.text.Substring(spaces + maxlength));
                            // przyciecie znalazlo bialy srodek
                            if (cutInSpaceLeft && cutInSpaceRight)
                            {
                                LPLine line = new LPLine() { Bold = bold, FontSizeType = fontsize, Negative = negative };
                                // Only the middle maxlength characters are kept, so leading and
                                // trailing padding is dropped when it alone causes the overflow.
                                line.Parts.Add(new LPLinePart() { Align = LPAlignment.Left, Bold = bold, FontSizeType = fontsize, Value = linia.text.Substring(spaces, maxlength), Negative = negative });
                                doc.Lines.Add(line);
                            }
                            else
                            {
                                // Greedy packing: words are added to part1, joined by single
                                // spaces, while the total stays within maxlength, and i ends at
                                // the first word that does not fit. If the very first word is
                                // already too long, part1 stays empty and i is 0.
                                string[] linesplit = linia.text.Split(' ');
                                string part1 = "";
                                string part2 = "";
                                int i = 0;
                                bool first = true;
                                for (i = 0; i < linesplit.Length; i++)
                                {
                                    if (!first)
                                        if (part1.Length + linesplit[i].Length + 1 > maxlength)
                                            break;
                                        else
                                            part1 = part1 + " " + linesplit[i];
                                    else
                                        if (part1.Length + linesplit[i].Length > maxlength)
                                        break;
                                    else
                                    {
                                        part1 += linesplit[i];
                                        first = false;
                                    }
                                }
                                // The remainder after part1 and its separating space is still
                                // wider than one line, so the text is instead cut at a fixed
                                // character position regardless of words. With maxlength 42, for
                                // example, the left part is the first 21 characters and the right
                                // part is everything after.
                                if (linia.text.Length - part1.Length - 1 > maxlength) // linia nadal za dluga dzielimy w poprzek
                                {
                                    LPLine line = new LPLine() { Bold = bold, FontSizeType = fontsize, Negative = negative };
                                    line.Parts.Add(new LPLinePart() { Align = LPAlignment.Left, Bold = bold, FontSizeType = fontsize, Value = linia.text.Substring(0, maxlength / 2), Negative = negative });
                                    line.Parts.Add(new LPLinePart() { Align = LPAlignment.Right, Bold = bold, FontSizeType = fontsize, Value = linia.text.Substring(maxlength / 2), Negative = negative });
                                    doc.Lines.Add(line);
                                }
                                else
                                {
                                    // dodaj pozostale slowa do drugiej linii
                                    first = true;
                                    // Words from index i onward are rejoined with single spaces;
                                    // empty items produced by runs of spaces are kept, so repeated
                                    // spaces survive.
                                    for (int j = i; j < linesplit.Length; j++)
                                        if (!first)
                                            part2 = part2 + " " + linesplit[j];
                                        else
                                        {
                                            part2 += linesplit[j];
                                            first = false;
                                        }
                                    // Both halves go into one LPLine, part1 left-aligned and the
                                    // remaining words right-aligned.
                                    LPLine line = new LPLine() { Bold = bold, FontSizeType = fontsize, Negative = negative };
                                    line.Parts.Add(new LPLinePart() { Align = LPAlignment.Left, Bold = bold, FontSizeType = fontsize, Value = part1, Negative = negative });
                                    line.Parts.Add(new LPLinePart() { Align = LPAlignment.Right, Bold = bold, FontSizeType = fontsize, Value = part2, Negative = negative });
                                    doc.Lines.Add(line);
                                }
                            }
                        }
                        // dlug10sc miesci sie na jednej linijce
                        else
                        {
                            // Fitting text is centred at both line and part level.
                            LPLine line = new LPLine { Bold = bold, FontSizeType = fontsize, Negative = negative, Align = LPAlignment.Center };
                            line.Parts.Add(new LPLinePart() { Align = LPAlignment.Center, Bold = bold, FontSizeType = fontsize, Value = linia.text, Negative = negative });
                            doc.Lines.Add(line);
                        }
                    }
                }
            }
            return doc;
        }
    }
}
