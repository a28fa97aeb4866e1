/*
 * Internal message type codes, numbered explicitly with a gap between 1 and 5.
 */
namespace AlraRel.iKSORIS.Common.WiadomosciWewnetrzne
{
    public enum WIADOMOSCWEWNETRZNA_TYP {
        OGOLNY = 1,
        BENEFIT_BLAD_KASY = 5
    }
}
