// Device stand-in helper: the Mazovia code page (code page 437 with the Polish letters at
// 0x86-0xA7) in which Thermal-protocol printers take their text.
using System.Collections.Generic;
using System.Text;

namespace FiscalPrinterDevice
{
    public class Mazovia : Encoding
    {
        public static readonly Mazovia Instance = new Mazovia();

        private readonly char[] znaki = new char[256];
        private readonly Dictionary<char, byte> bajty = new Dictionary<char, byte>();

        public Mazovia()
        {
            string polskie = "\u0086ą\u008Dć\u008FĄ\u0090Ę\u0091ę\u0092ł\u0095Ć\u0098Ś\u009CŁ\u009Eś\u00A0Ź\u00A1Ż\u00A2ó\u00A3Ó\u00A4ń\u00A5Ń\u00A6ź\u00A7ż";
            Encoding cp437 = GetEncoding(437);
            for (int i = 0; i < 256; ++i)
                znaki[i] = cp437.GetChars(new[] { (byte)i })[0];
            for (int i = 0; i < polskie.Length; i += 2)
                znaki[polskie[i]] = polskie[i + 1];
            // Filled from byte 255 down, so where two bytes decode to the same character, the
            // lower byte is the one GetBytes writes back.
            for (int i = 255; i >= 0; --i)
                bajty[znaki[i]] = (byte)i;
        }

        public override int GetByteCount(char[] chars, int index, int count) { return count; }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; ++i)
            {
                byte b;
                bytes[byteIndex + i] = bajty.TryGetValue(chars[charIndex + i], out b) ? b : (byte)'?';
            }
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count) { return count; }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; ++i)
                chars[charIndex + i] = znaki[bytes[byteIndex + i]];
            return byteCount;
        }

        public override int GetMaxByteCount(int charCount) { return charCount; }

        public override int GetMaxCharCount(int byteCount) { return byteCount; }
    }
}
