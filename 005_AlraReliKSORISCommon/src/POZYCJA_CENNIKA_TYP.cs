/*
 * Three values, BILET, KARNET and ABONAMENT, numbered 1 to 3.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum POZYCJA_CENNIKA_TYP
    {
        BILET = 1,

        KARNET = 2,

        ABONAMENT = 3
    }
}
