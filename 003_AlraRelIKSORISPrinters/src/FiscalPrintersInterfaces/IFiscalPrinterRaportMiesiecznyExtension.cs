/*
 * Declares a monthly report call taking a start date and a summary-only flag that defaults to
 * false, so callers may omit it.
 */
using System;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    public interface IFiscalPrinterRaportMiesiecznyExtension
    {
        #region Public Functions

        /// <summary>
        /// Raport miesięczny
        /// </summary>
        /// <param name="data_poczatkowa"></param>
        void RaportMiesieczny(DateTime data_poczatkowa, bool czy_tylko_podsumowanie = false);

        #endregion Public Functions
    }
}
