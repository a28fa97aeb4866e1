/*
 * Enumerates line kinds: text, empty, barcode and QR, with Barcode and QrCode as aliases.
 */
#region Using Directives


#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.LinePrinterInterface
{
    public enum LPLineType
    {
        TEXT,
        EMPTY,
        BARCODE,
        QR,
        Barcode = BARCODE, QrCode = QR
    }
}
