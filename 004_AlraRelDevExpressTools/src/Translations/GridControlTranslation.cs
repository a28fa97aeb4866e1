/*
 * Translates a GridControl by passing every view in its ViewCollection to the Translate extension
 * with the alternative dictionary, so each view is handled by the translator for its own type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraGrid;

namespace AlraRel.DevExpressTools.Translations
{
    public class GridControlTranslation : BaseComponentTypedTranslation<GridControl>
    {
        public override void Translate(GridControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                foreach (DevExpress.XtraGrid.Views.Base.BaseView view in component.ViewCollection)
                {
                    view.Translate(alternative_dictionary);
                }
            }
        }
    }
}
