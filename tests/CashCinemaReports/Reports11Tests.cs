/*
 * Runs the cash, cinema, VAT and customer-card reports against a test database seeded from
 * dane.sql, plus any extra SQL a test passes, and checks either the master table of the report's
 * data set or the printed text that Wydruk.Tekst gives. Generuj does the whole run: it seeds and
 * connects, logs in, builds the filter catalogue, picks the report by class name, lets the test
 * fill a FilterData, and then generates the document. Okres and Lista run inside that callback,
 * after FilterManager.Initialize, because they read the filter settings from the catalogue. They
 * fill FilterData as the date-range and multi-select filters would.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty;
using DevExpress.XtraReports.UI;
using Xunit;

namespace Tests.CashCinemaReports
{
    /// <summary>
    /// The cash, cinema, other and customer-card reports run as the program runs them: logged in, the report
    /// taken from the report list, its filter values handed to Raport.Generate; checked on what its printout
    /// gets (the query's data set) or prints. Rows: tests/CashCinemaReports/dane.sql.
    /// </summary>
    [Collection("Database")]
    public class CashCinemaReportsTests
    {
        /// <summary>
        /// The test period is all of March 2026; the empty-register test shifts it by one month, to
        /// 2026-04-01 through 2026-04-30.
        /// </summary>
        private static readonly DateTime Od = new DateTime(2026, 3, 1), Do = new DateTime(2026, 3, 31);

        /// <summary>The report of that class from the list, generated with the filter values given (and the rows given added).</summary>
        private static XtraReport Generuj(string klasa, Action<FilterData> filtry, string dane = null)
        {
            var kultura = Thread.CurrentThread.CurrentCulture;
            // Under the invariant culture, amounts in the printout use a dot, as the patterns
            // expect (150.00). The culture is put back in the finally block, so later tests keep
            // theirs.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (var db = new TestDatabase())
                {
                    // The base rows run first and the test's extra rows after them, so the extra
                    // rows can use ids the base file adds, such as desk 102, VAT rate 102 and
                    // price-list item 401.
                    db.Execute(File.ReadAllText(TestDatabase.RepoFile("tests/CashCinemaReports/dane.sql")));
                    if (dane != null)
                        db.Execute(dane);
                    db.Connect();
                    // The reports are generated as the logged-in admin, as the program does.
                    Pracownik.LoginUser("admin", "admin", null);
                    // the program builds the filter catalogue once per run
                    if (FilterManager.StandardFiltersInformation == null)
                        FilterManager.Initialize();
                    // The report list is cleared before GetRaporty is called, so the lookup below
                    // starts from a fresh list.
                    Raport.ClearRaporty();
                    // Single throws when no report, or more than one, has that class name, so a
                    // wrong class name fails the test here.
                    Raport raport = Raport.GetRaporty().Single(r => r.NazwaKlasy == klasa);
                    var f = new FilterData();
                    filtry(f);
                    // CreateDocument builds the pages that Wydruk.Tekst reads. The report is
                    // returned after the database is disposed, and it keeps its DataSource for
                    // Dane.
                    XtraReport xr = raport.Generate(f, null);
                    xr.CreateDocument();
                    return xr;
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
            }
        }

        /// <summary>
        /// The cast throws if the report's DataSource is not a DataSet.
        /// </summary>
        private static DataTable Dane(XtraReport xr) => ((DataSet)xr.DataSource).Tables["master"];

        /// <summary>A date range as the date range filter hands it over: the two dates and its SQL condition.</summary>
        private static void Okres(FilterData f, string nazwa, DateTime od, DateTime @do)
        {
            f.DBParams.Add(nazwa + "_od", od);
            f.DBParams.Add(nazwa + "_do", @do);
            // For example, "termin_okres" adds the parameters termin_okres_od and termin_okres_do,
            // and $1 and $2 in the filter's SQL become :termin_okres_od and :termin_okres_do. A
            // filter without SQL adds only the parameters.
            string sql = (FilterManager.GetStandardFilterInformation(nazwa).Settings as DateRangeFilterSettings).SQL;
            if (!string.IsNullOrEmpty(sql))
                f.SQL.Add(nazwa, sql.Replace("$1", ":" + nazwa + "_od").Replace("$2", ":" + nazwa + "_do"));
        }

        /// <summary>Chosen ids as the multi-select filter hands them over: the list and its SQL condition.</summary>
        private static void Lista(FilterData f, string nazwa, params int[] id)
        {
            // The ids go in as a List<int>, and $1 in the filter's SQL becomes the named
            // parameter, for example :organizatorzy.
            f.DBParams.Add(nazwa, id.ToList());
            string sql = (FilterManager.GetStandardFilterInformation(nazwa).Settings as MultiSelectFilterSettings).SQL;
            if (!string.IsNullOrEmpty(sql))
                f.SQL.Add(nazwa, sql.Replace("$1", ":" + nazwa));
        }

        /// <summary>The printed text of a distributor report for the month's screenings of distributor 501, grouped as given.</summary>
        private static string Dystrybutorzy(string klasa, int grupowanie) => Wydruk.Tekst(Generuj(klasa, f =>
        {
            // A grouping of 1 prints the takings per film; 2 prints them per event and day, as the
            // second distributor test checks.
            f.DBParams.Add("dystrybutorzy_grupowanie", grupowanie);
            f.DBParams.Add("dystrybutorzy_cena", 1);
            f.DBParams.Add("pozycje_grupowanie", 1);
            Okres(f, "termin_okres", Od, Do);
            Lista(f, "organizatorzy", 501);
        }));

        /// <summary>
        /// With no condition, all rows count. Convert.ToDecimal throws on a DBNull cell.
        /// </summary>
        private static decimal Suma(DataTable t, string kolumna, Func<DataRow, bool> warunek = null) =>
            t.Rows.Cast<DataRow>().Where(warunek ?? (r => true)).Sum(r => Convert.ToDecimal(r[kolumna]));

        [Fact]
        public void Kasowy_shows_the_cashiers_cash_and_takings_per_payment_form()
        {
            // The period goes in as bare parameters without a SQL condition, and only cashier 1 is
            // chosen.
            string t = Wydruk.Tekst(Generuj("Kasa.Kasowy", f => { f.DBParams.Add("okres_od", Od); f.DBParams.Add("okres_do", Do); Lista(f, "dokument_kasjerzy", 1); }));
            Assert.Contains("Raport okresowy", t);
            // cash: 150 at the opening of both desks, 123 taken in cash, 273 at the end; fiscal 123 + 108
            Assert.Matches(@"2026-03-02\s+\|\s+150\.00\s+\|\s+123\.00\s+\|\s+0\.00\s+\|\s+273\.00\s+\|\s+231\.00", t);
            Assert.Matches(@"Gotówka\s+\|\s+123\.00", t);
            Assert.Matches(@"Karta\s+\|\s+0,00\s+\|\s+108\.00", t);
        }

        [Fact]
        public void Automat_shows_the_machines_desk_only()
        {
            // Desk 102 is Kasa 2. The 123.00 taken in cash belongs to the other desk and must not
            // appear.
            string t = Wydruk.Tekst(Generuj("Kasa.Automat", f => { f.DBParams.Add("okres_od", Od); f.DBParams.Add("okres_do", Do); f.DBParams.Add("automat", 102); }));
            Assert.Contains("Kasa 2", t);
            Assert.Matches(@"2026-03-02\s+\|\s+50\.00\s+\|\s+0\.00\s+\|\s+0\.00\s+\|\s+50\.00\s+\|\s+108\.00", t);
            Assert.DoesNotContain("123.00", t);
        }

        [Fact]
        public void Fiskalny_gives_gross_net_and_vat_per_rate()
        {
            DataTable d = Dane(Generuj("Kasa.Fiskalny", f => Okres(f, "dokument_okres_wystawienia", Od, Do)));
            // Each rate's gross is net plus VAT: 100.00 + 23.00 = 123 and 100.00 + 8.00 = 108.
            // Sorting makes the check independent of row order.
            Assert.Equal(new[] { "23%:123:100.00:23.00", "8%:108:100.00:8.00" },
                d.Rows.Cast<DataRow>().Select(r => $"{r["stawka_vat"]}:{r["brutto"]}:{r["netto"]}:{r["vat"]}").OrderBy(s => s));
        }

        [Fact]
        public void Fiskalny_prints_the_sum_of_the_rates()
        {
            string t = Wydruk.Tekst(Generuj("Kasa.Fiskalny", f => Okres(f, "dokument_okres_wystawienia", Od, Do)));
            // The sums are 123 + 108 = 231 gross, 23 + 8 = 31 VAT and 100 + 100 = 200 net.
            Assert.Matches(@"SUMA\s+\|\s+231\.00\s+\|\s+31\.00\s+\|\s+200\.00", t);
        }

        [Theory]
        [InlineData("Inne.RejestrVAT")]
        [InlineData("Inne.RejestrVAT2")]
        public void VAT_register_gives_net_vat_and_gross_per_rate(string klasa)
        {
            DataTable d = Dane(Generuj(klasa, f => { f.DBParams.Add("rejestrvat_typdaty", 1); f.DBParams.Add("okres_od", Od); f.DBParams.Add("okres_do", Do); }));
            // The 0.## format drops trailing zeros, so 23.00 becomes 23. Whole amounts also never
            // show the culture's decimal separator.
            Assert.Equal(new[] { "23:100:23:123", "8:100:8:108" },
                d.Rows.Cast<DataRow>().Select(r => $"{r["stawkawartosc"]}:{Convert.ToDecimal(r["wartoscnetto"]):0.##}:{Convert.ToDecimal(r["wartoscvat"]):0.##}:{Convert.ToDecimal(r["wartoscbrutto"]):0.##}").OrderBy(s => s));
        }

        /// <summary>A second paragon at desk 2, cancelled: the retail sales of the desk stay 108.00.</summary>
        [Fact]
        public void VAT_register_leaves_a_cancelled_paragon_out_of_the_retail_sales()
        {
            // The extra paragon is 54 gross at the 8% rate and is marked cancelled. If it were
            // counted, the 8% gross would be 108 + 54 = 162.
            DataTable d = Dane(Generuj("Inne.RejestrVAT", f => { f.DBParams.Add("rejestrvat_typdaty", 1); f.DBParams.Add("okres_od", Od); f.DBParams.Add("okres_do", Do); }, @"
INSERT INTO t_dokumenty (dok_id, dok_numerpelny, dok_idtypudokumentu, dok_idformyplatnosci, dok_idpracownika, dok_idstanowiska, dok_idkasy,
        dok_iddanychsprzedawcy, dok_datawystawienia, dok_datasprzedazy, dok_dataobowiazkupodatkowego, dok_wartoscbrutto, dok_anulowany)
    VALUES (203, 'PA/2/03/2026', 1, 2, 1, 102, 102, 1, '2026-03-02', '2026-03-02', '2026-03-02', 54, true);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_cenabrutto, dop_wartoscbrutto, dop_wartoscnetto,
        dop_wartoscvat, dop_idstawkivat, dop_idpozycjicennika) VALUES (303, 203, 1, 'Bilet normalny', 1, 54, 54, 50, 4, 102, 401);"));
            Assert.Equal(108m, Suma(d, "wartoscbrutto", r => Convert.ToInt32(r["stawkawartosc"]) == 8));
        }

        [Fact]
        public void VAT_register_prints_the_summary_of_the_rates()
        {
            string t = Wydruk.Tekst(Generuj("Inne.RejestrVAT", f => { f.DBParams.Add("rejestrvat_typdaty", 1); f.DBParams.Add("okres_od", Od); f.DBParams.Add("okres_do", Do); }));
            // The [\s\S]* part lets the match span the lines between the heading and the SUMA row.
            Assert.Matches(@"Podsumowanie[\s\S]*SUMA\s+\|\s+200\.00\s+\|\s+31\.00\s+\|\s+231\.00", t);
        }

        [Fact]
        public void VAT_register_made_again_numbers_its_entries_from_1()
        {
            XtraReport xr = Generuj("Inne.RejestrVAT", f => { f.DBParams.Add("rejestrvat_typdaty", 1); f.DBParams.Add("okres_od", Od); f.DBParams.Add("okres_do", Do); });
            // a second document of the same report, as for a print or an export after the preview
            xr.CreateDocument();
            string t = Wydruk.Tekst(xr);
            Assert.Matches(@"\n\s*1 \|\s+Sprzedaż detaliczna na stanowisku: Kasa 2", t);
            Assert.Matches(@"\n\s*2 \|\s+FV/1/03/2026", t);
        }

        [Fact]
        public void VAT_register_of_a_period_without_documents_is_empty()
        {
            // No documents fall in April, so the master table has no rows.
            XtraReport xr = Generuj("Inne.RejestrVAT", f => { f.DBParams.Add("rejestrvat_typdaty", 1); f.DBParams.Add("okres_od", Od.AddMonths(1)); f.DBParams.Add("okres_do", Do.AddMonths(1)); });
            Assert.Empty(Dane(xr).Rows);
        }

        [Theory]
        [InlineData("Kina.Dystrybutorzy")]
        [InlineData("Kina.PISF")]
        public void Distributor_reports_give_the_screenings_takings(string klasa)
        {
            // The film's screenings take 108.00 gross on 100.00 net.
            string t = Dystrybutorzy(klasa, 1);
            Assert.Contains("Film", t);
            Assert.Contains("108.00", t);
            Assert.Contains("100.00", t);
        }

        [Theory]
        [InlineData("Kina.Dystrybutorzy")]
        [InlineData("Kina.PISF")]
        public void Distributor_reports_by_events_print_the_events_and_days_takings(string klasa)
        {
            string t = Dystrybutorzy(klasa, 2);
            // the event's sum, then the day's
            Assert.Matches(@"\nFilm\s+54 zł[^\n]*\n\s*SUMA\s+\|\s+100\.00\s+\|\s+8\.00\s+\|\s+108\.00", t);
            // The day row repeats the event's sums, because the day had only that event.
            Assert.Matches(@"2026-03-02\s+\|\s+SUMA\s+\|\s+100\.00\s+\|\s+8\.00\s+\|\s+108\.00", t);
        }

        [Fact]
        public void ZAIKS_lists_the_film_with_its_screenings_and_takings()
        {
            // The ZAIKS share is 10% of the 100.00 net, which gives 10.00.
            string t = Wydruk.Tekst(Generuj("Kina.ZAIKS", f => { Okres(f, "termin_okres", Od, Do); f.DBParams.Add("ProcentZaiks", 10m); f.DBParams.Add("StawkaZaiks", 23); }));
            Assert.Matches(@"The Film\s+\|\s+Film", t);
            Assert.Contains("Dystrybutor SA", t);
            Assert.Matches(@"108\.00\s+\|\s+100\.00\s+\|\s+10\.00", t);
        }

        [Fact]
        public void Prepaid_card_balances_per_category()
        {
            DataTable d = Dane(Generuj("KartyKlienta.KartyPrzedplaconeSalda", f =>
            {
                f.DBParams.Add("okres_od", Od);
                f.DBParams.Add("okres_do", Do);
                // grouping and columns as the grouping and printout filters hand them over
                var pola = new List<string> { "kartaklienta_kategoria" };
                // The same list goes to both DBParams and WydrukParams, as the grouping filter
                // hands it to both the query and the printout.
                f.DBParams.Add("pola_grupowania", pola);
                f.WydrukParams.Add("pola_grupowania", pola);
                f.WydrukParams.Add("kolumny", new List<string> { "saldo_poczatkowe", "suma_wplat", "suma_platnosci", "saldo_koncowe" });
            }));
            DataRow r = Assert.Single(d.Rows.Cast<DataRow>());
            Assert.Equal("Przedpłacona", r["kartaklienta_kategoria_value"]);
            // The closing balance is 100 + 50 − 30 = 120. Payments are negative.
            Assert.Equal(new[] { 100m, 50m, -30m, 120m }, new[] { "saldo_poczatkowe", "suma_wplat", "suma_platnosci", "saldo_koncowe" }.Select(k => Convert.ToDecimal(r[k])));
        }

        [Fact]
        public void Card_listing_gives_the_card_with_its_client()
        {
            DataTable d = Dane(Generuj("KartyKlienta.Zestawienie", f =>
            {
                Lista(f, "kartaklienta_kategoria", 1001);
                f.WydrukParams.Add("kolumny", new List<string> { "kkl_numersearch", "klient_nazwa", "kkl_saldo" });
            }));
            DataRow r = Assert.Single(d.Rows.Cast<DataRow>());
            Assert.Equal("1001", r["kkl_numersearch"]);
            Assert.Equal("Dystrybutor SA", r["klient_nazwa"]);
            // Assert.Equal compares a boxed value here, so it passes only if the column holds a
            // decimal: an int or double 120 would fail.
            Assert.Equal(120m, r["kkl_saldo"]);
        }
    }
}
