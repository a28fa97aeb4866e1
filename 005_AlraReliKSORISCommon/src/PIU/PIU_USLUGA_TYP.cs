/*
 * Four values numbered 1 to 4; zero is unnamed.
 */
namespace AlraRel.iKSORIS.Common.PIU
{
    public enum PIU_USLUGA_TYP
    {
        SPRZEDAZ = 1,
        PORTFEL = 2,
        KARTYKLIENTA = 3,
        BENEFIT = 4
    }
}
