/*
 * Five status codes numbered 1 to 5 consecutively.
 */
namespace AlraRel.iKSORIS.Common.PakietyVoucherow
{
    public enum PAKIETVOUCHEROW_STATUS
    {
        ZAMOWIONY = 1,

        SPRZEDANY = 2,

        ZREALIZOWANY_CZESCIOWO = 3,
        ZREALIZOWANY_W_CALOSCI = 4,
        ZWROCONY = 5
    }
}
