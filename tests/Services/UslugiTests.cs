/*
 * Tests the program's clients for outside services against a local Serwer that is loaded from the
 * dane folder beside the test binaries. Program writes the adresy_serwera setting with an address
 * that is not expected to answer, followed by the server's address. It then adds workstation 901,
 * connects, reloads the configuration and makes that workstation current. Each test calls
 * PlikiWebService.checkAddress before using the GUS, file and API clients, and then asserts their
 * results and error messages. Sprzatnij resets the static workstation and web-service settings
 * afterwards. The SOAP and LDAP tests work differently: they point the proxies, or the LDAP
 * authorization row, at the server directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.Services.Protocols;
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.JSONWebService;
using AlraRel.iKSORIS.Common.OpenApi;
using AlraRel.iKSORIS.Common.OpenApi.Iksoris;
using AlraRel.iKSORIS.Common.PIU.BenefitKasa;
using WebServices;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// The program's clients of outside services, each against its stand-in (stubs/WebServices on a free loopback
    /// port, data from its dane folder); the address comes from the setting the program reads.
    /// </summary>
    [Collection("Database")]
    public class UslugiTests
    {
        /// <summary>
        /// The server exposes Adres for HTTP clients and LdapPort for directory sign-in; disposing
        /// it stops answering.
        /// </summary>
        private static Serwer Uruchom()
        {
            return new Serwer(Dane.Wczytaj(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dane")));
        }

        /// <summary>The program set up on a test database whose "adresy_serwera" names the stand-in, at a workstation the service knows.</summary>
        private static TestDatabase Program(Serwer serwer, string identyfikatorStanowiska = "KASA1-5c1e0a")
        {
            // Port 1 on loopback is listed first, so checkAddress has to pass over it and settle
            // on the second entry, as the first test asserts.
            var db = new TestDatabase();
            db.Execute("UPDATE t_ustawieniaparametry SET usp_wartosc = '[\"http://127.0.0.1:1\", \"" + serwer.Adres + "\"]' WHERE usp_symbol = 'adresy_serwera';" +
                "INSERT INTO t_stanowiska (stn_id, stn_nazwa, stn_symbol, stn_identyfikator, stn_idfirmy) VALUES (901, 'Kasa 1', 'KASA1', '" + identyfikatorStanowiska + "', 1)");
            // The connection is opened before InitConfig, so the configuration is read from the
            // updated settings. Wszystkie is cleared so the cached list is reloaded and includes
            // workstation 901.
            db.Connect();
            AppCore.InitConfig();
            Stanowisko.Wszystkie = null;
            Stanowisko.Aktualne = Stanowisko.GetDataById(901);
            return db;
        }

        private static void Sprzatnij()
        {
            // The private static backing field is set to null through reflection, so the next test
            // starts with no current workstation.
            typeof(Stanowisko).GetField("_Aktualne", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Stanowisko.Wszystkie = null;
            // Restores the web-service address and availability to their starting values, since
            // checkAddress changes the address during a test.
            Config.WebserviceAddress = string.Empty;
            Config.WebserviceAvailable = true;
        }

        [Fact]
        public void Web_service_found_from_the_setting_gives_company_data_by_tax_number_and_files()
        {
            using (var serwer = Uruchom())
            using (var db = Program(serwer))
                try
                {
                    // The lookup stores the answering address in Config.WebserviceAddress; every
                    // later call in the test runs after it.
                    Assert.True(PlikiWebService.checkAddress());
                    Assert.Equal(serwer.Adres, Config.WebserviceAddress);

                    // The tax number is given here with dashes; the other tests pass the same
                    // digits without them.
                    GUSResult firma = GUSWebService.Wyszukaj("526-025-02-74");
                    Assert.Equal("Teatr Miejski Sp. z o.o.", firma.nazwa);
                    Assert.Equal("012345678", firma.regon);
                    Assert.Equal("00-001", firma.adres.kod);
                    Assert.Equal("ul. Główna", firma.adres.ulica);
                    Assert.NotEmpty(GUSWebService.SID);

                    // An unknown tax number raises iKsorisException, with the number repeated in
                    // the user message.
                    var brak = Assert.Throws<iKsorisException>(() => GUSWebService.Wyszukaj("1111111111"));
                    Assert.Equal("Nie znaleziono podmiotu o numerze NIP 1111111111", brak.UserMessage);

                    Assert.StartsWith("Logo biletu", Encoding.UTF8.GetString(PlikiWebService.pobierzPlik("BILETY", "logo.txt")));
                    // A missing file yields null rather than an exception.
                    Assert.Null(PlikiWebService.pobierzPlik("BILETY", "brak.txt"));
                }
                finally { Sprzatnij(); }
        }

        [Fact]
        public void Web_service_refuses_an_unknown_workstation_and_an_unanswered_address_is_not_taken()
        {
            using (var serwer = Uruchom())
            using (var db = Program(serwer, "obce-stanowisko"))
                try
                {
                    Assert.True(PlikiWebService.checkAddress());
                    // The address check still succeeds for an unknown workstation; the refusal
                    // only comes with the lookup itself.
                    var e = Assert.Throws<iKsorisException>(() => GUSWebService.Wyszukaj("5260250274"));
                    Assert.Equal("Nieznane stanowisko", e.UserMessage);

                    // The server is stopped mid-test. After that the address check fails and
                    // Wyszukaj returns null instead of throwing.
                    serwer.Dispose();
                    Assert.False(PlikiWebService.checkAddress());
                    Assert.Null(GUSWebService.Wyszukaj("5260250274"));
                }
                finally { Sprzatnij(); }
        }

        [Fact]
        public void Api_client_with_the_station_token_reads_a_card_a_parking_ticket_and_a_lock()
        {
            using (var serwer = Uruchom())
            using (var db = Program(serwer))
                try
                {
                    Assert.True(PlikiWebService.checkAddress());
                    // The shared instance is taken only after checkAddress has set the address,
                    // and it carries the current workstation's token.
                    ApiClient api = ApiClient.Instance;

                    var karta = api.PiuCardGet(1, "1001");
                    Assert.Equal("Karta Dużej Rodziny", karta.card.name);
                    Assert.True(karta.card.pin_required);
                    Assert.Equal(3, karta.category.id);
                    // Assert.Single returns the one element, so this checks there is exactly one
                    // entrance and that it has 4 available.
                    Assert.Equal(4, Assert.Single(karta.entrances).available);
                    Assert.Equal(37, Assert.Single(karta.discounts).percent);
                    // A discount given as a percent carries no amount.
                    Assert.Null(karta.discounts[0].amount);
                    Assert.Equal("1001", api.PiuCardGetByCode(1, "KOD-1001").card.number);
                    // A correct PIN returns without error. A wrong one raises ApiException, while
                    // a missing card raises iKsorisException instead.
                    api.PiuCardPinVerify(1, "1001", "1234");
                    Assert.Equal("Błędny PIN", Assert.Throws<ApiException>(() => api.PiuCardPinVerify(1, "1001", "0000")).Message);
                    Assert.Equal("Nie znaleziono karty 9999", Assert.Throws<iKsorisException>(() => api.PiuCardGet(1, "9999")).UserMessage);

                    var bilet = api.ParkingTicketInfo(1, "2000000000012", ParkingIdentificatorType.KODKRESKOWY);
                    Assert.Equal("P-0001", bilet.identifier);
                    Assert.Equal(new DateTime(2024, 3, 7, 9, 15, 0), bilet.entry_time);
                    // ParkingActionAsync returns a task; .Result blocks until the action ends,
                    // after which the ticket has an exit time.
                    Assert.NotNull(api.ParkingActionAsync(1, 1, "P-0001", ParkingIdentificatorType.NUMER).Result.exit_time);

                    // A lock can be found by an identity number or by first and last name; a
                    // person not in the data is reported as not locked.
                    Assert.True(api.CheckCBDKLock(DateTime.Today, "85010112345"));
                    Assert.True(api.CheckCBDKLock(DateTime.Today, "Jan", "Kowalski"));
                    Assert.False(api.CheckCBDKLock(DateTime.Today, "Anna", "Nowak"));

                    // a workstation the service does not know gets no token
                    var obcy = new ApiClient(serwer.Adres + "/api/iksoris/v1", "obce-stanowisko");
                    Assert.Equal("Blad autoryzacji", Assert.Throws<iKsorisException>(() => obcy.PiuCardGet(1, "1001")).UserMessage);
                }
                finally { Sprzatnij(); }
        }

        [Fact]
        public void Benefit_kasa_soap_proxies_test_the_partner_and_place_an_order()
        {
            // No database is needed here: the SOAP proxies only need their Url changed.
            using (var serwer = Uruchom())
            {
                // the proxies' addresses are constants of the code (a private and a placeholder host): pointed here
                var stary = new AlraRel.iKSORIS.Common.PIU.BenefitKasa.Old.benefitkasa { Url = serwer.Adres + "/webservice/proxy/benefitkasa/" };
                var partner = new AlraRel.iKSORIS.Common.PIU.BenefitKasa.Old.Partner { login = "kasa", haslo = "kasa" };
                // The old proxy authenticates with login and haslo and returns the partner id and
                // details through out parameters.
                Assert.NotNull(stary.polaczenieTest(partner, out int idPartnera, out string dane, out string komunikat));
                Assert.Equal(12, idPartnera);
                Assert.Equal("Biuro partnera, tel. 22 000 00 00", dane);

                // A seat is blocked for session s1 first, so the following realization has
                // something to order. The second realization of the same session then meets an
                // empty basket.
                stary.miejsceNumerowaneZablokujDlaTerminu(partner, "s1", 5, 1, 17, 2, 3, 1);
                Assert.NotNull(stary.koszykZrealizuj(partner, "s1", "Jan", "Kowalski", "jan@example.com", "600000000", true, false, false,
                    new MiejsceZKodamiVoucherow[0], out string identyfikator, out string zewnetrzny));
                Assert.Equal("ZAM/1", identyfikator);
                Assert.Equal("Koszyk jest pusty", Assert.Throws<SoapException>(() => stary.koszykZrealizuj(partner, "s1", "Jan", "Kowalski", "", "", false, false, false,
                    new MiejsceZKodamiVoucherow[0], out identyfikator, out zewnetrzny)).Message);

                // The new proxy takes an Autoryzacja of identyfikator and klucz; a wrong key makes
                // the server answer with a SOAP fault.
                var nowy = new AlraRel.iKSORIS.Common.PIU.BenefitKasa.New.benefitkasa { Url = serwer.Adres + "/benefit/kasa" };
                nowy.polaczenieTest(new AlraRel.iKSORIS.Common.PIU.BenefitKasa.New.Autoryzacja { identyfikator = "kasa", klucz = "kasa" }, out idPartnera, out dane, out komunikat);
                Assert.Equal(12, idPartnera);
                var e = Assert.Throws<SoapException>(() => nowy.polaczenieTest(
                    new AlraRel.iKSORIS.Common.PIU.BenefitKasa.New.Autoryzacja { identyfikator = "kasa", klucz = "zly" }, out idPartnera, out dane, out komunikat));
                Assert.Equal("Błędne dane autoryzacji partnera", e.Message);
            }
        }

        /// <summary>
        /// A null expected error means the sign-in must succeed.
        /// </summary>
        [Theory]
        [InlineData("admin", "admin", null)]
        [InlineData("admin", "zle", "Błąd logowania : The supplied credential is invalid.")]
        public void Ldap_sign_in_of_an_employee_checks_the_password_with_the_directory(string login, string haslo, string blad)
        {
            using (var serwer = Uruchom())
            using (var db = new TestDatabase())
            {
                // Moves the LDAP authorization from its default port 3890 to the server's port and
                // links the admin employee to that authorization.
                db.Execute("UPDATE t_pracownicyautoryzacje SET pau_ustawienia = replace(pau_ustawienia, '127.0.0.1:3890', '127.0.0.1:" + serwer.LdapPort + "') WHERE pau_nazwa = 'LDAP';" +
                    "UPDATE t_pracownicy SET pra_idautoryzacji = (SELECT pau_id FROM t_pracownicyautoryzacje WHERE pau_nazwa = 'LDAP') WHERE pra_login = 'admin'");
                db.Connect();
                if (blad == null)
                {
                    Pracownik.LoginUser(login, haslo, null);
                    Assert.True(Pracownik.Zalogowany.IsZalogowany);
                    Assert.Equal("admin", Pracownik.Zalogowany.Login);
                    // After the LDAP sign-in, the logged-in employee's authorization type id is 2.
                    Assert.Equal(2, Pracownik.Zalogowany.Autoryzacja.Typ.Id);
                }
                else
                {
                    Assert.Equal(blad, Assert.Throws<iKsorisException>(() => Pracownik.LoginUser(login, haslo, null)).UserMessage);
                    // A rejected password leaves no employee signed in.
                    Assert.False(Pracownik.Zalogowany.IsZalogowany);
                }
            }
        }
    }
}
