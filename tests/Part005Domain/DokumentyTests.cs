/*
 * Tests document domain objects built from one-row DataTables, without any database. It covers the
 * VAT summary per rate, which ticket positions count as to be returned for each status, a printout
 * tag for a season-pass ticket, and the per-category balances of a client card.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests
{
    public class DokumentyTests
    {
        /// <summary>A one-row table with the given columns, as the program's queries return them.</summary>
        private static DataRow Row(params (string kolumna, object wartosc)[] pola)
        {
            // Each column's type comes from its value's GetType, so no value may be null.
            var t = new DataTable();
            foreach (var p in pola) t.Columns.Add(p.kolumna, p.wartosc.GetType());
            return t.Rows.Add(pola.Select(p => p.wartosc).ToArray());
        }

        private static DokumentPozycja Pozycja(int idStawki, int stawka, decimal brutto, decimal netto, decimal vat) =>
            new DokumentPozycja
            {
                StawkaVAT = new StawkaVAT(Row(("sta_id", idStawki), ("sta_wartosc", stawka), ("sta_nazwa", stawka + "%"))),
                WartoscBrutto = brutto,
                WartoscNetto = netto,
                WartoscVat = vat
            };

        [Fact]
        public void VatSummaryGroupsLinesByRateAndRoundsEachLine()
        {
            // A document built from its id column alone is enough to compute the summary from the
            // positions set below.
            var dokument = new Dokument(Row(("dok_id", 1)));
            dokument.PozycjeDokumentu = new BindingList<DokumentPozycja>
            {
                Pozycja(1, 23, 123.00m, 100.00m, 23.00m),
                Pozycja(2, 8, 10.80m, 10.00m, 0.80m),
                Pozycja(1, 23, 12.31m, 10.005m, 2.305m),
            };

            // Rate 1 worked through: gross 123.00 + 12.31 = 135.31. The third line's 10.005 net
            // and 2.305 VAT count as 10.01 and 2.31, giving 110.01 and 25.31. Rate 2 has a single
            // line and keeps its values.
            var stawki = dokument.StawkiVatPodsumowanieSumowanie;

            Assert.Equal(2, stawki.Count);
            var s23 = stawki.Single(s => s.StawkaId == 1);
            Assert.Equal(135.31m, s23.WartoscBrutto);
            Assert.Equal(110.01m, s23.WartoscNetto);
            Assert.Equal(25.31m, s23.WartoscVAT);
            Assert.Equal(23m, s23.StawkaWartosc);
            var s8 = stawki.Single(s => s.StawkaId == 2);
            Assert.Equal((10.80m, 10.00m, 0.80m), (s8.WartoscBrutto, s8.WartoscNetto, s8.WartoscVAT));
        }

        /// <summary>
        /// Only SPRZEDANY, SPRAWDZONY, ZABLOKOWANY and ROZLICZONY are expected to be returned; both
        /// collection types must agree on this.
        /// </summary>
        [Theory]
        [InlineData(BILET_STATUS.ZAREZERWOWANY, false)]
        [InlineData(BILET_STATUS.SPRZEDANY, true)]
        [InlineData(BILET_STATUS.SPRAWDZONY, true)]
        [InlineData(BILET_STATUS.ZWROCONY_DO_KASY, false)]
        [InlineData(BILET_STATUS.NIEWYKUPIONY, false)]
        [InlineData(BILET_STATUS.ZAMOWIONY, false)]
        [InlineData(BILET_STATUS.ZABLOKOWANY, true)]
        [InlineData(BILET_STATUS.ANULOWANY, false)]
        [InlineData(BILET_STATUS.ROZLICZONY, true)]
        public void TicketsToReturnAreChosenByStatus(BILET_STATUS status, bool doZwrotu)
        {
            // The cast gives bil_status a short column type.
            var bilet = new Bilet(Row(("bil_id", 7), ("bil_status", (short)status)));
            var doWymiany = new DokumentPozycjaBiletDoWymianyCollection { new DokumentPozycjaBiletDoWymiany(bilet) };
            var sprzedane = new DokumentPozycjaBiletBaseCollection { new DokumentPozycjaBilet(bilet) };

            Assert.Equal(doZwrotu ? 1 : 0, doWymiany.GetPozycjeBiletyDoZwrotu().Count);
            Assert.Equal(doZwrotu ? 1 : 0, sprzedane.GetPozycjeBiletyDoZwrotu().Count);
        }

        [Fact]
        public void SeasonPassTicketWithoutSeatGroupPrintsAsUnnumbered()
        {
            // The row has no seat-group column, and the tag is expected to print the text "False".
            var bilet = new BiletDoKarnetu(Row(("bil_id", 7)));

            Assert.Equal("False", ParserZnacznikow.Parse("[NUMEROWANE_BOOL]", bilet));
        }

        [Theory]
        [InlineData(1, "50.00")]
        [InlineData(2, "-10.50")]
        [InlineData(3, "0")]
        public void CardBalanceIsKeptPerTopUpCategory(int idKategorii, string saldo)
        {
            // Per-category balances come from the JSON array; category 3 isn't in it and reads as
            // 0.
            var karta = new KartaKlienta(Row(("kkl_id", 3), ("kkl_saldo", 39.50m),
                ("kkl_salda", "[{\"idkategorii\":1,\"saldo\":50.00},{\"idkategorii\":2,\"saldo\":-10.50}]")));

            Assert.Equal(39.50m, karta.Saldo);
            // Parsing in the invariant culture keeps "-10.50" valid whatever the machine culture.
            Assert.Equal(decimal.Parse(saldo, System.Globalization.CultureInfo.InvariantCulture), karta.GetSaldoDlaKategorii(idKategorii));
        }
    }
}
