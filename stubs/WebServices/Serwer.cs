// Stand-in of the outside services 005 talks to: an HttpListener on 127.0.0.1 answering the iKSORIS
// web service (JSON under /webservice/json, REST API under /api/iksoris/v1 with station JWTs) and the
// benefit-kasa SOAP service (any text/xml POST) and the Microsoft sign-in token endpoint (OAuth.cs); it
// also starts the LDAP sign-in stand-in.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace WebServices
{
    public partial class Serwer : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();
        private readonly LdapSerwer _Ldap;
        private readonly byte[] _KluczJwt = Guid.NewGuid().ToByteArray();
        public Dane Dane { get; private set; }
        public string Adres { get; private set; }
        public int LdapPort { get { return _Ldap.Port; } }

        /// <summary>Port 0 takes a free loopback port.</summary>
        public Serwer(Dane dane, int port = 0, int ldapPort = 0)
        {
            Dane = dane;
            if (port == 0) port = WolnyPort();
            Adres = "http://127.0.0.1:" + port;
            _Listener.Prefixes.Add(Adres + "/");
            _Listener.Start();
            new Thread(Nasluchuj) { IsBackground = true }.Start();
            _Ldap = new LdapSerwer(dane, ldapPort);
        }

        public static int WolnyPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Nasluchuj()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _Listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Obsluz(ctx));
            }
        }

        private void Obsluz(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string tresc;
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) tresc = r.ReadToEnd();
            string sciezka = req.Url.AbsolutePath.TrimEnd('/');
            Odpowiedz odp;
            try
            {
                if (req.HttpMethod == "POST" && (req.ContentType ?? "").Contains("xml"))
                    odp = Soap(tresc);
                else if (sciezka.StartsWith("/webservice/json/"))
                    odp = Json(sciezka.Substring("/webservice/json/".Length), JObject.Parse(tresc));
                else if (req.HttpMethod == "POST" && Regex.IsMatch(sciezka, "^/[^/]+/oauth2/v2.0/token$"))
                    odp = OAuth(Uri.UnescapeDataString(sciezka.Split('/')[1]), tresc);
                else if (sciezka.StartsWith("/api/iksoris/v1/"))
                    odp = Api(req, sciezka.Substring("/api/iksoris/v1".Length), tresc);
                else
                    odp = Blad(404, "Nie ma takiej usługi: " + sciezka);
            }
            catch (Exception e)
            {
                odp = Blad(400, e.Message);
            }
            byte[] dane = Encoding.UTF8.GetBytes(odp.Tresc);
            ctx.Response.StatusCode = odp.Kod;
            ctx.Response.ContentType = odp.Typ;
            ctx.Response.ContentLength64 = dane.Length;
            ctx.Response.OutputStream.Write(dane, 0, dane.Length);
            ctx.Response.Close();
        }

        private class Odpowiedz
        {
            public int Kod = 200;
            public string Typ = "application/json; charset=utf-8";
            public string Tresc;
        }

        private static Odpowiedz Ok(JToken json)
        {
            return new Odpowiedz { Tresc = json.ToString() };
        }

        /// <summary>The API's error body (read by the client as ModelApiException).</summary>
        private static Odpowiedz Blad(int kod, string tytul)
        {
            return new Odpowiedz { Kod = kod, Tresc = new JObject { { "code", kod.ToString() }, { "http_code", kod.ToString() }, { "title", tytul } }.ToString() };
        }

        public void Dispose()
        {
            _Listener.Close();
            _Ldap.Dispose();
        }
    }
}
