/*
 * Fetches contractors by adding "Typ" 5 to the caller's filter and delegating to
 * Kontrahent.GetData. The caller's filter object stays changed afterwards.
 */
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class Organizator : Kontrahent
    {
        public static KontrahentCollection GetData(DBFilterData filter)
        {
            filter.Add("Typ", 5);

            return Kontrahent.GetData(filter);
        }
    }
}
