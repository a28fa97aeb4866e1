using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using Xunit;

namespace Tests.Part005Wydruki
{
    public class PotwierdzenieTransakcjiTests
    {
        /// <summary>A receipt printer that keeps what it is given (40 characters a line).</summary>
        private class Drukarka : ILinePrinter
        {
            public List<LPDocument> Dokumenty = new List<LPDocument>();
            public bool PrintLPDocument(LPDocument document) { Dokumenty.Add(document); return true; }
            public int getLintWidth(int fontSize = 12, LPFontSizeType fontSizeType = LPFontSizeType.REGULAR, bool bold = false) { return 40; }
        }

        private static List<string> Linie(LPDocument doc)
        {
            return doc.Lines.Select(l => string.Concat(l.Parts.Select(p => p.Value))).ToList();
        }

        /// <summary>A FirstData card payment as the terminal hands it over (JSON kept with the transaction).</summary>
        private static TransakcjaFirstData Transakcja(string typ, bool odmowa = false)
        {
            return new TransakcjaFirstData
            {
                TransactionPrintoutRaw = "{\"TransactionType\":\"" + typ + "\",\"Odmowa\":" + (odmowa ? "true" : "false") + "," +
                    "\"AkceptantNazwa\":\"Teatr Miejski\",\"AkceptantAdres\":\"ul. Główna 1\",\"AkceptantAdres2\":\"00-001 Warszawa\"," +
                    "\"AkceptantTID\":\"T0012345\",\"AkceptantMID\":\"M998877\",\"NrRachunku\":\"000123\"," +
                    "\"KartaNazwa\":\"VISA\",\"KartaMetoda\":\"Zbliżeniowo\",\"KartaWaznosc\":\"12/27\",\"KartaNr\":\"************1234\"," +
                    "\"Waluta\":\"PLN\",\"KwotaFormatted\":\"12,50\",\"CVMValue\":8}"
            };
        }

        [Fact]
        public void Card_payment_slip_of_a_terminal_transaction_for_the_merchant_and_the_customer()
        {
            var drukarka = new Drukarka();
            var wydruk = PotwierdzenieTransakcjiLP.Create(Transakcja("PaymentPurchase").TransactionPrintout);

            Assert.IsType<PotwierdzenieTransakcjiLPFirstData>(wydruk);
            Assert.True(wydruk.Print(drukarka, false));
            Assert.True(wydruk.Print(drukarka, true));

            List<string> kupiec = Linie(drukarka.Dokumenty[0]);
            Assert.Equal("Potwierdzenie zapłaty kartą", kupiec[0]);
            Assert.True(drukarka.Dokumenty[0].Lines[0].Parts[0].Bold == true);
            Assert.Equal(LPAlignment.CENTER, drukarka.Dokumenty[0].Lines[0].Parts[0].Align);
            Assert.Contains("TID: T0012345   MID:M998877", kupiec);
            Assert.Contains("VISA(Zbliżeniowo)WAŻNA DO:12/27", kupiec);
            Assert.Contains("Sprzedaż:    PLN 12,50", kupiec);
            Assert.Contains("PROSZĘ OBCIĄŻYĆ MOJE KONTO", kupiec);
            // signature verification: the merchant's copy has the signature line, the customer's not
            Assert.Contains("Podpis", kupiec);
            Assert.DoesNotContain("Podpis", Linie(drukarka.Dokumenty[1]));
        }

        [Theory]
        [InlineData("PaymentPurchase", false, "Potwierdzenie zapłaty kartą")]
        [InlineData("PaymentCredit", false, "Potwierdzenie uznania")]
        [InlineData("PaymentVoid", false, "Potwierdzenie anulowania")]
        [InlineData("PaymentCredit", true, "Potwierdzenie odmowy")]
        public void Slip_title_follows_the_transaction_type_and_a_decline(string typ, bool odmowa, string tytul)
        {
            var drukarka = new Drukarka();
            PotwierdzenieTransakcjiLP.Create(Transakcja(typ, odmowa).TransactionPrintout).Print(drukarka, true);

            Assert.Equal(tytul, Linie(drukarka.Dokumenty[0])[0]);
        }
    }
}
