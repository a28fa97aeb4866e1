/*
 * Generic base for per-type translators: Type reports the component type handled, and the untyped
 * Translate casts the component to T and forwards it to the typed overload, which does nothing
 * unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.DevExpressTools.Translations
{
    public class BaseComponentTypedTranslation<T> : IComponentTypedTranslation where T : Component
    {
        public virtual Type Type => typeof(T);

        public void Translate(Component component,
                              Predicate<Component> except = null,
                              Dictionary<string, string> alternative_dictionary = null)
        {
            // The 'as' cast gives null when the component is not a T, and that null is what
            // reaches the typed overload.
            var typedComponent = component as T;
            Translate(typedComponent, except, alternative_dictionary);
        }

        public virtual void Translate(T component, 
                                      Predicate<Component> except = null, 
                                      Dictionary<string, string> alternative_dictionary = null)
        {          
        }
    }
}
