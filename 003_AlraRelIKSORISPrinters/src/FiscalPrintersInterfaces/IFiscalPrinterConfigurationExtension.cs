/*
 * Adds one read-write property, PortConfiguration, through which a fiscal printer's configuration
 * is set and read as an XmlDocument.
 */
using System.Xml;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    public interface IFiscalPrinterConfigurationExtension
    {
        #region Public Properties
        /// <summary>
        /// Konfiguracja drukarki
        /// </summary>
        System.Xml.XmlDocument PortConfiguration { get; set; }
        #endregion
    }
}
