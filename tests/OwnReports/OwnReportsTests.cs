/*
 * Runs the own reports (the "Wlasne." classes) against a test database seeded from dane.sql, and
 * checks either the master table they hand to the printout or the text of the printed document.
 * OwnReportsDatabase creates a TestDatabase and loads the rows into it. xUnit shares one instance
 * of it across all tests of OwnReportsTests, whose constructor reconnects, logs in and prepares
 * the filters before each test. A test takes a report with Wybierz and builds its filter values
 * with Filtr, plus Okres for date ranges. It then either keys the master rows with Generuj and
 * checks them with Sprawdz, or creates the document and splits Wydruk.Tekst into lines. Tests that
 * add rows to the shared database remove them in finally, and OwnReportsOwnDocumentsTests gives
 * each test a database of its own instead.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.OwnReports
{
    /// <summary>
    /// A database with the own reports' test rows (tests/OwnReports/dane.sql), shared by the tests of a class.
    /// </summary>
    public sealed class OwnReportsDatabase : IDisposable
    {
        /// <summary>
        /// Created when the fixture is constructed, so the database exists before the constructor
        /// below loads rows into it.
        /// </summary>
        public TestDatabase Db { get; } = new TestDatabase();

        public OwnReportsDatabase()
        {
            // The whole dane.sql text is run as one Execute call; if the file is missing or the
            // SQL fails, the fixture cannot be built and none of the class's tests run.
            Db.Execute(File.ReadAllText(TestDatabase.RepoFile("tests/OwnReports/dane.sql")));
        }

        /// <summary>
        /// xUnit calls this once, after the last test that uses the fixture.
        /// </summary>
        public void Dispose() => Db.Dispose();
    }

    /// <summary>
    /// The own reports (Wlasne) as a user runs them: logged in, the report taken from the report list, grouping
    /// fields chosen, generated; checked on the data handed to the printout.
    /// </summary>
    [Collection("Database")]
    public class OwnReportsTests : IClassFixture<OwnReportsDatabase>
    {
        /// <summary>
        /// Kept for the tests that insert their own rows into the shared database and delete them
        /// again.
        /// </summary>
        private readonly OwnReportsDatabase _Baza;

        /// <summary>
        /// xUnit creates a new instance of this class for each test while reusing the one fixture,
        /// so Polacz runs before every test on the same seeded database.
        /// </summary>
        public OwnReportsTests(OwnReportsDatabase baza)
        {
            _Baza = baza;
            Polacz(baza.Db);
        }

        /// <summary>
        /// Connects to the given database, logs in as admin, creates the standard filters if none
        /// exist yet and clears the report list. OwnReportsOwnDocumentsTests calls it after
        /// inserting their rows, on a database of their own.
        /// </summary>
        internal static void Polacz(TestDatabase db)
        {
            db.Connect();
            Pracownik.LoginUser("admin", "admin", null);
            // The standard filters are made once a program run, as at its start.
            if (FilterManager.StandardFiltersInformation == null)
            {
                // Okres reads the date range settings from these standard filters, so it only
                // works after this has run.
                FilterManager.Initialize();
            }
            Raport.ClearRaporty();
        }

        /// <summary>Filter values as the grouping and printout filters hand them over.</summary>
        internal static FilterData Filtr(Raport raport, params string[] pola)
        {
            // Two separate lists from ToList go to the database and printout parameters, so
            // changing one leaves the other as it was.
            var filtr = new FilterData();
            filtr.DBParams.Add("pola_grupowania", pola.ToList());
            filtr.WydrukParams.Add("pola_grupowania", pola.ToList());
            // The printout's columns are the report class's default columns, so every test prints
            // the same columns a user gets without choosing any.
            filtr.WydrukParams.Add("kolumny", raport.Klasa.GetDomyslneKolumny());
            // The header shows the fields joined with commas, e.g. { "termin_wydarzenie",
            // "dokument_datautworzenia_data" } gives
            // "termin_wydarzenie,dokument_datautworzenia_data".
            filtr.HeaderParams.Add("Pola grupowania", string.Join(",", pola));
            return filtr;
        }

        internal static Raport Wybierz(string klasa)
        {
            // Single throws unless exactly one listed report has this class name, so a misspelt or
            // repeated class fails the test here.
            Raport raport = Raport.GetRaporty().Single(r => r.NazwaKlasy == klasa);
            // Reset is called before the report is returned, so each test starts from the report's
            // reset state.
            raport.Reset();
            return raport;
        }

        /// <summary>The master table handed to the printout; rows keyed by their grouping values joined with "|".</summary>
        internal static Dictionary<string, DataRow> Generuj(Raport raport, FilterData filtr, params string[] pola)
        {
            // The second argument is null in every call in this file; the rows are read from the
            // "master" table of the DataSet set as the printout's data source.
            var wydruk = raport.Generate(filtr, null);
            DataTable master = ((DataSet)wydruk.DataSource).Tables["master"];
            // Each row is keyed by its "<field>_value" columns in the order the fields are given,
            // joined with "|", e.g. "Koncert|10.02.2026". ToDictionary throws if two rows have the
            // same key, so a repeated group fails the test.
            return master.Rows.Cast<DataRow>().ToDictionary(
                r => string.Join("|", pola.Select(p => Convert.ToString(r[p + "_value"], CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Checks "group: column=value column=value; group: ..." against the rows: each group listed is there with
        /// those values, and no other group is.
        /// </summary>
        internal static void Sprawdz(Dictionary<string, DataRow> wiersze, string oczekiwane)
        {
            // Groups are separated by ';' and trimmed; a group's name is the text before its first
            // ':'.
            var grupy = oczekiwane.Split(';').Select(g => g.Trim()).ToList();
            // Both name lists are sorted before the comparison, so the order of groups does not
            // matter, but any missing or extra group fails.
            Assert.Equal(grupy.Select(g => g.Substring(0, g.IndexOf(':'))).OrderBy(k => k), wiersze.Keys.OrderBy(k => k));
            foreach (string grupa in grupy)
            {
                // This lookup cannot miss, because the assertion above has already matched the
                // keys.
                DataRow wiersz = wiersze[grupa.Substring(0, grupa.IndexOf(':'))];
                // Pairs are split on spaces with empty entries dropped, so extra spaces are
                // ignored; columns not named in a group are not checked.
                foreach (string para in grupa.Substring(grupa.IndexOf(':') + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string kolumna = para.Split('=')[0];
                    // Parsed with the invariant culture, so expected values use a dot, as in
                    // "199.08".
                    decimal wartosc = decimal.Parse(para.Split('=')[1], CultureInfo.InvariantCulture);
                    // A DBNull column counts as 0, so "zwroty_ilosc=0" also passes for an empty
                    // column. The failure message gives the group, the column and the value found.
                    Assert.True(wartosc == Convert.ToDecimal(wiersz[kolumna] == DBNull.Value ? 0 : wiersz[kolumna]),
                        grupa.Substring(0, grupa.IndexOf(':')) + " " + kolumna + ": " + wiersz[kolumna]);
                }
            }
        }

        /// <summary>
        /// Each case names the report class, one grouping field and the expected groups. For
        /// example, in "Koncert: sprzedaz_ilosc=5 sprzedaz_brutto=215 …", the master row keyed
        /// "Koncert" must have 5 in sprzedaz_ilosc and 215 in sprzedaz_brutto.
        /// </summary>
        [Theory]
        [InlineData("Wlasne.Sprzedaz.SprzedazBiletyWlasny", "termin_wydarzenie",
            "Koncert: sprzedaz_ilosc=5 sprzedaz_brutto=215 sprzedaz_netto=199.08 zwroty_ilosc=0; Spektakl: sprzedaz_ilosc=4 sprzedaz_brutto=145 zwroty_ilosc=1 zwroty_brutto=30 roznica_ilosc=3 roznica_brutto=115")]
        [InlineData("Wlasne.Sprzedaz.SprzedazCalkowitaWlasny", "dokument_typdokumentu",
            "Paragon: sprzedaz_ilosc=15 sprzedaz_brutto=695; Realizacja voucherów: sprzedaz_ilosc=1 sprzedaz_brutto=50; Korekta paragonu: sprzedaz_ilosc=0 zwroty_ilosc=1 zwroty_brutto=30 roznica_brutto=-30")]
        [InlineData("Wlasne.Sprzedaz.SprzedazTowaryWlasny", "towar_nazwa", "Napój: sprzedaz_ilosc=3 sprzedaz_brutto=15 sprzedaz_netto=13.89 sprzedaz_vat=1.11")]
        [InlineData("Wlasne.Sprzedaz.Karnety", "karnet_definicja", "Karnet 2 wejścia: sprzedaz_ilosc=1 sprzedaz_brutto=80")]
        [InlineData("Wlasne.Sprzedaz.KarnetyTerminy", "termin_wydarzenie", "Koncert: sprzedaz_ilosc=1 sprzedaz_brutto=40; Spektakl: sprzedaz_ilosc=1 sprzedaz_brutto=40")]
        [InlineData("Wlasne.Sprzedaz.Abonamenty", "karnet_definicja", "Abonament sezonowy: sprzedaz_ilosc=1 sprzedaz_brutto=70")]
        [InlineData("Wlasne.Sprzedaz.SprzedazBiletowIlosciTerminowWlasny", "termin_wydarzenie",
            "Koncert: liczba_terminow=1 sprzedaz_ilosc=5 sprzedaz_brutto=215; Spektakl: liczba_terminow=1 sprzedaz_ilosc=4 roznica_brutto=115")]
        [InlineData("Wlasne.Sprzedaz.SprzedazBiletyPorownawczyDystrybutor", "termin_wydarzenie",
            "Koncert: sprzedaz_brutto=215 dystr_sprzedaz_brutto=180; Spektakl: roznica_brutto=115 dystr_sprzedaz_brutto=125 dystr_zwroty_brutto=25 dystr_roznica_brutto=100")]
        [InlineData("Wlasne.Sprzedaz.SprzedazRezerwacjeWlasny", "termin_wydarzenie",
            "Koncert: rezerwacje_wszystkie=1 rezerwacje_dosprzedania=1 bilety_wszystkie=2 bilety_zarezerwowane=2 bilety_wartosc_zarezerwowane=80; Spektakl: rezerwacje_wszystkie=2 rezerwacje_sprzedane=1 rezerwacje_anulowane=1 bilety_wszystkie=1 bilety_sprzedane=1 bilety_wartosc_sprzedane=50")]
        [InlineData("Wlasne.Rezerwacje.RezerwacjeIlosciWlasny", "termin_wydarzenie",
            "Koncert: rezerwacje_wszystkie=1 rezerwacje_aktywne=1 rezerwacje_wykupione=0 bilety_wszystkie=2 bilety_aktywne=2; Spektakl: rezerwacje_wszystkie=2 rezerwacje_aktywne=1 rezerwacje_wykupione=1 rezerwacje_anulowane=1 bilety_wszystkie=2 bilety_aktywne=1 bilety_wykupione=1 bilety_anulowane=1")]
        [InlineData("Wlasne.Statystyczne.Frekwencja", "termin_wydarzenie",
            "Koncert: zarezerwowane=2 sprzedane=5 sprawdzone=1 zwrot=0; Spektakl: zarezerwowane=0 sprzedane=3 sprawdzone=1 zwrot=1")]
        [InlineData("Wlasne.Statystyczne.FrekwencjaProcentowa", "termin_wydarzenie",
            "Koncert: liczba_miejsc=8 sprzedane=6 zarezerwowane=2 frekwencja_sprzedane=75 wplywybrutto=215; Spektakl: liczba_miejsc=8 sprzedane=4 frekwencja_sprzedane=50 wplywybrutto=115")]
        [InlineData("Wlasne.Statystyczne.KontrolaBiletow", "termin_wydarzenie", "Koncert: wejscia=1 wyjscia=1; Spektakl: wejscia=1 wyjscia=0")]
        [InlineData("Wlasne.Statystyczne.KontrolaPrzepustek", "przepustka_kategoria", "Media: wejscia=1 wyjscia=0; Obsługa: wejscia=1 wyjscia=1")]
        [InlineData("Wlasne.Karnety.Karnety", "karnet_definicja", "Abonament sezonowy: liczba=1; Karnet 2 wejścia: liczba=1")]
        [InlineData("Wlasne.Vouchery.RealizacjaBilety", "termin_wydarzenie", "Koncert: ilosc=1 wartosc_brutto=100")]
        [InlineData("Wlasne.Vouchery.SprzedazPakietow", "pakietvoucherow_definicja", "Pakiet 2x50: sprzedaz_ilosc=1 sprzedaz_brutto=90")]
        [InlineData("Wlasne.Vouchery.SprzedazVoucheryWlasny", "bon_definicja", "Voucher 100: sprzedaz_ilosc=2 sprzedaz_brutto=200")]
        [InlineData("Wlasne.Inne.Tantiemy", "termin_wydarzenie", "Koncert: roznica_ilosc=5 roznica_brutto=215 tantiemy_brutto=21.50; Spektakl: roznica_ilosc=3 roznica_brutto=115 tantiemy_brutto=5.75")]
        public void ReportGroupedByOneFieldShowsTheRowsCountsAndSums(string klasa, string pole, string oczekiwane)
        {
            Raport raport = Wybierz(klasa);
            // The same field is used to build the filter and to key the rows, so the keys are that
            // field's values.
            Sprawdz(Generuj(raport, Filtr(raport, pole), pole), oczekiwane);
        }

        [Fact]
        public void TicketSalesGroupedByEventAndDay()
        {
            Raport raport = Wybierz("Wlasne.Sprzedaz.SprzedazBiletyWlasny");
            // With two fields, each key is event and date joined with "|", giving five keys such
            // as "Spektakl|12.02.2026".
            string[] pola = { "termin_wydarzenie", "dokument_datautworzenia_data" };
            Sprawdz(Generuj(raport, Filtr(raport, pola), pola),
                "Koncert|10.02.2026: sprzedaz_ilosc=4 sprzedaz_brutto=165; Koncert|11.02.2026: sprzedaz_ilosc=1 sprzedaz_brutto=50; " +
                "Spektakl|10.02.2026: sprzedaz_ilosc=1 sprzedaz_brutto=35; Spektakl|11.02.2026: sprzedaz_ilosc=3 sprzedaz_brutto=110; " +
                "Spektakl|12.02.2026: sprzedaz_ilosc=0 zwroty_ilosc=1 roznica_brutto=-30");
        }

        /// <summary>The printed lines of the report grouped by one field.</summary>
        private static string[] Linie(string klasa, string pole)
        {
            Raport raport = Wybierz(klasa);
            var wydruk = raport.Generate(Filtr(raport, pole), null);
            // Wydruk.Tekst is given the report only after CreateDocument has laid it out; its text
            // is split into lines on '\n'.
            wydruk.CreateDocument();
            return Wydruk.Tekst(wydruk).Split('\n');
        }

        /// <summary>Each event's attendance on its own line: Koncert 6 of 8 seats sold, Spektakl 4 of 8.</summary>
        [Fact]
        public void AttendancePercentagePrintsEachGroupsOwnPercentage()
        {
            var linie = Linie("Wlasne.Statystyczne.FrekwencjaProcentowa", "termin_wydarzenie");
            // 6 of 8 seats gives 75 and 4 of 8 gives 50. The expected text is formatted with the
            // current culture's "n2", so the check follows the separators that culture uses.
            Assert.Contains(linie, l => l.StartsWith("Koncert") && l.Contains(75m.ToString("n2") + "%"));
            Assert.Contains(linie, l => l.StartsWith("Spektakl") && l.Contains(50m.ToString("n2") + "%"));
        }

        /// <summary>Royalties on every ticket sold, at the desk or from a booking: Koncert 10% of 215.00.</summary>
        [Fact]
        public void RoyaltiesPrintTheTicketsSoldAtTheDesk()
        {
            var linie = Linie("Wlasne.Inne.Tantiemy", "termin_wydarzenie");
            // 21.50 is 10% of 215.00; both amounts must appear on the Koncert line.
            Assert.Contains(linie, l => l.StartsWith("Koncert") && l.Contains(215m.ToString("n2")) && l.Contains(21.5m.ToString("n2")));
        }

        /// <summary>
        /// Two more season passes sold on one line of two tickets at 35.00: each ticket's net is 35.00 less its own
        /// 2.59 VAT, so the net difference of the four tickets is 4 × 32.41, as their sales net.
        /// </summary>
        [Fact]
        public void SeasonPassesSoldTwoOnALineKeepEachTicketsNet()
        {
            _Baza.Db.Execute(@"
INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
        dok_datasprzedazy, dok_anulowany, dok_idpracownika, dok_idstanowiska) VALUES
    (9, 1, 1, 'PA/7/2026', '2026-02-13 10:00', '2026-02-13', '2026-02-13', false, 1, 101);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat,
        dop_idpozycjicennika) VALUES (12, 9, 9, 'Abonament', 2, 0, 35, 8, 4);
INSERT INTO t_karnety (kar_id, kar_iddefinicji, kar_idpozycjidokumentu, kar_idpozycjicennika, kar_status) VALUES (3, 2, 12, 4, 1), (4, 2, 12, 4, 1);
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idpozycjicennika, dpb_idrezerwacji,
        dpb_iloscsprzedanych, dpb_ilosczwroconych, dpb_biletysprzedane, dpb_biletyzwrocone) VALUES (12, 1, 4, NULL, 2, 0, '{15,16}', '{}');
INSERT INTO t_bilety (bil_id, bil_idterminu, bil_idpozycjicennika, bil_idpozycjidokumentu, bil_idkarnetu, bil_status) VALUES
    (15, 1, 4, 12, 3, 1), (16, 1, 4, 12, 4, 1);");
            try
            {
                Raport raport = Wybierz("Wlasne.Sprzedaz.Abonamenty");
                Sprawdz(Generuj(raport, Filtr(raport, "karnet_definicja"), "karnet_definicja"),
                    "Abonament sezonowy: sprzedaz_netto=129.64 roznica_netto=129.64");
            }
            finally
            {
                _Baza.Db.Execute(@"DELETE FROM t_bilety WHERE bil_id IN (15, 16); DELETE FROM t_dokumentypozycjebilety WHERE dpb_idpozycjidokumentu = 12;
DELETE FROM t_karnety WHERE kar_id IN (3, 4); DELETE FROM t_dokumentypozycje WHERE dop_id = 12; DELETE FROM t_dokumenty WHERE dok_id = 9;");
            }
        }

        /// <summary>Two periods of event dates side by side: 1 March (Koncert) and 2 March (Spektakl).</summary>
        [Fact]
        public void TicketSalesInTwoPeriods()
        {
            Raport raport = Wybierz("Wlasne.Sprzedaz.SprzedazBiletyWlasnyPorownawczyTerminy");
            FilterData filtr = Filtr(raport, "pozycja_dokumentu_nazwa");
            // Each period is a single day: the first is 1 March and the second is 2 March, and the
            // columns ending in _1 and _2 belong to these periods.
            Okres(filtr, "termin_okres_1", new DateTime(2026, 3, 1));
            Okres(filtr, "termin_okres_2", new DateTime(2026, 3, 2));
            Sprawdz(Generuj(raport, filtr, "pozycja_dokumentu_nazwa"),
                "Abonament: sprzedaz_ilosc_1=1 sprzedaz_ilosc_2=1; Normalny: sprzedaz_ilosc_1=3 sprzedaz_brutto_1=150 sprzedaz_ilosc_2=1; " +
                "Ulgowy: sprzedaz_ilosc_1=1 sprzedaz_ilosc_2=2 zwroty_ilosc_2=1 roznica_brutto_2=30");
        }

        /// <summary>Vouchers not redeemed on 28 February: one single voucher and the package's two.</summary>
        [Fact]
        public void UnusedVouchersOnADay()
        {
            Raport raport = Wybierz("Wlasne.Vouchery.Niewykorzystane");
            FilterData filtr = Filtr(raport, "bon_definicja");
            // The stock date is passed as a plain database parameter, without a filter's SQL.
            filtr.DBParams.Add("stan_na_dzien", new DateTime(2026, 2, 28));
            var wydruk = raport.Generate(filtr, null);
            // Grouped and summed instead of using Generuj, since one voucher definition can have
            // several master rows and Generuj's ToDictionary would throw on a repeated key.
            var bony = ((DataSet)wydruk.DataSource).Tables["master"].Rows.Cast<DataRow>()
                .GroupBy(r => (string)r["bon_definicja_value"]).ToDictionary(g => g.Key, g => g.Sum(r => Convert.ToDecimal(r["wartosc_brutto"])));
            Assert.Equal(new Dictionary<string, decimal> { { "Pakiet 2x50", 100m }, { "Voucher 100", 100m } }, bony);
        }

        /// <summary>Voucher 3 of the package (50.00) sold again on its own, on PA/7/2026 (document 9, line 12).</summary>
        const string VoucherPakietuSprzedanyOsobno = @"
INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
        dok_datasprzedazy, dok_anulowany, dok_idpracownika, dok_idstanowiska) VALUES
    (9, 1, 1, 'PA/7/2026', '2026-02-13 10:00', '2026-02-13', '2026-02-13', false, 1, 101);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat,
        dop_idseriibonu) VALUES (12, 9, 5, 'Pakiet 2x50', 1, 0, 50, 8, 2);
INSERT INTO t_dokumentypozycjebony (dpo_idpozycjidokumentu, dpo_idseriibonu, dpo_iloscsprzedanych, dpo_ilosczwroconych, dpo_bonysprzedane,
        dpo_bonyzwrocone) VALUES (12, 2, 1, 0, '{3}', '{}');";

        const string UsunVoucherPakietuSprzedanyOsobno = "DELETE FROM t_dokumentypozycjebony WHERE dpo_idpozycjidokumentu = 12; DELETE FROM t_dokumentypozycje WHERE dop_id = 12; DELETE FROM t_dokumenty WHERE dok_id = 9;";

        /// <summary>A voucher of the package (3, 50.00) sold again on its own: the package's vouchers still count 100.00.</summary>
        [Fact]
        public void UnusedVoucherSoldInAPackageAndOnItsOwnCountsOnce()
        {
            // The same document and line ids as the season pass test; the finally block below
            // deletes them so the two tests can run in either order.
            _Baza.Db.Execute(VoucherPakietuSprzedanyOsobno);
            try
            {
                Raport raport = Wybierz("Wlasne.Vouchery.Niewykorzystane");
                FilterData filtr = Filtr(raport, "bon_definicja");
                filtr.DBParams.Add("stan_na_dzien", new DateTime(2026, 2, 28));
                var wiersze = ((DataSet)raport.Generate(filtr, null).DataSource).Tables["master"].Rows.Cast<DataRow>();
                // 100.00 is the package's two vouchers at 50.00. Voucher 3, sold again on its own,
                // must not raise this to 150.00.
                Assert.Equal(100m, wiersze.Where(r => (string)r["bon_definicja_value"] == "Pakiet 2x50").Sum(r => Convert.ToDecimal(r["wartosc_brutto"])));
            }
            finally
            {
                _Baza.Db.Execute(UsunVoucherPakietuSprzedanyOsobno);
            }
        }

        /// <summary>The printed total line: count and values as numbers (unused vouchers on 28 February, the redeemed one).</summary>
        [Theory]
        [InlineData("Wlasne.Vouchery.Niewykorzystane", "bon_definicja", "3", 200, 185.19, 14.81)]
        [InlineData("Wlasne.Vouchery.RealizacjaBilety", "termin_wydarzenie", "1", 100, 92.59, 7.41)]
        public void VoucherReportPrintsItsTotals(string klasa, string pole, string ilosc, double brutto, double netto, double vat)
        {
            // Attribute arguments cannot be decimal, so the amounts arrive as double and are
            // converted to decimal before formatting. Each case's net plus VAT equals its gross:
            // 185.19 + 14.81 = 200 and 92.59 + 7.41 = 100.
            Raport raport = Wybierz(klasa);
            FilterData filtr = Filtr(raport, pole);
            // The stock date is added for both cases, including RealizacjaBilety.
            filtr.DBParams.Add("stan_na_dzien", new DateTime(2026, 2, 28));
            var xr = raport.Generate(filtr, null);
            xr.CreateDocument();
            // Exactly one printed line may start with SUMA after leading spaces; otherwise Single
            // throws.
            string suma = Wydruk.Tekst(xr).Split('\n').Single(l => l.TrimStart().StartsWith("SUMA"));
            // The first cell, the label, is skipped; the rest, trimmed, must be count, gross, net
            // and VAT, formatted with the current culture's "N2".
            Assert.Equal(new[] { ilosc, ((decimal)brutto).ToString("N2"), ((decimal)netto).ToString("N2"), ((decimal)vat).ToString("N2") },
                suma.Split('|').Skip(1).Select(k => k.Trim()));
        }

        /// <summary>
        /// A voucher of the package (3, 50.00) sold again on its own and redeemed for a Koncert ticket: counted once,
        /// beside voucher 1, in the printed total.
        /// </summary>
        [Fact]
        public void VoucherSoldInAPackageAndOnItsOwnIsRedeemedOnce()
        {
            _Baza.Db.Execute(VoucherPakietuSprzedanyOsobno + @"
INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
        dok_datasprzedazy, dok_anulowany, dok_idpracownika, dok_idstanowiska) VALUES
    (10, 18, 1, 'RV/2/2026', '2026-02-14 10:00', '2026-02-14', '2026-02-14', false, 1, 101);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat,
        dop_idpozycjicennika, dop_idbonu) VALUES (13, 10, 1, 'Normalny', 1, 0, 50, 8, 1, 3);
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idpozycjicennika, dpb_idrezerwacji,
        dpb_iloscsprzedanych, dpb_ilosczwroconych, dpb_biletysprzedane, dpb_biletyzwrocone) VALUES (13, 1, 1, NULL, 1, 0, '{15}', '{}');
INSERT INTO t_bilety (bil_id, bil_idterminu, bil_idpozycjicennika, bil_idpozycjidokumentu, bil_status) VALUES (15, 1, 1, 13, 1);");
            try
            {
                Raport raport = Wybierz("Wlasne.Vouchery.RealizacjaBilety");
                var xr = raport.Generate(Filtr(raport, "termin_wydarzenie"), null);
                xr.CreateDocument();
                string suma = Wydruk.Tekst(xr).Split('\n').Single(l => l.TrimStart().StartsWith("SUMA"));
                // Only the count and the gross cell of the total line are checked.
                Assert.Equal(new[] { "2", 150m.ToString("N2") }, suma.Split('|').Skip(1).Take(2).Select(k => k.Trim()));
            }
            finally
            {
                // The redemption rows are deleted first, then the voucher rows added by
                // VoucherPakietuSprzedanyOsobno. The first string ends with ';', so the two
                // statement lists join without a space.
                _Baza.Db.Execute(@"DELETE FROM t_bilety WHERE bil_id = 15; DELETE FROM t_dokumentypozycjebilety WHERE dpb_idpozycjidokumentu = 13;
DELETE FROM t_dokumentypozycje WHERE dop_id = 13; DELETE FROM t_dokumenty WHERE dok_id = 10;" + UsunVoucherPakietuSprzedanyOsobno);
            }
        }

        [Fact]
        public void VoucherSalesListing()
        {
            Raport raport = Wybierz("Wlasne.Vouchery.SprzedazZestawienie");
            var wydruk = raport.Generate(Filtr(raport, "bon_definicja"), null);
            var bony = ((DataSet)wydruk.DataSource).Tables["master"].Rows.Cast<DataRow>()
                .GroupBy(r => (string)r["bon_definicja_value"]).ToDictionary(g => g.Key, g => g.Sum(r => Convert.ToDecimal(r["sprzedane_wartosc"])));
            // Voucher 100 was sold twice at 100.00 and the package once with two vouchers
            // totalling 100.00.
            Assert.Equal(new Dictionary<string, decimal> { { "Pakiet 2x50", 100m }, { "Voucher 100", 200m } }, bony);

            // each group's printed row sums its vouchers: sold count and value, returned count and value
            wydruk.CreateDocument();
            var linie = Wydruk.Tekst(wydruk).Split('\n');
            // Takes the single printed line starting with the group's name and returns its trimmed
            // cells after the first one; Single throws if no line or more than one line matches.
            Func<string, string[]> komorki = grupa => linie.Single(l => l.StartsWith(grupa)).Split('|').Skip(1).Select(k => k.Trim()).ToArray();
            // The cells are sold count, sold value, returned count and returned value; nothing was
            // returned, so both returned cells are zero.
            Assert.Equal(new[] { "2", 200m.ToString("N2"), "0", 0m.ToString("N2") }, komorki("Voucher 100"));
            Assert.Equal(new[] { "2", 100m.ToString("N2"), "0", 0m.ToString("N2") }, komorki("Pakiet 2x50"));
        }

        /// <summary>A period filter that no event date falls in gives an empty report.</summary>
        [Fact]
        public void PeriodWithoutEventsGivesAnEmptyReport()
        {
            Raport raport = Wybierz("Wlasne.Sprzedaz.SprzedazBiletyWlasny");
            FilterData filtr = Filtr(raport, "termin_wydarzenie");
            // A single day, 1 January 2025, on which no event in the seeded data falls, so Generuj
            // returns an empty dictionary.
            Okres(filtr, "termin_okres", new DateTime(2025, 1, 1));
            Assert.Empty(Generuj(raport, filtr, "termin_wydarzenie"));
        }

        /// <summary>A one-day period as the date range filter hands it over (its SQL with the dates as parameters).</summary>
        internal static void Okres(FilterData filtr, string nazwa, DateTime dzien)
        {
            // The cast throws if the named standard filter is not a date range filter; this needs
            // FilterManager.Initialize to have run in Polacz.
            var ustawienia = (AlraRel.iKSORIS.Raporty.Filters.Implementations.DateRangeFilterSettings)FilterManager.GetStandardFilterInformation(nazwa).Settings;
            filtr.DBParams.Add(nazwa + "_od", dzien);
            filtr.DBParams.Add(nazwa + "_do", dzien);
            // "$1" and "$2" in the filter's SQL become the named parameters added above, e.g. for
            // "termin_okres_1" they become ":termin_okres_1_od" and ":termin_okres_1_do".
            filtr.SQL.Add(nazwa, ustawienia.SQL.Replace("$1", ":" + nazwa + "_od").Replace("$2", ":" + nazwa + "_do"));
        }
    }

    /// <summary>Reports over documents of their own kinds (WZ, bills), each on a database with its own rows added.</summary>
    [Collection("Database")]
    public class OwnReportsOwnDocumentsTests
    {
        /// <summary>
        /// Each test in this class builds and disposes an OwnReportsDatabase of its own, so the
        /// rows it adds never reach the database shared by OwnReportsTests.
        /// </summary>
        [Fact]
        public void TicketsIssuedOnWZ()
        {
            using (var baza = new OwnReportsDatabase())
            {
                // ON CONFLICT DO NOTHING lets the insert pass whether or not type 27 already
                // exists. The document issues one Normalny ticket (50.00) for date 2, which the
                // expected result reports under Spektakl.
                baza.Db.Execute(@"INSERT INTO t_dokumentytypy (dot_id, dot_nazwa) VALUES (27, 'Dowód wydania') ON CONFLICT DO NOTHING;
                    INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
                        dok_anulowany, dok_idstanowiska) VALUES (20, 27, 1, 'DW/1/2026', '2026-02-11 16:00', '2026-02-11', false, 101);
                    INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat,
                        dop_idpozycjicennika) VALUES (20, 20, 1, 'Normalny', 1, 0, 50, 8, 1);
                    INSERT INTO t_bilety (bil_id, bil_idterminu, bil_idpozycjicennika, bil_idpozycjidokumentu, bil_status, bil_idmiejsca, bil_idgrupymiejsc)
                        VALUES (20, 2, 1, 20, 1, 14, 1);
                    INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idpozycjicennika, dpb_iloscsprzedanych,
                        dpb_ilosczwroconych, dpb_biletysprzedane, dpb_biletyzwrocone) VALUES (20, 2, 1, 1, 0, '{20}', '{}');");
                // Called after the rows are inserted, so the connection, login and report list are
                // set up on this test's own database.
                OwnReportsTests.Polacz(baza.Db);
                Raport raport = OwnReportsTests.Wybierz("Wlasne.Sprzedaz.WZBiletyWlasny");
                OwnReportsTests.Sprawdz(OwnReportsTests.Generuj(raport, OwnReportsTests.Filtr(raport, "termin_wydarzenie"), "termin_wydarzenie"),
                    "Spektakl: sprzedaz_ilosc=1 sprzedaz_brutto=50");
            }
        }

        /// <summary>A bill (document 24) of a cycle opened on a ticket, grouped by the ticket's price list item.</summary>
        [Fact]
        public void BillsByTheCyclesTicket()
        {
            using (var baza = new OwnReportsDatabase())
            {
                // Cycle 1 is opened on ticket 1, and bill 21 belongs to that cycle with two drinks
                // at 10.00, giving the expected 20.00.
                baza.Db.Execute(@"INSERT INTO t_dokumentytypy (dot_id, dot_nazwa) VALUES (24, 'Rachunek') ON CONFLICT DO NOTHING;
                    INSERT INTO t_cykle (cyk_id, cyk_idbiletu) VALUES (1, 1);
                    INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
                        dok_anulowany, dok_idstanowiska, dok_idcyklu) VALUES (21, 24, 1, 'RA/1/2026', '2026-03-01 20:00', '2026-03-01', false, 101, 1);
                    INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat)
                        VALUES (21, 21, 2, 'Napój', 2, 0, 10, 8);");
                OwnReportsTests.Polacz(baza.Db);
                Raport raport = OwnReportsTests.Wybierz("Wlasne.Sprzedaz.Rachunek");
                // Grouping by the cycle ticket's price list item puts the drink line under that
                // ticket's item, expected here as Normalny.
                OwnReportsTests.Sprawdz(OwnReportsTests.Generuj(raport, OwnReportsTests.Filtr(raport, "cykl_rachunek_pozycja_cennika"), "cykl_rachunek_pozycja_cennika"),
                    "Normalny: sprzedaz_ilosc=2 sprzedaz_brutto=20");
            }
        }
    }
}
