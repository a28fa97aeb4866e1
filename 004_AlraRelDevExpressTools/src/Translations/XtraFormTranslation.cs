/*
 * Translates an XtraForm's caption as a {code} key, then passes the form, predicate and
 * alternative dictionary to the ContainerTranslation base implementation, unless except excludes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace AlraRel.DevExpressTools.Translations
{
    public class XtraFormTranslation : ContainerTranslation<XtraForm>
    {
        public override void Translate(XtraForm component, Predicate<Component> @except = null, Dictionary<string, string> alternative_dictionary=null)
        {
            // An excluded form skips both its caption and the base step.
            if (@except?.Invoke(component)??false)
            {
                return;
            }

            component.Text=component.Text.Translate(alternative_dictionary);
            base.Translate(component, @except, alternative_dictionary);
        }
    }
}
