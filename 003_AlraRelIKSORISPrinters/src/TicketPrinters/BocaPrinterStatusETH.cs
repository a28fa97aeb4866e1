/*
 * Plain status flags for a Boca printer: ready, tickets low, paper out, paper jam and cutter jam.
 */
namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class BocaPrinterStatusETH
    {
        public bool Ready { get; set; }
        public bool TicketsLow { get; set; }
        public bool PaperOut { get; set; }
        public bool PaperJam { get; set; }
        public bool CutterJam { get; set; }
    }
}
