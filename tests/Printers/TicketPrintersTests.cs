/*
 * Tests that take ticket drivers from PrintersFactory by type code and check the bytes or frames
 * each one sends out. In RawPrintersTests, each test instance points WINSPOOL_DIR at its own new
 * temp directory, so a spooled job ends up in a file the test can read back. Dispose removes both
 * the variable and the directory again. The fiscal and network tests instead use in-process
 * devices that record what reaches them. Both classes share the "Printers" collection, so xUnit
 * runs them one at a time, which matters because the environment variable is process-wide.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrinters;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using Xunit;

namespace Tests.Printers
{
    /// <summary>
    /// RAW printers through RawPrinterHelper: on this machine the spooler stand-in
    /// (stubs/Winspool) writes each job into WINSPOOL_DIR/&lt;printer&gt;.prn. No printer is
    /// installed here, so the drivers keep the empty printer name and the job lands in default.prn.
    /// </summary>
    [Collection("Printers")]
    public class RawPrintersTests : IDisposable
    {
        /// <summary>
        /// Made unique with a GUID in "N" form (32 hex digits, no hyphens), so each instance, and
        /// xUnit makes one per test, gets a directory no other test writes to.
        /// </summary>
        private readonly string katalog = Path.Combine(Path.GetTempPath(), "winspool17-" + Guid.NewGuid().ToString("N"));

        public RawPrintersTests()
        {
            // The directory must exist before the spooler writes into it; the refused-job test
            // depends on a directory that does not exist making the queue fail to open.
            Directory.CreateDirectory(katalog);
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", katalog);
        }

        public void Dispose()
        {
            // The variable is cleared before the directory is deleted, so nothing later in the
            // process writes jobs into a removed path.
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", null);
            Directory.Delete(katalog, true);
        }

        /// <summary>
        /// Reads the whole job file; if no job was spooled, ReadAllBytes throws, so a test fails
        /// instead of checking empty data.
        /// </summary>
        private byte[] Wydruk { get { return File.ReadAllBytes(Path.Combine(katalog, "default.prn")); } }

        private static bool Zawiera(byte[] dane, byte[] szukane)
        {
            // Slides a window of szukane.Length over dane and compares each one; for 5 bytes and a
            // 2-byte pattern, i runs from 0 to 3. An empty pattern matches at i = 0.
            for (int i = 0; i + szukane.Length <= dane.Length; ++i)
                if (dane.Skip(i).Take(szukane.Length).SequenceEqual(szukane))
                    return true;
            return false;
        }

        [Fact]
        public void Epson_ticket_text_and_barcode_reach_the_spooler_as_raw_bytes()
        {
            // Type 12 is the driver that turns the angle-bracket tokens of a template into control
            // bytes.
            ITicketPrinter drukarka = new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 1, Nazwa = "Epson", Typ = 12 });
            drukarka.GlobalParams = new Dictionary<string, string> { { "KASA", "Kasa 1" } };
            // [KASA] is filled from GlobalParams. The KOD token's 16 digits are read in pairs, one
            // byte each: "00","12",…,"34" give 0,12,34,56,78,90,12,34. Adding the two bytes
            // '{','C', that is 10 bytes, which is why the length byte is 10.
            drukarka.AddTicketToPrintBuffer(new Bilet { Wzorzec = "<ESC>@Hamlet - rzad 5, miejsce 12<LF>[KASA]<LF><GS>k<73><10>{C<KOD0012345678901234><LF><GS>V<1>" });

            Assert.True(drukarka.PrintTickets(0));

            byte[] wydruk = Wydruk;
            // The job starts with ESC @ from the template's first token, so the driver puts
            // nothing in front of the template.
            Assert.Equal(new byte[] { 0x1B, (byte)'@' }, wydruk.Take(2));
            // Each <LF> becomes 0x0A and [KASA] becomes "Kasa 1" between the two text lines.
            Assert.True(Zawiera(wydruk, Encoding.ASCII.GetBytes("Hamlet - rzad 5, miejsce 12\nKasa 1\n")));
            Assert.True(Zawiera(wydruk, new byte[] { 0x1D, (byte)'k', 73, 10, (byte)'{', (byte)'C', 0, 12, 34, 56, 78, 90, 12, 34, 0x0A }));
        }

        [Fact]
        public void Sanei_receipt_sums_line_values_per_tax_rate()
        {
            // The cast throws InvalidCastException if type 15 does not give a fiscal-printable
            // driver.
            var drukarka = (IFiscalPrintable)new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 1, Nazwa = "Sanei", Typ = 15 });
            var pozycje = new List<IPozycjaParagonu> { new Pozycja { NazwaTowaru = "Bilet normalny", PTU = "B", Cena = 25.00M, Ilosc = 2 } };

            Assert.True(drukarka.Drukuj("P/1/2024", "123456", "1", "Jan", 50.00M, pozycje, null, new List<Wplata>()));

            string wydruk = Encoding.ASCII.GetString(Wydruk);
            // One line at rate B, 2 × 25.00 = 50.00. The amount is formatted with the current
            // culture and regex-escaped, and \r?\n accepts either line ending.
            Assert.Matches("POZYCJA OPODATK\\. B +" + System.Text.RegularExpressions.Regex.Escape(50.00M.ToString()) + "\r?\n", wydruk);
        }

        /// <summary>
        /// Shared by two tests: a title, one two-column line, an empty line and a 16-digit barcode
        /// line.
        /// </summary>
        private static LPDocument Dokument()
        {
            var doc = new LPDocument { Title = "POTWIERDZENIE" };
            doc.AddSimpleLine("Bilet normalny", "2 x 25,00");
            doc.AddEmptyLine();
            doc.Lines.Add(new LPLine(new LPLinePart { Value = "1234567890123456" }) { Type = LPLineType.BARCODE });
            return doc;
        }

        [Fact]
        public void Line_document_on_the_epson_printer_reaches_the_spooler()
        {
            ILinePrinter drukarka = (ILinePrinter)new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 1, Nazwa = "Epson", Typ = 12 });

            Assert.True(drukarka.PrintLPDocument(Dokument()));

            byte[] wydruk = Wydruk;
            Assert.True(Zawiera(wydruk, Encoding.ASCII.GetBytes("POTWIERDZENIE")));
            Assert.True(Zawiera(wydruk, Encoding.ASCII.GetBytes("Bilet normalny")));
            Assert.True(Zawiera(wydruk, Encoding.ASCII.GetBytes("2 x 25,00")));
            // The 16 digits become 8 byte pairs 12,34,…,56, so the declared length is again 2 + 8
            // = 10.
            Assert.True(Zawiera(wydruk, new byte[] { 0x1D, (byte)'k', 73, 10, (byte)'{', (byte)'C', 12, 34, 56, 78, 90, 12, 34, 56 }));
        }

        [Fact]
        public void Barcode_of_twelve_digits_on_the_epson_printer_declares_its_own_length()
        {
            ILinePrinter drukarka = (ILinePrinter)new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 1, Nazwa = "Epson", Typ = 12 });
            var doc = new LPDocument();
            doc.Lines.Add(new LPLine(new LPLinePart { Value = "123456789012" }) { Type = LPLineType.BARCODE });

            Assert.True(drukarka.PrintLPDocument(doc));

            // 12 digits give 6 bytes, so the length is 2 + 6 = 8. The 0x1B right after the last
            // pair shows the next command starts exactly where the declared length ends.
            Assert.True(Zawiera(Wydruk, new byte[] { 0x1D, (byte)'k', 73, 8, (byte)'{', (byte)'C', 12, 34, 56, 78, 90, 12, 0x1B }));
        }

        [Fact]
        public void Tsc_ticket_that_the_spooler_refuses_is_reported_as_not_printed()
        {
            ITicketPrinter drukarka = new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 1, Nazwa = "TSC", Typ = 1 });
            // The ticket is buffered first; only then does the spooler directory point at "brak",
            // which is never created.
            drukarka.AddTicketToPrintBuffer(new Bilet { Wzorzec = "SIZE 80 mm,50 mm\nTEXT 10,10,\"3\",0,1,1,\"Hamlet\"\nPRINT 1\n" });
            // The printer's queue cannot be opened, as when the printer is offline.
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", Path.Combine(katalog, "brak"));

            // A queue that cannot be opened is reported as false, not as an exception.
            Assert.False(drukarka.PrintTickets(0));
        }

        [Fact]
        public void Line_document_on_the_posnet_printer_reaches_the_fiscal_device_as_form_lines()
        {
            using (var urzadzenie = new UrzadzenieFiskalne("posnet"))
            {
                var drukarka = new PosnetFiscalPrinter { PortName = urzadzenie.Port, Model = new AlraRel.IKSORIS.Printers.FiscalPrintersModels.PosnetModel() };
                drukarka.OpenPort();
                // The port is opened and Init is called before the document is printed; ClosePort
                // comes before the frames are read.
                drukarka.Init();

                Assert.True(drukarka.PrintLPDocument(Dokument()));
                drukarka.ClosePort();

                // Each recorded frame is cut at its last '#', keeping only the text before it; a
                // frame without '#' would make Substring throw.
                var ramki = urzadzenie.Ramki.Select(r => r.Substring(0, r.LastIndexOf('#'))).ToList();
                // Verbatim string: each \t here is a backslash and a t, two characters, not a tab.
                Assert.Contains(@"formstart\tfn200\tfh84\talPOTWIERDZENIE\t", ramki);
                Assert.Contains(ramki, r => r.StartsWith("formline") && r.Contains("Bilet normalny"));
                Assert.Contains(ramki, r => r.StartsWith("formbarcode") && r.Contains("1234567890123456"));
                // The form must be closed by the last frame, after the barcode.
                Assert.StartsWith("formend", ramki.Last());
            }
        }
    }

    [Collection("Printers")]
    public class BocaEthernetTests
    {
        [Fact]
        public void Boca_network_tickets_reach_the_printer_and_are_acknowledged()
        {
            // The device listens locally; its Port is a string, so it is parsed for the driver.
            using (var urzadzenie = new UrzadzenieBoca())
            {
                var drukarka = (AlraRel.IKSORIS.Printers.TicketPrinters.BOCA.BocaTicketPrinterETH)new PrintersFactory().GetTicketPrinter(new Sterownik { Id = 1, Nazwa = "Boca", Typ = 18 });
                drukarka.IP = "127.0.0.1";
                drukarka.Port = int.Parse(urzadzenie.Port);
                // Set when the driver reports Ready; statusy keeps every status seen so the
                // failure message shows how far it got.
                var gotowe = new System.Threading.ManualResetEventSlim();
                var statusy = new List<string>();
                drukarka.PrintInfoEvent += (s, e) => { statusy.Add(e.PrintInfo.PrintStatus.ToString()); if (e.PrintInfo.PrintStatus == AlraRel.IKSORIS.Printers.TicketPrinters.BOCA.PrintStatus.Ready) gotowe.Set(); };
                var bilet = new Bilet { Wzorzec = "<RC10,10><F3>Hamlet<RC60,10><BC>0012345678901234<p>" };
                drukarka.AddTicketToPrintBuffer(bilet);
                // The same ticket is buffered twice, so the device should receive two copies back
                // to back.
                drukarka.AddTicketToPrintBuffer(bilet);

                Assert.True(drukarka.PrintTickets(0));

                // PrintTickets returns before the printer acknowledges, so the test waits up to 15
                // s for Ready.
                Assert.True(gotowe.Wait(15000), string.Join(",", statusy));
                string dane = Encoding.UTF8.GetString(urzadzenie.Dane);
                // Exact equality: the template bytes are sent unchanged, with nothing between or
                // around the two tickets.
                Assert.Equal("<RC10,10><F3>Hamlet<RC60,10><BC>0012345678901234<p><RC10,10><F3>Hamlet<RC60,10><BC>0012345678901234<p>", dane);
            }
        }
    }
}
