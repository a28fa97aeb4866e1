/*
 * Four values numbered 1 to 4, all sharing the TYP_WYSWIETLANIA_CZASU_ prefix; zero is unnamed.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum TypWyswietlaniaCzasuTerminu
    {
        TYP_WYSWIETLANIA_CZASU_DATA_ROZP = 1,

        TYP_WYSWIETLANIA_CZASU_DATA_GODZ_ROZP = 2,

        TYP_WYSWIETLANIA_CZASU_DATA_ROZP_ZAK = 3,

        TYP_WYSWIETLANIA_CZASU_DATA_GODZ_ROZP_ZAK = 4
    }
}
