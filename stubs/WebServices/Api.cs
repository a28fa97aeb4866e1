// Stand-in of the iKSORIS REST API (/api/iksoris/v1): a station gets a JWT (HS256, one hour) from
// POST /station/auth with its identifier as X-API-Key and its symbol; the other routes take that token
// as a bearer and answer from the kept parking tickets, PIU cards and CBDK locks.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public partial class Serwer
    {
        private Odpowiedz Api(HttpListenerRequest req, string sciezka, string tresc)
        {
            JObject body = string.IsNullOrWhiteSpace(tresc) ? new JObject() : JObject.Parse(tresc);
            if (req.HttpMethod == "POST" && sciezka == "/station/auth")
            {
                var stn = Dane.Stanowisko(req.Headers["X-API-Key"]);
                if (stn == null || !string.Equals((string)stn["symbol"], (string)body["symbol"], StringComparison.OrdinalIgnoreCase))
                    return Blad(401, "Nieznane stanowisko");
                return Ok(new JObject { { "access_token", Token((string)stn["symbol"]) }, { "token_type", "Bearer" } });
            }
            string auth = req.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ") || !TokenWazny(auth.Substring(7)))
                return Blad(401, "Brak autoryzacji stanowiska");

            Match m;
            if ((m = Regex.Match(sciezka, @"^/parking/(\d+)/ticket(?:/(\d+))?$")).Success)
            {
                var parking = Dane.Parking.OfType<JObject>().FirstOrDefault(p => (int)p["id"] == int.Parse(m.Groups[1].Value));
                string pole = req.QueryString["identifiertype"] == "barcode" ? "barcode" : "identifier";
                var bilet = parking?["bilety"].OfType<JObject>().FirstOrDefault(b => (string)b[pole] == req.QueryString["identifier"]);
                if (bilet == null)
                    return Blad(404, "Nie znaleziono biletu parkingowego");
                if (req.HttpMethod == "POST")
                    // an action on the ticket is the barrier letting the car out: the exit time is kept
                    lock (bilet) bilet["exit_time"] = DateTime.Now.ToString("s");
                return Ok(bilet);
            }
            if ((m = Regex.Match(sciezka, @"^/piucard/(\d+)/(cards|codes)/([^/]+)(/pin)?$")).Success)
            {
                string pole = m.Groups[2].Value == "cards" ? "numer" : "kod";
                string numer = Uri.UnescapeDataString(m.Groups[3].Value);
                var karta = Dane.KartyPiu.OfType<JObject>().FirstOrDefault(k =>
                    (int)k["usluga"] == int.Parse(m.Groups[1].Value) && (string)k[pole] == numer);
                if (karta == null)
                    return Blad(404, "Nie znaleziono karty " + numer);
                if (m.Groups[4].Success)
                    return (string)karta["pin"] == (string)body["pin"] ? Ok(new JObject()) : Blad(403, "Błędny PIN");
                return Ok(new JObject
                {
                    { "card", new JObject { { "number", karta["numer"] }, { "name", karta["nazwa"] }, { "pin_required", !string.IsNullOrEmpty((string)karta["pin"]) } } },
                    { "category", karta["kategoria"] },
                    { "entrances", karta["wejscia"] },
                    { "discounts", karta["znizki"] },
                    { "additional_data", karta["dane"] }
                });
            }
            if (req.HttpMethod == "POST" && sciezka == "/cbdk/export/lockCheck")
                return Ok(new JObject { { "hasLock", Dane.Cbdk.Contains((string)body["criteria"] ?? "") } });
            return Blad(404, "Nie ma takiej ścieżki: " + sciezka);
        }

        private string Token(string symbol)
        {
            long teraz = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return Jwt(new JObject { { "sub", symbol }, { "iat", teraz }, { "exp", teraz + 3600 } });
        }

        private string Jwt(JObject dane)
        {
            string naglowek = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string tresc = B64(Encoding.UTF8.GetBytes(dane.ToString(Newtonsoft.Json.Formatting.None)));
            return naglowek + "." + tresc + "." + Podpis(naglowek + "." + tresc);
        }

        private bool TokenWazny(string token)
        {
            string[] cz = token.Split('.');
            if (cz.Length != 3 || cz[2] != Podpis(cz[0] + "." + cz[1])) return false;
            string json = Encoding.UTF8.GetString(Convert.FromBase64String(cz[1].Replace('-', '+').Replace('_', '/').PadRight((cz[1].Length + 3) / 4 * 4, '=')));
            return (long)JObject.Parse(json)["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private string Podpis(string tekst)
        {
            using (var h = new HMACSHA256(_KluczJwt)) return B64(h.ComputeHash(Encoding.UTF8.GetBytes(tekst)));
        }

        private static string B64(byte[] b)
        {
            return Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
