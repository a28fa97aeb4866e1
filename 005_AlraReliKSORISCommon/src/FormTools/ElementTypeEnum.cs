/*
 * Holds two enums: nine element kinds numbered 0 to 8, and three form modes, INSERT, EDIT and
 * DETAILS, numbered 0 to 2.
 */
namespace AlraRel.iKSORIS.Common.FormTools
{
    public enum ElementTypeEnum
    {
        TEXT = 0,
        COMBO = 1,
        BUTTON = 2,
        CHECKBOX = 3,
        DATE = 4,
        DATETIME = 5,
        TEXTAREA = 6,
        NIP = 7,
        COMBOMULTI = 8,
    }

    public enum FormTypeEnum
    {
        INSERT = 0,
        EDIT = 1,
        DETAILS =2,
    }
}
