/*
 * Translates the EmptyLabel of a DevBindableComboBox, the only text this translator touches,
 * through the string Translate extension with the optional dictionary; a control matched by except
 * keeps its label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class DevBindableComboBoxTranslation : BaseComponentTypedTranslation<AlraRel.DevExpressTools.ComboBox.DevBindableComboBox>
    {
        public override void Translate(AlraRel.DevExpressTools.ComboBox.DevBindableComboBox component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.EmptyLabel = component.EmptyLabel.Translate(alternative_dictionary);
            }
        }
    }
}
