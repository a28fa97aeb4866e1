/*
 * Translates a label into a given language; isLangAvailable lets callers check support first.
 */
namespace AlraRel.iKSORIS.Common.Wydruki.DateTimeFormat2
{
    public interface IDateTimeFormat2Translator
    {
        bool isLangAvailable(string lang);
        string translate(string label, string lang);
    }
}
