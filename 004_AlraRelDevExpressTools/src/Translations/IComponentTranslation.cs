/*
 * Translates a component, optionally skipping components matched by a predicate or using an
 * alternative dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public interface IComponentTranslation
    {
        void Translate(Component component, Predicate<Component> except = null, Dictionary<string, string> alternative_dictionary = null);
    }
}
