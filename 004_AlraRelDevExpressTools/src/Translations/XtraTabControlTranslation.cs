/*
 * Translates an XtraTabControl by sending each tab page through the general component Translate.
 * Each page then gets its per-instance or type-based translation with the same predicate and
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraTab;

namespace AlraRel.DevExpressTools.Translations
{
    public class XtraTabControlTranslation : BaseComponentTypedTranslation<XtraTabControl>
    {
        public override void Translate(XtraTabControl component, Predicate<Component> @except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (@except?.Invoke(component)??false)
            {
                return;
            }

            foreach (XtraTabPage tabPage in component.TabPages)
            {
                // The except predicate is checked again for each page inside that call.
                TranslatorExtension.Translate(tabPage, alternative_dictionary, @except);
            }
        }
    }
}
