/*
 * Drives a fiscal receipt printer over a serial port. Each public operation (receipt, daily
 * report, clock set and read, drawer, version) builds a command: ExecuteCommand joins the numeric
 * parameters with semicolons and appends the command id and text fields, and SendMessage frames
 * the result between ESC P and ST with a two-digit XOR checksum before writing it. After a
 * command, GetErrorCode reads the one-byte ENQ status and the long error text, falling back to the
 * DLE status byte when ENQ times out, and returns 0 for success. Any send opens the port if
 * needed, and it stays open until ClosePort.
 */
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    public class InnovaProfitEJFiscalPrinter : IPrinter, IFiscalPrinter, IFiscalPrintable, IFiscalPrinterRaportDobowyExtension
    {
        #region Innova structures
        /// <summary>
        /// Decoded from the single byte the printer returns for ENQ, one flag per low bit: FSK is
        /// bit 3, CMD bit 2, PAR bit 1 and TRF bit 0. GetErrorCode treats CMD as success of the
        /// last command, and Drukuj treats PAR as an open receipt.
        /// </summary>
        public struct tCASH_REGISTER_STATUS
        {
            public bool FSK;
            public bool CMD;
            public bool PAR;
            public bool TRF;
        }

        /// <summary>
        /// Decoded from the single byte the printer returns for DLE: ONL is bit 2, PE_AKK bit 1 and
        /// ERR bit 0. GetErrorCode uses it only after an ENQ read has timed out, and Drukuj uses
        /// ONL for its offline check.
        /// </summary>
        public struct tCASH_REGISTER_STATUS2
        {
            public bool ONL;
            public bool PE_AKK;
            public bool ERR;
        }

        tCASH_REGISTER_STATUS status = new tCASH_REGISTER_STATUS();
        tCASH_REGISTER_STATUS2 status2 = new tCASH_REGISTER_STATUS2();
        #endregion

        /// <summary>
        /// A closed, unconfigured port object is created here so Port is never null. OpenPort later
        /// replaces it with one built from PortName and BaudRate.
        /// </summary>
        public InnovaProfitEJFiscalPrinter()
        {
            this.Port = new System.IO.Ports.SerialPort();
        }

        #region Prywatne funkcje protokołu InnovaSpot
        /// <summary>
        /// Sends "{item count};{extra line count}$h" followed by each extra line ended with a
        /// carriage return, then returns the printer status code. An empty list gives, for example,
        /// "3;0$h" for three items. A null list throws before anything is sent.
        /// </summary>
        protected int PoczątekTransakcji(int iloscPozycji, List<string> dodatkoweLinie)
        {
            if (dodatkoweLinie == null)
                throw new NullReferenceException();
            var polecenie = new List<object>();
            polecenie.Add(iloscPozycji);
            polecenie.Add(dodatkoweLinie.Count);

            var dodatkoweLinieBuilder = "";
            foreach (var linia in dodatkoweLinie)
            {
                // Each extra line is terminated by a carriage return, which acts as the field
                // separator for text in this protocol.
                dodatkoweLinieBuilder += linia + "\r";
            }
            ExecuteCommand(polecenie.ToArray(), "$h", dodatkoweLinieBuilder.ToString());
            return GetErrorCode();
        }

        /// <summary>
        /// Sends one receipt item as "{line number}$l" followed by name, quantity, tax letter, unit
        /// price and gross value, for example "2$lMilk\r1.5\rA/3.20/4.80/". Returns the status code
        /// from GetErrorCode.
        /// </summary>
        protected int NowaLinia(int numerLinii, int rodzajRabatu, int idOpisuRabatu, string nazwa, decimal ilosc, char ptu, decimal brutto, decimal cena, decimal rabat, string opisRabatu)
        {
            var polecenie = new List<object>();
            polecenie.Add(numerLinii);
            // Decimal values are printed with the current culture and any comma is replaced by a
            // dot, so the printer always receives a dot separator. Prices are formatted with two
            // decimals, while the quantity keeps whatever scale the decimal carries.
            string parameters = nazwa + "\r" + ilosc.ToString().Replace(",", ".") + "\r" + ptu.ToString() + "/" + cena.ToString("F2").Replace(",", ".") + "/" + brutto.ToString("F2").Replace(",", ".") + "/";
            ExecuteCommand(polecenie.ToArray(), "$l", parameters);
            return GetErrorCode();
        }

        /// <param name="idRodzajuRabatu">Zgodnie z dokumentacją fiskalnej powinna być traktowana jako parametr wyliczeniowy i przyjmować jedną z wartości:
        /// 1 - zniżka kwotowa
        /// 2 - premia kwotowa
        /// 3 - zniżka procentowa(default)
        /// 4 - premia procentowa</param>
        protected int ZawierdzenieTransakcji2(int rabatProc, string numerSystemowy, string kodKreskowy, int idRodzajuRabatu, string kasa, string kasjer, decimal wplataKwota, decimal total, decimal rabat, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            // Finishes an open receipt in several steps: payments ($b, one per Wplata), totals and
            // cashier data ($y), and two closing commands ($z with 20 and 28). After each step,
            // any status other than 0 or the paper/battery code returns immediately, so the caller
            // can decide whether to cancel the receipt.
            string parameters = "";
            int errorCode = 0;
            var polecenie = new List<object>();
            polecenie.Add(1);
            switch (formaPlatnosci.TypNaParagonie)
            {
                case FiscalFormyPlatnosci.GOTOWKA:
                    polecenie.Add(0);
                    break;

                case FiscalFormyPlatnosci.KARTA:
                    polecenie.Add(1);
                    break;

                case FiscalFormyPlatnosci.PRZELEW:
                    polecenie.Add(5);
                    break;

                case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                    polecenie.Add(6);
                    break;

                default:
                    polecenie.Add(6);
                    break;
            }
            // Because errorCode is still 0 here, this reads the printer status left by the last
            // item line before any payment is sent.
            if (errorCode == 0)
                errorCode = GetErrorCode();
            // The paper/battery code is tolerated at every step so the receipt can still be
            // completed; any other non-zero code stops finishing it.
            if (errorCode != 0 && errorCode != BRAK_PAPIERU_LUB_AKUMULATOR)
                return errorCode;

            decimal faktyczneWplaty = 0;
            foreach (var wplata in wplaty)
            {
                var polecenie2 = new List<object>();
                polecenie2.Add(1);
                var nazwaP = "";
                // Maps each payment form to the printer's payment code and a name field. Cash,
                // card and transfer send a single space as the name. Other forms use code 4 with a
                // name cut to 16 characters, for example a 20-character name keeps its first 16.
                switch (wplata.FormaPlatnosci.TypNaParagonie)
                {
                    case FiscalFormyPlatnosci.GOTOWKA:
                        polecenie2.Add(0);
                        nazwaP = " ";
                        break;

                    case FiscalFormyPlatnosci.KARTA:
                        polecenie2.Add(1);
                        nazwaP = " ";
                        break;

                    case FiscalFormyPlatnosci.PRZELEW:
                        polecenie2.Add(5);
                        nazwaP = " ";
                        break;

                    case FiscalFormyPlatnosci.ZAPLACONO_PRZELEWEM:
                        polecenie2.Add(4);
                        nazwaP = "ZAP.PRZELEWEM";
                        break;

                    default:
                        polecenie2.Add(4);
                        nazwaP = wplata.FormaPlatnosci.Nazwa.Substring(0, Math.Min(wplata.FormaPlatnosci.Nazwa.Length, 16));
                        break;
                }
                var kwota_wpt = wplata.Kwota;
                // Amount with two decimals and a dot, then the name, then a carriage return, e.g.
                // "12.50/ \r" for cash.
                var parameters2 = kwota_wpt.ToString("F2").Replace(",", ".") + "/" + nazwaP + "\r";
                ExecuteCommand(polecenie2.ToArray(), "$b", parameters2);
                errorCode = GetErrorCode();
                if (errorCode != 0 && errorCode != BRAK_PAPIERU_LUB_AKUMULATOR)
                    return errorCode;
                faktyczneWplaty += kwota_wpt;
            }

            // The semicolon list becomes "0;3;1;0;{idRodzajuRabatu};0;0;0;0;0;0;0$y". Only the
            // fifth position varies, taking the discount kind described in the parameter
            // documentation.
            var polecenie3 = new List<object>();
            polecenie3.Add(0);
            polecenie3.Add(3);
            polecenie3.Add(1);
            polecenie3.Add(0);
            polecenie3.Add(idRodzajuRabatu);
            polecenie3.Add(0);
            polecenie3.Add(0);
            polecenie3.Add(0);
            polecenie3.Add(0);
            polecenie3.Add(0);
            polecenie3.Add(0);
            polecenie3.Add(0);
            // Text fields for $y: cash register, cashier, an empty line, then
            // total/0/discount/0/0/. With suma 25.4 and rabat 0 the tail reads "25.40/0/0/0/0/".
            parameters = kasa + "\r" + kasjer + "\r\r" + total.ToString("F2").Replace(",", ".") + "/" + 0.ToString() + "/" + rabat.ToString() + "/0/0/";
            ExecuteCommand(polecenie3.ToArray(), "$y", parameters);
            errorCode = GetErrorCode();
            if (errorCode != 0 && errorCode != BRAK_PAPIERU_LUB_AKUMULATOR)
                return errorCode;
            var polecenie4 = new List<object>();
            polecenie4.Add(20);
            polecenie4.Add(0);
            var parameters4 = "";
            // Sends the system receipt number as the text line of the "20;0$z" command.
            parameters4 = numerSystemowy + "\r";
            ExecuteCommand(polecenie4.ToArray(), "$z", parameters4);
            // Once errorCode holds the paper/battery code from an earlier step, these checks are
            // skipped and that code is what the method finally returns.
            if (errorCode == 0)
                errorCode = GetErrorCode();
            if (errorCode != 0 && errorCode != BRAK_PAPIERU_LUB_AKUMULATOR)
                return errorCode;
            var polecenie5 = new List<object>();
            polecenie5.Add(28);
            polecenie5.Add(0);
            var parameters5 = "";
            ExecuteCommand(polecenie5.ToArray(), "$z", parameters5);
            if (errorCode == 0)
                errorCode = GetErrorCode();
            return errorCode;
        }

        /// <summary>
        /// Tylko w przypadku gdy nie wydrukowano żadnej lini paragonu
        /// </summary>
        protected int AnulowanieTransakcji()
        {
            // Sends "0$e" and returns the resulting status.
            var polecenie = new List<object>();
            polecenie.Add(0);
            var parameters = "";
            ExecuteCommand(polecenie.ToArray(), "$e", parameters);
            return GetErrorCode();
        }

        protected int OtwarcieSzuflady()
        {
            // Sends "1$d" and returns the resulting status code; OtworzSzuflade turns a non-zero
            // code into an exception.
            var polecenie = new List<object>();
            polecenie.Add(1);
            var parameters = "";
            ExecuteCommand(polecenie.ToArray(), "$d", parameters);
            return GetErrorCode();
        }

        #endregion

        #region Protokół OrderLink

        /// <summary>
        /// Builds "p1;p2;...{idRozkazu}{stringParameters}". Each parameter is rendered with
        /// ToString, and the final semicolon is removed so the id directly follows the last value.
        /// For example, [5, 0] with "$h" gives "5;0$h". With no parameters the message starts
        /// directly with the id. Errors other than FiscalPrinterException are wrapped, and timeouts
        /// get a separate "not responding" message.
        /// </summary>
        private void ExecuteCommand(object[] parameters, string idRozkazu, string stringParameters)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                foreach (var param in parameters)
                {
                    stringBuilder.Append(param.ToString());
                    stringBuilder.Append(";");
                }
                if (stringBuilder.Length > 0)
                {
                    if (stringBuilder[stringBuilder.Length - 1] == ';')
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                stringBuilder.Append(idRozkazu);
                stringBuilder.Append(stringParameters);

                SendMessage(stringBuilder.ToString());
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (TimeoutException tex)
            {
                throw this.CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji ExecuteCommand", tex);
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji ExecuteCommand", ex);
            }
        }

        /// <summary>
        /// Builds the same message text as ExecuteCommand but sends it without a checksum. Only
        /// PobierzWersje uses it.
        /// </summary>
        private void ExecuteCommandNoCheckSum(object[] parameters, string idRozkazu, string stringParameters)
        {
            try
            {
                var stringBuilder = new StringBuilder();
                foreach (var param in parameters)
                {
                    stringBuilder.Append(param.ToString());
                    stringBuilder.Append(";");
                }
                if (stringBuilder.Length > 0)
                {
                    if (stringBuilder[stringBuilder.Length - 1] == ';')
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                stringBuilder.Append(idRozkazu);
                stringBuilder.Append(stringParameters);

                SendMessageNoCheckSum(stringBuilder.ToString());
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (TimeoutException tex)
            {
                throw this.CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji ExecuteCommand", tex);
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji ExecuteCommand", ex);
            }
        }

        /// <summary>
        /// Frames the message as ESC P + message + checksum + ST and writes it in Mazovia encoding.
        /// The checksum starts at 0xFF and is XORed with every message byte. For bytes 0x31, 0x23,
        /// 0x65 it runs 0xFF→0xCE→0xED→0x88 and is sent as "88".
        /// </summary>
        private void SendMessage(string message)
        {
            try
            {
                // Opening here lets every command run without an explicit OpenPort call. OpenPort
                // itself calls back into this method through SetErrorType, but by then the port is
                // already open.
                if (!Port.IsOpen)
                    this.OpenPort();
                var command = new StringBuilder();
                // Stale input is cleared before writing, so the following reads (ReadTo, ReadByte)
                // see only the reply to this command.
                Port.DiscardInBuffer();
                //get the bytes for the message
                var buffer = MazoviaEncoding.Mazovia.GetBytes(message);

                //calculate the checksum by xoring all the bytes
                //together
                int suma = 0xFF;// starting suma
                foreach (var datachar in buffer)
                    suma ^= datachar;

                //create the resulting message

                command = new StringBuilder();

                // Convert.ToString with base 16 gives lowercase hex without leading zeros. A
                // one-digit result is padded, so 0x0A becomes "0a" and the checksum is always two
                // characters.
                var hash = Convert.ToString(unchecked((byte)suma), 16);
                if (hash.Length == 0)
                    hash = "00";
                else if (hash.Length == 1)
                    hash = "0" + hash;

                command.Append(ESC_P);
                command.Append(message);
                command.Append(hash);

                command.Append(ST);
                // The fully framed text, including control characters and checksum, is what
                // listeners of FiscalPrinterLogEvent receive.
                LogujZdarzenie(command.ToString());
                
                var commandBytes = MazoviaEncoding.Mazovia.GetBytes(command.ToString());
                
                Port.Write(commandBytes, 0, commandBytes.Length);


            }
            catch (FiscalPrinterException ex)
            {
                throw ex;

            }
            catch (TimeoutException tex)
            {
                throw this.CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji SendMessage", tex);
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji SendMessage", ex);
            }
        }

        /// <summary>
        /// Same framing as SendMessage but with no checksum between the message and ST.
        /// </summary>
        private void SendMessageNoCheckSum(string message)
        {
            try
            {
                if (!Port.IsOpen)
                    this.OpenPort();
                var command = new StringBuilder();
                Port.DiscardInBuffer();

                //create the resulting message

                command = new StringBuilder();
                command.Append(ESC_P);
                command.Append(message);
                command.Append(ST);
                LogujZdarzenie(command.ToString());
                
                var commandBytes = MazoviaEncoding.Mazovia.GetBytes(command.ToString());
                
                Port.Write(commandBytes, 0, commandBytes.Length);


            }
            catch (FiscalPrinterException ex)
            {
                throw ex;

            }
            catch (TimeoutException tex)
            {
                throw this.CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji SendMessage", tex);
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji SendMessage", ex);
            }
        }

        #endregion

        #region PrinterInterfaces Members

        /// <summary>
        /// Default value returned by Symbol until it is assigned.
        /// </summary>
        private string _Symbol = "InnovaProfitEJ";

        #endregion

        public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;

        public string Symbol
        {
            get
            {
                return this._Symbol;
            }
            set
            {
                this._Symbol = value;
            }
        }

        #region PrinterInterfaces Properties

        /// <summary>
        /// Becomes true when PortName is assigned and false again when OpenPort fails.
        /// </summary>
        private bool _IsSet;

        public bool IsSet
        {
            get
            {
                return this._IsSet;
            }
        }

        private string _Name;

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public AlraRel.IKSORIS.Printers.FiscalPrintersModels.FiscalPrinterModel Model
        {
            get;
            set;
        }

        #endregion

        #region PrinterInterfaces

        private bool _ClosePortAfterOperation = false;

        public bool ClosePortAfterOperation
        {
            get
            {
                return this._ClosePortAfterOperation;
            }
            set
            {

            }
        }
        string _PortName;

        SerialPort Port;

        public string PortName
        {
            get
            {
                return _PortName;
            }
            set
            {
                // Setting a name marks the printer as configured. It only takes effect on the next
                // OpenPort while the port is closed.
                this._PortName = value;
                this._IsSet = true;

            }
        }

        /// <summary>
        /// Applied only when OpenPort creates a new port, so a change has no effect on a port that
        /// is already open.
        /// </summary>
        private int _BaudRate = 9600;

        public int BaudRate
        {
            get
            {
                return this._BaudRate;
            }
            set
            {
                this._BaudRate = value;
            }
        }
        
        /// <summary>
        /// A reply byte is accepted as an ENQ status only when its upper four bits are 0x6. For
        /// example, 0x64 passes and decodes to CMD set, while 0x70 fails.
        /// </summary>
        private const byte ENQ_RESP_MASK = 0xF0;
        private const byte ENQ_RESP_SIGNATURE = 0x60;

        /// <summary>
        /// DLE replies must match 0x70 (0x38 &lt;&lt; 1) in their upper five bits. For example,
        /// 0x74 passes with ONL set, and 0x76 adds PE_AKK.
        /// </summary>
        private const byte DLE_RESP_MASK = 0xF8;
        private const byte DLE_RESP_SIGNATURE = (0x38 << 1);


        /// <summary>
        /// Local codes are negative so they cannot clash with the positive codes parsed from the
        /// printer's long error text. ParseErrorCode has a message for each of them.
        /// </summary>
        private const int ERR_FMT_ENQ = -52;
        private const int ERR_FMT_DLE = -53;
        private const int BRAK_PAPIERU_LUB_AKUMULATOR = -54;
        private const int STAN_OFFLINE = -55;
        private const int BLAD_MECH_STER = -56;
        private const int NO_ERROR = 0;
        private const int NIE_ROZPOZNANO_KOMENDY = -57;


        /// <summary>
        /// Read timeout in milliseconds applied to the port on open. It bounds ReadByte and ReadTo,
        /// whose TimeoutException drives the DLE fallback in GetErrorCode.
        /// </summary>
        private int SHORT_READ_TIMEOUT = 4000;
        private int LONG_READ_TIMEOUT = 300000;

        private const string ENQ =   "\x05";
        private const string DLE =   "\x10";
        private const string BEL =   "\x07";
        private const string CAN =   "\x18";
        /// <summary>
        /// Messages are framed between ESC P and ST (ESC \), and replies read with ReadTo(ST) end
        /// at the same terminator.
        /// </summary>
        private const string ESC_P = "\x1BP";//znak odpowiedzi
        private const string ESC =   "\x1B";
        private const string ST =    "\x1B\x5C";
        private const string CR =  "\x0D";//znak odpowiedzi

        /// <summary>
        /// A pre-framed request with no checksum. GetLongError sends it directly, bypassing
        /// SendMessage and its logging.
        /// </summary>
        private const string LBFSTRQ = "\x1BP#s\x1B\x5C";//Czyta opis błędu 




        /// <summary>
        /// Returns 0 at once if the port is open. Otherwise it builds a new SerialPort (8-bit
        /// default data, no parity, one stop bit, XOn/XOff, RTS and DTR on), opens it and sends
        /// "1#e" through SetErrorType. Any failure, including one in SetErrorType, clears IsSet and
        /// is wrapped with the port name.
        /// </summary>
        public int OpenPort()
        {
            if (this.Port == null)
                this.Port = new System.IO.Ports.SerialPort();
            if (this.Port.IsOpen)
                return 0;
            try
            {
                this.Port = new System.IO.Ports.SerialPort();
                Port.PortName = PortName;
                Port.BaudRate = BaudRate;
                Port.Parity = Parity.None;
                Port.StopBits = StopBits.One;
                Port.ReadTimeout = this.SHORT_READ_TIMEOUT;
                Port.RtsEnable = true;
                Port.DtrEnable = true;
                Port.Handshake = Handshake.XOnXOff;

                Port.Open();

                this.SetErrorType(1);

                return 0;
            }
            catch (Exception ex)
            {
                this._IsSet = false;
                throw this.CreateException("Błąd podczas otwierania portu :" + this.PortName, "Błąd podczas otwierania portu :" + this.PortName, ex);
            }
        }

        public void Init()
        {
        }

        /// <summary>
        /// Returns 0 when there is no port or it is already closed; close failures are wrapped with
        /// the port name.
        /// </summary>
        public int ClosePort()
        {
            if (this.Port == null)
                return 0;
            if (!this.Port.IsOpen)
                return 0;
            try
            {
                this.Port.Close();
                return 0;
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd podczas zamykania portu :" + this.PortName, "Błąd podczas zamykania portu :" + this.PortName, ex);
            }
        }

        #endregion
        #region Wlasności drukarki
        #endregion


        #region Raportowanie błędów

        /// <summary>
        /// Sends "{typ}#e" without reading a status; OpenPort calls it with 1 right after opening.
        /// </summary>
        private void SetErrorType(int typ)
        {
            var polecenie = new List<object>();
            polecenie.Add(typ);
            ExecuteCommand(polecenie.ToArray(), "#e", "");
        }


        /// <summary>
        /// Turns a code into a user message. Positive values come from the printer's long error
        /// text, negative ones from this class's own checks. Any other value, including -1 from a
        /// failed parse, falls to the default text with the number appended.
        /// </summary>
        private string ParseErrorCode(int errorCode)
        {
            switch (errorCode)
            {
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
                default:
                    return "Błąd o nierozponanym kodzie : " + errorCode.ToString();
            }
        }

        /// <summary>
        /// Utwórz wyjątek w przypadku, gdy komenda została wykonana ale zwrócony został błąd o numerze ErrorCode
        /// </summary>
        private FiscalPrinterException CreateException(int ErrorCode)
        {
            // The printer-error overload puts both the parsed text and the numeric code into the
            // user message.
            var error = this.ParseErrorCode(ErrorCode);
            return new FiscalPrinterException("Błąd drukarki fiskalną " + error + " Kod błędu:" + ErrorCode.ToString(), error, "InnovaFiscalPrinter");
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
        /// Wykonaj krótką procedurę wykrywania błędu poprzez wysłanie sygnału ENQ do drukarki
        /// </summary>
        private int GetErrorCode()
        {
            // Status is read in two parts: the ENQ byte, then the long error text. CMD set means
            // success and gives 0 even if a long error code was read. CMD clear returns the parsed
            // code, or NIE_ROZPOZNANO_KOMENDY when the code is 0. A parse failure yields -1 and is
            // returned as is.
            if (!this.Port.IsOpen)
                this.OpenPort();
            Port.DiscardInBuffer();
            try
            {
                //Odczytaj stan drukarki
                tCASH_REGISTER_STATUS status = this.GetENQ();
                int eCode = GetLongError();
                if (status.CMD)
                {
                    return 0;
                }
                if (!status.CMD && eCode != 0)
                    return eCode;
                return NIE_ROZPOZNANO_KOMENDY;
            }
            catch (TimeoutException)
            {
                //Mozliwe ze drukarka wstrzymała odpowiedź - spróbój przy uzyciu sygnału DLE
                var status2 = this.GetDLE();
                if (status2.PE_AKK)
                    return BRAK_PAPIERU_LUB_AKUMULATOR;
                if (status2.ERR)
                    return BLAD_MECH_STER;
                if (!status2.ONL)
                    return STAN_OFFLINE;

                throw new FiscalPrinterException("Przekroczony czas oczekiwania na odpowiedź", "Przekroczony czas oczeki wania na odpowiedź GetErrorCode" + status2.ToString(), "Innova");
                
            }
        }
        #endregion


        /// <summary>
        /// Writes ENQ and decodes one reply byte. A byte without the 0x6 signature triggers one
        /// more attempt after clearing input, and a second bad byte raises ERR_FMT_ENQ. A read
        /// timeout propagates as TimeoutException.
        /// </summary>
        private tCASH_REGISTER_STATUS GetENQ()
        {
            tCASH_REGISTER_STATUS status = new tCASH_REGISTER_STATUS();
            Port.DiscardInBuffer();
            Port.Write(ENQ);
            var pom_buf = Port.ReadByte();
            if ((pom_buf & ENQ_RESP_MASK) != ENQ_RESP_SIGNATURE)
            {
                status = new tCASH_REGISTER_STATUS();
                this.Port.DiscardInBuffer();
                this.Port.Write(ENQ);
                pom_buf = this.Port.ReadByte();
                if ((pom_buf & ENQ_RESP_MASK) != ENQ_RESP_SIGNATURE)
                    throw this.CreateException(ERR_FMT_ENQ);
                else
                {
                    status.FSK = (pom_buf & (1 << 3)) != 0;
                    status.CMD = (pom_buf & (1 << 2)) != 0;
                    status.PAR = (pom_buf & (1 << 1)) != 0;
                    status.TRF = (pom_buf & (1 << 0)) != 0;
                    return status;
                }

            }
            else
            {
                status.FSK = (pom_buf & (1 << 3)) != 0;
                status.CMD = (pom_buf & (1 << 2)) != 0;
                status.PAR = (pom_buf & (1 << 1)) != 0;
                status.TRF = (pom_buf & (1 << 0)) != 0;
            }
            return status;
        }

        private tCASH_REGISTER_STATUS2 GetDLE()
        {
            tCASH_REGISTER_STATUS2 status = new tCASH_REGISTER_STATUS2();
            // Both buffers are cleared, so pending output and stale input cannot be mistaken for
            // the status reply.
            this.Port.DiscardOutBuffer();
            this.Port.DiscardInBuffer();

            this.Port.Write(DLE);

            var pom_buf = this.Port.ReadByte();
            if ((pom_buf & DLE_RESP_MASK) != DLE_RESP_SIGNATURE)
                throw this.CreateException(ERR_FMT_DLE);


            status.ONL = (pom_buf & (1 << 2)) != 0;
            status.PE_AKK = (pom_buf & (1 << 1)) != 0;
            status.ERR = (pom_buf & (1 << 0)) != 0;
            return status;
        }

        /// <summary>
        /// Extracts the number between the first "X" and the first ";". For example, "#X18;..."
        /// gives 18. The result is -1 when either marker is absent, ";" comes first, or the text
        /// between is not an integer.
        /// </summary>
        private int ParseLongErrorMessage(string error)
        {
            var startIndex = error.IndexOf("X");
            var endIndex = error.IndexOf(";");
            if (startIndex >= 0 && endIndex > startIndex)
            {
                int result = 0;
                if (int.TryParse(error.Substring(startIndex + 1, endIndex - startIndex - 1), out result))
                    return result;
                else
                    return -1;
            }
            else
                return -1;
        }

        private int GetLongError()
        {
            // The reply is read up to ST, so the text passed on excludes the terminator.
            Port.Write(LBFSTRQ);
            string text = Port.ReadTo(ST);
            return this.ParseLongErrorMessage(text);
        }

        /// <summary>
        /// Always throws; this printer does not provide totalizer values.
        /// </summary>
        public decimal GetWartoscTotalizerow()
        {
            throw this.CreateException("Ta drukarka nie obsluguje pobierania totalizerów", "Ta drukarka nie obsluguje pobierania totalizerów");
        }

        /// <summary>
        /// Sends "yy;M;d;H;m;s$c". The year is two digits and the other fields are unpadded
        /// integers. Any non-zero status becomes an exception with the parsed message.
        /// </summary>
        public void UstawCzas(DateTime newDate)
        {
            this.OpenPort();

            var parameters = new List<object>();

            parameters.Add(newDate.ToString("yy")); //data - rok
            parameters.Add(newDate.Month); //data - miesiąc
            parameters.Add(newDate.Day); //data - dzień
            parameters.Add(newDate.Hour); //czas - godzina
            parameters.Add(newDate.Minute); //czas - minuty
            parameters.Add(newDate.Second); //czas - sekundy

            this.ExecuteCommand(parameters.ToArray(), "$c", "");
            var errorCode = GetErrorCode();
            if (errorCode != 0)
            {
                throw new FiscalPrinterException("Nie udało się przestawić czasu w drukarce fiskalnej." + this.ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
            }
        }

        /// <summary>
        /// Sends "0#c" and reads the reply up to ST. It keeps the text after the first "C" and
        /// before the last "0", then splits it on ";" into year, month, day, hour and minute. The
        /// year is two digits offset by 2000, and seconds are set to 0.
        /// </summary>
        public DateTime PobierzCzas()
        {
            try
            {
                this.OpenPort();

                var parameters = new List<object>();
                parameters.Add(0);

                this.ExecuteCommand(parameters.ToArray(), "#c", "");
                var response = Port.ReadTo(ST);
                response = response.Substring(response.IndexOf("C") + 1);
                // Cutting at the last "0" is what separates the date fields from the rest of the
                // reply. If a field itself ends the text with a zero, that zero is removed too.
                response = response.Substring(0, response.LastIndexOf("0"));
                var responseTokens = response.Split(new char[] { ';' });
                var year = 2000 + int.Parse(responseTokens[0]);
                var month = int.Parse(responseTokens[1]);
                var day = int.Parse(responseTokens[2]);
                var h = int.Parse(responseTokens[3]);
                var m = int.Parse(responseTokens[4]);
                return new DateTime(year, month, day, h, m, 0);
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (TimeoutException tex)
            {
                throw this.CreateException("Drukarka fiskalna nie odpowiada", "Błąd w funkcji PobierzCzas", tex);
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd komunikacji z drukarką fiskalna", "Błąd w funkcji PobierzCzas", ex);
            }
        }

        #region Wersja, Check


        /// <summary>
        /// Sends "#v" without a checksum and reads the reply up to ST. The text after "R" is split
        /// on "/": the first token is the type, and the integer before the first dot of the second
        /// token is the version. For example, "X/ 2.15" gives version 2. If parsing fails, the
        /// result is an empty type with version 1.
        /// </summary>
        public InnovaWersja PobierzWersje()
        {
            var polecenie = new List<object>();
            this.ExecuteCommandNoCheckSum(polecenie.ToArray(), "#v", "");
            string response = Port.ReadTo(ST);
            response = response.Substring(response.IndexOf("R")+1);
            InnovaWersja result = new InnovaWersja();
            try
            {
                var responseTokens = response.Split('/');
                var typ = responseTokens[0];
                var wersjaS = responseTokens[1].Trim();
                result.typ = typ;
                result.wersja = int.Parse(wersjaS.Substring(0, wersjaS.IndexOf(".")));
                return result;
            }
            catch (Exception)
            {
                result.typ = "";
                result.wersja = 1;
                return result;
            }
        }


        #endregion

        #region Rozliczenie, Raport, Otwarcie szuflady
        /// <summary>
        /// Always true, telling callers that RaportDobowy is supported.
        /// </summary>
        public bool IsRaportDobowy
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sends "0#r" and turns a non-zero status into an exception. Exceptions other than
        /// FiscalPrinterException are wrapped with a report-specific message.
        /// </summary>
        public void RaportDobowy(DateTime? data = null)
        {
            try
            {
                this.OpenPort();
                var p1 = 0;

                var parameters = new List<object>();
                parameters.Add(p1);

                this.ExecuteCommand(parameters.ToArray(), "#r", "");
                var errorCode = GetErrorCode();
                if (errorCode != 0)
                {
                    throw new FiscalPrinterException(this.ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
                }
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd podczas drukowania raportu dobowego", "Błąd podczas drukowania raportu dobowego", ex);
            }
        }

        #endregion Rozliczenie
        #region PrinterInterfaces functions

        /// <summary>
        /// Prints one receipt. It rejects over 80 items and refuses when DLE reports offline. If
        /// the ENQ status shows an open receipt, it cancels it first. It then begins a transaction
        /// and checks that PAR is now set, sends one line per item, and finishes via
        /// ZawierdzenieTransakcji2 while PAR is still set. It returns true on success and also when
        /// the only problem is the paper/battery code.
        /// </summary>
        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje,
            IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            try
            {
                this.LogujZdarzenie(string.Format("Wydruk paragonu nr {0}, kodkreskowy:{1}, kasa:{2},kasjer:{3},suma:{4}", numerSystemowy, kodKreskowy, kasa, kasjer, suma));
                var errorCode = 0;

                if (pozycje.Count > 80)
                {
                    throw this.CreateException("Nie można wydrukować paragonu z większą liczbą pozycji niż 40. Skontaktuj się z producentem", "Za dużo pozycji zostało przekazanych do drukowania");
                }

                this.OpenPort();
                //Sprawdź czy drukarka jest w trybie offline
                try
                {
                    // A timeout here means no reply to DLE and is reported as the printer not
                    // responding.
                    var status7 = this.GetDLE();
                    if (!status7.ONL)
                        throw this.CreateException("Drukarka w trybie offline", "Drukarka w trybie offline");
                }
                catch (TimeoutException)
                {
                    throw this.CreateException("Drukarka fiskalna nie odpowiada", "Drukarka fiskalna nie odpowiada");
                }
                //Sprawdź czy jest otwarty paragon
                var status6 = this.GetENQ();
                if (status6.PAR) //Jeżeli drukarka wznowiła transakcję anuluj ją
                    errorCode = this.AnulowanieTransakcji();
                if (errorCode == 0)
                {
                    //Rozpocznij transakcję
                    var dodatkoweLinie = new List<string>();
                    errorCode = this.PoczątekTransakcji(pozycje.Count, dodatkoweLinie);
                    if (errorCode == 0 && this.GetENQ().PAR)
                    {
                        //Drukuj pozycje
                        int nrLinii = 1;
                        foreach (var c in pozycje)
                        {
                            // Names of 40 or more characters are cut to 39. For example, a
                            // 45-character name sends its first 39 characters, while a
                            // 39-character name is sent whole.
                            var nazwa = c.NazwaTowaru.Length >= 40 ? c.NazwaTowaru.Substring(0, 39) : c.NazwaTowaru;
                            // Line numbers start at 1 and follow the item order. Discount
                            // arguments are fixed at 0, and the tax letter is the first element of
                            // PTU.
                            errorCode = this.NowaLinia(nrLinii++, 0, 0, nazwa, c.Ilosc, c.PTU[0], c.Wartosc, c.Cena, 0.00m, "");
                            if (errorCode != 0)
                            {
                                // After a failed line the receipt is cancelled and the loop stops.
                                // The later check on errorCode still throws with the original
                                // code.
                                this.AnulowanieTransakcji();
                                break;
                            }
                        }
                        if (errorCode == 0 && this.GetENQ().PAR)
                        {
                            errorCode = this.ZawierdzenieTransakcji2(0, numerSystemowy, kodKreskowy, 0, kasa, kasjer, 0m, suma, 0m, formaPlatnosci, wplaty);
                        }
                        if (errorCode != 0 && errorCode != BRAK_PAPIERU_LUB_AKUMULATOR)
                        {
                            // Cancelling is attempted only when the printer is online and still
                            // holds an open receipt; the error is thrown in either case.
                            if (this.GetDLE().ONL && this.GetENQ().PAR)
                            {
                                this.AnulowanieTransakcji();
                            }
                            throw new FiscalPrinterException(this.ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
                        }
                        return true;
                    }
                    else
                    {
                        throw new FiscalPrinterException("Nie udało się rozpocząć transakcji", "", "");
                    }
                }
                else
                {
                    throw new FiscalPrinterException(this.ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
                }
            }
            catch (FiscalPrinterException fe)
            {
                throw fe;
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd podczas wydruku paragonu", "Nieznany błąd podczas wydruku paragonu", ex);
            }
            finally
            {
            }
        }

        public bool OtworzSzuflade()
        {
            try
            {
                this.OpenPort();
                var errorCode = this.OtwarcieSzuflady();
                if (errorCode != 0)
                {
                    throw new FiscalPrinterException(this.ParseErrorCode(errorCode), "Błąd:" + errorCode.ToString(), "Innova");
                }
                return true;
            }
            catch (FiscalPrinterException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw this.CreateException("Błąd podczas otwierania szuflady", "Błąd podczas otwierania szuflady", ex);
            }
        }
        /// <summary>
        /// Raises FiscalPrinterLogEvent only when someone is subscribed, with a fixed driver name
        /// and the given message.
        /// </summary>
        private void LogujZdarzenie(string message)
        {
            
            if(this.FiscalPrinterLogEvent!=null)
            {
                 var logArg=new FiscalPrinterLogArg();
                logArg.Driver="Protokół Innova";
                logArg.Polecenie=message;
                this.FiscalPrinterLogEvent(this,logArg);
            }
        }

        public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;
    }
    #endregion
    #region wersja
    #endregion
}
