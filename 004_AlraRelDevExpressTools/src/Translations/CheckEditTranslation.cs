/*
 * Replaces a CheckEdit's Text with its translation from the string Translate extension, using the
 * alternative dictionary when one is given, unless the except predicate matches the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class CheckEditTranslation : BaseComponentTypedTranslation<DevExpress.XtraEditors.CheckEdit>
    {
        public override void Translate(DevExpress.XtraEditors.CheckEdit component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Text = component.Text.Translate(alternative_dictionary);
            }
        }
    }
}
