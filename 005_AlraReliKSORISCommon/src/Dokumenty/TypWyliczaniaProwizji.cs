/*
 * Two values, Procent = 1 and Kwota = 2; zero has no member.
 */
namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public enum TypWyliczaniaProwizji
    {
        Procent = 1,
        Kwota = 2
    }
}
