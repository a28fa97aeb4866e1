/*
 * Two values, Sprzedaz = 1 and Nota = 2, with zero unnamed.
 */
namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public enum TypDokumentuProwizji
    {
        Sprzedaz = 1,
        Nota = 2
    }
}
