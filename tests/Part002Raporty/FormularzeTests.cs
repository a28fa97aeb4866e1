using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.CommonForms.Pracownicy;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System.Windows.Forms;
using Xunit;

namespace Tests.Part002Raporty
{
    /// <summary>
    /// The program's own dialogs: password change (menu ZmianaHasla) and the database settings shown when
    /// the connection fails.
    /// </summary>
    [Collection("WinForms")]
    public class FormularzeTests
    {
        [Theory]
        [InlineData("Nowe1", "Nowe1", true)]
        [InlineData("Nowe1", "Inne1", false)]
        public void ZmianaHasla_ZmieniaHasloZalogowanegoGdyPowtorzenieZgodne(string nowe, string powtorzone, bool zmienione)
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                Pracownik.LoginUser("admin", "admin", null);
                using (var form = new ZmianaHaslaForm())
                {
                    form.Show();
                    form.Controls.Find("tbStareHaslo", true)[0].Text = "admin";
                    form.Controls.Find("tbNoweHaslo", true)[0].Text = nowe;
                    form.Controls.Find("tbPowtorzHaslo", true)[0].Text = powtorzone;

                    ((Button)form.Controls.Find("btnZmien", true)[0]).PerformClick();

                    Assert.Equal(zmienione ? DialogResult.OK : DialogResult.None, form.DialogResult);
                    Assert.Equal(zmienione ? "" : "Hasła nie są zgodne", form.Controls.Find("labelKomunikat", true)[0].Text);
                    Assert.Equal(zmienione, (bool)db.Scalar("SELECT pra_haslo = md5('" + nowe + "') FROM t_pracownicy WHERE pra_login = 'admin'"));
                }
            }
        }

        [Fact]
        public void UstawieniaBazy_ZapisaneSaUzyteWNastepnejProbiePolaczenia()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                Config.DB_Server = "nieistniejacy";
                using (var form = new DatabasePropertiesForm("Nie można połączyć z bazą"))
                {
                    form.Show();
                    form.Controls.Find("tbSerwer", true)[0].Text = TestDatabase.Host;
                    form.Controls.Find("tbPort", true)[0].Text = TestDatabase.Port;
                    form.Controls.Find("tbBaza", true)[0].Text = db.Name;
                    form.Controls.Find("tbLogin", true)[0].Text = TestDatabase.User;
                    form.Controls.Find("tbHaslo", true)[0].Text = TestDatabase.Password;

                    ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                // the next try reads the connection from the settings, as InitializationForm does
                var polaczenie = new pgDB { Serwer = Config.DB_Server, User = Config.DB_Login, Pass = Config.DB_Password, Database = Config.DB_Database, Port = Config.DB_Port, Ssl = Config.DB_SSL };
                Assert.True(polaczenie.connect());
                Assert.Equal(db.Name, Config.DB_Database);
            }
        }
    }
}
