/*
 * Drives a Posnet fiscal printer over a serial port using a text protocol. Each command is a
 * ';'-joined list of numbers, then a command id, then CR-terminated text, framed by ESC P and ESC
 * backslash with a two-hex-digit XOR checksum. Public operations (receipts, clock, drawer,
 * reports) open the port, send commands through ExecuteCommand and SendMessage, then check the
 * outcome with GetErrorCode. GetErrorCode polls the ENQ status byte and the long error text, and
 * falls back to the DLE status byte on a timeout. Init detects the model once into Model, which
 * the receipt path reads to choose its closing sequence and the NIP option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Text;
using System.Xml;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using PaymentTerminalDesktop;
namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// One serial connection serves every implemented interface. PortName must be assigned before
    /// any operation, because assigning it is what marks the printer as set.
    /// </summary>
    public class PosnetThermalFiscalPrinter : IPrinter, IFiscalPrinter, IFiscalPrintable, FiscalPrintersInterfaces.IFiscalPrinterConfigurationExtension, AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces.IFiscalPrinterRaportDobowyExtension,FiscalPrintersInterfaces.IFiscalPrinterRaportMiesiecznyExtension,FiscalPrintersInterfaces.IFiscalPrinterParagonNIPExtension,IVersionChecker
    {
        #region consts
        /// <summary>
        /// Item names of 40 or more characters are cut to 39. The receipt path also uses twice this
        /// value, 80, as its item limit.
        /// </summary>
        const int MAX_STRING_LENGTH = 40;
        #endregion

        #region Fields
        private tCASH_REGISTER_STATUS status = new tCASH_REGISTER_STATUS();
        private tCASH_REGISTER_STATUS2 status2 = new tCASH_REGISTER_STATUS2();

        /// <summary>
        /// Shared by every command and status query. OpenPort replaces it with a fresh instance
        /// each time it actually opens the port, so a reference to an older instance goes stale.
        /// </summary>
        SerialPort Port = null;
        /// <summary>
        /// Becomes true when PortName is assigned, and goes back to false when OpenPort or Init
        /// fails.
        /// </summary>
        private bool _IsSet = false;
        private string _Name;
        private string _PortName;
        private XmlDocument _PortConfiguration;
        private bool _ClosePortAfterOperation;
        #endregion

        #region responses
        /// <summary>
        /// A valid ENQ reply has 0x6 in its high nibble. GetENQ masks off the low four bits, which
        /// carry the status flags, before comparing.
        /// </summary>
        private const byte ENQ_RESP_MASK = 0xF0;
        private const byte ENQ_RESP_SIGNATURE = 0x60;
        /// <summary>
        /// A valid DLE reply has its top five bits equal to those of 0x70. That leaves only the low
        /// three bits as status flags.
        /// </summary>
        private const byte DLE_RESP_MASK = 0xF8;
        private const byte DLE_RESP_SIGNATURE = 0x70;
        #endregion

        #region const
        /// <summary>
        /// These negative codes are produced locally by GetErrorCode and the status readers.
        /// Positive codes come from the printer's long error reply. ParseErrorCode turns both kinds
        /// into text.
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
        private const string ESC_P = "\x1BP";
        private const string ESC = "\x1B";
        private const string ST = "\x1B\\";
        private const string CR = "\r";
        /// <summary>
        /// Requests the long error text. GetLongError sends this after the ENQ query and reads the
        /// reply up to ST.
        /// </summary>
        private const string LBFSTRQ = "\x1BP#s\x1B\\";
     
        #endregion

        #region ENQ status registers
        /// <summary>
        /// Filled by GetENQ from bits 0x08, 0x04, 0x02 and 0x01 of the reply. The receipt path
        /// reads PAR to tell whether a receipt is open, and GetErrorCode reads CMD to tell whether
        /// the last command succeeded.
        /// </summary>
        public struct tCASH_REGISTER_STATUS
        {
            public bool FSK;
            public bool CMD;
            public bool PAR;
            public bool TRF;
        }
        #endregion

        #region DLE status regsiters
        /// <summary>
        /// Filled by GetDLE from bits 0x04, 0x02 and 0x01. ONL is checked before a receipt starts,
        /// and all three flags pick the code GetErrorCode returns after an ENQ timeout.
        /// </summary>
        public struct tCASH_REGISTER_STATUS2
        {
            public bool ONL;
            public bool PE_AKK;
            public bool ERR;
        }
        #endregion

        #region timeouts
        /// <summary>
        /// Applied as the port's ReadTimeout in milliseconds. Any ReadByte or ReadTo that waits
        /// longer than 4 s throws TimeoutException, which the status and command code turn into
        /// error codes or exceptions.
        /// </summary>
        int SHORT_READ_TIMEOUT = 4000;
        int LONG_READ_TIMEOUT = 300000;
        #endregion

        #region Buffer
        List<IPrintableTicket> PrintBuffer = new List<IPrintableTicket>();
        #endregion

        /// <summary>
        /// Copied into the port only when OpenPort next builds a new one, so changing it on an open
        /// port has no effect until it is reopened.
        /// </summary>
        private int _BaudRate = 9600;
        public PosnetThermalFiscalPrinter()
        {
            // The port created here carries no settings; OpenPort fills them in.
            Port = new SerialPort();
        }
        #region properties

        public string Symbol => "Posnet4";

        public bool IsSet => _IsSet;

        public string Name
        {
            get => _Name;
            set => _Name = value;
        }


        #endregion

        #region events
        public event AlraRel.IKSORIS.Printers.FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        public event AlraRel.IKSORIS.Printers.FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;
        #endregion

        #region public methods


        public FiscalPrintersModels.FiscalPrinterModel Model { get; set; }

        public string PortName
        {
            // Assigning a name also sets IsSet, even for an empty or invalid name; the name is
            // only checked when the port is opened.
            get =>_PortName;
            set
            {
                _PortName = value;
                _IsSet = true;
            }
        }
        public int BaudRate
        {
            get => _BaudRate; 
            set => _BaudRate = value;
        }

        public XmlDocument PortConfiguration
        {
            get => _PortConfiguration;
            set => _PortConfiguration = value;
        }

        public bool ClosePortAfterOperation
        {
            get =>_ClosePortAfterOperation;
            set => _ClosePortAfterOperation = value;
        }

        /// <summary>
        /// Returns 0 at once if the port is already open. Otherwise it builds a new port (PortName,
        /// BaudRate, no parity, one stop bit, RTS off, 4 s read timeout), lets PortConfiguration
        /// override those settings, opens it, and sends the #e command with 1. A failure clears
        /// IsSet and is rethrown wrapped with the port name.
        /// </summary>
        public int OpenPort()
        {

            if (Port == null)
            {
                Port = new SerialPort();
            }
            if (Port.IsOpen)
            {
                return NO_ERROR;
            }
            try
            {
                Port = new SerialPort();
                Port.PortName = PortName;
                Port.BaudRate = BaudRate;

                Port.Parity = Parity.None;
                Port.StopBits = StopBits.One;
                Port.ReadTimeout = SHORT_READ_TIMEOUT;
                Port.RtsEnable = false;
                // Each setting is read from the "value" attribute of an element. The XPath is
                // absolute, so an element matches only when it is the document's root element. The
                // values are case-sensitive: <Parity value="Even"/> sets even parity, while "even"
                // or any unlisted value keeps the default.
                if (PortConfiguration != null)
                {
                    if (PortConfiguration.SelectSingleNode("/Handshake") != null && PortConfiguration.SelectSingleNode("/Handshake").Attributes["value"] != null)
                    {
                        switch (PortConfiguration.SelectSingleNode("/Handshake").Attributes["value"].Value)
                        {
                            case "None":
                                Port.Handshake = Handshake.None;
                                break;
                            case "RequestToSend":
                                Port.Handshake = Handshake.RequestToSend;
                                break;
                            case "RequestToSendXOnXOff":
                                Port.Handshake = Handshake.RequestToSendXOnXOff;
                                break;
                            case "XOnXOff":
                                Port.Handshake = Handshake.XOnXOff;
                                break;
                        }
                    }
                    if (PortConfiguration.SelectSingleNode("/DtrEnable") != null && PortConfiguration.SelectSingleNode("/DtrEnable").Attributes["value"] != null)
                    {
                        switch (PortConfiguration.SelectSingleNode("/DtrEnable").Attributes["value"].Value)
                        {
                            case "True":
                                Port.DtrEnable = true;
                                break;
                            case "False":
                                Port.DtrEnable = false;
                                break;
                        }

                    }
                    if (PortConfiguration.SelectSingleNode("/RtsEnable") != null && PortConfiguration.SelectSingleNode("/RtsEnable").Attributes["value"] != null)
                    {
                        switch (PortConfiguration.SelectSingleNode("/RtsEnable").Attributes["value"].Value)
                        {
                            case "True":
                                Port.RtsEnable = true;
                                break;
                            case "False":
                                Port.RtsEnable = false;
                                break;
                        }

                    }
                    if (PortConfiguration.SelectSingleNode("/Parity") != null && PortConfiguration.SelectSingleNode("/Parity").Attributes["value"] != null)
                    {
                        switch (PortConfiguration.SelectSingleNode("/Parity").Attributes["value"].Value)
                        {
                            case "None":
                                Port.Parity = Parity.None;
                                break;
                            case "Even":
                                Port.Parity = Parity.Even;
                                break;
                            case "Mark":
                                Port.Parity = Parity.Mark;
                                break;
                            case "Odd":
                                Port.Parity = Parity.Odd;
                                break;
                            case "Space":
                                Port.Parity = Parity.Space;
                                break;
                        }
                    }
                    if (PortConfiguration.SelectSingleNode("/StopBits") != null && PortConfiguration.SelectSingleNode("/StopBits").Attributes["value"] != null)
                    {
                        switch (PortConfiguration.SelectSingleNode("/StopBits").Attributes["value"].Value)
                        {
                            case "None":
                                Port.StopBits = StopBits.None;
                                break;
                            case "One":
                                Port.StopBits = StopBits.One;
                                break;
                            case "OnePointFive":
                                Port.StopBits = StopBits.OnePointFive;
                                break;
                            case "Two":
                                Port.StopBits = StopBits.Two;
                                break;
                        }
                    }

                }
                // SetErrorType goes through SendMessage, which finds the port already open here
                // and does not call OpenPort again. Its result is not checked.
                Port.Open();
                SetErrorType(1);
                return NO_ERROR;
            }
            catch (Exception ex)
            {
                _IsSet = false;
                throw CreateException("Błąd podczas otwierania portu :" + PortName, "Błąd podczas otwierania portu :" + PortName, ex);
            }

        }

        /// <summary>
        /// Queries the printer only when Model is null, so assigning Model beforehand skips
        /// detection. SendMessage opens the port if needed, so Init works on a closed port. Any
        /// failure clears IsSet and is rethrown unchanged.
        /// </summary>
        public void Init()
        {
            try
            {
                if (Model == null)
                {
                    OdczytajTypiWersje();

                }
            }
            catch(Exception ex)
            {
                _IsSet = false;
                throw;
            }
        }


        /// <summary>
        /// Returns 0 for a missing or already closed port; only a failing Close throws.
        /// </summary>
        public int ClosePort()
        {
            if (Port == null)
            {
                return NO_ERROR;
            }
            if (!Port.IsOpen)
            {
                return NO_ERROR;
            }
            try
            {
                Port.Close();
                return NO_ERROR;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas zamykania portu :" + PortName, "Błąd podczas zamykania portu :" + PortName, ex);
            }

        }



        /// <summary>
        /// Sends $c with the year as two digits and the other fields as plain integers. A time of
        /// 9:05:00 therefore goes out as "9;5;0", without padding. The error is read before the
        /// port may be closed and thrown only afterwards, so ClosePortAfterOperation is honoured
        /// even when the printer rejects the time.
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
            int error = GetErrorCode();
            if (ClosePortAfterOperation)
            {
                ClosePort();
            }
            if (error != NO_ERROR)
            {
                throw new FiscalPrinterException("Nie udało się przestawić czasu w drukarce fiskalnej." + ParseErrorCode(error), "Błąd:" + error.ToString(), "Posnet");
            }
        }


        public DateTime PobierzCzas()
        {
            try
            {
                OpenPort();
                List<object> parameters = new List<object>();
                parameters.Add(0);
                // "0#c" is sent. The reply frame is then read straight from the port, without
                // GetErrorCode, so the printer's status flags are not consulted here.
                ExecuteCommand(parameters.ToArray(), "#c", "");
                string txResponse;
                string txResponseData;

                txResponse = Port.ReadTo("\x1B\\");
                // Keeps the text after the first 'C', drops everything from the last '0' on, and
                // splits the rest on ';'. The fields are read in order as year, month, day, hour
                // and minute. A year field of n becomes 2000+n, and seconds are always 0.
                txResponseData = txResponse.Substring(txResponse.IndexOf("C") + 1);
                txResponseData = txResponseData.Substring(0, txResponseData.LastIndexOf("0"));
                var dataDta = txResponseData.Split(';');

                int year = 2000 + int.Parse(dataDta[0]);
                int month = int.Parse(dataDta[1]);
                int day = int.Parse(dataDta[2]);
                int hour = int.Parse(dataDta[3]);
                int minute = int.Parse(dataDta[4]);

                return new DateTime(year, month, day, hour, minute, 0);
            }
            catch (FiscalPrinterException ex)
            {
                // A missing or non-numeric field throws while parsing and lands in the generic
                // handler below. A silent printer raises TimeoutException from ReadTo and is
                // reported as not answering.
                throw ex;
            }
            catch (System.TimeoutException ex)
            {
                throw CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji PobierzCzas", ex);
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji PobierzCzas", ex);
            }
            finally
            {
                if (ClosePortAfterOperation)
                {
                    ClosePort();
                }
            }
        }


        /// <summary>
        /// A plain receipt is DrukujParagon with an empty NIP, which makes ZawierdzenieTransakcji2
        /// skip the $N step.
        /// </summary>
        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty,"");
        }
        /// <summary>
        /// Sends "1$d" and turns any non-zero status into a FiscalPrinterException. Unexpected
        /// failures are wrapped, and the port is closed in finally when configured.
        /// </summary>
        public bool OtworzSzuflade()
        {
            try
            {
                OpenPort();
                int error = OtwarcieSzuflady();
                if (error != NO_ERROR)
                {
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Posnet");
                }
                return true;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas otwierania szuflady", "Błąd podczas otwierania szuflady", ex);
            }
            finally
            {
                if (ClosePortAfterOperation)
                {
                    ClosePort();
                }
            }

        }

        /// <summary>
        /// False until a model is known; otherwise reports the NIP option of the detected Posnet
        /// model.
        /// </summary>
        public bool IsParagonNIPEnabled()
        {
            if (Model == null)
            {
                return false;
            }
            return (Model as PosnetThermalModel).OpcjaNIPNAParagonie;
        }
        public bool DrukujZNIP(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty, string NIP)
        {
            return DrukujParagon(numerSystemowy, kodKreskowy, kasa, kasjer, suma, pozycje, formaPlatnosci, wplaty,NIP);
        }
        /// <summary>
        /// Returns true on success, including when the only problem reported at the end is the
        /// paper/battery code. Every other failure is thrown as FiscalPrinterException, and the
        /// port is closed in finally when ClosePortAfterOperation is set.
        /// </summary>
        private bool DrukujParagon(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty , string NIP)
        {
            try
            {
                LogujZdarzenie($"Wydruk paragonu nr {numerSystemowy}, kodkreskowy:{kodKreskowy}, kasa:{kasa},kasjer:{kasjer},suma:{suma},NIP:{NIP}");
                int error = NO_ERROR;
                // The check is against 80 items (twice MAX_STRING_LENGTH), and it runs before the
                // port is opened.
                if (pozycje.Count > MAX_STRING_LENGTH*2)
                {
                    throw CreateException("Nie można wydrukować paragonu z większą liczbą pozycji niż 40. Skontaktuj się z producentem", "Za dużo pozycji zostało przekazanych do drukowania");
                }
                OpenPort();
                try
                {
                    // A DLE reply with ONL clear aborts with an offline error. A DLE reply that
                    // does not arrive in time is reported as the printer not answering.
                    if (!GetDLE().ONL)
                    {
                        throw CreateException("Drukarka w trybie offline", "Drukarka w trybie offline");
                    }
                }
                catch (System.TimeoutException ex)
                {
                    throw CreateException("Drukarka fiskalna nie odpowiada", "Drukarka fiskalna nie odpowiada");
                }
                // A receipt left open by an earlier run (PAR set) is cancelled before a new one is
                // started. If that cancel fails, the else branch below throws the cancel error.
                if (GetENQ().PAR == true)
                {
                    error = AnulowanieTransakcji();
                }
                if (error == NO_ERROR)
                {
                   
                    List<string> wadditdionalReport = new List<string>();
                    // Starts the receipt with the item count and no extra header lines. Three
                    // items, for example, send "3;0$h".
                    error = PoczątekTransakcji(pozycje.Count, wadditdionalReport);
                    // Lines are sent only when the start succeeded and the printer now reports an
                    // open receipt. Otherwise the else branch below throws.
                    if(error == NO_ERROR && GetENQ().PAR==true)
                    {
                        int index = 1;
                        foreach (IPozycjaParagonu item in pozycje)
                        {
                            // Only the single letters A to H pass, because the whole string is
                            // compared; "a" or "AB" throws. This throw does not cancel the receipt
                            // the printer has already opened. The next receipt cancels it through
                            // the PAR check above.
                            if(item.PTU != "A" && item.PTU != "B" && item.PTU != "C" && item.PTU != "D" && item.PTU != "E" && item.PTU != "F" && item.PTU != "G" && item.PTU != "H")
                            {
                                throw CreateException("Błąd podczas wydruku paragonu - brak przypisanej litery dla stawki VAT", "Błąd podczas wydruku paragonu - brak przypisanej litery dla stawki VAT");
                            }
                            // A 45-character name is sent as its first 39 characters. A
                            // 39-character name is sent whole.
                            string itemName=item.NazwaTowaru.Length >=MAX_STRING_LENGTH ?  item.NazwaTowaru.Substring(0, MAX_STRING_LENGTH-1):item.NazwaTowaru;
                            // Line numbers start at 1 and rise by one per item. A failing line
                            // cancels the receipt, ignoring the cancel's own result, and stops the
                            // loop. The line's error is then thrown by the check below.
                            error = NowaLinia(index++, 0, 0, itemName, item.Ilosc, item.PTU[0], item.Wartosc, item.Cena, 0, "");
                            if(error != NO_ERROR)
                            {
                                AnulowanieTransakcji();
                                break;
                            }
                        }
                        if(error == NO_ERROR && GetENQ().PAR == true)
                        {
                            List<string> dodatkowe_linie = new List<string>();
                            dodatkowe_linie.Add("Nr transakcji:" + numerSystemowy);
                            // Type and version come from Model, so Init must have run or Model
                            // must have been assigned. The type string is compared exactly, case
                            // included.
                            PosnetWersja wer = new PosnetWersja { Typ = (this.Model as PosnetThermalModel).Typ, Wersja = (this.Model as PosnetThermalModel).Wersja };
                            if(wer.Typ== "POSNET Temo HS FV EJ")
                            {
                                error = ZawierdzenieTransakcji2(0, numerSystemowy, kodKreskowy, 0, kasa,kasjer , 0, suma, 0, formaPlatnosci, wplaty, NIP);

                            }
                            else
                            {
                                switch (wer.NrWersji)
                                {
                                    case 1:
                                        // Older firmware closes with a single $e whose code is the
                                        // first character of kasa (or a space) plus the first two
                                        // of kasjer (or two spaces). For example, kasa "3" with
                                        // kasjer "AB12" gives "3AB", and kasjer "A" gives "3" plus
                                        // two spaces.
                                        error = ZawierdzenieTransakcji(0, dodatkowe_linie, 0, ((kasa.Length > 0 ? kasa.Substring(0, 1) : " ") + (kasjer.Length > 1 ? kasjer.Substring(0, 2) : "  ")), 0, suma, 0);
                                        break;
                                    default:
                                        error = ZawierdzenieTransakcji2(0, numerSystemowy, kodKreskowy, 0, kasa, kasjer, 0, suma, 0, formaPlatnosci, wplaty, NIP);
                                        break;
                                }
                              

                            }

                        }
                        // The paper/battery code counts as success. For any other error, a receipt
                        // that is still open on an online printer is cancelled before throwing.
                        if ((error != NO_ERROR) && (error != BRAK_PAPIERU_LUB_AKUMULATOR))
                        {
                            if (GetDLE().ONL == true && GetENQ().PAR == true)
                            {
                                AnulowanieTransakcji();
                            }
                            throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Posnet");
                        }
                        return true;
                    }
                    else
                    {
                        throw new FiscalPrinterException("Nie udało się rozpocząć transakcji","","");
                    }
                }
                else
                {
                    // Reached only when cancelling an already open receipt failed.
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Posnet");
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
                if (ClosePortAfterOperation)
                {
                    ClosePort();
                }
            }
        }


   

        #endregion
        #region private methods

        /// <summary>
        /// A null list throws immediately. Each extra line is CR-terminated, and their count is
        /// sent as the second number.
        /// </summary>
        protected int PoczątekTransakcji(int iloscPozycji, List<string> dodatkoweLinie)
        {
            if (dodatkoweLinie == null)
            {
                throw new NullReferenceException();
            }
            List<object> parameters = new List<object>();
            parameters.Add(iloscPozycji);
            parameters.Add(dodatkoweLinie.Count);
            string stringParameters = "";
            foreach (string item in dodatkoweLinie)
            {
                stringParameters = stringParameters + item + "\r";
            }
            this.ExecuteCommand(parameters.ToArray(), "$h", stringParameters);
            return GetErrorCode();
        }

        protected int NowaLinia(int numerLinii, int rodzajRabatu, int idOpisuRabatu, string nazwa, decimal ilosc, char ptu, decimal brutto, decimal cena, decimal rabat, string opisRabatu)
        {
            List<object> parameters = new List<object>();
            parameters.Add(numerLinii);
            parameters.Add(rodzajRabatu);
            parameters.Add(idOpisuRabatu);
            // Decimals are formatted with a '.' separator whatever the current culture. A decimal
            // keeps its scale, so 5.50m goes out as "5.50".
            string stringParameters = nazwa + "\r" + ilosc.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "\r" + ptu.ToString() + "/" + cena.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + brutto.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + rabat.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + opisRabatu + "\r";
            this.ExecuteCommand(parameters.ToArray(), "$l", stringParameters);
            int error = GetErrorCode();
            if(error != NO_ERROR)
            {
                var ex= $"Błąd {error} [komenda {"$l"}][stringParams {stringParameters}][numer_lini {numerLinii}][rodzaj_rabatu {rodzajRabatu}][id_opisu_rabatu {idOpisuRabatu}]";
                this.LogujZdarzenie(ex);
            }
            return error;
        }

        /// <summary>
        /// Closes a receipt with a $e whose first number is 1; AnulowanieTransakcji sends $e with 0
        /// instead. With wplata 0, total 12.50 and rabat 0, the text ends with "0/12.50/0/".
        /// </summary>
        protected int ZawierdzenieTransakcji(int rabatProc, List<string> dodatkoweLinie, int idRodzajuRabatu, string kod, decimal wplata, decimal total, decimal rabat)
        {
            List<object> parameters = new List<object>();
            parameters.Add(1);
            parameters.Add(rabatProc);
            parameters.Add(dodatkoweLinie.Count);
            parameters.Add(0);
            parameters.Add(idRodzajuRabatu);
            parameters.Add(1);
            string stringParameters = "";
            stringParameters = kod + "\r";
            foreach (string line in dodatkoweLinie)
            {
                stringParameters = stringParameters + line + "\r";
            }
            stringParameters = stringParameters + wplata.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + total.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + rabat.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/";
            this.ExecuteCommand(parameters.ToArray(), "$e", stringParameters);
            return GetErrorCode();
        }
        /// <summary>
        /// Closes a receipt step by step, checking the status after each: an optional $N with the
        /// NIP, one $b per payment, a $y summary, then two $z commands. It returns the first error
        /// other than the paper/battery code; otherwise it returns the status of the last step.
        /// </summary>
        protected int ZawierdzenieTransakcji2(int rabatProc, string numerSystemowy, string kodKreskowy, int idRodzajuRabatu, string kasa, string kasjer, decimal wplata, decimal total, decimal rabat,IFormaPlatnosci formaPlatnosci,List<Wplata> wplaty,string NIP)
        {
            string stringParameters = "";
            int error = NO_ERROR;
            List<object> parameters = new List<object>();
            parameters.Add(1);
            switch(formaPlatnosci.TypNaParagonie)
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
            // No command of this method has been sent yet, so this reads the printer's result for
            // the last $l line and stops before closing if that line failed.
            if (error == NO_ERROR)
            {
                error = GetErrorCode();
            }
            if ((error != NO_ERROR) && (error != BRAK_PAPIERU_LUB_AKUMULATOR))
            {
                return error;
            }
            decimal suma = 0;
            // The NIP is sent only when it is non-empty and the detected model has the NIP option,
            // which needs Model to be a PosnetThermalModel.
            if (!String.IsNullOrEmpty(NIP) && (this.Model as PosnetThermalModel).OpcjaNIPNAParagonie)
            {
                List<object> paramsNIP = new List<object>();
                paramsNIP.Add(1);

                var zawartoscNIP = NIP + "\r";

                this.ExecuteCommand(paramsNIP.ToArray(), "$N", zawartoscNIP);

                if (error == NO_ERROR)
                {
                    error = GetErrorCode();
                }
                if ((error != NO_ERROR) && (error != BRAK_PAPIERU_LUB_AKUMULATOR))
                {
                    return error;
                }
            }
           
            foreach (Wplata w in wplaty)
            {
                List<object> parameters2 = new List<object>();
                parameters2.Add(1);
                string nazwaWplaty = "";
                // Cash maps to 0, card to 1 and transfer to 5. ZAPLACONO_PRZELEWEM and every other
                // form use 4 with a name: "ZAP.PRZELEWEM" for the former, and for the rest the
                // form's own name cut to 16 characters, so a 20-character name keeps its first 16.
                switch (w.FormaPlatnosci.TypNaParagonie)
                {
                    case FiscalFormyPlatnosci.GOTOWKA:
                        parameters2.Add(0);
                        break;
                    case FiscalFormyPlatnosci.KARTA:
                        parameters2.Add(1);
                        break;
                    case FiscalFormyPlatnosci.PRZELEW:
                        parameters2.Add(5);
                        break;
                    case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                        parameters2.Add(4);
                        nazwaWplaty = "ZAP.PRZELEWEM";
                        break;
                    default:
                        parameters2.Add(4);
                        nazwaWplaty = w.FormaPlatnosci.Nazwa.Substring(0, Math.Min(w.FormaPlatnosci.Nazwa.Length, 16));
                        break;
                }
                decimal kwotaWpłaty = w.Kwota;
                // Both callers in this class pass wplata 0, so each payment's own Kwota is what
                // gets sent.
                if (w.FormaPlatnosci.TypNaParagonie == FiscalFormyPlatnosci.GOTOWKA && wplata > 0)
                {
                    kwotaWpłaty = wplata;
                }
                stringParameters = kwotaWpłaty.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + nazwaWplaty + "\r";
                this.ExecuteCommand(parameters2.ToArray(), "$b", stringParameters);
                error = GetErrorCode();
                if ((error != NO_ERROR) && (error != BRAK_PAPIERU_LUB_AKUMULATOR))
                {
                    return error;
                }
                // suma adds up the amounts actually sent. Cash 20 and card 30.50 give 50.50, which
                // the $y summary reports after the total.
                suma = suma + kwotaWpłaty;
            }


            List<object> parameters1 = new List<object>();
            parameters1.Add(0);
            parameters1.Add(3);
            parameters1.Add(0);
            parameters1.Add(0);
            parameters1.Add(idRodzajuRabatu);
            parameters1.Add(0);
            parameters1.Add(0);
            parameters1.Add(1);
            parameters1.Add(0);
            parameters1.Add(0);
            parameters1.Add(1);
            parameters1.Add(0);
            // The text is kasa, kasjer and the barcode wrapped in '#', each CR-terminated, then
            // total/0/rabat/suma//. For total 50.50, rabat 0 and suma 50.50 the numeric part is
            // "50.50/0/0/50.50//".
            stringParameters = kasa + "\r" + kasjer + "\r#" + kodKreskowy + "#\r" + total.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + 0.ToString() + "/" + rabat.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "/" + suma.ToString(new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." }) + "//";
            this.ExecuteCommand(parameters1.ToArray(), "$y", stringParameters);
            error = GetErrorCode();
            if ((error != NO_ERROR) && (error != BRAK_PAPIERU_LUB_AKUMULATOR))
            {
                return error;
            }
            List<object> parameters3 = new List<object>();
            parameters3.Add(20);
            parameters3.Add(0);
            string wadd = "";
            wadd = numerSystemowy + "\r";
            this.ExecuteCommand(parameters3.ToArray(), "$z", wadd);
            // From here on the status is refreshed only while error is still 0. A paper/battery
            // code left by $y is therefore carried to the end, and DrukujParagon treats that as
            // success.
            if (error == NO_ERROR)
            {
                error = GetErrorCode();
            }
            if ((error != NO_ERROR) && (error != BRAK_PAPIERU_LUB_AKUMULATOR))
            {
                return error;
            }

            List<object> parameters4 = new List<object>();
            parameters4.Add(28);
            parameters4.Add(0);
            string wadd2 = "";
            // The second $z uses 28;0 with empty text. Its status becomes the method's result.
            this.ExecuteCommand(parameters4.ToArray(), "$z", wadd2);
            if (error == NO_ERROR)
            {
                error = GetErrorCode();
            }
            return error;
        }
        protected int AnulowanieTransakcji()
        {
            // "0$e" cancels the open receipt; the closing form of $e starts with 1.
            List<object> parameters = new List<object>();
            parameters.Add(0);
            string stringParameters = "";
            this.ExecuteCommand(parameters.ToArray(), "$e", stringParameters);
            return GetErrorCode();
        }

        /// <summary>
        /// Sends "1$d"; the status of that command is returned.
        /// </summary>
        protected int OtwarcieSzuflady()
        {
            List<object> parameters = new List<object>();
            parameters.Add(1);
            string stringParameters = "";
            this.ExecuteCommand(parameters.ToArray(), "$d", stringParameters);
            return GetErrorCode();
        }




        /// <summary>
        /// Sends "0#v" and reads the reply up to ST. It requires the reply to contain '/' between
        /// type and version, otherwise indexing throws. As a side effect it sets Model, which the
        /// receipt path later depends on.
        /// </summary>
        public PosnetWersja? OdczytajTypiWersje()
        {
            PosnetWersja wer;
            List<object> parameters = new List<object>();
            parameters.Add(0);
            this.ExecuteCommand(parameters.ToArray(), "#v", "");
            string txResponseData = Port.ReadTo(ST);
            // Takes the text after the first 'R', splits it on '/', and uses the first part as the
            // type and the trimmed second part as the version.
            string vers = txResponseData.Substring(txResponseData.IndexOf("R") + 1);
            wer = new PosnetWersja();



            var ver = vers.Split('/');
            var typ = ver[0];
            var wersja = ver[1].Trim();

            wer.Typ = typ;
            wer.Wersja = wersja;

            // Both values are upper-cased and compared with Typ and Wersja of each entry from
            // FiscalPrinterModel.getModels(1); the first match is kept. With no match Model stays
            // null and an exception asks the user to pick the model by hand.
            Model = FiscalPrinterModel.getModels(1).Where(m => (m as PosnetThermalModel).Typ == wer.Typ.ToUpper() && (m as PosnetThermalModel).Wersja == wer.Wersja.ToUpper()).FirstOrDefault();
            if (Model == null)
            {
                throw CreateException("Nieznany model drukarki! Wybierz model ręcznie!", "nm=" + (wer.Typ.ToUpper()) + ",vr:" + (wer.Wersja.ToUpper()));
            }
            return wer;
        }

        /// <summary>
        /// The date argument is not used. An error code of the printer is thrown as
        /// FiscalPrinterException.
        /// </summary>
        public void RaportDobowy(DateTime? data = null)
        {
            try
            {
                this.OpenPort();
                List<object> parameters = new List<object>();
                parameters.Add(0);
                // Sends "0#r". Unlike the other operations, the port is not closed afterwards even
                // when ClosePortAfterOperation is set.
                this.ExecuteCommand(parameters.ToArray(), "#r", "");
                int error = GetErrorCode();
                if (error != NO_ERROR)
                {
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Posnet");
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas drukowania raportu dobowego", "Błąd podczas drukowania raportu dobowego", ex);
            }
        }

        /// <summary>
        /// The given date is sent as both the start and the end of the range. The last number is 7
        /// when tylko_podsumowanie is set and 6 otherwise.
        /// </summary>
        public void RaportMiesieczny(DateTime data, bool tylko_podsumowanie)
        {
            try
            {
                this.OpenPort();
                List<object> parameters = new List<object>();
                parameters.Add(data.ToString("yy"));
                parameters.Add(data.Month);
                parameters.Add(data.Day);
                parameters.Add(data.ToString("yy"));
                parameters.Add(data.Month);
                parameters.Add(data.Day);
                if (tylko_podsumowanie)
                {
                    parameters.Add(7);
                }
                else
                {
                    parameters.Add(6);
                }
                this.ExecuteCommand(parameters.ToArray(), "#o", "");
                int error = GetErrorCode();
                if (error != NO_ERROR)
                {
                    throw new FiscalPrinterException(ParseErrorCode(error), "Błąd:" + error.ToString(), "Posnet");
                }
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException("Błąd podczas drukowania raportu dobowego raportu miesięcznego", "Błąd podczas drukowania raportu miesięcznego", ex);
            }
        }

        /// <summary>
        /// Joins the numbers with ';', then appends the command id and the text. {0} with "#c"
        /// gives "0#c". An empty array gives just the id and text, because the trailing ';' is
        /// removed only when one was added.
        /// </summary>
        private void ExecuteCommand(object[] parameters, string idRozkazu, string stringParameters)
        {
            try
            {
                StringBuilder txString = new StringBuilder();
                foreach (object param in parameters)
                {
                    txString.Append(param.ToString());
                    txString.Append(";");
                }
                if (txString.Length > 0 && txString[txString.Length - 1] == ';')
                {
                    txString.Remove(txString.Length - 1, 1);
                }
                txString.Append(idRozkazu);
                txString.Append(stringParameters);
                // FiscalPrinterException passes through unchanged. A timeout becomes "not
                // answering", and anything else becomes a communication error.
                SendMessage(txString.ToString());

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
        /// Frames the message as ESC P, message, checksum and ESC backslash, logs the frame, and
        /// writes it as Mazovia-encoded bytes. No reply is read here; callers query the status or
        /// read the reply afterwards.
        /// </summary>
        private void SendMessage(string message)
        {
            try
            {
                if (!Port.IsOpen)
                {
                    OpenPort();
                }
                // Dropping unread input keeps bytes from earlier exchanges from being taken as the
                // reply to this message.
                Port.DiscardInBuffer();

                byte[] txMessageBytes = MazoviaEncoding.Mazovia.GetBytes(message);
                // The checksum starts at 0xFF and XORs in each encoded byte. Bytes 0x30, 0x23 and
                // 0x63 give 0xFF^0x30=0xCF, then 0xEC, then 0x8F.
                int txCheckSum = 0xFF;
                foreach (byte b in txMessageBytes)
                {
                    txCheckSum = (byte)(txCheckSum ^ b);
                }
                string txData;
                string txSumString;

                txData = "";
                // Formatted as lowercase hex and left-padded to two digits: 0x8F becomes "8f" and
                // 0x0A becomes "0a".
                txSumString = Convert.ToString((byte)txCheckSum, 16);
                if (txSumString.Length == 0)
                {
                    txSumString = "00";
                }
                else if (txSumString.Length == 1)
                {
                    txSumString = "0" + txSumString;
                }
                txData = txData + ESC_P + message + txSumString + ST;
                LogujZdarzenie(txData);
                var txByteData = MazoviaEncoding.Mazovia.GetBytes(txData);
                Port.Write(txByteData, 0, txByteData.Length);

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
        /// Raises the log event only when someone has subscribed, tagging each entry with the
        /// driver name.
        /// </summary>
        private void LogujZdarzenie(string message)
        {
            if (FiscalPrinterLogEvent != null)
            {
                FiscalPrinterLogArg ag = new FiscalPrinterLogArg();
                ag.Driver = "Protokół THERMAL";
                ag.Polecenie = message;
                this.FiscalPrinterLogEvent.Invoke(this, ag);
            }
        }

        /// <summary>
        /// Sends #e with the given number; OpenPort passes 1. The printer's status for this command
        /// is not read.
        /// </summary>
        private void SetErrorType(int typ)
        {
            List<object> parameters = new List<object>();
            parameters.Add(typ);
            ExecuteCommand(parameters.ToArray(), "#e", "");
        }

        /// <summary>
        /// Maps the local negative codes and a few printer codes to Polish text. Any other value,
        /// including -1 from ParseLongErrorMessage, gives a generic message with the number.
        /// </summary>
        private string ParseErrorCode(int errorCode)
        {
            
            switch (errorCode)
            {
                case ERR_FMT_ENQ:
                    return "ERR_FMT_ENQ : Nieprawidłowe odpowiedź na ENQ";
                case ERR_FMT_DLE:
                    return "ERR_FMT_DLE : Nieprawidłowe odpowiedź na DLE";
                case STAN_OFFLINE:
                    return "Stano offline";
                case BRAK_PAPIERU_LUB_AKUMULATOR:
                    return "Brak papieru lub problem z akumulatorem";
                case BLAD_MECH_STER:
                    return "Błąd mechanizumu strującego";
                case NIE_ROZPOZNANO_KOMENDY:
                    return "Nie rozpoznano komendy";
                case 1:
                    return "Nie zainicjalizowany zegar RTC";
                case 2:
                    return "Błąd bajtu kontrolnego";
                case 8:
                    return "Błąd operacji - niezerowe totalizery. Wykonaj raport dobowy i spróbuj ponownie.";
                case 9:
                    return "Błąd I/O ( np. Nie usunięta zwora serwisowa )";
                case 18:
                    return "Błędne oznaczenie stawki PTU lub próba sprzedaży towaru zablokowanego lub w stawce nieaktywnej";
                case 92:
                    return "Przepełnienie bazy towarowej";
                case 97:
                    return "Blokada sprzedaży z powodu słabego akumulatora";
                case 98:
                    return "Blokada sprzedaży z powodu założonej zwory serwisowej";
            }
          

            return "Błąd o nierozponanym kodzie : " + errorCode.ToString();
        }

        /// <summary>
        /// Builds the user message from ParseErrorCode and appends the numeric code. All three
        /// overloads tag the exception with the same source name.
        /// </summary>
        private FiscalPrinterException CreateException(int ErrorCode)
        {
            string userMessage = ParseErrorCode(ErrorCode);
            return new FiscalPrinterException("Błąd drukarki fiskalną " + userMessage + " Kod błędu:" + ErrorCode.ToString(),userMessage,"PosnetHFFiscalPrinter");
        }

        private FiscalPrinterException CreateException(string UserMessage, string DeveloperMessage)
        {
            return new FiscalPrinterException(UserMessage, DeveloperMessage, "PosnetHFFiscalPrinter");
        }

        private FiscalPrinterException CreateException(string UserMessage, string DeveloperMessage, Exception baseException)
        {
            return new FiscalPrinterException(UserMessage, DeveloperMessage, "PosnetHFFiscalPrinter", baseException);
        }

        private int GetErrorCode()
        {
            if (!Port.IsOpen)
            {
                this.OpenPort();
            }

            // Pending input is dropped so the next byte read is the reply to ENQ.
            Port.DiscardInBuffer();
            try
            {
                // Both the ENQ byte and the long error are read before deciding. CMD set returns 0
                // whatever the long error says. With CMD clear, a non-zero long error is returned,
                // and a zero one becomes -57. For example, ENQ 0x60 with "X18;" returns 18.
                tCASH_REGISTER_STATUS txStatus = GetENQ();
                int error = GetLongError();


                if (txStatus.CMD == true)
                    return NO_ERROR;
                else if (!txStatus.CMD && error != 0)
                    return error;
                else
                    return NIE_ROZPOZNANO_KOMENDY;
            }
            catch (System.TimeoutException xTimeout)
            {
                //jeżeli nie ma odpowiedzi na ENQ
                //odpytujemy za pomocą DLE
                tCASH_REGISTER_STATUS2 txStatus2 = GetDLE();
                // Reached on a timeout from either the ENQ byte or the long error text. Checks run
                // in order: PE_AKK, then ERR, then ONL clear. An online printer with no flags
                // throws. A timeout on DLE itself escapes as TimeoutException.
                if (txStatus2.PE_AKK)
                    return BRAK_PAPIERU_LUB_AKUMULATOR;
                else if (txStatus2.ERR)
                    return BLAD_MECH_STER;
                else if (!txStatus2.ONL)
                    return STAN_OFFLINE;
                else
                    throw new FiscalPrinterException("Przekroczony czas oczekiwania na odpowiedź", "Przekroczony czas oczeki wania na odpowiedź GetErrorCode" + txStatus2.ToString(), "Posnet");
            }
        }

        /// <summary>
        /// Sends ENQ and reads one byte, retrying once when the high nibble is not 0x6. A second
        /// bad reply throws with ERR_FMT_ENQ. For example, 0x66 passes with CMD and PAR set and FSK
        /// and TRF clear.
        /// </summary>
        private tCASH_REGISTER_STATUS GetENQ()
        {
            tCASH_REGISTER_STATUS tStatus;
            tStatus = new tCASH_REGISTER_STATUS();


            Port.DiscardInBuffer();
            Port.Write(ENQ);//0x05
            int response = Port.ReadByte();
            if ((response & ENQ_RESP_MASK) != ENQ_RESP_SIGNATURE)
            {
                tStatus = new tCASH_REGISTER_STATUS();
                Port.DiscardInBuffer();
                Port.Write(ENQ);
                response = Port.ReadByte();
                if ((response & ENQ_RESP_MASK) != ENQ_RESP_SIGNATURE)
                {
                    throw CreateException(ERR_FMT_ENQ);
                }
    
                tStatus.FSK = (response & 0x08) != 0;
                tStatus.CMD = (response & 0x04) != 0;
                tStatus.PAR = (response & 0x02) != 0;
                tStatus.TRF = (response & 0x01) != 0;

                return tStatus;
            }

     
            tStatus.FSK = (response & 0x08) != 0;
            tStatus.CMD = (response & 0x04) != 0;
            tStatus.PAR = (response & 0x02) != 0;
            tStatus.TRF = (response & 0x01) != 0;

            return tStatus;
        }

        /// <summary>
        /// Clears both buffers, sends DLE and reads one byte, without a retry. 0x74 means online
        /// only, 0x76 adds PE_AKK, and a reply such as 0x60 fails the mask check and throws with
        /// ERR_FMT_DLE.
        /// </summary>
        private tCASH_REGISTER_STATUS2 GetDLE()
        {
            tCASH_REGISTER_STATUS2 tStatus2;
            tStatus2 = new tCASH_REGISTER_STATUS2();

            Port.DiscardOutBuffer();
            Port.DiscardInBuffer();
            Port.Write(DLE);
            int response = Port.ReadByte();
            if ((response & DLE_RESP_MASK) != DLE_RESP_SIGNATURE)
            {
                throw CreateException(ERR_FMT_DLE);
            }
            tStatus2.ONL = (response & 0x04) != 0;
            tStatus2.PE_AKK = (response & 0x02) != 0;
            tStatus2.ERR = (response & 0x01) != 0;

            return tStatus2;

        }

        /// <summary>
        /// Parses the digits between the first 'X' and the first ';'. "X18;" gives 18. Text there
        /// that is not an integer gives -1.
        /// </summary>
        private int ParseLongErrorMessage(string error)
        {
            int start = error.IndexOf("X");
            int end = error.IndexOf(";");
            if (start != 0 && end != 0)
            {
                int result;
                if (int.TryParse(error.Substring(start + 1, end - start - 1), out result))
                {
                    return result;
                }
                else
                {
                    
                    return -1;
                }
            }
            return -1;
        }

        private int GetLongError()
        {
            // The long error request is written without clearing input first; GetErrorCode clears
            // it before the preceding ENQ.
            Port.Write(LBFSTRQ);
            string response = Port.ReadTo(ST);
            return ParseLongErrorMessage(response);
        }

    
        #endregion
    }

}
