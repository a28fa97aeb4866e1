namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Przycisk wiersza wyszukiwania: dodanie lub usunięcie wiersza
    /// </summary>
    public enum OPERATION
    {
        ADD,
        REMOVE
    }
}
