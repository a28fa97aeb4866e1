using System.Diagnostics;

namespace AlraRel.Tools.Testing
{
    /// <summary>
    /// Pomiar czasu kolejnych etapów (wypisywanych na konsolę przy strojeniu).
    /// </summary>
    public static class TestTimer
    {
        static Stopwatch _Stoper = new Stopwatch();
        static long _Ostatni;

        public static void Start()
        {
            _Ostatni = 0;
            _Stoper.Restart();
        }

        /// <summary>
        /// Milisekundy od Start albo od poprzedniego wywołania.
        /// </summary>
        public static long GetMiliSecondsFromLast()
        {
            long teraz = _Stoper.ElapsedMilliseconds;
            long roznica = teraz - _Ostatni;
            _Ostatni = teraz;
            return roznica;
        }
    }
}
