using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    /// <summary>
    /// Kolekcja KartyKlientaHistoria
    /// </summary>

    public class KartyKlientaHistoriaCollection : List<KartaKlientaHistoria>
    {
    }
}
