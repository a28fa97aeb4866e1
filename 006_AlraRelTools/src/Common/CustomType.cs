/*
 * Two thin subclasses of DBDictionary: a filter-data type that can be seeded from an existing
 * dictionary, and an empty result type.
 */
using System.Collections.Generic;

namespace AlraRel.Tools.Common
{
    public class DBFilterData : DBDictionary
    {
        public DBFilterData() { }
        public DBFilterData(Dictionary<string, object> values) :base(values) { }
    }

    public class DBResultDictionary : DBDictionary
    {
        public DBResultDictionary() { }
    }
}
