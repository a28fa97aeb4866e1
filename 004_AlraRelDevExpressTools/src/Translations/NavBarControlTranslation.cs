/*
 * Translates a NavBarControl by passing each group in its Groups collection to the Translate
 * extension with the same except predicate and dictionary; an excluded control skips all of its
 * groups.
 */
using DevExpress.XtraNavBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class NavBarControlTranslation : BaseComponentTypedTranslation<NavBarControl>
    {
        public override void Translate(NavBarControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                foreach (NavBarGroup group in component.Groups)
                {
                    group.Translate(alternative_dictionary, except);
                }
            }
        }
    }
}
