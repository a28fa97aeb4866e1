/*
 * Declares one read-write byte array property, Data, for holding raw printer data.
 */
#region Using Directives


#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.TicketPrinters.Sanei.Status
{
    public interface IPrinterData
    {
        #region Public Properties
        byte[] Data { get; set; }
        #endregion Public Properties
    }
}
