using System.Collections.Generic;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Settings that UpdateSettings reads to decide which grouping fields can be offered.
    /// </summary>
    public class PolaGrupowaniaFilterSettings : BaseSettings
    {
        /// <summary>
        /// Lista kategorii grupowania, które mogą być użyte
        /// </summary>
        public List<string> Kategorie { get; set; } = new List<string>();

        /// <summary>
        /// Lista pól wykluczonych z użycia
        /// </summary>
        public List<string> WykluczonePola { get; set; } = new List<string>();
    }
}
