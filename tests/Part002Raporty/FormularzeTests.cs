/*
 * Drives the password-change dialog through its named controls, after logging in as admin on a
 * fresh test database. It then checks the dialog result, the message label and the stored hash. A
 * matching repeat gives DialogResult OK and an empty message. A mismatch leaves DialogResult None,
 * shows the mismatch message and keeps the old password.
 */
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
    /// The program's own dialogs: password change (menu ZmianaHasla).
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
                    // The stored password is compared in SQL against md5 of the new text. In the
                    // mismatch case the new text is still "Nowe1", but the stored hash is still
                    // that of "admin", so the query gives false.
                    Assert.Equal(zmienione, (bool)db.Scalar("SELECT pra_haslo = md5('" + nowe + "') FROM t_pracownicy WHERE pra_login = 'admin'"));
                }
            }
        }
    }
}
