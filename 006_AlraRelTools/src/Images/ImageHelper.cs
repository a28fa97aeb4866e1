/*
 * Converts between System.Drawing images and encoded byte arrays through in-memory streams, using
 * JPEG when no format is given.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace AlraRel.Tools.Images
{
    public class ImageHelper
    {
        public static byte[] ImageToByteArray(Image imageIn)
        {
            return ImageToByteArray(imageIn, ImageFormat.Jpeg);
        }

        public static byte[] ImageToByteArray(Image imageIn, ImageFormat format)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms,format);
            return ms.ToArray();
        }

        public static Image ByteArrayToImage(byte[] byteArrayIn)
        {
            // An empty array yields null rather than an image.
            if (byteArrayIn.Length == 0)
                return null;
            MemoryStream ms = new MemoryStream(byteArrayIn);
            return Image.FromStream(ms);
        }
    }
}
