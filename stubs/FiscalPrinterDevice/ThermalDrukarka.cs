// Device stand-in: a fiscal printer speaking the Thermal protocol as PosnetThermalFiscalPrinter,
// NovitusFiscalPrinter and InnovaProfitEJFiscalPrinter write and read it. Commands come as
// ESC P params id text checksum ESC \ (checksum: 0xFF XOR every byte of the Mazovia-encoded body,
// two lower-case hex digits) and are not answered; the driver asks afterwards with ENQ (status
// byte 0110 FSK CMD PAR TRF), DLE (0111 0 ONL PE ERR) and ESC P #s ESC \ (the last error as
// "#X<number>;"). Commands that return data (#v, #c, $i) are answered with an ESC P ... ESC \ frame
// of the shape the driver parses. Checked like a device: the checksum (error 2), the receipt
// state, the VAT letter (error 18 for an inactive rate) and, on closing, that the total equals
// the sum of the lines (this stand-in's error 40; 41 for a receipt with no lines). The status
// requests (ENQ, DLE, the last-error request) are answered but not recorded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace FiscalPrinterDevice
{
    public class ThermalDrukarka : Drukarka
    {
        private const byte ESC = 0x1B;
        private const byte ENQ = 0x05;
        private const byte DLE = 0x10;
        public const int BLAD_SUMY_KONTROLNEJ = 2;
        public const int BLAD_STAWKI = 18;
        public const int BLAD_TOTAL = 40;
        public const int PARAGON_BEZ_POZYCJI = 41;
        public const int BLAD_STANU = 42;

        // Active VAT letters; F, G and H are inactive on this device.
        private const string STAWKI = "ABCDE";
        private readonly List<byte> ramka = new List<byte>();
        private int stan; // 0 outside a frame, 1 after ESC, 2 in a frame, 3 after ESC in a frame
        private Transakcja transakcja;
        private bool poleceniePoprawne = true;
        private bool transakcjaPoprawna = true;
        private int ostatniBlad;

        public string Model { get; set; }
        public string Wersja { get; set; }

        public ThermalDrukarka(string plikLogu) : base(plikLogu)
        {
            Model = "POSNET Temo HS FV EJ";
            Wersja = "2.01";
        }

        protected override void Odbierz(byte b)
        {
            switch (stan)
            {
                case 0:
                    if (b == ESC) stan = 1;
                    else if (b == ENQ) Odpowiedz(new[] { (byte)(0x60 | 0x08 | (poleceniePoprawne ? 0x04 : 0) | (transakcja != null ? 0x02 : 0) | (transakcjaPoprawna ? 0x01 : 0)) });
                    else if (b == DLE) Odpowiedz(new byte[] { 0x74 });
                    break;
                case 1:
                    if (b == (byte)'P') { ramka.Clear(); stan = 2; }
                    else stan = 0;
                    break;
                case 2:
                    if (b == ESC) stan = 3;
                    else ramka.Add(b);
                    break;
                case 3:
                    if (b == (byte)'\\')
                    {
                        stan = 0;
                        Obsluz(ramka.ToArray());
                    }
                    else
                    {
                        ramka.Add(ESC);
                        ramka.Add(b);
                        stan = 2;
                    }
                    break;
            }
        }

        private void Obsluz(byte[] bajty)
        {
            string tekst = Mazovia.Instance.GetString(bajty);
            Match m = Regex.Match(tekst, @"^([0-9;]*)([#$][A-Za-z])(.*)$", RegexOptions.Singleline);
            if (!m.Success)
            {
                Zapisz(tekst);
                Wynik(BLAD_SUMY_KONTROLNEJ);
                return;
            }
            string id = m.Groups[2].Value;
            string reszta = m.Groups[3].Value;
            if (reszta == "" && (id == "#s" || id == "#v"))
            {
                // Requests without a checksum: the last error and the type and version.
                if (id == "#s")
                {
                    Wyslij("1#X" + ostatniBlad + ";");
                    return;
                }
                Zapisz(tekst);
                Wyslij("1#R" + Model + "/" + Wersja);
                return;
            }
            Zapisz(tekst);
            int suma = 0xFF;
            for (int i = 0; i < bajty.Length - 2; ++i)
                suma ^= bajty[i];
            if (reszta.Length < 2 || reszta.Substring(reszta.Length - 2) != suma.ToString("x2"))
            {
                Wynik(BLAD_SUMY_KONTROLNEJ);
                return;
            }
            string[] parametry = m.Groups[1].Value.Split(';');
            Wynik(Wykonaj(id, parametry, reszta.Substring(0, reszta.Length - 2)));
        }

        private int Wykonaj(string id, string[] parametry, string tekst)
        {
            switch (id)
            {
                case "#e":
                case "$c":
                case "$d":
                case "$z":
                case "#r":
                case "#o":
                    return 0;
                case "#v":
                    Wyslij("1#R" + Model + "/" + Wersja);
                    return 0;
                case "#c":
                    DateTime t = DateTime.Now;
                    Wyslij(string.Format("1#C{0:yy};{1};{2};{3};{4};0", t, t.Month, t.Day, t.Hour, t.Minute));
                    return 0;
                case "$i":
                    Wyslij("1#I" + Model + "\r" + Wersja);
                    return 0;
                case "$h":
                    if (transakcja != null)
                        return BLAD_STANU;
                    transakcja = new Transakcja();
                    return 0;
                case "$N":
                    return transakcja != null ? 0 : BLAD_STANU;
                case "$l":
                    return Linia(parametry, tekst);
                case "$b":
                    if (transakcja == null)
                        return BLAD_STANU;
                    transakcja.Platnosci += Kwota(tekst.Split('/')[0]);
                    return 0;
                case "$y":
                    string[] linie = tekst.Split('\r');
                    return Zamknij(linie[linie.Length - 1].Split('/')[0]);
                case "$e":
                    if (parametry[0] == "0")
                    {
                        transakcja = null;
                        return 0;
                    }
                    string[] pola = tekst.Split('\r');
                    string[] kwoty = pola[pola.Length - 1].Split('/');
                    return Zamknij(kwoty.Length > 1 ? kwoty[1] : "");
                default:
                    return BLAD_STANU;
            }
        }

        private int Linia(string[] parametry, string tekst)
        {
            if (transakcja == null)
                return BLAD_STANU;
            string[] pola = tekst.Split('\r');
            if (pola.Length < 3)
                return BLAD_STANU;
            string[] kwoty = pola[2].Split('/');
            if (kwoty[0].Length != 1 || STAWKI.IndexOf(kwoty[0][0]) < 0)
                return BLAD_STAWKI;
            long brutto = kwoty.Length > 2 ? Kwota(kwoty[2]) : 0;
            // A line with a discount (line type other than 0) carries the discount after the gross value.
            if (parametry.Length > 1 && parametry[1] != "0" && kwoty.Length > 3)
                brutto -= Kwota(kwoty[3]);
            transakcja.Linie.Add(new KeyValuePair<char, long>(kwoty[0][0], brutto));
            return 0;
        }

        private int Zamknij(string total)
        {
            if (transakcja == null)
                return BLAD_STANU;
            if (transakcja.Suma == 0)
                return PARAGON_BEZ_POZYCJI;
            if (Kwota(total) != transakcja.Suma)
                return BLAD_TOTAL;
            transakcja = null;
            return 0;
        }

        /// <summary>Amount written with a dot, in grosze.</summary>
        private static long Kwota(string s)
        {
            decimal d;
            if (!decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out d))
                return 0;
            return (long)Math.Round(d * 100, MidpointRounding.AwayFromZero);
        }

        private void Wynik(int blad)
        {
            poleceniePoprawne = blad == 0;
            ostatniBlad = blad;
            if (blad != 0)
                transakcjaPoprawna = false;
            else if (transakcja == null)
                transakcjaPoprawna = true;
        }

        private void Wyslij(string tekst)
        {
            var wynik = new List<byte> { ESC, (byte)'P' };
            wynik.AddRange(Mazovia.Instance.GetBytes(tekst));
            wynik.Add(ESC);
            wynik.Add((byte)'\\');
            Odpowiedz(wynik.ToArray());
        }
    }
}
