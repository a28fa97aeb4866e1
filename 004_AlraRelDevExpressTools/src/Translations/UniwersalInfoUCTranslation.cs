/*
 * Translates the InfoText of a UniwersalInfoUC as a {code} key through the string extension,
 * unless the except predicate excludes the component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlraRel.DevExpressTools.Other;

namespace AlraRel.DevExpressTools.Translations
{
    public class UniwersalInfoUCTranslation : BaseComponentTypedTranslation<UniwersalInfoUC>
    {
        public override void Translate(UniwersalInfoUC component, Predicate<Component> @except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (@except?.Invoke(component)??false)
            {
                return;
            }

            // Text outside braces, or a code with no translation, comes back unchanged.
            component.InfoText=component.InfoText.Translate(alternative_dictionary);
        }
    }
}
