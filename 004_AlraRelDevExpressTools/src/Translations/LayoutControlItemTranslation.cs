/*
 * Claims LayoutControlItem through the overridden Type, translates the item's caption with the
 * base layout-item logic, then passes the control it hosts to the Translate extension.
 */
using DevExpress.XtraLayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class LayoutControlItemTranslation : BaseLayoutItemTranslation
    {
        public override Type Type => typeof(LayoutControlItem);

        public override void Translate(BaseLayoutItem component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                // Null is passed as except because the predicate was just checked here; the base
                // still applies its TextVisible rule.
                base.Translate(component, null, alternative_dictionary);
                (component as LayoutControlItem).Control.Translate(alternative_dictionary, except);
            }
        }
    }
}
