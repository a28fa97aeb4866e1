/*
 * Checks two start-up steps that read from the database. AppCore.InitConfig must apply stored
 * parameters to Config and Pracownik, and DaneFirmy.Refresh must pick the licensee company when
 * another company exists. Statics changed by the first test are restored in finally.
 */
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class StartTests
    {
        [Fact]
        public void SettingsFromDatabaseAreApplied()
        {
            // Config statics outlive the test database, so the old format is saved here and
            // restored afterwards.
            string dateFormat = Config.DateFormat;
            using (var db = new TestDatabase())
            {
                // Keys take the form "section|name" and values are stored as JSON text; the stored
                // "d.m.Y" is expected to become the .NET format "dd.MM.yyyy".
                db.Execute("INSERT INTO t_ustawieniaparametry VALUES ('formaty|data_format', '\"d.m.Y\"'), ('pracownik|nazwiskoimie', 'true')");
                db.Connect();
                try
                {
                    AppCore.InitConfig();

                    Assert.Equal("dd.MM.yyyy", Config.DateFormat);
                    Assert.True(Pracownik.NazwiskoImieKolejnosc);
                }
                finally
                {
                    Config.DateFormat = dateFormat;
                    Pracownik.NazwiskoImieKolejnosc = false;
                }
            }
        }

        [Fact]
        public void CompanyOfTheReportsProgramIsTheLicensee()
        {
            using (var db = new TestDatabase())
            {
                // Adds a second company with fir_licencjobiorca false and its data row; the result
                // is still the seeded "Firma", so Refresh picks the licensee, not the newest row.
                db.Execute("INSERT INTO t_firmy (fir_nazwa, fir_licencjadla, fir_licencjobiorca) VALUES ('Inna', 'Inna', false);"
                    + "INSERT INTO t_firmydane (daf_idfirmy, daf_nazwa) VALUES (2, 'Inna')");
                db.Connect();

                DaneFirmy.Refresh();

                Assert.Equal("Firma", DaneFirmy.Aktualne.Nazwa);
                Assert.Equal("Firma", DaneFirmy.Aktualne.Firma.LicencjaDla);
            }
        }
    }
}
