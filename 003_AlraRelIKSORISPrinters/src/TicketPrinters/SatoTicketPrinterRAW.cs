/*
 * Raw printer variant that rewrites the base ticket text into control sequences before it is sent.
 */
using System;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    class SatoTicketPrinterRAW : TicketPrinterRAW
    {
        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, System.Collections.Generic.Dictionary<string, string> additionaData = null)
        {
            // '^' is replaced last so the '>' it produces is not removed by the step before it;
            // each '<' becomes ESC.
            return base.ParseTicket(ticket, wzorzecalternatywny, escapeFunc, additionaData).Replace("<", "\x1b").Replace(">", "").Replace("^", ">");
        }
    }
}
