/*
 * Exception that carries a message, an inner exception and an XML string, kept in a private field.
 */
using System;

namespace AlraRel.Tools.Svg
{
    public class SvgException : Exception
    {
        string _xmlNode;

        public SvgException(string message, string xmlNode, Exception innerException)
            : base(message, innerException)
        {
            _xmlNode = xmlNode;
        }
    }
}
