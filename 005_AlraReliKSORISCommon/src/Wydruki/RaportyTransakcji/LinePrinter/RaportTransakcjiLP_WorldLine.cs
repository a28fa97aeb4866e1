/*
 * Reprints a WorldLine merchant receipt on a line printer, one receipt line per document line. The
 * receipt text is split into lines, blank lines are kept as empty lines, and each line is fitted
 * to the printer's normal, non-bold width. Lines that fit are centred. Overlong lines are trimmed
 * to their middle when only blanks would be lost, or split into a left and right part of one
 * LPLine. Lines are printed with no bold, size or negative styling.
 */
using PaymentTerminalDesktop.Operatorzy.WorldLine.ReportResult;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using System;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter
{
    public class RaportTransakcjiLP_WorldLine : RaportTransakcjiLP
    {
        /// <summary>
        /// Print data from the report's terminal response; only its MerchantReceipt is read.
        /// </summary>
        private PrintData _Wydruk;
        public RaportTransakcjiLP_WorldLine(RaportWysylkiWorldLine raport)
        {
            _Wydruk = raport.TerminalReport.Response.PrintData;
        }
        protected override LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();
            // Removing carriage returns first lets both CRLF and LF endings split on '\n' without
            // leaving '\r' at line ends; a trailing newline yields a final empty line.
            foreach (string linia in _Wydruk.MerchantReceipt.Replace("\r", "").Split('\n'))
            {
                if (string.IsNullOrEmpty(linia))
                    doc.AddEmptyLine();
                else
                {
                    // The width is the same for every line, since no per-line styling is applied.
                    int maxlength = printer.getLintWidth(12, LPFontSizeType.Normal, false);
                    // jest za dluga (wymaga podzialu na 2 czesi)
                    if (maxlength < linia.Length)
                    {
                        // The overflow is rounded up, then halved, e.g. 45 characters against 42
                        // gives 2.
                        int spaces = (linia.Length - maxlength + 1) / 2;
                        // sprawdz czy ciecie jest na spacji do lewej
                        bool cutInSpaceLeft = string.IsNullOrWhiteSpace(linia.Substring(0, spaces));
                        // The right check looks at the last `spaces` characters. In the
                        // 45-against-42 example these are positions 43 and 44, while the kept
                        // middle is positions 2 to 43, so the final character is dropped as well.
                        bool cutInSpaceRight = string.IsNullOrWhiteSpace(linia.Substring(linia.Length - spaces, spaces));
                        // przyciecie znalazlo bialy srodek
                        if (cutInSpaceLeft && cutInSpaceRight)
                        {
                            doc.AddSimpleLine(linia.Substring(spaces, maxlength));
                        }
                        else
                        {
                            // Same greedy word packing: part1 gathers words, with single spaces,
                            // up to maxlength, and i stops at the first word that does not fit.
                            string[] linesplit = linia.Split(' ');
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
                            // If what is left still exceeds one line, the text is cut at maxlength
                            // / 2 characters regardless of word boundaries.
                            if (linia.Length - part1.Length - 1 > maxlength) // linia nadal za dluga dzielimy w poprzek
                            {
                                LPLine line = new LPLine() { Bold = false, FontSizeType = null, Negative = false };
                                line.Parts.Add(new LPLinePart() { Align = LPAlignment.Left, Value = linia.Substring(0, maxlength / 2) });
                                line.Parts.Add(new LPLinePart() { Align = LPAlignment.Right, Value = linia.Substring(maxlength / 2) });
                                doc.Lines.Add(line);
                            }
                            else
                            {
                                // dodaj pozostale slowa do drugiej linii
                                first = true;
                                // The remaining words are rejoined with single spaces for the
                                // right-hand part.
                                for (int j = i; j < linesplit.Length; j++)
                                    if (!first)
                                        part2 = part2 + " " + linesplit[j];
                                    else
                                    {
                                        part2 += linesplit[j];
                                        first = false;
                                    }
                                LPLine line = new LPLine() { Bold = false, FontSizeType = null, Negative = false };
                                line.Parts.Add(new LPLinePart() { Align = LPAlignment.Left, Value = part1 });
                                line.Parts.Add(new LPLinePart() { Align = LPAlignment.Right, Value = part2 });
                                doc.Lines.Add(line);
                            }
                        }
                    }
                    // dlug10sc miesci sie na jednej linijce
                    else
                    {
                        // Fitting lines are centred at both line and part level.
                        LPLine line = new LPLine { Bold = false, FontSizeType = null, Negative = false, Align = LPAlignment.Center };
                        line.Parts.Add(new LPLinePart() { Align = LPAlignment.Center, Value = linia });
                        doc.Lines.Add(line);
                    }
                }
            }
            return doc;
        }
    }
}
