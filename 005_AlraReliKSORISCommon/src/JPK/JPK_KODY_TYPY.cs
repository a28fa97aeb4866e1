/*
 * Three values numbered 1 to 3: TYP_DOKUMENTU, PROCEDURA and GRUPA.
 */
namespace AlraRel.iKSORIS.Common.JPK
{
    public enum JPK_KODY_TYPY
    {
        TYP_DOKUMENTU = 1,

        PROCEDURA = 2,

        GRUPA = 3
    }
}
