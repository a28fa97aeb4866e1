// Stand-in for the outside BarCode library (no registry serves it): only BarcodeConverter128.StringToBarcode,
// which 005 calls to turn a ticket/card code into the text printed with a Code 128 barcode font.
using System.Text;

namespace BarCode
{
    /// <summary>
    /// Code 128 for barcode fonts: symbol values 0-94 are the characters 32-126, values 95-106 the characters 195-206
    /// (start B = 204, start C = 205, stop = 206). Runs of digits go through code set C (two digits per symbol).
    /// </summary>
    public static class BarcodeConverter128
    {
        private const int START_B = 104;
        private const int START_C = 105;
        private const int CODE_B = 100;
        private const int CODE_C = 99;
        private const int STOP = 106;

        public static string StringToBarcode(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            foreach (char c in value)
            {
                if (c < 32 || c > 126)
                    return "";
            }

            StringBuilder result = new StringBuilder();
            int checksum = 0;
            int position = 0;
            bool setC = false;
            int i = 0;
            while (i < value.Length)
            {
                // set C pays off for 4 digits at the start or the end, else for 6 digits
                int needed = (i == 0 || i + 4 == value.Length) ? 4 : 6;
                if (!setC && DigitsAt(value, i, needed))
                {
                    Add(result, i == 0 ? START_C : CODE_C, ref checksum, ref position);
                    setC = true;
                }
                else if (i == 0)
                {
                    Add(result, START_B, ref checksum, ref position);
                }

                if (setC)
                {
                    if (DigitsAt(value, i, 2))
                    {
                        Add(result, (value[i] - '0') * 10 + (value[i + 1] - '0'), ref checksum, ref position);
                        i += 2;
                        continue;
                    }
                    Add(result, CODE_B, ref checksum, ref position);
                    setC = false;
                }
                Add(result, value[i] - 32, ref checksum, ref position);
                i++;
            }
            result.Append(Symbol(checksum % 103));
            result.Append(Symbol(STOP));
            return result.ToString();
        }

        private static bool DigitsAt(string value, int start, int count)
        {
            if (start + count > value.Length)
                return false;
            for (int i = start; i < start + count; i++)
            {
                if (value[i] < '0' || value[i] > '9')
                    return false;
            }
            return true;
        }

        private static void Add(StringBuilder result, int symbol, ref int checksum, ref int position)
        {
            // the start symbol counts with weight 1, the next symbols with their position
            checksum += symbol * (position == 0 ? 1 : position);
            position++;
            result.Append(Symbol(symbol));
        }

        private static char Symbol(int symbol)
        {
            return (char)(symbol < 95 ? symbol + 32 : symbol + 100);
        }
    }
}
