/*
 * Prints a VAT invoice with two rates both as a report printout (DokumentXR) and on a line printer
 * (DokumentLP), and matches the produced text with regexes. ZFaktura gives every test a fresh
 * database holding the stored invoice from ZAPIS, clears the subtype cache, switches to the
 * invariant culture and passes the in-memory invoice from Faktura to the check. Wzorzec wraps
 * template XML whose sections choose what is printed. Wydruk.Tekst and Drukarka turn the output
 * into text to be checked.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Linq;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using Xunit;

namespace Tests.Part005Wydruki
{
    [Collection("Database")]
    public class DokumentWydrukTests
    {
        /// <summary>
        /// The invoice as stored: its subtype, its lines with their VAT rates (the printout's VAT
        /// summary is read from the database by the document's id).
        /// </summary>
        public const string ZAPIS = @"
            INSERT INTO t_dokumentypodtypy (dpt_id, dpt_idtypudokumentu, dpt_nazwa, dpt_nazwanadokumencie) VALUES (200, 2, 'Faktura VAT', 'Faktura VAT');
            INSERT INTO t_stanowiska (stn_nazwa, stn_symbol) VALUES ('Kasa 1', 'K1');
            INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_idstanowiska, dok_idpracownika,
                    dok_numerpelny, dok_datawystawienia, dok_wartoscbrutto, dok_bilans)
                VALUES (15, 2, 3, 1, 1, 'FV/15/03/2024', '2024-03-07', 231.00, 0);
            INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (1, '23%', 23), (2, '8%', 8);
            INSERT INTO t_dokumentypozycje (dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_cenabrutto, dop_idstawkivat,
                    dop_wartoscbrutto, dop_wartoscnetto, dop_wartoscvat) VALUES
                (15, 2, 'Program teatralny', 2, 61.50, 1, 123.00, 100.00, 23.00), (15, 2, 'Kawa', 10, 10.80, 2, 108.00, 100.00, 8.00);";

        /// <summary>
        /// Unlike Row in DokumentyTests, this assigns values by column name to a new row; values
        /// still must not be null, since they set the column types.
        /// </summary>
        internal static DataRow Wiersz(params (string kolumna, object wartosc)[] pola)
        {
            var tabela = new DataTable();
            foreach (var p in pola)
                tabela.Columns.Add(p.kolumna, p.wartosc.GetType());
            var wiersz = tabela.NewRow();
            foreach (var p in pola)
                wiersz[p.kolumna] = p.wartosc;
            tabela.Rows.Add(wiersz);
            return wiersz;
        }

        /// <summary>A VAT invoice with goods at 23% and at 8%, as the database gives it.</summary>
        public static Dokument Faktura()
        {
            // UtworzObiektKlasy chooses the document class from the row. The row also carries the
            // joined company, buyer, payment and type columns, as a query would return them. Net
            // 200.00 plus VAT 31.00 gives the gross 231.00.
            Dokument dokument = Dokument.UtworzObiektKlasy(Wiersz(
                ("dok_id", 15), ("dok_idtypudokumentu", 2), ("dok_idpodtypu", 200), ("dok_numerpelny", "FV/15/03/2024"),
                ("dok_datawystawienia", new DateTime(2024, 3, 7)), ("dok_datasprzedazy", new DateTime(2024, 3, 7)),
                ("dok_wartoscbrutto", 231.00m), ("dok_wartoscnetto", 200.00m), ("dok_wartoscvat", 31.00m), ("dok_dozaplaty", 231.00m),
                ("daf_nazwa", "Teatr Miejski"), ("daf_adres", "ul. Główna 1"), ("daf_kodpocztowy", "00-001"), ("daf_miejscowosc", "Warszawa"),
                ("daf_nip", "5250000000"), ("daf_platnikvat", true),
                ("kod_nazwa", "Nabywca Sp. z o.o."), ("kod_nip", "1130000000"),
                ("dof_id", 2), ("dof_nazwa", "Przelew"),
                ("dot_id", 2), ("dot_nazwa", "Faktura VAT"), ("dot_skrot", "FV")));
            // 2 × 61.50 = 123.00 = 100.00 + 23.00 and 10 × 10.80 = 108.00 = 100.00 + 8.00.
            dokument.PozycjeDokumentu = new BindingList<DokumentPozycja>
            {
                new DokumentPozycja(Wiersz(("dop_id", 1), ("dop_typ", (short)2), ("dop_nazwa", "Program teatralny"),
                    ("dop_ilosc", 2m), ("dop_cenabrutto", 61.50m), ("dop_wartoscbrutto", 123.00m), ("dop_wartoscnetto", 100.00m),
                    ("dop_wartoscvat", 23.00m), ("sta_id", 1), ("sta_wartosc", 23), ("sta_nazwa", "23%"))),
                new DokumentPozycja(Wiersz(("dop_id", 2), ("dop_typ", (short)2), ("dop_nazwa", "Kawa"),
                    ("dop_ilosc", 10m), ("dop_cenabrutto", 10.80m), ("dop_wartoscbrutto", 108.00m), ("dop_wartoscnetto", 100.00m),
                    ("dop_wartoscvat", 8.00m), ("sta_id", 2), ("sta_wartosc", 8), ("sta_nazwa", "8%")))
            };
            return dokument;
        }

        public static DokumentWzorzec Wzorzec(string xml)
        {
            return new DokumentWzorzec(Wiersz(("wzd_id", 1), ("wzd_nazwa", "Faktura"), ("wzd_wzorzec", xml)));
        }

        /// <summary>
        /// Names three sections, so the printout includes the VAT summary, the amount due and the
        /// payment parts.
        /// </summary>
        private static readonly string WZORZEC = "<wzorzec><sekcja name=\"pozycjevat\"/><sekcja name=\"dozaplaty\"/><sekcja name=\"platnosc\"/></wzorzec>";

        /// <summary>Runs the check with the invoice stored in a fresh database, in the invariant culture.</summary>
        private static void ZFaktura(Action<Dokument> sprawdz)
        {
            // The invariant culture makes decimals print with a point, as in "61.50"; the old
            // culture is restored afterwards so later tests keep theirs.
            var kultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (var db = new TestDatabase())
                {
                    db.Connect();
                    // Connect only points iDB.instance at the database and clears caches, so the
                    // rows can be inserted after it, as long as this happens before the check
                    // runs.
                    db.Execute(ZAPIS);
                    // The subtype cache is static and could still hold subtypes read from an
                    // earlier test's database; clearing it makes subtype 200 load from this one.
                    typeof(PodtypDokumentu).GetField("_Cache", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                    sprawdz(Faktura());
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
            }
        }

        [Fact]
        public void Invoice_with_two_vat_rates_prints_its_lines_and_totals()
        {
            ZFaktura(dokument =>
            {
                // The printout class is picked from the document; type 2 is expected to give
                // DokumentXR_FakturaVAT. CreateDocument has to run before the text is read.
                DokumentXR wydruk = DokumentXR.CreateDokument(dokument, Wzorzec(WZORZEC));
                Assert.IsType<AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje.DokumentXR_FakturaVAT>(wydruk);
                wydruk.CreateDocument();
                string tekst = Wydruk.Tekst(wydruk);

                // Each line reads as number | name | quantity | … price | rate | VAT | gross.
                Assert.Matches(@"1 \| Program teatralny\s+\|\s+2\s+\|[^\n]*61\.50\s+\|\s+23%\s+\|\s+23\.00\s+\|\s+123\.00", tekst);
                Assert.Matches(@"2 \| Kawa\s+\|\s+10\s+\|[^\n]*10\.80\s+\|\s+8%\s+\|\s+8\.00\s+\|\s+108\.00", tekst);
                Assert.Matches(@"RAZEM:\s+\|\s+231\.00", tekst);
                // the summary by VAT rate and its totals
                Assert.Matches(@"23%\s+\|\s+100\.00\s+\|\s+23\.00\s+\|\s+123\.00", tekst);
                Assert.Matches(@"8%\s+\|\s+100\.00\s+\|\s+8\.00\s+\|\s+108\.00", tekst);
                // The totals: 100.00 + 100.00 = 200.00 net, 23.00 + 8.00 = 31.00 VAT and 123.00 +
                // 108.00 = 231.00 gross.
                Assert.Matches(@"RAZEM:\s+\|\s+200\.00\s+\|\s+31\.00\s+\|\s+231\.00", tekst);
                Assert.Contains("Faktura VAT FV/15/03/2024 - Strona 1 z 1", tekst);
            });
        }

        [Fact]
        public void Invoice_over_two_pages_numbers_its_lines_on_across_the_page_break()
        {
            ZFaktura(dokument =>
            {
                // Adds 98 positions, numbered 3 to 100, to make the invoice long enough for two
                // pages; line numbering must continue across the page break up to 100.
                for (int i = 3; i <= 100; i++)
                    dokument.PozycjeDokumentu.Add(new DokumentPozycja(Wiersz(("dop_id", i), ("dop_typ", (short)2), ("dop_nazwa", "Pozycja " + i),
                        ("dop_ilosc", 1m), ("dop_cenabrutto", 1.00m), ("dop_wartoscbrutto", 1.00m), ("dop_wartoscnetto", 0.81m),
                        ("dop_wartoscvat", 0.19m), ("sta_id", 1), ("sta_wartosc", 23), ("sta_nazwa", "23%"))));
                DokumentXR wydruk = DokumentXR.CreateDokument(dokument, Wzorzec(WZORZEC));
                wydruk.CreateDocument();
                string tekst = Wydruk.Tekst(wydruk);

                Assert.Contains("Faktura VAT FV/15/03/2024 - Strona 2 z 2", tekst);
                // (?m) lets ^ match at every line start, and \W* allows border characters before
                // the number.
                Assert.Matches(@"(?m)^\W*100 \| Pozycja 100\s+\|", tekst);
            });
        }

        [Fact]
        public void Return_slip_prints_the_remarks_under_its_line()
        {
            ZFaktura(faktura =>
            {
                // Type 14 with only a few columns is enough for the factory to choose
                // DokumentXR_ZB.
                Dokument zwrot = Dokument.UtworzObiektKlasy(Wiersz(
                    ("dok_id", 16), ("dok_idtypudokumentu", 14), ("dok_idpodtypu", 200), ("dok_numerpelny", "ZB/1/03/2024"),
                    ("dok_datawystawienia", new DateTime(2024, 3, 7)), ("dot_id", 14), ("dot_nazwa", "Zwrot bezpłatnych"), ("dot_skrot", "ZB")));
                zwrot.PozycjeDokumentu = new BindingList<DokumentPozycja>
                {
                    new DokumentPozycja(Wiersz(("dop_id", 1), ("dop_typ", (short)2), ("dop_nazwa", "Program teatralny"), ("dop_ilosc", 2m),
                        ("dop_uwaginadokumencie", "Zwrot po odwołaniu spektaklu")))
                };
                // A template that switches on the remarks item of the positions section, which
                // prints dop_uwaginadokumencie under its line.
                string opisy = "<sekcja name=\"pozycje\"><pozycja name=\"pozycje_opisy\"><widoczna>1</widoczna></pozycja></sekcja>";
                DokumentXR wydruk = DokumentXR.CreateDokument(zwrot, Wzorzec("<wzorzec>" + opisy + "</wzorzec>"));
                Assert.IsType<AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje.DokumentXR_ZB>(wydruk);
                wydruk.CreateDocument();

                Assert.Contains("Zwrot po odwołaniu spektaklu", Wydruk.Tekst(wydruk));
            });
        }

        [Fact]
        public void Invoice_on_a_line_printer_gives_each_line_its_values_and_the_rate_totals()
        {
            ZFaktura(dokument =>
            {
                // The Drukarka object collects the printed documents instead of sending them
                // anywhere.
                var drukarka = new Drukarka();
                DokumentLP wydruk = DokumentLP.CreateDokument(dokument, Wzorzec(WZORZEC));
                // The third argument is false here; the copy test passes true and expects only the
                // copy label.
                Assert.True(wydruk.DokumentPrintFull(drukarka, 1, false));

                LPDocument doc = Assert.Single(drukarka.Dokumenty);
                var linie = Drukarka.Linie(doc);
                // The position's name line is found first, and its values line lies two lines
                // below it.
                int pozycja = linie.FindIndex(l => l.StartsWith("Program teatralny"));
                Assert.Matches(@"^Program teatralny\s+2 x\s+61\.50$", linie[pozycja]);
                // the line under a position: net, rate, VAT and gross, the gross set to the right
                LPLine wartosci = doc.Lines[pozycja + 2];
                Assert.Matches(@"^\s*100\.00\s+23%\s+23\.00\s+123\.00$", linie[pozycja + 2]);
                // The gross amount, as the last part, aligns right, while the first part aligns
                // left.
                Assert.Equal(LPAlignment.RIGHT, wartosci.Parts.Last().AlignEffective);
                Assert.Equal(LPAlignment.LEFT, wartosci.Parts.First().AlignEffective);
                Assert.Contains(linie, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s*8%\s+100\.00\s+8\.00\s+108\.00$"));
                // The rate totals line: 200.00 net, 31.00 VAT and 231.00 gross.
                Assert.Contains(linie, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s*200\.00\s+31\.00\s+231\.00$"));
            });
        }

        [Fact]
        public void Copies_only_on_a_line_printer_marks_the_printout_as_a_copy()
        {
            ZFaktura(dokument =>
            {
                var drukarka = new Drukarka();
                // The header defines both labels; with the third argument true, only KOPIA is
                // expected to print.
                string naglowek = "<sekcja name=\"naglowek\"><pozycja name=\"oryginalkopia\"><widoczna>1</widoczna></pozycja>" +
                    "<pozycja name=\"oryginal\"><etykieta>ORYGINAŁ</etykieta></pozycja><pozycja name=\"kopia\"><etykieta>KOPIA</etykieta></pozycja></sekcja>";
                DokumentLP wydruk = DokumentLP.CreateDokument(dokument, Wzorzec("<wzorzec>" + naglowek + "<sekcja name=\"pozycjevat\"/></wzorzec>"));
                Assert.True(wydruk.DokumentPrintFull(drukarka, 1, true));

                var linie = Drukarka.Linie(Assert.Single(drukarka.Dokumenty));
                Assert.Contains("KOPIA", linie);
                Assert.DoesNotContain("ORYGINAŁ", linie);
            });
        }
    }
}
