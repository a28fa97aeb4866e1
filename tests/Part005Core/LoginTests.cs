/*
 * Drives Pracownik's sign-in, sign-out and password change against a fresh seeded database per
 * test, checking the employee held in Pracownik.Zalogowany and the rows written to t_logi. Each
 * test creates a TestDatabase, changes any rows it needs, then calls Connect, which points the
 * program at that database and resets Zalogowany, and only then calls LoginUser or
 * LoginUserExternal.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in this collection run one at a time, because each replaces the program's static
    /// configuration and database instance.
    /// </summary>
    [Collection("Database")]
    public class LoginTests
    {
        [Fact]
        public void AcceptedLoginLoadsEmployeeAndRights()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                Pracownik p = Pracownik.LoginUser("admin", "admin", null);

                // LoginUser both returns the employee and stores that same object as the signed-in
                // one.
                Assert.Same(Pracownik.Zalogowany, p);
                Assert.True(Pracownik.Zalogowany.IsZalogowany);
                Assert.Equal("admin", Pracownik.Zalogowany.Login);
                // The seeded admin's sign-in method is expected to have its password policy on,
                // and the right opcje/zmiana-hasla granted while an unlisted one is not.
                Assert.True(Pracownik.Zalogowany.Autoryzacja.Typ.PolitykaHasel);
                Assert.True(Pracownik.Zalogowany.HasUprawnienie("opcje", "zmiana-hasla"));
                Assert.False(Pracownik.Zalogowany.HasUprawnienie("opcje", "brak"));
                // A successful login writes exactly one log row whose description starts with
                // Logowanie.
                Assert.Equal(1L, db.Scalar("SELECT count(*) FROM t_logi WHERE log_opis LIKE 'Logowanie%'"));
            }
        }

        /// <summary>
        /// One case is a known login with a wrong password, the other an unknown login; both must
        /// end with the same user message.
        /// </summary>
        [Theory]
        [InlineData("admin", "zle")]
        [InlineData("nikt", "admin")]
        public void WrongPasswordOrLoginIsRefused(string login, string haslo)
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                var e = Assert.Throws<iKsorisException>(() => Pracownik.LoginUser(login, haslo, null));

                Assert.Equal("Błędny login lub hasło", e.UserMessage);
                Assert.False(Pracownik.Zalogowany.IsZalogowany);
                // A refused login writes no log row of any kind.
                Assert.Equal(0L, db.Scalar("SELECT count(*) FROM t_logi"));
            }
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                Pracownik.LoginUser("admin", "admin", null);

                Pracownik.Zalogowany.Logout();

                Assert.False(Pracownik.Zalogowany.IsZalogowany);
                // The sign-out row is counted only when it carries employee id 1, the admin logged
                // in above.
                Assert.Equal(1L, db.Scalar("SELECT count(*) FROM t_logi WHERE log_opis LIKE 'Wylogowanie%' AND log_idpracownika = 1"));
            }
        }

        [Fact]
        public void PasswordChangeNeedsTheCurrentPassword()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                Pracownik.LoginUser("admin", "admin", null);

                // The rejected attempt leaves the password unchanged, which is why the next change
                // with the real current password succeeds.
                var e = Assert.Throws<iKsorisException>(() => Pracownik.Zalogowany.ZmienHaslo("zle", "Nowe1"));
                Assert.Equal("Błędne dotychczasowe hasło", e.UserMessage);
                Pracownik.Zalogowany.ZmienHaslo("admin", "Nowe1");
                // Logging out makes the next two calls fresh sign-ins: the old password must now
                // fail and the new one succeed.
                Pracownik.Zalogowany.Logout();

                Assert.Throws<iKsorisException>(() => Pracownik.LoginUser("admin", "admin", null));
                Assert.True(Pracownik.LoginUser("admin", "Nowe1", null).IsZalogowany);
            }
        }

        [Fact]
        public void EmployeeWithoutSignInMethodChangesPasswordUnderTheLocalOne()
        {
            using (var db = new TestDatabase())
            {
                // The sign-in method is cleared before Connect, which resets the cached employee
                // list so the program reads the changed row; the password change is then expected
                // to work without a method.
                db.Execute("UPDATE t_pracownicy SET pra_idautoryzacji = NULL");
                db.Connect();
                Pracownik.LoginUser("admin", "admin", null);

                Pracownik.Zalogowany.ZmienHaslo("admin", "Nowe1");
                Pracownik.Zalogowany.Logout();

                Assert.True(Pracownik.LoginUser("admin", "Nowe1", null).IsZalogowany);
            }
        }

        [Fact]
        public void TwoFactorAppliesOnlyToTheModulesListedForTheSignInMethod()
        {
            using (var db = new TestDatabase())
            {
                // Double authentication is switched on for every sign-in method, but listed only
                // for module 1.
                db.Execute("UPDATE t_pracownicyautoryzacje SET pau_podwojnaautoryzacja = 1, pau_podwojnaautoryzacja_moduly = '{1}'");
                db.Connect();
                Pracownik.LoginUser("admin", "admin", null);

                // Connect set the current module to Config.Moduly.RAPORTY, which is not in the set
                // {1}, so no second factor is required.
                Assert.False(Pracownik.Zalogowany.KoniecznaPodwojnaAutentykacja());
            }
        }

        [Fact]
        public void ExternalSignInLogsInTheEmployeeByLogin()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                // The employee is found by login; an unknown login throws even with the same
                // account id.
                Assert.True(Pracownik.LoginUserExternal("admin", "id-konta", null).IsZalogowany);
                Assert.Throws<iKsorisException>(() => Pracownik.LoginUserExternal("nikt", "id-konta", null));
            }
        }
    }
}
