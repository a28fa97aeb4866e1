/*
 * A list of Jezyk objects with a lookup by Id, plus the same lookup as an extension on any
 * List<Jezyk>.
 */
#region Using

using System.Collections.Generic;

#endregion

namespace AlraRel.iKSORIS.Common
{
    public class JezykCollection : List<Jezyk>
    {
        #region methods
        public bool ContainsId(int id)
        {
            foreach (Jezyk jez in this)
            {
                if (jez.Id == id)
                    return true;
            }
            return false;
        }
        #endregion
    }
    static class Rozszerzenia
    {
        /// <summary>
        /// Linear scan: returns true on the first matching Id, and false for an empty list.
        /// </summary>
        public static bool ContainsId(this List<Jezyk> list, int id)
        {
            foreach (Jezyk jez in list)
            {
                if (jez.Id == id)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
