using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    /// <summary>
    /// Kolekcja KartyKlientaKategoria
    /// </summary>
    
    public class KategoriaKartyKlientaCollection : List<KartaKlientaKategoria>
    {
        /// <summary>
        /// Kolekcja aktywnych kategorii
        /// </summary>
        /// <returns></returns>
        public KategoriaKartyKlientaCollection GetAktywne()
        {
            KategoriaKartyKlientaCollection aktywne = new KategoriaKartyKlientaCollection();
            // The result is a new collection, so changing it does not affect the source list.
            aktywne.AddRange(this.Where(kk => kk.Aktywna == true));
            return aktywne;
        }

        /// <summary>
        /// Kolekcja aktywnych oraz element z podanym id, pozwala w edycji na posiadanie wszystkich aktualnych opcji + opcje aktualnej karty,
        /// nawet w przypadku nieaktywności opcji.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IEnumerable<KartaKlientaKategoria> GetAktywneOrById(int id)
        {
            // Evaluated lazily: the filter runs over the current list each time the result is
            // enumerated.
            return this.Where(kk => kk.Aktywna == true || kk.Id == id);
        }
    }
}
