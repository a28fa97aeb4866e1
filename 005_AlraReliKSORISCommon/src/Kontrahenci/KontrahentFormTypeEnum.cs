/*
 * Six modes: 0 to 2 for KONTRAHENT and 3 to 5 for UCZESTNIK, each in INSERT, EDIT, DETAILS order.
 */
namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public enum KontrahentFormTypeEnum
    {
        KONTRAHENT_INSERT = 0,

        KONTRAHENT_EDIT = 1,

        KONTRAHENT_DETAILS = 2,

        UCZESTNIK_INSERT = 3,

        UCZESTNIK_EDIT = 4,

        UCZESTNIK_DETAILS = 5
    }
}
