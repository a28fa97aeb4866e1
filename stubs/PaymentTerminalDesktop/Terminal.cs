// Stand-in for the payment-terminal library: a First Data (Fiserv) terminal that is no device. It keeps
// its merchant data, the cards it knows with their funds, and the day's transactions; a payment returns
// the transaction printout (declined when the card is unknown or lacks funds) and the day-end report
// returns the transactions and their totals, which it then clears.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PaymentTerminalDesktop.Models;
using PaymentTerminalDesktop.Operatorzy.FirstData.ReportResult;
using PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult;

namespace PaymentTerminalDesktop
{
    public class TerminalFirstData
    {
        private static readonly CultureInfo Pl = new CultureInfo("pl-PL");
        private readonly List<TransactionPrintoutFirstData> _Transakcje = new List<TransactionPrintoutFirstData>();

        public string AkceptantNazwa { get; set; }
        public string AkceptantAdres { get; set; }
        public string AkceptantAdres2 { get; set; }
        public string AkceptantNIP { get; set; }
        public string MID { get; set; }
        public string TID { get; set; }
        public string Waluta { get; set; } = "PLN";
        /// <summary>Card number -> funds available.</summary>
        public Dictionary<string, decimal> Karty { get; } = new Dictionary<string, decimal>();

        public TransactionPrintoutFirstData Transakcja(TransactionType typ, decimal kwota, string kartaNr)
        {
            decimal srodki;
            bool znana = Karty.TryGetValue(kartaNr, out srodki);
            bool obciazenie = typ == TransactionType.PaymentPurchase || typ == TransactionType.PaymentPurchaseWithCashBack;
            bool odmowa = !znana || (obciazenie && kwota > srodki);
            DateTime teraz = DateTime.Now;
            var wydruk = new TransactionPrintoutFirstData
            {
                TransactionType = typ,
                Odmowa = odmowa,
                TekstOdmowy = !znana ? "KARTA NIEZNANA" : odmowa ? "BRAK SRODKOW" : null,
                AkceptantNazwa = AkceptantNazwa,
                AkceptantAdres = AkceptantAdres,
                AkceptantAdres2 = AkceptantAdres2,
                AkceptantNIP = AkceptantNIP,
                AkceptantMID = MID,
                AkceptantTID = TID,
                NrRachunku = (_Transakcje.Count + 1).ToString("000000"),
                KartaNazwa = kartaNr.StartsWith("4") ? "VISA" : kartaNr.StartsWith("5") ? "MasterCard" : "KARTA",
                KartaMetoda = "Zbliżeniowo",
                KartaNr = new string('*', Math.Max(0, kartaNr.Length - 4)) + kartaNr.Substring(Math.Max(0, kartaNr.Length - 4)),
                KartaWaznosc = "12/29",
                Waluta = Waluta,
                Kwota = kwota,
                KwotaFormatted = kwota.ToString("N2", Pl),
                KwotaCalkowita = kwota,
                KwotaCalkowitaFormatted = kwota.ToString("N2", Pl),
                CVMValue = 8,
                KodAutoryzacji = odmowa ? null : (teraz.Ticks % 1000000).ToString("000000"),
                Data = teraz.ToString("dd.MM.yy"),
                Godzina = teraz.ToString("HH:mm:ss")
            };
            if (!odmowa)
            {
                Karty[kartaNr] = obciazenie ? srodki - kwota : srodki + kwota;
                _Transakcje.Add(wydruk);
            }
            return wydruk;
        }

        public TerminalReportPrintoutFirstData RaportZamkniecia()
        {
            var raport = new TerminalReportPrintoutFirstData();
            raport.Header = new TerminalReportHeader
            {
                Tytul = "RAPORT ZAMKNIECIA",
                AkceptantNazwa = AkceptantNazwa,
                AkceptantAdres = AkceptantAdres,
                AkceptantAdres2 = AkceptantAdres2,
                AkceptantNIP = AkceptantNIP,
                AkceptantMID = MID,
                AkceptantTID = TID
            };
            foreach (var t in _Transakcje)
                raport.Transactions.Transactions.Add(new TerminalReportTransaction
                {
                    Numer = t.NrRachunku.Substring(2),
                    TypTransakcjiNazwa = Nazwa(t.TransactionType),
                    DataIGodzina = t.Data + " " + t.Godzina.Substring(0, 5),
                    KwotaTransakcji = t.KwotaFormatted,
                    KodWaluty = t.Waluta,
                    NumerKarty = t.KartaNr,
                    SystemKarty = t.KartaNazwa
                });
            raport.Summary.Naglowek = "PODSUMOWANIE";
            foreach (var g in _Transakcje.GroupBy(t => Nazwa(t.TransactionType)))
                raport.Summary.Wiersze.Add(new TerminalReportSummaryItem
                {
                    Typ = SUMMARY_ITEM_TYP.MainValues,
                    Nazwa = g.Key,
                    IloscFormatted = g.Count().ToString(),
                    KwotaFormatted = g.Sum(t => t.Kwota).ToString("N2", Pl)
                });
            _Transakcje.Clear();
            return raport;
        }

        private static string Nazwa(TransactionType typ)
        {
            switch (typ)
            {
                case TransactionType.PaymentCredit: return "ZWROT";
                case TransactionType.PaymentVoid: return "ANULOWANIE";
                default: return "SPRZEDAZ";
            }
        }
    }
}
