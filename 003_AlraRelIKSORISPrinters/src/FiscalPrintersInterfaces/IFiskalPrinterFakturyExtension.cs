using System.Collections.Generic;
using AlraRel.IKSORIS.Printers.FiscalPrinters;

using AlraRel.IKSORIS.Printers.TicketPrinters;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    /// <summary>
    /// Optional capability for printing a VAT invoice, with liczbakopii controlling the number of
    /// copies.
    /// </summary>
    public interface IFiskalPrinterFakturyExtension
    {
        #region Public Functions

        /// <summary>
        /// Drukuje faktur VAT.
        /// </summary>
        /// <param name="pozycje">The pozycje.</param>
        /// <param name="faktura">The faktura.</param>
        /// <param name="kodKreskowy">The kod kreskowy.</param>
        /// <param name="kasa">The kasa.</param>
        /// <param name="kasjer">The kasjer.</param>
        /// <param name="liczbakopii">The liczbakopii.</param>
        bool DrukujFakture(IFiskalFakturaVat faktura, string kodKreskowy,
            string kasa, string kasjer, int liczbakopii,
            List<IPozycjaParagonu> pozycje);

        #endregion Public Functions
    }
}
