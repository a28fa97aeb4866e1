/*
 * Translates only the HintText of a DevAutoCompleteTextBox3 through the string Translate
 * extension, using the alternative dictionary when one is given; a control matched by except is
 * left unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace AlraRel.DevExpressTools.Translations
{
    public class DevAutoCompleteTextBox3Translation : BaseComponentTypedTranslation<ComboBox.DevAutoCompleteTextBox3>
    {
        public override void Translate(ComboBox.DevAutoCompleteTextBox3 component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.HintText = component.HintText.Translate(alternative_dictionary);
            }
        }
    }
}
