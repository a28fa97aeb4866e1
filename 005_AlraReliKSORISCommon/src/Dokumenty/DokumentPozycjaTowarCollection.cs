using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Kolekcja BindingList składająca się z obiektów typu <see cref="DokumentPozycjaTowar"/>
    /// </summary>
    public class DokumentPozycjaTowarCollection : BindingList<DokumentPozycjaTowar>
    {
        #region Konstruktory

        /// <summary>
        /// Binding list so grids see positions being added or removed.
        /// </summary>
        public DokumentPozycjaTowarCollection()
        { }

        #endregion
    }
}
