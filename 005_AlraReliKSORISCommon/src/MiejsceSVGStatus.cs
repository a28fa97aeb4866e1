/*
 * Eight states numbered 0 to 7; WOLNE is 0, so default(MiejsceSVGStatus) equals WOLNE.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum MiejsceSVGStatus
    {
        WOLNE = 0,
        WYBRANE = 1,
        ZAJETE = 2,
        NIEDOSTEPNE = 3,
        Z_REZERWACJI = 4,
        KARNET_INNY_KARNET = 5,
        KARNET_ROZNE_TERMINY = 6,
        BRAK_UPRAWNIEN = 7
    }
}
