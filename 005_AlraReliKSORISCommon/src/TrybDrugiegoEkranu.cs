/*
 * Three modes; WYLACZONY is 0, so it is the default value.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum TrybDrugiegoEkranu
    {
        WYLACZONY = 0,
        KASA = 1,
        EKRANY = 2
    }
}
