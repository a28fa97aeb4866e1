/*
 * Reads typed attribute values from LINQ to XML elements. Each helper first checks the element and
 * then the attribute, and returns the caller's default when either one is absent.
 */
using System.Xml.Linq;

namespace AlraRel.iKSORIS.Common
{
    public static class LinqXmlHelper
    {
        public static int GetIntAttribute(XElement element, string attributeName, int defaultValue)
        {
            if (element == null)
            {
                return defaultValue;
            }
            if (element.Attribute(attributeName) == null)
            {
                return defaultValue;
            }
            int ret = defaultValue;
            // TryParse writes 0 to ret when parsing fails, so a present but non-numeric value such
            // as "abc" returns 0, not defaultValue.
            int.TryParse(element.Attribute(attributeName).Value, out ret);
            return ret;
        }

        public static string GetStringAttribute(XElement element, string attributeName, string defaultValue)
        {
            if (element == null)
            {
                return defaultValue;
            }
            if (element.Attribute(attributeName) == null)
            {
                return defaultValue;
            }
            // A present but empty attribute returns an empty string, not the default.
            return element.Attribute(attributeName).Value;
        }

        public static bool GetBoolAttribute(XElement element, string attributeName, bool defaultValue)
        {
            if (element == null)
            {
                return defaultValue;
            }
            if (element.Attribute(attributeName) == null)
            {
                return defaultValue;
            }
            // Only these exact spellings are recognised. Values such as "yes" or " true" with a
            // leading space match neither list and yield defaultValue.
            if (element.Attribute(attributeName).Value == "1" || element.Attribute(attributeName).Value == "T" || element.Attribute(attributeName).Value == "True" || element.Attribute(attributeName).Value == "TRUE" || element.Attribute(attributeName).Value == "true")
            {
                return true;
            }
            if (element.Attribute(attributeName).Value == "0" || element.Attribute(attributeName).Value == "F" || element.Attribute(attributeName).Value == "False" || element.Attribute(attributeName).Value == "FALSE" || element.Attribute(attributeName).Value == "false")
            {
                return false;
            }
            return defaultValue;
        }
    }
}
