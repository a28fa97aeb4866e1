/*
 * Translates the EmptyLabel of a DevBindableMultiComboBox through the string Translate extension
 * unless except matches the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace AlraRel.DevExpressTools.Translations
{
    public class DevBindableMultiComboBoxTranslation : BaseComponentTypedTranslation<AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox>
    {
        public override void Translate(AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                // The label goes through ToString first, so the translated string is what gets
                // assigned back.
                component.EmptyLabel = component.EmptyLabel.ToString().Translate(alternative_dictionary);
            }
        }
    }
}
