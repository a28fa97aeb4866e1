/*
 * Binding list of visualisations, looked up by id or narrowed to one Obiekt id.
 */
using System.ComponentModel;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    public class WizualizacjaCollection : BindingList<Wizualizacja>
    {
        public Wizualizacja GetById(int idWizualizacji)
        {
            // SingleOrDefault returns null when no id matches and throws when two or more do.
            return this.SingleOrDefault(w => w.Id == idWizualizacji);
        }
        public WizualizacjaCollection GetWizualizacjeDlaObiektu(int idObiektu)
        {
            WizualizacjaCollection clone = new WizualizacjaCollection();
            foreach (Wizualizacja w in this)
            {
                if (w.IdObiektu == idObiektu)
                    clone.Add(w);
            }
            return clone;
        }

    }
}
