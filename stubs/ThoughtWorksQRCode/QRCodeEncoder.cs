// Stand-in for ThoughtWorks.QRCode's QRCodeEncoder (QR images on tickets in WindowsTicketPrinter
// and ZXP3TicketPrinter), drawing the symbol with the QRCoder package.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        /// <summary>QRCoder chooses the mode from the content itself; kept for the callers.</summary>
        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; } = 4;

        /// <summary>Symbol version 1-40; 0 picks the smallest that holds the content.</summary>
        public int QRCodeVersion { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        public Bitmap Encode(string content, Encoding encoding)
        {
            QRCodeGenerator.ECCLevel ecc;
            switch (QRCodeErrorCorrect)
            {
                case ERROR_CORRECTION.L: ecc = QRCodeGenerator.ECCLevel.L; break;
                case ERROR_CORRECTION.Q: ecc = QRCodeGenerator.ECCLevel.Q; break;
                case ERROR_CORRECTION.H: ecc = QRCodeGenerator.ECCLevel.H; break;
                default: ecc = QRCodeGenerator.ECCLevel.M; break;
            }
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, ecc, encoding.WebName == Encoding.UTF8.WebName, false,
                QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale > 0 ? QRCodeScale : 1, Color.Black, Color.White, false);
            }
        }
    }
}
