/*
 * Builds a line-printer document for a First Data terminal report in three fixed sections: header,
 * transaction list and summary. Each section appends to the same LPDocument in that order, reading
 * from the printout held since construction. The shipping date comes either from the sending
 * report or from the caller. Missing header fields are left out, missing summary values get
 * defaults, and transaction fields are padded into columns.
 */
using PaymentTerminalDesktop.Operatorzy.FirstData.ReportResult;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter
{
    public class RaportTransakcjiLPFirstData : RaportTransakcjiLP
    {
        private TerminalReportPrintoutFirstData _Wydruk;
        /// <summary>
        /// Completion date from the report or the caller, printed in the header.
        /// </summary>
        private DateTime DataZakonczenia;

        /// <summary>
        /// Takes both the printout and the completion date from the sending report.
        /// </summary>
        public RaportTransakcjiLPFirstData(RaportWysylkiFirstData raport)
        {
            _Wydruk = raport.TerminalReport;
            DataZakonczenia = raport.DataZakonczenia;
        }

        public RaportTransakcjiLPFirstData(TerminalReportPrintoutFirstData printout, DateTime date)
        {
            _Wydruk = printout;
            DataZakonczenia = date;
        }

        /// <summary>
        /// Each non-empty header field becomes its own centred line, in the order below, with MID
        /// and TID getting a label prefix. The print date is always added, and a blank line
        /// separates the header from the transactions.
        /// </summary>
        protected void SekcjaNaglowek(LPDocument doc)
        {
            if (!string.IsNullOrEmpty(_Wydruk.Header.Tytul))
                doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Header.Tytul, Align = LPAlignment.Center });
            if (!string.IsNullOrEmpty(_Wydruk.Header.AkceptantNazwa))
                doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Header.AkceptantNazwa, Align = LPAlignment.Center });
            if (!string.IsNullOrEmpty(_Wydruk.Header.AkceptantAdres))
                doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Header.AkceptantAdres, Align = LPAlignment.Center });
            if (!string.IsNullOrEmpty(_Wydruk.Header.AkceptantAdres2))
                doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Header.AkceptantAdres2, Align = LPAlignment.Center });
            if (!string.IsNullOrEmpty(_Wydruk.Header.AkceptantNIP))
                doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Header.AkceptantNIP, Align = LPAlignment.Center });
            if (!string.IsNullOrEmpty(_Wydruk.Header.AkceptantMID))
                doc.AddSimpleLine(new LPLinePart() { Value = "MID:" + _Wydruk.Header.AkceptantMID, Align = LPAlignment.Center });
            if (!string.IsNullOrEmpty(_Wydruk.Header.AkceptantTID))
                doc.AddSimpleLine(new LPLinePart() { Value = "TID:" + _Wydruk.Header.AkceptantTID, Align = LPAlignment.Center });
            // DateTime.MinValue stands for no shipping date, so that line is skipped; both dates
            // use Config.DateTimeFormat.
            if (DataZakonczenia != DateTime.MinValue)
                doc.AddSimpleLine(new LPLinePart() { Value = "Data wysyłki:" + DataZakonczenia.ToString(Config.DateTimeFormat), Align = LPAlignment.Center });
            doc.AddSimpleLine(new LPLinePart() { Value = "Data wydruku:" + DateTime.Now.ToString(Config.DateTimeFormat), Align = LPAlignment.Center });
            doc.AddEmptyLine();
        }
        /// <summary>
        /// Each transaction prints as two lines of several parts. The first holds number, type,
        /// date, amount and currency. The second holds card number, card system, authorisation code
        /// source, OTC mode, DCC amount, DCC rate and cashback. Null fields become empty strings so
        /// every column is still present.
        /// </summary>
        protected void SekcjaTransakcji(LPDocument doc)
        {
            foreach (TerminalReportTransaction transakcja in _Wydruk.Transactions.Transactions)
            {
                List<LPLinePart> parts = new List<LPLinePart>();
                parts.Add(new LPLinePart() { Value = transakcja.Numer ?? "" });
                parts.Add(new LPLinePart() { Value = transakcja.TypTransakcjiNazwa ?? "" });
                // PadLeft only widens: a 16-character date is unchanged, a 10-character one gets 6
                // leading spaces, and a longer value is not shortened.
                parts.Add(new LPLinePart() { Value = (transakcja.DataIGodzina ?? "").PadLeft(16) });
                parts.Add(new LPLinePart() { Value = (transakcja.KwotaTransakcji ?? "").PadLeft(9) });
                parts.Add(new LPLinePart() { Value = (transakcja.KodWaluty ?? "").PadLeft(4) });
                doc.AddSimpleLine(parts.ToArray());
                parts = new List<LPLinePart>();
                parts.Add(new LPLinePart() { Value = (transakcja.NumerKarty ?? "").PadLeft(5) });
                parts.Add(new LPLinePart() { Value = transakcja.SystemKarty ?? "" });
                parts.Add(new LPLinePart() { Value = transakcja.ZrodloKoduAutoryzacyjnego ?? "" });
                parts.Add(new LPLinePart() { Value = transakcja.TrybOTC ?? "" });
                parts.Add(new LPLinePart() { Value = (transakcja.KwotaDCC ?? "").PadLeft(9) });
                parts.Add(new LPLinePart() { Value = (transakcja.KursWymianyDCC ?? "").PadLeft(9) });
                parts.Add(new LPLinePart() { Value = (transakcja.KwotaCashback ?? "").PadLeft(9) });
                doc.AddSimpleLine(parts.ToArray());
            }
        }
        /// <summary>
        /// The summary heading is optional. Each row is printed according to its Typ, and rows of
        /// any other type are skipped.
        /// </summary>
        protected void SekcjaPodsumowanie(LPDocument doc)
        {
            if (!string.IsNullOrEmpty(_Wydruk.Summary.Naglowek))
                doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Summary.Naglowek, Align = LPAlignment.Center });

            foreach (TerminalReportSummaryItem item in _Wydruk.Summary.Wiersze)
            {
                switch (item.Typ)
                {
                    case SUMMARY_ITEM_TYP.SummaryByCurrency:
                        // Count and amount are right-aligned in one part, with missing values
                        // defaulting to "0" and "0.00". Per-currency rows use narrower columns of
                        // 6 and 8 than the 7 and 9 used below.
                        doc.AddSimpleLine(new LPLinePart() { Value = item.Nazwa ?? "", Bold = true },
                            new LPLinePart() { Value = (item.IloscFormatted ?? "0").PadLeft(6) + (item.KwotaFormatted ?? "0.00").PadLeft(8), Bold = true, Align = LPAlignment.Right });
                        break;
                    case SUMMARY_ITEM_TYP.SecondaryValues:
                        // For example, count "3" and amount "12.50" give six spaces, "3", four
                        // spaces and "12.50", a 16-character column. Secondary rows are the only
                        // non-bold ones.
                        doc.AddSimpleLine(new LPLinePart() { Value = item.Nazwa ?? "" }, new LPLinePart() { Value = (item.IloscFormatted ?? "0").PadLeft(7) + (item.KwotaFormatted ?? "0.00").PadLeft(9), Align = LPAlignment.Right });
                        break;
                    case SUMMARY_ITEM_TYP.MainValues:
                        doc.AddSimpleLine(new LPLinePart() { Value = item.Nazwa ?? "", Bold = true },
                            new LPLinePart() { Value = (item.IloscFormatted ?? "0").PadLeft(7) + (item.KwotaFormatted ?? "0.00").PadLeft(9), Bold = true, Align = LPAlignment.Right });
                        break;
                }
            }
        }

        /// <summary>
        /// Stores the printer in the inherited _CurrentPrinter and appends the sections in order;
        /// the printer's width is not used while building them.
        /// </summary>
        protected override LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();

            SekcjaNaglowek(doc);
            SekcjaTransakcji(doc);
            SekcjaPodsumowanie(doc);

            return doc;
        }
    }
}
