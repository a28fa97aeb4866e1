// Device stand-in: the common part of a fiscal printer on a pseudo-terminal. It reads what the
// driver writes to its serial port, hands the bytes to the protocol (Posnet or Thermal), records
// every frame it receives (Ramki, and one line each in the log file) and writes the answers the
// driver's own parser reads. Nothing is printed; there is no fiscal memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace FiscalPrinterDevice
{
    public abstract class Drukarka : IDisposable
    {
        private readonly Pty pty;
        private readonly Thread watek;
        private readonly TextWriter log;
        private readonly List<string> ramki = new List<string>();

        public string PortName { get { return pty.PortName; } }

        /// <summary>Frames received so far, control characters written as \t, \r, \n or \xNN.</summary>
        public List<string> Ramki { get { lock (ramki) return new List<string>(ramki); } }

        protected Drukarka(string plikLogu)
        {
            pty = new Pty();
            if (!string.IsNullOrEmpty(plikLogu))
                log = TextWriter.Synchronized(new StreamWriter(plikLogu, true, new UTF8Encoding(false)) { AutoFlush = true });
            watek = new Thread(Czytaj) { IsBackground = true, Name = "drukarka " + PortName };
            watek.Start();
        }

        private void Czytaj()
        {
            byte[] bufor = new byte[4096];
            while (true)
            {
                int n = pty.Read(bufor);
                if (n <= 0)
                    return;
                for (int i = 0; i < n; ++i)
                    Odbierz(bufor[i]);
            }
        }

        /// <summary>One byte from the driver, in the order it was sent.</summary>
        protected abstract void Odbierz(byte b);

        protected void Odpowiedz(byte[] dane)
        {
            lock (pty) pty.Write(dane);
        }

        protected void Zapisz(string ramka)
        {
            string tekst = Widoczny(ramka);
            lock (ramki) ramki.Add(tekst);
            if (log != null)
                log.WriteLine(tekst);
        }

        public static string Widoczny(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\t') sb.Append("\\t");
                else if (c == '\r') sb.Append("\\r");
                else if (c == '\n') sb.Append("\\n");
                else if (c < ' ') sb.Append("\\x").Append(((int)c).ToString("X2"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public void Dispose()
        {
            pty.Dispose();
            if (log != null) log.Dispose();
        }
    }

    /// <summary>
    /// One receipt or invoice open on the device: its lines (value in grosze by VAT letter) and
    /// payments, as the device sums them when the transaction is closed.
    /// </summary>
    public class Transakcja
    {
        public bool Faktura;
        public List<KeyValuePair<char, long>> Linie = new List<KeyValuePair<char, long>>();
        public long Platnosci;

        public long Suma
        {
            get
            {
                long suma = 0;
                foreach (var l in Linie) suma += l.Value;
                return suma;
            }
        }
    }
}
