/*
 * Five kinds numbered 1, 2, 4, 5 and 6; value 3 has no member.
 */
namespace AlraRel.iKSORIS.Common.Karnety
{
    public enum KARNETDEFINICJA_RODZAJ
    {
        ZDEFINIOWANE_TERMINY = 1,

        TERMINY_WG_KRYTERIOW = 2,

        TERMINY_WG_KRYTERIOW_BEZ_GWARANCJI_MIEJSCA = 4,

        ABONAMENT = 5,

        TERMINY_WG_KRYTERIOW_BEZ_GWARANCJI_MIEJSCA_WYMIENIANY = 6
    }
}
