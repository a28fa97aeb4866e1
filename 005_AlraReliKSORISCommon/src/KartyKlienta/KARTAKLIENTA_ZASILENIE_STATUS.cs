/*
 * Two status codes, AKTYWNE = 1 and PRZEDAWNIONE = 4; 2 and 3 are unnamed.
 */
namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public enum KARTAKLIENTA_ZASILENIE_STATUS
    {
        AKTYWNE = 1,

        PRZEDAWNIONE = 4
    }
}
