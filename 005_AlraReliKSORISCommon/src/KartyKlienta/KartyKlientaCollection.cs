using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    /// <summary>
    /// Kolekcja KartyKlienta
    /// </summary>

    public class KartyKlientaCollection : List<KartaKlienta>
    {
    }
}
