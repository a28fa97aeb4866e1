using System;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    /// <summary>
    /// Rozszerzenie drukarek fiskalnych umozliwiajace pobieranie raportu dobowego.
    /// </summary>
    public interface IFiscalPrinterRaportDobowyExtension
    {
        #region Public Functions

        /// <summary>
        /// Wykonuje raport dobowy dla drukarki fiskalnej.
        /// </summary>
        void RaportDobowy(DateTime? data = null);

        #endregion Public Functions
    }
}
