/*
 * Stands in when no ticket printer is chosen: it reports itself as neither set nor configured and
 * shows a fixed display name. Writes to Name, Driver, GlobalParams, CodePage and
 * DrukujJakoOsobneZadania are discarded, and the getters return constants or null. Symbol is the
 * only value it keeps. Buffering tickets and clearing the buffer do nothing.
 */
using System.Collections.Generic;
namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class EmptyTicketPrinter : IPrinter ,ITicketPrinter, ITicketPrintable
    {
        private string _Symbol = "";
        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                _Symbol = value;
            }
        }
        /// <summary>
        /// Always false, so callers can tell this placeholder from a real printer.
        /// </summary>
        public bool IsSet
        {
            get
            {
                return false;
            }
        }
        public string Name
        {
            get
            {
                return "Brak drukarki biletów";
            }
            set
            {
            }
        }
        public ITicketPrinterDriver Driver
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        public Dictionary<string, string> GlobalParams
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        public bool IsConfigured
        {
            get
            {
                return false;
            }
        }
        public void AddTicketToPrintBuffer(IPrintableTicket ticket)
        {
           
        }
        public void AddTicketToPrintBuffer(ICollection<IPrintableTicket> ticketList)
        {
            
        }
        /// <summary>
        /// Always false, even with nothing buffered, so a print sent here is reported as failed.
        /// </summary>
        public bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            return false;
        }
        public void Clearbuffer()
        {
        }
        public int CodePage
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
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
    }
}
