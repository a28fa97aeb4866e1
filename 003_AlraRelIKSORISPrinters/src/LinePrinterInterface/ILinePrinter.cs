#region Using Directives

#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    /// <summary>
    /// Printer that prints a document line by line with fixed-width lines.
    /// </summary>
    public interface ILinePrinter
    {
        #region Public Functions

        /// <summary>
        /// A false return means the document was not printed.
        /// </summary>
        bool PrintLPDocument(LPDocument document);

        /// <summary>
        /// Pobiera szerokość linii dla określonego rozmiaru czcionki i typu czcionki
        /// </summary>
        /// <param name="fontSize">Rozmiar czcionki</param>
        /// <param name="fontSizeType">Typ rozmiaru czcionki (regular, large, small)</param>
        /// <returns>szerokość linii w postaci zmiennej typu int. Jednostki: znaki czcionek dla określonego rozmiaru.</returns>
        int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false);

        #endregion Public Functions
    }
}
