/*
 * Covers the printer library without hardware. Fiscal commands are built from an Id and parameters
 * and rendered by ToString as STX, the id, tab-ended parameters, a checksum after "#" and ETX.
 * Answers are parsed from the same frame shape. Helpers for code pages, padding, splitting and
 * number parsing are checked. Line-printer parts must fall back to their document's settings, or
 * to fixed defaults when they stand alone. The factory must map a driver's Typ to a concrete
 * printer class, and an unknown type must throw with the driver's name and number.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrinters;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.IKSORIS.Printers.TicketPrinters;
using Xunit;

namespace Tests.Part003
{
    public class PosnetProtocolTests
    {
        [Theory]
        [InlineData("sid", null, "\u0002sid\t#8A94\u0003")]
        [InlineData("trinit", "0", "\u0002trinit\tbm0\t#4825\u0003")]
        [InlineData("pccfgget", null, "\u0002pccfgget\t#04AF\u0003")]
        public void Command_frame_ends_with_crc16_ccitt_of_id_and_params(string id, string bm, string expected)
        {
            var cmd = new PosnetCommand(Encoding.ASCII) { Id = id };
            // Without bm the frame is just the id and the checksum. With bm "0", the text bm0 and
            // its tab come between the id and "#". The checksum changes with what precedes it, as
            // the different expected values show.
            if (bm != null)
                cmd.Params.Add(new PosnetParameter("bm", bm));
            Assert.Equal(expected, cmd.ToString());
        }

        [Fact]
        public void Date_parameter_is_written_in_posnet_format_and_read_back()
        {
            var cmd = new PosnetCommand(Encoding.ASCII) { Id = "rtcset" };
            // A DateTime parameter is written with a semicolon between the date and the
            // hour:minute. GetDateTimeValue parses it back to the same value, with seconds zero.
            cmd.Params.Add(new PosnetParameter("da", new DateTime(2006, 10, 20, 11, 49, 0)));
            Assert.Equal("\u0002rtcset\tda2006-10-20;11:49\t#849C\u0003", cmd.ToString());
            Assert.Equal(new DateTime(2006, 10, 20, 11, 49, 0), cmd.Params[0].GetDateTimeValue());
            // With the third constructor argument true, GetDateTimeValue returns DateTime.MinValue
            // instead of the date passed in.
            Assert.Equal(DateTime.MinValue, new PosnetParameter("da", DateTime.Today, true).GetDateTimeValue());
        }

        [Fact]
        public void Parameter_keeps_polish_letters_and_drops_other_non_ascii()
        {
            // Even with an ASCII encoder, Polish letters are kept, while the euro sign is dropped
            // and the spaces on both sides of it stay. Every parameter ends with a tab.
            Assert.Equal("naZażółć  x\t", new PosnetParameter("na", "Zażółć € x").ToStringEncoded(Encoding.ASCII));
            // A boolean true is written as 1.
            Assert.Equal("ce1\t", new PosnetParameter("ce", true).ToString());
        }

        [Fact]
        public void Command_without_encoder_is_rejected()
        {
            // A null encoding is refused when the command is constructed, not later when the frame
            // is rendered.
            Assert.Throws<FiscalPrinterException>(() => new PosnetCommand(null));
        }

        [Fact]
        public void Answer_is_parsed_into_id_and_parameters()
        {
            // Parameters are split on tabs and named by their first two letters, and the text
            // after "#" is kept as CheckSum. An arbitrary checksum still parses.
            var ans = new PosnetAnswer("\u0002sid\tnmThermal HS\tvr1.01\t#1A2B\u0003");
            Assert.Equal("sid", ans.IdRozkazu);
            Assert.False(ans.IsError());
            Assert.Equal("Thermal HS", ans.GetParam("nm").Value);
            Assert.Equal("1.01", ans.GetParam("vr").Value);
            Assert.True(ans.HasParam("vr"));
            // Asking for a parameter that is absent gives null rather than throwing.
            Assert.Null(ans.GetParam("xx"));
            Assert.Equal("1A2B", ans.CheckSum);
        }

        [Theory]
        [InlineData("\u0002ERR\t?5\t#12\u0003", "5")]
        [InlineData("\u0002trinit\t?323\t#AB\u0003", "323")]
        public void Answer_with_error_number_is_an_error(string text, string numer)
        {
            // A parameter starting with "?" marks an error, and the digits after it become
            // NumerBledu. This holds for the ERR id and for an ordinary command id alike.
            var ans = new PosnetAnswer(text);
            Assert.True(ans.IsError());
            Assert.Equal(numer, ans.NumerBledu);
        }

        [Fact]
        public void Answer_without_stx_throws()
        {
            // Text missing the leading STX is refused with FiscalPrinterException.
            Assert.Throws<FiscalPrinterException>(() => new PosnetAnswer("sid\t#12\u0003"));
        }
    }

    public class PrinterHelpersTests
    {
        [Theory]
        [InlineData(0, new byte[] { 0xB9, 0xBF, 0xA3 })]
        [InlineData(1, new byte[] { 0xB1, 0xBF, 0xA3 })]
        [InlineData(2, new byte[] { 0x86, 0xA7, 0x9C })]
        public void Code_page_choice_encodes_polish_letters(int id, byte[] expected)
        {
            // Each id selects a different single-byte encoding, so the same three Polish letters
            // give one byte each but different bytes for each id.
            Assert.Equal(expected, StronaKodowa.GetEncoding(id).GetBytes("ążŁ"));
        }

        [Theory]
        [InlineData("abc", 6, " abc  ")]
        [InlineData("abcd", 6, " abcd ")]
        [InlineData("abcdefg", 6, "abcdefg")]
        public void PadBoth_centers_text(string value, int length, string expected)
        {
            // Extra width is split with the smaller half on the left: "abc" to 6 adds 3, one space
            // before and two after. Text already longer than the length comes back unchanged.
            Assert.Equal(expected, value.PadBoth(length));
        }

        [Theory]
        [InlineData("abcde", 2, new[] { "ab", "cd", "e" })]
        [InlineData("abcd", 2, new[] { "ab", "cd" })]
        [InlineData("", 3, new string[0])]
        public void SplitByLen_cuts_into_chunks(string value, int length, string[] expected)
        {
            // The last chunk holds whatever is left ("abcde" by 2 ends with "e"). Empty text gives
            // no chunks at all.
            Assert.Equal(expected, value.SplitByLen(length));
        }

        [Fact]
        public void ParserHelper_gives_zero_for_text_that_is_not_a_number()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture makes "1.5" read with a dot. The previous culture is restored
            // in finally, even if an assertion fails.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(12, ParserHelper.ParseIntIn("12"));
                // Text that is not a number, or that is empty, gives 0 instead of an exception.
                Assert.Equal(0, ParserHelper.ParseIntIn("x"));
                Assert.Equal(1.5f, ParserHelper.ParseFloatIn("1.5"));
                Assert.Equal(0f, ParserHelper.ParseFloatIn(""));
                // Two bytes per character: two characters give four bytes.
                Assert.Equal(new byte[] { 0x41, 0, 0x05, 0x01 }, ParserHelper.StringToUnicodeByte("Aą"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    public class LPDocumentTests
    {
        [Fact]
        public void Lines_belong_to_the_document_and_inherit_its_settings()
        {
            // The document's Center alignment and DoubleWidth size are inherited by parts that set
            // none, and show as CENTER and LARGE in their effective values.
            var doc = new LPDocument { Align = LPAlignment.Center, FontSizeType = LPFontSizeType.DoubleWidth };
            var line = doc.AddSimpleLine("a", "b");
            doc.AddEmptyLine();
            // A line added straight to Lines, not through the document's Add helpers, still counts
            // among the three lines. Its part's own Right alignment wins over the document's
            // setting.
            doc.Lines.Add(new LPLine(new LPLinePart { Value = "c", Align = LPAlignment.Right }));

            Assert.Equal(3, doc.Lines.Count);
            Assert.Equal(new[] { "a", "b" }, line.Parts.Select(p => p.Value));
            Assert.Equal(LPLineType.EMPTY, doc.Lines[1].Type);
            Assert.Equal(LPAlignment.CENTER, line.Parts[0].AlignEffective);
            Assert.Equal(LPAlignment.RIGHT, doc.Lines[2].Parts[0].AlignEffective);
            Assert.Equal(LPFontSizeType.LARGE, line.Parts[1].FontSizeTypeEffective);
            // A line made by AddSimpleLine reports itself as formatted.
            Assert.True(line.IsFormatted);
        }

        [Fact]
        public void Free_standing_part_uses_hard_defaults()
        {
            // A part attached to no document uses fixed defaults: DEFAULT alignment, REGULAR size
            // and LPDocument.DEFAULT_FONT_SIZE.
            var part = new LPLinePart { Value = "x" };
            Assert.Equal(LPAlignment.DEFAULT, part.AlignEffective);
            Assert.Equal(LPFontSizeType.REGULAR, part.FontSizeTypeEffective);
            Assert.Equal(LPDocument.DEFAULT_FONT_SIZE, part.FontSizeEffective);
        }
    }

    public class PrintersFactoryTests
    {
        /// <summary>
        /// Implements the driver interface with just Id, Nazwa and Typ, so these three values are
        /// all the factory is given.
        /// </summary>
        private class Driver : ITicketPrinterDriver
        {
            public int Id { get; set; }
            public string Nazwa { get; set; }
            public int Typ { get; set; }
        }

        [Theory]
        [InlineData(1, typeof(TSCTicketPrinterRAW))]
        [InlineData(8, typeof(DPLTicketPrinterRAW))]
        [InlineData(12, typeof(EpsonTicketPrinterRAW))]
        [InlineData(15, typeof(SaneiSK1_311))]
        [InlineData(18, typeof(AlraRel.IKSORIS.Printers.TicketPrinters.BOCA.BocaTicketPrinterETH))]
        public void Ticket_printer_is_chosen_by_driver_type(int typ, Type expected)
        {
            var driver = new Driver { Id = 7, Nazwa = "d", Typ = typ };
            // The printer keeps the very driver instance it was made from, checked with
            // Assert.Same.
            ITicketPrinter printer = new PrintersFactory().GetTicketPrinter(driver);
            Assert.IsType(expected, printer);
            Assert.Same(driver, printer.Driver);
        }

        [Fact]
        public void Ticket_printer_types_with_fixed_code_page()
        {
            var factory = new PrintersFactory();
            // Types 8 and 17 come with a fixed code page, 852 and 437, although the stub driver
            // carries no code page setting.
            Assert.Equal(852, factory.GetTicketPrinter(new Driver { Typ = 8 }).CodePage);
            Assert.Equal(437, factory.GetTicketPrinter(new Driver { Typ = 17 }).CodePage);
        }

        [Fact]
        public void Unknown_ticket_driver_type_throws_with_its_name_and_id()
        {
            // Typ 3 maps to no printer class. The message names the driver as Nazwa(Id), here
            // Brak(9).
            var ex = Assert.Throws<TicketPrinterDriverNotFoundException>(() => new PrintersFactory().GetTicketPrinter(new Driver { Id = 9, Nazwa = "Brak", Typ = 3 }));
            Assert.Contains("Brak(9)", ex.Message);
        }

        [Theory]
        [InlineData(1, typeof(PosnetThermalFiscalPrinter))]
        [InlineData(2, typeof(PosnetFiscalPrinter))]
        [InlineData(4, typeof(InnovaFiscalPrinter))]
        [InlineData(5, typeof(NovitusFiscalPrinter))]
        [InlineData(6, typeof(InnovaProfitEJFiscalPrinter))]
        [InlineData(7, typeof(PosnetOnlineFiscalPrinter))]
        public void Fiscal_printer_is_chosen_by_driver_type_and_named_after_it(int typ, Type expected)
        {
            // Fiscal drivers come from the static FiscalPrinterDriver.Drivers list. Single needs
            // exactly one entry for each tested type.
            var driver = FiscalPrinterDriver.Drivers.Single(d => d.Typ == typ);
            IFiscalPrinter printer = new PrintersFactory().getFiscalPrinter(driver);
            Assert.IsType(expected, printer);
            // The printer's Name must equal the driver's Nazwa.
            Assert.Equal(driver.Nazwa, printer.Name);
        }

        [Fact]
        public void Unknown_fiscal_driver_type_throws_with_its_type()
        {
            // A driver of unknown type 99 must throw FiscalPrinterDriverNotFoundException, whose
            // message shows the name with 99 in brackets.
            var ex = Assert.Throws<FiscalPrinterDriverNotFoundException>(() => new PrintersFactory().getFiscalPrinter(new FiscalPrinterDriver(99, "Inna", 0)));
            Assert.Contains("Inna(99)", ex.Message);
        }
    }
}
