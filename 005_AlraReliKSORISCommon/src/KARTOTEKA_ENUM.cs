/*
 * Thirty-eight named codes with explicit values from 1 to 47. Numbers 15, 16, 20, 21, 41 to 44 and
 * 46 have no member. Because the values are fixed codes and not positions, stored numbers must be
 * cast directly, and new members need an unused value.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum KARTOTEKA_ENUM
    {
        WYDARZENIA = 1,

        GRUPY_WYDARZEN = 2,

        LOKALIZACJE = 3,

        TEMATYWYDARZEN = 4,

        KATEGORIETEMATOWWYDARZEN = 5,

        PRZEPUSTKI = 6,

        KATEGORIEPRZEPUSTEK = 7,

        DEFINICJEKARNETOW = 8,

        KATEGORIEKARTKLIENTA = 9,

        KONTRAHENCI = 10,

        OBIEKTY = 11,

        RABATY = 12,

        TERMINY = 13,

        TOWARY = 14,

        KARNETYDEFINICJEKATEGORIE = 17,

        POZYCJECENNIKA = 18,

        CENNIKI = 19,

        GRUPAMIEJSC = 22,

        REZERWACJA = 23,

        KATEGORIAREZERWACJI = 24,

        KATEGORIADOKUMENTU = 25,

        SERIEBONOW = 26,

        GRUPYTOWAROW = 27,

        POZYCJEHARMONOGRAMU = 28,

        JEZYKI = 29,

        KARTYKLIENTA = 30,

        MIEJSCA = 31,

        DZIALYPRACOWNIKOW = 32,

        RABATYKODYKONTRAHENCI = 33,

        SEKTORY = 34,

        SLOWNIKIWARTOSCI = 35,

        STEROWNIKIDRUKAREK = 36,

        KATEGORIEZADAN = 37,

        KATEGORIETOWAROW = 38,

        STANOWISKO = 39,

        PRACOWNIK = 40,

        /// <summary>
        /// The jump from 40 to 45 and then 47 leaves 46 without a member.
        /// </summary>
        DOKUMENT = 45,

        FIRMA = 47
    }
}
