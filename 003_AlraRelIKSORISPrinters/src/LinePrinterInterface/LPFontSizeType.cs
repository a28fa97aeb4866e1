/*
 * Enumerates three font sizes, REGULAR 0, LARGE 1 and SMALL 2, plus aliases.
 */
#region Using Directives


#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    public enum LPFontSizeType
    {
        REGULAR, // normal
        LARGE, // duzy
        SMALL, // mały
        /// <summary>
        /// Every double-width or double-height alias maps to LARGE, so a switch cannot tell them
        /// apart.
        /// </summary>
        Normal = REGULAR, Standard = REGULAR, SingleWidthSingleHeight = REGULAR, DoubleWidth = LARGE, DoubleHigh = LARGE, XDoubleHigh = LARGE
    }
}
