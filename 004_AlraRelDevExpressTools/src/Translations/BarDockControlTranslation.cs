/*
 * Translates a BarDockControl by passing its owning BarManager to the Translate extension with the
 * same except predicate and dictionary, so the work continues at the manager level.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class BarDockControlTranslation : BaseComponentTypedTranslation<BarDockControl>
    {
        public override void Translate(BarDockControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Manager.Translate(alternative_dictionary, except);
            }
        }
    }
}
