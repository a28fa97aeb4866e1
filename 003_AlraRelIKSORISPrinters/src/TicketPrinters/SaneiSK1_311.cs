/*
 * Drives a receipt printer with raw command text. Receipts and card payment confirmations are
 * written as bracket-token patterns that SaneiCommandParser expands into control bytes, while
 * LPDocument layouts are built directly as ESC/POS bytes, wrapping text to the row width of the
 * selected font. Finished text goes to RawPrinterHelper or SaneiRawPrinterHelper with the printer
 * Name and code page. The two ReadStatus methods open the helper's read/write channel, send a
 * status query, wrap the reply bytes in a status object and close the channel, logging errors
 * instead of throwing. PrintLPDocument and the GS R status read attach the helper's static Log
 * event while they run and relay it to LogEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlraRel.Tools.Common;
using PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult;
using PaymentTerminalDesktop.Models;
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using System.Threading;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.IKSORIS.Printers.TicketPrinters.Sanei;
using AlraRel.IKSORIS.Printers.TicketPrinters.Sanei.Status;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class SaneiSK1_311 : TicketPrinterRAW, IFiscalPrintable, IFiscalPrinterParagonNIPExtension, IPatternPrinter, IStatusReader<Sanei_GS_a_PrinterStatus>, IStatusReader<Sanei_GS_R_1_PrinterStatus>, ILinePrinter, ILoggerPrinter
    {
        /// <summary>
        /// Characters per printed row for font A and font B, in plain, bold and LARGE
        /// (DWidthDHeight) variants; getLintWidth picks one, and GenerujLinie always pads to
        /// AFontRowSize.
        /// </summary>
        public const int AFontRowSize = 48;
        public const int ABoldFontRowSize = 44;
        public const int ADWidthDHeightBoldFontRowSize = 22;
        public const int ADWidthDHeightFontRowSize = 24;
        public const int BFontRowSize = 72;
        public const int BBoldFontRowSize = 64;
        public const int BDWidthDHeightBoldFontRowSize = 36;
        public const int BDWidthDHeightFontRowSize = 32;

        public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent; 
        public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;
        /// <summary>
        /// Receives messages relayed from SaneiRawPrinterHelper.Log during PrintLPDocument and the
        /// GS R status read, plus exception text from PrintLPDocument and both ReadStatus methods.
        /// </summary>
        public event EventHandler<LogEventArgs> LogEvent;

        /// <summary>
        /// Prints a plain receipt; because no NIP is passed, the NIP line is left out.
        /// </summary>
        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            return this.DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty);
        }

        /// <summary>
        /// Builds the receipt pattern, expands its tokens and sends the result as one raw job named
        /// "iKSORIS - potwierdzenia"; the return value is whatever RawPrinterHelper reports.
        /// </summary>
        private bool DrukujParagon(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP = null)
        {
            // Tokens must be expanded first, otherwise text such as <ESC> would reach the printer
            // as literal characters.
            string paragon = SaneiCommandParser.ParsePattern(WzorzecParagonuFirstData(numerSystemowy, kodKreskowy, kasa, kasjer, suma,
                pozycje, formaPlatnosci, wplaty, NIP));
            return RawPrinterHelper.SendStringToPrinter("iKSORIS - potwierdzenia", this.Name, paragon, this.codePage);
        }

        /// <summary>
        /// Builds a card payment confirmation as a token pattern for SaneiCommandParser: merchant
        /// header, card data, amounts, an authorization or decline block, date and time, then the
        /// cut sequence. Labels come from DccNames in English for DCC transactions and from
        /// StandardNames otherwise.
        /// </summary>
        private string WzorzecPotwierdzeniaFirstData(TransactionPrintoutFirstData parameters)
        {
            Dictionary<string, string> tlumaczenia;

            if (parameters.DCC == true)
            {
                tlumaczenia = DccNames;
            }
            else
            {
                tlumaczenia = StandardNames;
            }

            StringBuilder builder = new StringBuilder();

            // Same opening as the receipt pattern: ESC S, character table 3 via ESC t, and left
            // alignment via ESC a 0.
            builder.AppendLine("<ESC>S<ESC>t<3><ESC>a<0>");
            builder.AppendLine(parameters.AkceptantNazwa);
            builder.AppendLine(parameters.AkceptantAdres);
            builder.AppendLine(parameters.AkceptantAdres2);
            // MID and POS ID are printed right aligned (ESC a 2) in print mode 8. The mode returns
            // to 0 at the end of the POS ID line, while right alignment lasts until the <ESC>a<0>
            // line below.
            builder.AppendFormat("<ESC>!<8><ESC>a<2>MID: {0}\n", parameters.AkceptantMID);
            builder.AppendFormat("POS ID: {0}<ESC>!<0>\n", parameters.AkceptantTID);
            builder.AppendFormat("{0} {1}\n", tlumaczenia["RachunekNr"], parameters.NrRachunku);
            builder.AppendLine("<ESC>a<0>");
            // Prints the card name with the entry method in parentheses, then a tab, the valid-to
            // label and KartaWaznosc.
            builder.AppendFormat("{0}({1})<HT>{2} {3}\n", parameters.KartaNazwa, parameters.KartaMetoda, tlumaczenia["WażnaDo"], parameters.KartaWaznosc);
            builder.AppendLine(parameters.KartaNr);
            builder.AppendLine();

            if (parameters.DCC) //jeżeli DCC (dynamic currency conversion)
            {
                if ((parameters.TransactionType == TransactionType.PURCHASE || parameters.TransactionType == TransactionType.PURCHASE_WITH_CASH_DISBURSEMENT))
                {
                    // For a DCC sale the printed sale amount excludes the fee, e.g. Kwota 105.00
                    // with DCCFee "5.00" prints 100.00. DCCFee is parsed with the invariant
                    // culture, so its decimal separator is a dot.
                    builder.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", tlumaczenia["Sprzedaż"], parameters.Waluta, parameters.Kwota - Decimal.Parse(parameters.DCCFee, System.Globalization.CultureInfo.InvariantCulture));
                }
                else if (parameters.TransactionType == TransactionType.REFUND)
                {
                    // A DCC refund prints the full Kwota without subtracting DCCFee. Other
                    // transaction types print no amount line here but still get the fee and rate
                    // lines below.
                    builder.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", tlumaczenia["Zwrot"], parameters.Waluta, parameters.Kwota);
                }

                // These fee and rate lines are printed for every DCC transaction. Print mode 56,
                // set here, stays on until the reset at the end of the TOTAL TRANSACTION AMOUNT
                // line.
                builder.AppendFormat("<ESC>!<56>SURCHARGE FEE: {0} {1}\n", parameters.DCCFee, parameters.Waluta);
                builder.AppendFormat("{0} {1} {2}\n", tlumaczenia["Razem"], parameters.Kwota, parameters.Waluta);
                builder.AppendFormat("EXCHANGE RATE: {0} {1} = {2} {3}\n", 1, parameters.Waluta, parameters.DCCExchangeRate, parameters.DCCWaluta);
                builder.AppendFormat("CURRENCY CONVERSION FEE: {0}%\n", parameters.DCCCurrencyConversionFee);
                builder.AppendFormat("TRANSACTION CURRENCY: {0}\n", parameters.DCCWaluta);
                builder.AppendFormat("TOTAL TRANSACTION AMOUNT: {0}<ESC>!<0>\n", parameters.KwotaCalkowita);
                builder.AppendLine();
                // The DCC disclaimer is centered, and alignment then goes back to left.
                builder.AppendFormat("<ESC>a<1>{0}<ESC>a<0>\n", parameters.DCCDisclaimer);
            }
            else
            {

                // Without DCC, a sale or refund prints Kwota as it is; any other transaction type
                // prints no amount line.
                if (parameters.TransactionType == TransactionType.PURCHASE || parameters.TransactionType == TransactionType.PURCHASE_WITH_CASH_DISBURSEMENT)
                {
                    builder.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", tlumaczenia["Sprzedaż"], parameters.Waluta, parameters.Kwota);
                }
                else if (parameters.TransactionType == TransactionType.REFUND)
                {
                    builder.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", tlumaczenia["Zwrot"], parameters.Waluta, parameters.Kwota);
                }

                // Only a purchase with cash disbursement adds the cashback amount and the
                // KwotaCalkowitaFormatted total; print mode 56 spans both lines.
                if (parameters.TransactionType == TransactionType.PURCHASE_WITH_CASH_DISBURSEMENT)
                {
                    builder.AppendFormat("<ESC>!<56>{0} {1} {2}\n", tlumaczenia["Cashback"], parameters.Waluta, parameters.Cashback);
                    builder.AppendFormat("{1} {2}<ESC>!<0>\n", tlumaczenia["Razem"], parameters.Waluta, parameters.KwotaCalkowitaFormatted);
                }
            }
            builder.AppendLine();
            // A non-empty TekstOdmowy marks a declined transaction: the decline heading and text
            // replace the whole debit, PIN and authorization block.
            if (!string.IsNullOrEmpty(parameters.TekstOdmowy))
            {
                builder.AppendFormat("<ESC>!<8><ESC>a<1>{0}\n", tlumaczenia["TransakcjaOdrzucona"]);
                builder.AppendLine(parameters.TekstOdmowy);
            }
            else
            {
                builder.AppendFormat("<ESC>a<1>{0}\n", tlumaczenia["ObciążyćKonto"]);
                // The PIN line appears only when CVMValue is 16 or more, e.g. 16 prints it and 15
                // does not.
                if (parameters.CVMValue >= 16)
                {
                    builder.AppendLine(tlumaczenia["PinZgodny"]);
                }
                builder.AppendFormat("{0} ({1}) {2}\n", tlumaczenia["KodAutoryzacji"], parameters.ZrodloAutoryzacji, parameters.KodAutoryzacji);

                // Entry method "S" prints the AID, ATC and TC lines, "A" prints the CONTACTLESS
                // line, and "M" prints both; any other method prints neither.
                if (parameters.KartaMetoda == "S" || parameters.KartaMetoda == "M")
                {
                    builder.AppendFormat("<ESC>a<0>AID: {0}\n", parameters.AID);
                    builder.AppendFormat("ATC: {0}\n", parameters.ATC);
                    if (!string.IsNullOrEmpty(parameters.TCorACC))
                    {
                        // The TC line has no line break of its own; it ends with the next
                        // AppendLine below.
                        builder.AppendFormat("TC: {0}", parameters.TCorACC);
                    }
                }
                if (parameters.KartaMetoda == "A" || parameters.KartaMetoda == "M")
                {
                    builder.AppendLine();
                    builder.AppendLine("<ESC>!<8><ESC>a<1>CONTACTLESS");
                }
            }
            // Resets print mode on every path before the date and time footer.
            builder.AppendLine("<ESC>!<0>");

            builder.AppendFormat("<ESC>a<1>{0} {1}<HT>{2} {3}\n",
                tlumaczenia["Data"], parameters.Data, tlumaczenia["Godzina"], parameters.Godzina);

            // Left alignment is restored before the cut sequence, which is the same one the
            // receipt pattern uses.
            builder.AppendLine("<ESC>a<0><GS>V<66><100>");

            return builder.ToString();
        }


        /// <summary>
        /// English labels for DCC confirmations. This dictionary must hold every key that
        /// WzorzecPotwierdzeniaFirstData looks up (the same twelve keys as StandardNames), or the
        /// lookup throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> DccNames = new Dictionary<string, string>() {
            { "RachunekNr", "RECEIPT NUMBER:" },
            { "WażnaDo", "VALID DATE:" },
            { "Sprzedaż", "SALE:" },
            { "Zwrot", "REFUND:" },
            { "Cashback", "CASHBACK:" },
            { "Razem", "TOTAL AMOUNT:" },
            { "TransakcjaOdrzucona", "CANCELED" },
            { "ObciążyćKonto", "PLEASE DEBIT MY ACCOUNT" },
            { "PinZgodny", "PIN VERIFIED" },
            { "KodAutoryzacji", "AUTHORIZATION CODE:" },
            { "Data", "Date:" },
            { "Godzina", "Time:" }
        };

        /// <summary>
        /// Polish labels for non-DCC confirmations, with the same keys as DccNames.
        /// </summary>
        private Dictionary<string, string> StandardNames = new Dictionary<string, string>() {
            { "RachunekNr", "RACHUNEK NR:" },
            { "WażnaDo", "WAŻNA DO:" },
            { "Sprzedaż", "SPRZEDAŻ:" },
            { "Zwrot", "ZWROT:" },
            { "Cashback", "GOTÓWKA:" },
            { "Razem", "RAZEM:" },
            { "TransakcjaOdrzucona", "TRANSAKCJA ODRZUCONA" },
            { "ObciążyćKonto", "Prosze obciążyć moje konto" },
            { "PinZgodny", "KOD PIN ZGODNY" },
            { "KodAutoryzacji", "KOD AUTORYZACJI:" },
            { "Data", "Data:" },
            { "Godzina", "Godzina:" }
        };

        /// <summary>
        /// Builds the receipt as a token pattern: an optional NIP line, the current date and time
        /// in the current culture, a PARAGON heading, one padded line per item, one total line per
        /// PTU, then the cut sequence.
        /// </summary>
        private string WzorzecParagonuFirstData(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP = null)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("<ESC>S<ESC>t<3><ESC>a<0>");
            if (NIP != null)
            {
                builder.AppendLine(NIP);
            }
            builder.AppendLine(DateTime.Now.ToString());
            // PARAGON is printed in mode 56, and the next line resets to mode 0 so the items print
            // plain.
            builder.AppendLine("<ESC>!<56>PARAGON");
            builder.AppendLine("<ESC>!<0>");


            // Keyed by PTU and summed in item order. Each item adds its value Wartosc, so two
            // units at 2.50 add 5.00.
            Dictionary<string, decimal> opodatkowanie = new Dictionary<string, decimal>();

            foreach (IPozycjaParagonu poz in pozycje)
            {
                if (opodatkowanie.ContainsKey(poz.PTU))
                {
                    opodatkowanie[poz.PTU] += poz.Wartosc;
                }
                else
                {
                    opodatkowanie.Add(poz.PTU, poz.Wartosc);
                }

                string lewa = poz.NazwaTowaru;
                // The right side prints quantity, "x" and price, then value and PTU,
                // e.g. "2 x2.50 5.00 A".
                string prawa = string.Format("{0} x{1} {2} {3}", poz.Ilosc, poz.Cena, poz.Wartosc, poz.PTU);

                string linia = GenerujLinie(lewa, prawa);

                builder.AppendLine(linia);
            }


            // Prints one total per distinct PTU, e.g. "POZYCJA OPODATK. A" padded out to "5.00";
            // the sum uses the current culture's decimal separator.
            foreach(KeyValuePair<string, decimal> o in opodatkowanie)
            {
                string lewa = "POZYCJA OPODATK. " + o.Key;
                string prawa = o.Value.ToString();

                string linia = GenerujLinie(lewa, prawa);

                builder.AppendLine(linia);
            }

            builder.AppendLine("<ESC>a<0><GS>V<66><100>");

            return builder.ToString();
        }

        /// <summary>
        /// Pads the left text with spaces so the right text ends at column 48 (AFontRowSize). For
        /// "Chleb" (5 characters) and "2 x2.50 5.00 A" (14 characters), the fill is 48 - 19 = 29
        /// spaces. When the two texts together are 48 characters or longer, they are joined with no
        /// space at all and the line is not shortened.
        /// </summary>
        private string GenerujLinie(string lewa, string prawa)
        {
            int dlugoscPuste = lewa.Length + prawa.Length;

            int dlugoscWypelnienia = AFontRowSize - dlugoscPuste;

            return lewa.PadRight(lewa.Length + Math.Max(dlugoscWypelnienia, 0), ' ') + prawa;
        }


        /// <summary>
        /// Sends only string arrays; any other data returns true without printing. With
        /// DrukujJakoOsobneZadania false, the parts are joined into one job; otherwise each part is
        /// its own job. The &amp;&amp; stops sending after the first failed job, and the result is
        /// then false.
        /// </summary>
        protected override bool PrintFunction(object data)
        {
            bool print = true;
            if (data is string[])
            {
                if (!DrukujJakoOsobneZadania)
                {
                    print = print && 
                        SaneiRawPrinterHelper.SendDocumentToPrinter(this.Name, string.Join("", data as string[]), this.codePage, 
                        true);
                }
                else
                {
                    foreach (string linia in (data as string[]))
                    {
                        print = print && SaneiRawPrinterHelper.SendDocumentToPrinter(this.Name, linia, this.codePage, 
                            true);
                    }
                }
            }
            return print;
        }

        /// <summary>
        /// The base pattern still holds tokens, so it is expanded here before printing.
        /// </summary>
        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return SaneiCommandParser.ParsePattern(base.ParseTicket(ticket, wzorzecalternatywny, escapeFunc, additionaData));
        }

        /// <summary>
        /// Packs a digit string two digits at a time into characters with those values, e.g.
        /// "123456" gives the characters 12, 34 and 56. A trailing odd digit is dropped ("12345"
        /// gives 12 and 34), and a pair that is not a number is skipped. Empty input gives an empty
        /// string.
        /// </summary>
        public static string GetEpson128CodeBytes(string kod)
        {
            string bytes = "";
            int b = 0;
            for (int i = 0; (i + 1) < kod.Length; i += 2)
                if (Int32.TryParse(kod.Substring(i, 2), out b))
                    bytes += Convert.ToChar(b);
            return bytes;
        }

        /// <summary>
        /// Writes the same pairs as tokens, e.g. "1234" gives "&lt;12&gt;&lt;34&gt;". ParsePattern
        /// later turns each token into one byte, and pairs never exceed 99, so the expanded result
        /// matches GetEpson128CodeBytes.
        /// </summary>
        public static string GetEpson128Code(string kod)
        {
            string bytes = "";
            for (int i = 0; (i + 1) < kod.Length; i += 2)
                bytes += "<" + kod.Substring(i, 2) + ">";
            return bytes;
        }


        /// <summary>
        /// Control characters written directly by the LPDocument builders, matching the parser's
        /// &lt;ESC&gt;, &lt;GS&gt;, &lt;LF&gt;, &lt;FF&gt; and &lt;FS&gt; tokens.
        /// </summary>
        private const string ESC = "\x1b";
        private const string GS = "\x1d";
        private const string LF = "\x0a";
        private const string FF = "\x0c";
        private const string FS = "\x1c";
        private const string BACKSLASHDOUBLE = @"\";

        /// <summary>
        /// Relays helper log messages to LogEvent with this printer as the sender.
        /// </summary>
        private void SaneiRawPrinterHelper_Log(object sender, LogEventArgs e)
        {
            LogEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Writes ESC E followed by 1 to turn bold on, or by 0 to turn it off.
        /// </summary>
        private void Bold(StringBuilder builder, bool bold)
        {
            if (bold)
            {
                builder.Append(ESC + "E" + Convert.ToChar(1).ToString());
            }
            else
            {
                builder.Append(ESC + "E" + Convert.ToChar(0).ToString());
            }
        }

        /// <summary>
        /// Writes ESC a with the enum value as its byte, so Left, Center and Right become 0, 1 and
        /// 2.
        /// </summary>
        private void Aligment(StringBuilder builder, SaneiAligment aligment)
        {
            builder.Append(ESC + "a" + Convert.ToChar((int)aligment));
        }

        //zainicjalizuj wydruk
        private void StartDocument(StringBuilder builder)
        {
            // ESC @ comes first, so the printer starts from its default state before the character
            // table and font are set.
            builder.AppendLine(ESC + "@");
            builder.AppendLine(ESC + "t" + Convert.ToChar(3).ToString());
            // The font byte is LinePrinterFont, the same field getLintWidth reads, so wrapping
            // widths match the selected font.
            builder.AppendLine(ESC + "M" + Convert.ToChar(LinePrinterFont));
        }

        private void EndDocument(StringBuilder builder)
        {
            // Feeds with ESC d after the last line, then cuts with GS V.
            builder.AppendLine(ESC + "d" + Convert.ToChar(4).ToString());
            builder.AppendLine(GS + "V" + Convert.ToChar(1).ToString());
        }


        /// <summary>
        /// These values are written as the ESC a parameter by Aligment.
        /// </summary>
        private enum SaneiAligment
        {
            Left = 0,
            Center = 1,
            Right = 2
        }


        /// <summary>
        /// Prints a structured document from ESC/POS bytes built directly, without the token
        /// parser: reset and font, an optional title, each line by type, then feed and cut, all
        /// sent as one job. The helper's static Log event is attached to this printer while it
        /// runs.
        /// </summary>
        public bool PrintLPDocument(LPDocument document)
        {
            SaneiRawPrinterHelper.Log += new EventHandler<LogEventArgs>(this.SaneiRawPrinterHelper_Log);
            StringBuilder builder = new StringBuilder();

            StartDocument(builder);

            // The title is bold and centered; bold and left alignment are restored afterwards so
            // the lines start from defaults.
            if (!String.IsNullOrEmpty(document.Title))
            {
                Bold(builder, true);
                Aligment(builder, SaneiAligment.Center);
                builder.Append(document.Title);
                Bold(builder, false);
                builder.AppendLine();
                Aligment(builder, SaneiAligment.Left);
            }

            foreach (LPLine line in document.Lines)
            {

                switch (line.Type)
                {
                    //TEXT, BARCODE, QR, EMPTY

                    case LPLineType.EMPTY:
                        // An EMPTY line prints one space followed by a line break.
                        builder.AppendLine(" ");
                        break;
                    case LPLineType.TEXT:
                        string strings = getLineTexts(line);
                        builder.Append(strings);
                        break;
                    case LPLineType.BARCODE:
                        // Only the first part's value is used, as a digit string packed two digits
                        // per byte; a line with no parts prints nothing.
                        if (line.Parts.Count > 0)
                        {
                            //Wyśrodkuj
                            builder.Append(ESC + "a" + Convert.ToChar(1).ToString());
                            //Ustaw jawnie wysokość kodu kreskowego i parametry druku
                            string kodBajty = SaneiSK1_311.GetEpson128CodeBytes(line.Parts[0].Value);
                            // The GS k length byte counts the packed bytes plus the two characters
                            // of "{C", e.g. "123456" packs to 3 bytes and sends length 5.
                            builder.Append(GS + "h" + Convert.ToChar(90).ToString() +
                                GS + "w" + Convert.ToChar(2).ToString() +
                                GS + "k" + Convert.ToChar(73).ToString() + Convert.ToChar(kodBajty.Length + 2).ToString() + "{C");
                            builder.Append(kodBajty);
                            builder.AppendLine(ESC + "a" + Convert.ToChar(0).ToString());
                        }
                        break;
                    case LPLineType.QR:
                        // Only the first part's value is encoded; a line with no parts prints
                        // nothing.
                        if (line.Parts.Count > 0)
                        {
                            string value = line.Parts[0].Value;
                            //Wyśrodkuj
                            builder.Append(ESC + "a" + Convert.ToChar(1).ToString());
                            // Each GS ( k block gives its parameter length as two bytes, low then
                            // high, counting the bytes after them; e.g. the next block has length
                            // 3, for the bytes 49, 67 and 5.
                            builder.Append(GS + "(k" + Convert.ToChar(4).ToString() + Convert.ToChar(0).ToString() + Convert.ToChar(49).ToString() + Convert.ToChar(65).ToString() + Convert.ToChar(50).ToString() + Convert.ToChar(0).ToString());
                            builder.Append(GS + "(k" + Convert.ToChar(3).ToString() + Convert.ToChar(0).ToString() + Convert.ToChar(49).ToString() + Convert.ToChar(67).ToString() + Convert.ToChar(5).ToString());
                            builder.Append(GS + "(k" + Convert.ToChar(3).ToString() + Convert.ToChar(0).ToString() + Convert.ToChar(49).ToString() + Convert.ToChar(69).ToString() + Convert.ToChar(AFontRowSize).ToString());
                            // The data block length is value.Length + 3, covering 49, 80 and one
                            // more byte before the value, e.g. a 20-character value sends 23.
                            builder.Append(GS + "(k" + Convert.ToChar(value.Length + 3).ToString() + Convert.ToChar(0).ToString() + Convert.ToChar(49).ToString() + Convert.ToChar(80).ToString() + Convert.ToChar(AFontRowSize).ToString() + value);
                            builder.AppendLine(GS + "(k" + Convert.ToChar(3).ToString() + Convert.ToChar(0).ToString() + Convert.ToChar(49).ToString() + Convert.ToChar(81).ToString() + Convert.ToChar(AFontRowSize).ToString()); 
                            builder.Append(ESC + "a" + Convert.ToChar(0).ToString());
                        }
                        break;
                    // Other line types are skipped.
                    default:
                        //niedostepny typ, nie rob nic
                        break;
                }
            }

            EndDocument(builder);
            // Any failure is logged with its message and rethrown, and the finally block then
            // detaches the log handler.
            try
            {
                string document_string = builder.ToString();
                return SaneiRawPrinterHelper.SendDocumentToPrinter(this.Name, document_string, this.codePage, true);
            }
            catch (Exception e)
            {
                LogEvent?.Invoke(this, new LogEventArgs { Message = "printer exceptin " + e.Message });
                throw e;
            }
            finally
            {
                // Removing a new delegate with the same target and method detaches the handler
                // added at the start, because delegates compare equal by target and method.
                SaneiRawPrinterHelper.Log -= new EventHandler<LogEventArgs>(this.SaneiRawPrinterHelper_Log);
            }
        }

        /// <summary>
        /// Renders one TEXT line as printer bytes. currentSaneiCommands gathers the style commands
        /// and text for the row being built, while currentLine tracks only the visible characters,
        /// so width checks ignore command bytes. A row is flushed, with padding spaces around it,
        /// whenever the next text would exceed the width.
        /// </summary>
        public string getLineTexts(LPLine lpline)
        {
            Console.Write("Parsowanie linii");
            StringBuilder stringBuilder = new StringBuilder();
            String currentSaneiCommands = "";
            string currentLine = String.Empty;

            // The width depends only on LinePrinterFont, bold and whether the size type is LARGE,
            // e.g. font 0, regular and not bold gives 48.
            int width = getLintWidth(lpline.FontSizeEffective, lpline.FontSizeTypeEffective, lpline.BoldEffective);

            // Padding is subtracted from the width and added back as spaces outside the commands,
            // e.g. 48 with PaddingLeft 2 and PaddingRight 2 leaves 44 columns of text.
            width = width - lpline.PaddingLeft - lpline.PaddingRight;

            string left = "".PadLeft(lpline.PaddingLeft);
            string right = "".PadLeft(lpline.PaddingRight);


            foreach (LPLinePart part in lpline.Parts)
            {
                #region pogrub
                // Bold, underline, reverse and size commands are written for every part, whether
                // on or off, so no style carries over from the previous part.
                if (part.BoldEffective)
                {
                    currentSaneiCommands += ESC + "E" + Convert.ToChar(1).ToString();
                }
                else
                {
                    currentSaneiCommands += ESC + "E" + Convert.ToChar(0).ToString();
                }
                #endregion


                #region  podkreslij
                if (part.UnderlineEffective)
                {
                    currentSaneiCommands += ESC + "-" + Convert.ToChar(2).ToString();
                }
                else
                {
                    currentSaneiCommands += ESC + "-" + Convert.ToChar(0).ToString();
                }
                #endregion

                #region  odwrotnosc      
                if (part.NegativeEffective)
                {
                    currentSaneiCommands += GS + "B" + Convert.ToChar(1).ToString();
                }
                else
                {
                    currentSaneiCommands += GS + "B" + Convert.ToChar(0).ToString();
                }
                #endregion

                #region wielkosc fontu


                // LARGE writes GS ! 17 and every other size writes GS ! 0; getLintWidth pairs
                // LARGE with the DWidthDHeight row sizes.
                switch (part.FontSizeType)
                {
                    case LPFontSizeType.LARGE:
                        currentSaneiCommands += GS + "!" + Convert.ToChar(17).ToString();
                        break;
                    default:
                        currentSaneiCommands += GS + "!" + Convert.ToChar(0).ToString();
                        break;
                }
                #endregion
                #region spacja wewnętrzna
                // Adds one separating space between parts when the row does not already end in a
                // space and there is room for it.
                if (currentLine.Length > 0 && currentLine.Last<char>() != ' '
                    && (currentLine.Length + 1) <= width)
                {
                    currentSaneiCommands += " ";
                    currentLine += " ";
                }
                #endregion
                #region Obsluga wodzenia zawijanie przed top class
                // If the whole part cannot join a non-empty row, the row is flushed first,
                // together with the style commands just added for this part, and the part's text
                // starts a new row.
                if ((part.Value.Length + currentLine.Length) > width && currentLine.Length > 0)
                {
                    stringBuilder.AppendLine(left + currentSaneiCommands + right);
                    currentLine = string.Empty;
                    currentSaneiCommands = string.Empty;
                }
                #endregion

                #region obsluga wyrownania
                // Each chunk from SplitByLen(width) gets the same spacing and wrap checks before
                // it is placed by alignment.
                foreach (string s in part.Value.SplitByLen(width))
                {
                    #region spacja wewnętrzna
                    if (currentLine.Length > 0 && currentLine.Last<char>() != ' '
                        && (currentLine.Length + 1) <= width)
                    {
                        currentLine += " ";
                        currentSaneiCommands += " ";
                    }
                    #endregion
                    #region Obsluga wodzenia zawijanie po topclass
                    if ((part.Value.Length + currentLine.Length) > width && currentLine.Length > 0)
                    {
                        stringBuilder.AppendLine(left + currentSaneiCommands + right);
                        currentLine = string.Empty;
                        currentSaneiCommands = string.Empty;
                    }
                    #endregion
                    // RIGHT pads the chunk on the left to fill the rest of the row, e.g. width 48,
                    // row "Total " (6 characters with the separating space) and chunk "12.00" give
                    // 37 spaces and then "12.00". CENTER fills the same remaining width with
                    // PadBoth. Both lengths are taken before currentLine changes, so commands and
                    // text get the same padding.
                    switch (part.AlignEffective)
                    {
                        case LPAlignment.DEFAULT:
                        case LPAlignment.LEFT:
                            currentSaneiCommands += s;
                            currentLine += s;
                            break;
                        case LPAlignment.RIGHT:
                            currentSaneiCommands += s.PadLeft(width - currentLine.Length);
                            currentLine += s.PadLeft(width - currentLine.Length);
                            break;
                        case LPAlignment.CENTER:
                            currentSaneiCommands += s.PadBoth(width - currentLine.Length);
                            currentLine += s.PadBoth(width - currentLine.Length);
                            break;
                    }
                }
                #endregion
            }

            #region Nowe linki
            // Flushes the last partial row; a line with no parts returns an empty string.
            if (currentLine.Length > 0)
            {
                stringBuilder.AppendLine(left + currentSaneiCommands + right);
            }
            #endregion

            return stringBuilder.ToString();
        }


        /// <summary>
        /// Row length in characters: LinePrinterFont 1 uses the B sizes and any other value uses
        /// the A sizes, then bold and LARGE choose the variant, e.g. font 1, bold and LARGE gives
        /// 36. fontSize does not affect the result.
        /// </summary>
        public int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false)
        {
            if (LinePrinterFont == 1)
            {
                if (bold)
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return BDWidthDHeightBoldFontRowSize;
                    }
                    else
                    {
                        return BBoldFontRowSize;
                    }
                }
                else
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return BDWidthDHeightFontRowSize;
                    }
                    else
                    {
                        return BFontRowSize;
                    }
                }
            }
            else
            {
                if (bold)
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return ADWidthDHeightBoldFontRowSize;
                    }
                    else
                    {
                        return ABoldFontRowSize;
                    }
                }
                else
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return ADWidthDHeightFontRowSize;
                    }
                    else
                    {
                        return AFontRowSize;
                    }
                }
            }
        }


        /// <summary>
        /// 0 selects the A row sizes in getLintWidth and is the ESC M byte written by
        /// StartDocument.
        /// </summary>
        private int LinePrinterFont = 0;


        /// <summary>
        /// Always reports that receipts with a NIP can be printed.
        /// </summary>
        public bool IsParagonNIPEnabled()
        {
            return true;
        }

        /// <summary>
        /// Same receipt as Drukuj, with NIP printed as the first line after the header commands.
        /// </summary>
        public bool DrukujZNIP(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP)
        {
            return this.DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty, NIP);
        }


        /// <summary>
        /// Method prints to printer using text pattern specyfied in string pattern
        /// </summary>
        /// <param name="pattern">text pattern with printer commands</param>
        /// <returns>return true if printing OK</returns>
        public bool PrintPattern(string pattern)
        {
            // Expands the tokens and sends the result as one job; the bool comes from
            // SaneiRawPrinterHelper.
            string pat = SaneiCommandParser.ParsePattern(pattern);

            return SaneiRawPrinterHelper.SendDocumentToPrinter(this.Name, pat, this.CodePage, true);
        }

        /// <summary>
        /// Reads a GS a status: opens the helper's shared channel if it is closed, sends
        /// &lt;GS&gt;a&lt;255&gt; and reads the reply, then sends &lt;GS&gt;a&lt;0&gt; and closes
        /// the channel, even if it was already open on entry. Errors are logged with a null sender
        /// and not rethrown, so status stays null if they occur before the reply is wrapped.
        /// </summary>
        public void ReadStatus(out Sanei_GS_a_PrinterStatus status)
        {
            status = null;
            try
            {

                if (SaneiRawPrinterHelper.IsOpenToReadAndWrite == false)
                {
                    SaneiRawPrinterHelper.OpenPrinterToReadAndWrite(this.Name);
                }

                if (SaneiRawPrinterHelper.IsOpenToReadAndWrite == true)
                {
                    string pattern = SaneiCommandParser.ParsePattern("<GS>a<255>");
                    SaneiRawPrinterHelper.SendCommandToPrinter(pattern, 852);
                    byte[] bytes = SaneiRawPrinterHelper.ReadPrinter();
                    // A reply that is not 4 bytes long gets one retry after 500 ms; the second
                    // reply is used whatever its length.
                    if (bytes.Length != 4)
                    {
                        System.Threading.Thread.Sleep(500);
                        SaneiRawPrinterHelper.SendCommandToPrinter(pattern, 852);
                        bytes = SaneiRawPrinterHelper.ReadPrinter();
                    }
                    status = new Sanei_GS_a_PrinterStatus(bytes);
                    pattern = SaneiCommandParser.ParsePattern("<GS>a<0>");
                    SaneiRawPrinterHelper.SendCommandToPrinter(pattern, 852);

                    if (SaneiRawPrinterHelper.IsOpenToReadAndWrite == true)
                    {
                        SaneiRawPrinterHelper.ClosePrinterToReadAndWrite();
                    }
                }
                else
                {
                    // This exception is caught by the catch below, so callers see only a null
                    // status.
                    throw new TicketPrinterException("Błąd komunikacji z drukarką", "Błąd komunikacji z drukarką", "Sanei");
                }
            }
            catch(Exception e)
            {
                LogEvent?.Invoke(null, new LogEventArgs { Message = "ReadStatus ex:" + e.ToString() });

                if (SaneiRawPrinterHelper.IsOpenToReadAndWrite == true)
                {
                    SaneiRawPrinterHelper.ClosePrinterToReadAndWrite();
                }
            }
        }


        /// <summary>
        /// Reads a GS R 1 status. "&lt;GS&gt;&lt;R&gt;1" expands to GS, the letter R and the
        /// character 1, because an unknown token name comes back without brackets. isOpen records
        /// whether the channel was opened here, so the catch closes it only in that case. Errors
        /// are logged and swallowed, leaving status null if they occur before the reply is wrapped.
        /// </summary>
        public void ReadStatus(out Sanei_GS_R_1_PrinterStatus status)
        {
            SaneiRawPrinterHelper.Log += new EventHandler<LogEventArgs>(this.SaneiRawPrinterHelper_Log);
            status = null;
            bool isOpen = false;
            try
            {

                isOpen = SaneiRawPrinterHelper.OpenPrinterToReadAndWrite(this.Name);

                if (isOpen)
                {
                    SaneiRawPrinterHelper.SendCommandToPrinter(SaneiCommandParser.ParsePattern("<GS><R>1"), 852);
                    byte[] bytes = SaneiRawPrinterHelper.ReadPrinter();
                    status = new Sanei_GS_R_1_PrinterStatus(bytes);
                    SaneiRawPrinterHelper.ClosePrinterToReadAndWrite();
                }
                else
                {
                    throw new TicketPrinterException("Błąd komunikacji z drukarką", "Błąd komunikacji z drukarką", "Sanei");
                }
            }
            catch (Exception e)
            {
                LogEvent?.Invoke(this, new LogEventArgs { Message = e.ToString() });
                if (isOpen)
                {
                    SaneiRawPrinterHelper.ClosePrinterToReadAndWrite();
                }
            }
            // Runs after the catch as well, since the catch does not rethrow, so the log handler
            // is detached on both paths.
            SaneiRawPrinterHelper.Log -= new EventHandler<LogEventArgs>(this.SaneiRawPrinterHelper_Log);
        }
    }
}
