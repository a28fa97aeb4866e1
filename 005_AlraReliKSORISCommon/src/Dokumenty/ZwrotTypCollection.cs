using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>Lista typów zwrotów</summary>
    public class ZwrotTypCollection : List<ZwrotTyp>
    {
        /// <summary> Konstruktor </summary>
        public ZwrotTypCollection() { }
        /// <summary> Konstruktor </summary>
        /// <param name="items">Elementy do skopiowania do listy</param>
        public ZwrotTypCollection(IEnumerable<ZwrotTyp> items) => AddRange(items);
    }
}
