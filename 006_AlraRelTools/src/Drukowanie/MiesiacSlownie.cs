namespace AlraRel.Tools.Drukowanie
{
    /// <summary>
    /// Nazwy miesięcy do dat pisanych słownie, np. "5 maja 2024".
    /// </summary>
    public static class MiesiacSlownie
    {
        static readonly string[] Dopelniacz = { "stycznia", "lutego", "marca", "kwietnia", "maja", "czerwca", "lipca", "sierpnia", "września", "października", "listopada", "grudnia" };

        /// <summary>
        /// Nazwa miesiąca (1-12) w dopełniaczu; dla innego numeru "".
        /// </summary>
        public static string GetDopelniacz(int miesiac)
        {
            if (miesiac < 1 || miesiac > 12)
                return "";
            return Dopelniacz[miesiac - 1];
        }
    }
}
