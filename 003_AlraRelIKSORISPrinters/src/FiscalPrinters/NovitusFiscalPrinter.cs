/*
 * Drives a fiscal printer over a serial port with a text protocol in which each command is a
 * semicolon-joined parameter list, a command id and a text part. SendMessage frames that text
 * between ESC P and ESC \ with a two-digit hex XOR checksum. Every command method only writes its
 * frame; the caller then either reads the reply up to ESC \ or calls GetErrorCode, which asks for
 * the one-byte ENQ status and the long error reply and falls back to the DLE status on a read
 * timeout. Receipt printing first checks that the printer is online and cancels any open
 * transaction, then sends the header ($h), one $l frame per item, one $b frame per payment, the
 * closing $y and two $z lines. All methods share the single Port field, which OpenPort opens
 * lazily, and the model check for receipts with a NIP is cached in IsParagonNIP after its first
 * run.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Collections.Generic;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using System.Linq;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// One instance owns one serial connection, and its methods are not written to run at the same
    /// time: each of them discards the input buffer and reads replies from the shared Port.
    /// </summary>
    public class NovitusFiscalPrinter : IPrinter, IFiscalPrinter, IFiscalPrintable, IFiscalPrinterRaportDobowyExtension, IFiscalPrinterRaportMiesiecznyExtension, IFiscalPrinterParagonNIPExtension, IFiscalPrinterWartoscTotalizerowExtension
    {
        #region Wlasciwosci publiczne

        tCASH_REGISTER_STATUS status = new tCASH_REGISTER_STATUS();
        tCASH_REGISTER_STATUS2 status2 = new tCASH_REGISTER_STATUS2();
        /// <summary>
        /// Set to true when PortName is assigned and set back to false when OpenPort fails to open
        /// the port.
        /// </summary>
        private bool _IsSet = false;
        string _Name;
        string _PortName;
        bool _ClosePortAfterOperation;
        /// <summary>
        /// Shared by every method. OpenPort replaces it with a newly configured instance on each
        /// open, so a reference held elsewhere may point to an old, closed port.
        /// </summary>
        SerialPort Port;
        /// <summary>
        /// Value in milliseconds, used as the port's ReadTimeout. It bounds every ReadByte and
        /// ReadTo call in this class, and GetErrorCode turns a timeout into a DLE status check.
        /// </summary>
        int SHORT_READ_TIMEOUT = 4000;
        private int LONG_READ_TIMEOUT = 300000;

        #endregion Wlasciwosci publiczne

        public NovitusFiscalPrinter()
        {
            // Created unopened so that the IsOpen checks in SendMessage and GetErrorCode never
            // meet a null port before the first OpenPort.
            Port = new SerialPort();
        }


        #region IPrinter Members

        public string Symbol { get { return _Symbol; } set { _Symbol = value; } }

        public bool IsSet
        {
            get { return _IsSet; }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        #endregion


        #region Const const

        /// <summary>
        /// A status byte is accepted only when its masked high bits equal the signature. For
        /// example 0x66 &amp; 0xF0 = 0x60 passes the ENQ check, and 0x74 &amp; 0xF8 = 0x70 passes
        /// the DLE check.
        /// </summary>
        private const int ENQ_RESP_MASK = 0xF0;
        private const int ENQ_RESP_SIGNATURE = 0x60;
        private const int DLE_RESP_MASK = 0xF8;
        private const int DLE_RESP_SIGNATURE = 0x70;
        /// <summary>
        /// The negative codes are produced by this class itself, which keeps them apart from the
        /// positive codes read from the printer's long error reply. ParseErrorCode maps both kinds
        /// to text.
        /// </summary>
        private const int ERR_FMT_ENQ = -52;
        private const int ERR_FMT_DLE = -53;
        private const int BRAK_PAPIERU_LUB_AKUMULATOR = -54;
        private const int STAN_OFFLINE = -55;
        private const int BLAD_MECH_STER = -56;
        private const int NO_ERROR = 0;
        private const int NIE_ROZPOZNANO_KOMENDY = -57;
        private const string ENQ = "\x05";
        private const string DLE = "\x10";
        private const string BEL = "\x07";
        private const string CAN = "\x18";
        /// <summary>
        /// ESC_P and ST open and close every packet built by SendMessage and SendMessageNoCheckSum.
        /// </summary>
        private const string ESC_P = "\x1BP";
        private const string ESC = "\x1B";
        private const string ST = "\x1B\\";
        private const string CR = "\r";
        /// <summary>
        /// Already framed with ESC P and ESC \ and without checksum digits. GetLongError writes it
        /// as it is.
        /// </summary>
        private const string LBFSTRQ = "\x1BP#s\x1B\\";

        /// <summary>
        /// Filled by GetENQ from the low four bits of the ENQ reply: 8 sets FSK, 4 sets CMD, 2 sets
        /// PAR and 1 sets TRF. CMD tells GetErrorCode that the last command succeeded, and PAR
        /// tells the receipt code that a transaction is open.
        /// </summary>
        public struct tCASH_REGISTER_STATUS
        {
            public bool FSK;
            public bool CMD;
            public bool PAR;
            public bool TRF;
        }
        /// <summary>
        /// Filled by GetDLE from the low three bits of the DLE reply: 4 sets ONL, 2 sets PE_AKK and
        /// 1 sets ERR.
        /// </summary>
        public struct tCASH_REGISTER_STATUS2
        {
            public bool ONL;
            public bool PE_AKK;
            public bool ERR;
        }
        #endregion


        string _Symbol = "Novitus";

        #region IPrinter Members


        public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;

        #endregion

        #region IFiscalPrinter Members

        public FiscalPrinterModel Model { get; set; }

        /// <summary>
        /// Assigning a port name is what makes IsSet true. The name is only applied on the next
        /// OpenPort that actually opens the port.
        /// </summary>
        public string PortName
        {
            get
            {
                return _PortName;
            }
            set
            {
                _PortName = value;
                _IsSet = true;
            }
        }


        public bool ClosePortAfterOperation
        {
            get
            {
                return _ClosePortAfterOperation;
            }
            set
            {
            }
        }

        int _BaudRate = 9600;
        /// <summary>
        /// Read only inside OpenPort when a new port is built. A change while the port is open
        /// takes effect only after ClosePort and a new OpenPort.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return _BaudRate;
            }
            set
            {
                _BaudRate = value;
            }
        }

        #region Lista drukarek z NIP


        /// <summary>
        /// Compared case-insensitively by IsParagonNIPEnabled with the model name read from the
        /// device. Entries that appear twice do no harm, because only Contains is used.
        /// </summary>
        public List<string> DrukarkiZNip = new List<string> {
         "SOLEO E PLUS", "DELIO PRIME E", "DELIO E", "VAGA TAXI", "MAŁA PLUS E", "LUPO E", "DELIO APTEKA E",
         "HD E", "BONO E", "PS 4000 E", "NANO E", "VEGA TAXI", "VEGA CEZAR", "VEGA TX", "DEON E",
         "BONO E", "BONO APTEKA E", "SENTO LAN E", "HD E APTEKA", "SENTO E", "MAŁA PLUS", "MAŁA PLUS E",
         "DELIO PRIME E", "NEXT", "SOLEO LAN E", "TAXI E", "SENTO L AN E +", "DEON LAN E", "BONO LAN E",
         "MAŁA ONLINE", "SENTO ONLINE", "NANO ONLINE", "HD ONLINE", "NOVITUS HD ONLINE", "NOVITUS HD II online",
         "NOVITUS HD II ONLINE", "BONO ONLINE", "NEXT ONLINE", "DEON ONLINE"
                                      };
        #endregion

        /// <summary>
        /// Returns 0 at once when the port is already open. Otherwise it configures and opens a new
        /// port and sends the error-type command. Any failure clears IsSet and is rethrown wrapped
        /// in a FiscalPrinterException.
        /// </summary>
        public int OpenPort()
        {
            if (Port == null)
            {
                Port = new SerialPort();
            }

            if (Port.IsOpen)
            {
                return 0;
            }

            try
            {
                // A fresh instance is built so that the settings below are the only ones in effect
                // on the opened port.
                Port = new SerialPort();
                Port.PortName = PortName;
                Port.BaudRate = BaudRate;

                Port.Parity = Parity.None;
                Port.StopBits = StopBits.One;
                Port.ReadTimeout = SHORT_READ_TIMEOUT;
                Port.RtsEnable = true;
                Port.DtrEnable = true;

                // XOn/XOff flow control is used, with RTS and DTR held high as set above.
                Port.Handshake = Handshake.XOnXOff;


                Port.Open();

                // Sent right after opening and before any other command. The port is already open
                // at this point, so the call into SendMessage does not re-enter OpenPort. The
                // reply to this command is not read.
                SetErrorType(1);

                return 0;
            }
            catch (Exception ex)
            {
                _IsSet = false;

                throw CreateException("Błąd podczas otwierania portu :" + PortName, "Błąd podczas otwierania portu :" + PortName, ex);
            }

        }

        public void Init()
        {
        }

        /// <summary>
        /// Returns 0 without doing anything when there is no port or it is already closed. Only a
        /// failing Close throws.
        /// </summary>
        public int ClosePort()
        {
            if (Port == null)
            {
                return 0;
            }

            if (!Port.IsOpen)
            {
                return 0;
            }
            try
            {
                Port.Close();

                return 0;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas zamykania portu :" + PortName, "Błąd podczas zamykania portu :" + PortName, ex);
            }
        }

        #region Czas w drukarkce

        /// <summary>
        /// Sends the two-digit year, then month, day, hour, minute and second, separated by ';',
        /// ahead of "$c". Integers go out without zero padding, so a month of 3 is sent as "3".
        /// </summary>
        public void UstawCzas(DateTime newDate)
        {
            OpenPort();
            List<object> parameters = new List<object>();
            parameters.Add(newDate.ToString("yy"));
            parameters.Add(newDate.Month);
            parameters.Add(newDate.Day);
            parameters.Add(newDate.Hour);
            parameters.Add(newDate.Minute);
            parameters.Add(newDate.Second);

            ExecuteCommand(parameters.ToArray(), "$c", "");

            // The command itself returns nothing. Success is known only from the status query that
            // follows it.
            int error = GetErrorCode();

            if (error != 0)
            {
                throw new FiscalPrinterException("Nie udało się przestawić czasu w drukarce fiskalnej." + ParseErrorCode(error), "Błąd:" + error.ToString(), "Innova");
            }
        }

        /// <summary>
        /// Sends "0#c" and reads the reply up to ESC \. It keeps the text after the first 'C', cuts
        /// it before the last '0' and splits it on ';'. The first five fields become year (plus
        /// 2000), month, day, hour and minute, and seconds are always 0.
        /// </summary>
        public DateTime PobierzCzas()
        {
            try
            {
                OpenPort();

                List<object> parameters = new List<object>();

                parameters.Add(0);
                ExecuteCommand(parameters.ToArray(), "#c", "");
                // Blocks until ESC \ arrives or the short read timeout passes. A timeout is
                // reported below as the printer not answering.
                string input = Port.ReadTo("\x1b\\");
                input = input.Substring(input.IndexOf("C") + 1);
                input = input.Substring(0, input.LastIndexOf("0"));

                string[] inputArray = input.Split(';');

                int year = 2000 + int.Parse(inputArray[0]);
                int month = int.Parse(inputArray[1]);
                int day = int.Parse(inputArray[2]);
                int hour = int.Parse(inputArray[3]);
                int minute = int.Parse(inputArray[4]);

                return new DateTime(year, month, day, hour, minute, 0);
            }
            catch (FiscalPrinterException ex) { throw ex; }

            catch (System.TimeoutException ex)
            {
                throw CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji PobierzCzas", ex);
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji PobierzCzas", ex);
            }

        }

        #endregion

        #endregion

        #region Protected methods
        /// <summary>
        /// Prints a receipt without a NIP line. It is the same path as DrukujZNIP with Nip left
        /// null.
        /// </summary>
        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty);
        }

        /// <summary>
        /// Returns true once the closing steps end with 0 or with the paper/battery code. Every
        /// other outcome throws a FiscalPrinterException, and any other exception is wrapped as
        /// one.
        /// </summary>
        private bool DrukujParagon(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string Nip = null)
        {
            try
            {
                LogujZdarzenie($"Wydruk paragonu nr {numerSystemowy}, kodkreskowy:{kodKreskowy}, kasa:{kasa},kasjer:{kasjer},suma:{suma}");

                int errorCode = 0;

                // More than 80 items are refused before the port is touched.
                if (pozycje.Count > 80)
                {
                    throw CreateException("Nie można wydrukować paragonu z większą liczbą pozycji niż 40. Skontaktuj się z producentem",
                        "Za dużo pozycji zostało przekazanych do drukowania");
                }

                OpenPort();
                try
                {
                    // The DLE status is read first, so an offline printer fails fast before any
                    // transaction command is sent.
                    if (!GetDLE().ONL)
                    {
                        throw CreateException("Drukarka w trybie offline", "Drukarka w trybie offline");
                    }
                }
                catch (System.TimeoutException)
                {
                    throw CreateException("Drukarka fiskalna nie odpowiada", "Drukarka fiskalna nie odpowiada");
                }
                // A transaction left open (PAR) is cancelled before a new one starts. When the
                // cancel fails, the else branch throws the cancel error.
                if (GetENQ().PAR)
                {
                    errorCode = AnulowanieTransakcji();
                }
                if (errorCode == 0)
                {
                    List<string> dodatkoweInfo = new List<string>();
                    // The extra description list is always empty here, so the header carries only
                    // the NIP line when Nip is given.
                    errorCode = PoczątekTransakcji(pozycje.Count, dodatkoweInfo, Nip);


                    // The header counts as accepted only when the status reads 0 and the printer
                    // then also reports an open transaction (PAR).
                    if (errorCode == 0 && GetENQ().PAR)
                    {
                        #region Sprzedaz :)
                        int numer = 1;
                        foreach (IPozycjaParagonu pozycja in pozycje)
                        {
                            // Names of 40 characters or more are cut to 39. A 40-character name
                            // loses one character, while a 39-character name is kept whole.
                            string nazwa = (pozycja.NazwaTowaru.Length >= 40) ? pozycja.NazwaTowaru.Substring(0, 39) : pozycja.NazwaTowaru;

                            // The VAT letter must be exactly one of A to H. Only its first
                            // character is passed on.
                            if (pozycja.PTU != "A" && pozycja.PTU != "B" && pozycja.PTU != "C" && pozycja.PTU != "D" && pozycja.PTU != "E" && pozycja.PTU != "F" && pozycja.PTU != "G" && pozycja.PTU != "H")
                            {
                                throw CreateException("Błąd podczas wydruku paragonu - brak przypisanej litery dla stawki VAT", "Błąd podczas wydruku paragonu - brak przypisanej litery dla stawki VAT");
                            }

                            // 0 means no discount, 3 an amount discount and 1 a percent discount.
                            // When both values are positive the percent check runs last, so 1
                            // wins. NowaLinia itself picks the line kind from the discount value
                            // passed as rabat (WartoscPrzedRabatem - Wartosc); for example 10.00 -
                            // 8.50 gives 1.50, which makes a discount line.
                            int rabatTyp = 0;
                            if (pozycja.Rabat)
                            {
                                if (pozycja.RabatKwota > 0)
                                    rabatTyp = 3;
                                if (pozycja.RabatProcent > 0)
                                    rabatTyp = 1;
                            }
                            errorCode = NowaLinia(numer++, rabatTyp, 0, nazwa, pozycja.Ilosc, pozycja.PTU[0], pozycja.WartoscPrzedRabatem, pozycja.CenaPrzedRabatem,
                                                pozycja.WartoscPrzedRabatem - pozycja.Wartosc, pozycja.RabatNazwa, pozycja.OpisTowaru);

                            // At the first line the printer rejects, the transaction is cancelled
                            // and the loop stops. The nonzero errorCode then reaches the throw
                            // below.
                            if (errorCode != 0)
                            {
                                AnulowanieTransakcji();
                                break;
                            }

                        }
                        #endregion

                        #region zatwierdzanie

                        // The closing is attempted only while the printer still reports the
                        // transaction as open.
                        if (errorCode == 0 && GetENQ().PAR)
                        {
                            errorCode = ZawierdzenieTransakcji2(numerSystemowy, kodKreskowy, kasa, kasjer, 0, suma, 0, 0, 0, formaPlatnosci, wplaty);
                        }

                        // The paper/battery code is not treated as a failure, so the receipt is
                        // reported as printed. For other errors a cancel is attempted only when
                        // the printer is online and still has the transaction open.
                        if (errorCode != 0 && errorCode != BRAK_PAPIERU_LUB_AKUMULATOR)
                        {
                            if (GetDLE().ONL)
                            {
                                if (GetENQ().PAR)
                                {
                                    AnulowanieTransakcji();
                                }
                            }

                            throw new FiscalPrinterException(ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
                        }
                        #endregion
                        return true;
                    }
                    else
                    {
                        // Reached when the header returned an error or the printer did not report
                        // an open transaction after it.
                        LogujZdarzenie("Nie udało się rozpocząć transakcji : errorcode= " + errorCode.ToString());
                        throw new FiscalPrinterException("Nie udało się rozpocząć transakcji", "", "");
                    }
                }
                else
                {
                    // Reached only when cancelling a leftover open transaction failed. The code
                    // from that cancel is reported.
                    throw new FiscalPrinterException(ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
                }
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas wydruku paragonu", "Nieznany błąd podczas wydruku paragonu", ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Sends "0$i" and returns the raw reply text without the ESC \ terminator. SendMessage
        /// opens the port when it is closed.
        /// </summary>
        public string OdczytajDaneUrzadzenia()
        {
            List<object> parameters = new List<object>();
            parameters.Add(0);   // finansowe
            string s = "";
            ExecuteCommand(parameters.ToArray(), "$i", s);

            return Port.ReadTo("\x1b\\");
        }

        /// <summary>
        /// Opens the port, sends the drawer command and turns any nonzero status into a
        /// FiscalPrinterException. It returns true only on success.
        /// </summary>
        public bool OtworzSzuflade()
        {
            try
            {
                OpenPort();

                int error = OtwarcieSzuflady();
                if (error != 0)
                {
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Innova");
                }
                return true;
            }
            catch (FiscalPrinterException) { throw; }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas otwierania szuflady", "Błąd podczas otwierania szuflady", ex);
            }
        }

        #region Totalizery

        /// <summary>
        /// Sends "#s" with no parameters and keeps the reply between its first and last '/'. With n
        /// = (fields - 3) / 2, it sums fields n+1 through 2n+1. For example, 19 fields give n = 8
        /// and fields 9 to 17 are summed.
        /// </summary>
        public decimal GetWartoscTotalizerow()
        {
            try
            {
                var parameters = new List<object>();
                ExecuteCommand(parameters.ToArray(), "#s", "");
                var status = Port.ReadTo("\x1b\\");
                status = status.Substring(status.IndexOf("/") + 1);
                status = status.Substring(0, status.LastIndexOf("/"));
                string[] report = status.Split('/');

                int numberOfTaxGroups = (report.Length - 1 - 1 - 1) / 2;
                decimal totalPrintedSalesValue = 0;
                for (int i = numberOfTaxGroups + 1; i <= 2 * numberOfTaxGroups + 1; i++)
                {
                    // decimal.Parse uses the current culture, and the reply's '.' is turned into
                    // ',' before parsing. The reading therefore assumes a culture whose decimal
                    // separator is a comma.
                    totalPrintedSalesValue += decimal.Parse(report[i].Replace('.', ','));
                }
                // The sum is scaled by 100, so a total of 123.45 is returned as 12345.
                return totalPrintedSalesValue * 100;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas pobierania wartości totalizerów ", "Błąd podczas pobierania wartości totalizerów", ex);
            }
        }

        #endregion

        /// <summary>
        /// Uses the framing without checksum. It takes the text after the first 'R', splits it on
        /// '/', keeps the first field as the type and the integer part before '.' of the second
        /// field as the version, so " 3.10" gives 3. Any parsing failure returns type "" and
        /// version 1. A read timeout happens before the try block and is not caught here.
        /// </summary>
        public NovitusWersja PobierzWersje()
        {
            List<object> parameters = new List<object>();
            ExecuteCommandNoCheckSum(parameters.ToArray(), "#v", "");
            string status = Port.ReadTo("\x1b\\");
            status = status.Substring(status.IndexOf("R") + 1);
            try
            {
                string[] returnData = status.Split(new char[] { '/' });
                string typ = returnData[0];
                string wersja = returnData[1].Trim();
                NovitusWersja wersjaN = new NovitusWersja();
                wersjaN.typ = typ;
                wersjaN.wersja = Int32.Parse(wersja.Substring(0, wersja.IndexOf(".")));
                return wersjaN;
            }
            catch (Exception ex)
            {
                NovitusWersja wersjaN = new NovitusWersja();
                wersjaN.typ = "";
                wersjaN.wersja = 1;
                return wersjaN;
            }

        }
    

    #endregion

    #region Raport dobowy

    /// <summary>
    /// Always true, so callers may always request the daily report.
    /// </summary>
    public bool IsRaportDobowy
        {
            get { return true; }
        }

        /// <summary>
        /// Sends "0#r" and reports a nonzero status as a FiscalPrinterException. Other failures are
        /// wrapped.
        /// </summary>
        public void RaportDobowy(DateTime? data = null)
        {
            try
            {
                OpenPort();
                List<object> parameters = new List<object>();
                parameters.Add(0); //zerowanie: 0 - bez zerowania
                ExecuteCommand(parameters.ToArray(), "#r", "");
                int error = GetErrorCode();
                if (error != 0)
                {
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Innova");
                }
            }
            catch (FiscalPrinterException) { throw; }

            catch (Exception ex)
            {
                throw CreateException("Błąd podczas raportu dobowego", "Błąd podczas raportu dobowego", ex);
            }
        }

        #endregion

        #region Raport miesięczny

        /// <summary>
        /// The same date is sent as both start and end (two-digit year, month, day each time),
        /// followed by 7 for a summary only or 6 for the full report. The frame has the form
        /// "yy;M;d;yy;M;d;7#o".
        /// </summary>
        public void RaportMiesieczny(DateTime data, bool tylko_podsumowanie)
        {
            try
            {
                OpenPort();
                List<object> parameters = new List<object>();

                parameters.Add(data.ToString("yy")); // Rok
                parameters.Add(data.Month); // Miesiąc
                parameters.Add(data.Day); // MiesZ

                parameters.Add(data.ToString("yy")); // Rok
                parameters.Add(data.Month); // Miesiąc
                parameters.Add(data.Day); // MiesZ

                if (tylko_podsumowanie)
                {
                    parameters.Add(7); // RaodzajW
                }
                else
                {
                    parameters.Add(6); // RaodzajW
                }

                ExecuteCommand(parameters.ToArray(), "#o", "");
                int error = GetErrorCode();
                if (error != 0)
                {
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Innova");
                }
            }
            catch (FiscalPrinterException) { throw; }

            catch (Exception ex)
            {
                throw CreateException("Błąd podczas raportu miesięcznego", "Błąd podczas raportu miesięcznego", ex);
            }
        }
        #endregion

        #region Independent methods

        /// <summary>
        /// A null list throws before anything is sent. With 3 items, no extra lines and NIP "X" the
        /// frame is "3;0;0;1$hX\r", and without a NIP it is "3;0$h". Each extra line and the NIP
        /// line end with CR, and the NIP line comes last.
        /// </summary>
        protected int PoczątekTransakcji(int iloscPozycji, List<string> dodatkoweLinie, string NIP)
        {
            if (dodatkoweLinie == null)
            {
                throw new NullReferenceException();
            }

            List<object> parameters = new List<object>();
            parameters.Add(iloscPozycji);   // ilość pozycji
            parameters.Add(dodatkoweLinie.Count); // ilość linii opisu transakcji


            if (NIP != null)
            {
                parameters.Add(0); // debug i drukowaćKodKrealowy
                parameters.Add(1); //gdy 1 - drukuj NIP (przy okazji inne typy linii powoduja blad 15
            }
            string linie = "";
            foreach (string s in dodatkoweLinie)
            {
                linie += s + CR;
            }

            if (NIP != null)
            {
                linie += NIP + CR;
            }


            ExecuteCommand(parameters.ToArray(), "$h", linie);

            return GetErrorCode();
        }


        /// <summary>
        /// Builds "n;kind;[16;]1$l" followed by name CR, quantity CR, then "ptu/price/gross/". A
        /// discount adds "amount/description" and CR, and the item description follows with a
        /// closing CR. A line with no discount, name "Bread", quantity 2, VAT A, price 3.5 and
        /// gross 7 produces "1;0;0;1$lBread\r2\rA/3.50/7.00/\r".
        /// </summary>
        protected int NowaLinia(int numerLinii, int rodzajRabatu, int idOpisuRabatu, string nazwa, decimal ilosc, char ptu, decimal brutto, decimal cena, decimal rabat, string opisRabatu, string opisTowaru)
        {

            List<object> parameters = new List<object>();

            System.Globalization.NumberFormatInfo dd = new System.Globalization.NumberFormatInfo();

            // Prints at most four decimals and drops trailing zeros, so 1.5 becomes "1.5" and 2
            // becomes "2". Any decimal comma is turned into '.'.
            string iloscString = ilosc.ToString("#########0.####").Replace(",", ".");

            parameters.Add(numerLinii);   			// numer linii
            if (rabat > 0)
            {
                parameters.Add(1); 						// 1 (rabt) - rodzaj linii
                // A null description also differs from "", so it adds the 16 parameter as well.
                if (opisRabatu != "")
                {
                    parameters.Add(16);  				// 10 dla text message 
                }
            }
            else
            {
                parameters.Add(0); 						// 0 (nabt) - rodzaj linii
                parameters.Add(0);  					// 10 dla text message 
            }
            parameters.Add(1);						// liczba ramek rabatowych
            string paramString = "";

            // Amounts are formatted with two decimals and any comma is replaced by '.', so the
            // printer always receives dot-separated values.
            paramString = nazwa + CR + iloscString + CR + ptu + "/" + cena.ToString("F2").Replace(",", ".") + "/" + brutto.ToString("F2").Replace(",", ".") + "/";

            if (rabat > 0)
            {
                paramString += rabat.ToString("F2").Replace(",", ".") + "/" + opisRabatu + "\r";
            }

            // The description (empty when null) is appended and ends with CR.
            paramString += ((opisTowaru != null) ? opisTowaru : "") + CR;

            ExecuteCommand(parameters.ToArray(), "$l", paramString);

            return GetErrorCode();
        }


        /// <summary>
        /// Returns the first status other than 0 or the paper/battery code, or the status of the
        /// last step. Payments, the closing, the system number line and the final line are sent in
        /// that order, and each step is skipped once an earlier one has returned.
        /// </summary>
        protected int ZawierdzenieTransakcji2(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal wplataKwota, decimal total, int idRodzajuRabatu, decimal rabatProc, decimal rabatKwota, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            string param = "";

            int error = 0;

            #region Forma Platnosci
            {
                List<object> parameters = new List<object>();
                parameters.Add(1); // ilość form płatności

                switch (formaPlatnosci.TypNaParagonie)
                {
                    case FiscalFormyPlatnosci.GOTOWKA:
                        parameters.Add(0);
                        break;
                    case FiscalFormyPlatnosci.KARTA:
                        parameters.Add(1);
                        break;
                    case FiscalFormyPlatnosci.PRZELEW:
                        parameters.Add(5);
                        break;
                    case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                        parameters.Add(6);
                        break;
                    default:
                        parameters.Add(6);
                        break;
                }

                if (error == 0)
                {
                    error = GetErrorCode();
                }

                if (error != 0 && error != BRAK_PAPIERU_LUB_AKUMULATOR)
                {
                    return error;
                }
            }
            #endregion

            #region Suma wplaty

            decimal wpl = 0;

            // One "$b" frame is sent per payment. A cash payment of 50 goes out as "1;0$b50.00/
            // \r". Transfer-paid and unknown kinds use code 4 with a label, and an unknown kind's
            // label is its name cut to 16 characters.
            foreach (var wplata in wplaty)
            {
                List<object> parameters = new List<object>();
                parameters.Add(1); // ilość form płatności

                string nazwa = "";

                switch (wplata.FormaPlatnosci.TypNaParagonie)
                {
                    case FiscalFormyPlatnosci.GOTOWKA:
                        parameters.Add(0);
                        nazwa = " ";
                        break;
                    case FiscalFormyPlatnosci.KARTA:
                        parameters.Add(1);
                        nazwa = " ";
                        break;
                    case FiscalFormyPlatnosci.PRZELEW:
                        parameters.Add(5);
                        nazwa = " ";
                        break;
                    case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                        parameters.Add(4);
                        nazwa = "ZAP.PRZELEWEM";
                        break;
                    default:
                        parameters.Add(4);
                        nazwa = wplata.FormaPlatnosci.Nazwa.Substring(0, Math.Min(wplata.FormaPlatnosci.Nazwa.Length, 16));
                        break;
                }


                var w = wplata.Przyjeto;
                param = w.ToString("F2").Replace(",", ".") + "/" + nazwa + "\r";
                ExecuteCommand(parameters.ToArray(), "$b", param);

                error = GetErrorCode();

                // The paper/battery code lets the loop continue, so such a payment is still added
                // to the paid total.
                if (error != 0 && error != BRAK_PAPIERU_LUB_AKUMULATOR)
                {
                    return error;
                }

                // Only payments the printer accepted (or flagged only for paper/battery) are
                // summed. The sum is the paid amount sent in the closing.
                wpl += w;
            }

            #endregion

            #region Zatwierdzenie/Potwierdzenie transakcji
            {
                // Sends "$y" with fixed flags and the discount kind. The text is the register CR,
                // cashier CR, "#" plus barcode CR, then "total/0/discount/paid/0/". A total of
                // 57.5 with 60 paid and no discount ends in "57.50/0/0/60.00/0/".
                List<object> parameters = new List<object>();
                parameters.Add(0);  					// liczba zarezerwowana (0) R0
                parameters.Add(3); // flaga transakcji (3): 1 drukowany kod kresk, 3 drukowany kod kresk rabatu
                parameters.Add(1);		// zawsze jest formatka
                parameters.Add(0);						// 0=Nie wyświetlaj komunikatu wewnętrznego po operacji transakcji 
                parameters.Add(idRodzajuRabatu);						// rodzaj rabatu, 0 rabat kwotowy 1, rabat procentowy 1                                
                parameters.Add(0);						// zawsze 0
                parameters.Add(0);						// nadie sie do naliczania zaokraglenia
                parameters.Add(1);						// 	żądanie zrzutu RAW obrazu faktury VAT na ekran

                parameters.Add(0);
                parameters.Add(0);
                parameters.Add(1);						// numer sekw. przekazania informacji o op. finanosowej 0 - ostatnia, 1 pierwsza, 2 kolejna
                decimal rabat = 0;

                // Kind 3 sends the amount and kind 1 the percent, and any other kind sends 0.
                // DrukujParagon always passes kind 0. This value is written with plain ToString,
                // unlike the F2 amounts.
                if (idRodzajuRabatu == 3)
                {
                    rabat = rabatKwota;
                }
                else if (idRodzajuRabatu == 1)
                {
                    rabat = rabatProc;
                }
                param =
                    kasa + "\r" +
                    kasjer + "\r" +
                    "#" + kodKreskowy + "\r" +
                    total.ToString("F2").Replace(",", ".") + "/" +
                    0.ToString() + "/" +
                    rabat.ToString() + "/" +
                    wpl.ToString("F2").Replace(",", ".") + "/" +
                    0.ToString() + "/";

                ExecuteCommand(parameters.ToArray(), "$y", param);

                error = GetErrorCode();

                if (error != 0 && error != BRAK_PAPIERU_LUB_AKUMULATOR)
                {
                    return error;
                }
            }

            #endregion

            #region Numer systemowy

            {
                // Sends "20;0$z" with the system number and a CR.
                List<object> parameters = new List<object>();
                {

                    parameters.Add(20);
                    parameters.Add(0);

                    param = "";
                    param = numerSystemowy + "\r";

                    ExecuteCommand(parameters.ToArray(), "$z", param);
                }

                // When the closing step left the paper/battery code, the status is not read again
                // and that code is carried forward.
                if (error == 0)
                {
                    error = GetErrorCode();
                }

                if (error != 0 && error != BRAK_PAPIERU_LUB_AKUMULATOR)
                {
                    return error;
                }
            }

            #endregion

            #region EAN
            {
                // Sends "28;0$z" with empty text. Its status, or the carried paper/battery code,
                // becomes the method's result.
                List<object> parameters = new List<object>();
                {
                    parameters.Add(28);
                    parameters.Add(0);

                    param = "";
                    ExecuteCommand(parameters.ToArray(), "$z", param);
                }

                if (error == 0)
                {
                    error = GetErrorCode();
                }
            }

            #endregion
            return error;
        }

        /// <summary>
        /// Sends "0$e" and returns the status that follows. Callers use it both to clear a leftover
        /// transaction and to abort a failing one.
        /// </summary>
        protected int AnulowanieTransakcji()
        {
            List<object> parameters = new List<object>();
            parameters.Add(0);

            string param = "";
            ExecuteCommand(parameters.ToArray(), "$e", param);

            return GetErrorCode();
        }

        /// <summary>
        /// Sends "1$d" and returns the status that follows.
        /// </summary>
        protected int OtwarcieSzuflady()
        {
            List<object> parameters = new List<object>();
            parameters.Add(1);

            string param = "";
            ExecuteCommand(parameters.ToArray(), "$d", param);

            return GetErrorCode();
        }

        protected int DrukujBilet(string kodkreskowy, string linia1, string linia2, string linia3)
        {
            return 0;
        }
        #endregion

        #region Support .. Private methods

        /// <summary>
        /// Joins the parameters with ';' and then appends the command id and the text part. For
        /// example [3, 0], "$h", "" gives "3;0$h", and no parameters give just the id and the text.
        /// It only writes, so the caller must read the reply or the status afterwards.
        /// </summary>
        private void ExecuteCommand(object[] parameters, string idRozkazu, string stringParameters)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (Object item in parameters)
                {
                    sb.Append(item.ToString());
                    sb.Append(";");
                }
                // Drops the separator added after the last parameter. With no parameters the
                // builder is still empty and nothing is removed.
                if (sb.Length > 0 && sb[sb.Length - 1] == ';')
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(idRozkazu);
                sb.Append(stringParameters);

                StringBuilder returnedData = new StringBuilder();

                SendMessage(sb.ToString());

            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (System.TimeoutException ex)
            {
                throw CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji ExecuteCommand", ex);
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji ExecuteCommand", ex);
            }

        }

        /// <summary>
        /// Builds the same frame as ExecuteCommand but sends it without checksum digits.
        /// PobierzWersje is its only caller.
        /// </summary>
        private void ExecuteCommandNoCheckSum(object[] parameters, string idRozkazu, string stringParameters)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (Object item in parameters)
                {
                    sb.Append(item.ToString());
                    sb.Append(";");
                }
                if (sb.Length > 0 && sb[sb.Length - 1] == ';')
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(idRozkazu);
                sb.Append(stringParameters);

                StringBuilder returnedData = new StringBuilder();

                SendMessageNoCheckSum(sb.ToString());

            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (System.TimeoutException ex)
            {
                throw CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji ExecuteCommand", ex);
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji ExecuteCommand", ex);
            }

        }


        /// <summary>
        /// Logs the message and opens the port if needed. It clears unread input so stale bytes are
        /// not taken as the reply, then writes ESC P, the message, the checksum and ESC \ encoded
        /// with MazoviaEncoding.Mazovia.
        /// </summary>
        private void SendMessage(string message)
        {
            try
            {
                LogujZdarzenie(message);
                if (!Port.IsOpen)
                {
                    OpenPort();
                }


                StringBuilder returnedData = new StringBuilder();

                Port.DiscardInBuffer();

                var msg = MazoviaEncoding.Mazovia.GetBytes(message);

                // The checksum starts at 255 and is XORed with every encoded message byte,
                // excluding the framing. A single byte 0x41 gives 0xFF ^ 0x41 = 0xBE, which is
                // sent as "be".
                int checkSum = 255;

                foreach (byte b in msg)
                {
                    checkSum = (byte)(checkSum ^ b);
                }

                string packet = "";
                // Convert.ToString in base 16 gives lowercase hex without padding, so a value of
                // 0x0A comes out as "a" and is padded to "0a" below.
                string checkSBString = Convert.ToString((byte)checkSum, 16);

                if (checkSBString.Length == 0)
                {
                    checkSBString = "00";
                }
                else if (checkSBString.Length == 1)
                {
                    checkSBString = "0" + checkSBString;
                }
                packet += ESC_P + message + checkSBString + ST;

                LogujZdarzenie(packet);

                #region Trzecie podejscie :)

                var bytes = MazoviaEncoding.Mazovia.GetBytes(packet);

                Port.Write(bytes, 0, bytes.Length);


                #endregion
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (System.TimeoutException ex)
            {
                throw CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji SendMessage", ex);
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji SendMessage", ex);
            }

        }

        /// <summary>
        /// Sends ESC P, the message and ESC \ with no checksum digits between them.
        /// </summary>
        private void SendMessageNoCheckSum(string message)
        {
            try
            {
                if (!Port.IsOpen)
                {
                    OpenPort();
                }


                StringBuilder returnedData = new StringBuilder();

                Port.DiscardInBuffer();

                var msg = MazoviaEncoding.Mazovia.GetBytes(message);

                int checkSum = 255;

                foreach (byte b in msg)
                {
                    checkSum = (byte)(checkSum ^ b);
                }

                string packet = "";

                packet += ESC_P + message + ST;

                LogujZdarzenie(packet);



                #region Trzecie podejscie :)

                var bytes = MazoviaEncoding.Mazovia.GetBytes(packet);

                Port.Write(bytes, 0, bytes.Length);


                #endregion
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (System.TimeoutException ex)
            {
                throw CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji SendMessage", ex);
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji SendMessage", ex);
            }

        }

        /// <summary>
        /// Raises the log event only when a handler is attached, tagging each entry with a fixed
        /// driver label.
        /// </summary>
        private void LogujZdarzenie(string message)
        {
            if (FiscalPrinterLogEvent != null)
            {
                FiscalPrinterLogArg arg = new FiscalPrinterLogArg();
                arg.Driver = "Protokół Novitus";
                arg.Polecenie = message;
                FiscalPrinterLogEvent(this, arg);
            }

        }
        /// <summary>
        /// Sends "typ#e". OpenPort calls it with 1 right after opening, and the reply is not read.
        /// </summary>
        private void SetErrorType(int typ)
        {
            List<object> parameters = new List<object>();
            parameters.Add(typ);   // typ błędu
            ExecuteCommand(parameters.ToArray(), "#e", "");
        }

        /// <summary>
        /// Unknown codes, including -1 from a long error reply that could not be parsed, fall
        /// through to the generic text with the number appended.
        /// </summary>
        private string ParseErrorCode(int errorCode)
        {

            switch (errorCode)
            {
                case ERR_FMT_ENQ: return "ERR_FMT_ENQ : Nieprawidłowe odpowiedź na ENQ";
                case ERR_FMT_DLE: return "ERR_FMT_DLE : Nieprawidłowe odpowiedź na DLE";
                case STAN_OFFLINE: return "Stano offline";
                case BRAK_PAPIERU_LUB_AKUMULATOR: return "Brak papieru lub problem z akumulatorem";
                case BLAD_MECH_STER: return "Błąd mechanizumu strującego";
                case NIE_ROZPOZNANO_KOMENDY: return "Nie rozpoznano komendy";
                case 1: return "Nie zainicjalizowany zegar RTC";
                case 2: return "Błąd bajtu kontrolnego";
                case 8: return "Błąd operacji - niezerowe totalizery. Wykonaj raport dobowy i spróbuj ponownie.";
                case 9: return "Błąd I/O ( np. Nie usunięta zwora serwisowa )";
                case 18: return "Błędne oznaczenie stawki PTU lub próba sprzedaży towaru zablokowanego lub w stawce nieaktywnej";
                case 92: return "Przepełnienie bazy towarowej";
                case 97: return "Blokada sprzedaży z powodu słabego akumulatora";
                case 98: return "Blokada sprzedaży z powodu założonej zwory serwisowej";
                default: return "Błąd o nierozponanym kodzie : " + errorCode.ToString();
            }
        }

        /// <summary>
        /// Builds the exception text from ParseErrorCode. GetENQ and GetDLE use it for a status
        /// byte with the wrong format.
        /// </summary>
        private FiscalPrinterException CreateException(int ErrorCode)
        {
            string message = ParseErrorCode(ErrorCode);

            return new FiscalPrinterException("Błąd drukarki fiskalną " + message + " Kod błędu:" + ErrorCode.ToString(), message, "InnovaFiscalPrinter");
        }

        private FiscalPrinterException CreateException(string UserMessage, string DeveloperMessage)
        {
            return new FiscalPrinterException(UserMessage, DeveloperMessage, "InnovaFiscalPrinter");
        }

        private FiscalPrinterException CreateException(string UserMessage, string DeveloperMessage, Exception baseException)
        {
            return new FiscalPrinterException(UserMessage, DeveloperMessage, "InnovaFiscalPrinter", baseException);
        }

        /// <summary>
        /// Returns 0 when ENQ reports CMD. Otherwise it returns the long error code, or
        /// NIE_ROZPOZNANO_KOMENDY when that code is 0; a parse failure of -1 counts as nonzero and
        /// is returned. A read timeout switches to the DLE status and checks paper/battery, then
        /// mechanism error, then offline, and throws when none of them is set.
        /// </summary>
        private int GetErrorCode()
        {
            if (!Port.IsOpen)
            {
                OpenPort();
            }
            Port.DiscardInBuffer();
            try
            {
                tCASH_REGISTER_STATUS ENQ = GetENQ();

                // The long error reply is read even when CMD already shows success, so that reply
                // does not stay in the input buffer.
                int kodBledu = GetLongError();

                if (ENQ.CMD)
                    return NO_ERROR;
                else
                {
                    if (!ENQ.CMD && kodBledu != 0)
                    {
                        LogujZdarzenie("status.CMD == FALSE - kodBledu:" + kodBledu.ToString());
                        return kodBledu;
                    }
                    else
                    {
                        LogujZdarzenie("GetErrorCode: NIE ROZPOZNANO KOMENDY");
                        return NIE_ROZPOZNANO_KOMENDY;
                    }
                }
            }
            catch (TimeoutException)
            {
                // Only a TimeoutException leads here. A badly formatted ENQ reply raises a
                // FiscalPrinterException that propagates to the caller.
                tCASH_REGISTER_STATUS2 DLE = GetDLE();

                if (DLE.PE_AKK)
                {
                    LogujZdarzenie("GetErrorCode: PE_AKK - BRAK_PAPIERU_LUB_AKUMULATOR");
                    return BRAK_PAPIERU_LUB_AKUMULATOR;
                }
                else
                {
                    if (DLE.ERR)
                    {
                        LogujZdarzenie("GetErrorCode: ERR - BLAD_MECH_STER");
                        return BLAD_MECH_STER;
                    }
                    else
                    {
                        if (!DLE.ONL)
                        {
                            LogujZdarzenie("GetErrorCode: ONNL == false - STAN_OFFLINE");
                            return STAN_OFFLINE;
                        }
                        else
                        {
                            throw new FiscalPrinterException("Przekroczony czas oczekiwania na odpowiedź", "Przekroczony czas oczeki wania na odpowiedź GetErrorCode" + DLE.ToString(), "Innova");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes ENQ and reads one byte. A byte failing the signature check is retried once, and a
        /// second failure throws ERR_FMT_ENQ. For example 0x66 passes and sets CMD and PAR.
        /// </summary>
        private tCASH_REGISTER_STATUS GetENQ()
        {
            tCASH_REGISTER_STATUS status = new tCASH_REGISTER_STATUS();
            Port.DiscardInBuffer();
            Port.Write(ENQ);
            int _status = Port.ReadByte();
            if ((_status & ENQ_RESP_MASK) != ENQ_RESP_SIGNATURE)
            {
                status = new tCASH_REGISTER_STATUS();
                Port.DiscardInBuffer();
                Port.Write(ENQ);
                _status = Port.ReadByte();
                if ((_status & ENQ_RESP_MASK) != ENQ_RESP_SIGNATURE)
                {
                    throw CreateException(ERR_FMT_ENQ);
                }
                else
                {
                    status.FSK = (_status & 8) != 0;
                    status.CMD = (_status & 4) != 0;
                    status.PAR = (_status & 2) != 0;
                    status.TRF = (_status & 1) != 0;
                    return status;
                }
            }
            else
            {
                status.FSK = (_status & 8) != 0;
                status.CMD = (_status & 4) != 0;
                status.PAR = (_status & 2) != 0;
                status.TRF = (_status & 1) != 0;
                return status;
            }
        }

        /// <summary>
        /// Clears both buffers and makes a single attempt, throwing ERR_FMT_DLE on a bad byte. For
        /// example 0x74 passes with only ONL set.
        /// </summary>
        private tCASH_REGISTER_STATUS2 GetDLE()
        {
            tCASH_REGISTER_STATUS2 status2 = new tCASH_REGISTER_STATUS2();
            Port.DiscardOutBuffer();
            Port.DiscardInBuffer();
            Port.Write(DLE);
            int _status2 = Port.ReadByte();
            if ((_status2 & DLE_RESP_MASK) != DLE_RESP_SIGNATURE)
            {
                throw CreateException(ERR_FMT_DLE);
            }
            status2.ONL = (_status2 & 4) != 0;
            status2.PE_AKK = (_status2 & 2) != 0;
            status2.ERR = (_status2 & 1) != 0;
            return status2;
        }



        /// <summary>
        /// Parses the digits between the first 'X' and the first ';', so "...X15;..." gives 15. A
        /// missing 'X', a ';' that comes before the 'X', or non-numeric text gives -1.
        /// </summary>
        private int ParseLongErrorMessage(string error)
        {
            int statusIndex = error.IndexOf("X");

            int length = error.Length;
            int stopIndex = error.IndexOf(";");
            if (statusIndex >= 0 && stopIndex > statusIndex)
            {
                int kod;
                if (int.TryParse(error.Substring(statusIndex + 1, stopIndex - statusIndex - 1), out kod))
                {
                    return kod;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The request carries no checksum. A read timeout here reaches GetErrorCode's timeout
        /// branch.
        /// </summary>
        private int GetLongError()
        {
            Port.Write(LBFSTRQ);
            string status = Port.ReadTo("\x1b\\");

            return ParseLongErrorMessage(status);

        }

        #endregion

        #region Paragon z NIP IFiscalPrinterParagonNIPExtension implementation

        /// <summary>
        /// Null until the first check. After that it holds the result of that check.
        /// </summary>
        private bool? IsParagonNIP { get; set; }

        /// <summary>
        /// Reads the model name between the character after the first 'I' (or the start, when there
        /// is no 'I') and the first CR. It then looks that name up in DrukarkiZNip. When the lookup
        /// throws, for example because there is no CR, false is cached before rethrowing, so later
        /// calls return false without asking the printer again.
        /// </summary>
        public bool IsParagonNIPEnabled()
        {
            if (!IsParagonNIP.HasValue)
            {
                try
                {
                    string data = OdczytajDaneUrzadzenia();

                    int statusIndex = data.IndexOf('I') +1;
                    int enter = data.IndexOf("\r");

                    string wersja = data.Substring(statusIndex, enter - statusIndex);
                    LogujZdarzenie("WERSJA DRUKARKI: " + wersja);
                    if (DrukarkiZNip.Contains<string>(wersja, StringComparer.OrdinalIgnoreCase))
                    {
                        IsParagonNIP = true;
                    }
                    else
                    {
                        IsParagonNIP = false;
                    }

                }
                catch (Exception ex)
                {
                    IsParagonNIP = false;
                    throw ex;
                }
            }

            return IsParagonNIP.Value;
        }

        /// <summary>
        /// Prints the NIP line in the transaction header. It does not call IsParagonNIPEnabled
        /// first.
        /// </summary>
        public bool DrukujZNIP(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty, NIP);
        }
        #endregion
    }
}
