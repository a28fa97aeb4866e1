using System.Text;

namespace AlraRel.Tools.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Format daty PHP (date()) na format .NET: d→dd, j→d, m→MM, n→M, y→yy, Y→yyyy, H→HH,
        /// h→hh, G→H, g→h, i→mm, s→ss; pozostałe znaki bez zmian. Np. "d.m.Y H:i" → "dd.MM.yyyy HH:mm".
        /// </summary>
        public static string FromPHPtoCSharp(this string format)
        {
            if (format == null)
                return null;
            StringBuilder sb = new StringBuilder();
            foreach (char c in format)
            {
                switch (c)
                {
                    case 'd': sb.Append("dd"); break;
                    case 'j': sb.Append("d"); break;
                    case 'm': sb.Append("MM"); break;
                    case 'n': sb.Append("M"); break;
                    case 'y': sb.Append("yy"); break;
                    case 'Y': sb.Append("yyyy"); break;
                    case 'H': sb.Append("HH"); break;
                    case 'h': sb.Append("hh"); break;
                    case 'G': sb.Append("H"); break;
                    case 'g': sb.Append("h"); break;
                    case 'i': sb.Append("mm"); break;
                    case 's': sb.Append("ss"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
