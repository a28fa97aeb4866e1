/*
 * Holds the configuration that MultiSelectFilter reads in UpdateSettings and GetFilterData: the
 * items to list, the checkbox label and visibility, single or multiple selection, the empty label
 * and an SQL fragment.
 */
using AlraRel.iKSORIS.Common;
using System.Collections.Generic;
using static AlraRel.DevExpressTools.Translations.TranslatorExtension;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class MultiSelectFilterSettings : BaseSettings
    {
        private List<BaseObject> _Data = new List<BaseObject>();

        public List<BaseObject> ResetData { get; set; }

        public List<BaseObject> Data
        {
            get { return _Data; }
            set
            {
                // The first list assigned is also kept in ResetData, and later assignments leave
                // it unchanged unless ResetData is set back to null.
                if (ResetData == null)
                    ResetData = value;

                _Data = value;
            }
        }

        /// <summary>
        /// Label of Checkbox
        /// </summary>
        public string CheckboxLabel { get; set; } = string.Empty;

        /// <summary>
        /// Visibilty of Checkbox
        /// </summary>
        public bool CheckboxVisible { get; set; }

        /// <summary>
        /// Select Miltiple
        /// </summary>
        public bool Multiple { get; set; } = true;

        /// <summary>
        /// Reset Multiple
        /// </summary>
        public bool ResetMultiple { get; set; }

        /// <summary>
        /// Label of Blank Value
        /// </summary>
        public string EmptyLabel { get; set; } = "{wszystko}".Translate("Wszytsko");

        /// <summary>
        /// MultiSelectFilter replaces each "$1" in this text with a named parameter; null or empty
        /// adds no SQL.
        /// </summary>
        public string SQL { get; set; }
    }
}
