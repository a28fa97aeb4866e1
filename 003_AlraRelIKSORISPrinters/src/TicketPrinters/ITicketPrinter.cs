/*
 * Declares four small capabilities a printer can implement separately: a log event, pattern
 * printing, and generic initialisation and status reading over a caller-chosen type.
 */
using System;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public interface ILoggerPrinter
    {
        event EventHandler<LogEventArgs> LogEvent;
    }

    public interface IPatternPrinter
    {
        bool PrintPattern(string pattern);
    }

    public interface IInitializablePrinter<T>
    {
        void Initialize(T data);
    }

    public interface IStatusReader<T>
    {
        void ReadStatus(out T data);
    }
}
