/*
 * Replaces a BarItem's caption with its translation from the string Translate extension, using the
 * alternative dictionary when one is given; an item matched by except keeps its caption.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class BarItemTranslation : BaseComponentTypedTranslation<BarItem>
    {
        public override void Translate(BarItem component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Caption = component.Caption.Translate(alternative_dictionary);
            }
        }
    }
}
