/*
 * Extends the container translator for a GroupControl: it first translates the group's own Text
 * caption, then lets the base class walk the child controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class GroupControlTranslation : ContainerTranslation<DevExpress.XtraEditors.GroupControl>
    {
        public override void Translate(DevExpress.XtraEditors.GroupControl component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                component.Text = component.Text.Translate(alternative_dictionary);
                // The base call checks except again on the same component before it visits the
                // children.
                base.Translate(component, except, alternative_dictionary);
            }
        }  
    }
}
