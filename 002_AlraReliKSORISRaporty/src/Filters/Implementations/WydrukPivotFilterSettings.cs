using AlraRel.iKSORIS.Raporty.Raporty;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Ustawienia wydruku pivot: pola danych (kolumny typu DANE klasy raportu) do wyboru
    /// </summary>
    public class WydrukPivotFilterSettings : BaseSettings
    {
        public List<Kolumna> PolaDanych { get; set; } = new List<Kolumna>();
    }
}
