/*
 * Four modes; values 3 and 4 repeat 1 and 2 with the WYDRUKMIEJSC suffix.
 */
namespace AlraRel.iKSORIS.Common.Wydruki
{
    public enum BiletZbiorczyTyp 
    {
        WG_TERMINOW = 1,
        WG_TERMINOW_I_POZYCJICENNIKA = 2,
        WG_TERMINOW_WYDRUKMIEJSC = 3,
        WG_TERMINOW_I_POZYCJICENNIKA_WYDRUKMIEJSC = 4,
    }
}
