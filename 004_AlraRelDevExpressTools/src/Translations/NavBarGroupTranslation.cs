/*
 * Translates a NavBarGroup's caption and then the caption of the item behind each of its item
 * links, all through the string Translate extension with the alternative dictionary.
 */
using DevExpress.XtraNavBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class NavBarGroupTranslation : BaseComponentTypedTranslation<NavBarGroup>
    {
        public override void Translate(NavBarGroup component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Caption = component.Caption.Translate(alternative_dictionary);
                foreach (NavBarItemLink itemLink in component.ItemLinks)
                {
                    // Items are reached through their links and are not checked against except; an
                    // item linked several times is translated once for each link.
                    itemLink.Item.Caption = itemLink.Item.Caption.Translate(alternative_dictionary);
                }
            }
        }
    }
}
