/*
 * Generic translator for WinForms controls that hold child controls: it passes each direct child
 * in Controls to the Translate extension with the same except predicate and dictionary, and
 * translates no text of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class ContainerTranslation<T> : BaseComponentTypedTranslation<T> where T : System.Windows.Forms.Control
    {
        public override void Translate(T component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null)
        {
            if (except == null || !except(component))
            {
                foreach (System.Windows.Forms.Control control in component.Controls)
                {
                    control.Translate(alternative_dictionary, except);
                }
            }
        }
    }
}
