using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Kolekcja BindingList składająca się z obiektów typu <see cref="DokumentPozycjaBiletBase"/>
    /// </summary>
    public class DokumentPozycjaBiletBaseCollection : BindingList<DokumentPozycjaBiletBase>
    {
        #region Konstruktory

        public DokumentPozycjaBiletBaseCollection()
        { }

        public DokumentPozycjaBiletBaseCollection(IList<DokumentPozycjaBiletBase> list)
            : base(list)
        { }
        #endregion

        /// <summary>
        /// Zwraca bilety dostępne do zwrotu (Status 1, 2,7,9)
        /// </summary>
        /// <returns></returns>
        public DokumentPozycjaBiletBaseCollection GetPozycjeBiletyDoZwrotu()
        {
            // Positions stay in their original order, so the result keeps the list order; an empty
            // list gives an empty collection.
            DokumentPozycjaBiletBaseCollection result = new DokumentPozycjaBiletBaseCollection();

            foreach (DokumentPozycjaBiletBase pozycja in this)
            {
                List<int> obslugiwaneStatusyBiletu = new List<int>() { 1, 2, 7, 9 };
                // Status values are compared as raw numbers; a position whose Bilet is null throws
                // here, so every position must carry a ticket.
                if (obslugiwaneStatusyBiletu.Contains(pozycja.Bilet.Status))
                {
                    result.Add(pozycja);
                }
            }

            return result;
        }

        /// <summary>
        /// Zwraca sumę cen brutto pozycji
        /// </summary>
        /// <returns></returns>
        public decimal GetWartosc()
        {
            // An empty collection sums to 0, so a document without positions has zero value
            // instead of failing.
            return this.Sum(p => p.CenaBrutto);
        }

        /// <summary>
        /// Wyszukuje i zwraca pozycję o podanym identyfikatorze biletu
        /// </summary>
        /// <param name="idBiletu"></param>
        /// <returns></returns>
        public DokumentPozycjaBiletBase GetByIdBiletu(int idBiletu)
        {
            // Returns the first match or null; if several positions point to the same ticket id,
            // only the earliest is found.
            return this.FirstOrDefault(p => p.Bilet.Id == idBiletu);
        }

        /// <summary>
        /// Zwraca kolekcję identyfikatorów biletów
        /// </summary>
        /// <returns></returns>
        public List<int> GetBiletyIdsArray()
        {
            return this.Select(p => p.Bilet.Id).ToList();
        }
        /// <summary>
        /// Grupuje pozycje dokumentu po identyfikatorze pozycji. Każdej pozycji zapewnia dostęp do bazowych obiektów biletów
        /// </summary>
        /// <param name="pozycje"></param>
        /// <returns></returns>
        public Dictionary<int, List<BiletBase>> GrupujPoPozycjiDokumentu(DokumentPozycjaBiletBaseCollection pozycje)
        {
            // Works on the collection passed in, not on this one, so the caller picks the
            // positions to group.
            Dictionary<int, List<BiletBase>> grupy = new Dictionary<int, List<BiletBase>>();
            foreach (DokumentPozycjaBiletBase pozycja in pozycje)
            {
                if (!grupy.ContainsKey(pozycja.Id))
                {
                    grupy.Add(pozycja.Id, new List<BiletBase>());
                }
                // Several tickets may share one position id, e.g. two rows with Id 5 give grupy[5]
                // holding two tickets; the cast fails if a ticket is not a BiletBase.
                grupy[pozycja.Id].Add((BiletBase)pozycja.Bilet);
            }
            return grupy;
        }
    }
}
