namespace AlraRel.iKSORIS.Common.Enums
{
    /// <summary>
    /// Kind of an invoice correction (Dokument.TypKorekty, dok_typkorekty). A data correction
    /// changes only the parties and payment terms, not the values, and prints with its own
    /// layout (DokumentXR_FakturaKorygujacaDane, DokumentLP_FakturaKorygujacaDane). The stored
    /// number is inferred: no schema or caller names it.
    /// </summary>
    public enum TypKorektyFaktury
    {
        KorektaDanych = 1
    }
}
