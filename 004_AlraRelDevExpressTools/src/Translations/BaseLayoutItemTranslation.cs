/*
 * Translates a layout item's caption text only when the item is not excluded and its TextVisible
 * flag is set, so an item with a hidden caption keeps its original text.
 */
using DevExpress.XtraLayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class BaseLayoutItemTranslation : BaseComponentTypedTranslation<BaseLayoutItem>
    {
        public override void Translate(BaseLayoutItem component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                if (component.TextVisible)
                {
                    component.Text = component.Text.Translate(alternative_dictionary);
                }
            }
        }
    }
}
