/*
 * Gives an entry extra strings that auto-complete can match typed text against.
 */
namespace AlraRel.DevExpressTools.ComboBox
{
    public interface IAutoCompleteEntry
    {
        string[] MatchStrings { get; }
    }
}
