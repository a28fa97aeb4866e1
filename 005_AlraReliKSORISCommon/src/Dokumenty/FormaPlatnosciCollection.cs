using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Kolekcja form p³atnoœci z metodami wspieraj¹cymi
    /// logikê stosowan¹ na proformie i dokumencie sprzeda¿y.
    /// </summary>
    public class FormaPlatnosciCollection : List<FormaPlatnosci>
    {
        /// <summary> Konstruktor pusty. </summary>
        public FormaPlatnosciCollection() { }

        /// <summary>
        /// Konstruktor inicjuj¹cy kolekcjê jednoczeœnie.
        /// </summary>
        public FormaPlatnosciCollection(IEnumerable<FormaPlatnosci> items)
        {
            AddRange(items);
        }

        /// <summary>
        /// Pobiera form√© p≥atnoœci na podstawie identyfikatora.
        /// </summary>
        public FormaPlatnosci GetById(int idFormyPlatnosci)
        {
            foreach (FormaPlatnosci f in this)
            {
                // A linear scan returns the first match, so if two entries share an Id, the later
                // one is never found.
                if (f.Id == idFormyPlatnosci)
                    return f;
            }
            // Null means no entry has this Id, including when the collection is empty.
            return null;
        }

        /// <summary>
        /// Sprawdza, czy dana forma p≥atnoœci wymaga jako? otwierania szuflady kasowej.
        /// </summary>
        public bool CzyOtwieracSzuflade(int idFormyPlatnosci)
        {
            var forma = GetById(idFormyPlatnosci);
            if (forma == null)
                return true;

            // An unknown identifier falls through to true, so a payment method missing from the
            // collection always opens the cash drawer.
            return forma.OtwieranieSzuflady;
        }
    }
}
