// Device stand-in: a fiscal printer speaking the Posnet protocol as PosnetFiscalPrinter and
// PosnetOnlineFiscalPrinter write and read it: frames STX id TAB (nnvalue TAB)* # CRC ETX, the
// CRC-16/CCITT (initial value 0) over id and fields in upper-case hex. Each frame is answered
// with a frame of the same id, carrying the fields the driver reads (for example "sid" gives nm
// and vr) or "?number" for an error. The device keeps one transaction at a time and checks what
// a device checks: the checksum, the transaction state, the VAT rate, and that the total sent at
// the end equals the sum of the lines. Set Klawisz, and the next command waits that many ms for a
// key press (as after a paper change): "!sdev" answers at once with ds2 until the answer is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace FiscalPrinterDevice
{
    public class PosnetDrukarka : Drukarka
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;

        // VAT rates A..G in percent: 100 = exempt, 101 = inactive (as vatget reports them).
        private readonly decimal[] stawki = { 23, 8, 5, 0, 100, 101, 101 };
        private readonly List<byte> ramka = new List<byte>();
        private bool wRamce;
        private Transakcja transakcja;
        private volatile bool czekaNaKlawisz;

        /// <summary>Milliseconds the next command (not a "!" one) waits for a key press; 0 = none.</summary>
        public int Klawisz { get; set; }

        public string Model { get; set; }
        public string Wersja { get; set; }
        /// <summary>Code page the device reports in pccfgget: 0 = Windows-1250, 1 = ISO-8859-2, 2 = Mazovia.</summary>
        public int StronaKodowa { get; set; }
        /// <summary>Paper width reported in prnwidthget: 0 = 56 characters a line, 1 = 40.</summary>
        public int Szerokosc { get; set; }

        public PosnetDrukarka(string plikLogu) : base(plikLogu)
        {
            Model = "Thermal HS";
            Wersja = "1.01";
            StronaKodowa = 0;
            Szerokosc = 1;
        }

        private Encoding Kodowanie
        {
            get
            {
                if (StronaKodowa == 2) return Mazovia.Instance;
                return Encoding.GetEncoding(StronaKodowa == 1 ? 28592 : 1250);
            }
        }

        protected override void Odbierz(byte b)
        {
            if (b == STX)
            {
                ramka.Clear();
                wRamce = true;
            }
            else if (b == ETX && wRamce)
            {
                wRamce = false;
                Obsluz(ramka.ToArray());
            }
            else if (wRamce)
            {
                ramka.Add(b);
            }
        }

        private void Obsluz(byte[] bajty)
        {
            string tekst = Kodowanie.GetString(bajty);
            Zapisz(tekst);
            int hash = tekst.LastIndexOf('#');
            int tab = tekst.IndexOf('\t');
            if (hash < 0 || tab < 0 || tab > hash)
            {
                Wyslij("ERR", 15, null);
                return;
            }
            string id = tekst.Substring(0, tab);
            byte[] dane = new byte[Kodowanie.GetByteCount(tekst.Substring(0, hash))];
            Array.Copy(bajty, dane, dane.Length);
            int crc;
            if (!int.TryParse(tekst.Substring(hash + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out crc) || crc != Crc(dane))
            {
                Wyslij(id, 5, null);
                return;
            }
            var pola = new Dictionary<string, string>();
            foreach (string pole in tekst.Substring(tab + 1, hash - tab - 1).Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (pole.Length >= 2 && !pola.ContainsKey(pole.Substring(0, 2)))
                    pola[pole.Substring(0, 2)] = pole.Substring(2);
            }
            var odp = new List<string>();
            int blad = Wykonaj(id, pola, odp);
            if (Klawisz > 0 && !id.StartsWith("!"))
            {
                int ms = Klawisz;
                Klawisz = 0;
                czekaNaKlawisz = true;
                new Thread(() => { Thread.Sleep(ms); czekaNaKlawisz = false; Wyslij(id, blad, odp); }) { IsBackground = true }.Start();
                return;
            }
            // Commands run at once ("!sdev") are answered under their plain name ("sdev").
            Wyslij(id.TrimStart('!'), blad, odp);
        }

        /// <summary>Carries out one command; returns 0 or the device error number.</summary>
        private int Wykonaj(string id, Dictionary<string, string> pola, List<string> odp)
        {
            switch (id)
            {
                case "scomm":
                case "rtcset":
                case "opendrwr":
                case "ftrcfg":
                case "dailyrep":
                case "monthlyrep":
                case "vatset":
                case "trftrend":
                case "formstart":
                case "formline":
                case "formformattedline":
                case "formbarcode":
                case "formbarcode2d":
                case "qrcode":
                case "formend":
                    return 0;
                case "pccfgget":
                    odp.Add("pr0");
                    odp.Add("cp" + StronaKodowa);
                    return 0;
                case "prnwidthget":
                    odp.Add("wd" + Szerokosc);
                    return 0;
                case "sid":
                    odp.Add("nm" + Model);
                    odp.Add("vr" + Wersja);
                    return 0;
                case "!sdev":
                    odp.Add(czekaNaKlawisz ? "ds2" : "ds0");
                    odp.Add("cpN");
                    odp.Add("qeT");
                    odp.Add("peN");
                    return 0;
                case "!sprn":
                    odp.Add("pr0");
                    return 0;
                case "rtcget":
                    odp.Add("da" + DateTime.Now.ToString("yyyy-MM-dd;HH:mm", CultureInfo.InvariantCulture));
                    return 0;
                case "vatget":
                    for (int i = 0; i < stawki.Length; ++i)
                        odp.Add("v" + (char)('a' + i) + stawki[i].ToString(CultureInfo.InvariantCulture));
                    return 0;
                case "strns":
                    odp.Add("to" + (transakcja != null ? "1" : "0"));
                    return 0;
                case "trcancel":
                    transakcja = null;
                    return 0;
                case "trinit":
                case "trfvinit":
                    if (transakcja != null)
                        return 2038;
                    transakcja = new Transakcja { Faktura = id == "trfvinit" };
                    return 0;
                case "trfvcomment":
                case "trfvnumber":
                case "trfvbuyer":
                case "trfvfreedata":
                    return transakcja != null && transakcja.Faktura ? 0 : 2005;
                case "trnipset":
                    return transakcja != null ? 0 : 2005;
                case "trline":
                    return Linia(pola);
                case "trpayment":
                    if (transakcja == null)
                        return 2005;
                    long wplata = Liczba(pola, "wa");
                    if (wplata <= 0)
                        return 1962;
                    if (!pola.ContainsKey("re"))
                        transakcja.Platnosci += wplata;
                    return 0;
                case "trend":
                    return Koniec(pola);
                default:
                    return 1;
            }
        }

        private int Linia(Dictionary<string, string> pola)
        {
            if (transakcja == null)
                return 2005;
            if (!pola.ContainsKey("na") || !pola.ContainsKey("vt") || !pola.ContainsKey("pr") || !pola.ContainsKey("il"))
                return 2;
            int vt;
            if (!int.TryParse(pola["vt"], out vt) || vt < 0 || vt >= stawki.Length)
                return 2000;
            if (stawki[vt] == 101)
                return 2102;
            long cena = Liczba(pola, "pr");
            decimal ilosc;
            if (!decimal.TryParse(pola["il"].Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out ilosc))
                return 3;
            if (cena <= 0)
                return 2006;
            if (ilosc <= 0)
                return 2007;
            long wartosc = (long)Math.Round(cena * ilosc, MidpointRounding.AwayFromZero) - Liczba(pola, "rw");
            transakcja.Linie.Add(new KeyValuePair<char, long>((char)('A' + vt), wartosc));
            return 0;
        }

        private int Koniec(Dictionary<string, string> pola)
        {
            if (transakcja == null)
                return 2005;
            long suma = transakcja.Suma;
            if (suma == 0)
                return 2041;
            if (Liczba(pola, "to") != suma)
                return 2008;
            if (!transakcja.Faktura && transakcja.Platnosci > 0 && transakcja.Platnosci < suma)
                return 1953;
            transakcja = null;
            return 0;
        }

        private static long Liczba(Dictionary<string, string> pola, string nazwa)
        {
            long v;
            return pola.ContainsKey(nazwa) && long.TryParse(pola[nazwa], out v) ? v : 0;
        }

        private void Wyslij(string id, int blad, List<string> pola)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(id).Append('\t');
            if (blad != 0)
                sb.Append('?').Append(blad).Append('\t');
            else if (pola != null)
                foreach (string p in pola)
                    sb.Append(p).Append('\t');
            byte[] dane = Kodowanie.GetBytes(sb.ToString());
            var wynik = new List<byte> { STX };
            wynik.AddRange(dane);
            wynik.AddRange(Encoding.ASCII.GetBytes("#" + Crc(dane).ToString("X2")));
            wynik.Add(ETX);
            Odpowiedz(wynik.ToArray());
        }

        /// <summary>CRC-16/CCITT, polynomial 0x1021, initial value 0.</summary>
        public static int Crc(byte[] dane)
        {
            int crc = 0;
            foreach (byte b in dane)
            {
                crc ^= b << 8;
                for (int i = 0; i < 8; ++i)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return crc;
        }
    }
}
