/*
 * A single value, WG_WYDARZEN = 1; the default 0 is unnamed.
 */
namespace AlraRel.iKSORIS.Common.Karnety
{
    public enum TYP_GRUPOWANIA
    {
        WG_WYDARZEN = 1
    }
}
