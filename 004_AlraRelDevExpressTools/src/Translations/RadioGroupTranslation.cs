/*
 * Translates the Description of every RadioGroupItem in a RadioGroup's Properties.Items through
 * the string Translate extension, leaving each item's value unchanged so only the shown text
 * differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Translations
{
    public class RadioGroupTranslation : BaseComponentTypedTranslation<RadioGroup>
    {
        public override void Translate(RadioGroup component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                foreach (DevExpress.XtraEditors.Controls.RadioGroupItem item in component.Properties.Items)
                {
                    // Description is the text shown beside each radio button.
                    item.Description = item.Description.Translate(alternative_dictionary);
                }
            }
        }
    }
}
