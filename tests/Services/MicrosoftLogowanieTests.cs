/*
 * Starts a local sign-in service from the output folder's "dane" files, points the Microsoft
 * authorization settings at its address and links the admin employee to that authorization. A
 * WinForms timer waits for the sign-in window, fills in the login and password, and clicks the
 * sign-in button. With a wrong password, Autoryzuj must throw a user-facing error. Otherwise the
 * returned ids log the employee in, one log row is written, and a second Autoryzuj returns the
 * same id without opening the window.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Pracownicy;
using AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje.Klient;
using WebServices;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// Microsoft sign-in of an employee: the sign-in window of the MSAL stand-in is filled in as a user does, the token
    /// comes from the stand-in sign-in service named by the redirect URI setting, and the employee logs in with its id.
    /// </summary>
    [Collection("WinForms")]
    public class MicrosoftLogowanieTests
    {
        [Theory]
        [InlineData("admin", "admin", null)]
        [InlineData("admin", "zle", "Błąd logowania")]
        public void Microsoft_sign_in_gives_the_account_id_the_employee_logs_in_with(string login, string haslo, string blad)
        {
            using (var serwer = new Serwer(Dane.Wczytaj(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dane"))))
            using (var db = new TestDatabase())
            using (var okno = new Timer { Interval = 50 })
            {
                // The stored settings of authorization type 3 hold a fixed local address, which is
                // replaced with the server's real one; admin is then linked to the authorization
                // named 'Microsoft'.
                db.Execute("UPDATE t_pracownicyautoryzacjetypy SET pat_ustawienia = replace(pat_ustawienia, 'http://127.0.0.1:8018', '" + serwer.Adres + "') WHERE pat_id = 3;" +
                    "UPDATE t_pracownicy SET pra_idautoryzacji = (SELECT pau_id FROM t_pracownicyautoryzacje WHERE pau_nazwa = 'Microsoft') WHERE pra_login = 'admin'");
                // Connects only after the updates, so the settings read through Autoryzacja
                // already hold the new address.
                db.Connect();
                int idAutoryzacji = Convert.ToInt32(db.Scalar("SELECT pra_idautoryzacji FROM t_pracownicy WHERE pra_login = 'admin'"));
                var klient = new PracownikAutoryzacjaClientMSOauth(Autoryzacja.GetDataById(idAutoryzacji));
                string tytul = null;
                okno.Tick += (s, e) =>
                {
                    // The tick does nothing until the window exists; the timer is stopped first so
                    // the form is filled only once.
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Name == "SignInWindow");
                    if (f == null) return;
                    okno.Stop();
                    tytul = f.Text;
                    f.Controls.Find("textLogin", true)[0].Text = login;
                    f.Controls.Find("textHaslo", true)[0].Text = haslo;
                    ((Button)f.Controls.Find("buttonZaloguj", true)[0]).PerformClick();
                };
                okno.Start();

                if (blad != null)
                {
                    // The wrong password path returns early, skipping the login checks.
                    var e = Assert.Throws<iKsorisException>(() => klient.Autoryzuj().GetAwaiter().GetResult());
                    Assert.Equal(blad, e.UserMessage);
                    Assert.Contains("Błędny login lub hasło konta", e.DeveloperMessage);
                    return;
                }
                OAuthAuthorizationData dane = klient.Autoryzuj().GetAwaiter().GetResult();
                // A title that was captured shows the window really opened, and the title names
                // the account domain.
                Assert.Equal("Logowanie - konto Microsoft (firma.local)", tytul);
                Assert.Equal("7a1c3f52-0d6b-4bde-9a57-2f3d8e1b6c40", dane.PrimaryUserId);
                Assert.Equal("admin@firma.local", dane.SecondaryUserId);
                Assert.True(dane.Expiration > DateTime.Now);

                Pracownik.LoginUserExternal(login, dane.PrimaryUserId, null);
                Assert.True(Pracownik.Zalogowany.IsZalogowany);
                // Type 3 is the authorization type whose settings were redirected above.
                Assert.Equal(3, Pracownik.Zalogowany.Autoryzacja.IdTypu);
                // count(*) comes back as a long, hence 1L: exactly one log row ends with the
                // account id.
                Assert.Equal(1L, db.Scalar("SELECT count(*) FROM t_logi WHERE log_opis LIKE '%identyfikator 7a1c3f52-0d6b-4bde-9a57-2f3d8e1b6c40'"));

                // signed in once: the next sign-in is silent, until the employee logs out
                tytul = null;
                okno.Start();
                // The timer runs again, but tytul stays null, so this sign-in returned the id
                // without showing the window.
                Assert.Equal(dane.PrimaryUserId, klient.Autoryzuj().GetAwaiter().GetResult().PrimaryUserId);
                Assert.Null(tytul);
                okno.Stop();
                Pracownik.Zalogowany.Logout();
            }
        }
    }
}
