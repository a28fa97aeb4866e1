/*
 * Translates the text of each element that an AccordionControl's GetElements returns, through the
 * string Translate extension with the optional alternative dictionary, unless the except predicate
 * matches the whole control.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraBars.Navigation;

namespace AlraRel.DevExpressTools.Translations
{
    public class AccordionControlTranslation : BaseComponentTypedTranslation<AccordionControl>
    {
        public override void Translate(AccordionControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            // A null predicate means nothing is excluded, so every element is translated.
            if (except == null || !except(component))
            {
                foreach (AccordionControlElement item in component.GetElements())
                {
                    item.Text = item.Text.Translate(alternative_dictionary);
                }
            }
        }
    }
}
