/*
 * Twelve named codes from 1 to 13. Code 12 has no member, so casting 12 or 0 yields an unnamed
 * value.
 */
namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public enum TypPozycjiDokumentu
    {
        Bilet = 1,

        Towar = 2,

        PozycjaDokumentuKasowego = 3,

        Karnet = 4,

        Voucher = 5,

        Minuty = 6,

        PakietVoucherow = 7,

        Darowizna = 8,

        BiletAbonamentowy = 9,

        Depozyt = 10,

        Zasilenie = 11,

        ParkingRozliczenie = 13
    }
}
