/*
 * Drives LoginPanel2 by finding its controls by name, typing a login and password and clicking its
 * accept button. It then checks the message label, whether OnLoginEvent fired, and the logged-in
 * state. The rows cover an empty login, a wrong password and the seeded admin account.
 */
using AlraRel.iKSORIS.Common;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    [Collection("WinForms")]
    public class LoginPanel2Tests
    {
        [Theory]
        [InlineData("", "admin", "Podaj login", false)]
        [InlineData("admin", "zle", "Błędny login lub hasło", false)]
        [InlineData("admin", "admin", "", true)]
        public void PanelLogsInOrSaysWhyNot(string login, string haslo, string komunikat, bool zalogowany)
        {
            using (var db = new TestDatabase())
            using (var panel = new LoginPanel2())
            {
                db.Connect();
                bool zdarzenie = false;
                panel.OnLoginEvent += () => zdarzenie = true;
                panel.Controls.Find("textLogin", true)[0].Text = login;
                panel.Controls.Find("textHaslo", true)[0].Text = haslo;

                // Connect has just replaced Pracownik.Zalogowany, so IsZalogowany reflects only
                // this click.
                panel.AcceptButton.PerformClick();

                Assert.Equal(komunikat, panel.Controls.Find("labelKomunikat", true)[0].Text);
                Assert.Equal(zalogowany, zdarzenie);
                Assert.Equal(zalogowany, Pracownik.Zalogowany.IsZalogowany);
            }
        }
    }
}
