using System;

namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Argumenty do uzyskania ostrzeżenia od drukarki
    /// </summary>
    public class FiscalPrinterWarningArg
    {

        /// <summary>
        /// Delegat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void FiscalPrinterWarningEventDelegate(IFiscalPrinter sender, FiscalPrinterWarningArg e);

        /// <summary>
        /// Nagłówek Informacji
        /// </summary>
        public string Naglowek = String.Empty;

        /// <summary>
        /// Informacja dla użytkownika aplikacji
        /// </summary>
        public string UserMessage = String.Empty;

        /// <summary>
        /// Status
        /// </summary>
        public int Status;
    }
}
