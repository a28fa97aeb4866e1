/*
 * A list of printer drivers with two lookups. GetById returns the first driver with the given Id,
 * or null if there is none. GetByTyp returns a new collection of every driver with the given Typ;
 * it is empty when nothing matches, and the original list is not changed.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class SterownikDrukarkiCollection : List<SterownikDrukarki>
    {

        public SterownikDrukarki GetById(int idSterownika)
        {
            foreach (SterownikDrukarki sterownik in this)
            {
                if (sterownik.Id == idSterownika)
                {
                    return sterownik;
                }
            }

            return null;
        }

        public SterownikDrukarkiCollection GetByTyp(int typ)
        {
            SterownikDrukarkiCollection sterowniki = new SterownikDrukarkiCollection();
            foreach (var sterownik in this)
            {
                if (sterownik.Typ == typ)
                {
                    sterowniki.Add(sterownik);
                }
            }
            return sterowniki;
        }

    }
}
