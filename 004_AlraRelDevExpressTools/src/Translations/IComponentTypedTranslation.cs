/*
 * A component translation that also reports which Type it applies to.
 */
using System;

namespace AlraRel.DevExpressTools.Translations
{
    public interface IComponentTypedTranslation : IComponentTranslation
    {
        Type Type { get; }
    }
}
