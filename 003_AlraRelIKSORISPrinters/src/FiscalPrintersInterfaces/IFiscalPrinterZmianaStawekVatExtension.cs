using System.Collections.Generic;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    /// <summary>
    /// Extends rate reading so the current rates can be fetched and compared before they are
    /// changed.
    /// </summary>
    public interface IFiscalPrinterZmianaStawekVatExtension : IFiscalPrinterStawkiVatExtension
    {
        /// <summary>
        /// Powoduje wykonanie raportu dobowego i zmiane stawek vat dostępnych w drukarce fiskalnej.
        /// </summary>
        /// <param name="nowe_stawki">Lista przechowujaca nowe stawki vat.</param>
        void ZmienStawkiVat(List<FiscalStawkaVat> nowe_stawki);
    }
}
