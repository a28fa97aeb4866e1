/*
 * Four modes numbered 1 to 4, each with a lower-case StringValue display label; zero has no
 * member.
 */
using AlraRel.Tools.Structures;

namespace AlraRel.iKSORIS.Common.KartyKlienta.Kategoria
{
    public enum KartaKlientaWaznosc
    {
        [StringValue("bez ważności")] BEZ_WAZNOSCI = 1,

        [StringValue("ręcznie")] RECZNIE = 2,

        [StringValue("liczba dni od dodania")] LICZBA_DNI_OD_DODANIA = 3,

        [StringValue("liczba dni od aktywacji")] LICZBA_DNI_OD_AKTYWACJI = 4
    }
}
