/*
 * Holds a list of customer card history entries; Print hands the document built by CreateDocument
 * to a line printer and returns the printer's result.
 */
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter
{
    public class HistoriaKartyKlientaLP
    {
        protected ILinePrinter _CurrentPrinter;
        protected List<KartaKlientaHistoria> _Historia;

        public HistoriaKartyKlientaLP(List<KartaKlientaHistoria> historia)
        {
            _Historia = historia;
        }

        public bool Print(ILinePrinter printer)
        {
            bool result = true;
            LPDocument doc = CreateDocument(printer);
            result &= printer.PrintLPDocument(doc);
            return result;
        }

        protected LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();
            int szerokosc = printer.getLintWidth(12, LPFontSizeType.Standard, false);

            // For each entry the date, operation name and document number are padded to 16, 24 and
            // 9 characters; PadRight only adds spaces, so longer values keep their full length.
            foreach (KartaKlientaHistoria l in _Historia)
            {
                string dataUtworzenia = l.DataUtworzenia.ToString().PadRight(16);
                string operacja = l.Operacja.Nazwa.PadRight(24);
                string numerDokumentu = l.Dokument.Numer.ToString().PadRight(9);
                string punktyPrzeliczone = string.Empty;
                // Entries without points get an empty string, which the padding then turns into
                // five spaces.
                if (l.Punkty.HasValue)
                {
                    punktyPrzeliczone = l.Punkty.Value.ToString();
                }
                punktyPrzeliczone = punktyPrzeliczone.PadRight(5);
            }

            return doc;
        }
    }
}
