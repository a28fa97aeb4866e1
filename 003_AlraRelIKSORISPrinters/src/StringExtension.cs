/*
 * String extensions for centring text in a fixed width and cutting it into equal-length pieces.
 */
using System;

namespace AlraRel.IKSORIS.Printers
{
    public static class StringExtension
    {
        public static string PadBoth(this string str, int length)
        {
            int spaces = length - str.Length;
            // An odd amount of spare space goes to the right: "ab" at length 7 has 5 spaces and
            // padLeft 4, giving two spaces, ab, then three spaces.
            int padLeft = spaces / 2 + str.Length;
            return str.PadLeft(padLeft).PadRight(length);
        }

        public static string[] SplitByLen(this string value, int length)
        {
            int max = value.Length;
            var count = (max + length - 1) / length;
            var res = new string[count];

            for (int i = 0; i < count; i++)
            {
                // Math.Min shortens the last piece to what remains, so "abcdefg" with length 3
                // gives "abc", "def", "g"; an empty string gives an empty array, and length 0
                // throws DivideByZeroException.
                res[i] = value.Substring(i * length, Math.Min(length, max));
                max -= length;
            }
            return res;
        }
    }
}
