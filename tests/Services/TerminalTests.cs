/*
 * Runs three card purchases on a simulated FirstData terminal, whose Karty dictionary maps card
 * numbers to balances, and then its closing report. Each printout the terminal returns is
 * serialized to JSON into a TransakcjaFirstData or RaportWysylkiFirstData, as a sale would store
 * it. The JSON is then handed to PrinterManager.TerminalPrinter, which prints through the static
 * PrinterManager.FiskalPrinter. The nested DrukarkaFiskalna keeps each document it is given, so
 * the test can read the printed lines back. The recording printer must be assigned before any
 * print call and reset afterwards, because the static setting outlives the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using Newtonsoft.Json;
using PaymentTerminalDesktop;
using PaymentTerminalDesktop.Models;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// Card payments on the payment-terminal stand-in: the printouts it returns are kept as the sale keeps them (JSON)
    /// and printed by the program's terminal printer on the fiscal printer.
    /// </summary>
    [Collection("Database")]
    public class TerminalTests
    {
        /// <summary>A fiscal printer that prints line documents and keeps them.</summary>
        private class DrukarkaFiskalna : IFiscalPrinter, ILinePrinter
        {
            /// <summary>
            /// Documents are appended in the order PrintLPDocument receives them, so index 0 is the
            /// first slip and index 3 is the report.
            /// </summary>
            public List<LPDocument> Dokumenty = new List<LPDocument>();
            public string Name { get; set; } = "Drukarka";
            public bool IsSet => true;
            public string PortName { get; set; } = "";
            public FiscalPrinterModel Model { get; set; }
            public bool ClosePortAfterOperation { get; set; }
            public int OpenPort() => 0;
            public int ClosePort() => 0;
            public void Init() { }
            public void UstawCzas(DateTime newDate) { }
            public DateTime PobierzCzas() => DateTime.Now;
            public bool OtworzSzuflade() => true;
            /// <summary>
            /// Receipt printing throws, so the test fails if the terminal printer ever takes the
            /// receipt path instead of printing a line document.
            /// </summary>
            public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty) => throw new NotSupportedException();
            /// <summary>
            /// The empty accessors drop every subscription, so this printer never raises warnings
            /// or log events.
            /// </summary>
            public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent { add { } remove { } }
            public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent { add { } remove { } }
            public bool PrintLPDocument(LPDocument document) { Dokumenty.Add(document); return true; }
            public int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false) => 40;
            /// <summary>
            /// Joins the Value of every part of each line with no separator, turning document i
            /// into one plain string per printed line.
            /// </summary>
            public List<string> Linie(int i) => Dokumenty[i].Lines.Select(l => string.Concat(l.Parts.Select(p => p.Value))).ToList();
        }

        [Fact]
        public void Card_payments_slips_and_the_day_end_report_print_from_what_the_terminal_returns()
        {
            // The merchant name, address lines, MID and TID set here reappear on the slip and in
            // the first six lines of the report.
            var terminal = new TerminalFirstData { AkceptantNazwa = "Teatr Miejski", AkceptantAdres = "ul. Główna 1", AkceptantAdres2 = "00-001 Warszawa", MID = "M998877", TID = "T0012345" };
            // Only this card is known, with a balance of 100; any other number is treated as
            // unknown.
            terminal.Karty["4111111111111111"] = 100m;
            var drukarka = new DrukarkaFiskalna();
            PrinterManager.FiskalPrinter = drukarka;
            // The finally block clears the static printer so later tests in the collection do not
            // print into this object.
            try
            {
                // The order matters: 12.50 is approved, leaving 87.50, so the next 500 exceeds the
                // funds, and 5 goes to a card missing from Karty.
                foreach (var (kwota, karta) in new[] { (12.50m, "4111111111111111"), (500m, "4111111111111111"), (5m, "5500000000000004") })
                    PrinterManager.TerminalPrinter.DrukujPotwierdzenie(new TransakcjaFirstData
                    {
                        Operator = PaymentGatewayFactory.PaymentOperator.FiservGov,
                        TransactionPrintoutRaw = JsonConvert.SerializeObject(terminal.Transakcja(TransactionType.PaymentPurchase, kwota, karta))
                    });
                // The report comes from the terminal's RaportZamkniecia and is stored as JSON in
                // TerminalReportRaw, the same way as the slips.
                var raport = new RaportWysylkiFirstData { DataZakonczenia = DateTime.Now, TerminalReportRaw = JsonConvert.SerializeObject(terminal.RaportZamkniecia()) };
                PrinterManager.TerminalPrinter.DrukujRaport(raport);

                // Three slips plus one report: declined payments still print a slip.
                Assert.Equal(4, drukarka.Dokumenty.Count);
                List<string> slip = drukarka.Linie(0);
                Assert.Equal("Potwierdzenie zapłaty kartą", slip[0]);
                Assert.Contains("TID: T0012345   MID:M998877", slip);
                Assert.Contains("VISA(Zbliżeniowo)WAŻNA DO:12/29", slip);
                Assert.Contains("Sprzedaż:    PLN 12,50", slip);
                // over the card's funds, and an unknown card: declined
                Assert.Equal("Potwierdzenie odmowy", drukarka.Linie(1)[0]);
                Assert.Contains(drukarka.Linie(1), l => l.Contains("BRAK SRODKOW"));
                Assert.Contains(drukarka.Linie(2), l => l.Contains("KARTA NIEZNANA"));
                // Only the approved sale is deducted: 100 − 12.50 = 87.50. Neither decline changes
                // the balance.
                Assert.Equal(87.50m, terminal.Karty["4111111111111111"]);

                List<string> rap = drukarka.Linie(3);
                Assert.Equal(new[] { "RAPORT ZAMKNIECIA", "Teatr Miejski", "ul. Główna 1", "00-001 Warszawa", "MID:M998877", "TID:T0012345" }, rap.Take(6));
                // Exactly one transaction line is expected, the approved sale, so declined
                // payments do not appear in the report.
                Assert.Single(rap, l => l.StartsWith("0001SPRZEDAZ") && l.EndsWith("12,50 PLN"));
                // The closing total counts one sale for 12,50.
                Assert.Equal("SPRZEDAZ      1    12,50", rap.Last());
            }
            finally { PrinterManager.FiskalPrinter = null; }
        }
    }
}
