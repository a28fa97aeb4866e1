/*
 * Tests of the documents browse window and the print window, run against a test database filled
 * from DANE, with the windows' private controls reached by reflection through Pole and every wait
 * done by Czekaj. The filter test sets the filter's controls, clicks apply, waits for the grid to
 * be bound again and compares the full numbers in row order. The print test picks the CUPS file
 * printer and two copies, waits for the log's end line, and reads the text of the jobs that
 * appeared after the ones listed before the test. The error test prints a document with no subtype
 * while a timer closes any modal window that opens, then checks the log, that such a window
 * appeared, and the buttons' state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Dokumenty;
using DevExpress.XtraEditors;
using Xunit;

namespace Tests.Documents
{
    /// <summary>
    /// The documents window (menu Dokumenty): the filter's choices through Dokument.GetData onto the list, and the
    /// printing of the selected documents with copies to the printer chosen.
    /// </summary>
    [Collection("WinForms")]
    public class DokumentyTests
    {
        /// <summary>Two receipts and an invoice of 3 February 2025, a receipt of the 4th; lines for the printouts.</summary>
        private const string DANE = @"
            INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (901, '23%', 23), (902, '8%', 8);
            INSERT INTO t_dokumentypodtypy (dpt_id, dpt_idtypudokumentu, dpt_nazwa, dpt_nazwanadokumencie) VALUES
                (901, 1, 'Paragon', 'Paragon'), (902, 2, 'Faktura VAT', 'Faktura VAT');
            INSERT INTO t_kontrahenci (kon_id, kon_symbol) VALUES (901, 'TL');
            INSERT INTO t_kontrahencidane (kod_id, kod_idkontrahenta, kod_nazwa, kod_nip) VALUES (901, 901, 'Teatr Lalek', '1130000000');
            INSERT INTO t_wzorcedokumentow (wzd_id, wzd_nazwa, wzd_wzorzec) VALUES (901, 'Dokument',
                '<wzorzec><sekcja name=""naglowek""><pozycja name=""nazwanumer""><widoczna>1</widoczna></pozycja></sekcja><sekcja name=""pozycjevat""/><sekcja name=""dozaplaty""><pozycja name=""dozaplaty""><widoczna>1</widoczna></pozycja></sekcja></wzorzec>');
            INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idpodtypu, dok_numer, dok_miesiac, dok_rok, dok_numerpelny, dok_idformyplatnosci,
                    dok_iddanychsprzedawcy, dok_iddanychkontrahenta, dok_datawystawienia, dok_datasprzedazy, dok_wartoscbrutto,
                    dok_wartoscnetto, dok_wartoscvat, dok_dozaplaty, dok_bilans, dok_idwzorcadokumentow) VALUES
                (90001, 1, 901, 1, 2, 2025, 'PA/1/02/2025', 1, 1, NULL, '2025-02-03', '2025-02-03', 46.00, 40.00, 6.00, 46.00, 46.00, 901),
                (90002, 1, 901, 2, 2, 2025, 'PA/2/02/2025', 1, 1, NULL, '2025-02-04', '2025-02-04', 12.30, 10.00, 2.30, 12.30, 12.30, 901),
                (90003, 2, 902, 1, 2, 2025, 'FV/1/02/2025', 3, 1, 901, '2025-02-03', '2025-02-03', 324.00, 300.00, 24.00, 324.00, 324.00, 901),
                (90004, 1, 901, 3, 2, 2025, 'PA/3/02/2025', 2, 1, NULL, '2025-02-03', '2025-02-03', 10.80, 10.00, 0.80, 10.80, 10.80, 901);
            INSERT INTO t_dokumentypozycje (dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_cenabrutto, dop_idstawkivat,
                    dop_wartoscbrutto, dop_wartoscnetto, dop_wartoscvat) VALUES
                (90001, 2, 'Program', 2, 23.00, 901, 46.00, 40.00, 6.00),
                (90002, 2, 'Plakat', 1, 12.30, 901, 12.30, 10.00, 2.30),
                (90003, 2, 'Warsztaty', 12, 27.00, 902, 324.00, 300.00, 24.00),
                (90004, 2, 'Kawa', 1, 10.80, 902, 10.80, 10.00, 0.80);";

        /// <summary>
        /// GetField looks at the object's runtime type, so a private field declared only in a base
        /// class is not found. A wrong name makes GetField return null, and the call then throws
        /// NullReferenceException. A field of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private static T Pole<T>(object obiekt, string nazwa)
        {
            return (T)obiekt.GetType().GetField(nazwa, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(obiekt);
        }

        /// <summary>
        /// The condition is checked before anything else, so a condition that already holds returns
        /// at once. Otherwise the method polls every 20 ms and pumps the message loop with
        /// DoEvents, so the windows' events and the Forms timer of the error test run on this
        /// thread. The test fails once 60 seconds pass without the condition holding.
        /// </summary>
        private static void Czekaj(Func<bool> warunek)
        {
            var zegar = Stopwatch.StartNew();
            while (!warunek())
            {
                Assert.True(zegar.Elapsed < TimeSpan.FromSeconds(60), "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Case 1: receipts (type 1) of 3 February only, which are 90001 and 90004, expected as
        /// PA/3 ahead of PA/1. Case 2: all of February, and only 90003 has a contractor whose name
        /// contains "lalek". Case 3: no date bounds, and the lower-case fragment "pa/2/02" is
        /// expected to match PA/2/02/2025.
        /// </summary>
        [Theory]
        [InlineData(1, "2025-02-03", "2025-02-03", "", "", "PA/3/02/2025,PA/1/02/2025")]
        [InlineData(0, "2025-02-01", "2025-02-28", "", "lalek", "FV/1/02/2025")]
        [InlineData(0, null, null, "pa/2/02", "", "PA/2/02/2025")]
        public void Filtr_daje_na_liscie_tylko_pasujace_dokumenty(int typ, string od, string @do, string numer, string klient, string oczekiwane)
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                db.Execute(DANE);
                Pracownik.LoginUser("admin", "admin", null);
                using (var form = new DokumentyPrzegladForm2())
                {
                    var filtr = Pole<DokumentyFilterUC2>(form, "dokumentyFilterUC21");
                    var lista = Pole<DokumentyGridUC2>(form, "dokumentyGridUC21");
                    // the grid's own binding is there from the start: wait for the load the window starts on Show
                    lista.Grid.DataSource = null;
                    form.Show();
                    Czekaj(() => lista.Grid.DataSource != null);

                    Pole<ComboBox>(filtr, "cbTyp").SelectedValue = typ;
                    // A null date unchecks its picker, which leaves that side of the range open.
                    // Value is set only when a date is given.
                    foreach (var (pole, data) in new[] { ("dtpOd", od), ("dtpDo", @do) })
                    {
                        var dtp = Pole<DateTimePicker>(filtr, pole);
                        dtp.Checked = data != null;
                        if (data != null) dtp.Value = DateTime.Parse(data);
                    }
                    Pole<TextBox>(filtr, "tbNumer").Text = numer;
                    Pole<TextBox>(filtr, "tbKlient").Text = klient;
                    // The DataSource is cleared again so that the wait below sees the load started
                    // by the apply click, not the earlier load started by Show.
                    lista.Grid.DataSource = null;
                    Pole<Button>(filtr, "btnZastosuj").PerformClick();
                    Czekaj(() => lista.Grid.DataSource != null);

                    // Rows are read through the view (RowCount, GetRow), so the order compared is
                    // the order the window shows. Each row is cast to Dokument.
                    var numery = Enumerable.Range(0, lista.GridView.RowCount).Select(i => ((Dokument)lista.GridView.GetRow(i)).NumerPelny);
                    Assert.Equal(oczekiwane, string.Join(",", numery));
                }
            }
        }

        [Fact]
        public void Wydruk_zaznaczonych_z_kopiami_daje_na_wybranej_drukarce_kazdy_dokument_tyle_razy()
        {
            // DrukarkaPlikowa.Serwer is touched before the form is built, because its first use
            // starts cupsd and sets CUPS_SERVER, which the printer list needs. The jobs already
            // spooled are listed so that Wydruki returns only this test's jobs.
            var drukarka = DrukarkaPlikowa.Serwer;
            var poprzednie = drukarka.Zadania();
            using (var db = new TestDatabase())
            {
                db.Connect();
                db.Execute(DANE);
                using (var form = new DokumentyDrukujForm())
                {
                    // The invoice comes first and the receipt second. With 2 copies, four jobs are
                    // expected: the first two for the invoice and the last two for the receipt.
                    form.Dokumenty = new List<Dokument> { Dokument.GetDataById(90003), Dokument.GetDataById(90001) };
                    form.Show();
                    var drukarki = Pole<ComboBoxEdit>(form, "cbDrukarka");
                    // The file printer must be offered among the choices before it can be
                    // selected.
                    Assert.Contains(DrukarkaPlikowa.Nazwa, drukarki.Properties.Items.Cast<object>().Select(i => i.ToString()));
                    drukarki.SelectedItem = DrukarkaPlikowa.Nazwa;
                    Pole<SpinEdit>(form, "speLiczbaKopii").Value = 2;

                    Pole<SimpleButton>(form, "btnDrukuj").PerformClick();
                    Czekaj(() => Pole<MemoEdit>(form, "teLog").Text.Contains("DRUKOWANIE ZAKOŃCZONE"));
                }

                // Each job's lines are joined with "\n" so that one regex can match across the
                // drawn lines.
                var wydruki = drukarka.Wydruki(poprzednie).Select(w => string.Join("\n", w)).ToList();
                Assert.Equal(4, wydruki.Count);
                Assert.All(wydruki.Take(2), w =>
                {
                    Assert.Contains("Faktura VAT nr FV/1/02/2025", w);
                    // This pattern checks the invoice's position line: number 1, name, quantity 12
                    // and price 27.00. It accepts "." or "," as the decimal separator, so the
                    // culture does not matter.
                    Assert.Matches(@"1 \| Warsztaty .*\|\s+12\s+\|.*27[.,]00", w);
                    // Only the end of the label before the amount is matched, followed by the
                    // total of 324.00.
                    Assert.Matches(@"aty: 324[.,]00", w);
                });
                Assert.All(wydruki.Skip(2), w =>
                {
                    Assert.Contains("Paragon nr PA/1/02/2025", w);
                    Assert.Matches(@"1 \| Program .*\|\s+2\s+\|.*23[.,]00", w);
                    Assert.Matches(@"aty: 46[.,]00", w);
                });
            }
        }

        [Fact]
        public void Blad_wydruku_dokumentu_pokazuje_komunikat_i_przywraca_przyciski()
        {
            var drukarka = DrukarkaPlikowa.Serwer;
            using (var db = new TestDatabase())
            {
                db.Connect();
                // a document without its subtype: its printout cannot be made
                db.Execute(DANE + "UPDATE t_dokumenty SET dok_idpodtypu = NULL WHERE dok_id = 90002;");
                using (var form = new DokumentyDrukujForm())
                using (var zegar = new Timer { Interval = 50 })
                {
                    form.Dokumenty = new List<Dokument> { Dokument.GetDataById(90002) };
                    form.Show();
                    Pole<ComboBoxEdit>(form, "cbDrukarka").SelectedItem = DrukarkaPlikowa.Nazwa;
                    Form komunikat = null;
                    zegar.Tick += (s, e) =>
                    {
                        var okno = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Modal);
                        if (okno == null) return;
                        komunikat = okno;
                        okno.Close();
                    };
                    zegar.Start();

                    Pole<SimpleButton>(form, "btnDrukuj").PerformClick();
                    // The print button being enabled again marks the end of the failed run.
                    Czekaj(() => Pole<SimpleButton>(form, "btnDrukuj").Enabled);

                    // The log must show that printing of PA/2/02/2025 started before it failed.
                    Assert.Contains("Drukowanie dokumentu: PA/2/02/2025", Pole<MemoEdit>(form, "teLog").Text);
                    Assert.NotNull(komunikat);
                    // After the failure, the cancel button is expected to stay disabled.
                    Assert.False(Pole<SimpleButton>(form, "btnAnuluj").Enabled);
                }
            }
        }
    }
}
