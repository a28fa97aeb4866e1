using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Raporty.Wykresy
{
    /// <summary>
    /// Seria wykresu: kolumna danych (albo wyrażenie DIV([a],[b])) rysowana na osi o podanym numerze.
    /// </summary>
    public class SeriaWykresu
    {
        public string Nazwa { get; set; }
        public string Pole { get; set; }
        /// <summary>
        /// Numer osi wartości; serie o tym samym numerze mają wspólną skalę
        /// </summary>
        public int Os { get; set; }
        public string OpisOsi { get; set; }
        /// <summary>
        /// Pole jest wyrażeniem wyliczanym z innych kolumn
        /// </summary>
        public bool Wyliczana { get; set; }

        public SeriaWykresu(string nazwa, string pole, int os, string opisOsi, bool wyliczana = false)
        {
            Nazwa = nazwa;
            Pole = pole;
            Os = os;
            OpisOsi = opisOsi;
            Wyliczana = wyliczana;
        }
    }

    /// <summary>
    /// Dane wykresu raportu: tabela, kolumna argumentu (oś X) i serie do wyboru.
    /// </summary>
    public class Wykres
    {
        private static readonly Regex DIV = new Regex(@"DIV\(\s*\[(\w+)\]\s*,\s*\[(\w+)\]\s*\)", RegexOptions.IgnoreCase);

        public string Tytul { get; set; }
        public DataTable Dane { get; set; }
        public List<SeriaWykresu> Serie { get; set; } = new List<SeriaWykresu>();
        public string PoleArgumentu { get; set; }
        public string OpisOsiX { get; set; }

        public List<string> GetArgumenty()
        {
            var argumenty = new List<string>();
            if (Dane == null)
                return argumenty;
            foreach (DataRow row in Dane.Rows)
            {
                argumenty.Add(Dane.Columns.Contains(PoleArgumentu) && !row.IsNull(PoleArgumentu) ? Convert.ToString(row[PoleArgumentu]) : string.Empty);
            }
            return argumenty;
        }

        /// <summary>
        /// Wartości serii dla kolejnych wierszy. DIV([a],[b]) daje a/b, a 0 przy b = 0.
        /// </summary>
        public List<double> GetWartosci(SeriaWykresu seria)
        {
            var wartosci = new List<double>();
            if (Dane == null)
                return wartosci;
            Match div = seria.Wyliczana ? DIV.Match(seria.Pole) : Match.Empty;
            foreach (DataRow row in Dane.Rows)
            {
                if (div.Success)
                {
                    double dzielnik = GetLiczba(row, div.Groups[2].Value);
                    wartosci.Add(dzielnik == 0 ? 0 : GetLiczba(row, div.Groups[1].Value) / dzielnik);
                }
                else
                {
                    wartosci.Add(GetLiczba(row, seria.Pole));
                }
            }
            return wartosci;
        }

        private double GetLiczba(DataRow row, string pole)
        {
            if (!Dane.Columns.Contains(pole))
                throw new ArgumentException("Brak kolumny " + pole + " w danych wykresu");
            return row.IsNull(pole) ? 0 : Convert.ToDouble(row[pole]);
        }
    }
}
