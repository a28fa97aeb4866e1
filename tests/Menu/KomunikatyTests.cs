/*
 * Sends an internal message through the new-message form as admin, then logs in as the recipient
 * and reads it in the message list form. The database is created inside the test, so the
 * recipient's employee row is inserted before connecting. The checks run from the unread count,
 * through the list row and the text shown, to the read counter stored on the message.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.WiadomosciWewnetrzne;
using AlraRel.iKSORIS.CommonForms.WiadmosciWewnetrzne;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The main window's menu item Program → Komunikaty, run through its forms (the password change round trip is
    /// tested by Part002Raporty/FormularzeTests and Part005Core/LoginTests).
    /// </summary>
    [Collection("WinForms")]
    public class KomunikatyTests
    {
        [Fact]
        public void Komunikaty_WiadomoscWyslanaInnemuPracownikowiJestPrzezNiegoOdczytana()
        {
            using (var db = new TestDatabase())
            {
                // The password is stored as md5 of its plain text, which is what lets the later
                // LoginUser call with that same plain text succeed.
                db.Execute("INSERT INTO t_pracownicy (pra_imie, pra_nazwisko, pra_login, pra_haslo, pra_aktywny, pra_idautoryzacji) VALUES ('Jan', 'Kowalski', 'jan', md5('jan'), 1, 1)");
                db.Connect();
                Pracownik.LoginUser("admin", "admin", null);
                using (var form = new WiadomoscWewnetrznaNowaForm())
                {
                    form.Show();
                    var adresaci = (ComboBox)form.Controls.Find("cbAdresat", true)[0];
                    // The combo's items are Pracownik objects, so the recipient is picked by its
                    // login.
                    adresaci.SelectedItem = adresaci.Items.Cast<Pracownik>().Single(p => p.Login == "jan");
                    form.Controls.Find("tbTemat", true)[0].Text = "Zebranie";
                    form.Controls.Find("tbTresc", true)[0].Text = "O 10:00 w sali 2";
                    ((Button)form.Controls.Find("btnWyslij", true)[0]).PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                // Logging out before the recipient logs in changes which user the unread count is
                // taken for.
                Pracownik.Zalogowany.Logout();

                Pracownik.LoginUser("jan", "jan", null);
                Assert.Equal(1, WiadomoscWewnetrznaAdresat.IloscNieprzeczytanychDlaPracownika());
                using (var form = new WiadomosciWewnetrzneForm())
                {
                    form.Show();
                    var lista = form.Controls.OfType<ListView>().Single();
                    Assert.Equal(new[] { "Administrator Systemu", "Zebranie" }, new[] { lista.Items[0].SubItems[1].Text, lista.Items[0].SubItems[2].Text });

                    // Selecting the row shows the body in the form's only text box, and the unread
                    // count of 0 after the form closes expects the message to be marked read as
                    // well.
                    lista.Items[0].Selected = true;

                    Assert.Equal("O 10:00 w sali 2", form.Controls.OfType<TextBox>().Single().Text);
                }
                Assert.Equal(0, WiadomoscWewnetrznaAdresat.IloscNieprzeczytanychDlaPracownika());
                Assert.Equal(1, (int)db.Scalar("SELECT www_liczbaadresatowodczytano FROM t_wiadomosciwewnetrzne"));
            }
        }
    }
}
