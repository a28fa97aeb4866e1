/*
 * Passes each item in a BarManager's Items collection to the Translate extension, forwarding the
 * except predicate and the dictionary so items can be handled one by one.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class BarManagerTranslation : BaseComponentTypedTranslation<BarManager>
    {
        public override void Translate(BarManager component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            // If the manager itself is excluded, none of its items are visited.
            if (except == null || !except(component))
            {
                foreach (BarItem barItem in component.Items)
                {
                    barItem.Translate(alternative_dictionary, except);
                }
            }
        }
    }
}
