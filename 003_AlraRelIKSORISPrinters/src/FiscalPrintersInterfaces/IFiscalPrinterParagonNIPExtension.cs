using System.Collections.Generic;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    /// <summary>
    /// Optional capability for printing a receipt that carries the buyer's tax ID (NIP).
    /// </summary>
    public interface IFiscalPrinterParagonNIPExtension
    {
        #region Public Functions

        /// <summary>
        /// Rozszerzende wykrywa ze drukarka moze obsluzyc paragony nip.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> - mozliwe drukowanie paragonu nip; w przeciwnym wypadku, <c>false</c>.
        /// </returns>
        bool IsParagonNIPEnabled();

        /// <summary>
        /// Drukuje paragon nip.
        /// </summary>
        /// <param name="numerSystemowy">The numer systemowy.</param>
        /// <param name="kodKreskowy">The kod kreskowy.</param>
        /// <param name="kasa">The kasa.</param>
        /// <param name="kasjer">The kasjer.</param>
        /// <param name="suma">The suma.</param>
        /// <param name="pozycje">The pozycje.</param>
        /// <param name="formaPlatnosci">The forma platnosci.</param>
        /// <param name="wplaty">The wplaty.</param>
        /// <param name="NIP">The nip.</param>
        /// <returns>
        /// 	<c>true</c> - zakonczono pomyslnie drukowanie; w przeciwnym wypadku, <c>false</c>.
        /// </returns>
        bool DrukujZNIP(string numerSystemowy, string kodKreskowy, string kasa, string kasjer,
            decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci,
            List<Wplata> wplaty, string NIP);

        #endregion Public Functions
    }
}
