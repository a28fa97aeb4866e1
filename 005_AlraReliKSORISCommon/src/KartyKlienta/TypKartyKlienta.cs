/*
 * Two values, MPV = 1 and SPV = 2.
 */
namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public enum TypKartyKlienta
    {
        MPV = 1,
        SPV = 2
    }
}
