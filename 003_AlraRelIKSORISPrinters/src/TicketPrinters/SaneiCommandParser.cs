/*
 * Turns a printer pattern into raw command text by replacing each <NAME> token with a control
 * character, with a byte given in decimal, or with digit-pair bytes for <KOD...>; all other text
 * passes through unchanged.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;


namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public static class SaneiCommandParser
    {
        public static string ParsePattern(string pattern)
        {
            // Token names may hold only word characters, so <> matches with an empty name and is
            // removed, while brackets around other characters stay literal.
            Regex regex = new Regex(@"((\<)(?<pole>(\w*))(\>))");
            MatchEvaluator evaluator = new MatchEvaluator(Podmien);
            return regex.Replace(pattern, evaluator);
        }

        private static string Podmien(Match m)
        {
            string pole = m.Groups["pole"].Value;
            if (pole.StartsWith("KOD"))
            {
                return SaneiSK1_311.GetEpson128CodeBytes(pole.Substring(3));
            }
            switch (pole)
            {
                case "HT":
                    return "\u0009";
                case "ESC":
                    return "\x1b";
                case "GS":
                    return "\x1d";
                case "LF":
                    return "\x0a";
                case "FF":
                    return "\x0c";
                case "FS":
                    return "\x1c";
                case @"\":
                    return @"\";
                case "0":
                    return "\x00";
                case "DLE":
                    return "\x10";
                case "EOT":
                    return "\x04";
                default:
                    int liczba = 0;
                    // A decimal token becomes one byte decoded with code page 852, e.g. <27> gives
                    // ESC; the cast keeps the low eight bits, so <300> gives 44. Unknown names
                    // come back without their brackets.
                    if (Int32.TryParse(pole, out liczba))
                    {
                        byte[] bytes = new byte[1] { (byte)liczba };
                        return Encoding.GetEncoding(852).GetString(bytes);
                    }
                    return pole;
            }
        }
    }
}
