/*
 * A typed list of Rezerwacja objects with only a parameterless constructor and no added behaviour.
 */
using System.Collections.Generic;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Rezerwacje
{
    public class RezerwacjaCollection : List<Rezerwacja>
    {
        public RezerwacjaCollection()
        {

        }
    }
}
