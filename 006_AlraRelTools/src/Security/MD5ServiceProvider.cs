using System;
using System.Text;
using System.Security.Cryptography;

namespace AlraRel.Tools.Security
{
    /// <summary>
    /// Returns the MD5 digest as 32 lowercase hex characters.
    /// </summary>
    public static class MD5ServiceProvider
    {
        /// <summary>
        /// Metoda szyfruje tekst przesłany.
        /// </summary>
        /// <param name="input">Tekst do zaszyfrowania</param>
        /// <returns>zwraca tekst zaszyfrowany MD5</returns>
        public static string Compute(string input)
        {
            // Encoding.Default depends on the runtime and system settings, so the same text can
            // hash differently on different machines.
            return Compute(input, Encoding.Default);
        }
        
        public static string Compute(string input, bool removeAccents)
        {
            return Compute(input, Encoding.Default, removeAccents);
        }

        /// <summary>
        /// Metoda szyfruje tekst przesłany.
        /// </summary>
        /// <param name="input">Tekst do zaszyfrowania</param>
        /// <param name="encoding">Kodowanie tekstu</param>
        /// <returns>zwraca tekst zaszyfrowany MD5</returns>
        public static string Compute(string input, Encoding encoding)
        {
            byte[] inputArray = encoding.GetBytes(input);
            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            byte[] retArray = md5provider.ComputeHash(inputArray);
            string result = "";
            for (int i = 0; i < retArray.Length; i++)
            {
                // Bytes below 16 get a leading zero so each byte takes two hex digits: 0x0a
                // becomes "0a".
                if (retArray[i] < 16)
                    result += "0" + retArray[i].ToString("x");
                else
                    result += retArray[i].ToString("x");
            }
            return result;
        }

        /// <summary>
        /// Metoda szyfruje tekst przesłany.
        /// </summary>
        /// <param name="input">Tekst do zaszyfrowania</param>
        /// <param name="encoding">Kodowanie tekstu</param>
        /// <param name="removeAccents">Usuwa polskie literki z tekstu</param>
        /// <returns>zwraca tekst zaszyfrowany MD5</returns>
        public static string Compute(string input, Encoding encoding, bool removeAccents)
        {
            byte[] inputArray;
            if (removeAccents)
                inputArray = encoding.GetBytes(RemoveAccent(input));
            else
                inputArray = encoding.GetBytes(input);

            MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
            byte[] retArray = md5provider.ComputeHash(inputArray);
            string result = "";
            for (int i = 0; i < retArray.Length; i++)
            {
                if (retArray[i] < 16)
                    result += "0" + retArray[i].ToString("x");
                else
                    result += retArray[i].ToString("x");
            }
            return result;
        }

        /// <summary>
        /// Encodes the text with the named code page and decodes the bytes as ASCII. ASCII decoding
        /// turns every byte above 127 into "?", so the hashed text can differ from the input.
        /// </summary>
        private static string RemoveAccent(string txt)
        {
            Byte[] bytes = System.Text.Encoding.GetEncoding("Cyrillic").GetBytes(txt);
            return System.Text.Encoding.ASCII.GetString(bytes);
        }
    }
}
