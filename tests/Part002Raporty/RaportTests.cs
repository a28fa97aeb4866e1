/*
 * Runs real reports end to end against a seeded test database. A report row is found by class name
 * and reset, and its available filters are checked. Generate then gets a FilterData whose DBParams
 * feed the query and whose WydrukParams choose printout columns, orientation and grouping. The
 * tests check both the resulting XtraReport's master table and the rendered text. The constructor
 * seeds DANE, connects, logs in, builds the filter catalogue if absent and calls
 * Raport.ClearRaporty. Dispose calls ClearRaporty again and disposes the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty;
using DevExpress.XtraReports.UI;
using Xunit;

namespace Tests.Part002Raporty
{
    /// <summary>
    /// A report row names its class and printout; Generate runs the class's SQL with the filter values
    /// and hands the rows to the printout.
    /// </summary>
    [Collection("WinForms")]
    public class RaportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own
        /// TestDatabase with DANE inserted once.
        /// </summary>
        private readonly TestDatabase baza = new TestDatabase();

        // one commission date in March (employee 1, 10% of 2 x 6172.50) and one in April
        private const string DANE = @"
INSERT INTO t_stanowiska (stn_nazwa) VALUES ('Kasa 1');
INSERT INTO t_wydarzenia (wyd_nazwa) VALUES ('Hamlet'), ('Makbet');
INSERT INTO t_obiekty (obi_nazwa) VALUES ('Sala');
INSERT INTO t_terminy (ter_idwydarzenia, ter_idobiektu, ter_od) VALUES (1, 1, '2024-03-05 19:00'), (2, 1, '2024-04-05 19:00');
INSERT INTO t_pracownicyzlecenia (pzl_idterminu, pzl_idpracownika, pzl_prowizjaprocent) VALUES (1, 1, 10), (2, 1, 10);
INSERT INTO t_rezerwacje (rez_idterminu) VALUES (1), (2);
INSERT INTO t_dokumenty (dok_idtypudokumentu, dok_idformyplatnosci, dok_idstanowiska, dok_datawystawienia)
    VALUES (1, 1, (SELECT min(stn_id) FROM t_stanowiska), '2024-03-01');
INSERT INTO t_dokumentypozycje (dop_iddokumentu, dop_cenabrutto) VALUES (1, 6172.5), (1, 20);
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idrezerwacji, dpb_iloscsprzedanych, dpb_ilosczwroconych)
    VALUES (1, 1, 1, 3, 1), (2, 2, 2, 1, 0);
";

        public RaportTests()
        {
            // DANE refers to rows by literal ids 1 and 2, so it relies on the empty tables of this
            // new database. It runs before the program connects and logs in.
            baza.Execute(DANE);
            baza.Connect();
            Pracownik.LoginUser("admin", "admin", null);
            // the program builds the filter catalogue once per run
            if (FilterManager.StandardFiltersInformation == null)
                FilterManager.Initialize();
            // Called here and again in Dispose, so no report list kept by Raport outlives a single
            // test.
            Raport.ClearRaporty();
        }

        public void Dispose()
        {
            Raport.ClearRaporty();
            baza.Dispose();
        }

        [Fact]
        public void Prowizje_OdWartosciFiltraDoDanychWydruku()
        {
            // Single fails the test unless exactly one report row has this class name. The row's
            // Id is then used to fetch the report itself.
            var raport = Raport.GetById(Raport.GetRaporty().Single(r => r.NazwaKlasy == "Inne.Prowizje").Id);
            raport.Reset();
            Assert.Contains("okres", raport.getDostepneFiltry().Keys);
            Assert.Contains("wydruk_wlasny", raport.getDostepneFiltry().Keys);

            var filtr = new FilterData();
            filtr.DBParams.Add("pracownik", 1);
            // The March range keeps only the Hamlet date on 5 March. The Makbet date falls in
            // April and must not appear.
            filtr.DBParams.Add("okres_od", new DateTime(2024, 3, 1));
            filtr.DBParams.Add("okres_do", new DateTime(2024, 3, 31));
            // kolumny picks the printout's columns. Orientation 1 is expected to give a portrait
            // page, checked below as Landscape false.
            filtr.WydrukParams.Add("kolumny", new List<string> { "wyd_nazwa", "kwota" });
            filtr.WydrukParams.Add("orientacja", 1);

            XtraReport xr = raport.Generate(filtr, null);

            Assert.Equal("Raport_KolumnyXR", xr.GetType().Name);
            Assert.False(xr.Landscape);
            DataTable master = ((DataSet)xr.DataSource).Tables["master"];
            var wiersz = Assert.Single(master.Rows.Cast<DataRow>());
            Assert.Equal("Hamlet", wiersz["wyd_nazwa"]);
            // Worked from DANE: the Hamlet ticket position sold 3 and returned 1, which leaves 2.
            // 2 x 6172.50 = 12345.00, and employee 1's 10% of that is 1234.50.
            Assert.Equal(1234.50m, wiersz["kwota"]);

            // the printout shows the chosen columns; the amount in the money format of its column
            xr.CreateDocument();
            // CreateDocument, called just before, builds the document's pages so the helper has
            // text to read.
            string tekst = Wydruk.Tekst(xr);
            Assert.Contains("Hamlet", tekst);
            // The expected text uses n2 in the current culture, so its separators match the
            // column's "{0:n2}" format whatever the culture is.
            Assert.Contains(1234.5m.ToString("n2"), tekst);
            Assert.DoesNotContain("Makbet", tekst);
        }

        [Fact]
        public void KarnetyGrupowane_GrupyISumyWydruku()
        {
            // All passes have status 1: three of the first definition and one of the second. That
            // gives group counts 3 and 1 and a total of 4.
            baza.Execute("INSERT INTO t_karnetydefinicje (kdf_nazwa) VALUES ('Miesięczny'), ('Roczny');"
                + "INSERT INTO t_karnety (kar_iddefinicji, kar_status) VALUES (1, 1), (1, 1), (1, 1), (2, 1);");
            var raport = Raport.GetById(Raport.GetRaporty().Single(r => r.NazwaKlasy == "Wlasne.Karnety.Karnety").Id);
            raport.Reset();
            Assert.Contains("pola_grupowania", raport.getDostepneFiltry().Keys);

            var filtr = new FilterData();
            var pola = new List<string> { "karnet_definicja" };
            // The same list instance is given both to the query parameters and to the printout
            // parameters under the same key.
            filtr.DBParams.Add("pola_grupowania", pola);
            filtr.WydrukParams.Add("pola_grupowania", pola);
            filtr.WydrukParams.Add("kolumny", new List<string> { "liczba" });

            XtraReport xr = raport.Generate(filtr, null);

            DataTable master = ((DataSet)xr.DataSource).Tables["master"];
            // Grouped rows carry the group label in karnet_definicja_value. The pairs are sorted
            // so the check does not depend on row order.
            Assert.Equal(new[] { "Miesięczny:3", "Roczny:1" },
                master.Rows.Cast<DataRow>().Select(r => r["karnet_definicja_value"] + ":" + r["liczba"]).OrderBy(x => x).ToArray());
            xr.CreateDocument();
            var linie = Wydruk.Tekst(xr).Split('\n');
            Assert.Contains(linie, l => l.Contains("Miesięczny") && l.Contains("3"));
            Assert.Contains(linie, l => l.Contains("Roczny") && l.Contains("1"));
            // The SUMA line holds the total over the groups: 3 + 1 = 4.
            Assert.Contains(linie, l => l.Contains("SUMA") && l.Contains("4"));
        }
    }
}
