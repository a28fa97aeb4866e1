/*
 * Runs listing and goods reports end to end against one database that the class fixture fills once
 * from a SQL script of sample rows. Each test's constructor connects, logs in as admin and makes
 * sure the static filter catalogue exists. Wybierz takes a report from the report list by its
 * class name, Filtr starts its filter data with the report's default columns, and optional lambdas
 * add database parameters and SQL fragments the way the filter controls would. Dane generates the
 * report and returns the "master" table of its DataSet, while some tests build the document and
 * search its printed text instead.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.ListingReports
{
    /// <summary>One database with the rows of dane.sql for all the listings and goods report tests.</summary>
    public sealed class ListingReportsBaza : IDisposable
    {
        /// <summary>
        /// Created with the fixture, so one database serves every test of the class, and Dispose
        /// below releases it when the class is done.
        /// </summary>
        public TestDatabase Db { get; } = new TestDatabase();

        public ListingReportsBaza()
        {
            // The sample rows are loaded once, before any test constructor connects, so every test
            // reads the same data and the expected totals assume no test changes it.
            Db.Execute(File.ReadAllText(TestDatabase.RepoFile("tests/ListingReports/dane.sql")));
        }

        public void Dispose() => Db.Dispose();
    }

    /// <summary>
    /// Each report as the program runs it: logged in, chosen from the report list (t_raporty), filters as the
    /// filter controls hand them over, generated; the checks read the data its printout got.
    /// </summary>
    [Collection("Database")]
    public class ListingReportsTests : IClassFixture<ListingReportsBaza>
    {
        public ListingReportsTests(ListingReportsBaza baza)
        {
            // xUnit builds a new class instance for each test, so the connection and the login are
            // set up again before every test while the fixture's database stays the same.
            baza.Db.Connect();
            Pracownik.LoginUser("admin", "admin", null);
            // the program builds the filter catalogue once, at start
            if (FilterManager.StandardFiltersInformation == null)
                FilterManager.Initialize();
            Raport.ClearRaporty();
        }

        private static Raport Wybierz(string klasa)
        {
            // Single fails the test when the class name is missing from the report list or matches
            // more than one report.
            var raport = Raport.GetRaporty().Single(r => r.NazwaKlasy == klasa);
            raport.Reset();
            return raport;
        }

        /// <summary>The filters' data with the report's default columns chosen.</summary>
        private static FilterData Filtr(Raport raport)
        {
            var f = new FilterData();
            // Only the report's default columns go to the printout parameters under "kolumny"; a
            // test that needs another column adds it to this same list, as the reservations test
            // does with ter_id.
            f.WydrukParams.Add("kolumny", raport.Klasa.GetDomyslneKolumny());
            return f;
        }

        private static void Okres(FilterData f, string nazwa, DateTime od, DateTime @do, string sql = null)
        {
            // The bounds always go in as nazwa_od and nazwa_do, the same parameter names that
            // FilterManager gives a date range.
            f.DBParams.Add(nazwa + "_od", od);
            f.DBParams.Add(nazwa + "_do", @do);
            // With no SQL only the two parameters are set, as the stock-movement and returns tests
            // use it. With SQL, $1 and $2 become the named parameters, so for nazwa "okres" the
            // text "a BETWEEN $1 AND $2" turns into "a BETWEEN :okres_od AND :okres_do".
            if (sql != null)
                f.SQL.Add(nazwa, sql.Replace("$1", ":" + nazwa + "_od").Replace("$2", ":" + nazwa + "_do"));
        }

        private static DataTable Dane(string klasa, Action<FilterData> filtry = null)
        {
            var raport = Wybierz(klasa);
            var f = Filtr(raport);
            // The callback, when given, runs after the default columns are set, so it adds filters
            // on top of a column list that is already in place.
            filtry?.Invoke(f);
            // The cast expects the generated data source to be a DataSet with a table named
            // "master"; any other shape makes the test fail here rather than at an assertion.
            var ds = (DataSet)raport.Generate(f, null).DataSource;
            return ds.Tables["master"];
        }

        /// <summary>
        /// Object.Equals compares the boxed cell with the boxed argument, so the argument must have
        /// the column's exact type (an int id does not match a long cell), and Single requires
        /// exactly one matching row.
        /// </summary>
        private static DataRow Wiersz(DataTable t, string kolumna, object wartosc) =>
            t.Rows.Cast<DataRow>().Single(r => Equals(r[kolumna], wartosc));

        [Fact]
        public void StanMagazynowy_StanIWartoscZPartii()
        {
            var t = Dane("Towary.StanMagazynowy", f =>
            {
                f.DBParams.Add("magazyny", new List<int> { 1 });
                f.SQL.Add("magazyny", "mag_id =ANY(:magazyny)");
            });

            // The warehouse filter is a list parameter with an =ANY fragment, the same shape
            // FilterManager builds for a multiselect, and the rows are expected in the order
            // Chipsy, then Cola.
            Assert.Equal(new[] { "Chipsy", "Cola" }, t.Rows.Cast<DataRow>().Select(r => (string)r["tow_nazwa"]));
            var cola = Wiersz(t, "tow_nazwa", "Cola");
            // The assertions compare as object, so each expected value carries the column type,
            // decimal here. Cola's 8 units at an average net price of 2.50 give 8 × 2.50 = 20.00
            // net purchase value, and 49.20 is 8 × the 6.15 gross price printed in the
            // SprzedazZKosztami2 test.
            Assert.Equal(8m, cola["tom_stan"]);
            Assert.Equal(2.50m, cola["srednia_cena_netto"]);
            Assert.Equal(20.00m, cola["wartosc_netto_zakupu"]);
            Assert.Equal(49.20m, cola["wartosc_brutto_sprzedazy"]);
            Assert.Equal(3m, Wiersz(t, "tow_nazwa", "Chipsy")["tom_stan"]);
        }

        [Fact]
        public void StanMagazynowyNaDzien_PrzychodyMinusRozchodyDoDnia()
        {
            var t = Dane("Towary.StanMagazynowyNaDzien", f => f.DBParams.Add("data", new DateTime(2026, 1, 11)));

            var cola = Wiersz(t, "tow_nazwa", "Cola");
            // Only receipts and issues up to the given day count: Cola then has 6 on stock at an
            // average of 2.00, so 6 × 2.00 = 12.00, while Chipsy already has its full 3.
            Assert.Equal(6m, cola["tom_stan"]);
            Assert.Equal(2.00m, cola["srednia_cena_netto"]);
            Assert.Equal(12.00m, cola["wartosc_netto_zakupu"]);
            Assert.Equal(3m, Wiersz(t, "tow_nazwa", "Chipsy")["tom_stan"]);
        }

        [Theory]
        [InlineData("Towary.RuchZeStanami")]
        [InlineData("Towary.RuchZeStanamiOld")]
        public void RuchZeStanami_PoczatekPrzychodRozchodKoniec(string klasa)
        {
            // Both report classes get the same period, passed only as parameters, and they must
            // agree on every figure checked below.
            var t = Dane(klasa, f => Okres(f, "okres", new DateTime(2026, 1, 11), new DateTime(2026, 1, 31)));

            var cola = Wiersz(t, "tow_nazwa", "Cola");
            // The balance closes: opening 6 plus receipts 10 minus issues 8 gives the closing 8,
            // and the opening 6 matches the stock on the period's first day in the test above.
            Assert.Equal(6m, cola["poczatek_ilosc"]);
            Assert.Equal(10m, cola["przychod_ilosc"]);
            Assert.Equal(8m, cola["rozchod_ilosc"]);
            Assert.Equal(8m, cola["koniec_ilosc"]);
            Assert.Equal(49.20m, cola["rozchod_dokument_wartoscbrutto"]);
        }

        [Theory]
        [InlineData("Towary.SprzedazZKosztami")]
        [InlineData("Towary.SprzedazZKosztami2")]
        public void SprzedazZKosztami_SprzedazKosztIZysk(string klasa)
        {
            // No filter is added, so every sale in the sample data is counted.
            var t = Dane(klasa);

            var cola = Wiersz(t, "tow_nazwa", "Cola");
            // For Cola, 12 units sold for 73.80 gross are 60.00 net, and 60.00 net sales minus the
            // 25.00 net cost give the 35.00 profit.
            Assert.Equal(12m, cola["ilosc"]);
            Assert.Equal(73.80m, cola["sprzedaz_brutto"]);
            Assert.Equal(25.00m, cola["koszt_netto"]);
            Assert.Equal(35.00m, cola["zysk_netto"]);
            Assert.Equal(6.00m, Wiersz(t, "tow_nazwa", "Chipsy")["koszt_netto"]);
        }

        [Fact]
        public void SprzedazZKosztami2_DomyslneKolumnyDrukujaCeneIKoszt()
        {
            var raport = Wybierz("Towary.SprzedazZKosztami2");
            var xr = raport.Generate(Filtr(raport), null);
            xr.CreateDocument();
            // The Cola row is the printed line that starts with its name. Its first cell is the
            // name, so Skip(1) leaves the eight numbers, which decimal.ToString formats in the
            // current culture like the expected strings. They show 60.00 + 13.80 = 73.80 for sales
            // and 25.00 + 5.75 = 30.75 for cost.
            string cola = Wydruk.Tekst(xr).Split('\n').Single(l => l.StartsWith("Cola"));

            // gross price, quantity, sales gross, net and VAT, cost gross, net and VAT
            Assert.Equal(new[] { 6.15m, 12m, 73.80m, 60.00m, 13.80m, 30.75m, 25.00m, 5.75m }.Select(v => v.ToString()),
                cola.Split('|').Skip(1).Select(k => k.Trim()));
        }

        [Fact]
        public void Wiekowanie_StanWgWiekuPartii()
        {
            // The same grouping list goes to both the query parameters and the printout
            // parameters, and the grouped name is then read from column towar_nazwa_value.
            var t = Dane("Towary.Wiekowanie", f =>
            {
                f.DBParams.Add("data", new DateTime(2026, 1, 20));
                var pola = new List<string> { "towar_nazwa" };
                f.DBParams.Add("pola_grupowania", pola);
                f.WydrukParams.Add("pola_grupowania", pola);
            });

            // The age-bracket columns are named after bracket ids stored in the database, so the
            // ids are looked up by each bracket's starting day (0 and 31) instead of being written
            // into the test.
            int doMiesiaca = (int)Skalar("SELECT tmw_id FROM t_towarymagazynywiekowanie WHERE tmw_dni_od = 0");
            int doKwartalu = (int)Skalar("SELECT tmw_id FROM t_towarymagazynywiekowanie WHERE tmw_dni_od = 31");
            var cola = Wiersz(t, "towar_nazwa_value", "Cola");
            // On the given day, all of Cola's stock (8 units worth 20.00) sits in the bracket that
            // starts at day 0, and Chipsy's 3 sit in the one that starts at day 31, while tom_stan
            // still carries the whole stock.
            Assert.Equal(8m, cola["wiekowanie_stan_" + doMiesiaca]);
            Assert.Equal(20.00m, cola["wiekowanie_wartosc_" + doMiesiaca]);
            var chipsy = Wiersz(t, "towar_nazwa_value", "Chipsy");
            Assert.Equal(3m, chipsy["wiekowanie_stan_" + doKwartalu]);
            Assert.Equal(3m, chipsy["tom_stan"]);
        }

        /// <summary>
        /// Runs the query on the static connection instance that the constructor connected.
        /// </summary>
        private static object Skalar(string sql) =>
            AlraRel.iKSORIS.Common.Database.iDB.instance.ExecScalar(sql);

        [Fact]
        public void Wskazniki_BiletyTowaryDokumenty()
        {
            var raport = Wybierz("Towary.Wskazniki");
            var ds = (DataSet)raport.Generate(Filtr(raport), null).DataSource;
            var r = ds.Tables["master"].Rows.Cast<DataRow>().Single();

            // Goods quantity and value come back as decimal and the receipt counts as long, so the
            // literals carry those types in order to compare equal as objects.
            Assert.Equal(1m, r["bilety_ilosc"]);
            Assert.Equal(14m, r["towary_ilosc"]);
            Assert.Equal(84.60m, r["towary_wartosc"]);
            Assert.Equal(7L, r["paragony_ilosc"]);
            Assert.Equal(2L, r["paragony_towary_ilosc"]);

            // the class's own printout shows the goods' value from its table
            var xr = raport.Generate(Filtr(raport), null);
            // The document is built before its text is read, and the goods' value is searched for
            // in N2 format of the current culture.
            xr.CreateDocument();
            Assert.Contains(84.60m.ToString("N2"), Wydruk.Tekst(xr));
        }

        [Fact]
        public void Wskazniki_WykresBezPolaGrupowaniaKonczySieKomunikatem()
        {
            // the grouping filter of this report is optional: left empty, it hands over no list
            var raport = Wybierz("Towary.Wskazniki");

            // No pola_grupowania list is put into the filter data, so chart generation is expected
            // to stop with iKsorisException.
            Assert.Throws<AlraRel.iKSORIS.Common.Exceptions.iKsorisException>(() => raport.WykresGenerate(Filtr(raport)));
        }

        [Fact]
        public void Biletow_StatusyBiletowTerminu()
        {
            var t = Dane("Zestawienia.Biletow");
            // Without filters all 7 tickets appear, and ticket 5 shows its status as text.
            Assert.Equal(7, t.Rows.Count);
            Assert.Equal("Zwrócony do kasy", Wiersz(t, "bil_id", 5)["status"]);

            var zarezerwowane = Dane("Zestawienia.Biletow", f =>
            {
                // Status 0 given as a one-item list with an =ANY fragment leaves tickets 1, 2 and
                // 3, in that order, and the first of them names its event.
                f.DBParams.Add("bilety_statusy", new List<int> { 0 });
                f.SQL.Add("bilety_statusy", "bil_status =ANY(:bilety_statusy)");
            });
            Assert.Equal(new[] { 1, 2, 3 }, zarezerwowane.Rows.Cast<DataRow>().Select(r => (int)r["bil_id"]));
            Assert.Equal("Koncert noworoczny", zarezerwowane.Rows[0]["wyd_nazwa"]);
        }

        [Fact]
        public void Dokumentow_NajnowszeNajpierwZNabywca()
        {
            var t = Dane("Zestawienia.Dokumentow");

            // All 10 documents appear, and the correction invoice is expected in the first row.
            Assert.Equal(10, t.Rows.Count);
            Assert.Equal("FK/1/2026", t.Rows[0]["dok_numerpelny"]);
            Assert.Equal("Firma ABC", Wiersz(t, "dok_numerpelny", "FV/1/2026")["nabywca_nazwa"]);
        }

        [Fact]
        public void FiltrBezWierszy_DajePustyRaport()
        {
            // A period that holds no documents still produces a master table, just with zero rows.
            var t = Dane("Zestawienia.Dokumentow", f => Okres(f, "dokument_okres_wystawienia", new DateTime(2030, 1, 1),
                new DateTime(2030, 1, 31), "date(dok_datawystawienia) BETWEEN $1 AND $2"));

            Assert.Equal(0, t.Rows.Count);
        }

        [Fact]
        public void KPKW_WplatyIWyplatyGotowki()
        {
            var t = Dane("Zestawienia.KPKW");

            // Cash-in amounts are positive in przychod and cash-out amounts negative in rozchod;
            // the cash-out slip also carries the number of the document it belongs to.
            Assert.Equal(100.00m, Wiersz(t, "spl_numerpelny", "KP/1/2026")["przychod"]);
            Assert.Equal(-50.00m, Wiersz(t, "spl_numerpelny", "KW/1/2026")["rozchod"]);
            Assert.Equal("KPA/1/2026", Wiersz(t, "spl_numerpelny", "KW/1/2026")["dok_numerpelny"]);
        }

        [Fact]
        public void KPKW_WyplataBezDokumentuMaSwojaKwote()
        {
            var kw = Wiersz(Dane("Zestawienia.KPKW"), "spl_numerpelny", "KW/2/2026");

            // as the cash-out of a document: its amount, negative, in the expense column
            Assert.Equal(-20.00m, kw["rozchod"]);
            // The unused column holds 0 rather than DBNull, so the Equals comparison with 0m
            // holds.
            Assert.Equal(0m, kw["przychod"]);
        }

        [Fact]
        public void Kontrahentow_DaneKontaktowe()
        {
            var t = Dane("Zestawienia.Kontrahentow");

            // Two contractors are expected in this order, and the second one's town is read by row
            // position.
            Assert.Equal(new[] { "Jan Kowalski", "Firma ABC" }, t.Rows.Cast<DataRow>().Select(r => (string)r["kod_nazwa"]));
            Assert.Equal("Kraków", t.Rows[1]["kod_miejscowosc"]);
        }

        [Fact]
        public void KontrahentowRezerwacje_RezerwacjeIBiletyOdbiorcy()
        {
            // The reservation type parameter is a plain int, and with it exactly one contractor
            // row is left.
            var r = Dane("Zestawienia.KontrahentowRezerwacje", f => f.DBParams.Add("kontrahent_rezerwacja_typ", 1))
                .Rows.Cast<DataRow>().Single();

            Assert.Equal("Jan Kowalski", r["kod_nazwa"]);
            // Counts are long and sums decimal: this contractor has one active and one cancelled
            // reservation and 3 tickets worth 150.00 in all.
            Assert.Equal(1L, r["liczba_rezerwacji_aktywnych"]);
            Assert.Equal(1L, r["liczba_rezerwacji_anulowanych"]);
            Assert.Equal(3L, r["liczba_biletow"]);
            Assert.Equal(150.00m, r["wartosc_biletow"]);
        }

        [Theory]
        [InlineData("Zestawienia.KontrahentowSprzedazBiletow", "Firma ABC", 1, 50.00)]
        [InlineData("Zestawienia.KontrahentowZamowieniaBiletow", "Jan Kowalski", 2, 100.00)]
        public void KontrahentowBilety_LiczbaIWartosc(string klasa, string kontrahent, int liczba, double wartosc)
        {
            var r = Dane(klasa).Rows.Cast<DataRow>().Single();

            Assert.Equal(kontrahent, r["kod_nazwa"]);
            // InlineData cannot hold decimal constants, so the count and the value arrive as int
            // and double and are cast to decimal to match the columns' type.
            Assert.Equal((decimal)liczba, r["liczba_biletow"]);
            Assert.Equal((decimal)wartosc, r["wartosc_biletow"]);
        }

        [Fact]
        public void Rezerwacji_BiletyRezerwacjiIOdbiorca()
        {
            var raport = Wybierz("Zestawienia.Rezerwacji");
            var f = Filtr(raport);
            // GetStringListValue returns the list that Filtr stored, and adding ter_id to it puts
            // the term number column into the printout.
            f.WydrukParams.GetStringListValue("kolumny").Add("ter_id");
            var xr = raport.Generate(f, null);
            var t = ((DataSet)xr.DataSource).Tables["master"];

            Assert.Equal(2, t.Rows.Count);
            var r = Wiersz(t, "rez_id", 1);
            Assert.Equal(3, r["rez_zarezerwowano"]);
            Assert.Equal("Jan Kowalski", r["odbiorca_nazwa"]);
            Assert.Equal("Grupowa", r["rek_nazwa"]);
            // "Termin - numer" prints the term's number, between "Termin - data" and "Wydarzenie"
            xr.CreateDocument();
            // The row for reservation 1 is the first line that starts with "1 |" once trimmed, and
            // the pattern then checks that the next cells are the term number 1 and the event
            // name.
            string linia = Wydruk.Tekst(xr).Split('\n').First(l => l.TrimStart().StartsWith("1 |"));
            Assert.Matches(@"\| +1 +\| +Koncert noworoczny", linia);
        }

        [Fact]
        public void Zamowien_ZamowienieZNabywcaIDostawa()
        {
            var r = Dane("Zestawienia.Zamowien").Rows.Cast<DataRow>().Single();

            // The single order row carries the buyer's name and the delivery method's name next to
            // its own number.
            Assert.Equal("ZAM/1/2026", r["dok_numerpelny"]);
            Assert.Equal("Jan Kowalski", r["nabywca_nazwa"]);
            Assert.Equal("Odbiór osobisty", r["sdo_nazwa"]);
        }

        [Fact]
        public void ZamowieniaTransakcje_TransakcjaIDokumentSprzedazy()
        {
            var r = Dane("Zestawienia.ZamowieniaTransakcje").Rows.Cast<DataRow>().Single();

            // The one transaction row ties the order number to the number of a sales document,
            // with the payment type and that document's gross value.
            Assert.Equal("ZAM/1/2026", r["zamowienie_dok_numerpelny"]);
            Assert.Equal("PA/4/2026", r["sprzedaz_dok_numerpelny"]);
            Assert.Equal("BLIK", r["typ_platnosci"]);
            Assert.Equal(100.00m, r["sprzedaz_dok_wartoscbrutto"]);
        }

        [Fact]
        public void Zwrotow_ParagonyIFaktury()
        {
            var raport = Wybierz("Zestawienia.Zwrotow");
            var f = Filtr(raport);
            // Both bounds are the same day, so the period is exactly one day long.
            Okres(f, "okres", new DateTime(2026, 1, 21), new DateTime(2026, 1, 21));
            var xr = raport.Generate(f, null);
            xr.CreateDocument();
            string tekst = Wydruk.Tekst(xr);

            // On that day the printout lists a receipt with its correction and an invoice with its
            // correction, and the other receipt must not appear.
            Assert.Contains("PA/3/2026", tekst);
            Assert.Contains("KPA/1/2026", tekst);
            Assert.Contains("Normalny", tekst);
            Assert.Contains("FV/1/2026", tekst);
            Assert.Contains("FK/1/2026", tekst);
            Assert.DoesNotContain("PA/2/2026", tekst);
        }
    }
}
