// Stand-in of the PIU benefit-kasa SOAP service (namespace iksoris.benefit.kasa, document/literal,
// wrapped): the partner (old proxy: login/haslo, new proxy: identyfikator/klucz) must be a kept partner,
// else a SOAP fault; seats blocked in a session make up its basket, which an order empties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public partial class Serwer
    {
        private static readonly XNamespace SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace KasaNs = "iksoris.benefit.kasa";
        private readonly Dictionary<string, List<string>> _Koszyki = new Dictionary<string, List<string>>();
        private int _Zamowienia;

        private Odpowiedz Soap(string tresc)
        {
            XElement op = XDocument.Parse(tresc).Root.Element(SoapNs + "Body").Elements().First();
            Func<string, string> arg = n => (string)op.Elements().FirstOrDefault(e => e.Name.LocalName == n);
            XElement kto = op.Elements().FirstOrDefault(e => e.Name.LocalName == "partner" || e.Name.LocalName == "autoryzacja");
            Func<string, string> pole = n => kto == null ? null : (string)kto.Elements().FirstOrDefault(e => e.Name.LocalName == n);
            JObject partner = Dane.Partnerzy.OfType<JObject>().FirstOrDefault(p =>
                (pole("login") != null && (string)p["login"] == pole("login") && (string)p["haslo"] == pole("haslo"))
                || (pole("identyfikator") != null && (string)p["identyfikator"] == pole("identyfikator") && (string)p["klucz"] == pole("klucz")));
            if (partner == null)
                return Fault("Błędne dane autoryzacji partnera");

            string sesja = arg("sesja") ?? "";
            var wynik = new List<object> { new XElement("wynik", new XElement("status", 0), new XElement("komunikat", "OK")) };
            lock (_Koszyki)
            {
                if (!_Koszyki.ContainsKey(sesja)) _Koszyki[sesja] = new List<string>();
                List<string> koszyk = _Koszyki[sesja];
                switch (op.Name.LocalName)
                {
                    case "polaczenieTest":
                        wynik.Add(new XElement("id_partnera", (int)partner["id"]));
                        wynik.Add(new XElement("dane_kontaktowe", (string)partner["dane_kontaktowe"]));
                        wynik.Add(new XElement("komunikat", "Połączenie poprawne"));
                        break;
                    case "miejsceNumerowaneZablokujDlaTerminu":
                        koszyk.Add(arg("id_terminu") + "/" + arg("id_miejsca"));
                        break;
                    case "miejsceNienumerowaneZablokujDlaTerminu":
                        koszyk.AddRange(op.Elements().Where(e => e.Name.LocalName == "miejsca").Select(e => arg("id_terminu") + "/-"));
                        break;
                    case "voucherSprawdz":
                        wynik.AddRange(op.Elements().Where(e => e.Name.LocalName == "kody").Select(e => new XElement("vouchery")));
                        break;
                    case "koszykWyczysc":
                        koszyk.Clear();
                        break;
                    case "koszykZrealizuj":
                        if (koszyk.Count == 0)
                            return Fault("Koszyk jest pusty");
                        koszyk.Clear();
                        wynik.Add(new XElement("identyfikator", "ZAM/" + (++_Zamowienia)));
                        wynik.Add(new XElement("identyfikator_zewnetrzny", sesja));
                        break;
                    default:
                        return Fault("Nieznana operacja " + op.Name.LocalName);
                }
            }
            var env = new XElement(SoapNs + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                new XElement(SoapNs + "Body", new XElement(KasaNs + (op.Name.LocalName + "Response"), wynik)));
            return new Odpowiedz { Typ = "text/xml; charset=utf-8", Tresc = env.ToString(SaveOptions.DisableFormatting) };
        }

        private static Odpowiedz Fault(string tekst)
        {
            var env = new XElement(SoapNs + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNs),
                new XElement(SoapNs + "Body", new XElement(SoapNs + "Fault",
                    new XElement("faultcode", "soap:Client"), new XElement("faultstring", tekst), new XElement("detail"))));
            return new Odpowiedz { Kod = 500, Typ = "text/xml; charset=utf-8", Tresc = env.ToString(SaveOptions.DisableFormatting) };
        }
    }
}
