// Stand-in of the iKSORIS web service's JSON calls (/webservice/json/...): connection test, files of a
// category (PlikiWebService) and the company lookup by tax number (GUSWebService). Every body names the
// calling station; an unknown station is refused with status 1.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public partial class Serwer
    {
        private Odpowiedz Json(string usluga, JObject zapytanie)
        {
            var stanowisko = zapytanie["stanowisko"] as JObject;
            if (stanowisko == null || Dane.Stanowisko((string)stanowisko["identyfikator"]) == null)
                return Ok(Wynik(1, "Nieznane stanowisko"));
            switch (usluga)
            {
                case "pliki/polaczenieTest":
                    return Ok(Wynik(0, "OK"));
                case "pliki/pobierzPlikDane":
                    {
                        byte[] plik = Dane.Plik((string)zapytanie["kategoria"], (string)zapytanie["symbol"]);
                        if (plik == null)
                            return Ok(Wynik(1, "Nie znaleziono pliku"));
                        var odp = Wynik(0, "OK");
                        odp.Add("plik", Convert.ToBase64String(plik));
                        return Ok(odp);
                    }
                case "gus/wyszukaj":
                    {
                        string nip = new string(((string)zapytanie["nip"] ?? "").Where(char.IsDigit).ToArray());
                        var firma = Dane.Firmy.OfType<JObject>().FirstOrDefault(f => (string)f["nip"] == nip);
                        if (firma == null)
                            return Ok(Wynik(1, "Nie znaleziono podmiotu o numerze NIP " + nip));
                        var odp = Wynik(0, "OK");
                        odp.Add("dane", firma);
                        odp.Add("sid", Guid.NewGuid().ToString("N"));
                        return Ok(odp);
                    }
                default:
                    return Ok(Wynik(2, "Nieznana usługa " + usluga));
            }
        }

        private static JObject Wynik(int status, string komunikat)
        {
            return new JObject { { "wynik", new JObject { { "status", status }, { "komunikat", komunikat } } } };
        }
    }
}
