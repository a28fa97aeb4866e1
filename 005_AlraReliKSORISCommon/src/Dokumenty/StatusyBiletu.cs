namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Statusy biletów, które można zwrócić (jak w DokumentPozycjaBiletBaseCollection.GetPozycjeBiletyDoZwrotu: 1, 2, 7, 9)
    /// </summary>
    public enum StatusyBiletu
    {
        Sprzedany = BILET_STATUS.SPRZEDANY,

        Sprawdzony = BILET_STATUS.SPRAWDZONY,

        Wydrukowany = 7,

        Skasowany = 9
    }
}
