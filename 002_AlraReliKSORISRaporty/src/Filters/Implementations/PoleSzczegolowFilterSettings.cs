/*
 * Settings for the combo filter: whether an empty entry is offered, and the entries to list, empty
 * by default.
 */
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class PoleSzczegolowFilterSettings : BaseSettings
    {
        public bool EnableEmpty { get; set; }
        public List<PoleSzczegolow> Data { get;  set; } = new List<PoleSzczegolow>();
    }
}
