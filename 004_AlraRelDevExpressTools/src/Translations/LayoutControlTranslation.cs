/*
 * Passes each item in a LayoutControl's Items collection to the Translate extension with the same
 * except predicate and dictionary. A layout control that is excluded skips all of its items.
 */
using DevExpress.XtraLayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class LayoutControlTranslation : BaseComponentTypedTranslation<LayoutControl>
    {
        public override void Translate(LayoutControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                foreach (BaseLayoutItem item in component.Items)
                {
                    item.Translate(alternative_dictionary, except);
                }
            }
        }
    }
}
