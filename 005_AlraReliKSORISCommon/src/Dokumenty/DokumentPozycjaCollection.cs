/*
 * Bindable list of document line items that raises change notifications for data binding.
 */
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaCollection : BindingList<DokumentPozycja>
    {
        public DokumentPozycjaCollection() : base()
        {
        }
    }
}
