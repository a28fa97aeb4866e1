/*
 * Prints receipts, invoices and a daily report through the fiscal printer drivers against a
 * simulated device per test, then checks the frames the device recorded. Drukarka registers the
 * test's printer models in the shared FiscalPrinterModel.Models, picks the driver whose Typ
 * matches, and opens and initialises the port of the UrzadzenieFiskalne given. Each test closes
 * the port before reading the frames. Posnet tests compare frames cut at their last '#',
 * thermal-protocol tests match frame starts or contents.
 */
using System.Collections.Generic;
using System.Linq;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrinters;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using Xunit;

namespace Tests.Printers
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these never use the shared
    /// model list or devices at the same time.
    /// </summary>
    [Collection("Printers")]
    public class FiscalPrintersTests
    {
        /// <summary>
        /// TypNaParagonie sets the payment type the drivers send for each form.
        /// </summary>
        private static readonly Forma Gotowka = new Forma { Nazwa = "Gotówka", TypNaParagonie = FiscalFormyPlatnosci.GOTOWKA };
        private static readonly Forma Karta = new Forma { Nazwa = "Karta", TypNaParagonie = FiscalFormyPlatnosci.KARTA };

        private static List<IPozycjaParagonu> DwiePozycje()
        {
            // Two lines: 2 × 25.00 at rate B and 1 × 7.50 at rate A, 57.50 in all, the total the
            // receipt and invoice calls below pass with them.
            return new List<IPozycjaParagonu>
            {
                new Pozycja { NazwaTowaru = "Bilet normalny", PTU = "B", Cena = 25.00M, Ilosc = 2 },
                new Pozycja { NazwaTowaru = "Program", PTU = "A", Cena = 7.50M, Ilosc = 1 },
            };
        }

        private static List<Wplata> DwieWplaty()
        {
            // Card 40 plus cash 17.50 covers 57.50; 20 in cash was taken, so 2.50 goes back as
            // change.
            return new List<Wplata>
            {
                new Wplata { FormaPlatnosci = Karta, Kwota = 40M, Przyjeto = 40M },
                new Wplata { FormaPlatnosci = Gotowka, Kwota = 17.50M, Przyjeto = 20M, Reszta = 2.50M },
            };
        }

        private static IFiscalPrinter Drukarka(int typ, string port)
        {
            // The application fills the model list (README); these are the stand-in's own models.
            var modele = new FiscalPrinterModel[]
            {
                new PosnetModel { TypSterownika = 2, Symbol = "HS", Nazwa = "Thermal HS", Typ = "THERMAL HS", Wersja = "1.01", OpcjaNIPNAParagonie = true },
                new PosnetModel { TypSterownika = 7, Symbol = "Online", Nazwa = "Thermal HS", Typ = "THERMAL HS", Wersja = "1.01" },
                new PosnetThermalModel { TypSterownika = 1, Symbol = "Temo", Nazwa = "Temo HS FV EJ", Typ = "POSNET TEMO HS FV EJ", Wersja = "2.01" },
            };
            // Models is shared by all tests, so it is locked while adding, and a model whose
            // TypSterownika and Symbol are already present is not added twice.
            lock (FiscalPrinterModel.Models)
                foreach (var model in modele)
                    if (!FiscalPrinterModel.Models.Any(m => m.TypSterownika == model.TypSterownika && m.Symbol == model.Symbol))
                        FiscalPrinterModel.Models.Add(model);
            // Single throws unless exactly one driver has this Typ; the port name must be set
            // before OpenPort, and Init runs on the open port.
            IFiscalPrinter drukarka = new PrintersFactory().getFiscalPrinter(FiscalPrinterDriver.Drivers.Single(d => d.Typ == typ));
            drukarka.PortName = port;
            drukarka.OpenPort();
            drukarka.Init();
            return drukarka;
        }

        [Fact]
        public void Posnet_receipt_with_two_lines_and_two_payments_reaches_the_device()
        {
            using (var urzadzenie = new UrzadzenieFiskalne("posnet"))
            {
                var drukarka = (PosnetFiscalPrinter)Drukarka(2, urzadzenie.Port);
                // A receipt with the buyer's NIP passed as the last argument.
                Assert.True(drukarka.DrukujZNIP("P/1/2024", "123456", "1", "Jan", 57.50M, DwiePozycje(), Gotowka, DwieWplaty(), "5260001246"));
                drukarka.ClosePort();

                var ramki = urzadzenie.Ramki;
                // Frames are compared up to and including their last '#', with tab written as the
                // two characters \t. Amounts go in grosze: 25.00 becomes pr2500; rate B is sent as
                // vt1, A as vt0.
                Assert.Contains(@"trline\tnaBilet normalny\tvt1\tpr2500\til2\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trline\tnaProgram\tvt0\tpr750\til1\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                // The card payment is ty2 wa4000; cash appears twice, as 20.00 taken (wa2000) and
                // as 2.50 change (wa250 re1).
                Assert.Contains(@"trpayment\tty2\twa4000\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trpayment\tty0\twa2000\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trpayment\tty0\twa250\tre1\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trnipset\tni5260001246\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                // The end frame carries total 5750, paid 6000 (40 + 20) and change 250.
                Assert.Contains(@"trend\tto5750\tfp6000\tre250\tfeN\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
            }
        }

        /// <summary>
        /// Driver 2 sends the buyer in a trfvinit frame with the address's line break as \n; driver
        /// 7 sends a trfvbuyer frame that keeps \r\n. Frames here are cut before the last '#'.
        /// </summary>
        [Theory]
        [InlineData(2, @"trfvinit\tnbFV/7/2024\tniNIP:5260001246\tnaTeatr Nowy sp. z o.o.\nul. Długa 1\n00-001 Warszawa\tpd14 dni\tptprzelew\tscAnna Nowak\tssJan Kowalski\tcc1\tpsT\t")]
        [InlineData(7, @"trfvbuyer\tnaTeatr Nowy sp. z o.o.\tadul. Długa 1\r\n00-001 Warszawa\tniNIP:5260001246\tsc1\t")]
        public void Posnet_invoice_with_two_lines_reaches_the_device(int typ, string nabywca)
        {
            using (var urzadzenie = new UrzadzenieFiskalne("posnet"))
            {
                var drukarka = (PosnetFiscalPrinter)Drukarka(typ, urzadzenie.Port);
                var faktura = new Faktura
                {
                    NumerFaktury = "FV/7/2024", NazwaNabywcy = "Teatr Nowy sp. z o.o.", AdresNabywcy = "ul. Długa 1\r\n00-001 Warszawa",
                    NumerNip = "5260001246", FormaPlatnosci = "przelew", TerminPlatnosci = "14 dni", Uwagi = "",
                    WartoscBrutto = 57.50M, ImieNazwiskoKasjera = "Jan Kowalski", ImieNazwiskoKlienta = "Anna Nowak"
                };
                // The invoice total 57.50 matches the two lines.
                Assert.True(drukarka.DrukujFakture(faktura, "123456", "1", "Jan", 1, DwiePozycje()));
                drukarka.ClosePort();

                var ramki = urzadzenie.Ramki.Select(r => r.Substring(0, r.LastIndexOf('#'))).ToList();
                Assert.Contains(nabywca, ramki);
                Assert.Contains(@"trline\tnaBilet normalny\tvt1\tpr2500\til2\t", ramki);
                Assert.Contains(@"trline\tnaProgram\tvt0\tpr750\til1\t", ramki);
                // The invoice ends with total 5750 and feT, where the receipt above ended with
                // feN.
                Assert.Equal(@"trend\tto5750\tfeT\t", ramki.Last());
            }
        }

        [Fact]
        public void Posnet_invoice_line_without_description_reaches_the_device()
        {
            using (var urzadzenie = new UrzadzenieFiskalne("posnet"))
            {
                var drukarka = (PosnetFiscalPrinter)Drukarka(2, urzadzenie.Port);
                var faktura = new Faktura
                {
                    NumerFaktury = "FV/8/2024", NazwaNabywcy = "Teatr Nowy sp. z o.o.", AdresNabywcy = "ul. Długa 1", NumerNip = "5260001246",
                    FormaPlatnosci = "przelew", TerminPlatnosci = "14 dni", Uwagi = "", WartoscBrutto = 7.50M, ImieNazwiskoKasjera = "Jan Kowalski", ImieNazwiskoKlienta = "Anna Nowak"
                };
                // With OpisTowaru null the line frame must still be sent, with no description
                // field.
                var pozycje = new List<IPozycjaParagonu> { new Pozycja { NazwaTowaru = "Program", PTU = "A", Cena = 7.50M, Ilosc = 1, OpisTowaru = null } };
                Assert.True(drukarka.DrukujFakture(faktura, "123456", "1", "Jan", 1, pozycje));
                drukarka.ClosePort();

                var ramki = urzadzenie.Ramki.Select(r => r.Substring(0, r.LastIndexOf('#'))).ToList();
                Assert.Contains(@"trline\tnaProgram\tvt0\tpr750\til1\t", ramki);
                // A total of 7.50 is sent as 750.
                Assert.Equal(@"trend\tto750\tfeT\t", ramki.Last());
            }
        }

        [Fact]
        public void Posnet_daily_report_on_a_port_that_fails_throws()
        {
            // The port is never opened and the path names no device, so the daily report must fail
            // with FiscalPrinterException.
            var drukarka = new PosnetFiscalPrinter { PortName = "/dev/brak-drukarki" };
            Assert.Throws<FiscalPrinterException>(() => drukarka.RaportDobowy());
        }

        [Fact]
        public void Posnet_daily_report_answered_while_the_driver_polls_the_busy_device_succeeds()
        {
            using (var urzadzenie = new UrzadzenieFiskalne("posnet"))
            {
                var drukarka = (PosnetFiscalPrinter)Drukarka(2, urzadzenie.Port);
                // The answer comes after the 4 s read timeout, while "!sdev" reports a key wait.
                urzadzenie.Polecenie("klawisz 5000");
                drukarka.RaportDobowy();
                drukarka.ClosePort();
                // The report frame is recorded even though the device answered late.
                Assert.Contains(@"dailyrep\t", urzadzenie.Ramki.Select(r => r.Substring(0, r.LastIndexOf('#'))));
            }
        }

        /// <summary>
        /// Thermal-protocol drivers 1, 5 and 6 send the same line with their own prefixes; driver 1
        /// sends the card payment as 40, drivers 5 and 6 as 40.00 followed by a space.
        /// </summary>
        [Theory]
        [InlineData(1, "1;0;0$lBilet normalny\\r2\\rB/25.00/50.00/0/\\r", "1;1$b40/\\r")]
        [InlineData(5, "1;0;0;1$lBilet normalny\\r2\\rB/25.00/50.00/", "$b40.00/ \\r")]
        [InlineData(6, "1$lBilet normalny\\r2\\rB/25.00/50.00/", "$b40.00/ \\r")]
        public void Thermal_protocol_receipt_reaches_the_device(int typ, string linia, string karta)
        {
            using (var urzadzenie = new UrzadzenieFiskalne("thermal"))
            {
                var drukarka = Drukarka(typ, urzadzenie.Port);
                Assert.True(drukarka.Drukuj("P/1/2024", "123456", "1", "Jan", 57.50M, DwiePozycje(), Gotowka, DwieWplaty()));
                drukarka.ClosePort();

                var ramki = urzadzenie.Ramki;
                // Each check accepts any recorded frame: the line, a header starting 1;0$h or
                // 2;0$h, the card payment, and a $y frame with the total 57.50.
                Assert.Contains(ramki, r => r.StartsWith(linia));
                Assert.Contains(ramki, r => r.StartsWith("1;0$h") || r.StartsWith("2;0$h"));
                Assert.Contains(ramki, r => r.Contains(karta));
                Assert.Contains(ramki, r => r.Contains("$y") && r.Contains("57.50/"));
            }
        }

        [Fact]
        public void Novitus_line_with_description_ends_with_cr()
        {
            using (var urzadzenie = new UrzadzenieFiskalne("thermal"))
            {
                var drukarka = Drukarka(5, urzadzenie.Port);
                var pozycje = new List<IPozycjaParagonu> { new Pozycja { NazwaTowaru = "Program", PTU = "A", Cena = 7.50M, Ilosc = 1, OpisTowaru = "Hamlet" } };
                // One line with a description, paid exactly in cash.
                Assert.True(drukarka.Drukuj("P/3/2024", "123456", "1", "Jan", 7.50M, pozycje, Gotowka, new List<Wplata> { new Wplata { FormaPlatnosci = Gotowka, Kwota = 7.50M, Przyjeto = 7.50M } }));
                drukarka.ClosePort();

                var linia = urzadzenie.Ramki.Single(r => r.Contains("$l"));
                // The frame's last two characters are left out of the comparison; the description
                // Hamlet follows the amounts and is closed by \r.
                Assert.Equal("1;0;0;1$lProgram\\r1\\rA/7.50/7.50/Hamlet\\r", linia.Substring(0, linia.Length - 2));
            }
        }

        /// <summary>
        /// An empty receipt with total 0 must be refused under both protocols; the posnet message
        /// names the zero-value end, the thermal one must contain 41.
        /// </summary>
        [Theory]
        [InlineData("posnet", 2, "zakończenia pozytywnego paragonu z wartością 0")]
        [InlineData("thermal", 1, "41")]
        public void Receipt_without_lines_is_refused(string protokol, int typ, string komunikat)
        {
            using (var urzadzenie = new UrzadzenieFiskalne(protokol))
            {
                var drukarka = Drukarka(typ, urzadzenie.Port);
                // Drukuj itself throws; the port is closed after the assertion.
                var ex = Assert.Throws<FiscalPrinterException>(() => drukarka.Drukuj("P/2/2024", "1", "1", "Jan", 0M, new List<IPozycjaParagonu>(), Gotowka, new List<Wplata>()));
                drukarka.ClosePort();
                Assert.Contains(komunikat, ex.UserMessage);
            }
        }
    }
}
