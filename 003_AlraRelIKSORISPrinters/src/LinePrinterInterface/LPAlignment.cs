/*
 * Enumerates alignment values: DEFAULT is 0, then LEFT, CENTER and RIGHT are 1 to 3.
 */
#region Using Directives


#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    public enum LPAlignment
    {
        DEFAULT,
        LEFT,
        CENTER,
        RIGHT,
        /// <summary>
        /// These are aliases only, so Left, LPLeft and LEFT compare equal.
        /// </summary>
        Left = LEFT, Center = CENTER, Right = RIGHT, LPLeft = LEFT, LPCenter = CENTER, LPRight = RIGHT
    }
}
