/*
 * Three kinds. NIEOKRESLONY is 0, so an unset value reads as it.
 */
namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public enum KONTRAHENT_RODZAJ
    {
        NIEOKRESLONY = 0,

        FIZYCZNA = 1,

        FIRMA = 2
    }
}
