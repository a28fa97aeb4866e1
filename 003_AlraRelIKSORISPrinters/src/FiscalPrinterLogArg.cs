namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Argumenty logowania komunikacji sterownika z drukarką fiskalną
    /// </summary>
    public class FiscalPrinterLogArg
    {
        /// <summary>
        /// Deleget
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void FiscalPrinterLogEventDelegate(IFiscalPrinter sender, FiscalPrinterLogArg e);

        /// <summary>
        /// Typ sterownika
        /// </summary>
        public string Driver = "";
        /// <summary>
        /// Przesyłane polecenie
        /// </summary>
        public string Polecenie = "";
    }
}
