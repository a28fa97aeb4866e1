/*
 * Three modes numbered 1 to 3, with no zero member.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum TrybPracy
    {
        POKAZ_SLAJDOW = 1,

        RZUT_SALI = 2,

        DO_ZAPLATY = 3
    }
}
