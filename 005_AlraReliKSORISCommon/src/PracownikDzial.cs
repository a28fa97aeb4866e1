using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Dział pracowników (t_pracownicydzialy).
    /// </summary>
    public class PracownikDzial : PracownikZbior
    {
        private static List<PracownikDzial> _Dzialy;

        /// <summary>
        /// Wszystkie działy, wczytywane z bazy przy pierwszym odczycie.
        /// </summary>
        public static List<PracownikDzial> Dzialy
        {
            get
            {
                if (_Dzialy == null) _Dzialy = Wczytaj<PracownikDzial>("t_pracownicydzialy", "prd");
                return _Dzialy;
            }
        }
    }
}
