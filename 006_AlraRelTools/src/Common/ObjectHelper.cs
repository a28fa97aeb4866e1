/*
 * Static helpers: a parameterless delegate type, and GetLineNo, which returns the 1-based line
 * after dropping carriage returns, or an empty string when out of range.
 */
using System;

namespace AlraRel.Tools.Common
{
    public static class ObjectHelper
    {
        public delegate void SimpleDelegate();

        public static string GetLineNo(string text,  int lineno)
        {
            string[] rows = text.Replace("\r","").Split(new char[] { '\n' });
            if (lineno > 0 && lineno <= rows.Length)
            {
                return rows[lineno - 1];
            }
            return "";
        }
    }

}
