/*
 * Two levels, WARNING = 1 and ERROR = 2; there is no zero member.
 */
using AlraRel.Tools.Structures;

namespace AlraRel.iKSORIS.Common.FormTools
{
    public enum FormElementValidationStatus
    {
        WARNING = 1,
        ERROR = 2
    }
}
