/*
 * Enumerates ten BILET_STATUS values as explicit integer codes 0 through 9, with no gaps.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum BILET_STATUS
    {
        ZAREZERWOWANY = 0,
        SPRZEDANY = 1,
        SPRAWDZONY = 2,
        ZWROCONY_DO_KASY = 3,
        ZWROCONY_DO_REZERWACJI = 4,
        NIEWYKUPIONY = 5,
        ZAMOWIONY = 6,
        ZABLOKOWANY = 7,
        ANULOWANY = 8,
        ROZLICZONY = 9
    }
}
