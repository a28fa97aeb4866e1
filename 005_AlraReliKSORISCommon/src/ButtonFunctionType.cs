/*
 * Ten codes numbered 1 through 10. No member has value 0, which is the default of an unset field.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum ButtonFunctionType
    {
        KARNETY = 1,
        VOUCHERY = 2,
        TOWARY = 3,
        PIU = 4,
        ROZLICZ_BILET = 5,
        ROZLICZ_CYKL = 6,
        PARKING = 7,
        PARKING2 = 8,
        WEJSCIE = 9,
        ZASILENIA_SPV = 10
    }
}
