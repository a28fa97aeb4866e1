// Stand-in for BarcodeLib (CODE128 bar-code images in WindowsTicketPrinter), encoding the bars
// with the ZXing.Net package.
using System.Drawing;
using System.Text;
using ZXing.OneD;

namespace BarcodeLib
{
    public enum TYPE { CODE128 }

    public class Barcode
    {
        /// <summary>Modules of the last encoded symbol, '1' for a bar and '0' for a space.</summary>
        public string EncodedValue { get; private set; } = "";

        private static bool[] Modules(TYPE type, string data)
        {
            return new Code128Writer().encode(data);
        }

        public Image Encode(TYPE type, string data)
        {
            bool[] modules = Modules(type, data);
            StringBuilder sb = new StringBuilder(modules.Length);
            foreach (bool m in modules)
                sb.Append(m ? '1' : '0');
            EncodedValue = sb.ToString();
            return DoEncode(type, data, false, Color.Black, Color.White, modules.Length, 50);
        }

        /// <summary>
        /// Draws the symbol stretched to width x height; includeLabel adds the data under the bars.
        /// </summary>
        public static Image DoEncode(TYPE type, string data, bool includeLabel, Color foreColor, Color backColor, int width, int height)
        {
            bool[] modules = Modules(type, data);
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush fore = new SolidBrush(foreColor))
            {
                g.Clear(backColor);
                float module = (float)width / modules.Length;
                float barHeight = includeLabel ? height * 0.8f : height;
                for (int i = 0; i < modules.Length; ++i)
                    if (modules[i])
                        g.FillRectangle(fore, i * module, 0, module, barHeight);
                if (includeLabel)
                    using (Font f = new Font(FontFamily.GenericMonospace, height * 0.12f, GraphicsUnit.Pixel))
                        g.DrawString(data, f, fore, 0, barHeight);
            }
            return bitmap;
        }
    }
}
