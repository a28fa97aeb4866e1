using System;
using System.Globalization;
using System.IO;
using System.Threading;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Raporty;
using Xunit;

namespace Tests.Part005Wydruki
{
    [Collection("Database")]
    public class RKasowyTests
    {
        /// <summary>Builds the report as the program does and returns the printed text.</summary>
        private static string Drukuj(RKasowy raport)
        {
            raport.GenerateRaport();
            raport.CreateDocument();
            string plik = Path.GetTempFileName();
            try
            {
                raport.PrintingSystem.ExportToPdf(plik);
                return File.ReadAllText(plik);
            }
            finally
            {
                File.Delete(plik);
            }
        }

        [Fact]
        public void Cashier_report_sums_the_cashiers_documents_of_the_day()
        {
            var kultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (var db = new TestDatabase())
            {
                try
                {
                    db.Connect();
                    db.Execute(@"
                        INSERT INTO t_stanowiska (stn_nazwa, stn_symbol) VALUES ('Kasa 1', 'K1');
                        INSERT INTO t_pracownicy (pra_symbol, pra_imie, pra_nazwisko, pra_login, pra_aktywny, pra_idautoryzacji)
                            VALUES ('DRU', 'Drugi', 'Kasjer', 'drugi', 1, 1);
                        INSERT INTO t_dokumentytypy (dot_id, dot_nazwa, dot_skrot) VALUES
                            (1, 'Paragon', 'PA'), (2, 'Faktura VAT', 'FV'), (7, 'Wpłata kasjera', 'KP') ON CONFLICT DO NOTHING;
                        INSERT INTO t_dokumentyformyplatnosci (dof_id, dof_nazwa, dof_czygotowka) VALUES
                            (1, 'Gotówka', true), (2, 'Karta', false) ON CONFLICT DO NOTHING;
                        INSERT INTO t_dokumenty (dok_idtypudokumentu, dok_idformyplatnosci, dok_idstanowiska, dok_idpracownika,
                                dok_numerpelny, dok_datawystawienia, dok_wartoscbrutto, dok_bilans) VALUES
                            (1, 1, 1, 1, 'PA/1/03/2024', '2024-03-06', 40.00, 40.00),
                            (1, 1, 1, 1, 'PA/2/03/2024', '2024-03-07', 100.00, 100.00),
                            (1, 1, 1, 1, 'PA/3/03/2024', '2024-03-07', 23.50, 23.50),
                            (2, 2, 1, 1, 'FV/1/03/2024', '2024-03-07', 50.00, 50.00),
                            (7, 1, 1, 1, 'KP/1/03/2024', '2024-03-07', 20.00, 20.00),
                            (1, 1, 1, 2, 'PA/9/03/2024', '2024-03-07', 999.00, 999.00);");
                    Pracownik kasjer = Pracownik.GetDataById(1);

                    string tekst = Drukuj(new RKasowy
                    {
                        DataOd = new DateTime(2024, 3, 7),
                        DataDo = new DateTime(2024, 3, 7),
                        Kasjer = kasjer,
                        DocumentyDolacz = true
                    });

                    Assert.Contains("Raport dobowy", tekst);
                    Assert.Contains("PA/2/03/2024", tekst);
                    Assert.Contains("KP/1/03/2024", tekst);
                    Assert.DoesNotContain("PA/1/03/2024", tekst);
                    Assert.DoesNotContain("PA/9/03/2024", tekst);
                    Assert.DoesNotContain("999", tekst);
                    // payment forms by document type, with row totals
                    Assert.Matches(@"Gotówka\s+\|\s+0,00\s+\|\s+123\.50\s+\|\s+20\.00\s+\|\s+143\.50", tekst);
                    Assert.Matches(@"Karta\s+\|\s+50\.00\s+\|\s+0,00\s+\|\s+0,00\s+\|\s+50\.00", tekst);
                    // the document list's total
                    Assert.Matches(@"SUMA\s+\|\s+193\.50\s+\|\s+193\.50", tekst);
                    // sections with nothing in the period print their "none" text
                    Assert.Contains("Zwroty z paragonów : Brak zwrotów", tekst);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = kultura;
                }
            }
        }
    }
}
