/*
 * Renders a Pep day-closing report for a line printer: a header with the closing date and the
 * balance state, then one record per transaction. Each record is laid out as two lines or as one,
 * depending on the printer's normal line width.
 */
using AlraRel.iKSORIS.Common;
using System;
using System.Text;
using PaymentTerminalDesktop.Operatorzy.Pep.ReportResult;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using PaymentTerminalDesktop.Operatorzy.Pep.TransactionResult;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter
{
    public class RaportTransakcjiLP_Pep : RaportTransakcjiLP
    {
        private TerminalReportPrintoutPep _Wydruk;
        /// <summary>
        /// Closing date shown in the header.
        /// </summary>
        private DateTime DataZakonczenia;

        public RaportTransakcjiLP_Pep(TerminalReportPrintoutPep raport, DateTime date)
        {
            _Wydruk = raport;
            DataZakonczenia = date;
        }
        /// <summary>
        /// Header first, then the transactions in the order the printout lists them.
        /// </summary>
        protected override LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();
            SekcjaNaglowek(doc);
            foreach (TransactionPrintoutPep item in _Wydruk.Transakcje)
            {
                AddRecord(doc, item, printer);
            }
            return doc;
        }
        private void AddRecord(LPDocument document, TransactionPrintoutPep dane, ILinePrinter printer)
        {
            StringBuilder sb = new StringBuilder();
            // The first part holds state, card number padded on the right to 19 characters,
            // processing mode and date-time.
            sb.AppendFormat("{0} {1} {2} {3}", dane.STAN, dane.KartaNr.PadRight(19, ' '), dane.TrybPrzetwarzania, dane.DataGodzina);
            // The two-line layout is chosen when the first part plus 10 spare characters fits the
            // width at normal, non-bold size; e.g. a 40-character first part needs a width of at
            // least 50.
            if (sb.Length + 10 <= printer.getLintWidth(12, LPFontSizeType.Normal, false))
            {
                document.AddSimpleLine(sb.ToString());
                // The amount is left-padded to 9, and card type, authorisation method as its enum
                // number and authorising party are written with no separators between them.
                var linia = string.Format("{0} {1}{2}{3} {4} {5}", dane.KwotaFormatted.PadLeft(9, ' '), dane.KartaTyp, ((int)dane.SposobAutoryzacji).ToString(), dane.PodmiotAutoryzacyjny, dane.TransactionTypeValue, dane.KodAutoryzacji);
                // The second line is right-aligned through the line object AddSimpleLine returns.
                document.AddSimpleLine(linia).Align = LPAlignment.Right;
            }
            else
            {
                // Otherwise the same second-line fields are appended to the first after a space
                // and printed as a single line.
                sb.AppendFormat(" {0} {1}{2}{3} {4} {5}", dane.KwotaFormatted.PadLeft(9, ' '), dane.KartaTyp, ((int)dane.SposobAutoryzacji).ToString(), dane.PodmiotAutoryzacyjny, dane.TransactionTypeValue, dane.KodAutoryzacji);
                document.AddSimpleLine(sb.ToString());
            }
        }
        private void SekcjaNaglowek(LPDocument doc)
        {
            // Fixed date format, independent of Config.DateTimeFormat.
            string dateFormat = "dd.MM.yyyy HH:mm:ss";
            string datestart = DataZakonczenia.ToString(dateFormat);
            doc.AddSimpleLine(string.Format("RAPORT ZAMKNIĘCIA DNIA Z: {0}", datestart));
            doc.AddSimpleLine(string.Format("STAN ZBILANSOWANIA SALD: {0}", this._Wydruk.StanZbilansowania));
            doc.AddEmptyLine();
        }       
    }
}
