using System.Collections.Generic;
using AlraRel.IKSORIS.Printers;
using Tests.Documents;
using Xunit;

namespace Tests.Printers
{
    /// <summary>
    /// The Windows (GDI) ticket printer draws the ticket with PrintDocument; under Mono that goes to CUPS, here the
    /// test's own CUPS printer Plik, which keeps each job's PostScript.
    /// </summary>
    [Collection("WinForms")]
    public class WindowsTicketPrinterTests
    {
        [Fact]
        public void Gdi_ticket_is_drawn_into_a_job_of_the_cups_printer()
        {
            var serwer = DrukarkaPlikowa.Serwer;
            var poprzednie = serwer.Zadania();
            // As PrinterManager.InitTicketPrinter sets up a ticket printer: the driver from the factory, the printer name from the settings.
            ITicketPrinter drukarka = new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 2, Nazwa = "Windows", Typ = 2 });
            drukarka.Name = DrukarkaPlikowa.Nazwa;
            Assert.Equal(DrukarkaPlikowa.Nazwa, drukarka.Name);
            drukarka.GlobalParams = new Dictionary<string, string> { { "KASA", "Kasa 1" } };
            drukarka.AddTicketToPrintBuffer(new Bilet { Wzorzec = "SIZE(80;50)\nTEXT(5;5;4;0;b;\"\";\"Hamlet - rzad 5, miejsce 12\")\nTEXT(5;15;3;0;n;\"\";\"[KASA]\")\n" });

            Assert.True(drukarka.PrintTickets(0));

            var wydruki = serwer.Wydruki(poprzednie);
            Assert.Single(wydruki);
            Assert.Contains("Hamlet - rzad 5, miejsce 12", wydruki[0]);
            Assert.Contains("Kasa 1", wydruki[0]);
        }

        [Fact]
        public void Gdi_ticket_with_text_of_size_zero_is_reported_as_a_printer_error()
        {
            ITicketPrinter drukarka = new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 2, Nazwa = "Windows", Typ = 2 });
            drukarka.Name = DrukarkaPlikowa.Nazwa;
            drukarka.AddTicketToPrintBuffer(new Bilet { Wzorzec = "SIZE(80;50)\nTEXT(5;5;0;0;b;\"\";\"Hamlet - rzad 5, miejsce 12\")\n" });

            Assert.Throws<TicketPrinterException>(() => drukarka.PrintTickets(0));
        }
    }
}
