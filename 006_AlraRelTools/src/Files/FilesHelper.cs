using System.IO;
using System.Text;

namespace AlraRel.Tools.Files
{
    public static class FilesHelper
    {
        // Znaki niedozwolone w nazwach plików Windows; Path.GetInvalidFileNameChars zależy od systemu.
        const string ZnakiNiedozwolone = "<>:\"/\\|?*";

        /// <summary>
        /// Nazwa pliku z tekstu (np. numeru dokumentu "FV/12/2024"): znaki niedozwolone i sterujące
        /// zamienione na "_", całość przycięta do maxLength znaków.
        /// </summary>
        public static string SanitizeFileName(string fileName, int maxLength)
        {
            if (string.IsNullOrEmpty(fileName))
                return "";
            char[] systemowe = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(fileName.Length);
            foreach (char c in fileName.Trim())
            {
                if (c < 32 || ZnakiNiedozwolone.IndexOf(c) >= 0 || System.Array.IndexOf(systemowe, c) >= 0)
                    sb.Append('_');
                else
                    sb.Append(c);
            }
            string wynik = sb.ToString();
            if (maxLength > 0 && wynik.Length > maxLength)
                wynik = wynik.Substring(0, maxLength);
            return wynik;
        }
    }
}
