using System.Collections.Generic;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    /// <summary>
    /// Optional capability for reading the VAT rate table stored in the fiscal printer.
    /// </summary>
    public interface IFiscalPrinterStawkiVatExtension
    {
        #region Public Functions

        /// <summary>
        /// Pobiera tabele stawek vat z drukarki fiskalnej
        /// </summary>
        /// <returns></returns>
        List<FiscalStawkaVat> PobierzStawki();

        #endregion Public Functions
    }
}
