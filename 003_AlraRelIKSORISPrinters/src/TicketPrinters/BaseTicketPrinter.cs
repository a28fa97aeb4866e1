using System.Collections.Generic;
using AlraRel.Tools.Common;
using System.Printing;
using System;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    /// <summary>
    /// Klasa bazowa dla wszystkich drukarek biletów wrzuca bilety do buffera, parsuje je oraz wysy³a do odpowiedniej metody drukuj¹cej dane.
    /// </summary>
    public abstract class BaseTicketPrinter : ITicketPrinter, IPrinter, ITicketPrintable
    {

        protected bool isSet = false;
        public bool IsSet
        {
            get { return isSet; }
        }
        protected string name = "";
        public virtual string Name
        {
            get { return name; }
            // An uninstalled name is rejected: name keeps its previous value and IsSet turns
            // false. Empty string is always accepted; null is rejected.
            set
            {
                if (IsInstaled(value) || value == "")
                {
                    name = value;
                    isSet = true;
                }
                else
                {
                    isSet = false;
                }
            }
        }

        /// <summary>
        /// Same case-insensitive lookup as PrintersFactory.IsInstaled; any exception counts as not
        /// installed.
        /// </summary>
        protected static bool IsInstaled(string name)
        {
            try
            {
                foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    if (printer.ToLower().Equals(name.ToLower()))
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Base ignores assignments and reports 0; printers that use a code page override this.
        /// </summary>
        public virtual int CodePage
        {
            get { return 0; }
            set { }
        }

        protected bool isConfigured = false;

        /// <summary>
        /// Czy drukarka jest gotowa do pracy (spe³nione s¹ inne warunki (jak np. czy Name = null))
        /// </summary>
        public bool IsConfigured
        {
            get { return isConfigured; }
        }
        protected bool _DrukujJakoOsobneZadania = false;
        public bool DrukujJakoOsobneZadania
        {
            get
            {
                return _DrukujJakoOsobneZadania;
            }
            set
            {
                _DrukujJakoOsobneZadania = value;
            }
        }

        /// <summary>
        /// Created on first add; null and empty both mean nothing to print.
        /// </summary>
        protected List<IPrintableTicket> printBuffer;

        Dictionary<string, string> globalParams;
        public Dictionary<string, string> GlobalParams
        {
            get { return globalParams; }
            set
            {
                globalParams = value;
            }
        }
        private ITicketPrinterDriver _Driver;
        public ITicketPrinterDriver Driver
        {
            get { return _Driver; }
            set
            {
                _Driver = value;
            }
        }
        /// <summary>
        /// Wrzuca bilet do buffera
        /// </summary>
        /// <param name="ticket">bilet</param>
        public void AddTicketToPrintBuffer(IPrintableTicket ticket)
        {
            if (printBuffer == null)
            {
                printBuffer = new List<IPrintableTicket>();
            }
            printBuffer.Add(ticket);
        }


        /// <summary>
        /// A null collection makes AddRange throw.
        /// </summary>
        public void AddTicketToPrintBuffer(ICollection<IPrintableTicket> ticketList)
        {
            if (printBuffer == null)
            {
                printBuffer = new List<IPrintableTicket>();
            }
            printBuffer.AddRange(ticketList);
        }
        /// <summary>
        /// Drukuje wszystkie bilety z buffera - implementacje - nadrzêdna metodo powinna zawieraæ: ParseBuffer
        /// </summary>
        /// <param name="wzorzecalternatywny">który wzores z bazy danych nale¿y wydrukowaæ</param>
        /// <returns></returns>
        public abstract bool PrintTickets(int wzorzecalternatywny,Dictionary<string, string> additionaData = null);


        /// <summary>
        /// Parsuje bilet pobiera dane specyficzne i og¹lne dla biletu i parsuje je metod¹ sob¹ znan¹ jak parser zwraca spasowany tekst gotowy do wydruku na danej drukarce.
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        protected virtual string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null) {
            // Order matters: instruction parsing runs before global params, so values inserted
            // from GlobalParams are not processed by ParserInstrukcji.
            string pattern = ticket.GetPattern(Driver, wzorzecalternatywny,escapeFunc, additionaData);
            pattern = ParserInstrukcji.parse(pattern);
            pattern = GlobalParamsParse(pattern);
            return pattern;
        }
        /// <summary>
        /// Parsuje bufer (parsuje wszystkie bilety z buffera) - v1.1.0
        /// </summary>
        /// <param name="wzorzecalternatywny">alternatywny wzorzec</param>
        /// <returns>Lista biletów (Lista parsowanych obiektów znajduj¹cych siê w buforze). \subsection Zobacz równie¿ Zobacz <c>ParseTicket</c></returns>
        protected List<string> ParseBuffer(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            // One parsed string per buffered ticket, in buffer order; no escape function is
            // passed.
            List<string> result = new List<string>();
            if (printBuffer == null) return result;
            foreach (IPrintableTicket ip_ticket in printBuffer)
            {
                result.Add(ParseTicket(ip_ticket,wzorzecalternatywny, null, additionaData));
            }
            return result;
        }
        /// <summary>
        /// Parsuje parametry globalone
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private string GlobalParamsParse(string pattern)
        {
            // Each "[Key]" in the pattern is replaced with its value; replacements run in
            // dictionary order, so a value containing another "[Key]" may be replaced again.
            if (GlobalParams == null) return pattern;
            string result = pattern;
            foreach (KeyValuePair<string, string> gparam in GlobalParams)
            {
                result = result.Replace("[" + gparam.Key + "]", gparam.Value);

            }
            return result;
        }
        /// <summary>
        /// Czyœci bufer
        /// </summary>
        public void Clearbuffer()
        {
            // Keeps the list instance; only its items are removed.
            if (printBuffer != null)
                printBuffer.Clear();
        }


    }
}
