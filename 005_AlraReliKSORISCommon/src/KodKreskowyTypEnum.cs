/*
 * Twelve code kinds numbered 1 to 14; 10 and 13 have no member.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum KodKreskowyTypEnum
    {
        BILET = 1,
        KARNET = 2,
        DOKUMENT = 3,
        BON = 4,
        PRACOWNIK = 5,
        KARTA_KLIENTA = 6,
        PRZEPUSTKA = 7,
        KOD_RABATOWY = 8,
        REZERWACJA = 9,
        BILET_ZBIORCZY = 11,
        PAKIET_VOUCHEROW = 12,
        BILET_PARKINGOWY = 14
    }
}
