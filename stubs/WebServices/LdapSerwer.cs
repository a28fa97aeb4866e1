// Stand-in of the LDAP / Active Directory sign-in: a TCP listener on 127.0.0.1 answering LDAPv3 simple
// binds (BER-encoded BindRequest -> BindResponse); a bind succeeds only for a kept account with its
// password (resultCode 0), any other gets invalidCredentials (49). Nothing else of LDAP is served.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebServices
{
    public class LdapSerwer : IDisposable
    {
        private readonly TcpListener _Listener;
        private readonly Dane _Dane;
        public int Port { get; private set; }

        public LdapSerwer(Dane dane, int port)
        {
            _Dane = dane;
            _Listener = new TcpListener(IPAddress.Loopback, port);
            _Listener.Start();
            Port = ((IPEndPoint)_Listener.LocalEndpoint).Port;
            new Thread(Nasluchuj) { IsBackground = true }.Start();
        }

        private void Nasluchuj()
        {
            while (true)
            {
                TcpClient klient;
                try { klient = _Listener.AcceptTcpClient(); }
                catch { return; }
                new Thread(() => Obsluz(klient)) { IsBackground = true }.Start();
            }
        }

        private void Obsluz(TcpClient klient)
        {
            using (klient)
            using (NetworkStream s = klient.GetStream())
            {
                try
                {
                    while (true)
                    {
                        byte[] wiadomosc = Ber.Czytaj(s, out byte tag);
                        // Where a real LDAP server such as Active Directory would answer a search,
                        // modify or other operation with its own response, this server closes the
                        // connection without a reply. The same happens when a message is not a
                        // SEQUENCE, or when it is any operation other than a bind.
                        if (tag != 0x30) return;
                        var czesci = Ber.Elementy(wiadomosc);
                        int idWiadomosci = (int)Ber.Liczba(czesci[0].Value);
                        if (czesci[1].Key != 0x60) return; // only BindRequest; UnbindRequest (0x42) ends
                        var bind = Ber.Elementy(czesci[1].Value);
                        string nazwa = Encoding.UTF8.GetString(bind[1].Value);
                        // Only a simple bind, with its password under context tag 0x80, gets a
                        // password here. A SASL bind leaves it null and is answered with
                        // invalidCredentials, whereas LDAPv3 servers such as Active Directory
                        // carry out SASL binds.
                        string haslo = bind[2].Key == 0x80 ? Encoding.UTF8.GetString(bind[2].Value) : null;
                        bool ok = haslo != null && _Dane.Konto(nazwa, haslo) != null;
                        byte[] odp = Ber.Sekwencja(0x30,
                            Ber.Element(0x02, Ber.LiczbaBajty(idWiadomosci)),
                            Ber.Sekwencja(0x61,
                                Ber.Element(0x0A, new[] { (byte)(ok ? 0 : 49) }),
                                Ber.Element(0x04, new byte[0]),
                                Ber.Element(0x04, Encoding.UTF8.GetBytes(ok ? "" : "80090308: LdapErr: DSID-0C09044E, comment: AcceptSecurityContext error, data 52e, v4563"))));
                        s.Write(odp, 0, odp.Length);
                    }
                }
                catch (IOException) { } // the client closed the connection
            }
        }

        public void Dispose()
        {
            _Listener.Stop();
        }
    }

    /// <summary>The few BER forms an LDAP bind uses (definite lengths only).</summary>
    public static class Ber
    {
        public static byte[] Czytaj(Stream s, out byte tag)
        {
            tag = Bajt(s);
            int dl = Bajt(s);
            if ((dl & 0x80) != 0)
            {
                int n = dl & 0x7F; dl = 0;
                for (int i = 0; i < n; i++) dl = (dl << 8) | Bajt(s);
            }
            byte[] b = new byte[dl];
            for (int o = 0; o < dl;)
            {
                int r = s.Read(b, o, dl - o);
                if (r <= 0) throw new EndOfStreamException();
                o += r;
            }
            return b;
        }

        private static byte Bajt(Stream s)
        {
            int b = s.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            return (byte)b;
        }

        public static List<KeyValuePair<byte, byte[]>> Elementy(byte[] dane)
        {
            var lista = new List<KeyValuePair<byte, byte[]>>();
            using (var ms = new MemoryStream(dane))
                while (ms.Position < ms.Length)
                {
                    byte[] b = Czytaj(ms, out byte tag);
                    lista.Add(new KeyValuePair<byte, byte[]>(tag, b));
                }
            return lista;
        }

        public static long Liczba(byte[] b)
        {
            long v = (b.Length > 0 && (b[0] & 0x80) != 0) ? -1 : 0;
            foreach (byte x in b) v = (v << 8) | x;
            return v;
        }

        public static byte[] LiczbaBajty(long v)
        {
            var b = new List<byte>();
            do { b.Insert(0, (byte)(v & 0xFF)); v >>= 8; } while (v != 0 && v != -1);
            if ((b[0] & 0x80) != 0 && v == 0) b.Insert(0, 0);
            return b.ToArray();
        }

        public static byte[] Element(byte tag, byte[] tresc)
        {
            var b = new List<byte> { tag };
            if (tresc.Length < 0x80) b.Add((byte)tresc.Length);
            else
            {
                byte[] d = LiczbaBajty(tresc.Length);
                if (d[0] == 0 && d.Length > 1) d = new List<byte>(d).GetRange(1, d.Length - 1).ToArray();
                b.Add((byte)(0x80 | d.Length)); b.AddRange(d);
            }
            b.AddRange(tresc);
            return b.ToArray();
        }

        public static byte[] Sekwencja(byte tag, params byte[][] elementy)
        {
            var b = new List<byte>();
            foreach (var e in elementy) b.AddRange(e);
            return Element(tag, b.ToArray());
        }
    }
}
