/*
 * PrinterStatusEventArgs pairs a decoded status object of any type with the raw bytes it came
 * from, and LogEventArgs carries a single log message.
 */
using System;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class PrinterStatusEventArgs<T> : EventArgs
    {
        public PrinterStatusEventArgs(T status, byte[] data)
        {
            PrinterStatusObject = status;
            Data = data;
        }

        public T PrinterStatusObject { get; set; }

        public byte[] Data { get; set; }
    }

    public class LogEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
