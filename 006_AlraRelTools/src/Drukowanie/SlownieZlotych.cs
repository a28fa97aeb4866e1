/*
 * Spells a whole number in Polish words. ToWords splits the magnitude into three-digit groups
 * starting from the lowest, spells each group with Trzycyfrowa and adds the scale word in the form
 * chosen by Forma. Each finished group is prepended, so the result reads from the most significant
 * group. Zero and the minus sign are handled outside the loop.
 */
using System.Collections.Generic;

namespace AlraRel.Tools.Drukowanie
{
    /// <summary>
    /// Liczba całkowita słownie po polsku, np. 1234 → "tysiąc dwieście trzydzieści cztery".
    /// Samo słowo waluty dopisuje wywołujący.
    /// </summary>
    public static class SlownieZlotych
    {
        static readonly string[] Jednosci = { "", "jeden", "dwa", "trzy", "cztery", "pięć", "sześć", "siedem", "osiem", "dziewięć" };
        static readonly string[] Nastki = { "dziesięć", "jedenaście", "dwanaście", "trzynaście", "czternaście", "piętnaście", "szesnaście", "siedemnaście", "osiemnaście", "dziewiętnaście" };
        static readonly string[] Dziesiatki = { "", "", "dwadzieścia", "trzydzieści", "czterdzieści", "pięćdziesiąt", "sześćdziesiąt", "siedemdziesiąt", "osiemdziesiąt", "dziewięćdziesiąt" };
        static readonly string[] Setki = { "", "sto", "dwieście", "trzysta", "czterysta", "pięćset", "sześćset", "siedemset", "osiemset", "dziewięćset" };
        // Formy rzędów: jeden / 2-4 (bez 12-14) / pozostałe.
        static readonly string[,] Rzedy = {
            { "", "", "" },
            { "tysiąc", "tysiące", "tysięcy" },
            { "milion", "miliony", "milionów" },
            { "miliard", "miliardy", "miliardów" },
            { "bilion", "biliony", "bilionów" },
            { "biliard", "biliardy", "biliardów" },
            { "trylion", "tryliony", "trylionów" }
        };

        public static string ToWords(long value)
        {
            if (value == 0)
                return "zero";
            // Computing -(value + 1) + 1 as ulong lets long.MinValue, whose negation overflows
            // long, become 9223372036854775808. That number has seven groups, so the loop reaches
            // rzad 6, the last row of Rzedy.
            ulong n = value < 0 ? (ulong)(-(value + 1)) + 1 : (ulong)value;
            List<string> slowa = new List<string>();
            int rzad = 0;
            while (n > 0)
            {
                int grupa = (int)(n % 1000);
                n /= 1000;
                // Zero groups add nothing, so 1000005 gives "milion pięć".
                if (grupa > 0)
                {
                    List<string> czesc = new List<string>();
                    // "tysiąc", "milion" itd. bez poprzedzającego "jeden".
                    if (!(grupa == 1 && rzad > 0))
                        czesc.AddRange(Trzycyfrowa(grupa));
                    if (rzad > 0)
                        czesc.Add(Rzedy[rzad, Forma(grupa)]);
                    // Groups come in from least significant to most, so each new part goes at the
                    // front.
                    slowa.InsertRange(0, czesc);
                }
                // rzad still advances for zero groups so that later groups keep the correct scale.
                rzad++;
            }
            if (value < 0)
                slowa.Insert(0, "minus");
            return string.Join(" ", slowa.ToArray());
        }

        private static int Forma(int grupa)
        {
            // Forma picks the column of Rzedy. For example, 22 gives 1 ("dwadzieścia dwa
            // tysiące"), 12 gives 2 ("dwanaście tysięcy") and 5 gives 2 ("pięć tysięcy").
            if (grupa == 1)
                return 0;
            int jednosci = grupa % 10;
            int dziesiatki = grupa / 10 % 10;
            if (jednosci >= 2 && jednosci <= 4 && dziesiatki != 1)
                return 1;
            return 2;
        }

        private static List<string> Trzycyfrowa(int grupa)
        {
            List<string> czesc = new List<string>();
            // grupa is 1 to 999 here. s is the hundreds digit, d the tens digit and j the units
            // digit.
            int s = grupa / 100, d = grupa / 10 % 10, j = grupa % 10;
            if (s > 0)
                czesc.Add(Setki[s]);
            // Tens digit 1 uses the teen word alone, so 115 gives "sto piętnaście". Otherwise tens
            // and units are separate words, and 40 gives just "czterdzieści".
            if (d == 1)
                czesc.Add(Nastki[j]);
            else
            {
                if (d > 1)
                    czesc.Add(Dziesiatki[d]);
                if (j > 0)
                    czesc.Add(Jednosci[j]);
            }
            return czesc;
        }
    }
}
