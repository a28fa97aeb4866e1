/*
 * Decrypts a Base64 string encrypted with Rijndael using 256-bit blocks in CBC mode. The public
 * Decode splits the decoded bytes into a 32-byte IV followed by the ciphertext, and turns the hex
 * key into bytes. It then hands both to DecryptRJ256. Errors other than iKsorisException are
 * wrapped in one that carries the encoded input.
 */
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace AlraRel.iKSORIS.Common.Security
{
    public class RijndaelPasswordEncryption
    {
        /// <summary>
        /// długosc inicjalizacji szyfru
        /// </summary>
        private const int IV_LENGTH = 32;

        /// <summary>
        /// Zwraca tablicę bajtową z zakodowanego w formacie ciągu 
        /// </summary>
        private byte[] PackH(string hex)
        {

            // An odd-length hex string gets a trailing '0', so "abc" becomes "abc0" and yields the
            // bytes 0xAB and 0xC0.
            if ((hex.Length % 2) == 1)
                hex += '0';

            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < hex.Length; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);

            return bytes;

        }
        /// <summary>
        /// zwraca tablicę bajtową z kodu base64
        /// </summary>
        private byte[] Decode(string str)
        {
            return Convert.FromBase64String(str);
        }
        /// <summary>
        /// dekoduje dane
        /// </summary>
        public string Decode(string key, string encoded)
        {

            try
            {

                byte[] both = Decode(encoded);
                byte[] iv = both.Take(IV_LENGTH).ToArray(); //pierwsze 32 bajty
                byte[] cypher = both.Skip(IV_LENGTH).ToArray(); //pozostała część
                byte[] keyBytes = PackH(key);

                // A hex key of 63 or 64 characters gives the 32 bytes required here.
                if (keyBytes.Length != IV_LENGTH)
                    throw new iKsorisException("Klucz dla kodowania Rijndael musi być 32 bajtowy");

                // Zero padding leaves NUL characters after the plaintext, and TrimEnd strips them.
                // NULs that really ended the message are lost too.
                return DecryptRJ256(cypher, iv, keyBytes).TrimEnd('\0');
            }
            catch (iKsorisException)
            {
                // The key-length error passes through as is instead of being wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                throw new iKsorisException("Błąd dekodowania Rijndael", "Błąd dekodowania Rijndael (encoded:" + encoded + ")", ex);
            }

        }

        private string DecryptRJ256(byte[] cypher, byte[] iv, byte[] key)
        {
            string message = "";

            using (RijndaelManaged rj256 = new RijndaelManaged())
            {
                try
                {
                    rj256.Padding = PaddingMode.Zeros; //None - występują błędy EOF
                    rj256.Mode = CipherMode.CBC;
                    rj256.KeySize = 256;
                    // A 256-bit block needs a 32-byte IV, matching IV_LENGTH.
                    rj256.BlockSize = 256;
                    rj256.Key = key;
                    rj256.IV = iv;


                    using (MemoryStream ms = new MemoryStream(cypher))
                    using (CryptoStream cs = new CryptoStream(ms, rj256.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    using (StreamReader reader = new StreamReader(cs))
                    {
                        // Only the text up to the first line break is returned.
                        message = reader.ReadLine();
                    }
                }
                finally
                {
                    rj256.Clear();
                }
            }

            return message;
        }

    }
}
