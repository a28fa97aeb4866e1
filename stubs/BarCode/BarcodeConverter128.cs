// Stand-in for the BarCode library (not available): turns a text into the characters that a
// Code 128 barcode font draws as bars (start B, data, checksum, stop).
using System.Text;

namespace BarCode
{
    public static class BarcodeConverter128
    {
        private const int START_B = 104;

        /// <summary>
        /// Code set B: each printable ASCII character (32..126) has the value code - 32. The
        /// checksum is (104 + sum of position * value) mod 103. Values 0..94 are drawn by the font
        /// at value + 32, values 95..106 at value + 100 (start B = 204, stop = 206).
        /// </summary>
        public static string StringToBarcode(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";

            StringBuilder sb = new StringBuilder();
            sb.Append(FontChar(START_B));
            int suma = START_B;
            int pozycja = 1;
            foreach (char c in value)
            {
                if (c < 32 || c > 126)
                    return "";
                suma += pozycja++ * (c - 32);
                sb.Append(c);
            }
            sb.Append(FontChar(suma % 103));
            sb.Append((char)206);
            return sb.ToString();
        }

        private static char FontChar(int wartosc)
        {
            return (char)(wartosc < 95 ? wartosc + 32 : wartosc + 100);
        }
    }
}
