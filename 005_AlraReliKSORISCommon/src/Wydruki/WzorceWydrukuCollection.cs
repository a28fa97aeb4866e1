/*
 * A list of print templates whose GetById returns the first template with the given Id, or null;
 * GetDataZeSterownikami uses that null to add each template only once.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class WzorceWydrukuCollection : List<WzorzecWydruku>
    {
        public WzorzecWydruku GetById(int idWzorca)
        {
            foreach (WzorzecWydruku wzorzec in this)
            {
                if (wzorzec.Id == idWzorca)
                {
                    return wzorzec;
                }
            }

            return null;
        }
    }

}
