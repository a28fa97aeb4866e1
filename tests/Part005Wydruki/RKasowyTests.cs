/*
 * Database-backed tests of the daily cash report RKasowy. Drukuj seeds a fresh TestDatabase,
 * limits the report to one day with its documents listed, lets each test set a cashier or
 * workstation filter, and then calls GenerateRaport before CreateDocument and renders the text
 * through Wydruk.Tekst. Assertions match table rows with regexes because column padding is not
 * fixed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Raporty;
using Xunit;

namespace Tests.Part005Wydruki
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, so these tests do not touch the
    /// database at the same time as other tests in the Database collection.
    /// </summary>
    [Collection("Database")]
    public class RKasowyTests
    {
        // document types (1 receipt, 2 invoice, 7 deposit) and payment forms (1 cash, 2 card) come
        // with the starting data
        private const string DOKUMENTY = @"
            INSERT INTO t_stanowiska (stn_nazwa, stn_symbol) VALUES ('Kasa 1', 'K1'), ('Kasa 2', 'K2');
            INSERT INTO t_pracownicy (pra_symbol, pra_imie, pra_nazwisko, pra_login, pra_aktywny, pra_idautoryzacji)
                VALUES ('DRU', 'Drugi', 'Kasjer', 'drugi', 1, 1);
            INSERT INTO t_dokumenty (dok_idtypudokumentu, dok_idformyplatnosci, dok_idstanowiska, dok_idpracownika,
                    dok_numerpelny, dok_datawystawienia, dok_wartoscbrutto, dok_bilans) VALUES
                (1, 1, 1, 1, 'PA/1/03/2024', '2024-03-06', 40.00, 40.00),
                (1, 1, 1, 1, 'PA/2/03/2024', '2024-03-07', 100.00, 100.00),
                (1, 1, 1, 1, 'PA/3/03/2024', '2024-03-07', 23.50, 23.50),
                (2, 2, 1, 1, 'FV/1/03/2024', '2024-03-07', 50.00, 50.00),
                (7, 1, 1, 1, 'KP/1/03/2024', '2024-03-07', 20.00, 20.00),
                (1, 1, 1, 2, 'PA/9/03/2024', '2024-03-07', 999.00, 999.00),
                (1, 1, 2, 2, 'PA/8/03/2024', '2024-03-07', 7.00, 7.00);";

        /// <summary>
        /// Builds the cash report for 2024-03-07 as the program does, over the documents above, and
        /// returns the printed text.
        /// </summary>
        private static string Drukuj(Action<RKasowy> filtr)
        {
            // The invariant culture makes amounts print with a dot. The caller's culture is
            // restored in finally, even if seeding or report generation throws.
            var kultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (var db = new TestDatabase())
                {
                    db.Connect();
                    db.Execute(DOKUMENTY);
                    var raport = new RKasowy { DataOd = new DateTime(2024, 3, 7), DataDo = new DateTime(2024, 3, 7), DocumentyDolacz = true };
                    // The filter runs after the dates are set and before GenerateRaport, so
                    // anything it sets takes part in building the report.
                    filtr(raport);
                    raport.GenerateRaport();
                    raport.CreateDocument();
                    return Wydruk.Tekst(raport);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
            }
        }

        [Fact]
        public void Cashier_report_sums_the_cashiers_documents_of_the_day()
        {
            // Only employee 1's documents from the report day count: PA/1 is from another day and
            // PA/9 belongs to the other cashier.
            string tekst = Drukuj(r => r.Kasjer = Pracownik.GetDataById(1));

            Assert.Contains("Raport dobowy", tekst);
            Assert.Matches(@"Kasjer\s+\|\s+Administrator Systemu", tekst);
            Assert.Contains("PA/2/03/2024", tekst);
            Assert.Contains("KP/1/03/2024", tekst);
            Assert.DoesNotContain("PA/1/03/2024", tekst);
            Assert.DoesNotContain("PA/9/03/2024", tekst);
            // payment forms by document type, with row totals
            Assert.Matches(@"Gotówka\s+\|\s+0,00\s+\|\s+123\.50\s+\|\s+20\.00\s+\|\s+143\.50", tekst);
            Assert.Matches(@"Karta\s+\|\s+50\.00\s+\|\s+0,00\s+\|\s+0,00\s+\|\s+50\.00", tekst);
            // the document list's total
            Assert.Matches(@"SUMA\s+\|\s+193\.50\s+\|\s+193\.50", tekst);
            // sections with nothing in the period print their "none" text
            Assert.Contains("Zwroty z paragonów : Brak zwrotów", tekst);
            Assert.Contains("Vouchery : Brak", tekst);
        }

        [Fact]
        public void Workstation_report_takes_every_cashier_there_and_leaves_out_returns_and_vouchers()
        {
            string tekst = Drukuj(r => r.Stanowisko = Stanowisko.GetDataById(1));

            Assert.Matches(@"Stanowisko\s+\|\s+Kasa 1", tekst);
            Assert.Contains("PA/9/03/2024", tekst);
            Assert.DoesNotContain("PA/8/03/2024", tekst);
            // Worked total: cashier 1's 193.50 plus the other cashier's 999.00 receipt at the same
            // workstation gives 1192.50. The 7.00 receipt at workstation 2 is left out.
            Assert.Matches(@"SUMA\s+\|\s+1192\.50\s+\|\s+1192\.50", tekst);
            Assert.DoesNotContain("Zwroty z paragonów", tekst);
            Assert.DoesNotContain("Vouchery", tekst);
        }
    }
}
