/*
 * Two operation codes, 1 and 2, each carrying a StringValue display label.
 */
using AlraRel.Tools.Structures;

namespace AlraRel.iKSORIS.Common.KartyKlienta.Historia
{
    public enum KartaKlientaHistoriaOperacja
    {
        [StringValue("Zasilenie punktami")] ZASILENIE_PUNKTAMI = 1,

        [StringValue("Punkty za zakup")] PUNKTY_ZA_ZAKUP = 2
    }
}
