/*
 * Keeps process-wide printer state in static members: one fiscal printer, up to five ticket
 * printers, up to three document printers and three Zlecenia printers, two print-pattern
 * collections, and one message list per PrinterMessageType. Each Init method reads its slots from
 * Config and builds printer objects through PrintersFactory or directly. Problems are recorded as
 * messages rather than thrown, so callers read GetMessageByType or GetMessageListByType
 * afterwards. A slot whose name is UZYJ_FISKALNEJ reuses the fiscal printer object, so
 * InitFiscalPrinter must run before InitTicketPrinters, InitDocumentPrinter and
 * InitZleceniaPrinter for such slots to succeed. InitTicketPrinters then reloads the print
 * patterns filtered by the driver ids of the ticket printers it built, and GetPattern resolves a
 * pattern text per driver from them.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class PrinterManager
    {
        /// <summary>
        /// Bounds the slot loop in InitTicketPrinters. Slot numbers 1 to 5 map to the P_Biletow*
        /// Config fields in the get/set switches below, so a larger value would make the extra
        /// slots read an empty name and driver 0.
        /// </summary>
        public const int TICKET_PRINTERS_MAX_COUNT = 5;
        /// <summary>
        /// InitDocumentPrinter and InitZleceniaPrinter call slots 1, 2 and 3 explicitly rather than
        /// looping over this value, so changing it does not change how many slots they initialise.
        /// </summary>
        public const int DOCUMENT_PRINTERS_MAX_COUNT = 3;

        /// <summary>
        /// A message text plus a Temp flag. Temp messages are the only ones ClearTempMessages
        /// removes; GetPattern adds them as temp, while the Init paths add them as non-temp.
        /// </summary>
        private class Message
        {
            public Message(string msg)
            {
                Msg = msg;
            }
            public Message(string msg, bool temp)
            {
                Msg = msg;
                Temp = temp;
            }
            public string Msg { get; set; }

            public bool Temp { get; set; }

            /// <summary>
            /// AddMessage's duplicate check compares ToString(), so two messages with the same text
            /// but different Temp flags count as duplicates and only the first one added is kept.
            /// </summary>
            public override string ToString()
            {
                return Msg;
            }
        }
        /// <summary>
        /// The bool passed to Add(string, bool) is stored as Message.Temp, whatever the parameter
        /// is called.
        /// </summary>
        private class MessageListC : List<Message>
        {
            public void Add(string message)
            {
                // The argument is a Message, so overload resolution picks List<Message>.Add here
                // rather than recursing into this method.
                this.Add(new Message(message));
            }
            public void Add(string message, bool frominit)
            {
                this.Add(new Message(message, frominit));
            }
            /// <summary>
            /// Lazily projects the texts in insertion order; callers materialise it with ToArray or
            /// ToList.
            /// </summary>
            public IEnumerable<string> Strings => this.Select(m => m.Msg);

            public void ClearTempMessages()
            {
                // Walks backwards so each removal only shifts entries already visited. Message
                // does not override Equals, so Remove deletes this exact object.
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].Temp)
                    {
                        this.Remove(this[i]);
                    }
                }

            }
        }
        /// <summary>
        /// Groups messages for one PrinterMessageType. AddMessage creates items on demand, so
        /// MessageList holds at most one item per type. The lookups use SingleOrDefault and rely on
        /// that.
        /// </summary>
        private class MessageItem
        {
            public MessageItem(PrinterMessageType type)
            {
                Type = type;
                Messages = new MessageListC();
            }
            public PrinterMessageType Type { get; set; }
            public MessageListC Messages { get; set; }

            public void ClearTempMessage()
            {
                Messages.ClearTempMessages();
            }
        }

        /// <summary>
        /// Shared by every Init method. Each Init clears only its own type's messages,
        /// ClearTempMessages drops only temp ones, and ClearMessages drops everything.
        /// </summary>
        private static List<MessageItem> MessageList { get; set; } = new List<MessageItem>();
        /// <summary>
        /// When true, message texts come from Translate on a braced key; when false, a fixed Polish
        /// text is used instead.
        /// </summary>
        public static bool TranslateMessages { get; set; }

        /// <summary>
        /// Re-raised from whichever fiscal printer is current. FiscalPrinterInit attaches the
        /// forwarding handler to each new printer, so subscribers here keep receiving warnings
        /// after the printer is replaced.
        /// </summary>
        public static event AlraRel.IKSORIS.Printers.FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;

        /// <summary>
        /// A configured name equal to this value is handled like an empty name: the slot counts as
        /// not set.
        /// </summary>
        private const string PUSTA_DRUKARKA = "wybierz";
        /// <summary>
        /// In-memory form of a slot name meaning "use the fiscal printer". Config stores
        /// FISKALNA_VALUE instead, and the Nazwa get/set pairs convert between the two, so the Init
        /// methods compare only against this constant.
        /// </summary>
        private const string UZYJ_FISKALNEJ = "Użyj drukarki fiskalnej";
        private const string FISKALNA_VALUE = "FISKALNA";

        #region WzorceWydruku
        private static WzorceWydrukuCollection _WzorceWydruku;
        /// <summary>
        /// Lazy: the first read while the field is null calls RefreshWzorceWydruku, which uses the
        /// ticket printers present at that moment. If it is read before InitTicketPrinters, the
        /// filter carries an empty driver list. Assigning null forces a reload on the next read.
        /// </summary>
        public static WzorceWydrukuCollection WzorceWydruku
        {
            get
            {
                if (_WzorceWydruku == null)
                    RefreshWzorceWydruku();
                return _WzorceWydruku;
            }
            set
            {
                _WzorceWydruku = value;
            }
        }

        private static WzorceWydrukuCollection _WzorceWydrukuEtykiety;
        /// <summary>
        /// Reading this while its field is null refreshes both pattern collections, not only this
        /// one, because RefreshWzorceWydruku assigns both fields.
        /// </summary>
        public static WzorceWydrukuCollection WzorceWydrukuEtykiety
        {
            get
            {
                if (_WzorceWydrukuEtykiety == null)
                    RefreshWzorceWydruku();
                return _WzorceWydrukuEtykiety;
            }
            set
            {
                _WzorceWydrukuEtykiety = value;
            }
        }

        #endregion WzorceWydruku'

        #region TicketPrinters
        /// <summary>
        /// Lista drukarek biletów, które zostały ustawione w konfiguracji (maksymalnie 5)
        /// Indeks określa numer drukarki czyli
        /// 1 - < 2 - < 3 - < 4 - < 5
        /// </summary>
        // nie zawiera drukarek, które nie zostały ustawione/zainicjowane
        public static Dictionary<int, AlraRel.IKSORIS.Printers.ITicketPrinter> TicketPrinters { get; set; } = new Dictionary<int, AlraRel.IKSORIS.Printers.ITicketPrinter>();

        /// <summary>
        /// TicketPrinters only receives slots that were built successfully, so this is true when at
        /// least one ticket slot is usable.
        /// </summary>
        public static bool IsTicketPrinters
        {
            get
            {
                return TicketPrinters.Count > 0;
            }
        }
        /// <summary>
        /// Returns "brak" for none, the Name of the only printer for one, and " wiele " for two or
        /// more. With exactly one entry, the values are copied into a list to take the first.
        /// </summary>
        public static string TicketPrintersName
        {
            get
            {
                if (TicketPrinters.Count == 0) return "brak";
                if (TicketPrinters.Count == 1) return (new List<AlraRel.IKSORIS.Printers.ITicketPrinter>(TicketPrinters.Values))[0].Name;
                return " wiele ";
            }
        }
        #endregion TicketPrinters

        #region FiskalPrinter
        /// <summary>
        /// One factory instance serves both FiscalPrinterInit and InitTicketPrinter.
        /// </summary>
        private static AlraRel.IKSORIS.Printers.PrintersFactory _PrintersFactory = new AlraRel.IKSORIS.Printers.PrintersFactory();
        /// <summary>
        /// Attached only when Config.P_FiskalnaLogowaniePolecen is set. For example, Driver "D" and
        /// Polecenie "P" are logged as "D:P".
        /// </summary>
        private static void LogFiscalPrinterMessage(AlraRel.IKSORIS.Printers.IFiscalPrinter printer, AlraRel.IKSORIS.Printers.FiscalPrinterLogArg arg)
        {
            iKsorisLogManager.WriteLog(arg.Driver + ":" + arg.Polecenie);
        }

        private static AlraRel.IKSORIS.Printers.IFiscalPrinter _FiskalPrinter;
        /// <summary>
        /// The getter returns the field as is, including a printer whose IsSet is false;
        /// IsFiscalPrinter is the readiness test.
        /// </summary>
        public static AlraRel.IKSORIS.Printers.IFiscalPrinter FiskalPrinter
        {
            get
            {
                return _FiskalPrinter;
            }
            set
            {
                // Closes the port of the printer being replaced before the reference is
                // overwritten. DetachFiskalPrinter closes the port itself and then clears the field
                // directly.
                if (IsFiscalPrinter)
                {
                    _FiskalPrinter.ClosePort();
                }
                _FiskalPrinter = value;
            }
        }

        /// <summary>
        /// Holds driver.Typ from the last factory call in FiscalPrinterInit. DetachFiskalPrinter
        /// does not reset it.
        /// </summary>
        public static int FiskalModel { get; set; }
        /// <summary>
        /// Returns Name and PortName joined by a space, e.g. a printer named "X" on port "COM1"
        /// gives "X COM1", or "brak" when IsFiscalPrinter is false.
        /// </summary>
        public static string FiscalPrinterName
        {
            get
            {
                if (IsFiscalPrinter) return _FiskalPrinter.Name + " " + FiskalPrinter.PortName;
                return "brak";
            }
        }

        /// <summary>
        /// Requires both a non-null printer and IsSet. The ticket fiscal branch and the
        /// FiskalPrinter setter rely on this; the document and Zlecenia fiscal branches check only
        /// non-null and ILinePrinter.
        /// </summary>
        public static bool IsFiscalPrinter
        {
            get
            {
                if (_FiskalPrinter == null) return false;
                if (_FiskalPrinter.IsSet == false) return false;
                return true;
            }
        }
        #endregion FiskalPrinter

        #region DocumentPrinter
        /// <summary>
        /// Keyed by slot number 1 to 3. Unset or failed slots are removed, so Count reflects usable
        /// slots. InitDocumentPrinter edits whichever dictionary is assigned here, in place.
        /// </summary>
        private static Dictionary<int, DocumentPrinter> _DocumentPrinters = new Dictionary<int, DocumentPrinter>();
        public static Dictionary<int, DocumentPrinter> DocumentPrinters
        {
            get
            {
                return _DocumentPrinters;
            }
            set
            {
                _DocumentPrinters = value;
            }
        }
        /// <summary>
        /// Same slot rules as _DocumentPrinters, filled by InitZleceniaPrinter from the Zlecenia
        /// Config fields.
        /// </summary>
        private static Dictionary<int, DocumentPrinter> _ZleceniaPrinters = new Dictionary<int, DocumentPrinter>();
        public static Dictionary<int, DocumentPrinter> ZleceniaPrinters
        {
            get
            {
                return _ZleceniaPrinters;
            }
            set
            {
                _ZleceniaPrinters = value;
            }
        }

        /// <summary>
        /// Czy dopuszcza drukowanie dokumentów
        /// </summary>
        public static bool IsDocumentPrinters
        {
            get
            {
                return _DocumentPrinters.Count > 0;
            }
        }

        public static bool IsZleceniaPrinters
        {
            get
            {
                return _ZleceniaPrinters.Count > 0;
            }
        }

        public static string DocumentPrintersName
        {
            get
            {
                if (_DocumentPrinters.Count == 0) return "brak";
                if (_DocumentPrinters.Count == 1) return (new List<DocumentPrinter>(_DocumentPrinters.Values))[0].Name;
                return " wiele ";
            }
        }

        /// <summary>
        /// True when any document slot's driver has type XTRA_REPORT_WINDOWS. Dictionary
        /// enumeration order is not documented to follow slot numbers.
        /// </summary>
        public static bool IsDefaultXRDocumentPrinter
        {
            get
            {
                return _DocumentPrinters.Values.FirstOrDefault(p => p.Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS) != null;
            }
        }
        /// <summary>
        /// Returns "" when no slot has an XTRA_REPORT_WINDOWS driver. InitDocumentPrinter assigns
        /// WindowsPrinter only in its last branch, where the name is not UZYJ_FISKALNEJ and the
        /// driver id is not 3.
        /// </summary>
        public static string DefaultXRDocumentPrinterName
        {
            get
            {
                var drukarka =_DocumentPrinters.Values.FirstOrDefault(p => p.Driver.Typ == DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS);
                if (drukarka == null)
                    return "";
                return drukarka.WindowsPrinter.Name;
            }
        }
        #endregion  DocumentPrinter

        #region TerminalPrinter
        /// <summary>
        /// Each read builds a new PaymentTerminalPrinter; no instance is kept between reads.
        /// </summary>
        public static PaymentTerminalPrinter TerminalPrinter
        {
            get
            {
                return new PaymentTerminalPrinter();
            }
        }
        #endregion TerminalPrinter

        #region Fiskal
        /// <summary>
        /// Clears old Fiscal messages, then initialises from P_FiskalnaTyp if it is non-zero.
        /// Otherwise it converts a stored P_FiskalnaSymbol into a type, saves it and clears the
        /// symbol, so later calls take the first branch. For example, symbol "Elzab" becomes type
        /// 3. With neither set, it reports a message, detaches any current printer and returns
        /// false.
        /// </summary>
        public static bool InitFiscalPrinter()
        {
            MessageItem item;
            item = MessageList.SingleOrDefault(i => i.Type == PrinterMessageType.Fiscal);
            if (item != null)
                item.Messages.Clear();

            if (Config.P_FiskalnaTyp != 0)
                return FiscalPrinterInit(Config.P_Fiskalna, Config.P_FiskalnaTyp);

            //tutaj ewentualna migracja z bieżącej konfiguracji na nową
            if (Config.P_FiskalnaSymbol != "")
            {
                // The type is written before the symbol is cleared. An unknown symbol stores 0,
                // and FiscalPrinterInit then reports that no driver is chosen.
                Config.P_FiskalnaTyp = FiscalGetTypBySymbol(Config.P_FiskalnaSymbol);
                Config.P_FiskalnaSymbol = "";
                return FiscalPrinterInit(Config.P_Fiskalna, Config.P_FiskalnaTyp);
            }
            if (TranslateMessages)
                AddMessage("{nie_wybrano_sterownika_drukarki_fiskalnej}".Translate(), PrinterMessageType.Fiscal, false);
            else
                AddMessage("Nie wybrano sterownika drukarki fiskalnej.".Translate(), PrinterMessageType.Fiscal, false);
            DetachFiskalPrinter();
            return false;
        }
        /// <summary>
        /// ZABRONIONE dla innych klas poza PrinterManager
        /// Rozszerzać FiscalDriversList
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static int FiscalGetTypBySymbol(string symbol)
        {
            // Unknown symbols, including "", map to 0, which FiscalPrinterInit treats as no driver
            // selected.
            switch (symbol)
            {
                case "Posnet4":
                    return 1;
                case "Posnet-POSNET":
                    return 2;
                case "Elzab":
                    return 3;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Inicjalizuje drukarkę fiskalną
        /// </summary>
        /// <param name="port"></param>
        /// <param name="typ">typ drukarki fiskalnej</param>
        /// <returns>true, jeżeli drukarka została zainicjowana</returns>
        private static bool FiscalPrinterInit(string port, int typ)
        {
            // Unhooks the current printer before any replacement so the old object stops
            // forwarding warnings and log lines. Removing a handler that was never added does
            // nothing.
            if (_FiskalPrinter != null)
            {
                _FiskalPrinter.FiscalPrinterWarningEvent -= new AlraRel.IKSORIS.Printers.FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate(_FiskalPrinter_FiscalPrinterWarningEvent);
                _FiskalPrinter.FiscalPrinterLogEvent -= LogFiscalPrinterMessage;
            }

            // Type 0 and an empty port both skip the try block and reach the DetachFiskalPrinter
            // and return false at the end.
            if (typ == 0)
            {
                if (TranslateMessages)
                    AddMessage("{nie_wybrano_sterownika_drukarki_fiskalnej}".Translate(), PrinterMessageType.Fiscal, false);
                else
                    AddMessage("Nie wybrano sterownika drukarki fiskalnej.", PrinterMessageType.Fiscal, false);
            }
            else if (string.IsNullOrEmpty(port))
            {
                if (TranslateMessages)
                    AddMessage("{port_drukarki_fiskalnej_nieustawiony}".Translate(), PrinterMessageType.Fiscal, false);
                else
                    AddMessage("Port drukarki fiskalnej nieustawiony.", PrinterMessageType.Fiscal, false);
            }
            else
            {
                try
                {
                    AlraRel.IKSORIS.Printers.FiscalPrinterDriver driver=null;
                    // Scans every driver without breaking, so if several share the same Typ, the
                    // last one wins.
                    foreach (AlraRel.IKSORIS.Printers.FiscalPrinterDriver sf in AlraRel.IKSORIS.Printers.FiscalPrinterDriver.Drivers)
                    {
                        if (sf.Typ == typ)
                        {
                            driver = sf;
                        }
                    }
                    if (driver == null)
                    {
                        if (TranslateMessages)
                            AddMessage("{nieznany_typ_drukarki_fiskalnej}".Translate(typ), PrinterMessageType.Fiscal, false);
                        else
                            AddMessage("Nieznany typ drukarki fisalnej = " + typ.ToString(), PrinterMessageType.Fiscal, false);
                        DetachFiskalPrinter();
                        return false;
                    }
                    // Assigning through the property closes the previous printer's port first,
                    // provided IsFiscalPrinter was true.
                    FiskalPrinter = _PrintersFactory.getFiscalPrinter(driver);
                    FiskalModel = driver.Typ;

                    _FiskalPrinter.PortName = port;

                    // Kodowanie is applied only when the printer supports the code-page extension;
                    // a Config value of -1 leaves it untouched.
                    if (_FiskalPrinter is AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces.IFiscalPrinterCodePageExtension && Config.P_FiskalnaKodowanie != -1)
                    {
                        (_FiskalPrinter as AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces.IFiscalPrinterCodePageExtension).Kodowanie = Config.P_FiskalnaKodowanie;
                    }

                    // The model is picked by Symbol only for drivers with ObslugaModeli and a
                    // non-empty Config value; no match leaves Model as the factory set it.
                    if (driver.ObslugaModeli && Config.P_FiskalnaModel != "")
                    {
                        AlraRel.IKSORIS.Printers.FiscalPrintersModels.FiscalPrinterModel model = driver.getModelList().FirstOrDefault(m => m.Symbol == Config.P_FiskalnaModel);
                        if (model != null)
                            _FiskalPrinter.Model = model;
                    }
                    _FiskalPrinter.ClosePortAfterOperation = Config.P_FiskalnaZamykajPortCOM;
                    // The PortSettings node's inner XML is parsed as a separate document, so it
                    // must form a single-rooted XML fragment. LoadXml throws XmlException
                    // otherwise, and that type is not caught below, so it reaches the caller.
                    if (_FiskalPrinter is AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces.IFiscalPrinterConfigurationExtension && Config.GetNode("/xml/Printers/PortSettings") != null)
                    {
                        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                        System.Xml.XmlNode node = Config.GetNode("/xml/Printers/PortSettings");
                        xml.LoadXml(node.InnerXml);
                        ((AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces.IFiscalPrinterConfigurationExtension)_FiskalPrinter).PortConfiguration = xml;
                    }
                    // The cast requires the printer to implement IFiscalPrintable; the handler is
                    // removed in the next FiscalPrinterInit call.
                    if(Config.P_FiskalnaLogowaniePolecen)
                    { 
                        ((AlraRel.IKSORIS.Printers.IFiscalPrintable)_FiskalPrinter).FiscalPrinterLogEvent += new AlraRel.IKSORIS.Printers.FiscalPrinterLogArg.FiscalPrinterLogEventDelegate(LogFiscalPrinterMessage);
                    }
                    // Open, then Init, then close when ClosePortAfterOperation is set. The port
                    // stays open after init only when Config.P_FiskalnaZamykajPortCOM is false.
                    _FiskalPrinter.OpenPort();
                    _FiskalPrinter.Init();
                    if (_FiskalPrinter.ClosePortAfterOperation)
                        _FiskalPrinter.ClosePort();
                    
                    // The warning handler is attached only after Init succeeds, so warnings raised
                    // during Init are not forwarded.
                    _FiskalPrinter.FiscalPrinterWarningEvent += new AlraRel.IKSORIS.Printers.FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate(_FiskalPrinter_FiscalPrinterWarningEvent);
                    return true;
                }
                catch (AlraRel.IKSORIS.Printers.PrinterDriverNotFoundException x)
                {
                    iKsorisException exeption = new iKsorisException(x.Message, "Błąd podczas inicjalizacji drukarki fiskalnej", x);
                    exeption.log();
                    AddMessage(x.Message, PrinterMessageType.Fiscal, false);
                    DetachFiskalPrinter();
                    return false;
                }
                catch (AlraRel.IKSORIS.Printers.FiscalPrinterException x)
                {
                    iKsorisException exeption = new iKsorisException(x.Message, "Błąd podczas inicjalizacji drukarki fiskalnej", x);
                    exeption.log();
                    AddMessage(x.Message, PrinterMessageType.Fiscal, false);
                    DetachFiskalPrinter();
                    return false;
                }
            }
            DetachFiskalPrinter();
            return false;
        }
        /// <summary>
        /// Uses the FiskalPrinter getter, so even a printer whose IsSet is false gets ClosePort. If
        /// ClosePort throws, the catch's return still runs the finally block, so the field is
        /// cleared either way.
        /// </summary>
        public static void DetachFiskalPrinter()
        {
            if (FiskalPrinter != null)
            {
                try
                {
                    FiskalPrinter.ClosePort();
                }
                catch { return; }
                finally { _FiskalPrinter = null; }
            }
        }

        /// <summary>
        /// Forwards the printer's warning with the same sender and argument; with no subscribers,
        /// the null-conditional Invoke does nothing.
        /// </summary>
        private static void _FiskalPrinter_FiscalPrinterWarningEvent(AlraRel.IKSORIS.Printers.IFiscalPrinter sender, AlraRel.IKSORIS.Printers.FiscalPrinterWarningArg e)
        {
            FiscalPrinterWarningEvent?.Invoke(sender, e);
        }

        #endregion Fiskal

        /// <summary>
        /// Inicjalizuje drukarki biletów 1 - 5.
        /// Ustawia w TicketPrinters na pozycji x numer drukarki, która została zainicjowana
        /// </summary>
        /// <returns></returns>
        public static bool InitTicketPrinters()
        {
            // A new dictionary on each call drops entries from an earlier run; the earlier printer
            // objects are not closed here.
            TicketPrinters = new Dictionary<int, AlraRel.IKSORIS.Printers.ITicketPrinter>();
            MessageItem item;
            item = MessageList.SingleOrDefault(i => i.Type == PrinterMessageType.Ticket);
            if (item != null)
                item.Messages.Clear();
            bool result = true;
            // InitTicketPrinter(i) is evaluated before && result, so every slot is attempted even
            // after a failure. For example, if slot 2 fails, result becomes false but slots 3 to 5
            // still run.
            for (int i = 1; i <= TICKET_PRINTERS_MAX_COUNT; i++)
            {
                result = InitTicketPrinter(i) && result;
            }
            // Refreshed after the loop so the pattern filter uses the drivers of the printers just
            // built.
            RefreshWzorceWydruku();
            // With no printers built, this returns false even when every slot reported success,
            // such as when all five slots are empty.
            if (TicketPrinters.Count == 0)
            {
                if (TranslateMessages)
                    AddMessage("{nieustawiona_drukarka_biletow}".Translate(), PrinterMessageType.Ticket, false);
                else
                    AddMessage("Nieustawiona drukarka biletów", PrinterMessageType.Ticket, false);
                return false;
            }
            return result;
        }
        /// <summary>
        /// Maps a stored ticket printer symbol to a driver id; unknown symbols give 0.
        /// </summary>
        public static int TicketPrinterGetIdSterownikaBySymbol(string symbol)
        {
            int sterownik = 0;
            switch (symbol)
            {
                case "TSC TTP":
                    sterownik = 1;
                    break;
                case "Windows":
                    sterownik = 2;
                    break;
                case "Posnet4":
                    sterownik = 3;
                    break;
                case "SATO CL408":
                    sterownik = 4;
                    break;
                case "BOCA":
                    sterownik = 5;
                    break;
                default:
                    sterownik = 0;
                    break;
            }
            return sterownik;
        }
        /// <summary>
        /// Resolves one slot's name and driver id from Config, converting a symbol-only
        /// configuration first. It then builds a printer, reuses the fiscal printer, or reports a
        /// configuration error. It returns true when the slot is usable or intentionally empty.
        /// </summary>
        private static bool InitTicketPrinter(int number)
        {
            string nazwaDrukarki = TicketPrinterNazwaGet(number);
            int idSterownika = TicketPrinterSterownikGet(number);
            // A driver id of 0 with a name present means only the symbol is stored: the symbol is
            // converted to an id, the id is saved and the symbol is cleared. An unknown symbol
            // saves 0.
            if (idSterownika == 0 && !string.IsNullOrEmpty(nazwaDrukarki)) // migracja
            {
                idSterownika = PrinterManager.TicketPrinterGetIdSterownikaBySymbol(PrinterManager.TicketPrinterSymbolGet(number));
                PrinterManager.TicketPrinterSterownikSet(idSterownika, number);
                PrinterManager.TicketPrinterSymbolSet("", number);
            }
            SterownikDrukarki sterownik = SterownikDrukarki.Sterowniki.GetById(idSterownika);
            // Splits the fiscal-printer slots from all other names, including empty ones.
            if (!nazwaDrukarki.Equals(UZYJ_FISKALNEJ)) //to działa dla wszystkich pól
            {
                try
                {
                    if (!string.IsNullOrEmpty(nazwaDrukarki) && sterownik != null)
                    {
                        // The factory builds the printer from the driver; the slot name, Config
                        // global params and the driver's DrukujJakoOsobneZadania flag are then
                        // copied onto it.
                        TicketPrinters[number] = _PrintersFactory.GetTicketPrinter((AlraRel.IKSORIS.Printers.ITicketPrinterDriver)sterownik);
                        TicketPrinters[number].Name = nazwaDrukarki;
                        TicketPrinters[number].GlobalParams = Config.PrintingGlobalParams();
                        TicketPrinters[number].DrukujJakoOsobneZadania = sterownik.DrukujJakoOsobneZadania;

                        return true;
                    }
                    else if (string.IsNullOrEmpty(nazwaDrukarki) || nazwaDrukarki == PUSTA_DRUKARKA)
                    {
                        if (sterownik == null)
                            return true;
                    }

                    if (TranslateMessages)
                        AddMessage("{bledna_konfiguracja_drukarki_biletowej__s}".Translate(number), PrinterMessageType.Ticket, false);
                    else
                        AddMessage(string.Format("Błędna konfiguracja drukarki biletowej {0}", number), PrinterMessageType.Ticket, false);
                    return false;
                }
                catch (AlraRel.IKSORIS.Printers.PrinterDriverNotFoundException x)
                {
                    AddMessage(x.Message, PrinterMessageType.Ticket, false);
                    return false;
                }
                catch (iKsorisException x)
                {
                    AddMessage(x.Message, PrinterMessageType.Ticket, false);
                    return false;
                }
            }
            else //drukarka fiskalna (dla drukowania biletów jako zadan)
            {
                // The fiscal printer object itself is stored in the slot and its Driver is
                // overwritten with the ticket driver. If several slots use the fiscal printer,
                // they share one object, and the last slot processed sets its Driver.
                if (IsFiscalPrinter && sterownik!=null)
                {
                    TicketPrinters[number] = (AlraRel.IKSORIS.Printers.ITicketPrinter)_FiskalPrinter;
                    TicketPrinters[number].Driver = (AlraRel.IKSORIS.Printers.ITicketPrinterDriver)sterownik;
                    TicketPrinters[number].GlobalParams = Config.PrintingGlobalParams();
                    return true;
                }
                else
                {
                    if (TranslateMessages)
                        AddMessage("{wybrano_drukarke_fiskalna_jako_drukarke_biletow__ale_drukarka_fiskalna_jest_niedostepna}".Translate(), PrinterMessageType.Ticket, false);
                    else
                        AddMessage("Wybrano drukarkę fiskalną jako drukarkę biletów, ale drukarka fiskalna jest niedostępna", PrinterMessageType.Ticket, false);
                    return false;
                }
            }
        }

        #region nazwa, symbol i sterownik (nazwa i symbol do migracji)
        /// <summary>
        /// Slot numbers outside 1 to 5 give "". A stored FISKALNA_VALUE is returned as
        /// UZYJ_FISKALNEJ so callers compare against one constant.
        /// </summary>
        public static string TicketPrinterNazwaGet(int numer)
        {
            string value;
            switch (numer)
            {
                case 1:
                    value = Config.P_Biletow_1;
                    break;
                case 2:
                    value = Config.P_Biletow_2;
                    break;
                case 3:
                    value = Config.P_Biletow_3;
                    break;
                case 4:
                    value = Config.P_Biletow_4;
                    break;
                case 5:
                    value = Config.P_Biletow_5;
                    break;
                default:
                    value = "";
                    break;
            }
            if (value == FISKALNA_VALUE)
                return UZYJ_FISKALNEJ;
            return value;
        }
        /// <summary>
        /// Reverses the conversion in TicketPrinterNazwaGet before storing; out-of-range slot
        /// numbers are ignored.
        /// </summary>
        public static void TicketPrinterNazwaSet(string value, int numer)
        {
            string setValue = value;
            if (setValue == UZYJ_FISKALNEJ)
                setValue = FISKALNA_VALUE;
            switch (numer)
            {
                case 1:
                    Config.P_Biletow_1 = setValue;
                    break;
                case 2:
                    Config.P_Biletow_2 = setValue;
                    break;
                case 3:
                    Config.P_Biletow_3 = setValue;
                    break;
                case 4:
                    Config.P_Biletow_4 = setValue;
                    break;
                case 5:
                    Config.P_Biletow_5 = setValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Read only by InitTicketPrinter's conversion path, when a slot has a name but driver id
        /// 0.
        /// </summary>
        public static string TicketPrinterSymbolGet(int numer)
        {
            //jeżeli ustawiona to nie ma drukarki fiskalnej
            switch (numer)
            {
                case 1:
                    return Config.P_BiletowSymbol_1;
                case 2:
                    return Config.P_BiletowSymbol_2;
                case 3:
                    return Config.P_BiletowSymbol_3;
                case 4:
                    return Config.P_BiletowSymbol_4;
                case 5:
                    return Config.P_BiletowSymbol_5;
                default:
                    return "";
            }
        }
        public static void TicketPrinterSymbolSet(string value, int numer)
        {
            //jeżeli ustawiona to nie ma drukarki fiskalnej
            switch (numer)
            {
                case 1:
                    Config.P_BiletowSymbol_1 = value;
                    break;
                case 2:
                    Config.P_BiletowSymbol_2 = value;
                    break;
                case 3:
                    Config.P_BiletowSymbol_3 = value;
                    break;
                case 4:
                    Config.P_BiletowSymbol_4 = value;
                    break;
                case 5:
                    Config.P_BiletowSymbol_5 = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns 0 for out-of-range slots and for slots with no driver stored; InitTicketPrinter
        /// treats 0 as a prompt to convert the stored symbol.
        /// </summary>
        public static int TicketPrinterSterownikGet(int numer)
        {
            switch (numer)
            {
                case 1:
                    return Config.P_BiletowSterownik_1;
                case 2:
                    return Config.P_BiletowSterownik_2;
                case 3:
                    return Config.P_BiletowSterownik_3;
                case 4:
                    return Config.P_BiletowSterownik_4;
                case 5:
                    return Config.P_BiletowSterownik_5;
                default:
                    return 0;
            }
        }
        public static void TicketPrinterSterownikSet(int value, int numer)
        {
            switch (numer)
            {
                case 1:
                    Config.P_BiletowSterownik_1 = value;
                    break;
                case 2:
                    Config.P_BiletowSterownik_2 = value;
                    break;
                case 3:
                    Config.P_BiletowSterownik_3 = value;
                    break;
                case 4:
                    Config.P_BiletowSterownik_4 = value;
                    break;
                case 5:
                    Config.P_BiletowSterownik_5 = value;
                    break;
                default:
                    break;
            }
        }
        #endregion nazwa, symbol i sterownik (symbol do migracji)
        /// <summary>
        /// Inicjalizuje drukarki dokumentów 1-3. Ustawiają się w DocumentPrinters.
        /// </summary>
        /// <returns></returns>
        public static bool InitDocumentPrinter()
        {
            // Always returns true; problems appear only as Document messages. Unlike
            // InitTicketPrinters, it does not recreate the dictionary, so each slot is updated or
            // removed in place.
            MessageItem item;
            item = MessageList.SingleOrDefault(i => i.Type == PrinterMessageType.Document);
            if (item != null)
                item.Messages.Clear();
            InitDocumentPrinter(1);
            InitDocumentPrinter(2);
            InitDocumentPrinter(3);
            return true;
        }

        public static bool InitZleceniaPrinter()
        {
            MessageItem item;
            item = MessageList.SingleOrDefault(i => i.Type == PrinterMessageType.Zlecenie);
            if (item != null)
                item.Messages.Clear();
            InitZleceniaPrinter(1);
            InitZleceniaPrinter(2);
            InitZleceniaPrinter(3);
            return true;
        }

        private static bool InitDocumentPrinter(int number)
        {
            // Looks the driver up by the slot's stored id in a fresh GetData result for each slot;
            // no match gives null.
            SterownikDrukarkiDokumentow driver = SterownikDrukarkiDokumentow.GetData().FirstOrDefault(s => s.Id == PrinterManager.DocumentPrinterSterownikGet(number));
            string nazwa = PrinterManager.DocumentPrinterNazwaGet(number);

            // A missing driver or an empty or placeholder name removes any stale entry for this
            // slot.
            if (driver == null ||
                nazwa == "" || nazwa == PUSTA_DRUKARKA)
            {
                if (_DocumentPrinters.ContainsKey(number))
                    _DocumentPrinters.Remove(number);
                return true; //drukarka nie ustawiona
            }
            DocumentPrinter documentPrinter = new DocumentPrinter();
            documentPrinter.Driver = driver;
            // The fiscal printer qualifies only if the driver allows fiscal printers and the
            // printer is non-null and an ILinePrinter; IsSet is not checked here.
            if (nazwa == UZYJ_FISKALNEJ) //to działa dla wszystkich pól
            {
                if (driver.DopuszczaDrukarkiFiskalne &&
                    _FiskalPrinter != null &&
                    _FiskalPrinter is AlraRel.IKSORIS.Printers.LinePrinterInterface.ILinePrinter)
                {
                    documentPrinter.LinePrinter = _FiskalPrinter as AlraRel.IKSORIS.Printers.LinePrinterInterface.ILinePrinter;
                }
                else
                {
                    if (TranslateMessages)
                        AddMessage("{wybrano_drukarke_fiskalna_jako_drukarke_dokumentow__ale_drukarka_fiskalna_jest_niedostepna}".Translate(), PrinterMessageType.Document, false);
                    else
                        AddMessage("Wybrano drukarkę fiskalną jako drukarkę dokumentów, ale drukarka fiskalna jest niedostępna", PrinterMessageType.Document, false);
                    // A failed fiscal choice still returns true after dropping the slot and adding
                    // a message.
                    if (_DocumentPrinters.ContainsKey(number))
                        _DocumentPrinters.Remove(number);
                    return true;
                }
            }
            else if (driver.Id == 3)
            {
                AlraRel.IKSORIS.Printers.TicketPrinters.EpsonTicketPrinterRAW drukarka = new AlraRel.IKSORIS.Printers.TicketPrinters.EpsonTicketPrinterRAW();
                drukarka.Name = nazwa;
                documentPrinter.LinePrinter = drukarka;
                
            }
            else
            {
                documentPrinter.WindowsPrinter = new AlraRel.IKSORIS.Printers.DefaultDocumentPrinter();
                documentPrinter.WindowsPrinter.Name = nazwa;
            }
            // The indexer adds the slot or replaces an earlier entry.
            _DocumentPrinters[number] = documentPrinter;
            return true;
        }

        /// <summary>
        /// Same steps as InitDocumentPrinter(int), but using the Zlecenia Config fields,
        /// _ZleceniaPrinters and Zlecenie messages.
        /// </summary>
        private static bool InitZleceniaPrinter(int number)
        {
            SterownikDrukarkiDokumentow driver = SterownikDrukarkiDokumentow.GetData().FirstOrDefault(s => s.Id == PrinterManager.ZleceniaPrinterSterownikGet(number));
            string nazwa = PrinterManager.ZleceniaPrinterNazwaGet(number);

            if (driver == null ||
                nazwa == "" || nazwa == PUSTA_DRUKARKA)
            {
                if (_ZleceniaPrinters.ContainsKey(number))
                    _ZleceniaPrinters.Remove(number);
                return true; //drukarka nie ustawiona
            }
            DocumentPrinter documentPrinter = new DocumentPrinter();
            documentPrinter.Driver = driver;
            if (nazwa == UZYJ_FISKALNEJ) //to działa dla wszystkich pól
            {
                if (driver.DopuszczaDrukarkiFiskalne &&
                    _FiskalPrinter != null &&
                    _FiskalPrinter is AlraRel.IKSORIS.Printers.LinePrinterInterface.ILinePrinter)
                {
                    documentPrinter.LinePrinter = _FiskalPrinter as AlraRel.IKSORIS.Printers.LinePrinterInterface.ILinePrinter;
                }
                else
                {
                    if (TranslateMessages)
                        AddMessage("{wybrano_drukarke_fiskalna_jako_drukarke_zlecen__ale_drukarka_fiskalna_jest_niedostepna}".Translate(), PrinterMessageType.Zlecenie, false);
                    else
                        AddMessage("Wybrano drukarkę fiskalną jako drukarkę zleceń, ale drukarka fiskalna jest niedostępna", PrinterMessageType.Zlecenie, false);
                    if (_ZleceniaPrinters.ContainsKey(number))
                        _ZleceniaPrinters.Remove(number);
                    return true;
                }
            }
            else if (driver.Id == 3)
            {
                AlraRel.IKSORIS.Printers.TicketPrinters.EpsonTicketPrinterRAW drukarka = new AlraRel.IKSORIS.Printers.TicketPrinters.EpsonTicketPrinterRAW();
                drukarka.Name = nazwa;
                documentPrinter.LinePrinter = drukarka;

            }
            else
            {
                documentPrinter.WindowsPrinter = new AlraRel.IKSORIS.Printers.DefaultDocumentPrinter();
                documentPrinter.WindowsPrinter.Name = nazwa;
            }
            _ZleceniaPrinters[number] = documentPrinter;
            return true;
        }

        #region nazwa i sterownik
        /// <summary>
        /// Slot numbers outside 1 to 3 give "", which InitDocumentPrinter treats as an unset slot.
        /// FISKALNA_VALUE is returned as UZYJ_FISKALNEJ.
        /// </summary>
        public static string DocumentPrinterNazwaGet(int numer)
        {
            string value;
            switch (numer)
            {
                case 1:
                    value = Config.P_Dokumentow_NazwaWindows_1;
                    break;
                case 2:
                    value = Config.P_Dokumentow_NazwaWindows_2;
                    break;
                case 3:
                    value = Config.P_Dokumentow_NazwaWindows_3;
                    break;
                default:
                    value = "";
                    break;
            }
            if (value == FISKALNA_VALUE)
                return UZYJ_FISKALNEJ;
            return value;
        }
        /// <summary>
        /// Stores UZYJ_FISKALNEJ as FISKALNA_VALUE; out-of-range slot numbers are ignored.
        /// </summary>
        public static void DocumentPrinterNazwaSet(string value, int numer)
        {
            string setValue = value;

            if (setValue == UZYJ_FISKALNEJ)
                setValue = FISKALNA_VALUE;
            switch (numer)
            {
                case 1:
                    Config.P_Dokumentow_NazwaWindows_1 = setValue;
                    break;
                case 2:
                    Config.P_Dokumentow_NazwaWindows_2 = setValue;
                    break;
                case 3:
                    Config.P_Dokumentow_NazwaWindows_3 = setValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same conversion as DocumentPrinterNazwaGet, for the Zlecenia name fields.
        /// </summary>
        public static string ZleceniaPrinterNazwaGet(int numer)
        {
            string value;
            switch (numer)
            {
                case 1:
                    value = Config.P_Zlecen_NazwaWindows_1;
                    break;
                case 2:
                    value = Config.P_Zlecen_NazwaWindows_2;
                    break;
                case 3:
                    value = Config.P_Zlecen_NazwaWindows_3;
                    break;
                default:
                    value = "";
                    break;
            }
            if (value == FISKALNA_VALUE)
                return UZYJ_FISKALNEJ;
            return value;
        }
        public static void ZleceniaPrinterNazwaSet(string value, int numer)
        {
            string setValue = value;

            if (setValue == UZYJ_FISKALNEJ)
                setValue = FISKALNA_VALUE;
            switch (numer)
            {
                case 1:
                    Config.P_Zlecen_NazwaWindows_1 = setValue;
                    break;
                case 2:
                    Config.P_Zlecen_NazwaWindows_2 = setValue;
                    break;
                case 3:
                    Config.P_Zlecen_NazwaWindows_3 = setValue;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns 0 for out-of-range slots; InitDocumentPrinter then looks for a driver with id 0.
        /// </summary>
        public static int DocumentPrinterSterownikGet(int numer)
        {
            switch (numer)
            {
                case 1:
                    return Config.P_Dokumentow_Sterownik_1;
                case 2:
                    return Config.P_Dokumentow_Sterownik_2;
                case 3:
                    return Config.P_Dokumentow_Sterownik_3;
                default:
                    return 0;
            }
        }
        public static void DocumentPrinterSterownikSet(int value, int numer)
        {
            switch (numer)
            {
                case 1:
                    Config.P_Dokumentow_Sterownik_1 = value;
                    break;
                case 2:
                    Config.P_Dokumentow_Sterownik_2 = value;
                    break;
                case 3:
                    Config.P_Dokumentow_Sterownik_3 = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same as DocumentPrinterSterownikGet, for the Zlecenia driver fields.
        /// </summary>
        public static int ZleceniaPrinterSterownikGet(int numer)
        {
            switch (numer)
            {
                case 1:
                    return Config.P_Zlecen_Sterownik_1;
                case 2:
                    return Config.P_Zlecen_Sterownik_2;
                case 3:
                    return Config.P_Zlecen_Sterownik_3;
                default:
                    return 0;
            }
        }
        public static void ZleceniaPrinterSterownikSet(int value, int numer)
        {
            switch (numer)
            {
                case 1:
                    Config.P_Zlecen_Sterownik_1 = value;
                    break;
                case 2:
                    Config.P_Zlecen_Sterownik_2 = value;
                    break;
                case 3:
                    Config.P_Zlecen_Sterownik_3 = value;
                    break;
                default:
                    break;
            }
        }
        #endregion nazwa i sterownik

        /// <summary>
        /// Collects the driver id of every current ticket printer, keeping duplicates when slots
        /// share a driver, and loads both pattern collections with that "Sterowniki" filter. With
        /// no ticket printers, the array is empty.
        /// </summary>
        public static void RefreshWzorceWydruku()
        {
            DBFilterData filter = new DBFilterData();
            List<int> idSterownikow = new List<int>();
            foreach (KeyValuePair<int, AlraRel.IKSORIS.Printers.ITicketPrinter> item in TicketPrinters)
            {
                // For a fiscal slot, Driver is the ticket driver assigned in InitTicketPrinter,
                // not the fiscal driver.
                idSterownikow.Add(item.Value.Driver.Id);
            }
            filter.AddValue("Sterowniki", idSterownikow.ToArray());
            _WzorceWydruku = iKSORIS.Common.Wydruki.WzorzecWydruku.GetDataZeSterownikami(filter);
            _WzorceWydrukuEtykiety = iKSORIS.Common.Wydruki.WzorzecWydruku.GetDataZeSterownikami(filter);
        }
        /// <summary>
        /// Reads the _WzorceWydruku field directly rather than the lazy property, so
        /// RefreshWzorceWydruku must have run first. It returns "" with a temp Ticket message when
        /// the pattern id is not loaded or the pattern has no entry for this driver; e.g. id 7 not
        /// loaded gives "".
        /// </summary>
        public static string GetPattern(AlraRel.IKSORIS.Printers.ITicketPrinterDriver driver, int idWzorcaBiletu)
        {
            WzorzecWydruku licznikWzorzec = _WzorceWydruku.GetById(idWzorcaBiletu);
            if (licznikWzorzec == null)
            {
                if (TranslateMessages)
                    AddMessage("{niewczytany_wzorzec_wydruku}".Translate(idWzorcaBiletu), PrinterMessageType.Ticket, true);
                else
                    AddMessage("Niewczytany wzorzec wydruku o id = " + idWzorcaBiletu.ToString(), PrinterMessageType.Ticket, true);
                return "";
            }
            WzorzecWydrukuSterownik licznikSterownik = licznikWzorzec.SterownikGet(driver.Id);
            if (licznikSterownik == null)
            {
                // The translated message receives "" as its first argument, followed by the
                // pattern name and the driver name.
                if (TranslateMessages)
                    AddMessage("{nieokreslony_wydruk_dla_wzorca}".Translate("", licznikWzorzec.Nazwa, driver.Nazwa), PrinterMessageType.Ticket, true);
                else
                    AddMessage(string.Format("Nieokreślony wydruk dla wzorca {0} i sterownika {1}", licznikWzorzec.Nazwa, driver.Nazwa), PrinterMessageType.Ticket, true);
                return "";
            }
            return licznikSterownik.Wzorzec;
        }
        public static WzorzecWydruku GetWzorzecWydruku(int idWzorca)
        {

            // Goes through the lazy property, so the first call may trigger RefreshWzorceWydruku.
            return WzorceWydruku.Find(wz => wz.Id == idWzorca);
        }

        /// <summary>
        /// Returns the ids, in collection order, of patterns whose NumeryDrukarek contains the slot
        /// number, or an empty list when none match.
        /// </summary>
        public static List<int> GetWzorceDlaDrukarki(int numerDrukarki)
        {
            List<int> result = new List<int>();
            foreach (WzorzecWydruku wzorzec in WzorceWydruku)
            {
                if (wzorzec.NumeryDrukarek.Contains(numerDrukarki))
                    result.Add(wzorzec.Id);
            }
            return result;
        }

        /// <summary>
        /// Removes every message item, temp and non-temp, for all types.
        /// </summary>
        public static void ClearMessages()
        {
            MessageList.Clear();
        }

        /// <summary>
        /// Creates the type's item on first use, then skips a text already present. Repeated Init
        /// or GetPattern calls therefore do not pile up identical messages.
        /// </summary>
        private static void AddMessage(string msg, PrinterMessageType type, bool temp)
        {
            MessageItem mi;
            mi = MessageList.SingleOrDefault(i => i.Type == type);
            if (mi == null)
            {
                mi = new MessageItem(type);
                MessageList.Add(mi);
            }
            if (mi.Messages.Where(i => i.ToString() == msg).Count() == 0)
                mi.Messages.Add(msg, temp);
        }
        /// <summary>
        /// Joins texts with "\r" only; a type that never had a message gives "".
        /// </summary>
        public static string GetMessageByType(PrinterMessageType type)
        {
            MessageItem mi;
            mi = MessageList.SingleOrDefault(i => i.Type == type);
            if (mi == null)
                return "";
            return string.Join("\r", mi.Messages.Strings.ToArray());
        }
        /// <summary>
        /// Returns a new list, so changing it does not affect the stored messages.
        /// </summary>
        public static List<string> GetMessageListByType(PrinterMessageType type)
        {
            MessageItem mi;
            mi = MessageList.SingleOrDefault(i => i.Type == type);
            if (mi == null)
                return new List<string>();
            return mi.Messages.Strings.ToList();
        }
        /// <summary>
        /// Removes only temp messages, for every type; the items themselves stay in MessageList
        /// even when left empty.
        /// </summary>
        public static void ClearTempMessages()
        {
            foreach (MessageItem mi in MessageList)
            {
                mi.ClearTempMessage();
            }
        }
    }
}
