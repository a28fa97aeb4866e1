/*
 * Converts between text and Mazovia bytes, one byte per character in both directions. The
 * constructor builds a 256-entry byte-to-char table from code page 437, overriding the positions
 * listed in PolskieZnaki, and a reverse char-to-byte dictionary from it. GetBytes and GetChars
 * then only look entries up.
 */
using System.Collections.Generic;
using System.Text;

namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Strona kodowa Mazovia: CP437 z polskimi literami w miejscach 0x86-0xA7.
    /// Znaki spoza strony kodowej są zamieniane na '?'.
    /// </summary>
    public class MazoviaEncoding : Encoding
    {
        private static readonly Dictionary<int, char> PolskieZnaki = new Dictionary<int, char>
        {
            { 0x86, 'ą' }, { 0x8D, 'ć' }, { 0x8F, 'Ą' }, { 0x90, 'Ę' }, { 0x91, 'ę' }, { 0x92, 'ł' },
            { 0x95, 'Ć' }, { 0x98, 'Ś' }, { 0x9C, 'Ł' }, { 0x9E, 'ś' }, { 0xA0, 'Ź' }, { 0xA1, 'Ż' },
            { 0xA2, 'ó' }, { 0xA3, 'Ó' }, { 0xA4, 'ń' }, { 0xA5, 'Ń' }, { 0xA6, 'ź' }, { 0xA7, 'ż' }
        };

        // Declared after PolskieZnaki: static fields are initialised in order.
        public static readonly MazoviaEncoding Mazovia = new MazoviaEncoding();

        private readonly char[] toChar = new char[256];
        private readonly Dictionary<char, byte> toByte = new Dictionary<char, byte>();

        public MazoviaEncoding()
        {
            // Code page 437 must be available through Encoding.GetEncoding, or construction fails,
            // including that of the static Mazovia instance.
            Encoding cp437 = Encoding.GetEncoding(437);
            for (int i = 0; i < 256; ++i)
            {
                char c;
                if (!PolskieZnaki.TryGetValue(i, out c))
                    c = cp437.GetChars(new[] { (byte)i })[0];
                toChar[i] = c;
                // When a character occurs at several positions, the lowest byte wins. CP437
                // characters displaced by Polish letters encode as '?' unless they also occur
                // elsewhere in the table.
                if (!toByte.ContainsKey(c))
                    toByte[c] = (byte)i;
            }
        }

        public override string EncodingName => "Mazovia";

        /// <summary>
        /// Every character takes exactly one byte, so the counts equal the input length.
        /// </summary>
        public override int GetByteCount(char[] chars, int index, int count) => count;

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; ++i)
            {
                byte b;
                bytes[byteIndex + i] = toByte.TryGetValue(chars[charIndex + i], out b) ? b : (byte)'?';
            }
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count) => count;

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            // Every byte value has an entry, so decoding never fails.
            for (int i = 0; i < byteCount; ++i)
                chars[charIndex + i] = toChar[bytes[byteIndex + i]];
            return byteCount;
        }

        public override int GetMaxByteCount(int charCount) => charCount;

        public override int GetMaxCharCount(int byteCount) => byteCount;
    }
}
