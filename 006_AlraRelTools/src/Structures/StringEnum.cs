using System;
using System.Reflection;

namespace AlraRel.Tools.Structures
{
    /// <summary>
    /// Tekst przypisany do wartości wyliczenia, odczytywany przez StringEnum.GetStringValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        private string _Value;

        public StringValueAttribute(string value)
        {
            _Value = value;
        }

        public string Value
        {
            get { return _Value; }
        }
    }

    public static class StringEnum
    {
        /// <summary>
        /// Tekst z atrybutu StringValue danej wartości; null, gdy wartość go nie ma (także dla
        /// liczby spoza wyliczenia).
        /// </summary>
        public static string GetStringValue(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return null;
            StringValueAttribute[] attrs = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
            return attrs.Length > 0 ? attrs[0].Value : null;
        }
    }
}
