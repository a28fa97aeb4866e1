/*
 * Declares one event through which a ticket printer raises PrintInfoEventArgs notifications to its
 * subscribers.
 */
using System;

#region Using Directives


#endregion Using Directives

namespace AlraRel.IKSORIS.Printers.TicketPrinters.BOCA
{
    public interface IProgressTicketPrinter
    {
        #region Public Events

        event EventHandler<PrintInfoEventArgs> PrintInfoEvent;

        #endregion Public Events
    }
}
