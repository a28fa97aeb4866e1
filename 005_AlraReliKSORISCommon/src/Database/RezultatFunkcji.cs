namespace AlraRel.iKSORIS.Common.Database
{
    /// <summary>
    /// Status zwracany przez funkcje bazy danych (parametr wyjściowy status).
    /// </summary>
    public enum RezultatFunkcji
    {
        Nieznany_Status = -1,
        Ok = 0,
        Ok_Info = 1,
        Blad = 2,
        Ok_Alert = 3
    }
}
