using System.Text.RegularExpressions;

namespace AlraRel.Tools.Validators
{
    public static class NIPValidator
    {
        static readonly int[] Wagi = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };

        /// <summary>
        /// Czy cały tekst pasuje do wzorca NIP kraju (wzorzec może łączyć warianty przez "|").
        /// </summary>
        public static bool ValidateNIP(string nip, string regex)
        {
            if (nip == null)
                return false;
            return Regex.IsMatch(nip, "^(?:" + regex + ")$");
        }

        /// <summary>
        /// Suma kontrolna polskiego NIP: 10 cyfr (kreski, spacje i przedrostek PL są pomijane),
        /// suma cyfr 1-9 z wagami 6,5,7,2,3,4,5,6,7 modulo 11 równa cyfrze dziesiątej.
        /// </summary>
        public static bool ValidateSumaKontrolna(string nip)
        {
            if (nip == null)
                return false;
            string cyfry = Regex.Replace(nip.Trim(), "^PL", "", RegexOptions.IgnoreCase).Replace("-", "").Replace(" ", "");
            if (!Regex.IsMatch(cyfry, "^[0-9]{10}$"))
                return false;
            int suma = 0;
            for (int i = 0; i < 9; i++)
                suma += (cyfry[i] - '0') * Wagi[i];
            int kontrolna = suma % 11;
            return kontrolna != 10 && kontrolna == cyfry[9] - '0';
        }
    }
}
