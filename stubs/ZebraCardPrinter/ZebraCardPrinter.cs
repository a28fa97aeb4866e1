// Stand-in for the card-printer SDK (ZBRPrinter/ZBRGraphics printer and graphics calls, and the
// network smart-card encoder ZSCEncodeAP) used by ZXP3TicketPrinter. No device is driven: the
// printer always reports ready, graphics are drawn into an in-memory card bitmap, and the
// encoder sees no readers. Return values follow the callers: 1 = success, 0 = failure.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.ZXP3
{
    public class ZBRPrinter
    {
        private bool _Open;

        /// <summary>
        /// Any non-empty driver name succeeds here and no printer is contacted, whereas the SDK
        /// opens the named printer driver. An empty or null name gives 0 but still leaves error at
        /// 0.
        /// </summary>
        public int Open(byte[] driverName, out int error)
        {
            error = 0;
            _Open = driverName != null && driverName.Length > 0;
            return _Open ? 1 : 0;
        }

        public int Close(out int error)
        {
            error = 0;
            _Open = false;
            return 1;
        }

        public bool IsReady(out int error)
        {
            error = 0;
            return _Open;
        }

        /// <summary>
        /// No card is moved into the encoding station, unlike the SDK. The result only reflects
        /// whether Open succeeded.
        /// </summary>
        public int StartSmartCard(out int error)
        {
            error = 0;
            return _Open ? 1 : 0;
        }

        public int EndSmartCard(out int error)
        {
            error = 0;
            return _Open ? 1 : 0;
        }
    }

    public class ZBRGraphics
    {
        /// <summary>Card face at 300 dpi (CR-80).</summary>
        public const int CardWidth = 1006;
        public const int CardHeight = 640;

        private Bitmap _Card;
        private Graphics _Graphics;

        /// <summary>The last card face sent by PrintGraphics.</summary>
        public Bitmap LastPrinted { get; private set; }

        public int InitGraphics(byte[] driverName, out int error)
        {
            error = 0;
            _Card = new Bitmap(CardWidth, CardHeight);
            _Graphics = Graphics.FromImage(_Card);
            _Graphics.Clear(Color.White);
            return 1;
        }

        public Graphics GetGraphics()
        {
            return _Graphics;
        }

        private static Color ToColor(int color)
        {
            return Color.FromArgb(255, (color >> 16) & 0xFF, (color >> 8) & 0xFF, color & 0xFF);
        }

        public int DrawTextUnicodeEx(int x, int y, int angle, int alignment, byte[] text, byte[] font, int fontSize, int fontStyle, int color, out int error)
        {
            error = 0;
            if (_Graphics == null) { error = 1; return 0; }
            using (Font f = new Font(Encoding.ASCII.GetString(font), fontSize <= 0 ? 8 : fontSize, (FontStyle)fontStyle))
            using (Brush b = new SolidBrush(ToColor(color)))
            {
                GraphicsState state = _Graphics.Save();
                _Graphics.TranslateTransform(x, y);
                _Graphics.RotateTransform(angle);
                _Graphics.DrawString(Encoding.Unicode.GetString(text), f, b, 0, 0);
                _Graphics.Restore(state);
            }
            return 1;
        }

        public int DrawBarcode(int x, int y, int rotation, int barcodeType, int barWidthRatio, int barcodeMultiplier, int barcodeHeight, int textUnder, byte[] barcodeData, out int error)
        {
            error = 0;
            if (_Graphics == null) { error = 1; return 0; }
            string data = Encoding.ASCII.GetString(barcodeData);
            GraphicsState state = _Graphics.Save();
            _Graphics.TranslateTransform(x, y);
            _Graphics.RotateTransform(rotation);
            // The printer firmware renders the symbol; the stand-in marks its place with the data.
            _Graphics.DrawRectangle(Pens.Black, 0, 0, data.Length * 10 * (barcodeMultiplier <= 0 ? 1 : barcodeMultiplier), barcodeHeight);
            using (Font f = new Font(FontFamily.GenericMonospace, 8))
                _Graphics.DrawString(data, f, Brushes.Black, 0, textUnder != 0 ? barcodeHeight : 0);
            _Graphics.Restore(state);
            return 1;
        }

        public int DrawLine(int x1, int y1, int x2, int y2, int color, float thickness, out int error)
        {
            error = 0;
            if (_Graphics == null) { error = 1; return 0; }
            using (Pen p = new Pen(ToColor(color), thickness))
                _Graphics.DrawLine(p, x1, y1, x2, y2);
            return 1;
        }

        public int DrawRect(int x, int y, int width, int height, float thickness, int color, out int error)
        {
            error = 0;
            if (_Graphics == null) { error = 1; return 0; }
            using (Pen p = new Pen(ToColor(color), thickness))
                _Graphics.DrawRectangle(p, x, y, width, height);
            return 1;
        }

        /// <summary>
        /// The card face is kept as a copy in LastPrinted instead of being sent to a printer. The
        /// drawing surface stays open until CloseGraphics.
        /// </summary>
        public int PrintGraphics(out int error)
        {
            error = 0;
            if (_Card == null) { error = 1; return 0; }
            _Graphics.Flush();
            LastPrinted = (Bitmap)_Card.Clone();
            return 1;
        }

        public int CloseGraphics(out int error)
        {
            error = 0;
            if (_Graphics != null) _Graphics.Dispose();
            if (_Card != null) _Card.Dispose();
            _Graphics = null;
            _Card = null;
            return 1;
        }
    }
}

namespace nsSCEncodeAppFrameWork
{
    /// <summary>
    /// Network smart-card encoder of the card printer. The stand-in finds no reader, so the
    /// calls fail with an error message.
    /// </summary>
    public class ZSCEncodeAP
    {
        public bool GetSmartCardReaderNames(string[] printerAddresses, ref string readerName, ref string readerList, ref string readerId, ref string lastError)
        {
            readerList = "";
            lastError = "Brak czytnika kart (" + string.Join(",", printerAddresses) + ")";
            return false;
        }

        public bool ConnectToReader(string[] printerAddresses, bool exclusive, ref string lastError)
        {
            lastError = "Brak czytnika kart (" + string.Join(",", printerAddresses) + ")";
            return false;
        }

        public bool DisconnectFromReader(ref string lastError)
        {
            lastError = "";
            return true;
        }
    }
}
