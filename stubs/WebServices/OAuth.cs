// Stand-in of the Microsoft sign-in service: the OAuth 2.0 token endpoint ({tenant}/oauth2/v2.0/token)
// with the password grant, as the MSAL stand-in asks it; a kept account gets an access token (JWT with
// oid and upn, one hour), any other an invalid_grant error.
using System;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public partial class Serwer
    {
        private Odpowiedz OAuth(string tenant, string tresc)
        {
            NameValueCollection f = HttpUtility.ParseQueryString(tresc);
            if (f["grant_type"] != "password")
                return OAuthBlad("unsupported_grant_type", "Obsługiwane jest tylko logowanie hasłem");
            JObject konto = Dane.Konto(f["username"], f["password"]);
            if (konto == null)
                return OAuthBlad("invalid_grant", "Błędny login lub hasło konta");
            long teraz = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var dane = new JObject
            {
                { "aud", f["client_id"] }, { "tid", tenant }, { "oid", konto["oid"] }, { "upn", konto["upn"] },
                { "scp", f["scope"] }, { "iat", teraz }, { "exp", teraz + 3600 }
            };
            return Ok(new JObject { { "token_type", "Bearer" }, { "scope", f["scope"] }, { "expires_in", 3600 }, { "access_token", Jwt(dane) } });
        }

        private static Odpowiedz OAuthBlad(string blad, string opis)
        {
            return new Odpowiedz { Kod = 400, Tresc = new JObject { { "error", blad }, { "error_description", opis } }.ToString() };
        }
    }
}
