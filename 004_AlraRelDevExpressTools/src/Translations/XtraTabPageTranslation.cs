/*
 * Translates an XtraTabPage's Text and Tooltip as {code} keys, then hands the page to the
 * ContainerTranslation base implementation, unless except excludes the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraTab;

namespace AlraRel.DevExpressTools.Translations
{
    public class XtraTabPageTranslation : ContainerTranslation<XtraTabPage>
    {
        public override void Translate(XtraTabPage component, Predicate<Component> @except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (@except?.Invoke(component)??false)
            {
                return;
            }

            // Both properties use the same alternative dictionary, and plain text passes through
            // unchanged.
            component.Text=component.Text.Translate(alternative_dictionary);
            component.Tooltip =component.Tooltip.Translate(alternative_dictionary);

            base.Translate(component, @except, alternative_dictionary);
        }
    }
}
