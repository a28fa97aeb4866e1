/*
 * Settings holding eight boolean option switches and three lists, Kolumny and DomyslneKolumny of
 * Kolumna and OpcjeSortowania of SortOption. The lists start empty through their initializers, and
 * the constructor calls Reset, which turns every switch off.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Raporty.Raporty;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class WydrukWlasnyFilterSettings : BaseSettings
    {
        public bool OptionWyborKolumn { get; set; }
        public bool OptionDokladnoscObliczen { get; set; }
        public bool KolumnaLP { get; set; }
        public bool OptionSortowanie { get; set; }
        public bool OptionSzczegoly { get; set; }
        public bool OptionPodsumowanie { get; set; }
        public bool OptionTytul { get; set; }
        public bool OptionOrientacja { get; set; }
        public List<Kolumna> Kolumny { get; set; } = new List<Kolumna>();
        public List<Kolumna> DomyslneKolumny { get; set; } = new List<Kolumna>();
        public List<SortOption> OpcjeSortowania { get; set; } = new List<SortOption>();
        public WydrukWlasnyFilterSettings()
        {
            Reset();
        }
        /// <summary>
        /// Clears only the eight boolean switches. The three lists keep their contents, so
        /// resetting a filled instance leaves its columns and sort options in place.
        /// </summary>
        public void Reset()
        {
            this.OptionWyborKolumn = false;
            this.OptionDokladnoscObliczen = false;
            this.KolumnaLP = false;
            this.OptionSortowanie = false;
            this.OptionSzczegoly = false;
            this.OptionPodsumowanie = false;
            this.OptionTytul = false;
            this.OptionOrientacja = false;
        }
    }


}
