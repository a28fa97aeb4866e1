namespace AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces
{
    /// <summary>
    /// Optional capability for reading the printer's totalizer value.
    /// </summary>
    public interface IFiscalPrinterWartoscTotalizerowExtension
    {
        #region Public Functions

        /// <summary>
        /// Zwraca wartość pamiętaną w totalizerach (ilość paragonów) w drukarce fiskalnej.
        /// </summary>
        /// <returns>W przypadku nowych drukarek - ilość wydruków. W przypadku starych - wartość pamiętana w totalizerach.</returns>
        decimal GetWartoscTotalizerow();

        #endregion Public Functions
    }
}
