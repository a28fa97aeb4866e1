/*
 * Carries a print job's progress to event handlers: state, last printer status, expected and
 * acknowledged tickets, and a handler-set flag that stops monitoring.
 */
using System;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.BOCA
{
    public class PrintInfo
    {
        public PrintStatus PrintStatus { get; set; }
        public BocaPrinterStatus BocaStatus { get; set; }
        public int Total { get; set; }
        public int Count { get; set; }
        public bool EndMonitor { get; set; }
    }
    public class PrintInfoEventArgs : EventArgs
    {
        public PrintInfo PrintInfo { get; set; }
    }
}
