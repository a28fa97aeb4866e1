/*
 * Plain list of Wydarzenie items, used for query results and the cache.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    public class WydarzenieCollection : List<Wydarzenie>
    {
    }
}
