/*
 * Small helpers that turn strings into numbers or encoded bytes, falling back to zero when the
 * text does not parse.
 */
using System;

namespace AlraRel.IKSORIS.Printers
{
    static class ParserHelper
    {
        public static int ParseIntIn(string value)
        {
            int result = 0;
            // TryParse leaves result at 0 on failure, so null, empty, overflowing or non-numeric
            // text such as "12a" returns 0 and nothing throws.
            Int32.TryParse(value, out result);
            return result;
        }
        public static float ParseFloatIn(string value)
        {
            float result = 0.00f;
            // Parsed with the current culture's number format; on failure the result is 0.
            float.TryParse(value, out result);
            return result;
        }

        public static byte[] StringToASCIIByte(string value)
        {
            return System.Text.Encoding.ASCII.GetBytes(value);
        }

        public static byte[] StringToUnicodeByte(string value)
        {
            // Gives UTF-16 little-endian bytes with no byte order mark, two bytes for each
            // character of most text.
            return System.Text.Encoding.Unicode.GetBytes(value);
        }

    }
}
