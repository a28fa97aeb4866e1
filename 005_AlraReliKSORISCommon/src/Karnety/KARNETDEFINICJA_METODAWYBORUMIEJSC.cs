/*
 * Two values, WG_OBIEKTOW = 1 and WG_TERMINOW = 2; zero is unnamed.
 */
namespace AlraRel.iKSORIS.Common.Karnety
{
    public enum KARNETDEFINICJA_METODAWYBORUMIEJSC
    {
        WG_OBIEKTOW = 1,

        WG_TERMINOW = 2
    }
}
