/*
 * Lets a fiscal printer expose one settable nullable integer, Kodowanie, through its own
 * interface.
 */
#region Using Directives
#endregion

namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    public interface IFiscalPrinterCodePageExtension
    {
        #region Public Properties
        int? Kodowanie { get; set; }
        #endregion
    }
}
