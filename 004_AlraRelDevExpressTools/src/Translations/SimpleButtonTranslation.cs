/*
 * Replaces a SimpleButton's Text with its translation from the string Translate extension, using
 * the alternative dictionary when one is supplied, unless the except predicate matches the button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class SimpleButtonTranslation : BaseComponentTypedTranslation<DevExpress.XtraEditors.SimpleButton>
    {
        public override void Translate(DevExpress.XtraEditors.SimpleButton component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Text = component.Text.Translate(alternative_dictionary);
            }
        }
    }
}
