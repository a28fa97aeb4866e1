/*
 * Replaces a LabelControl's Text with its translation from the string Translate extension, using
 * the alternative dictionary when one is given, and leaves the label unchanged when except matches
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class LabelControlTranslation : BaseComponentTypedTranslation<DevExpress.XtraEditors.LabelControl>
    {
        public override void Translate(DevExpress.XtraEditors.LabelControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Text = component.Text.Translate(alternative_dictionary);
            }
        }
    }
}
