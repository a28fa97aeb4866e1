/*
 * Stores print settings by name and reads them back typed, returning a default when a key is
 * absent. Ints and bools are unboxed directly and throw if stored as another type; string lists
 * come back null when missing or of another type.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki
{
    public class WydrukSettings : Dictionary<string, object>
    {
        public int GetIntValue(string name, int defaultValue = 0)
        {
            if (ContainsKey(name))
            {
                return (int)this[name];
            }
            return defaultValue;
        }

        public bool GetBoolValue(string name, bool defaultValue = false)
        {
            if (ContainsKey(name))
            {
                return (bool)this[name];
            }
            return defaultValue;
        }

        public List<string> GetStringListValue(string name)
        {
            if (ContainsKey(name))
            {
                return this[name] as List<string>;
            }
            return null;
        }
    }
}
