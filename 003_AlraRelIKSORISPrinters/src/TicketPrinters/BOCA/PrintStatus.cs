/*
 * Enumerates print states; Printing is 0, and values rise in declared order to Other at 5.
 */
#region Using Directives

#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.TicketPrinters.BOCA
{
    public enum PrintStatus
    {
        Printing,
        Ready,
        Error,
        WaitError,
        StatusError,
        Other
    }
}
