/*
 * Runs the report functions the main window uses against a test database that is seeded with one
 * receipt for each test instance. The constructor loads DANE, connects and logs in through
 * OwnReportsTests.Polacz, and binds the static FilterManager to a panel made once for the whole
 * run. Dispose undoes this in reverse order. Wybierz picks a report, resets it and puts its
 * filters on the panel, switching on its last-used ones. Ustawienia builds the JSON that
 * UpdateValuesJSON writes into those filters. The tests then save and load a template, check that
 * shown filters survive a restart, regenerate a preview in the other orientation and read the
 * pivot printout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.ReportFunctions
{
    /// <summary>
    /// The functions every report offers, the way the main window joins them: the report's filters on the panel,
    /// a template saved from them and loaded back, the filters shown last coming back after a restart, the pivot
    /// printout of the ticket sales.
    /// </summary>
    [Collection("Database")]
    public class ReportFunctionsTests : IDisposable
    {
        /// <summary>
        /// Compared exactly with NazwaKlasy; the pivot test passes the fully qualified form, which
        /// is a different string.
        /// </summary>
        private const string SPRZEDAZ = "Wlasne.Sprzedaz.SprzedazBiletyWlasny";

        // one receipt: Koncert 2 x Normalny 50 + 1 x Ulgowy 30, Spektakl 1 x Normalny 50 (VAT 8%)
        private const string DANE = @"
INSERT INTO t_stanowiska (stn_id, stn_nazwa) VALUES (101, 'Kasa');
INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (8, '8%', 8);
INSERT INTO t_obiekty (obi_id, obi_nazwa) VALUES (1, 'Sala');
INSERT INTO t_statusyterminow (ste_id, ste_nazwa) VALUES (1, 'Aktywny');
INSERT INTO t_cenniki (cen_id, cen_nazwa) VALUES (1, 'Cennik');
INSERT INTO t_biletykategorie (bka_id, bka_nazwa) VALUES (1, 'Bilety');
INSERT INTO t_cennikipozycje (cpo_id, cpo_idcennika, cpo_idkategorii, cpo_nazwa, cpo_cenabrutto, cpo_idstawkivat) VALUES
    (1, 1, 1, 'Normalny', 50, 8), (2, 1, 1, 'Ulgowy', 30, 8);
INSERT INTO t_wydarzenia (wyd_id, wyd_nazwa) VALUES (1, 'Koncert'), (2, 'Spektakl');
INSERT INTO t_terminy (ter_id, ter_idwydarzenia, ter_idobiektu, ter_idstatusu, ter_od, ter_do) VALUES
    (1, 1, 1, 1, '2026-03-01 19:00', '2026-03-01 21:00'), (2, 2, 1, 1, '2026-03-02 19:00', '2026-03-02 21:00');
INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
        dok_datasprzedazy, dok_anulowany, dok_idpracownika, dok_idstanowiska)
    VALUES (1, 1, 1, 'PA/1/2026', '2026-02-10 10:00', '2026-02-10', '2026-02-10', false, 1, 101);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat, dop_idpozycjicennika) VALUES
    (1, 1, 1, 'Normalny', 2, 0, 50, 8, 1), (2, 1, 1, 'Ulgowy', 1, 0, 30, 8, 2), (3, 1, 1, 'Normalny', 1, 0, 50, 8, 1);
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_iloscsprzedanych, dpb_ilosczwroconych) VALUES
    (1, 1, 2, 0), (2, 1, 1, 0), (3, 2, 1, 0);
";

        /// <summary>
        /// A new database for each test, since xUnit creates a new instance for every test.
        /// </summary>
        private readonly TestDatabase baza = new TestDatabase();
        // the main window's filter panel: one for the run, as the filter controls are made once a run
        private static readonly DevExpress.XtraEditors.XtraScrollableControl Panel = new DevExpress.XtraEditors.XtraScrollableControl();

        public ReportFunctionsTests()
        {
            // The data is inserted before connecting, so the report list and logged-in state are
            // read with the receipt already in place.
            baza.Execute(DANE);
            // connected and logged in, the filter catalogue made once a run, the report list read anew
            OwnReports.OwnReportsTests.Polacz(baza);
            FilterManager.FilterPanelControl = Panel;
        }

        public void Dispose()
        {
            // Teardown order: unbind the panel, drop the cached reports so the next test reads
            // them anew, replace the logged-in employee, and only then drop the database.
            FilterManager.FilterPanelControl = null;
            Raport.ClearRaporty();
            Pracownik.Zalogowany = new AlraRel.iKSORIS.Common.Pracownicy.PracownikZalogowany();
            baza.Dispose();
        }

        /// <summary>The report chosen from the list: its filters on the panel, its last filters switched on (MainForm.WczytajRaport).</summary>
        private static Raport Wybierz(string klasa)
        {
            // Single throws unless exactly one report has that class name; the report is then
            // fetched again by its Id.
            var raport = Raport.GetById(Raport.GetRaporty().Single(r => r.NazwaKlasy == klasa).Id);
            raport.Reset();
            // Passing the report's last enabled filters is what lets filters shown earlier come
            // back after a restart.
            FilterManager.UpdateFilters(raport.getDostepneFiltry(), raport.OstatnieFiltry.WlaczoneFiltry);
            return raport;
        }

        /// <summary>
        /// The keys match what the assertions read back: sposob_wyliczania_nettovat as an integer
        /// through DBParams, pola_grupowania as a one-field list with none in columns, and
        /// wydruk_wlasny's kolumny through WydrukParams.
        /// </summary>
        private static JObject Ustawienia(int sposob, string pole, params string[] kolumny)
        {
            return new JObject
            {
                ["sposob_wyliczania_nettovat"] = new JObject { ["id"] = sposob },
                ["pola_grupowania"] = new JObject { ["pola"] = new JArray(pole), ["liczba_pol_w_kolumnach"] = 0 },
                ["wydruk_wlasny"] = new JObject { ["kolumny"] = new JArray(kolumny) }
            };
        }

        [Fact]
        public void Szablon_ZapisanyZFiltrowWracaPoZmianieFiltrow()
        {
            var raport = Wybierz(SPRZEDAZ);
            FilterManager.ShowFilter("wydarzenia");
            // Settings that differ on every key from the ones applied later, so the restore can be
            // told apart.
            FilterManager.UpdateValuesJSON(Ustawienia(1, "dokument_pracownik", "sprzedaz_brutto", "sprzedaz_ilosc"));

            // "Zapisz jako": the filters on screen become the template
            var szablon = new SzablonRaportu
            {
                IdRaportu = raport.Id,
                IdPracownika = Pracownik.Zalogowany.Id,
                Nazwa = "Wg pracownika",
                UstawieniaFiltrowJSON = FilterManager.GetFilterData().JSONSettings,
                WlaczoneFiltry = FilterManager.CurrentFiltersNames
            };
            szablon.Save();
            // Reloads SzablonRaportu.Ustawienia so the lookup below finds the saved template by
            // the Id it got when saved.
            SzablonRaportu.Refresh();

            // the filters changed
            FilterManager.HideFilter("wydarzenia");
            // Every value changes: method 2, grouping by payment form, one other column.
            FilterManager.UpdateValuesJSON(Ustawienia(2, "dokument_formaplatnosci", "zwroty_brutto"));
            Assert.DoesNotContain("wydarzenia", FilterManager.CurrentFiltersNames);

            // the template loaded (MainForm.AktualnySzablon)
            var wczytany = SzablonRaportu.Ustawienia.Single(s => s.Id == szablon.Id);
            FilterManager.UpdateFiltersVisibility(wczytany.WlaczoneFiltry);
            FilterManager.UpdateValuesJSON(wczytany.UstawieniaFiltrowJSON);

            FilterData filtr = FilterManager.GetFilterData();
            Assert.Contains("wydarzenia", FilterManager.CurrentFiltersNames);
            // GetInteger falls back to 0 when the key is missing, so 1 shows the saved value came
            // back.
            Assert.Equal(1, filtr.DBParams.GetInteger("sposob_wyliczania_nettovat", 0));
            Assert.Equal(new List<string> { "dokument_pracownik" }, filtr.DBParams.GetStringListToObject("pola_grupowania"));
            Assert.Equal(new List<string> { "sprzedaz_brutto", "sprzedaz_ilosc" }, filtr.WydrukParams.GetStringListValue("kolumny"));
            // False only when both the enabled filter names and the JSON match the template.
            Assert.False(wczytany.HasChanged(FilterManager.CurrentFiltersNames, filtr.JSONSettings));
        }

        /// <summary>
        /// An empty or all-space name is refused. " Styczeń " is saved trimmed, and the database
        /// check below expects "Styczeń".
        /// </summary>
        [Theory]
        [InlineData("", false)]
        [InlineData("   ", false)]
        [InlineData(" Styczeń ", true)]
        public void SzablonForm_BezNazwyOdmawiaZapisu(string nazwa, bool zapisany)
        {
            var raport = Wybierz(SPRZEDAZ);
            // A template with no name or employee set; only the name typed into the form is
            // tested.
            var szablon = new SzablonRaportu { IdRaportu = raport.Id, UstawieniaFiltrowJSON = FilterManager.GetFilterData().JSONSettings };
            using (var form = new AlraRel.iKSORIS.Raporty.GlobalForms.SzablonRaportuForm(szablon))
            {
                form.Show();
                form.Controls.Find("tbNazwa", true)[0].Text = nazwa;
                ((System.Windows.Forms.Button)form.Controls.Find("btnZapisz", true)[0]).PerformClick();

                // On refusal the label reads "Podaj nazwę" and DialogResult stays None, so the
                // form stays open.
                Assert.Equal(zapisany ? "" : "Podaj nazwę", form.Controls.Find("labelKomunikat", true)[0].Text);
                Assert.Equal(zapisany ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.None, form.DialogResult);
            }
            // max() over an empty table gives NULL, which `as string` turns into null, meaning no
            // row was saved.
            Assert.Equal(zapisany ? "Styczeń" : null, baza.Scalar("SELECT max(ras_nazwa) FROM t_raportyszablony") as string);
        }

        [Fact]
        public void OstatnieFiltry_PokazanyFiltrWracaPoPonownymUruchomieniu()
        {
            var raport = Wybierz(SPRZEDAZ);
            // Sales does not show "wydarzenia" at first, so its presence later comes from the
            // saved last filters.
            Assert.DoesNotContain("wydarzenia", FilterManager.CurrentFiltersNames);
            FilterManager.ShowFilter("wydarzenia");

            // another report chosen (or the program closed): the filters on screen are saved as the last ones
            raport.OstatnieFiltry.WlaczoneFiltry = FilterManager.CurrentFiltersNames;
            raport.OstatnieFiltry.Save();
            // Switching to another report puts that report's filters on the panel, without
            // "wydarzenia".
            Wybierz("Inne.Prowizje");
            Assert.DoesNotContain("wydarzenia", FilterManager.CurrentFiltersNames);

            // the program started again, the report chosen again
            Raport.ClearRaporty();
            Wybierz(SPRZEDAZ);
            Assert.Contains("wydarzenia", FilterManager.CurrentFiltersNames);
        }

        [Fact]
        public void Podglad_ZmianaOrientacjiGenerujeRaportZWymaganymFiltremPonownie()
        {
            // the filters on the main window's panel
            using (var okno = new System.Windows.Forms.Form())
            using (var podglad = new AlraRel.iKSORIS.Raporty.GlobalForms.RaportPodgladForm())
            {
                var panel = new DevExpress.XtraEditors.XtraScrollableControl { Dock = System.Windows.Forms.DockStyle.Fill };
                okno.Controls.Add(panel);
                okno.Show();
                // While this test runs, FilterManager is bound to a panel on a shown form instead
                // of the run's static panel.
                FilterManager.FilterPanelControl = panel;
                try
                {
                    var raport = Wybierz(SPRZEDAZ);
                    FilterManager.UpdateValuesJSON(Ustawienia(1, "dokument_pracownik", "sprzedaz_brutto", "sprzedaz_ilosc"));
                    // Podgląd (MainForm.btnPodglad_Click); under Mono the main window is disabled while the preview is open
                    podglad.RaportXR = raport.Generate();
                    podglad.Raport = raport;
                    okno.Enabled = false;
                    podglad.Show();
                    string przed = Wydruk.Tekst(podglad.RaportXR);
                    var strony = ((AlraRel.DevExpressTools.PrintControll.DevPrintControl)podglad.Controls.Find("devPrintControl1", true)[0]).PrintControl.PrintingSystem;
                    // Always the opposite of the current orientation, so the change below really
                    // happens.
                    bool landscape = !strony.PageSettings.Landscape;

                    // the preview's Landscape box changed: the report is generated again in the other orientation
                    strony.PageSettings.Landscape = landscape;

                    // The preview's RaportXR holds a newly generated report in the new
                    // orientation.
                    Assert.Equal(landscape, podglad.RaportXR.Landscape);
                    // Takes the only line containing "SUMA", splits it on '|', drops the label
                    // cell and trims the rest; Single throws if there is no such line or more than
                    // one.
                    Func<string, string[]> suma = tekst => tekst.Split('\n').Single(l => l.Contains("SUMA")).Split('|').Skip(1).Select(k => k.Trim()).ToArray();
                    // Gross total 2×50 + 30 + 50 = 180 over 2 + 1 + 1 = 4 tickets.
                    Assert.Equal(new[] { Kwota(180), "4" }, suma(przed));
                    // The same totals after regenerating show the filter values were used again.
                    Assert.Equal(suma(przed), suma(Wydruk.Tekst(podglad.RaportXR)));
                }
                finally
                {
                    // the filter controls are made once a run: they stay for the next tests
                    panel.Controls.Clear();
                }
            }
        }

        [Fact]
        public void Pivot_SumujeWartosciWgPolWierszyIKolumn()
        {
            var raport = Wybierz("AlraRel.iKSORIS.Raporty.Raporty.Klasy." + SPRZEDAZ);
            // The pivot print filter must be among this report's filters for the settings below to
            // apply.
            Assert.Contains("wydruk_pivot", raport.getDostepneFiltry().Keys);
            FilterManager.UpdateValuesJSON(new JObject
            {
                ["sposob_wyliczania_nettovat"] = new JObject { ["id"] = 1 },
                ["pola_grupowania_pivot"] = new JObject
                {
                    ["pola-wiersze"] = new JArray("termin_wydarzenie"),
                    ["pola-kolumny"] = new JArray("pozycja_dokumentu_nazwa")
                },
                ["wydruk_pivot"] = new JObject { ["pola_danych"] = new JArray("sprzedaz_brutto") }
            });

            XtraReport xr = raport.Generate();
            // The document pages are built before their text is read.
            xr.CreateDocument();
            var linie = Wydruk.Tekst(xr).Split('\n');
            // a line of the pivot: its row value, then one cell per column value and the row's total
            Func<Func<string, bool>, string[]> komorki = ktora => linie.Single(ktora).Split('|').Skip(1).Select(k => k.Trim()).ToArray();

            // The header is the one line holding both column values; its last cell is the row
            // total heading.
            Assert.Equal(new[] { "Normalny", "Ulgowy", "Grand Total" }, komorki(l => l.Contains("Normalny") && l.Contains("Ulgowy")));
            // Concert: Normalny 2×50 = 100, Ulgowy 30, total 130.
            Assert.Equal(new[] { Kwota(100), Kwota(30), Kwota(130) }, komorki(l => l.StartsWith("Koncert")));
            // Performance: only Normalny 50; the missing Ulgowy cell shows 0, total 50.
            Assert.Equal(new[] { Kwota(50), Kwota(0), Kwota(50) }, komorki(l => l.StartsWith("Spektakl")));
            // Column totals 100 + 50 = 150 and 30; overall total 180.
            Assert.Equal(new[] { Kwota(150), Kwota(30), Kwota(180) }, komorki(l => l.StartsWith("Grand Total")));
        }

        private static string Kwota(decimal kwota)
        {
            // "n2" uses the current culture's separators with two decimals, matching how the
            // report prints amounts.
            return kwota.ToString("n2");
        }
    }
}
