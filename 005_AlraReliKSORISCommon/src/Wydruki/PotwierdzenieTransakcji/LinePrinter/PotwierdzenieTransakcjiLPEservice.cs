/*
 * Turns an eService terminal printout into a line-printer document, using either the customer or
 * the merchant copy of the terminal's lines. Each text or single-separator line keeps its bold,
 * size and inverted-background flags, and its text is fitted to the printer's width for that font.
 * Text that fits is centred, and text with blank margins on both sides is trimmed to its middle.
 * Other long text is split at a word boundary into a left-aligned and a right-aligned part of one
 * line. Lines of any other type are left out.
 */
using PaymentTerminalDesktop.Operatorzy.eService.TransactionResult;
using PaymentTerminalDesktop.Operatorzy.eService.Printout;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter
{
    public class PotwierdzenieTransakcjiLPEservice : PotwierdzenieTransakcjiLP
    {
        protected TransactionPrintoutEservice _Wydruk;

        public PotwierdzenieTransakcjiLPEservice(TransactionPrintoutEservice transakcja)
        {
            _Wydruk = transakcja;            
        }
        protected override LPDocument CreateDocument(ILinePrinter printer, bool kopiaKlient)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();
            {
                System.Collections.Generic.List<EcrPrintoutLine> lines;
                // kopiaKlient true prints the terminal's CustomerPrintout lines; false prints its
                // MerchantPrintout lines.
                if (kopiaKlient)
                {
                    lines = _Wydruk.Data.CustomerPrintout;
                }
                else
                {
                    lines = _Wydruk.Data.MerchantPrintout;
                }

                foreach (EcrPrintoutLine l in lines)
                {
                    // Only Text and SingleSeparator lines become output; every other line type is
                    // skipped entirely.
                    if (l.lineType == EcrPrintoutLine.pr_LineType.Text || l.lineType == EcrPrintoutLine.pr_LineType.SingleSeparator)
                    {
                        bool isBold = (l.fontType == EcrPrintoutLine.pr_FontType.Bold);
                        LPFontSizeType fsize = LPFontSizeType.Standard;
                        // Terminal size codes map to printer sizes: FontDoubleWidth to
                        // DoubleWidth, FontDouble to SingleWidthSingleHeight, and every other code
                        // to Standard.
                        if (l.size == EcrPrintoutLine.pr_Size.FontDoubleWidth)
                        {
                            fsize = LPFontSizeType.DoubleWidth;
                        }
                        else if (l.size == EcrPrintoutLine.pr_Size.FontDouble)
                        {
                            fsize = LPFontSizeType.SingleWidthSingleHeight;
                        }
                        bool invertowanyWydruk = l.background == EcrPrintoutLine.pr_Background.Background;
                        // A line with null or empty text becomes a plain empty line, dropping its
                        // bold, size and background settings.
                        if (string.IsNullOrEmpty(l.text))
                        {
                            doc.AddEmptyLine();
                        }
                        else
                        {
                            // The width is asked for per line because it depends on the font size
                            // and bold flag chosen above.
                            int printerLineWidth = printer.getLintWidth(12, fsize, isBold);
                            if (printerLineWidth < l.text.Length)
                            {
                                // Half of the overflow; for a 44-character text on a 40-column
                                // printer this is 2, so two characters are tested at each end. An
                                // odd overflow rounds down; the extra character is tested at the right end.
                                int polowaNadmiaru = (l.text.Length - printerLineWidth) / 2;
                                // IsNullOrWhiteSpace also accepts an empty substring, so with an
                                // overflow of 1 the half is 0, the left test is empty and only the
                                // last character must be blank. When both ends are blank, the text
                                // is treated as padding around a centred value, and exactly
                                // printerLineWidth characters from the middle are kept on one
                                // left-aligned line.
                                if (string.IsNullOrWhiteSpace(l.text.Substring(0, polowaNadmiaru)) && string.IsNullOrWhiteSpace(l.text.Substring(polowaNadmiaru + printerLineWidth)))
                                { 
                                    LPLine przycietaLinia = new LPLine()
                                    {
                                        Bold = isBold,
                                        FontSizeType = fsize,
                                        Negative = invertowanyWydruk,
                                    };
                                    przycietaLinia.Parts.Add(new LPLinePart()
                                    {
                                        Align = LPAlignment.Left,
                                        Bold = isBold,
                                        FontSizeType = fsize,
                                        Value = l.text.Substring(polowaNadmiaru, printerLineWidth),
                                        Negative = invertowanyWydruk,
                                    });
                                    doc.Lines.Add(przycietaLinia);
                                }
                                else
                                {
                                    // Otherwise the text is split at single spaces, and whole
                                    // words are added to the first part while it stays within the
                                    // line width; puste marks the still-empty first part so the
                                    // first word gets no leading space. Consecutive spaces yield
                                    // empty words, and each of these adds one more space.
                                    string []splitted = l.text.Split(' ');
                                    string pierwszaCzescTekstu = string.Empty;
                                    string drugaCzescTekstu = string.Empty;
                                    int i = 0;
                                    bool puste = true;
                                    for (i = 0; i < splitted.Length; i++)
                                    {
                                        if (!puste)
                                        {
                                            if ((pierwszaCzescTekstu.Length + splitted[i].Length + 1) > printerLineWidth)
                                            {
                                                // i is left on the first word that did not fit; if
                                                // the very first word is longer than the line, the
                                                // first part stays empty and i is 0.
                                                break;
                                            }
                                            pierwszaCzescTekstu += " " + splitted[i];
                                        }
                                        else
                                        {
                                            if ((pierwszaCzescTekstu.Length + splitted[i].Length) > printerLineWidth)
                                            {
                                                break;
                                            }
                                            pierwszaCzescTekstu +=  splitted[i];
                                            puste = false;
                                        }
                                    }
                                    // The rest is estimated as the full length minus the first
                                    // part and one separating space. Example: 100 characters on a
                                    // 40-column line with a 38-character first part leave 61, more
                                    // than 40, so the word split is dropped. The text is then cut
                                    // at half the width into a left part of 20 characters and a
                                    // right part of the remaining 80.
                                    if ((l.text.Length - pierwszaCzescTekstu.Length - 1) > printerLineWidth)
                                    {
                                        LPLine linia = new LPLine()
                                        {
                                            Bold = isBold,
                                            FontSizeType = fsize,
                                            Negative = invertowanyWydruk,
                                        };
                                        linia.Parts.Add(new LPLinePart()
                                        {
                                            Align = LPAlignment.Left,
                                            Bold = isBold,
                                            FontSizeType = fsize,
                                            Value = l.text.Substring(0, printerLineWidth/2),
                                            Negative = invertowanyWydruk
                                           });
                                        linia.Parts.Add(new LPLinePart()
                                        {
                                            Align = LPAlignment.Right,
                                            Bold = isBold,
                                            FontSizeType = fsize,
                                            Value = l.text.Substring(printerLineWidth/2),
                                            Negative = invertowanyWydruk
                                           });
                                        doc.Lines.Add(linia);

                                    }
                                    else
                                    {
                                        // Here the rest is no wider than one line: the remaining
                                        // words are joined with single spaces and placed as a
                                        // right-aligned part after the left-aligned first part,
                                        // both on the same LPLine. Example: a 60-character text on
                                        // a 40-column line with a 35-character first part leaves
                                        // 24, so the line holds parts of 35 and 24 characters.
                                        puste = true;
                                        for (; i < splitted.Length; i++)
                                        {
                                            if (!puste)
                                            {
                                                drugaCzescTekstu += " " + splitted[i];
                                            }
                                            else
                                            {
                                                drugaCzescTekstu += splitted[i];
                                                puste = false;
                                            }
                                        }
                                        LPLine linia = new LPLine()
                                        {
                                            Bold = isBold,
                                            FontSizeType = fsize,
                                            Negative = invertowanyWydruk,
                                        };
                                        linia.Parts.Add(new LPLinePart()
                                        {
                                            Align = LPAlignment.Left,
                                            Bold = isBold,
                                            FontSizeType = fsize,
                                            Value = pierwszaCzescTekstu,
                                            Negative = invertowanyWydruk,
                                        });
                                        linia.Parts.Add(new LPLinePart()
                                        {
                                            Align = LPAlignment.Right,
                                            Bold = isBold,
                                            FontSizeType = fsize,
                                            Value = drugaCzescTekstu,
                                            Negative = invertowanyWydruk,
                                        });
                                        doc.Lines.Add(linia);

                                    }
                                }
                            }
                            else
                            {
                                // Text that fits is centred both as a line and within its single
                                // part.
                                LPLine linia = new LPLine()
                                {
                                    Bold = isBold,
                                    FontSizeType = fsize,
                                    Negative = invertowanyWydruk,
                                    Align = LPAlignment.Center,
                                };
                                linia.Parts.Add(new LPLinePart()
                                {
                                    Align = LPAlignment.Center,
                                    Bold = isBold,
                                    FontSizeType = fsize,
                                    Value = l.text,
                                    Negative = invertowanyWydruk
                                });
                                doc.Lines.Add(linia);
                            }
                        }
                    }
                }
            }
            return doc;
        }
    }
}
