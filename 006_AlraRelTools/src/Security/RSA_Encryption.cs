/*
 * Encrypts and decrypts UTF-8 text as Base64 with one RSA provider shared by the whole process.
 * AssignParameter must run first, since it creates that provider from an XML key, and each call
 * replaces the previous one.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace AlraRel.Tools.Security
{
    public class RSA_Encryption
    {
        static RSACryptoServiceProvider rsa;

        public static void AssignParameter(string key)
        {
            rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(key);
        }

        public static string EncryptData(string data2Encrypt) 
        {
            byte[] dataToEncrypt = Encoding.UTF8.GetBytes(data2Encrypt);
            return Convert.ToBase64String(rsa.Encrypt(dataToEncrypt, false)); // Not OAEP padding
        }

        public static string DecryptData(string data2Decrypt, bool safe)
        {
            // Bad Base64 throws here, outside the try, even when safe is true.
            byte[] dataToDecrypt = Convert.FromBase64String(data2Decrypt);
            try
            {
                byte[] decryptedData = rsa.Decrypt(dataToDecrypt, false);
                return Encoding.UTF8.GetString(decryptedData);
            }
            catch (CryptographicException e)
            {
                // With safe set, a failed decryption returns an empty string instead of throwing.
                if (safe)
                {
                    return "";
                }
                throw e;
            }
        }

    }
}
