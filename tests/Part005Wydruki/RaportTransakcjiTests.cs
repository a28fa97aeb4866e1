/*
 * Tests printing stored terminal day-end reports. RaportWysylki.UtworzObiektKlasy builds a report
 * from a test data row made of column/value pairs and picks its class from tpl_idtyputerminala.
 * RaportTransakcjiLP.Create then wraps the report for a line printer, and Print sends exactly one
 * document to the recording Drukarka, whose text and part formatting the tests inspect.
 */
using System;
using System.Linq;
using AlraRel.iKSORIS.Common.Transakcje;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using Xunit;

namespace Tests.Part005Wydruki
{
    public class RaportTransakcjiTests
    {
        /// <summary>A FirstData day-end report as sent and stored (t_terminalewysylki row with its terminal).</summary>
        private const string RAPORT = @"{
            ""Header"": { ""Tytul"": ""RAPORT ZAMKNIECIA"", ""AkceptantNazwa"": ""Teatr Miejski"", ""AkceptantMID"": ""M998877"", ""AkceptantTID"": ""T0012345"" },
            ""Transactions"": { ""Transactions"": [
                { ""Numer"": ""0001"", ""TypTransakcjiNazwa"": ""SPRZEDAZ"", ""DataIGodzina"": ""07.03.24 14:05"", ""KwotaTransakcji"": ""12,50"", ""KodWaluty"": ""PLN"" } ] },
            ""Summary"": { ""Naglowek"": ""PODSUMOWANIE"", ""Wiersze"": [
                { ""Typ"": ""MainValues"", ""Nazwa"": ""SPRZEDAZ"", ""IloscFormatted"": ""1"", ""KwotaFormatted"": ""12,50"" } ] } }";

        [Fact]
        public void Stored_firstdata_report_prints_on_a_line_printer()
        {
            // The terminal type column chooses the class that reads the JSON in tpw_danedodatkowe,
            // and the other columns give the report its id, terminal and end time.
            RaportWysylki raport = RaportWysylki.UtworzObiektKlasy(DokumentWydrukTests.Wiersz(
                ("tpw_id", 7), ("tpw_idterminala", 1), ("tpl_id", 1), ("tpl_idtyputerminala", 100),
                ("tpw_datazakonczenia", new DateTime(2024, 3, 7, 22, 0, 0)), ("tpw_danedodatkowe", RAPORT)));
            var drukarka = new Drukarka();

            Assert.True(RaportTransakcjiLP.Create(raport).Print(drukarka));

            LPDocument doc = Assert.Single(drukarka.Dokumenty);
            var linie = Drukarka.Linie(doc);
            // The four header fields each print on their own centered line, with the MID and TID
            // labels joined to their values without a space.
            Assert.Equal(new[] { "RAPORT ZAMKNIECIA", "Teatr Miejski", "MID:M998877", "TID:T0012345" }, linie.Take(4));
            // AlignEffective is checked rather than Align, so an alignment inherited from
            // somewhere other than the part itself also counts.
            Assert.All(doc.Lines.Take(4), l => Assert.Equal(LPAlignment.CENTER, l.Parts[0].AlignEffective));
            Assert.StartsWith("Data wysyłki:", linie[4]);
            // Each stored transaction becomes one line holding its number, type name, date and
            // time, amount and currency code.
            Assert.Contains("0001SPRZEDAZ  07.03.24 14:05    12,50 PLN", linie);
            LPLine suma = doc.Lines.Last();
            // The summary row is the document's last line: name, count and amount, with the second
            // part right-aligned and bold.
            Assert.Equal("SPRZEDAZ      1    12,50", Drukarka.Linie(doc).Last());
            Assert.Equal(LPAlignment.RIGHT, suma.Parts[1].AlignEffective);
            Assert.True(suma.Parts[1].Bold == true);
        }

        [Fact]
        public void Worldline_report_line_one_character_too_wide_keeps_its_last_digit()
        {
            // Type 104 stores plain receipt text under Response.PrintData.MerchantReceipt with
            // lines separated by \n. The second line is 41 characters long, one more than the
            // printer's 40.
            RaportWysylki raport = RaportWysylki.UtworzObiektKlasy(DokumentWydrukTests.Wiersz(
                ("tpw_id", 7), ("tpl_idtyputerminala", 104),
                ("tpw_danedodatkowe", "{\"Response\":{\"PrintData\":{\"MerchantReceipt\":\"RAPORT DZIENNY\\nSUMA SPRZEDAZY KARTAMI (3 TRANS.) 1250,50\"}}}")));
            var drukarka = new Drukarka();

            Assert.True(RaportTransakcjiLP.Create(raport).Print(drukarka));

            LPLine suma = Assert.Single(drukarka.Dokumenty).Lines.Last();
            // The expected last part is the whole amount 1250,50, so fitting the 41-character line
            // into 40 must not cut its final digit.
            Assert.Equal("1250,50", suma.Parts.Last().Value);
        }

        /// <summary>
        /// The cases show that ids 100 and 1 map to the same class and that 105, which has no class
        /// of its own, falls back to the base RaportWysylki.
        /// </summary>
        [Theory]
        [InlineData(100, typeof(RaportWysylkiFirstData))]
        [InlineData(1, typeof(RaportWysylkiFirstData))]
        [InlineData(3, typeof(RaportWysylkiEservice))]
        [InlineData(103, typeof(RaportWysylkiPep))]
        [InlineData(104, typeof(RaportWysylkiWorldLine))]
        [InlineData(105, typeof(RaportWysylki))]
        public void Stored_report_takes_the_class_of_its_terminal_operator(int typTerminala, Type klasa)
        {
            RaportWysylki raport = RaportWysylki.UtworzObiektKlasy(DokumentWydrukTests.Wiersz(
                ("tpw_id", 7), ("tpl_idtyputerminala", typTerminala)));

            Assert.IsType(klasa, raport);
        }
    }
}
