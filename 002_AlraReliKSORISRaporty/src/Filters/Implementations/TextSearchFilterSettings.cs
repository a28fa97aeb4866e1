/*
 * Settings carrying a list of SearchField entries, which starts as an empty list rather than null.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class TextSearchFilterSettings: BaseSettings
    {
        public List<SearchField> Fields { get; set; } = new List<SearchField>();
    }
}
