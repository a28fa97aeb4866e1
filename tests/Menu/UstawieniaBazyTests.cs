using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System.Windows.Forms;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The start with a wrong database port: InitializationForm shows DatabasePropertiesForm, and its next try connects
    /// with what the user corrected there.
    /// </summary>
    [Collection("WinForms")]
    public class UstawieniaBazyTests
    {
        [Fact]
        public void ZlyPort_PoPoprawieniuWOknieUstawienBazyNastepnaProbaLaczy()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                if (Config.DB_Password == "") Config.DB_Password = TestDatabase.Password; // the first read gives Config its RSA key
                Config.DB_Server = TestDatabase.Host;
                Config.DB_Port = "1";
                Config.DB_Login = TestDatabase.User;
                Config.DB_Database = db.Name;
                // the connection as InitializationForm sets it up from the settings
                iDB.instance = new pgDB { Serwer = Config.DB_Server, Port = Config.DB_Port, User = Config.DB_Login, Pass = Config.DB_Password, Database = Config.DB_Database };
                Assert.Throws<iKsorisException>(() => iDB.instance.connect());

                using (var form = new DatabasePropertiesForm("Brak połączenia z bazą danych"))
                {
                    form.Show();
                    form.Controls.Find("tbPort", true)[0].Text = TestDatabase.Port;
                    ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
                }

                Assert.True(iDB.instance.connect());
                Assert.Equal(TestDatabase.Port, Config.DB_Port);
            }
        }
    }
}
