/*
 * Contract with three message methods, info, warning and error, each taking one string.
 */
namespace AlraRel.iKSORIS.Common
{
    public interface IDBResultShow
    {
        void ShowInfo(string msg);
        void ShowWarning(string msg);
        void ShowError(string msg);
    }
}
