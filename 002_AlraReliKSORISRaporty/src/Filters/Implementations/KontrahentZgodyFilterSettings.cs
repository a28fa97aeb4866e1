/*
 * Adds a Prefix string and an Aktywne flag to the shared BaseSettings, with no logic of its own.
 */
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class KontrahentZgodyFilterSettings: BaseSettings
    {
        public string Prefix { get; set; }
        public bool Aktywne { get; set; }
    }
}
