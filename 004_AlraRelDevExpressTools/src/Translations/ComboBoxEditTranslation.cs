using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Translations
{
    public class ComboBoxEditTranslation : BaseComponentTypedTranslation<ComboBoxEdit>
    {
        public override void Translate(ComboBoxEdit component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                // The current value is kept before the items are rewritten so the selection can be
                // mapped to its translated text.
                var val = component.EditValue as string;
                for (int i = 0; i < component.Properties.Items.Count; i++)
                {
                    // Items that are not strings become null before Translate is called on them.
                    component.Properties.Items[i] = (component.Properties.Items[i] as string).Translate(alternative_dictionary);
                }
                // A null or non-string value becomes null, clearing the selection.
                component.EditValue = val == null ? null : val.Translate(alternative_dictionary);
            }
        }
    }
}
