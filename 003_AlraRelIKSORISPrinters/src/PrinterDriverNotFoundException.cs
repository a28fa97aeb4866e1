/*
 * Exceptions thrown when a driver record's type has no matching printer class. Each message names
 * the driver's Nazwa and then, in parentheses, its Id for ticket printers or its Typ for fiscal
 * printers.
 */
using System;

namespace AlraRel.IKSORIS.Printers
{
    public class PrinterDriverNotFoundException : Exception
    {
        public PrinterDriverNotFoundException(string message)
            : base(message)
        {
        }
    }

    public class TicketPrinterDriverNotFoundException : PrinterDriverNotFoundException
    {
        public TicketPrinterDriverNotFoundException(ITicketPrinterDriver driver)
            : base("Nie znaleziono sterownika drukarki biletów "+driver.Nazwa+"("+driver.Id+")")
        {
        }
    }

    public class FiscalPrinterDriverNotFoundException : PrinterDriverNotFoundException
    {
        public FiscalPrinterDriverNotFoundException(FiscalPrinterDriver driver)
            : base("Nie znaleziono sterownika drukarki fiskalnej " + driver.Nazwa+"("+driver.Typ+")")
        {
        }
    }
}
