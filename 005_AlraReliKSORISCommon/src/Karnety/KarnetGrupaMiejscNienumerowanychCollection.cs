/*
 * A bindable list of unnumbered seat-group entries for a pass, with helpers that extract their
 * seat groups or keep only those belonging to one object.
 */
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Karnety
{
    public class KarnetGrupaMiejscNienumerowanychCollection : BindingList<KarnetGrupaMiejscNienumerowanych>
    {
        public GrupaMiejscCollection GetGrupyMiejscCollection()
        {
            GrupaMiejscCollection collection = new GrupaMiejscCollection();
            // Each entry's GrupaMiejsc is added in list order, so the result lines up one-to-one
            // with the entries, duplicates included.
            foreach (KarnetGrupaMiejscNienumerowanych k in this)
            {
                collection.Add(k.GrupaMiejsc);           
            }
            return collection;
        }
        
        /// <summary>
        /// Returns a new collection holding the same entry objects whose seat group has the given
        /// IdObiektu; the original list is left unchanged.
        /// </summary>
        public KarnetGrupaMiejscNienumerowanychCollection GetGrupyDlaObiektu(int idObiektu)
        {
            KarnetGrupaMiejscNienumerowanychCollection collection = new KarnetGrupaMiejscNienumerowanychCollection();
            foreach (KarnetGrupaMiejscNienumerowanych k in this)
            {
                if (k.GrupaMiejsc.IdObiektu == idObiektu)
                {
                    collection.Add(k);
                }
            }
            return collection;
        }        
    }
}
