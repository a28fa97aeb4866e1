// Stand-in of the outside services: the data they keep, read from dane/dane.json (stations, companies,
// cards, tickets, partners, sign-in accounts) and dane/pliki/<category>/<symbol> (files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public class Dane
    {
        public string Folder;
        public JArray Stanowiska, Firmy, KartyPiu, Parking, Partnerzy, Konta;
        public HashSet<string> Cbdk;

        public static Dane Wczytaj(string folder)
        {
            var j = JObject.Parse(File.ReadAllText(Path.Combine(folder, "dane.json")));
            return new Dane
            {
                Folder = folder,
                Stanowiska = (JArray)j["stanowiska"],
                Firmy = (JArray)j["firmy"],
                KartyPiu = (JArray)j["kartyPiu"],
                Parking = (JArray)j["parking"],
                Partnerzy = (JArray)j["partnerzy"],
                Konta = (JArray)j["konta"],
                Cbdk = new HashSet<string>(j["cbdk"].Values<string>(), StringComparer.OrdinalIgnoreCase)
            };
        }

        public JObject Stanowisko(string identyfikator)
        {
            return Stanowiska.OfType<JObject>().FirstOrDefault(s => (string)s["identyfikator"] == identyfikator);
        }

        /// <summary>The file of a category, or null; names are taken as plain file names.</summary>
        public byte[] Plik(string kategoria, string symbol)
        {
            if (string.IsNullOrEmpty(kategoria) || string.IsNullOrEmpty(symbol)) return null;
            string sciezka = Path.Combine(Folder, "pliki", Path.GetFileName(kategoria), Path.GetFileName(symbol));
            return File.Exists(sciezka) ? File.ReadAllBytes(sciezka) : null;
        }

        /// <summary>The account whose login (bare, DOMENA\login or login@...) and password match, or null.</summary>
        public JObject Konto(string nazwa, string haslo)
        {
            if (nazwa == null) return null;
            string login = nazwa, domena = null;
            int i = nazwa.IndexOf('\\');
            if (i >= 0) { domena = nazwa.Substring(0, i); login = nazwa.Substring(i + 1); }
            else if ((i = nazwa.IndexOf('@')) >= 0) login = nazwa.Substring(0, i);
            return Konta.OfType<JObject>().FirstOrDefault(k =>
                string.Equals((string)k["login"], login, StringComparison.OrdinalIgnoreCase)
                && (domena == null || string.Equals((string)k["domena"], domena, StringComparison.OrdinalIgnoreCase))
                && (string)k["haslo"] == haslo);
        }
    }
}
