namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Wartości filtra "sposob_wyliczania_nettovat" (identyfikatory jego pozycji)
    /// </summary>
    public enum FILTER_SPOSOB_WYLICZANIA_NETTOVAT
    {
        SUMUJ_Z_POZYCJI = 1,
        WYLICZAJ = 2
    }
}
