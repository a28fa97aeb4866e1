/*
 * Answers whether a field name is on the configured list of personal-data fields; the list is read
 * once from the settings key and then kept in _Pola for the rest of the process.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    /// <summary>
    /// Klasa do obsługi parametru node_noreturn "kontrahent|pola_danych_osobowych"
    /// </summary>
    public static class DaneOsobowe
    {
        private static List<string> _Pola;

        private static List<string> getPola()
        {
            if (_Pola != null)
            {
                return _Pola;
            }

            _Pola = new List<string>();
            // An empty list is passed in along with the key, and whatever GetStringListValue
            // returns is what gets cached.
            _Pola = UstawieniaParametry.GetStringListValue("kontrahent|pola_danych_osobowych", _Pola);

            return _Pola;
        }

        public static bool CzyPole(string pole)
        {
            // The argument is lower-cased before the lookup, so only lower-case entries on the
            // list can match, and a null pole throws NullReferenceException.
            return getPola().Contains(pole.ToLower());
        }

    }
}
