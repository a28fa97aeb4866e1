/*
 * Exception for ticket printer failures that carries separate texts for the user and for the
 * developer, plus the name of the printer driver involved.
 */
using System;

namespace AlraRel.IKSORIS.Printers
{
    public class TicketPrinterException : Exception
    {
        private string _UserMessage;

        public string UserMessage
        {
            get { return _UserMessage; }
            set { _UserMessage = value; }
        }

        private string _DeveloperMessage;

        public string DeveloperMessage
        {
            get { return _DeveloperMessage; }
            set { _DeveloperMessage = value; }
        }

        private string _PrinterDriver;

        public string PrinterDriver
        {
            get { return _PrinterDriver; }
            set { _PrinterDriver = value; }
        }

        /// <summary>
        /// The base Message is set to the user text, so code that reads only Message shows that
        /// text; DeveloperMessage and PrinterDriver are reachable only through this type.
        /// </summary>
        public TicketPrinterException(string UserMessage, string DeveloperMessage, string PrinterDriver) : base(UserMessage) 
        {
            this.UserMessage = UserMessage;
            this.DeveloperMessage = DeveloperMessage;
            this.PrinterDriver = PrinterDriver;
        }
        /// <summary>
        /// Same as above, but keeps the causing exception as InnerException.
        /// </summary>
        public TicketPrinterException(string UserMessage, string DeveloperMessage, string PrinterDriver, System.Exception baseException) : base(UserMessage,baseException)
        {
            this.UserMessage = UserMessage;
            this.DeveloperMessage = DeveloperMessage;
            this.PrinterDriver = PrinterDriver;
        }
    }
}
