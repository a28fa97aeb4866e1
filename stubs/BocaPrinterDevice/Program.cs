// Device stand-in: a Boca ticket printer on the network, for BocaTicketPrinterETH. It listens on
// 127.0.0.1 (the port given, or a free one), appends every byte it receives to the log file and
// answers in the status bytes the driver reads: TICKET_ACK (6) after each ticket's print command
// (<p> or <q>) and X_ON (17, ready) to a status request <S1>. Nothing is printed.
//   mono BocaPrinterDevice.exe <log file> [port]
// The first line printed is the port it listens on.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BocaPrinterDevice
{
    public static class Program
    {
        private const byte TICKET_ACK = 6;
        private const byte X_ON = 17;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BocaPrinterDevice.exe <log file> [port]");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 0);
            listener.Start();
            Console.WriteLine(((IPEndPoint)listener.LocalEndpoint).Port);
            Console.Out.Flush();
            string log = args[0];
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient klient = listener.AcceptTcpClient();
                    new Thread(() => Obsluz(klient, log)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            while (Console.In.ReadLine() != null)
            {
            }
            listener.Stop();
            return 0;
        }

        private static readonly object plik = new object();

        private static void Obsluz(TcpClient klient, string log)
        {
            using (klient)
            {
                NetworkStream strumien = klient.GetStream();
                byte[] bufor = new byte[4096];
                string ogon = "";
                int n;
                try
                {
                    while ((n = strumien.Read(bufor, 0, bufor.Length)) > 0)
                    {
                        lock (plik)
                            using (var f = new FileStream(log, FileMode.Append))
                                f.Write(bufor, 0, n);
                        // Commands are looked for across reads: the last three characters are kept.
                        string tekst = ogon + Encoding.GetEncoding(28591).GetString(bufor, 0, n);
                        for (int i = 0; i + 3 <= tekst.Length; ++i)
                        {
                            string polecenie = tekst.Substring(i, 3);
                            if (i + 3 > ogon.Length && (polecenie == "<p>" || polecenie == "<q>"))
                                strumien.WriteByte(TICKET_ACK);
                            if (i + 4 <= tekst.Length && i + 4 > ogon.Length && tekst.Substring(i, 4) == "<S1>")
                                strumien.WriteByte(X_ON);
                        }
                        ogon = tekst.Length > 3 ? tekst.Substring(tekst.Length - 3) : tekst;
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
