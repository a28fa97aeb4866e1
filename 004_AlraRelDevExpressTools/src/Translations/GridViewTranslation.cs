/*
 * Replaces the caption of every column in a GridView's Columns collection with its translation
 * from the string Translate extension; exclusion is decided once for the whole view, not for each
 * column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraGrid.Views.Grid;

namespace AlraRel.DevExpressTools.Translations
{
    public class GridViewTranslation : BaseComponentTypedTranslation<GridView>
    {
        public override void Translate(GridView component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                foreach (DevExpress.XtraGrid.Columns.GridColumn column in component.Columns)
                {
                    column.Caption = column.Caption.Translate(alternative_dictionary);
                }
            }
        }
    }
}
