/*
 * Implemented by objects that can run their own first translation.
 */
namespace AlraRel.DevExpressTools.Translations
{
    public interface ISelfTranslated
    {
        void TranslateFirstTime();
    }
}
