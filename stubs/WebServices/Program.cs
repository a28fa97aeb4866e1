// Stand-in of the outside services 005 talks to: starts the HTTP stand-in (iKSORIS web service JSON
// and REST API, benefit-kasa SOAP, Microsoft sign-in token endpoint) and the LDAP sign-in stand-in on loopback.
// Usage: mono WebServices.exe [httpPort=8018] [ldapPort=3890] [dataFolder=dane]
using System;
using System.IO;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8018;
            int ldapPort = args.Length > 1 ? int.Parse(args[1]) : 3890;
            string folder = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dane");
            using (var serwer = new Serwer(Dane.Wczytaj(folder), port, ldapPort))
            {
                Console.WriteLine("HTTP: " + serwer.Adres + "  LDAP: 127.0.0.1:" + serwer.LdapPort + "  (Ctrl-C ends)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
