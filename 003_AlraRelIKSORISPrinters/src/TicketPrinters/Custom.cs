/*
 * Drives a receipt and ticket printer that takes ESC/POS-style control codes. Text built from
 * patterns uses <NAME> tokens, which CustomCommandParser.ParsePattern replaces with control
 * characters; RawPrinterHelper then sends the result under the printer's Name and code page.
 * Line-printer documents are built from raw control characters instead, and getLineTexts wraps
 * them to a width that depends on the font. ParserInstrukcji resolves {IF}/{ELSE}/{ENDIF} blocks
 * in template text. The only state shared across instances is the static
 * CustomCommandParser.CodePage, which each Custom instance overwrites when it is constructed and
 * whenever its CodePage is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlraRel.IKSORIS.Printers;
using AlraRel.Tools.Common;
using System.Text.RegularExpressions;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    /// <summary>
    /// Drukuj, DrukujZNIP, PrintLPDocument and PrintPattern all end in
    /// RawPrinterHelper.SendStringToPrinter with this printer's Name and code page; they differ
    /// only in how the text is built and in the job name they pass.
    /// </summary>
    public class Custom : TicketPrinterRAW, IFiscalPrintable,
        AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces.IFiscalPrinterParagonNIPExtension, IPatternPrinter, ILinePrinter, ILoggerPrinter
    {
        public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;
        /// <summary>
        /// Raised from PrintLPDocument when sending to the printer throws, carrying the exception
        /// message.
        /// </summary>
        public event EventHandler<LogEventArgs> LogEvent;

        /// <summary>
        /// English labels, picked in WzorzecPotwierdzeniaFirstData when parameters.DCC is true. It
        /// must carry every key that StandardNames carries, because the method indexes whichever
        /// dictionary it picked, and a missing key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> DccNames = new Dictionary<string, string>
        {
            {"RachunekNr", "RECEIPT NUMBER:"},
            {"WażnaDo", "VALID DATE:"},
            {"Sprzedaż", "SALE:" },
            {"Zwrot", "REFUND:"},
            {"Cashback", "CASHBACK:"},
            {"Razem", "TOTAL AMOUNT:"},
            {"TransakcjaOdrzucona", "CANCELED"},
            {"ObciążyćKonto", "PLEASE DEBIT MY ACCOUNT"},
            {"PinZgodny", "PIN VERIFIED"},
            { "KodAutoryzacji", "AUTHORIZATION CODE:"},
            {"Data", "Date:"},
            {"Godzina", "Time:"}
        };

        /// <summary>
        /// Polish labels for confirmations without DCC, with the same keys as DccNames.
        /// </summary>
        private Dictionary<string, string> StandardNames = new Dictionary<string, string>
        {
            {"RachunekNr", "RACHUNEK NR:"},
            {"WażnaDo", "WAŻNA DO:"},
            {"Sprzedaż", "SPRZEDAŻ:" },
            {"Zwrot", "ZWROT:"},
            {"Cashback", "GOTÓWKA:"},
            {"Razem", "RAZEM:"},
            {"TransakcjaOdrzucona", "TRANSAKCJA ODRZUCONA"},
            {"ObciążyćKonto", "Prosze obciążyć moje konto"},
            {"PinZgodny", "KOD PIN ZGODNY"},
            { "KodAutoryzacji", "KOD AUTORYZACJI:"},
            {"Data", "Data:"},
            {"Godzina", "Godzina:"}
        };

        public Custom()
        {
            // Copies the code page into the static parser so numeric <n> tokens decode with it;
            // because that field is static, the Custom most recently built or reconfigured decides
            // it for every instance.
            CustomCommandParser.CodePage = this.CodePage;
        }

        public override int CodePage
        {
            get { return codePage; }
            // Keeps the static parser in step on every change; without this, numeric tokens would
            // keep decoding through the previous code page.
            set { codePage = value; CustomCommandParser.CodePage = this.CodePage; }
        }

        #region Fixed Sanei

        /// <summary>
        /// The values equal the parameter byte of ESC a, so Aligment can send the cast value
        /// directly.
        /// </summary>
        private enum SaneiAligment
        {
            Left = 0,
            Center = 1,
            Right = 2
        }

        /// <summary>
        /// Characters per row for font A in each style. getLintWidth picks from these, GenerujLinie
        /// always pads to AFontRowSize, and the QR block reuses its value 48 as a parameter byte.
        /// </summary>
        public const int AFontRowSize = 48;
        public const int ABoldFontRowSize = 44;
        public const int ADWidthDHeightBoldFontRowSize = 22;
        public const int ADWidthDHeightFontRowSize = 24;

        /// <summary>
        /// Characters per row for font B, chosen by getLintWidth when LinePrinterFont is 1.
        /// </summary>
        public const int BFontRowSize = 72;
        public const int BBoldFontRowSize = 64;
        public const int BDWidthDHeightBoldFontRowSize = 36;
        public const int BDWidthDHeightFontRowSize = 32;

        /// <summary>
        /// Font number sent with ESC M in StartDocument; getLintWidth uses the B widths when it is
        /// 1 and the A widths for any other value.
        /// </summary>
        private int LinePrinterFont;

        /// <summary>
        /// Raw control characters used by the LPDocument builders; the pattern paths write
        /// &lt;ESC&gt;-style tokens that CustomCommandParser turns into the same characters.
        /// </summary>
        private const string ESC = "\x1B";
        private const string GS = "\x1D";
        private const string LF = "\n";
        private const string FF = "\x0C";
        private const string FS = "\x1C";
        private const string BACKSLASHDOUBLE = "\\";


        #endregion
        #region IFiscalPrintable Members

        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            // Prints without a NIP line; DrukujZNIP is the variant that supplies one.
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty);
        }
        private bool DrukujParagon(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP = null)
        {
            // This receipt pattern is passed to SaneiCommandParser.ParsePattern, whereas
            // ParseTicket and PrintPattern go through CustomCommandParser.ParsePattern.
            String paragon = SaneiCommandParser.ParsePattern(WzorzecParagonuFirstData(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty, NIP));


            // Returns whatever the send reports; there is no catch here, so any exception from the
            // helper reaches the caller.
            return RawPrinterHelper.SendStringToPrinter("iKSORIS - potwierdzenia", this.Name, paragon, this.codePage);
        }

        /// <summary>
        /// Builds a card payment confirmation as a token pattern: merchant header, right-aligned
        /// MID and POS ID, card line, amounts, then either the decline text or the authorization
        /// block, and finally date, time and a cut. Labels come from DccNames or StandardNames, so
        /// one layout serves both languages.
        /// </summary>
        private string WzorzecPotwierdzeniaFirstData(PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult.TransactionPrintoutFirstData parameters)
        {
            Dictionary<string, string> names;
            if (parameters.DCC) names = DccNames;
            else names = StandardNames;

            StringBuilder sb = new StringBuilder();
            // <ESC>S, <ESC>t<3> and <ESC>a<0> select standard mode, character table 3 and left
            // alignment before any text.
            sb.AppendLine("<ESC>S<ESC>t<3><ESC>a<0>");
            sb.AppendLine(parameters.AkceptantNazwa);
            sb.AppendLine(parameters.AkceptantAdres);
            sb.AppendLine(parameters.AkceptantAdres2);
            // MID and POS ID print emphasized until the <ESC>!<0> at the end of the POS ID line.
            sb.AppendFormat("<ESC>!<8><ESC>a<2>MID: {0}\n", parameters.AkceptantMID);
            sb.AppendFormat("POS ID: {0}<ESC>!<0>\n", parameters.AkceptantTID);
            sb.AppendFormat("{0} {1}\n", names["RachunekNr"], parameters.NrRachunku);
            sb.AppendLine("<ESC>a<0>");
            // <HT> becomes a tab, separating the card name and method from the expiry date.
            sb.AppendFormat("{0}({1})<HT>{2} {3}\n", parameters.KartaNazwa, parameters.KartaMetoda, names["WażnaDo"], parameters.KartaWaznosc);
            sb.AppendLine(parameters.KartaNr);
            sb.AppendLine();
            // With DCC the block lists the base amount, fee, total, exchange rate and conversion
            // details plus a disclaimer. Without DCC it lists only the amount and, for cashback
            // sales, the cashback and the total.
            if (parameters.DCC)
            {
                if (parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Sale || parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.SaleWithCashBack)
                {
                    // For DCC the sale line shows the amount without the fee. For example, Kwota
                    // 105.00 with DCCFee "5.00" gives 100.00. DCCFee is parsed with the invariant
                    // culture, so its decimal separator is a dot.
                    sb.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", names["Sprzedaż"], parameters.Waluta, (parameters.Kwota - decimal.Parse(parameters.DCCFee, System.Globalization.CultureInfo.InvariantCulture)));
                }
                else if (parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Refund)
                {
                    // Refunds print Kwota as it is; only sales subtract DCCFee. For any other
                    // transaction type no amount line is printed, but the fee and total lines
                    // below still are.
                    sb.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", names["Zwrot"], parameters.Waluta, parameters.Kwota);
                }
                // The enlarged mode opened here is closed only by the <ESC>!<0> at the end of the
                // TOTAL TRANSACTION AMOUNT line, so every DCC detail line prints in it.
                sb.AppendFormat("<ESC>!<56>SURCHARGE FEE: {0} {1}\n", parameters.DCCFee, parameters.Waluta);
                sb.AppendFormat("{0} {1} {2}\n", names["Razem"], parameters.Kwota, parameters.Waluta);
                sb.AppendFormat("EXCHANGE RATE: {0} {1} = {2} {3}\n", 1, parameters.Waluta, parameters.DCCExchangeRate, parameters.DCCWaluta);
                sb.AppendFormat("CURRENCY CONVERSION FEE: {0}%\n", parameters.DCCCurrencyConversionFee);
                sb.AppendFormat("TRANSACTION CURRENCY: {0}\n", parameters.DCCWaluta);
                sb.AppendFormat("TOTAL TRANSACTION AMOUNT: {0}<ESC>!<0>\n", parameters.KwotaCalkowita);
                sb.AppendLine();
                sb.AppendFormat("<ESC>a<1>{0}<ESC>a<0>\n", parameters.DCCDisclaimer);
            }
            else
            {
                if (parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Sale || parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.SaleWithCashBack)
                {
                    sb.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", names["Sprzedaż"], parameters.Waluta, parameters.Kwota);
                }
                else if (parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Refund)
                {
                    sb.AppendFormat("<ESC>!<56>{0} {1} {2}<ESC>!<0>\n", names["Zwrot"], parameters.Waluta, parameters.Kwota);
                }
                // Cashback is added only for SaleWithCashBack, after the sale line already printed
                // for it.
                if (parameters.TransactionType == PaymentTerminalDesktop.Models.TransactionType.SaleWithCashBack)
                {
                    sb.AppendFormat("<ESC>!<56>{0} {1} {2}\n", names["Cashback"], parameters.Waluta, parameters.Cashback);
                    sb.AppendFormat("{0} {1} {2}<ESC>!<0>\n", names["Razem"], parameters.Waluta, parameters.KwotaCalkowitaFormatted);
                }
            }
            sb.AppendLine();
            // A non-empty TekstOdmowy marks the transaction as declined and replaces the whole
            // authorization section with the decline label and text.
            if (!string.IsNullOrEmpty(parameters.TekstOdmowy))
            {
                sb.AppendFormat("<ESC>!<8><ESC>a<1>{0}\n", names["TransakcjaOdrzucona"]);
                sb.AppendLine(parameters.TekstOdmowy);
            }
            else
            {
                sb.AppendFormat("<ESC>a<1>{0}\n", names["ObciążyćKonto"]);
                // A CVMValue of 16 or more adds the PIN line; lower values add no verification
                // line.
                if (parameters.CVMValue >= 16)
                {
                    sb.AppendLine(names["PinZgodny"]);
                }
                sb.AppendFormat("{0} ({1}) {2}\n", names["KodAutoryzacji"], parameters.ZrodloAutoryzacji, parameters.KodAutoryzacji);
                // KartaMetoda "S" or "M" adds the AID, ATC and, when present, TC lines; "A" or "M"
                // adds CONTACTLESS, so "M" gets both.
                if (parameters.KartaMetoda == "S" || parameters.KartaMetoda == "M")
                {
                    sb.AppendFormat("<ESC>a<0>AID: {0}\n", parameters.AID);
                    sb.AppendFormat("ATC: {0}\n", parameters.ATC);
                    if (!String.IsNullOrEmpty(parameters.TCorACC))
                    {
                        // No newline here: the next AppendLine closes the line, either the blank
                        // line before CONTACTLESS or the <ESC>!<0> line.
                        sb.AppendFormat("TC: {0}", parameters.TCorACC);
                    }
                }
                if (parameters.KartaMetoda == "A" || parameters.KartaMetoda == "M")
                {
                    sb.AppendLine();
                    sb.AppendLine("<ESC>!<8><ESC>a<1>CONTACTLESS");
                }
            }
            // Clears any print mode still on, such as the emphasized decline or CONTACTLESS label,
            // before the date line.
            sb.AppendLine("<ESC>!<0>");
            sb.AppendFormat("<ESC>a<1>{0} {1}<HT>{2} {3}\n", names["Data"], parameters.Data, names["Godzina"], parameters.Godzina);
            // <GS>V<66><100> feeds the paper and cuts it, ending the confirmation.
            sb.AppendLine("<ESC>a<0><GS>V<66><100>");
            return sb.ToString();
        }

        /// <summary>
        /// Builds a plain receipt, one line per item and then one total line per tax rate (PTU),
        /// summed from item values.
        /// </summary>
        private string WzorzecParagonuFirstData(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<ESC>S<ESC>t<3><ESC>a<0>");
            // The NIP line appears only when DrukujZNIP passed a value; Drukuj passes null.
            if (NIP != null)
            {
                sb.AppendLine(NIP);
            }
            // Date and time use the current culture's default format.
            sb.AppendLine(DateTime.Now.ToString());
            sb.AppendLine("<ESC>!<56>PARAGON"); // proba tlustego pisania
            sb.AppendLine("<ESC>!<0>");

            // Per-rate totals keyed by the PTU string. For example, items A 10.00, B 5.00 and A
            // 2.50 give A 12.50 and B 5.00, printed after all item lines.
            Dictionary<string, decimal> PTUKwotaMap = new Dictionary<string, decimal>();


            foreach (var pozycja in pozycje)
            {
                if (PTUKwotaMap.ContainsKey(pozycja.PTU))
                {
                    // Sums Wartosc, the line value, so the per-rate totals include the quantity.
                    PTUKwotaMap[pozycja.PTU] += pozycja.Wartosc;
                }
                else
                {
                    PTUKwotaMap.Add(pozycja.PTU, pozycja.Wartosc);
                }
                String lewa = pozycja.NazwaTowaru;
                // The right column is "quantity xprice value rate"; for example, 2, 3.50, 7.00 and
                // A give "2 x3.50 7.00 A", with decimals in the current culture's format.
                String prawa = String.Format("{0} x{1} {2} {3}", pozycja.Ilosc, pozycja.Cena, pozycja.Wartosc, pozycja.PTU);

                var linia = GenerujLinie(lewa, prawa);
                sb.AppendLine(linia);
            }

            foreach (KeyValuePair<string, decimal> PTUKBRutto in PTUKwotaMap)
            {
                String lewa = "POZYCJA OPODATK. " + PTUKBRutto.Key;
                String prawa = PTUKBRutto.Value.ToString();

                var linia = GenerujLinie(lewa, prawa);
                sb.AppendLine(linia);
            }



            // Ends with the same feed-and-cut command as the confirmation.
            sb.AppendLine("<ESC>a<0><GS>V<66><100>");
            return sb.ToString();
        }

        /// <summary>
        /// Pads the left text so both columns fill a 48-character row; for example, "Chleb" (5
        /// characters) and a 14-character right part get 29 spaces between them. When the two
        /// together exceed 48, PadRight is asked for no more than lewa's own length, so the texts
        /// are joined with no space and the line runs past the row width.
        /// </summary>
        private String GenerujLinie(String lewa, String prawa)
        {
            int dlugoscTekstu = lewa.Length + prawa.Length;
            int paddingReszta = Custom.AFontRowSize - dlugoscTekstu;
            return lewa.PadRight(Math.Max(lewa.Length + paddingReszta, 0), ' ') + prawa;
        }

        #endregion

        #region TicketPrinterRAW Members

        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {

            // The base class builds the ticket text first; its <...> tokens are then replaced with
            // control characters.
            string output = CustomCommandParser.ParsePattern(base.ParseTicket(ticket, wzorzecalternatywny, escapeFunc, additionaData));
            // Writes the encoded bytes to the console as one hex string, for example 1B6101 for
            // ESC a 1; the returned text is not changed.
            Console.WriteLine(BitConverter.ToString(Encoding.GetEncoding(CodePage).GetBytes(output)).Replace("-", ""));
            return output;

        }
        /// <summary>
        /// Wraps each two-character pair in angle brackets, for example "123456" gives
        /// "&lt;12&gt;&lt;34&gt;&lt;56&gt;", the numeric-token form that ParsePattern turns into
        /// single characters. An odd last character is dropped, and an empty or one-character input
        /// gives an empty string.
        /// </summary>
        public static string GetEpson128Code(string kod)
        {
            string encodedKod = "";
            for (int i = 0; i + 1 < kod.Length; i += 2)
            {
                encodedKod += "<" + kod.Substring(i, 2) + ">";
            }
            return encodedKod;
        }
        #endregion

        /// <summary>
        /// ESC E followed by 1 or 0 switches emphasized printing on or off.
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

        private void Aligment(StringBuilder builder, SaneiAligment aligment)
        {
            builder.Append(ESC + "a" + Convert.ToChar((int)aligment).ToString());
        }

        /// <summary>
        /// ESC @ resets the printer, ESC t 3 picks character table 3 and ESC M selects the font
        /// from LinePrinterFont; AppendLine puts a newline after each of them.
        /// </summary>
        private void StartDocument(StringBuilder builder)
        {
            builder.AppendLine(ESC + "@");
            builder.AppendLine(ESC + "t" + Convert.ToChar(3));
            builder.AppendLine(ESC + "M" + Convert.ToChar(this.LinePrinterFont));
        }

        /// <summary>
        /// ESC d 4 prints and feeds four lines, then GS V 1 cuts.
        /// </summary>
        private void EndDocument(StringBuilder builder)
        {
            builder.AppendLine(ESC + "d" + Convert.ToChar(4));
            builder.AppendLine(GS + "V" + Convert.ToChar(1));
        }

        /// <summary>
        /// Builds the whole document in one StringBuilder from raw control characters rather than
        /// tokens and sends it as a single job; line types not handled below add nothing.
        /// </summary>
        public bool PrintLPDocument(LPDocument document)
        {
            StringBuilder builder = new StringBuilder();
            this.StartDocument(builder);

            // The title prints bold and centered, then alignment returns to left so body lines
            // start in the default state.
            if (!String.IsNullOrEmpty(document.Title))
            {
                this.Bold(builder, true);
                this.Aligment(builder, SaneiAligment.Center);
                builder.Append(document.Title);
                this.Bold(builder, false);
                builder.AppendLine();
                this.Aligment(builder, SaneiAligment.Left);
            }

            foreach (LPLine line in document.Lines)
            {
                switch (line.Type)
                {
                    case LPLineType.EMPTY:
                        {
                            builder.AppendLine(" ");
                        }
                        break;
                    case LPLineType.TEXT:
                        {
                            String lines = this.getLineTexts(line);
                            builder.Append(lines);
                        }
                        break;
                    case LPLineType.BARCODE:
                        {
                            // A barcode or QR line with no parts prints nothing; only Parts[0] is
                            // used.
                            if (line.Parts.Count > 0)
                            {
                                builder.Append(ESC + "a" + Convert.ToChar(1).ToString());
                                // Sets the barcode height to 90 and the module width to 2, then
                                // selects CODE128 (GS k 73) with a data length that covers "{C"
                                // plus the packed bytes of the value.
                                string kod128 = CustomCommandParser.Get128CodeBytes(line.Parts[0].Value);
                                builder.Append(GS + "h" + Convert.ToChar(90).ToString() + GS + "w" + Convert.ToChar(2).ToString() + GS + "k" + Convert.ToChar(73).ToString() + Convert.ToChar(kod128.Length + 2).ToString() + "{C");
                                builder.Append(kod128);
                                // Alignment returns to left after the barcode so the following
                                // lines are not centered.
                                builder.AppendLine(ESC + "a" + Convert.ToChar(0).ToString());
                            }
                        }
                        break;
                    case LPLineType.QR:
                        {
                            if (line.Parts.Count > 0)
                            {
                                string qrValue = line.Parts[0].Value;

                                builder.Append(ESC + "a" + Convert.ToChar(1).ToString());
                                // These GS ( k blocks, in order, choose the QR model, set module
                                // size 5, set the error correction level, store the data and print
                                // it; the last three use AFontRowSize for the parameter byte 48.
                                builder.Append(GS + "(k" + Convert.ToChar(4) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(65) + Convert.ToChar(50) + Convert.ToChar(0));
                                builder.Append(GS + "(k" + Convert.ToChar(3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(67) + Convert.ToChar(5));
                                builder.Append(GS + "(k" + Convert.ToChar(3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(69) + Convert.ToChar(Custom.AFontRowSize));
                                // pL is the data length plus the three bytes 49, 80 and 48 that
                                // follow it, with pH fixed at 0; for example, a 20-character value
                                // gives pL 23.
                                builder.Append(GS + "(k" + Convert.ToChar(qrValue.Length + 3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(80) + Convert.ToChar(Custom.AFontRowSize) + qrValue);
                                builder.AppendLine(GS + "(k" + Convert.ToChar(3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(81) + Convert.ToChar(Custom.AFontRowSize));
                                builder.Append(ESC + "a" + Convert.ToChar(0).ToString());
                            }
                        }
                        break;
                }
            }
            this.EndDocument(builder);

            // A failure is first reported through LogEvent, when it has subscribers, and then
            // thrown on to the caller.
            try
            {
                String toPrint = builder.ToString();
                return RawPrinterHelper.SendStringToPrinter("Customprinting", this.Name, toPrint, this.codePage);
            }
            catch (Exception ex)
            {
                if (LogEvent != null)
                {
                    LogEvent(this, new LogEventArgs()
                    {
                        Message = "printer exceptin " + ex.Message
                    });
                }
                throw ex;
            }
        }

        /// <summary>
        /// Lays out one LPLine as printer rows. availableLinePart holds only the visible text and
        /// drives the width checks, while availableTotalLinePart holds the same text plus style
        /// codes and is what gets printed; every flush clears both together. The usable width comes
        /// from the line's effective size and bold setting minus both paddings; for example,
        /// LinePrinterFont 0, regular and not bold, with padding 2 and 2, gives 44.
        /// </summary>
        public string getLineTexts(LPLine lpline)
        {
            Console.Write("Parsowanie linii");
            StringBuilder retValue = new StringBuilder();
            String availableTotalLinePart = "";
            String availableLinePart = string.Empty;
            int width = this.getLintWidth(lpline.FontSizeEffective, lpline.FontSizeTypeEffective, lpline.BoldEffective);
            width = width - lpline.PaddingLeft - lpline.PaddingRight;
            String paddingLeft = "".PadLeft(lpline.PaddingLeft);
            String paddingRight = "".PadLeft(lpline.PaddingRight);

            foreach (LPLinePart part in lpline.Parts)
            {
                // Each part's style codes are added before any fit check, so when that check
                // flushes, the codes end the flushed row and still reach the printer ahead of this
                // part's text.
                if (part.BoldEffective)
                {
                    availableTotalLinePart += ESC + "E" + Convert.ToChar(1).ToString();
                }
                else
                {
                    availableTotalLinePart += ESC + "E" + Convert.ToChar(0).ToString();
                }

                if (part.UnderlineEffective)
                {
                    // ESC - 2 selects the thicker underline; GS B toggles reverse printing.
                    availableTotalLinePart += ESC + "-" + Convert.ToChar(2).ToString();
                }
                else
                {
                    availableTotalLinePart += ESC + "-" + Convert.ToChar(0).ToString();
                }

                if (part.NegativeEffective)
                {
                    availableTotalLinePart += GS + "B" + Convert.ToChar(1).ToString();
                }
                else
                {
                    availableTotalLinePart += GS + "B" + Convert.ToChar(0).ToString();
                }


                if (part.FontSizeType == LPFontSizeType.LARGE)
                {
                    // GS ! 17 doubles width and height, the mode behind the DWidthDHeight row
                    // sizes.
                    availableTotalLinePart += GS + "!" + Convert.ToChar(17).ToString();
                }
                else
                {
                    availableTotalLinePart += GS + "!" + Convert.ToChar(0).ToString();
                }

                // Parts sharing one row are separated by a single space.
                if (availableLinePart.Length > 0)
                {
                    availableTotalLinePart += " ";
                    availableLinePart += " ";
                }

                // If the whole part does not fit in what is left of a non-empty row, the row is
                // flushed so the part starts on a new one. For example, at width 48 a 30-character
                // row plus the separating space, followed by a 20-character part, gives 51 > 48,
                // so it flushes.
                if ((part.Value.Length + availableLinePart.Length > width) && (availableLinePart.Length > 0))
                {
                    retValue.AppendLine(paddingLeft + availableTotalLinePart + paddingRight);
                    availableLinePart = string.Empty;
                    availableTotalLinePart = string.Empty;
                }

                foreach (string part2 in part.Value.SplitByLen(width)) // taka linie trzeba podzielić na segmenty len(Segment) <= linewidth
                {
                    if ((availableLinePart.Length > 0) && (availableLinePart.Last() != ' '))
                    {
                        availableLinePart += " ";
                        availableTotalLinePart += " ";
                    }
                    // This test also uses the full part length, so when a part is split into
                    // several segments, each segment after the first flushes the row and starts
                    // its own.
                    if ((part.Value.Length + availableLinePart.Length > width) && (availableLinePart.Length > 0))
                    {
                        retValue.AppendLine(paddingLeft + availableTotalLinePart + paddingRight);
                        availableLinePart = string.Empty;
                        availableTotalLinePart = string.Empty;
                    }
                    switch (part.AlignEffective)
                    {
                        case LPAlignment.DEFAULT:
                        case LPAlignment.LEFT:
                            availableTotalLinePart += part2;
                            availableLinePart += part2;

                            break;
                        case LPAlignment.RIGHT:
                            // RIGHT pads the segment to fill the rest of the row; for example,
                            // width 48 with 5 characters used and "12.50" gives 38 spaces and then
                            // the amount. Both buffers get the same padded text because
                            // availableLinePart is read before it changes.
                            availableTotalLinePart += part2.PadLeft(width - availableLinePart.Length);
                            availableLinePart += part2.PadLeft(width - availableLinePart.Length);
                            break;
                        case LPAlignment.CENTER:
                            availableTotalLinePart += part2.PadBoth(width - availableLinePart.Length);
                            availableLinePart += part2.PadBoth(width - availableLinePart.Length);
                            break;
                    }
                }
            }

            // Whatever is left after the last part becomes the final row; an LPLine with no parts
            // yields an empty string.
            if (availableLinePart.Length > 0)
            {
                retValue.AppendLine(paddingLeft + availableTotalLinePart + paddingRight);
            }

            return retValue.ToString();
        }

        /// <summary>
        /// Returns the row width in characters for the current font, bold setting and size type.
        /// For example, LinePrinterFont 0, bold and LARGE give 22, while LinePrinterFont 1, regular
        /// and not bold give 72.
        /// </summary>
        public int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false)
        {
            if (this.LinePrinterFont == 1)
            {
                if (bold)
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return Custom.BDWidthDHeightBoldFontRowSize;
                    }
                    else
                    {
                        return Custom.BBoldFontRowSize;
                    }
                }
                else
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return Custom.BDWidthDHeightFontRowSize;
                    }
                    else
                    {
                        return Custom.BFontRowSize;
                    }
                }
            }
            else
            {
                if (bold)
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return Custom.ADWidthDHeightBoldFontRowSize;
                    }
                    else
                    {
                        return Custom.ABoldFontRowSize;
                    }
                }
                else
                {
                    if (fontSizeType == LPFontSizeType.LARGE)
                    {
                        return Custom.ADWidthDHeightFontRowSize;
                    }
                    else
                    {
                        return Custom.AFontRowSize;
                    }
                }
            }
        }

        #region IFiscalPrinterParagonNIPExtension methods

        public bool IsParagonNIPEnabled()
        {
            // Returns true unconditionally; DrukujZNIP below is the method that prints the NIP
            // line.
            return true;
        }

        public bool DrukujZNIP(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty, NIP);
        }

        #endregion // IFiscalPrinterParagonNIPExtension methods

        #region IPatternPrinter Members

        public bool PrintPattern(string pattern)
        {
            // The pattern is sent after token replacement alone, under the job name "Bilety".
            String paninicoPattern = CustomCommandParser.ParsePattern(pattern);
            return RawPrinterHelper.SendStringToPrinter("Bilety", this.Name, paninicoPattern, this.CodePage);
        }

        #endregion
    }

    /// <summary>
    /// Resolves {IF a = b THEN}, {ELSE} and {ENDIF} blocks in template text line by line and drops
    /// lines that start with ###. Directive lines themselves are never output, and each condition
    /// compares the literal strings written inside the directive.
    /// </summary>
    public static class ParserInstrukcji
    {
        public static string parse(string tresc)
        {
            var linie = tresc.Split(new String[] { "\n" }, StringSplitOptions.None).ToList();
            linie.RemoveAll(l => l.StartsWith("###"));
            // warunki holds each nesting level's condition and negacja its branch, 1 for the IF
            // part and -1 after ELSE; level 0 acts as a permanent true IF branch, so top-level
            // text is kept.
            Dictionary<int, bool> warunki = new Dictionary<int, bool>() { { 0, true } };
            Dictionary<int, int> negacja = new Dictionary<int, int>() { { 0, 1 } };

            int poziom = 0;
            // poza counts IF directives met inside a branch that is not printed, so their ELSE and
            // ENDIF are paired with them and ignored instead of closing the enclosing level.
            int poza = 0;
            List<string> returnLines = new List<string>();
            foreach (var linia in linie)
            {
                if (isIf(linia) || isElse(linia) || isEndif(linia))
                {
                    // A level is live when its condition is true in the IF branch or false in the
                    // ELSE branch; for example, after {IF A = B THEN} and {ELSE}, warunki is false
                    // and negacja is -1, so the lines that follow are kept.
                    if ((warunki[poziom] && negacja[poziom] == 1) || (!warunki[poziom] && negacja[poziom] == -1))
                    {
                        if (isIf(linia))
                        {
                            poziom++;
                            // A nested IF is evaluated only inside a live branch, and the new
                            // level starts in its IF part.
                            warunki[poziom] = conditionalIF(linia);
                            negacja[poziom] = 1;
                        }
                        else
                        {
                            if (isElse(linia))
                            {
                                if (negacja[poziom] == 1) negacja[poziom] = -1;
                            }
                            else if (isEndif(linia) && poziom > 0)
                            {
                                negacja.Remove(poziom);
                                warunki.Remove(poziom);
                                poziom--;
                            }
                        }
                    }
                    else
                    {
                        if (isIf(linia))
                        {
                            poza++;
                        }
                        else if (poza == 0 && isElse(linia) && poziom > 0 && negacja[poziom] == 1)
                        {
                            negacja[poziom] = -1;
                        }
                        else if (isEndif(linia) && poza > 0)
                        {
                            poza--;
                        }
                        else if (poza == 0 && isEndif(linia) && poziom > 0)
                        {
                            negacja.Remove(poziom);
                            warunki.Remove(poziom);
                            poziom--;
                        }
                    }
                }
                else
                {
                    // A text line is kept only while the current level is live; the two tests
                    // exclude each other, so a line is added at most once.
                    if (warunki[poziom] && negacja[poziom] == 1)
                    {
                        returnLines.Add(linia);
                    }
                    if (!warunki[poziom] && negacja[poziom] == -1)
                    {
                        returnLines.Add(linia);
                    }

                }
            }

            // Lines are joined with "\n" again, so any "\r" left by splitting CRLF input stays at
            // the line ends.
            return string.Join("\n", returnLines.ToArray());
        }

        /// <summary>
        /// Compares the two trimmed values as plain, case-sensitive strings; for example, {IF PL !=
        /// EN THEN} gives true and {IF PL = pl THEN} gives false. Values cannot contain = or !, and
        /// a line the pattern does not match gives false.
        /// </summary>
        private static bool conditionalIF(string linia)
        {

            Regex regexIf = new Regex("{(IF)(\\s)+(?<value1>([^=!])+)(\\s)*(?<operator>(=|(\\!=)))(\\s)*(?<value2>([^=!])+)(\\s)+(THEN)(\\s)*}(\\s)*");
            Match match = regexIf.Match(linia);
            if (match.Success)
            {
                if (match.Groups["operator"].Value == "=")
                {
                    return match.Groups["value1"].Value.Trim() == match.Groups["value2"].Value.Trim();
                }
                else
                {
                    return match.Groups["value1"].Value.Trim() != match.Groups["value2"].Value.Trim();
                }

            }
            return false;

        }

        /// <summary>
        /// Uses the same pattern as conditionalIF, so every line treated as an IF can be evaluated
        /// there; IsMatch searches the whole line, so any other text on a directive line is dropped
        /// with it.
        /// </summary>
        private static bool isIf(string linia)
        {
            Regex regexIf = new Regex("{(IF)(\\s)+(?<value1>([^=!])+)(\\s)*(?<operator>(=|(\\!=)))(\\s)*(?<value2>([^=!])+)(\\s)+(THEN)(\\s)*}(\\s)*");
            return regexIf.IsMatch(linia);
        }

        private static bool isElse(string linia)
        {
            // Matches {ELSE} anywhere in the line, case-sensitively.
            Regex regexIf = new Regex("{(ELSE)}");
            return regexIf.IsMatch(linia);
        }

        private static bool isEndif(string linia)
        {
            Regex regexIf = new Regex("{(ENDIF)}");
            return regexIf.IsMatch(linia);
        }
    }


    /// <summary>
    /// Turns &lt;NAME&gt; tokens in pattern text into control characters and barcode data.
    /// </summary>
    public static class CustomCommandParser
    {
        /// <summary>
        /// Stays at 437 until a Custom instance sets it.
        /// </summary>
        public static int CodePage = 437;
        public static string ParsePattern(string pattern)
        {
            // A token is < followed by word characters and >, so "<ESC>", "<27>" and "<KOD1234>"
            // match, while brackets holding spaces or other symbols are left alone; "<>" matches
            // with an empty name.
            Regex regex = new Regex(@"((\<)(?<pole>(\w*))(\>))");
            MatchEvaluator evaluator = new MatchEvaluator(Podmien);
            return regex.Replace(pattern, evaluator);
        }

        /// <summary>
        /// Packs each pair of characters that parses as a number into one character with that
        /// value; for example, "123456" gives the characters 12, 34 and 56. A pair that does not
        /// parse is skipped, and an odd last digit is dropped, so "12345" gives 12 and 34.
        /// </summary>
        public static string Get128CodeBytes(string kod)
        {
            string encodedKod = "";
            int kodeByte = 0;
            for (int i = 0; i + 1 < kod.Length; i += 2)
            {
                if (Int32.TryParse(kod.Substring(i, 2), out kodeByte))
                {
                    encodedKod += Convert.ToChar(kodeByte).ToString();
                }
            }
            return encodedKod;
        }

        private static string Podmien(Match m)
        {
            string value = m.Groups["pole"].Value;
            Console.WriteLine("Podmien:" + value);
            // KOD is checked before the switch, so any name starting with KOD becomes packed
            // barcode data.
            if (value.StartsWith("KOD"))
            {
                return Get128CodeBytes(value.Substring(3));
            }
            switch (value)
            {
                case "HT":
                    return "\t";
                case "ESC":
                    return "\x1B";
                case "GS":
                    return "\x1D";
                case "LF":
                    return "\x0A";
                case "FF":
                    return "\x0C";
                case "FS":
                    return "\x1C";
                case @"\":
                    return @"\";
                case "0":
                    return "\x00";
                case "DLE":
                    return "\x10";
                case "EOT":
                    return "\x04";
                default:
                    // Any other numeric name becomes that byte decoded through CodePage; the
                    // (byte) cast keeps the low eight bits, so <300> gives byte 44. A name that is
                    // neither a keyword nor a number comes back without its brackets, and <>
                    // becomes empty.
                    int kodeByte = 0;
                    if (Int32.TryParse(value, out kodeByte))
                    {
                        return Encoding.GetEncoding(CodePage).GetString(new byte[] { (byte)kodeByte });
                    }
                    return value;
            }
        }
    }
}
