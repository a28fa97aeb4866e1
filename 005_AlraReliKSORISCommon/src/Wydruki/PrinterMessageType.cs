/*
 * Printer message kinds numbered from 0, so Fiscal is the default value.
 */
namespace AlraRel.iKSORIS.Common.Wydruki
{
    public enum PrinterMessageType
    {
        Fiscal = 0,
        Ticket = 1,
        Document = 2,
        Zlecenie = 3
    }
}
