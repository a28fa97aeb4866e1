using System.Collections.Generic;
using System.Linq;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrinters;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
using Xunit;

namespace Tests.Printers17
{
    [Collection("Printers17")]
    public class FiscalPrintersTests
    {
        private static readonly Forma Gotowka = new Forma { Nazwa = "Gotówka", TypNaParagonie = FiscalFormyPlatnosci.GOTOWKA };
        private static readonly Forma Karta = new Forma { Nazwa = "Karta", TypNaParagonie = FiscalFormyPlatnosci.KARTA };

        private static List<IPozycjaParagonu> DwiePozycje()
        {
            return new List<IPozycjaParagonu>
            {
                new Pozycja { NazwaTowaru = "Bilet normalny", PTU = "B", Cena = 25.00M, Ilosc = 2 },
                new Pozycja { NazwaTowaru = "Program", PTU = "A", Cena = 7.50M, Ilosc = 1 },
            };
        }

        private static List<Wplata> DwieWplaty()
        {
            return new List<Wplata>
            {
                new Wplata { FormaPlatnosci = Karta, Kwota = 40M, Przyjeto = 40M },
                new Wplata { FormaPlatnosci = Gotowka, Kwota = 17.50M, Przyjeto = 20M, Reszta = 2.50M },
            };
        }

        private static IFiscalPrinter Drukarka(int typ, string port)
        {
            if (!FiscalPrinterModel.Models.Any(m => m.TypSterownika == 2))
                FiscalPrinterModel.Models.Add(new PosnetModel { TypSterownika = 2, Symbol = "HS", Nazwa = "Thermal HS", Typ = "THERMAL HS", Wersja = "1.01", OpcjaNIPNAParagonie = true });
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
                Assert.True(drukarka.DrukujZNIP("P/1/2024", "123456", "1", "Jan", 57.50M, DwiePozycje(), Gotowka, DwieWplaty(), "5260001246"));
                drukarka.ClosePort();

                var ramki = urzadzenie.Ramki;
                Assert.Contains(@"trline\tnaBilet normalny\tvt1\tpr2500\til2\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trline\tnaProgram\tvt0\tpr750\til1\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trpayment\tty2\twa4000\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trpayment\tty0\twa2000\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trpayment\tty0\twa250\tre1\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trnipset\tni5260001246\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
                Assert.Contains(@"trend\tto5750\tfp6000\tre250\tfeN\t#", ramki.Select(r => r.Substring(0, r.LastIndexOf('#') + 1)));
            }
        }
    }
}
