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
                    // Only string items are translated; other items are left as they are.
                    var item = component.Properties.Items[i] as string;
                    if (item != null)
                        component.Properties.Items[i] = item.Translate(alternative_dictionary);
                }
                // A string value is mapped to its translated text; any other value is left as it is.
                if (val != null)
                    component.EditValue = val.Translate(alternative_dictionary);
            }
        }
    }
}
