/*
 * Drives a fiscal printer over a serial port: receipts, invoices, daily and monthly reports,
 * clock, VAT rates, cash drawer and status, plus non-fiscal forms for tickets, card-payment
 * confirmations and line documents. Each operation builds PosnetCommand objects with the current
 * Encoding and passes them to SendCommand, which writes the bytes and reads one reply ending in
 * ETX. A read timeout sends GetAnswerSafe into a status-polling loop that raises warning events
 * until the device is free. Init fills the shared state (Encoding, Model, LiczbaZnakowWLinii) from
 * the device, and printing methods cancel any open transaction first.
 */
using AlraRel.IKSORIS.Printers.FiscalPrinters;
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.IKSORIS.Printers.TicketPrinters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// One instance holds one serial connection and one printer's settings, shared by every
    /// interface it implements. Each method is a strict request-then-reply exchange on the same
    /// Port, so replies are matched to commands only by order. Two calls running at once would read
    /// each other's replies.
    /// </summary>
    public class PosnetFiscalPrinter : IFiscalPrinter, IFiskalPrinterFakturyExtension, IFiscalPrinterConfigurationExtension, IFiscalPrinterWartoscTotalizerowExtension, IFiscalPrinterRaportDobowyExtension, IFiscalPrinterRaportMiesiecznyExtension, IFiscalPrinterCodePageExtension, IFiscalPrinterParagonNIPExtension, IFiscalPrinterStawkiVatExtension, IFiscalPrinterZmianaStawekVatExtension, ITicketPrinter, IVersionChecker, ILinePrinter, ITerminalPrinter, IStatusReader<PosnetStatus>
    {
        /// <summary>
        /// Used as Port.ReadTimeout in milliseconds. A reply that takes longer than 4000 ms makes
        /// ReadTo in GetAnswer throw TimeoutException, which GetAnswerSafe treats as a possible
        /// busy device rather than a failure.
        /// </summary>
        private int SHORT_READ_TIMEOUT = 4000;
        private int LONG_READ_TIMEOUT = 300000;
        public const string TAB = "\t";
        public const string A = "@";
        /// <summary>
        /// STX and ETX are the control characters 0x02 and 0x03. GetAnswer reads each reply up to
        /// the 0x03 character.
        /// </summary>
        public const string STX = "\x0002";
        public const string ETX = "\x0003";
        public const string LF = "\n";
        /// <summary>
        /// Null until the first OpenPort call. OpenPort replaces it with a new SerialPort each time
        /// it has to open the connection, so code must not keep a reference to an earlier instance.
        /// </summary>
        private System.IO.Ports.SerialPort Port;
        private string _PortName;
        /// <summary>
        /// Set to true by the PortName setter and by a successful OpenPort. Set back to false when
        /// OpenPort fails with a non-fiscal exception or when Init fails. IsConfigured reports this
        /// value.
        /// </summary>
        public bool IsSet { get; private set; }
        public string Name { get; set; }
        public string PortName
        {
            get { return _PortName; }
            // Setting a name marks the printer as set before any port has been opened. OpenPort
            // confirms or clears that state later.
            set { _PortName = value; IsSet = true; }
        }
        /// <summary>
        /// Optional XML read by SetSerialPortConfiguration when the port opens. When it is null,
        /// the values hard-coded in OpenPort stay in effect.
        /// </summary>
        public System.Xml.XmlDocument PortConfiguration { get; set; }
        /// <summary>
        /// Init fills this from the device when it is null. Several methods cast it to PosnetModel
        /// to read option flags, so any model assigned by a caller has to be a PosnetModel.
        /// </summary>
        public FiscalPrinterModel Model { get; set; }
        /// <summary>
        /// When it has a value, OdczytajKonfiguracjeInterfejsuPC uses it as the code page index and
        /// ignores the code page the device reports.
        /// </summary>
        public int? Kodowanie { get; set; }
        /// <summary>
        /// When true, every operation that has a finally block or an explicit close call closes the
        /// port at its end. The next command then reopens it through OpenPort.
        /// </summary>
        public bool ClosePortAfterOperation { get; set; }
        /// <summary>
        /// Always true, whatever the configuration.
        /// </summary>
        public bool TicketPrintingEnabled
        {
            get { return true; }
        }
        private Dictionary<string, string> globalParams;
        /// <summary>
        /// Tickets collect here through AddTicketToPrintBuffer. PrintTickets reads the list but
        /// does not remove anything, so the buffer keeps its contents until Clearbuffer is called.
        /// </summary>
        private List<IPrintableTicket> PrintBuffer = new List<IPrintableTicket> { };
        private ITicketPrinterDriver _Driver;
        /// <summary>
        /// Raised by GetAnswerSafe while the device reports a busy state. Status 1 carries the
        /// warning text, and a later Status 0 with an empty message clears it.
        /// </summary>
        public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        /// <summary>
        /// Raised by LogujZdarzenie for every sent command, every received answer and selected
        /// messages. Nothing is logged when no handler is attached.
        /// </summary>
        public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;

        /// <summary>
        /// Every PosnetCommand is built with the value current at that moment. Commands sent before
        /// Init finishes use the constructor default. Later ones use the code page chosen in
        /// OdczytajKonfiguracjeInterfejsuPC.
        /// </summary>
        protected System.Text.Encoding Encoding { get; set; }
        /// <summary>
        /// Printable characters per line: 40 by default, 56 after OdczytajSzerokoscPapieru finds
        /// wide paper. It drives name truncation, invoice layout, the wide or narrow form choice
        /// and the width in getLineTexts.
        /// </summary>
        protected int LiczbaZnakowWLinii { get; set; }

        public PosnetFiscalPrinter()
        {
            // The code page at index 2 is the default until Init reads the device's own setting.
            this.Encoding = StronaKodowa.GetEncoding(2);
            this.ClosePortAfterOperation = false;
            this.LiczbaZnakowWLinii = 40;
        }

        /// <summary>
        /// Returns 0 at once when the port is already open. Otherwise it builds and opens a new
        /// port and sends a status command to check that the device answers. Non-fiscal failures
        /// are wrapped in FiscalPrinterException with IsSet cleared.
        /// </summary>
        public int OpenPort()
        {
            if (Port == null)
            {
                // This first instance only lets the IsOpen test below run when no port exists yet.
                // A closed port is always rebuilt from scratch at the next step.
                Port = new System.IO.Ports.SerialPort();
            }
            if (Port.IsOpen)
                return 0;
            try
            {
                Port = new System.IO.Ports.SerialPort();
                Port.PortName = PortName;
                Port.BaudRate = 9600;
                Port.Parity = System.IO.Ports.Parity.None;
                Port.StopBits = System.IO.Ports.StopBits.One;
                Port.ReadTimeout = SHORT_READ_TIMEOUT;
                Port.RtsEnable = false;
                Port.DtrEnable = false;

                // Runs after the defaults above, so values from PortConfiguration override
                // baud-independent settings such as handshake, parity, stop bits, DTR and RTS.
                SetSerialPortConfiguration(Port);
                Port.Open();
                // GetStatus sends "scomm" through SendCommand. The port is open by now, so
                // SendCommand does not call OpenPort again. A timeout or error here fails the
                // whole open.
                GetStatus();
                IsSet = true;
                return 0;
            }
            catch (FiscalPrinterException)
            {
                // Fiscal errors from the status exchange pass through unchanged, and IsSet keeps
                // its value in this case.
                throw;
            }
            catch (Exception Ex)
            {
                IsSet = false;
                throw CreateException("Błąd podczas otwierania portu :" + PortName, "Błąd podczas otwierania portu :" + PortName, Ex);
            }
        }
        /// <summary>
        /// Never throws. It returns 0 when there is no port, when the port is already closed or
        /// when Close succeeds, and 1 when Close throws.
        /// </summary>
        public int ClosePort()
        {
            if (Port == null)
                return 0;
            if (Port.IsOpen == false)
                return 0;
            try
            {
                Port.Close();
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }
        /// <summary>
        /// Order matters. The interface configuration comes first so that later commands use the
        /// device's code page, and it also rejects a device set to the other protocol. Model
        /// detection runs only when no model was preset. Paper width is read only when the model
        /// supports it. Any exception clears IsSet and is rethrown unchanged.
        /// </summary>
        public void Init()
        {
            try
            {
                OdczytajKonfiguracjeInterfejsuPC();
                if (Model == null)
                {
                    OdczytajTypiWersje();
                }
                // Cast without a check: Model must be a PosnetModel at this point, either preset
                // by the caller or found by OdczytajTypiWersje.
                if ((Model as PosnetModel).OpcjaOdczytuSzerokosciPapieru)
                {
                    OdczytajSzerokoscPapieru();
                }
            }
            catch
            {
                IsSet = false;
                throw;
            }
        }
        /// <summary>
        /// Sends "rtcset" with the new date and time in parameter "da". The port may be closed
        /// before the answer is checked, so an error answer is thrown after the close.
        /// </summary>
        public void UstawCzas(DateTime newDate)
        {
            OpenPort();
            PosnetCommand cmd;

            cmd = new PosnetCommand(Encoding);
            cmd.Id = "rtcset";
            cmd.Params.Add(new PosnetParameter("da", newDate, false));
            PosnetAnswer ans = SendCommand(cmd);

            if (ClosePortAfterOperation) ClosePort();

            if (ans.IsError())
            {
                throw CreateException("Nie udało się przestawić czasu w drukarce fiskalnej.", ans, "UstawCzas");
            }
        }
        /// <summary>
        /// Sends "rtcget" and parses the "da" parameter. When the answer has no "da", the method
        /// returns the local DateTime.Now instead of failing.
        /// </summary>
        public DateTime PobierzCzas()
        {
            DateTime result;

            OpenPort();
            PosnetCommand cmd = new PosnetCommand(Encoding);
            cmd.Id = "rtcget";
            PosnetAnswer ans = SendCommand(cmd);

            if (ans.IsError())
            {
                if (ClosePortAfterOperation) ClosePort();
                throw CreateException("Nie udało się pobrać czasu z drukarki fiskalnej.", ans, "PobierzCzas");
            }

            result = DateTime.Now;
            if (ans.HasParam("da"))
            {
                IFormatProvider provider = new CultureInfo("pl-PL", true);
                // The reply text must match exactly a date, a semicolon and a 24-hour time with
                // minutes, as in the pattern. Anything else makes ParseExact throw
                // FormatException, which is not caught here.
                result = DateTime.ParseExact(ans.GetParam("da").Value, "yyyy-MM-dd;HH:mm", provider);
            }

            if (ClosePortAfterOperation) ClosePort();
            return result;
        }
        /// <summary>
        /// Same as DrukujZNIP with an empty NIP, so DrukujParagon never sends the buyer-NIP command
        /// from this path.
        /// </summary>
        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty, "");
        }
        /// <summary>
        /// Sends "opendrwr" and returns true on success. An error answer becomes a
        /// FiscalPrinterException, and any other exception is wrapped in one.
        /// </summary>
        public bool OtworzSzuflade()
        {
            try
            {
                OpenPort();

                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "opendrwr";
                PosnetAnswer ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas otwierania szuflady.", ans, "OtworzSzuflade");
                }
                return true;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw CreateException("Błąd podczas otwierania szuflady", "Błąd podczas otwierania szuflady", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }
        /// <summary>
        /// Returns false when no model is known yet, for example before Init. Otherwise it returns
        /// the model's NIP-on-receipt flag.
        /// </summary>
        public bool IsParagonNIPEnabled()
        {
            if (Model == null)
                return false;

            return (Model as PosnetModel).OpcjaNIPNAParagonie;
        }
        /// <summary>
        /// The NIP is printed only when it is non-empty and the model's OpcjaNIPNAParagonie flag is
        /// set. Otherwise the receipt prints without it and no error is raised.
        /// </summary>
        public bool DrukujZNIP(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty, NIP);
        }
        /// <summary>
        /// Errors here, including a port failure or an error answer, are logged and thrown as
        /// FiscalPrinterException.
        /// </summary>
        public void RaportDobowy(DateTime? data = null)
        {
            try
            {
                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "dailyrep";

                // Without a date the "dailyrep" command goes out with no parameters. With a date,
                // the "da" parameter is added using the form marked true.
                if (data != null)
                {
                    cmd.Params.Add(new PosnetParameter("da", data.Value, true));
                }
                // There is no explicit OpenPort here. SendCommand opens the port itself when it is
                // closed.
                PosnetAnswer ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku raportu dobowego.", cmd, ans, "RaportDobowy");
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged before it leaves. Fiscal exceptions are rethrown as they
                // are, and anything else is wrapped.
                LogujZdarzenie("Błąd" + ex.Message);
                if (ex is FiscalPrinterException) throw;
                throw CreateException("Błąd podczas wydruku raportu dobowego", "Błąd podczas wydruku raportu dobowego", ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }
        /// <summary>
        /// Sends "monthlyrep" with the start date in "da" and the summary-only flag in "su". Error
        /// handling matches RaportDobowy.
        /// </summary>
        public void RaportMiesieczny(DateTime data_poczatkowa, bool tylko_podsumowanie = false)
        {
            try
            {
                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "monthlyrep";
                cmd.Params.Add(new PosnetParameter("da", data_poczatkowa, true));
                cmd.Params.Add(new PosnetParameter("su", tylko_podsumowanie));
                PosnetAnswer ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku raportu miesięcznego.", cmd, ans, "RaportMiesieczny");
                }
            }
            catch (Exception ex)
            {
                LogujZdarzenie("Błąd" + ex.Message);
                if (ex is FiscalPrinterException) throw;
                throw CreateException("Błąd podczas wydruku raportu miesięcznego", "Błąd podczas wydruku raportu miesięcznego", ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }
        /// <summary>
        /// Sends "stot" and returns the sum of fourteen reply values: "pa" to "pg" and "fa" to
        /// "fg". For example, pa=100.00, pb=50.00 and all others 0 give 150.00.
        /// </summary>
        public decimal GetWartoscTotalizerow()
        {
            try
            {
                OpenPort();

                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "stot";
                PosnetAnswer ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas pobierania wartości totalizerów.", cmd, ans, "Drukuj");
                }
                decimal pa, pb, pc, pd, pe, pf, pg, fa, fb, fc, fd, fe, ff, fg, result;

                // decimal.TryParse uses the current culture. A value that does not parse leaves
                // the variable at 0, so it silently adds nothing to the sum.
                decimal.TryParse(ans.GetParam("pa").Value, out pa);
                decimal.TryParse(ans.GetParam("pb").Value, out pb);
                decimal.TryParse(ans.GetParam("pc").Value, out pc);
                decimal.TryParse(ans.GetParam("pd").Value, out pd);
                decimal.TryParse(ans.GetParam("pe").Value, out pe);
                decimal.TryParse(ans.GetParam("pf").Value, out pf);
                decimal.TryParse(ans.GetParam("pg").Value, out pg);

                decimal.TryParse(ans.GetParam("fa").Value, out fa);
                decimal.TryParse(ans.GetParam("fb").Value, out fb);
                decimal.TryParse(ans.GetParam("fc").Value, out fc);
                decimal.TryParse(ans.GetParam("fd").Value, out fd);
                decimal.TryParse(ans.GetParam("fe").Value, out fe);
                decimal.TryParse(ans.GetParam("ff").Value, out ff);
                decimal.TryParse(ans.GetParam("fg").Value, out fg);
                result = pa + pb + pc + pd + pe + pf + pg + fa + fb + fc + fd + fe + ff + fg;

                return result;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw CreateException("Błąd podczas pobierania wartości totalizerów", "Błąd podczas pobierania wartości totalizerów", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }
        /// <summary>
        /// Prints a fiscal invoice as a sequence of commands: status queries, a cancel of any open
        /// transaction, "ftrcfg" with cashier, till, number and barcode, "trfvinit" with the buyer
        /// data, optional "trfvcomment", one "trline" per item, and "trend". Any failure cancels
        /// the transaction before the exception leaves.
        /// </summary>
        public virtual bool DrukujFakture(IFiskalFakturaVat faktura, string kodKreskowy, string kasa, string kasjer, int liczbakopii, List<IPozycjaParagonu> pozycje)
        {
            try
            {
                LogujZdarzenie(String.Format("Wydruk faktury nr {0}, kodkreskowy:{1}, kasa:{2},kasjer:{3}", faktura.NumerFaktury, kodKreskowy, kasa, kasjer));
                OpenPort();

                PosnetCommand cmd = new PosnetCommand(this.Encoding);

                cmd.Id = "!sdev";
                PosnetAnswer ans = SendCommand(cmd);
                // The "ds" and "pr" values are only written to the console and are not checked. A
                // busy device is handled inside SendCommand instead.
                System.Console.WriteLine("SDEV ds :" + ans.GetParam("ds").Value);

                cmd = new PosnetCommand(this.Encoding);
                cmd.Id = "!sprn";
                ans = SendCommand(cmd);
                System.Console.WriteLine("SPRN pr :" + ans.GetParam("pr").Value);

                // Clears a transaction left open by an earlier failed print, so the new
                // "ftrcfg"/"trfvinit" sequence starts on a clean device.
                AnulujTransakcje();

                cmd = new PosnetCommand(this.Encoding);
                cmd.Id = "ftrcfg";
                cmd.Params.Add(new PosnetParameter("cc", kasjer));
                cmd.Params.Add(new PosnetParameter("cn", kasa));
                cmd.Params.Add(new PosnetParameter("sn", faktura.NumerFaktury));
                cmd.Params.Add(new PosnetParameter("bc", kodKreskowy));
                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się rozpocząć transakcji.", cmd, ans, "Drukuj");
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trfvinit";
                // Each header field is cut to a fixed maximum length before sending. For example,
                // an invoice number of 20 characters is sent as its first 15.
                cmd.Params.Add(new PosnetParameter("nb", ParseStringOut(faktura.NumerFaktury, 15)));
                // NIP takes priority over PESEL and gets a "NIP:" or "PESEL:" prefix. The result
                // is then cut to 20 characters, so a NIP of 10 digits (14 characters with prefix)
                // passes whole.
                cmd.Params.Add(new PosnetParameter("ni", ParseStringOut(FVParseNIPOut(faktura.NumerNip, faktura.NumerPesel), 20)));
                // Buyer name and address are merged and wrapped at the current line width, with at
                // most 6 lines kept, and then joined with "\n".
                cmd.Params.Add(new PosnetParameter("na", FVParseNazwaNabywcyOut(faktura.NazwaNabywcy, faktura.AdresNabywcy, this.LiczbaZnakowWLinii, 6)));
                cmd.Params.Add(new PosnetParameter("pd", ParseStringOut(faktura.TerminPlatnosci, 16)));
                cmd.Params.Add(new PosnetParameter("pt", ParseStringOut(faktura.FormaPlatnosci, 20)));
                cmd.Params.Add(new PosnetParameter("sc", ParseStringOut(faktura.ImieNazwiskoKlienta, 26)));
                cmd.Params.Add(new PosnetParameter("ss", ParseStringOut(faktura.ImieNazwiskoKasjera, 26)));
                // In this command "cc" carries the number of copies. In "ftrcfg" above, the same
                // name carried the cashier.
                cmd.Params.Add(new PosnetParameter("cc", liczbakopii));
                cmd.Params.Add(new PosnetParameter("ps", "T"));
                // The "fo" parameter is added only for 56-character paper. On 40-character paper
                // the command goes out without it.
                if (this.LiczbaZnakowWLinii == 56)
                    cmd.Params.Add(new PosnetParameter("fo", 1));

                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku faktury - nie udało się rozpocząć transakcji.", cmd, ans, "Drukuj");
                }

                // Uwagi must not be null, because Length is read directly. An empty string skips
                // the comment command.
                if (faktura.Uwagi.Length > 0)
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trfvcomment";
                    // Comments are wrapped at the line width and the whole joined text, including
                    // "\n" separators, is cut to 342 characters.
                    cmd.Params.Add(new PosnetParameter("nc", FVParseUwagiOut(faktura.Uwagi, this.LiczbaZnakowWLinii, 342)));
                    ans = SendCommand(cmd);

                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać uwag do transakcji.", cmd, ans, "Drukuj");
                    }
                }

                foreach (IPozycjaParagonu pozycja in pozycje)
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trline";
                    // The name is cut to the line width, for example 40 characters on narrow
                    // paper. The description is cut to 35 and the classification code to 34.
                    cmd.Params.Add(new PosnetParameter("na", pozycja.NazwaTowaru.ToString().Substring(0, Math.Min(pozycja.NazwaTowaru.Length, this.LiczbaZnakowWLinii))));
                    if (!string.IsNullOrEmpty(pozycja.OpisTowaru))
                    {
                        cmd.Params.Add(new PosnetParameter("op", pozycja.OpisTowaru.ToString().Substring(0, Math.Min(pozycja.OpisTowaru.Length, 35))));
                    }
                    cmd.Params.Add(new PosnetParameter("vt", GetStawka(pozycja.PTU)));
                    // The price goes out as an integer number of hundredths, and the cast drops
                    // any further fraction. For example, 12.34 gives 1234 and 12.349 gives 1234.
                    cmd.Params.Add(new PosnetParameter("pr", (int)((pozycja.Cena) * 100)));

                    cmd.Params.Add(new PosnetParameter("il", pozycja.Ilosc));
                    if (!string.IsNullOrEmpty(pozycja.Pkwiu))
                    {
                        cmd.Params.Add(new PosnetParameter("np", pozycja.Pkwiu.ToString().Substring(0, Math.Min(pozycja.Pkwiu.Length, 34))));
                    }

                    ans = SendCommand(cmd);

                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać pozycji do transakcji.", cmd, ans, "Drukuj");
                    }
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trend";
                // The total comes from faktura.WartoscBrutto, not from summing the lines. If they
                // differ, the device's answer decides the outcome. Here "fe" is "T", while the
                // receipt path sends "N".
                cmd.Params.Add(new PosnetParameter("to", (int)((faktura.WartoscBrutto) * 100)));
                cmd.Params.Add(new PosnetParameter("fe", "T"));
                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się zakończyć transakcji.", cmd, ans, "Drukuj");
                }
                return true;
            }
            catch (FiscalPrinterException)
            {
                // The transaction is cancelled before the rethrow so the device is not left in the
                // middle of an invoice. AnulujTransakcje swallows its own errors, so the original
                // exception is the one that leaves.
                AnulujTransakcje();
                throw;
            }
            catch (Exception Ex)
            {
                AnulujTransakcje();
                throw CreateException("Błąd podczas wydruku faktury", "Błąd podczas wydruku paragonu", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        //protected metody///////////////////////////////////////////////////////////////
        protected void AnulujTransakcje()
        {
            try
            {
                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "strns";
                PosnetAnswer ans = SendCommand(cmd);

                if (ans.HasParam("to"))
                {
                    if (ans.GetParam("to").Value == "1")
                    {
                        cmd = new PosnetCommand(Encoding);
                        cmd.Id = "trcancel";
                        ans = SendCommand(cmd);
                    }
                }
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trcancel";
                ans = SendCommand(cmd);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Sends "scomm" and returns the raw answer. OpenPort uses it only as a liveness check and
        /// ignores the content.
        /// </summary>
        private PosnetAnswer GetStatus()
        {
            try
            {
                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "scomm";
                return SendCommand(cmd);
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
        }
        //metoda odpowiedzialnia za wysyłanie komunikatów do drukarki
        protected PosnetAnswer SendCommand(PosnetCommand cmd, bool wToku = false)
        {
            try
            {
                if (Port.IsOpen == false)
                {
                    OpenPort();
                }
                // Stale bytes left from an earlier timed-out exchange are dropped first. Without
                // this, GetAnswer could read the previous command's reply up to its ETX and pair
                // it with this command. The busy-state polls (wToku) keep them: the timed-out
                // command's reply is still due.
                if (!wToku) Port.DiscardInBuffer();
                LogujZdarzenie("Wysłano" + cmd.ToString());
                byte[] bufor = cmd.GetBytes();
                Port.Write(bufor, 0, bufor.Count());

                // The two status commands are read with plain GetAnswer, without the busy-state
                // handling. This keeps the polling loop in GetAnswerSafe from starting another
                // loop inside itself, and a timeout on either one reaches the caller as
                // TimeoutException.
                if (cmd.Id == "!sdev" || cmd.Id == "!sprn")
                {
                    return GetAnswer();
                }
                else
                {
                    return GetAnswerSafe();
                }
            }
            catch (FiscalPrinterException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Recursion depth guard. Each timeout that ends with the device idle and no late reply
        /// captured tries again one level deeper, up to level 6.
        /// </summary>
        private PosnetAnswer GetAnswerSafe(int level = 0)
        {
            try
            {
                return GetAnswer();
            }
            catch (TimeoutException)
            {
                // A read timeout is taken as a possible device-busy state. The loop polls "!sdev"
                // every 100 ms until "ds" reads "0" or is absent. Only then does it go back to
                // waiting for the answer to the original command, which is still pending. A frame
                // that comes in place of a status answer is that answer, kept in odebrana.
                PosnetAnswer odebrana = null;
                bool petla = true;
                bool first = true;
                while (petla)
                {
                    PosnetCommand cmd = new PosnetCommand(Encoding);
                    cmd.Id = "!sdev";
                    PosnetAnswer ans = SendCommand(cmd, true);
                    // The reply's command id, with any leading "!" removed, tells a status answer
                    // apart from the late reply to the original command.
                    if (ans.IdRozkazu.TrimStart('!') != "sdev")
                    {
                        odebrana = ans;
                        ans = GetAnswer();
                    }
                    // The loop continues while "ds" is present and not "0". An absent "ds" ends
                    // the loop just like "0".
                    if (ans.HasParam("ds") && ans.GetParam("ds").Value != "0")
                    {
                        string warning = "";
                        // Codes "1" to "3" get a text. Any other non-zero code keeps the loop
                        // running with an empty warning text.
                        switch (ans.GetParam("ds").Value)
                        {
                            case "1":
                                warning = "Drukarka jest w menu - wyjdź z menu";
                                break;
                            case "2":
                                warning = "Drukarka oczekuje naciśnięcia klawisza";
                                break;
                            case "3":
                                warning = "Oczekiwanie na reakcję użytkownika";
                                break;
                        }
                        // For code "3" the printer status is read as well. A known non-zero "pr"
                        // replaces the general text with the specific cause, while "pr" of "0" or
                        // an unknown value keeps the text chosen from "ds".
                        if (ans.GetParam("ds").Value == "3")
                        {
                            PosnetCommand cmd2 = new PosnetCommand(Encoding);
                            cmd2.Id = "!sprn";
                            PosnetAnswer ans2 = SendCommand(cmd2, true);
                            if (ans2.IdRozkazu.TrimStart('!') != "sprn")
                            {
                                odebrana = ans2;
                                ans2 = GetAnswer();
                            }
                            if (ans2.HasParam("pr") && ans2.GetParam("pr").Value != "0")
                            {
                                switch (ans2.GetParam("pr").Value)
                                {
                                    case "1":
                                        warning = "Podniesiona dźwignia";
                                        break;
                                    case "2":
                                        warning = "Brak dostępu do mechanizmu";
                                        break;
                                    case "3":
                                        warning = "Podniesiona pokrywa";
                                        break;
                                    case "4":
                                        warning = "Brak papieru - kopia";
                                        break;
                                    case "5":
                                        warning = "Brak papieru - oryginał";
                                        break;
                                    case "6":
                                        warning = "Nieodpowiednia temperatura lub zasilanie";
                                        break;
                                    case "7":
                                        warning = "Chwilowy zanik zasilania";
                                        break;
                                    case "8":
                                        warning = "Błąd obcinacza";
                                        break;
                                    case "9":
                                        warning = "Błąd zasilacza";
                                        break;
                                    case "10":
                                        warning = "Podniesiona pokrywa przy obcinaniu";
                                        break;
                                }
                            }
                        }
                        // The warning event is raised only once per polling loop, however many
                        // polls report busy. first turns false only when a handler existed to
                        // receive it.
                        if (first)
                        {
                            if (this.FiscalPrinterWarningEvent != null)
                            {
                                FiscalPrinterWarningArg fmArg = new FiscalPrinterWarningArg();
                                fmArg.UserMessage = warning;
                                fmArg.Naglowek = "BŁAD DRUKARKI FISKALNEJ";
                                fmArg.Status = 1;
                                first = false;
                                this.FiscalPrinterWarningEvent.Invoke(this, fmArg);
                            }
                        }
                        petla = true;
                    }
                    else
                    {
                        petla = false;
                    }
                    // A 100 ms pause follows every poll, including the one that ends the loop.
                    System.Threading.Thread.Sleep(100);
                }
                // The clearing event with Status 0 is raised after every polling loop, even when
                // the device was idle at the first poll and no warning was ever shown.
                if (this.FiscalPrinterWarningEvent != null)
                {
                    FiscalPrinterWarningArg fmArg2 = new FiscalPrinterWarningArg();
                    fmArg2.UserMessage = "";
                    fmArg2.Status = 0;
                    this.FiscalPrinterWarningEvent.Invoke(this, fmArg2);
                }
                // When the late reply arrived during polling it is returned directly, because
                // reading again would wait for a reply that has already been consumed.
                if (odebrana != null)
                {
                    return odebrana;
                }
                // Trace: level 0 times out and polls, then calls itself with level 1, and so on up
                // to level 6. There, after polling, a plain GetAnswer is made and its
                // TimeoutException, if any, reaches the caller. That gives at most 8 reads for one
                // command.
                if (level > 5)
                {
                    return GetAnswer();
                }
                return GetAnswerSafe(level = level + 1);
            }
        }
        //metoda zwracająca odpowiedź drukarki
        private PosnetAnswer GetAnswer()
        {
            // Blocks for up to Port.ReadTimeout. Bytes after the ETX stay in the input buffer,
            // where the next non-polling SendCommand discards them.
            string str = this.Port.ReadTo("\x0003");
            // ReadTo consumes the ETX but leaves it out of the returned text, so it is appended
            // back before PosnetAnswer parses the frame.
            str = str + "" + '\x0003';
            PosnetAnswer ans = new PosnetAnswer(str);
            LogujZdarzenie("Odebrano" + ans.VarDump());
            return ans;
        }
        //metody narzędziowe
        protected String ParseStringOut(String value, int maxlen)
        {
            if (value.Length <= maxlen)
                return value;
            return value.Substring(0, maxlen);
        }
        /// <summary>
        /// Maps the uppercase VAT letters "A" to "G" onto indexes 0 to 6, so "C" gives 2. Lowercase
        /// letters, null and any other text throw a FiscalPrinterException that names the missing
        /// letter mapping.
        /// </summary>
        protected int GetStawka(String stawkaSTR)
        {
            if (stawkaSTR == "A")
            {
                return 0;
            }
            if (stawkaSTR == "B")
            {
                return 1;
            }
            if (stawkaSTR == "C")
            {
                return 2;
            }
            if (stawkaSTR == "D")
            {
                return 3;
            }
            if (stawkaSTR == "E")
            {
                return 4;
            }
            if (stawkaSTR == "F")
            {
                return 5;
            }
            if (stawkaSTR == "G")
            {
                return 6;
            }
            throw CreateException("Błąd podczas wydruku paragonu - brak przypisanej litery dla stawki VAT", "Błąd podczas wydruku paragonu - brak przypisanej litery dla stawki VAT");
        }
        /// <summary>
        /// Tags each message with a fixed driver name and passes it to FiscalPrinterLogEvent. It is
        /// a no-op when nothing is subscribed.
        /// </summary>
        protected void LogujZdarzenie(string message)
        {
            if (FiscalPrinterLogEvent != null)
            {
                FiscalPrinterLogArg fmArg = new FiscalPrinterLogArg();
                fmArg.Driver = "Protokół POSNET";
                fmArg.Polecenie = message;
                this.FiscalPrinterLogEvent.Invoke(this, fmArg);
            }
        }
        /// <summary>
        /// Builds the multi-line buyer block for the invoice. Name and address are joined, split
        /// into lines, long lines are cut into pieces of linelen characters, and at most linecount
        /// lines are kept.
        /// </summary>
        protected string FVParseNazwaNabywcyOut(String nazwa, String adres, int linelen, int linecount)
        {
            String line = nazwa + "\r\n" + adres;
            // Carriage returns are removed and empty lines dropped. For example, name "N" with
            // address "L1\r\n\r\nL2" gives the three lines "N", "L1" and "L2".
            List<String> lines = new List<String>(line.Replace("\r", "").Split(new String[] { "\n" }, StringSplitOptions.RemoveEmptyEntries));
            List<String> partedLines = new List<String>();
            foreach (String l in lines)
            {
                if (l.Length <= linelen)
                {
                    partedLines.Add(l);
                }
                else
                {
                    line = l;
                    while (line.Length > 0)
                    {
                        if (line.Length <= linelen)
                        {

                            partedLines.Add(line);
                            line = "";
                        }
                        else
                        {
                            partedLines.Add(line.Substring(0, linelen));
                            line = line.Substring(linelen + 1, line.Length - linelen - 1);
                        }
                    }
                }
            }

            // Lines beyond the limit are discarded from the end. For example, 8 wrapped lines with
            // linecount 6 keep the first 6, which is where the end of the address is lost.
            if (partedLines.Count > linecount)
            {
                partedLines.RemoveRange(linecount, partedLines.Count - linecount);
            }

            return String.Join("\n", partedLines.ToArray());
        }
        /// <summary>
        /// NIP wins whenever it is non-empty. For example, an empty nip and a PESEL give "PESEL:"
        /// followed by the PESEL, and both empty give "". Null arguments throw because Length is
        /// read directly.
        /// </summary>
        protected string FVParseNIPOut(String nip, String pesel)
        {
            if (nip.Length > 0)
            {
                return String.Format("NIP:{0}", nip);
            }
            else if (pesel.Length > 0)
            {
                return String.Format("PESEL:{0}", pesel);
            }
            return "";
        }
        /// <summary>
        /// Wraps free-text invoice remarks the same way as the buyer block. Instead of a line
        /// count, it limits the total length of the joined text to totallen.
        /// </summary>
        protected string FVParseUwagiOut(String uwagi, int linelen, int totallen)
        {
            List<String> lines = new List<String>(uwagi.Replace("\r", "").Split(new String[] { "\n" }, StringSplitOptions.RemoveEmptyEntries));
            List<String> partedLines = new List<String>();
            String line = "";
            int len = 0;
            foreach (String l in lines)
            {
                if (l.Length <= linelen)
                {
                    partedLines.Add(l);
                }
                else
                {
                    line = l;
                    while (line.Length > 0)
                    {
                        if (line.Length <= linelen)
                        {

                            partedLines.Add(line);
                            len = len + line.Length;
                            line = "";
                        }
                        else
                        {
                            partedLines.Add(line.Substring(0, linelen));
                            len = len + linelen;
                            line = line.Substring(linelen + 1, line.Length - linelen - 1);
                        }
                    }
                }
            }
            line = String.Join("\n", partedLines.ToArray());
            // The limit counts the "\n" separators as well. For example, three 40-character lines
            // join to 122 characters, which fit under 342.
            if (line.Length > totallen)
            {
                return line.Substring(0, totallen);
            }
            return line;
        }

        /// <summary>
        /// Copies optional settings from PortConfiguration onto the port. Each setting is read from
        /// the "value" attribute of the node found by its absolute XPath. Unrecognised values and
        /// missing nodes or attributes leave the current setting alone. OpenPort calls it with Port
        /// itself, so the writes to the field reach the same instance.
        /// </summary>
        private void SetSerialPortConfiguration(System.IO.Ports.SerialPort port)
        {
            if (this.PortConfiguration != null)
            {
                String value;
                if (PortConfiguration.SelectSingleNode("/Handshake") != null)
                {
                    if (PortConfiguration.SelectSingleNode("/Handshake").Attributes["value"] != null)
                    {
                        value = PortConfiguration.SelectSingleNode("/Handshake").Attributes["value"].Value;
                        switch (value)
                        {
                            case "None": { Port.Handshake = System.IO.Ports.Handshake.None; break; }
                            case "RequestToSend": { Port.Handshake = System.IO.Ports.Handshake.RequestToSend; break; }
                            case "RequestToSendXOnXOff": { Port.Handshake = System.IO.Ports.Handshake.RequestToSendXOnXOff; break; }
                            case "XOnXOff": { Port.Handshake = System.IO.Ports.Handshake.XOnXOff; break; }
                        }
                    }
                }
                if (PortConfiguration.SelectSingleNode("/DtrEnable") != null)
                {
                    if (PortConfiguration.SelectSingleNode("/DtrEnable").Attributes["value"] != null)
                    {
                        value = PortConfiguration.SelectSingleNode("/DtrEnable").Attributes["value"].Value;
                        switch (value)
                        {
                            case "True": { Port.DtrEnable = true; break; }
                            case "False": { Port.DtrEnable = false; break; }
                        }
                    }
                }
                if (PortConfiguration.SelectSingleNode("/RtsEnable") != null)
                {
                    if (PortConfiguration.SelectSingleNode("/RtsEnable").Attributes["value"] != null)
                    {
                        value = PortConfiguration.SelectSingleNode("/RtsEnable").Attributes["value"].Value;
                        switch (value)
                        {
                            case "True": { Port.RtsEnable = true; break; }
                            case "False": { Port.RtsEnable = false; break; }
                        }
                    }
                }
                if (PortConfiguration.SelectSingleNode("/Parity") != null)
                {
                    if (PortConfiguration.SelectSingleNode("/Parity").Attributes["value"] != null)
                    {
                        value = PortConfiguration.SelectSingleNode("/Parity").Attributes["value"].Value;
                        switch (value)
                        {
                            case "None": { Port.Parity = System.IO.Ports.Parity.None; break; }
                            case "Even": { Port.Parity = System.IO.Ports.Parity.Even; break; }
                            case "Mark": { Port.Parity = System.IO.Ports.Parity.Mark; break; }
                            case "Odd": { Port.Parity = System.IO.Ports.Parity.Odd; break; }
                            case "Space": { Port.Parity = System.IO.Ports.Parity.Space; break; }
                        }
                    }
                }
                if (PortConfiguration.SelectSingleNode("/StopBits") != null)
                {
                    if (PortConfiguration.SelectSingleNode("/StopBits").Attributes["value"] != null)
                    {
                        value = PortConfiguration.SelectSingleNode("/StopBits").Attributes["value"].Value;
                        switch (value)
                        {
                            case "None": { Port.StopBits = System.IO.Ports.StopBits.None; break; }
                            case "One": { Port.StopBits = System.IO.Ports.StopBits.One; break; }
                            case "OnePointFive": { Port.StopBits = System.IO.Ports.StopBits.OnePointFive; break; }
                            case "Two": { Port.StopBits = System.IO.Ports.StopBits.Two; break; }
                        }
                    }
                }
            }
        }
        //funkcje tworzące wyjatki
        protected FiscalPrinterException CreateException(string prefix, PosnetCommand cmd, PosnetAnswer ans, string funkcja)
        {
            return new FiscalPrinterException(prefix + ans.GetKomunikatBledu(), "Błąd drukarki fiskalnej w funkcji " + funkcja + "Odpowiedz drukarki:" + ans.VarDump() + ", Wysłane polecenie:" + cmd.ToString() + ": " + ans.GetKomunikatBledu(), "PosnetFiskalPrinter-POSNET");
        }
        protected FiscalPrinterException CreateException(string prefix, PosnetAnswer ans, string funkcja)
        {
            return new FiscalPrinterException(prefix + ans.GetKomunikatBledu(), "Błąd drukarki fiskalnej w funkcji " + funkcja + "Odpowiedz drukarki:" + ans.VarDump() + ": " + ans.GetKomunikatBledu(), "PosnetFiskalPrinter-POSNET");
        }
        protected FiscalPrinterException CreateException(PosnetAnswer ans, string funkcja)
        {
            return CreateException("Błąd drukarki fiskalnej :", ans, funkcja);
        }
        protected FiscalPrinterException CreateException(string UserMessage, string DeveloperMessage)
        {
            return new FiscalPrinterException(UserMessage, DeveloperMessage, "PosnetFiscalPrinter_POSNET");
        }
        protected FiscalPrinterException CreateException(string UserMessage, string DeveloperMessage, Exception baseException)
        {
            return new FiscalPrinterException(UserMessage, DeveloperMessage, "PosnetFiscalPrinter_POSNET", baseException);
        }

        /// <summary>
        /// Sends "vatget" and turns "va" to "vg" into a list ordered A to G. A value of 101 leaves
        /// that letter out. A value of 100 adds it as exempt with rate 0. Any other value becomes
        /// the rate itself.
        /// </summary>
        public List<FiscalStawkaVat> PobierzStawki()
        {
            try
            {
                OpenPort();

                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "vatget";
                PosnetAnswer ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas pobierania wartości stawek VAT.", cmd, ans, "PobierzStawki");
                }
                decimal va, vb, vc, vd, ve, vf, vg;

                decimal.TryParse(ans.GetParam("va").Value, out va);
                decimal.TryParse(ans.GetParam("vb").Value, out vb);
                decimal.TryParse(ans.GetParam("vc").Value, out vc);
                decimal.TryParse(ans.GetParam("vd").Value, out vd);
                decimal.TryParse(ans.GetParam("ve").Value, out ve);
                decimal.TryParse(ans.GetParam("vf").Value, out vf);
                decimal.TryParse(ans.GetParam("vg").Value, out vg);

                // Example: va=23, vb=8, vc=100 and vd to vg=101 give A 23, B 8 and C exempt with
                // 0. A rate that fails to parse is 0 and is added as a normal 0 rate.
                List<FiscalStawkaVat> list = new List<FiscalStawkaVat>() { };

                //A
                if (va != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "A",
                        Wartosc = (va == 100) ? 0.0M : va,
                        Zwolniona = (va == 100)
                    });

                //B
                if (vb != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "B",
                        Wartosc = (vb == 100) ? 0.0M : vb,
                        Zwolniona = (vb == 100)
                    });

                //C
                if (vc != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "C",
                        Wartosc = (vc == 100) ? 0.0M : vc,
                        Zwolniona = (vc == 100)
                    });

                //D
                if (vd != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "D",
                        Wartosc = (vd == 100) ? 0.0M : vd,
                        Zwolniona = (vd == 100)
                    });

                //E
                if (ve != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "E",
                        Wartosc = (ve == 100) ? 0.0M : ve,
                        Zwolniona = (ve == 100)
                    });

                //F
                if (vf != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "F",
                        Wartosc = (vf == 100) ? 0.0M : vf,
                        Zwolniona = (vf == 100)
                    });

                //G
                if (vg != 101)
                    list.Add(new FiscalStawkaVat()
                    {
                        Symbol = "G",
                        Wartosc = (vg == 100) ? 0.0M : vg,
                        Zwolniona = (vg == 100)
                    });

                return list;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw CreateException("Błąd podczas pobierania wartości stawek VAT", "Błąd podczas pobierania wartości stawek VAT", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        /// <summary>
        /// Sends one "vatset" command holding a parameter for every given rate. Letters not in the
        /// list are not sent. An empty list sends the command with no rate parameters.
        /// </summary>
        public void ZmienStawkiVat(List<FiscalStawkaVat> nowe_stawki)
        {
            try
            {
                OpenPort();

                PosnetCommand cmd;
                PosnetAnswer ans;
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "vatset";
                foreach (FiscalStawkaVat stawka in nowe_stawki)
                {
                    // The parameter name is "v" plus the lowercase symbol, so symbol "B" becomes
                    // "vb". Symbol must not be null.
                    string paramName = "v" + stawka.Symbol.ToLower();
                    if (stawka.Zwolniona)
                    {
                        // Exempt rates are sent as 100, which matches how PobierzStawki reads them
                        // back.
                        cmd.Params.Add(new PosnetParameter(paramName, 100));
                    }
                    else
                    {
                        // The cast drops the fraction, so a rate of 23.5 is sent as 23.
                        cmd.Params.Add(new PosnetParameter(paramName, (int)stawka.Wartosc));
                    }
                }
                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas zmiany stawek VAT.", cmd, ans, "Drukuj");
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw CreateException("Błąd podczas zmiany stawek VAT.", "Błąd podczas zmiany stawek VAT.", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        /// <summary>
        /// Reads the PC interface settings with "pccfgget". An error answer is ignored and nothing
        /// changes. A good answer can reject the device's protocol mode or select the Encoding.
        /// </summary>
        private void OdczytajKonfiguracjeInterfejsuPC()
        {
            PosnetCommand cmd = new PosnetCommand(Encoding);
            cmd.Id = "pccfgget";
            PosnetAnswer ans = SendCommand(cmd);
            if (!ans.IsError())
            {
                // A "pr" of "1" stops Init with an exception, because that device mode uses a
                // different protocol.
                if (ans.GetParam("pr").Value == "1")
                {
                    throw CreateException("Drukarka jest w trybie protokołu Thermal!! Zmień ustawienia na protokół Postnet w drukarce lub protokół Thermal w programie", "Drukarka jest w trybie protokołu Thermal!! Zmień ustawienia na protokół Postnet w drukarce lub protokół Thermal w programie");
                }
                if (Kodowanie.HasValue == true)
                {
                    this.Encoding = StronaKodowa.GetEncoding(Kodowanie.Value);
                }
                else
                {
                    // Only "0", "1" and "2" are mapped. Any other "cp" keeps the Encoding already
                    // set, by default the one from the constructor.
                    if (ans.GetParam("cp").Value == "0")
                    {
                        this.Encoding = StronaKodowa.GetEncoding(0);
                    }
                    else if (ans.GetParam("cp").Value == "1")
                    {
                        this.Encoding = StronaKodowa.GetEncoding(1);
                    }
                    else if (ans.GetParam("cp").Value == "2")
                    {
                        this.Encoding = StronaKodowa.GetEncoding(2);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the paper width with "prnwidthget". A "wd" of "0" selects 56 characters and any
        /// other value 40. An error answer leaves the current width unchanged.
        /// </summary>
        private void OdczytajSzerokoscPapieru()
        {
            PosnetCommand cmd = new PosnetCommand(Encoding);
            cmd.Id = "prnwidthget";
            PosnetAnswer ans = SendCommand(cmd);
            if (!ans.IsError())
            {
                if (ans.GetParam("wd").Value == "0")
                {
                    this.LiczbaZnakowWLinii = 56;
                }
                else
                {
                    this.LiczbaZnakowWLinii = 40;
                }
            }
        }

        /// <summary>
        /// Sends "sid" and selects the matching model from the list returned by
        /// FiscalPrinterModel.getModels(2). It returns the device type and version, or null when
        /// the device answers with an error. In that case Model is left unchanged.
        /// </summary>
        public virtual PosnetWersja? OdczytajTypiWersje()
        {
            PosnetAnswer ans;
            PosnetCommand cmd;

            cmd = new PosnetCommand(Encoding);
            cmd.Id = "sid";
            ans = SendCommand(cmd);
            if (!ans.IsError())
            {
                String typ = ans.GetParam("nm").Value;
                String wersja = ans.GetParam("vr").Value;

                PosnetWersja wer = new PosnetWersja()
                {
                    Typ = typ,
                    Wersja = wersja
                };
                // The reply's "nm" and "vr" are uppercased before comparing, so a model only
                // matches when its stored Typ and Wersja are already uppercase.
                this.Model = FiscalPrinterModel.getModels(2).FirstOrDefault(m => (m as PosnetModel).Typ == ans.GetParam("nm").Value.ToUpper() && (m as PosnetModel).Wersja == ans.GetParam("vr").Value.ToUpper());
                // An unknown device throws instead of leaving Model null, so Init stops and IsSet
                // is cleared.
                if (Model == null)
                    throw CreateException("Nieznany model drukarki! Wybierz model ręcznie!", "nm=" + ans.GetParam("nm").Value.ToUpper() + ",vr:" + ans.GetParam("vr").Value);
                return wer;
            }
            return null;

        }

        /// <summary>
        /// Sends "!sdev" and fills a PosnetStatus from "ds", "cp", "qe" and "pe". Each flag is true
        /// only when its value is exactly "T".
        /// </summary>
        public void ReadStatus(out PosnetStatus status)
        {
            try
            {
                OpenPort();

                PosnetCommand cmd = new PosnetCommand(Encoding);
                cmd.Id = "!sdev";
                // "!sdev" is read without busy polling, so a device that does not answer within
                // the read timeout makes this method throw instead of waiting.
                PosnetAnswer ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas pobierania statusu drukarki.", cmd, ans, "Status");
                }

                PosnetStatus.StatusUrzadzenia statusUrzadzenia;
                // If "ds" does not parse, the enum keeps its default value and no error is raised.
                Enum.TryParse(ans.GetParam("ds").Value, out statusUrzadzenia);

                bool podlaczonaLadowarka;
                if (ans.GetParam("cp").Value == "T")
                {
                    podlaczonaLadowarka = true;
                }
                else
                {
                    podlaczonaLadowarka = false;
                }

                bool kolejkaPusta;
                if (ans.GetParam("qe").Value == "T")
                {
                    kolejkaPusta = true;
                }
                else
                {
                    kolejkaPusta = false;
                }

                bool papierSieKonczy;
                if (ans.GetParam("pe").Value == "T")
                {
                    papierSieKonczy = true;
                }
                else
                {
                    papierSieKonczy = false;
                }

                status = new PosnetStatus();
                status.Status = statusUrzadzenia;
                status.CzyPodlaczonaLadowarka = podlaczonaLadowarka;
                status.CzyKolejkaPusta = kolejkaPusta;
                status.CzyPapierSieKonczy = papierSieKonczy;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw CreateException("Błąd podczas pobierania statusu drukarki.", "Błąd podczas pobierania statusu drukarki.", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        /// <summary>
        /// Prints a fiscal receipt with these steps: status queries, cancel, "ftrcfg", "trinit",
        /// one "trline" per item, "trpayment" for each accepted amount and each change amount,
        /// optional "trnipset", "trend" with totals, and a best-effort "trftrend". Any failure
        /// cancels the transaction before the exception leaves.
        /// </summary>
        public bool DrukujParagon(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP)
        {
            try
            {
                LogujZdarzenie(String.Format("Wydruk paragonu nr {0}, kodkreskowy:{1}, kasa:{2},kasjer:{3},wartoscBrutto:{4}", numerSystemowy, kodKreskowy, kasa, kasjer, suma));
                OpenPort();

                PosnetCommand cmd = new PosnetCommand(Encoding);

                cmd.Id = "!sdev";
                PosnetAnswer ans = SendCommand(cmd);
                System.Console.WriteLine("SDEV ds :" + ans.GetParam("ds").Value);

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "!sprn";
                ans = SendCommand(cmd);
                System.Console.WriteLine("SPRN pr :" + ans.GetParam("pr").Value);

                AnulujTransakcje();

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "ftrcfg";
                cmd.Params.Add(new PosnetParameter("cc", kasjer));
                cmd.Params.Add(new PosnetParameter("cn", kasa));
                cmd.Params.Add(new PosnetParameter("sn", numerSystemowy));
                cmd.Params.Add(new PosnetParameter("bc", kodKreskowy));
                ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się rozpocząć transakcji.", cmd, ans, "Drukuj");
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trinit";
                cmd.Params.Add(new PosnetParameter("bm", 1));
                ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się rozpocząć transakcji.", cmd, ans, "Drukuj");
                }

                foreach (IPozycjaParagonu pozycja in pozycje)
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trline";
                    cmd.Params.Add(new PosnetParameter("na", pozycja.NazwaTowaru.Substring(0, Math.Min(pozycja.NazwaTowaru.Length, this.LiczbaZnakowWLinii))));
                    if (!string.IsNullOrEmpty(pozycja.OpisTowaru))
                    {
                        cmd.Params.Add(new PosnetParameter("op", pozycja.OpisTowaru.Substring(0, Math.Min(pozycja.OpisTowaru.Length, 35))));
                    }
                    cmd.Params.Add(new PosnetParameter("vt", GetStawka(pozycja.PTU)));
                    // Discounted items send the pre-discount price plus the discount amount in
                    // hundredths. For example, CenaPrzedRabatem 10.00 with quantity 2,
                    // WartoscPrzedRabatem 20.00 and Wartosc 17.00 give pr=1000 and rw=300. The
                    // discount name is cut to 25 characters.
                    if (pozycja.Rabat)
                    {
                        cmd.Params.Add(new PosnetParameter("pr", (int)((pozycja.CenaPrzedRabatem) * 100)));
                        cmd.Params.Add(new PosnetParameter("il", pozycja.Ilosc));
                        cmd.Params.Add(new PosnetParameter("rd", 1));
                        if (!string.IsNullOrEmpty(pozycja.RabatNazwa))
                        {
                            cmd.Params.Add(new PosnetParameter("rn", pozycja.RabatNazwa.Substring(0, Math.Min(pozycja.RabatNazwa.Length, 25))));
                        }
                        cmd.Params.Add(new PosnetParameter("rw", (int)((pozycja.WartoscPrzedRabatem - pozycja.Wartosc) * 100)));
                    }
                    else
                    {
                        cmd.Params.Add(new PosnetParameter("pr", (int)((pozycja.Cena) * 100)));
                        cmd.Params.Add(new PosnetParameter("il", pozycja.Ilosc));
                    }

                    ans = SendCommand(cmd);
                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać pozycji do transakcji.", cmd, ans, "Drukuj");
                    }
                }
                decimal formaP;
                decimal resztaP;
                formaP = 0.0M;
                resztaP = 0.0M;
                // Every payment can produce two commands: one for Przyjeto above 0 and one, marked
                // re=1, for Reszta above 0. Zero or negative amounts send nothing and add nothing
                // to the running totals.
                foreach (Wplata wplata in wplaty)
                {
                    if (wplata.Przyjeto > 0)
                    {
                        cmd = new PosnetCommand(Encoding);
                        cmd.Id = "trpayment";
                        // Cash, card and transfer map to fixed type codes. "Paid by transfer" and
                        // every other form use type 6 with a name, and other forms send the first
                        // 25 characters of their own Nazwa.
                        switch (wplata.FormaPlatnosci.TypNaParagonie)
                        {
                            case FiscalFormyPlatnosci.GOTOWKA:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 0));
                                    break;
                                }
                            case FiscalFormyPlatnosci.KARTA:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 2));
                                    break;
                                }
                            case FiscalFormyPlatnosci.PRZELEW:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 5));
                                    break;
                                }
                            case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 6));
                                    cmd.Params.Add(new PosnetParameter("na", "Zap.Przelewem"));
                                    break;
                                }
                            default:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 6));
                                    cmd.Params.Add(new PosnetParameter("na", wplata.FormaPlatnosci.Nazwa.Substring(0, Math.Min(wplata.FormaPlatnosci.Nazwa.Length, 25))));
                                    break;
                                }
                        }
                        cmd.Params.Add(new PosnetParameter("wa", (int)((wplata.Przyjeto) * 100)));
                        formaP = formaP + wplata.Przyjeto;
                        ans = SendCommand(cmd);
                        if (ans.IsError())
                        {
                            throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać formy płatności.", cmd, ans, "Drukuj");
                        }
                    }

                    if (wplata.Reszta > 0)
                    {
                        cmd = new PosnetCommand(Encoding);
                        cmd.Id = "trpayment";
                        switch (wplata.FormaPlatnosci.TypNaParagonie)
                        {
                            case FiscalFormyPlatnosci.GOTOWKA:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 0));
                                    break;
                                }
                            case FiscalFormyPlatnosci.KARTA:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 2));
                                    break;
                                }
                            case FiscalFormyPlatnosci.PRZELEW:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 5));
                                    break;
                                }
                            case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 6));
                                    cmd.Params.Add(new PosnetParameter("na", "Zap.Przelewem"));
                                    break;
                                }
                            default:
                                {
                                    cmd.Params.Add(new PosnetParameter("ty", 6));
                                    cmd.Params.Add(new PosnetParameter("na", wplata.FormaPlatnosci.Nazwa.Substring(0, Math.Min(wplata.FormaPlatnosci.Nazwa.Length, 25))));
                                    break;
                                }
                        }
                        cmd.Params.Add(new PosnetParameter("wa", (int)((wplata.Reszta) * 100)));
                        cmd.Params.Add(new PosnetParameter("re", 1));
                        resztaP = resztaP + wplata.Reszta;
                        ans = SendCommand(cmd);
                        if (ans.IsError())
                        {
                            throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać formy płatności.", cmd, ans, "Drukuj");
                        }
                    }
                }

                // The && stops evaluation when NIP is empty, so Model is only read when a NIP is
                // actually given.
                if (String.IsNullOrEmpty(NIP) == false && (Model as PosnetModel).OpcjaNIPNAParagonie == true)
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trnipset";
                    cmd.Params.Add(new PosnetParameter("ni", ParseStringOut(NIP, 20)));
                    ans = SendCommand(cmd);
                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać NIP nabywcy.", cmd, ans, "Drukuj");
                    }
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trend";
                // Example: suma 45.50 paid with cash 50.00 and change 4.50 gives the payments
                // wa=5000 and wa=450 with re=1, followed by trend with to=4550, fp=5000 and
                // re=450.
                cmd.Params.Add(new PosnetParameter("to", (int)((suma) * 100)));
                cmd.Params.Add(new PosnetParameter("fp", (int)((formaP) * 100)));
                cmd.Params.Add(new PosnetParameter("re", (int)((resztaP) * 100)));
                cmd.Params.Add(new PosnetParameter("fe", "N"));
                ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się zakończyć transakcji.", cmd, ans, "Drukuj");
                }

                // The answer is not checked and every exception is swallowed, so the receipt
                // counts as printed once "trend" succeeds, whether or not the device knows this
                // command.
                try
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trftrend"; //Finalizacja kodu paskowego z trend. Ta funkcja nie jest zaimplementowana we wszystkich drukarkach
                    ans = SendCommand(cmd);
                }
                catch { }
                return true;
            }
            catch (FiscalPrinterException)
            {
                // The cancel runs before the rethrow so a half-built receipt is not left open on
                // the device.
                AnulujTransakcje();
                throw;
            }
            catch (Exception Ex)
            {
                AnulujTransakcje();
                throw CreateException("Błąd podczas wydruku paragonu", "Błąd podczas wydruku paragonu", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        public Dictionary<string, string> GlobalParams
        {
            get
            {
                return globalParams;
            }

            set
            {
                globalParams = value;
            }
        }

        public ITicketPrinterDriver Driver
        {
            get
            {
                return _Driver;
            }

            set
            {
                _Driver = value;
            }
        }

        /// <summary>
        /// Reads always return 0 and writes are ignored. The real code page is the Encoding chosen
        /// in Init.
        /// </summary>
        int ITicketPrinter.CodePage
        {
            get { return 0; }

            set
            {
            }
        }

        /// <summary>
        /// Always false, and the setter discards its value.
        /// </summary>
        public bool DrukujJakoOsobneZadania
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public bool IsConfigured { get { return IsSet; } }

        /// <summary>
        /// The only source of print patterns for GetPattern. The handler receives the current
        /// Driver and the pattern id.
        /// </summary>
        public event GetPatternDelegate GetPatternFunction;

        /// <summary>
        /// Returns the pattern from the subscribed handler, or "" when no handler is attached.
        /// </summary>
        private string GetPattern(int idWzorca)
        {
            if (GetPatternFunction != null)
            {
                return GetPatternFunction.Invoke(Driver, idWzorca);
            }
            return "";
        }

        /// <summary>
        /// True when GetPattern returns anything other than "", so with no handler it is always
        /// false.
        /// </summary>
        private bool HasPattern(int idWzorca)
        {
            String pattern = GetPattern(idWzorca);
            if (pattern == "")
                return false;
            return true;
        }

        public void AddTicketToPrintBuffer(IPrintableTicket ticket)
        {
            // Added tickets stay in PrintBuffer after printing until Clearbuffer runs, so a second
            // PrintTickets call prints them again.
            PrintBuffer.Add(ticket);
        }

        public void AddTicketToPrintBuffer(ICollection<IPrintableTicket> ticketList)
        {
            PrintBuffer.AddRange(ticketList);
        }
        /// <summary>
        /// Prints each buffered ticket as a non-fiscal form numbered 200. The ticket's pattern is
        /// resolved, expanded by ParserInstrukcji and trimmed, then turned into "formstart", one
        /// line command per pattern entry, and "formend". Tickets whose pattern comes out empty are
        /// skipped.
        /// </summary>
        public bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            try
            {
                OpenPort();

                foreach (IPrintableTicket ticket in this.PrintBuffer)
                {
                    String tempPattern;
                    tempPattern = ticket.GetPattern(Driver, wzorzecalternatywny, null, additionaData);
                    tempPattern = ParserInstrukcji.parse(tempPattern).Trim();
                    if (!String.IsNullOrEmpty(tempPattern))
                    {
                        // Each printed ticket begins by cancelling any open transaction, so a form
                        // is never started inside a receipt.
                        AnulujTransakcje();

                        PosnetCommand cmd;
                        PosnetAnswer ans;
                        cmd = new PosnetCommand(Encoding);
                        cmd.Id = "formstart";
                        cmd.Params.Add(new PosnetParameter("fn", 200));
                        // The header id defaults to 78. A first line made of "H" and a number
                        // overrides it, so a pattern starting "H40\n" sends fh=40. "H" lines that
                        // do not parse keep 78.
                        int fh = 78;
                        if (tempPattern.StartsWith("H"))
                        {
                            String[] hline = tempPattern.Split(new[] { '\n' });
                            if (hline.Count() > 0)
                            {
                                if (hline[0].StartsWith("H"))
                                {
                                    int tmp = 0;
                                    if (Int32.TryParse(hline[0].Replace("H", ""), out tmp))
                                    {
                                        fh = tmp;
                                    }
                                }
                            }
                        }
                        cmd.Params.Add(new PosnetParameter("fh", fh));
                        ans = SendCommand(cmd);
                        if (ans.IsError())
                        {
                            throw CreateException("Nie udało się rozpocząć superformatki.", cmd, ans, "PrintTickets");
                        }

                        // Each entry has the shape id(params), for example 12("Jan";"Kowalski":3).
                        // Because "." does not match a newline, a match ends at the last ")" on
                        // its own line. The header line has no parentheses and never matches.
                        System.Text.RegularExpressions.Regex linieRegex = new System.Text.RegularExpressions.Regex(@"(?<id_lini>(\d+))\((?<val>(.*))\)");
                        foreach (System.Text.RegularExpressions.Match match in linieRegex.Matches(tempPattern))
                        {
                            String id_lini = match.Groups["id_lini"].Value;
                            String val = match.Groups["val"].Value;
                            System.Console.WriteLine(val);
                            // Splits on semicolons that have an even number of quotes after them,
                            // so a semicolon inside a quoted value stays part of that value.
                            System.Text.RegularExpressions.Regex parametryRegex = new System.Text.RegularExpressions.Regex(@";(?=(?:[^""]*""[^""]*"")*[^""]*$)");
                            String[] parametryLinii = parametryRegex.Split(val);
                            List<String> linia = new List<String>();
                            foreach (String parametr in parametryLinii)
                            {
                                // A part is a quoted text with an optional ":n" length limit. The
                                // text needs at least one character, so "" does not match and adds
                                // nothing to linia.
                                System.Text.RegularExpressions.Regex paramRegex = new System.Text.RegularExpressions.Regex(@"(\"")(?<param>(.)+)(\"")(:(?<max_len>\d+)){0,1}");
                                System.Text.RegularExpressions.Match paramMatch = paramRegex.Match(parametr);
                                if (paramMatch.Success)
                                {
                                    if (string.IsNullOrEmpty(paramMatch.Groups["param"].Value))
                                    {
                                        linia.Add(" ");
                                    }
                                    else
                                    {
                                        int maxlen = 0;
                                        // With a limit, the text is cut to n characters. For
                                        // example, "Kowalski":3 gives "Kow", and a limit not below
                                        // the length keeps the whole text.
                                        if (int.TryParse(paramMatch.Groups["max_len"].Value, out maxlen))
                                        {
                                            if (maxlen < paramMatch.Groups["param"].Value.Length) //skracaj
                                            {
                                                linia.Add(paramMatch.Groups["param"].Value.Substring(0, maxlen));
                                            }
                                            else
                                            {
                                                linia.Add(paramMatch.Groups["param"].Value);
                                            }
                                        }
                                        else
                                        {
                                            linia.Add(paramMatch.Groups["param"].Value);
                                        }
                                    }
                                }
                            }
                            // An entry holding only "" would otherwise produce no parts. It is
                            // sent as a single space so the form line still prints.
                            if (val == "\"\"")
                            {
                                if (linia.Count == 0)
                                {
                                    linia.Add(" ");
                                }
                            }
                            if (id_lini != "")
                            {
                                // Line id 0 is special. A single part becomes a barcode, and two
                                // or more parts become a QR code.
                                if (id_lini == "0" && linia.Count > 0)
                                {
                                    if (linia.Count == 1)
                                    {
                                        cmd = new PosnetCommand(Encoding);
                                        cmd.Id = "formbarcode";
                                        cmd.Params.Add(new PosnetParameter("fn", 200));
                                        cmd.Params.Add(new PosnetParameter("bc", linia[0]));
                                        ans = SendCommand(cmd);
                                        if (ans.IsError())
                                        {
                                            throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                        }
                                    }
                                    else
                                    {
                                        // The QR path reads parts 0 to 3, so the entry needs at
                                        // least four parts. Fewer throw
                                        // ArgumentOutOfRangeException, which ends up wrapped in
                                        // TicketPrinterException.
                                        cmd = new PosnetCommand(Encoding);
                                        cmd.Id = "qrcode";
                                        cmd.Params.Add(new PosnetParameter("px", linia[1]));
                                        cmd.Params.Add(new PosnetParameter("el", linia[2]));
                                        cmd.Params.Add(new PosnetParameter("hx", linia[3]));
                                        cmd.Params.Add(new PosnetParameter("tx", linia[0]));
                                        ans = SendCommand(cmd);
                                        if (ans.IsError())
                                        {
                                            throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                        }

                                        cmd = new PosnetCommand(Encoding);
                                        cmd.Id = "formbarcode2d";
                                        cmd.Params.Add(new PosnetParameter("fn", 200));
                                        ans = SendCommand(cmd);
                                        if (ans.IsError())
                                        {
                                            throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other id becomes a predefined form line with that id.
                                    // Its parts are joined by "\n" into s1, so "Jan" and "Kow"
                                    // give s1="Jan\nKow".
                                    cmd = new PosnetCommand(Encoding);
                                    cmd.Id = "formline";
                                    cmd.Params.Add(new PosnetParameter("fn", 200));
                                    cmd.Params.Add(new PosnetParameter("fl", id_lini));
                                    cmd.Params.Add(new PosnetParameter("s1", string.Join("\n", linia.ToArray())));
                                    ans = SendCommand(cmd);
                                    if (ans.IsError())
                                    {
                                        throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                    }
                                }
                            }
                        }
                        cmd = new PosnetCommand(Encoding);
                        cmd.Id = "formend";
                        cmd.Params.Add(new PosnetParameter("fn", 200));
                        ans = SendCommand(cmd);
                        if (ans.IsError())
                        {
                            throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                        }
                    }
                }
                return true;
            }
            catch (FiscalPrinterException ex)
            {
                // Fiscal errors are repackaged as TicketPrinterException with their user message,
                // developer message and driver name kept, and the original as inner exception.
                throw new TicketPrinterException(ex.UserMessage, ex.DeveloperMessage, ex.PrinterDriver, ex);
            }
            catch (Exception Ex)
            {
                throw new TicketPrinterException("Błąd podczas wydruku biletów.", "Błąd w PrintTickets() Posnet", "PosnetHFFiscalPrinter", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        /// <summary>
        /// Empties PrintBuffer. Callers do this after PrintTickets to avoid reprinting.
        /// </summary>
        public void Clearbuffer()
        {
            this.PrintBuffer.Clear();
        }

        /// <summary>
        /// Prints a card-payment confirmation as non-fiscal form 200. It picks a header by refusal
        /// and transaction type, then adds predefined lines (AddFormLine) and free formatted lines
        /// (AddFormattedFormLine). Many of the line ids depend on whether dane.DCC is set.
        /// </summary>
        public void DrukujPotwierdzenie(PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult.TransactionPrintoutFirstData dane, bool kopiaKlient)
        {
            OpenPort();

            // Here the cancel comes before the status queries, while the receipt and invoice paths
            // send the queries first.
            this.AnulujTransakcje();
            PosnetCommand cmd = new PosnetCommand(this.Encoding);

            cmd.Id = "!sdev";
            PosnetAnswer ans = SendCommand(cmd);
            System.Console.WriteLine("SDEV ds :" + ans.GetParam("ds").Value);

            cmd = new PosnetCommand(this.Encoding);
            cmd.Id = "!sprn";
            ans = SendCommand(cmd);
            System.Console.WriteLine("SPRN pr :" + ans.GetParam("pr").Value);

            cmd = new PosnetCommand(this.Encoding);
            cmd.Id = "formstart";
            cmd.Params.Add(new PosnetParameter("fn", 200));

            // A refusal takes priority over the transaction type. Otherwise refund and reversal
            // have their own header ids, and every other type, sale included, uses the last one.
            if (dane.Odmowa)
            {
                cmd.Params.Add(new PosnetParameter("fh", 36));
            }
            else
            {
                if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Refund)
                {
                    cmd.Params.Add(new PosnetParameter("fh", 32));
                }
                else
                {
                    if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Reversal)
                    {
                        cmd.Params.Add(new PosnetParameter("fh", 33));
                    }
                    else
                    {
                        cmd.Params.Add(new PosnetParameter("fh", 29));
                    }
                }
            }

            ans = SendCommand(cmd);
            if (ans.IsError())
            {
                throw CreateException("Nie udało się rozpocząć superformatki.", cmd, ans, "DrukujPotwierdzenie");
            }

            this.AddFormattedFormLine(200, " ");
            this.AddFormattedFormLine(200, dane.AkceptantNazwa);
            this.AddFormattedFormLine(200, dane.AkceptantAdres);
            this.AddFormattedFormLine(200, dane.AkceptantAdres2);
            this.AddFormattedFormLine(200, " ");

            // Several values for one predefined line are joined with "\n" by the params overload
            // and sent as one s1 parameter.
            this.AddFormLine(200, 173, dane.AkceptantTID, dane.AkceptantMID);
            this.AddFormattedFormLine(200, " ");

            // Each DCC check chooses between two line ids for the same printed item. Changing one
            // branch usually needs the matching change in the other.
            if (dane.DCC == true)
            {
                this.AddFormLine(200, 244, dane.NrRachunku);
            }
            else
            {
                this.AddFormLine(200, 692, dane.NrRachunku);
            }

            // Expiry "MM/YY" is split on "/". A plain 4-character value such as "1226" gives month
            // "12" and year "26". Any other form leaves both empty, and the line prints without
            // them.
            String month = "";
            String year = "";
            if (dane.KartaWaznosc.Contains("/"))
            {
                String[] strtemp = dane.KartaWaznosc.Split(new[] { '/' });
                if (strtemp.Length >= 2)
                {
                    month = strtemp[0];
                    year = strtemp[1];
                }
            }
            else
                if (dane.KartaWaznosc.Length == 4)
            {
                month = dane.KartaWaznosc.Substring(0, 2);
                year = dane.KartaWaznosc.Substring(2, 2);
            }

            if (dane.DCC == true)
            {
                this.AddFormLine(200, 250, dane.KartaNazwa + " (" + dane.KartaMetoda + ")", month, year);
            }
            else
            {
                this.AddFormLine(200, 178, dane.KartaNazwa + " (" + dane.KartaMetoda + ")", month, year);
            }

            this.AddFormattedFormLine(200, dane.KartaNr);
            this.AddFormattedFormLine(200, " ");

            if (dane.DCC == true)
            {
                // A DCC refusal with another type prints no amount line here, while the total and
                // conversion lines below print in every DCC case.
                if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Sale || dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Cashback)
                {
                    this.AddFormLine(200, 230, dane.Waluta, dane.KwotaFormatted);
                }
                else
                {
                    if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Refund)
                    {
                        this.AddFormLine(200, 231, dane.Waluta, dane.KwotaFormatted);
                    }
                }

                this.AddFormLine(200, 257, dane.Waluta, dane.KwotaCalkowitaFormatted);

                this.AddFormLine(200, 696);
                this.AddFormLine(200, 697, "1", dane.Waluta, dane.DCCExchangeRate, dane.DCCWaluta);
                if (!String.IsNullOrEmpty(dane.DCCCurrencyConversionFee))
                {
                    this.AddFormattedFormLine(200, "Currency conversion fee: " + dane.DCCCurrencyConversionFee);
                }
                this.AddFormLine(200, 233, dane.DCCWaluta);
                this.AddFormLine(200, 257, dane.DCCWaluta, dane.DCCWartosc);

                this.AddFormattedFormLine(200, " ");

                if (!String.IsNullOrEmpty(dane.DCCDisclaimer))
                {
                    // Word wrap at 38 characters. Each word is added with a leading space and the
                    // line is flushed when the next word would pass 38. Flushed lines keep that
                    // leading space and only the last one is trimmed. Example: two 20-character
                    // words print as " " plus the first word, then the second word.
                    String[] strs = dane.DCCDisclaimer.Split(new[] { ' ' });
                    String tekst = "";
                    foreach (String str in strs)
                    {
                        if (tekst.Length + str.Length > 38)
                        {
                            this.AddFormattedFormLine(200, tekst);
                            tekst = "";
                        }
                        tekst = tekst + " " + str;
                    }
                    if (tekst.Trim().Length > 0)
                    {
                        this.AddFormattedFormLine(200, tekst.Trim());
                    }
                }
            }
            else
            {
                if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Sale || dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Cashback)
                {
                    this.AddFormLine(200, 200, dane.Waluta, dane.KwotaFormatted);
                }
                else
                {
                    if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Refund)
                    {
                        this.AddFormLine(200, 227, dane.Waluta, dane.KwotaFormatted);
                    }
                }

                if (dane.TransactionType == PaymentTerminalDesktop.Models.TransactionType.Cashback)
                {
                    this.AddFormLine(200, 228, dane.Waluta, dane.CashbackFormatted);
                    this.AddFormLine(200, 226, dane.Waluta, dane.KwotaCalkowitaFormatted);
                }
            }

            this.AddFormattedFormLine(200, " ");

            // A refusal text replaces the whole accepted-payment section: no authorisation code,
            // PIN or contactless lines are printed.
            if (!String.IsNullOrEmpty(dane.TekstOdmowy))
            {
                if (dane.DCC == true)
                {
                    this.AddFormLine(200, 235);
                    this.AddFormattedFormLine(200, "&b&c REJECTED - " + dane.TekstOdmowy);
                }
                else
                {
                    this.AddFormLine(200, 223);
                    this.AddFormattedFormLine(200, "&b&c" + dane.TekstOdmowy);
                }
            }
            else
            {
                if (dane.DCC == true)
                {
                    this.AddFormLine(200, 704);
                }
                else
                {
                    this.AddFormLine(200, 618);
                }

                if (!String.IsNullOrEmpty(dane.OTC))
                {
                    this.AddFormattedFormLine(200, "Płatność mobilna:" + dane.OTC + "(" + (String.IsNullOrEmpty(dane.OTCTryb) ? "" : dane.OTCTryb) + ")");
                    this.AddFormattedFormLine(200, "Nr referencyjny:" + dane.NumerReferencyjny);
                }

                // Reversals print no cardholder verification lines.
                if (dane.TransactionType != PaymentTerminalDesktop.Models.TransactionType.Reversal)
                {
                    if (dane.CVMValue >= 16) //	PIN Verified by Offline PIN
                    {
                        if (!String.IsNullOrEmpty(dane.TekstZgodnosciPIN))
                        {
                            this.AddFormattedFormLine(200, "&c" + dane.TekstZgodnosciPIN);
                        }
                        else
                        {
                            if (dane.DCC == true)
                            {
                                this.AddFormLine(200, 239);
                            }
                            else
                            {
                                this.AddFormLine(200, 193);
                            }
                        }
                    }
                    else if (dane.CVMValue == 8 || dane.CVMValue == 12)  //OfflinePINFailed lub	Online PIN failed
                    {
                        // The lines for a failed PIN appear only on the merchant copy, when
                        // kopiaKlient is false.
                        if (kopiaKlient == false)
                        {
                            if (dane.DCC == true)
                            {
                                this.AddFormLine(200, 274);
                                this.AddFormLine(200, 240);
                            }
                            else
                            {
                                this.AddFormLine(200, 274);
                                this.AddFormLine(200, 275);
                            }
                        }
                    }
                }

                if (dane.DCC == true)
                {
                    this.AddFormLine(200, 693);
                    this.AddFormLine(200, 258, "(" + dane.ZrodloAutoryzacji + ") " + dane.KodAutoryzacji);
                }
                else
                {
                    // The client-copy heading exists only on the non-DCC layout.
                    if (kopiaKlient == true)
                    {
                        this.AddFormattedFormLine(200, "&cRACHUNEK DLA KLIENTA");
                    }
                    this.AddFormLine(200, 186, "(" + dane.ZrodloAutoryzacji + ") " + dane.KodAutoryzacji);
                }

                // Chip data lines appear only for methods "S" and "M", and each one only when its
                // value is non-empty.
                if (dane.KartaMetoda == "S" || dane.KartaMetoda == "M")
                {
                    if (!String.IsNullOrEmpty(dane.AID))
                    {
                        this.AddFormLine(200, 205, dane.AID);
                    }
                    if (!String.IsNullOrEmpty(dane.ATC))
                    {
                        this.AddFormLine(200, 209, dane.ATC);
                    }
                    if (!String.IsNullOrEmpty(dane.TCorACC))
                    {
                        this.AddFormLine(200, 206, dane.TCorACC);
                    }
                }

                // Methods "A" and "M" add a centred contactless mark, in English for DCC and in
                // Polish otherwise.
                if (dane.KartaMetoda == "A" || dane.KartaMetoda == "M")
                {
                    if (dane.DCC == true)
                    {
                        this.AddFormattedFormLine(200, "&cCONTACTLESS");
                    }
                    else
                    {
                        this.AddFormattedFormLine(200, "&cBEZDOTYKOWO");
                    }
                }

                if (!String.IsNullOrEmpty(dane.TekstDlaBezdotykowej))
                {
                    String tekst = dane.TekstDlaBezdotykowej.Trim();
                    String linia = "";
                    // The text is cut into 56-character pieces, each centred with "&c". For
                    // example, 130 characters print as 56, 56 and 18.
                    while (tekst.Length > 0)
                    {
                        linia = tekst.Length > 56 ? tekst.Substring(0, 56) : tekst;
                        this.AddFormattedFormLine(200, "&c" + linia);
                        tekst = tekst.Length > 56 ? tekst.Substring(56, tekst.Length - 56) : "";
                    }
                }
            }
            // The date and time line is added on every path, accepted or refused, just before the
            // form ends.
            this.AddFormLine(200, 576, dane.Data, dane.Godzina);

            cmd = new PosnetCommand(Encoding);
            cmd.Id = "formend";
            cmd.Params.Add(new PosnetParameter("fn", 200));
            ans = SendCommand(cmd);
            if (ans.IsError())
            {
                throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "DrukujPotwierdzenie");
            }
        }

        /// <summary>
        /// Adds one predefined form line. The s1 parameter is sent only when s1 is non-empty, so
        /// AddFormLine(200, 696) sends just fn and fl. An error answer throws a
        /// FiscalPrinterException.
        /// </summary>
        private bool AddFormLine(int fn, int fl, string s1 = null)
        {
            PosnetCommand cmd = new PosnetCommand(Encoding);
            cmd.Id = "formline";
            if (String.IsNullOrEmpty(s1) == false)
            {
                cmd.Params.Add(new PosnetParameter("s1", s1));
            }
            cmd.Params.Add(new PosnetParameter("fn", fn));
            cmd.Params.Add(new PosnetParameter("fl", fl));
            PosnetAnswer ans = SendCommand(cmd);
            if (ans.IsError())
            {
                throw CreateException("Nie udało się dodać linii superformatki.", cmd, ans, "DrukujPotwierdzenie");
            }
            return true;
        }

        /// <summary>
        /// Adds a free text line. s1 is always sent, and the printer interprets markers such as
        /// "&amp;c" and "&amp;b" inside it.
        /// </summary>
        private bool AddFormattedFormLine(int fn, string s1)
        {
            PosnetCommand cmd = new PosnetCommand(Encoding);
            cmd.Id = "formformattedline";
            cmd.Params.Add(new PosnetParameter("s1", s1));
            cmd.Params.Add(new PosnetParameter("fn", fn));
            PosnetAnswer ans = SendCommand(cmd);
            if (ans.IsError())
            {
                throw CreateException("Nie udało się dodać linii superformatki.", cmd, ans, "DrukujPotwierdzenie");
            }
            return true;
        }

        private bool AddFormLine(int fn, int fl, decimal s1)
        {
            // The decimal goes out as its ToString() text in the current culture.
            return AddFormLine(fn, fl, s1.ToString());
        }
        private bool AddFormLine(int fn, int fl, params string[] s1)
        {
            // Several values are joined with "\n" into one s1, so ("1", "PLN", "4.31", "EUR") is
            // sent as "1\nPLN\n4.31\nEUR".
            return AddFormLine(fn, fl, String.Join("\n", s1));
        }

        /// <summary>
        /// 56-character paper selects the wide form, numbered 201. Every other width uses the
        /// narrow form, numbered 200.
        /// </summary>
        public bool PrintLPDocument(LPDocument document)
        {
            if (LiczbaZnakowWLinii == 56)
            {
                return PrintLPDocumentWide(document);
            }
            else
            {
                return PrintLPDocumentNarrow(document);
            }
        }

        /// <summary>
        /// WYDRUKUJ FORMATKĘ ZWYKŁĄ
        /// </summary>
        private bool PrintLPDocumentNarrow(LPDocument document)
        {
            try
            {
                OpenPort();

                // Any open transaction is cancelled before the form starts, as in the other form
                // printers.
                AnulujTransakcje();

                PosnetCommand cmd;
                PosnetAnswer ans;
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "formstart";
                cmd.Params.Add(new PosnetParameter("fn", 200));
                // A non-empty Title selects a titled header and sends the title cut to 40
                // characters. An empty Title selects a plain header. A null Title throws.
                if (document.Title.Length > 0) {
                    cmd.Params.Add(new PosnetParameter("fh", 84));
                    cmd.Params.Add(new PosnetParameter("al", ParseStringOut(document.Title, 40)));
                }
                else {
                    cmd.Params.Add(new PosnetParameter("fh", 1));
                }
                ans = SendCommand(cmd);
                if (ans.IsError()) {
                    throw CreateException("Nie udało się rozpocząć superformatki.", cmd, ans, "PrintTickets");
                }

                foreach (AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLine line in document.Lines)
                {
                    switch (line.Type)
                    {
                        // An empty line is sent as a single space on a fixed line id, because a
                        // form line needs some text.
                        case LPLineType.EMPTY:
                            cmd = new PosnetCommand(Encoding);
                            cmd.Id = "formline";
                            cmd.Params.Add(new PosnetParameter("fn", 200));
                            cmd.Params.Add(new PosnetParameter("fl", 711));
                            cmd.Params.Add(new PosnetParameter("s1", "" + ' '));
                            ans = SendCommand(cmd);
                            if (ans.IsError())
                            {
                                throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                            }
                            break;
                        case LPLineType.TEXT:
                            // The wrapped lines are built once and enumerated twice: first for
                            // logging with their lengths, then for sending.
                            IEnumerable<String> printLines = getLineTexts(line);
                            foreach (String text in printLines)
                            {
                                LogujZdarzenie("LINE:" + text + " " + text.Length);
                            }

                            foreach (String text in printLines)
                            {
                                Console.WriteLine("DRUK:" + text + "|");
                                cmd = new PosnetCommand(Encoding);
                                // Formatted lines go through "formformattedline" without a line
                                // id. Plain lines use "formline" with the fixed id.
                                if(line.IsFormatted)
                                    cmd.Id = "formformattedline";
                                else
                                {
                                    cmd.Id = "formline";
                                    cmd.Params.Add(new PosnetParameter("fl", 711));
                                }
                                cmd.Params.Add(new PosnetParameter("fn", 200));
                                // The cut to 40 counts attribute markers such as "&b" as
                                // characters, so a formatted line can lose visible text at its
                                // end.
                                cmd.Params.Add(new PosnetParameter("s1", ParseStringOut(text, 40)));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                }
                            }
                            break;
                        case LPLineType.BARCODE:
                            if (line.Parts.Count > 0)
                            {
                                cmd = new PosnetCommand(Encoding);
                                cmd.Id = "formbarcode";
                                cmd.Params.Add(new PosnetParameter("fn", 200));
                                cmd.Params.Add(new PosnetParameter("bc", line.Parts[0].Value));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                }
                            }
                            break;
                        case LPLineType.QR:
                            if (line.Parts.Count > 0)
                            {
                                cmd = new PosnetCommand(Encoding);
                                cmd.Id = "qrcode";
                                // QR codes from documents use fixed parameters. Ticket patterns in
                                // PrintTickets supply their own.
                                cmd.Params.Add(new PosnetParameter("px", 5));
                                cmd.Params.Add(new PosnetParameter("el", 0));
                                cmd.Params.Add(new PosnetParameter("hx", 0));
                                cmd.Params.Add(new PosnetParameter("tx", line.Parts[0].Value));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                }

                                cmd = new PosnetCommand(Encoding);
                                cmd.Id = "formbarcode2d";
                                cmd.Params.Add(new PosnetParameter("fn", 200));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                                }
                            }
                            break;
                    }
                }
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "formend";
                cmd.Params.Add(new PosnetParameter("fn", 200));
                ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                }

                return true;
            }
            catch (FiscalPrinterException ex)
            {
                throw new TicketPrinterException(ex.UserMessage, ex.DeveloperMessage, ex.PrinterDriver, ex);
            }
            catch (Exception Ex)
            {
                throw new TicketPrinterException("Błąd podczas wydruku biletów.", "Błąd w PrintTickets() Posnet", "PosnetHFFiscalPrinter", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        /// <summary>
        /// WYDRUKUJ FORMATKĘ SZEROKĄ
        /// </summary>
        private bool PrintLPDocumentWide(LPDocument document)
        {
            try
            {
                OpenPort();

                AnulujTransakcje();

                PosnetCommand cmd;
                PosnetAnswer ans;
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "formstart";
                // The wide layout uses form 201 with its own header and line ids, a 56-character
                // title limit and a 78-character text limit. Otherwise it follows the same steps
                // as the narrow layout.
                cmd.Params.Add(new PosnetParameter("fn", 201));
                if (document.Title.Length > 0)
                {
                    cmd.Params.Add(new PosnetParameter("fh", 0));
                    cmd.Params.Add(new PosnetParameter("al", ParseStringOut(document.Title, 56)));
                }
                else {
                    cmd.Params.Add(new PosnetParameter("fh", 1));
                }
                ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Nie udało się rozpocząć formatki szerokiej.", cmd, ans, "PrintTickets");
                }

                foreach (AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLine line in document.Lines)
                {
                    switch (line.Type)
                    {
                        case LPLineType.EMPTY:
                            cmd = new PosnetCommand(Encoding);
                            cmd.Id = "formline";
                            cmd.Params.Add(new PosnetParameter("fn", 201));
                            cmd.Params.Add(new PosnetParameter("fl", 0));
                            cmd.Params.Add(new PosnetParameter("s1", "" + ' '));
                            ans = SendCommand(cmd);
                            if (ans.IsError())
                            {
                                throw CreateException("Nie udało się dodać lini superformatki.", cmd, ans, "PrintTickets");
                            }
                            break;
                        case LPLineType.TEXT:
                            IEnumerable<String> printLines = getLineTexts(line);
                            foreach (String text in printLines)
                            {
                                Console.WriteLine("DRUK:" + text + "|");
                                cmd = new PosnetCommand(Encoding);
                                if(line.IsFormatted)
                                    cmd.Id = "formformattedline";
                                else
                                {
                                    cmd.Id = "formline";
                                    cmd.Params.Add(new PosnetParameter("fl", 0));
                                }
                                cmd.Params.Add(new PosnetParameter("fn", 201));
                                // Text is cut to 78 characters here, markers included, the same as
                                // in the narrow path.
                                cmd.Params.Add(new PosnetParameter("s1", ParseStringOut(text, 78)));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini formatki szerokiej.", cmd, ans, "PrintTickets");
                                }
                            }
                            break;
                        case LPLineType.BARCODE:
                            if (line.Parts.Count > 0)
                            {
                                cmd = new PosnetCommand(Encoding);
                                cmd.Id = "formbarcode";
                                cmd.Params.Add(new PosnetParameter("fn", 201));
                                cmd.Params.Add(new PosnetParameter("bc", line.Parts[0].Value));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini formatki szerokiej.", cmd, ans, "PrintTickets");
                                }
                            }
                            break;
                        case LPLineType.QR:
                            if (line.Parts.Count > 0)
                            {
                                cmd = new PosnetCommand(Encoding);
                                cmd.Id = "qrcode";
                                cmd.Params.Add(new PosnetParameter("px", 5));
                                cmd.Params.Add(new PosnetParameter("el", 0));
                                cmd.Params.Add(new PosnetParameter("hx", 0));
                                cmd.Params.Add(new PosnetParameter("tx", line.Parts[0].Value));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini formatki szerokiej.", cmd, ans, "PrintTickets");
                                }

                                cmd = new PosnetCommand(Encoding);
                                cmd.Id = "formbarcode2d";
                                cmd.Params.Add(new PosnetParameter("fn", 201));
                                ans = SendCommand(cmd);
                                if (ans.IsError())
                                {
                                    throw CreateException("Nie udało się dodać lini formatki szerokiej.", cmd, ans, "PrintTickets");
                                }
                            }
                            break;
                    }
                }
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "formend";
                cmd.Params.Add(new PosnetParameter("fn", 201));
                ans = SendCommand(cmd);
                if (ans.IsError())
                {
                    throw CreateException("Nie udało się zakończyć formatki szerokiej.", cmd, ans, "PrintTickets");
                }

                return true;
            }
            catch (FiscalPrinterException ex)
            {
                throw new TicketPrinterException(ex.UserMessage, ex.DeveloperMessage, ex.PrinterDriver, ex);
            }
            catch (Exception Ex)
            {
                throw new TicketPrinterException("Błąd podczas wydruku biletów.", "Błąd w PrintTickets() Posnet", "PosnetHFFiscalPrinter", Ex);
            }
            finally
            {
                if (ClosePortAfterOperation) ClosePort();
            }
        }

        #region PRINTER_LINE

        /// <summary>
        /// Large or bold text has half the line minus one: 19 characters on 40-character paper and
        /// 27 on 56. Regular text has the width minus 2: 38 or 54.
        /// </summary>
        public int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false)
        {
            if (fontSizeType == LPFontSizeType.LARGE || bold == true)
            {
                return LiczbaZnakowWLinii / 2 - 1;
            }
            else
            {
                return LiczbaZnakowWLinii - 2;
            }
        }

        /// <summary>
        /// Turns one document line of parts into printable strings that fit the line width. Parts
        /// are wrapped in their attribute markers, aligned and padded. A new string starts whenever
        /// the next part would overflow.
        /// </summary>
        public IEnumerable<String> getLineTexts(LPLine lpline)
        {
            Console.Write("Parsowanie linii");
            List<String> ret = new List<String>();
            String line = String.Empty;
            int actualLineWidth = getLintWidth(lpline.FontSizeEffective, lpline.FontSizeTypeEffective, lpline.BoldEffective);
            // Padding reduces the usable width. For example, regular text on 40-character paper
            // with padding 1 and 1 gives 38 - 2 = 36, and the padding spaces are added back around
            // each finished string.
            actualLineWidth = actualLineWidth - lpline.PaddingLeft - lpline.PaddingRight;
            String paddingLeftStr = "".PadLeft(lpline.PaddingLeft);
            String paddingRightStr = "".PadLeft(lpline.PaddingRight);
            int counter = 0;
            // Each part gets its own markers ("&b" bold, "&h" large, "&i" italic, "&u" underline,
            // "&N" negative), written both before and after its text.
            foreach (LPLinePart linePart in lpline.Parts)
            {
                String attributes = String.Empty;
                if (linePart.BoldEffective)
                {
                    attributes += "&b";
                }
                if (linePart.FontSizeTypeEffective == LPFontSizeType.LARGE)
                {
                    attributes += "&h";
                }
                if (linePart.ItalicEffective)
                {
                    attributes += "&i";
                }
                if (linePart.UnderlineEffective)
                {
                    attributes += "&u";
                }
                if (linePart.NegativeEffective)
                {
                    attributes += "&N";
                }

                if (line.Length > 0)
                {
                    line += " ";
                }
                // A part that would overflow the current string flushes it first, unless the
                // string is still empty. counter carries extra width taken by bold text.
                if (linePart.Value.Length + line.Length + counter > actualLineWidth && line.Length > 0)
                {
                    ret.Add(paddingLeftStr + line + paddingRightStr);
                    counter = 0;
                    line = String.Empty;
                }

                foreach (String partPart in linePart.Value.SplitByLen(actualLineWidth))
                {
                    // The overflow test uses the whole part's length, doubled for bold, rather
                    // than the length of the current piece.
                    int valLen = linePart.Value.Length;
                    if (linePart.BoldEffective)
                    {
                        valLen = valLen * 2;
                    }
                    if (line.Length > 0 && line.Last() != ' ')
                    {
                        line += " ";
                    }

                    if (valLen + line.Length + counter > actualLineWidth && line.Length > 0)
                    {
                        ret.Add(paddingLeftStr + line + paddingRightStr);
                        counter = 0;
                        line = String.Empty;
                    }

                    // Trace: with width 38, "Suma:" left and then "12,50" right gives "Suma: " and
                    // then "12,50" padded left to 38 - 6 = 32 characters. The result is one
                    // 38-character string.
                    switch (linePart.AlignEffective)
                    {
                        case LPAlignment.RIGHT:
                            if (linePart.BoldEffective)
                                counter += partPart.Length;
                            line = line + attributes + partPart.PadLeft(actualLineWidth - (line.Length + counter)) + attributes;
                            break;
                        case LPAlignment.LEFT:
                        case LPAlignment.DEFAULT:
                            if (linePart.BoldEffective)
                                counter += partPart.Length;
                            line = line + attributes + partPart + attributes;
                            break;
                        case LPAlignment.CENTER:
                            if (linePart.BoldEffective)
                                counter += partPart.Length;
                            // Formatted lines are centred by the printer through the "&c" marker.
                            // Plain lines are padded on both sides to the remaining width.
                            if (lpline.IsFormatted == true)
                            {
                                attributes += "&c";
                                line = line + attributes + partPart + attributes;
                            }
                            else
                            {
                                line += partPart.PadBoth(actualLineWidth - line.Length);
                            }
                            break;
                    }
                }
            }

            // A string still being built is added at the end, so a line with parts always yields
            // at least one string. A line with no parts yields none.
            if (line.Length > 0)
            {
                ret.Add(paddingLeftStr + line + paddingRightStr);
            }

            return ret;
        }

        #endregion PRINTER_LINE
    }
}
