using System;

namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Wyjątek dla drukarek fiskalnych
    /// </summary>
    public class FiscalPrinterException : Exception
    {
        

        private string _UserMessage;
        /// <summary>
        /// Informacja dla użytkownika
        /// </summary>
        public string UserMessage
        {
            get { return _UserMessage; }
            set { _UserMessage = value; }
        }

        private string _DeveloperMessage;
        /// <summary>
        /// Informacja dla dewelopera
        /// </summary>
        public string DeveloperMessage
        {
            get { return _DeveloperMessage; }
            set { _DeveloperMessage = value; }
        }

        private string _PrinterDriver;
        /// <summary>
        /// Typ drukarki jaki wystapil blad
        /// </summary>
        public string PrinterDriver
        {
            get { return _PrinterDriver; }
            set { _PrinterDriver = value; }
        }

        /// <summary>
        /// Konstruktor - przypisuje parametry błędów
        /// </summary>
        /// <param name="UserMessage"></param>
        /// <param name="DeveloperMessage"></param>
        /// <param name="PrinterDriver"></param>
        public FiscalPrinterException(string UserMessage, string DeveloperMessage, string PrinterDriver)
            : base(UserMessage)
        {
            // Message is fixed by the base constructor, so changing UserMessage later does not
            // change Message.
            this.UserMessage = UserMessage;
            this.DeveloperMessage = DeveloperMessage;
            this.PrinterDriver = PrinterDriver;
        }

        /// <summary>
        /// Konstruktor - przypisuje parametry błędów
        /// </summary>
        /// <param name="UserMessage"></param>
        /// <param name="DeveloperMessage"></param>
        /// <param name="PrinterDriver"></param>
        /// <param name="baseException"></param>
        public FiscalPrinterException(string UserMessage, string DeveloperMessage, string PrinterDriver, Exception baseException)
            : base(UserMessage, baseException)
        {
            // baseException becomes InnerException, which keeps the original error and its stack
            // trace.
            this.UserMessage = UserMessage;
            this.DeveloperMessage = DeveloperMessage;
            this.PrinterDriver = PrinterDriver;
        }



    }
}
