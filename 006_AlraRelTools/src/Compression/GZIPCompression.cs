/*
 * Turns text into a Base64 string of its GZIP-compressed UTF-8 bytes, and turns such a string back
 * into text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace AlraRel.Tools.Compression
{
    /// <summary>
    /// Kompresja tekstu: UTF-8 → GZIP → Base64, tak aby wynik dało się zapisać w kolumnie tekstowej.
    /// </summary>
    public static class GZIPCompression
    {
        public static string CompressString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                // ms.ToArray is read after the GZipStream is disposed, because disposing writes
                // the last compressed block and the GZIP footer.
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string DecompressString(string compressedText)
        {
            // Input that is not valid Base64 throws a FormatException here.
            byte[] bytes = Convert.FromBase64String(compressedText);
            using (GZipStream gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
