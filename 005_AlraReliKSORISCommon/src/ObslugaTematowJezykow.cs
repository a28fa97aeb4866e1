/*
 * Three modes, with BRAK as 0 and therefore the default.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum ObslugaTematowJezykow
    {
        BRAK = 0,

        W_TERMINIE = 1,

        W_REZERWACJI = 2
    }
}
