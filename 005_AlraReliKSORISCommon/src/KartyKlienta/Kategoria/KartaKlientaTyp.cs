/*
 * Three kinds numbered 1 to 3, each with a StringValue display label.
 */
using AlraRel.Tools.Structures;

namespace AlraRel.iKSORIS.Common.KartyKlienta.Kategoria
{
    public enum KartaKlientaTyp
    {
        [StringValue("Wewnętrzna")] WEWNETRZNA = 1,

        [StringValue("Zewnętrzna")] ZEWNETRZNA = 2,

        [StringValue("Karta PIU")] PIU = 3
    }
}
