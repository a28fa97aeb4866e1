/*
 * Contract for a report holding a settable Translations dictionary keyed by string.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Raporty
{
    public interface ITranslatedReport
    {
        Dictionary<string, TranslationItem> Translations { get; set; }
    }
}
