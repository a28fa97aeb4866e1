/*
 * Wraps winscard calls for one card connection. Connect creates a user-scope context the first
 * time and connects to the named reader. GetAttribute and Transmit then use the card handle and
 * the negotiated protocol kept in fields. APDUCommand turns a short command into bytes, and
 * APDUResponse splits a reply into data and the two status bytes. Every winscard result goes
 * through Check, which turns any non-zero code into an exception. Disconnect releases the card and
 * then the context, zeroing both fields so Connect can start again.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.PCSC
{
    /// <summary>
    /// Atrybuty czytnika/karty odczytywane przez SCardGetAttrib (klasa ICC state = 9).
    /// </summary>
    public enum SCARD_ATTR_VALUE : uint
    {
        ATR_STRING = 0x00090303
    }

    /// <summary>
    /// Polecenie APDU (ISO 7816-4): CLA INS P1 P2 [Lc dane] [Le].
    /// </summary>
    public class APDUCommand
    {
        public byte Class { get; private set; }
        public byte Ins { get; private set; }
        public byte P1 { get; private set; }
        public byte P2 { get; private set; }
        public byte[] Data { get; private set; }
        public byte Le { get; private set; }

        public APDUCommand(byte bCla, byte bIns, byte bP1, byte bP2, byte[] baData, byte bLe)
        {
            Class = bCla;
            Ins = bIns;
            P1 = bP1;
            P2 = bP2;
            Data = baData;
            Le = bLe;
        }

        /// <summary>
        /// Short APDU layout: Lc and the data are added only when there is data, and Le only when
        /// it is non-zero. For example, CLA 00, INS B0, no data and Le 0x10 give five bytes, 00 B0
        /// P1 P2 10. With three data bytes and Le 0 the array holds 4 + 1 + 3 = 8 bytes. Lc is one
        /// byte, so it can hold data lengths up to 255.
        /// </summary>
        public byte[] ToArray()
        {
            int dataLength = Data == null ? 0 : Data.Length;
            byte[] result = new byte[4 + (dataLength > 0 ? 1 + dataLength : 0) + (Le > 0 ? 1 : 0)];
            result[0] = Class;
            result[1] = Ins;
            result[2] = P1;
            result[3] = P2;
            int i = 4;
            if (dataLength > 0)
            {
                result[i++] = (byte)dataLength;
                Array.Copy(Data, 0, result, i, dataLength);
                i += dataLength;
            }
            if (Le > 0)
                result[i] = Le;
            return result;
        }
    }

    /// <summary>
    /// Odpowiedź APDU: dane i słowo statusu SW1 SW2.
    /// </summary>
    public class APDUResponse
    {
        public byte[] Data { get; private set; }
        public byte SW1 { get; private set; }
        public byte SW2 { get; private set; }

        /// <summary>
        /// The last two bytes are SW1 and SW2, and everything before them is Data. For example, the
        /// reply 90 00 gives empty Data with SW1 0x90 and SW2 0x00. A reply shorter than two bytes
        /// throws.
        /// </summary>
        public APDUResponse(byte[] response)
        {
            if (response.Length < 2)
                throw new Exception("Niepełna odpowiedź APDU");
            Data = new byte[response.Length - 2];
            Array.Copy(response, Data, Data.Length);
            SW1 = response[response.Length - 2];
            SW2 = response[response.Length - 1];
        }
    }

    /// <summary>
    /// Karta w czytniku PC/SC (winscard): połączenie, odczyt atrybutu i wymiana poleceń APDU.
    /// Błąd wywołania PC/SC kończy się wyjątkiem z kodem zwróconym przez winscard.
    /// </summary>
    public class PCSC_CardNative
    {
        private IntPtr _Context = IntPtr.Zero;
        private IntPtr _Card = IntPtr.Zero;
        private uint _Protocol;

        [DllImport("winscard.dll")]
        private static extern int SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

        [DllImport("winscard.dll")]
        private static extern int SCardReleaseContext(IntPtr hContext);

        [DllImport("winscard.dll", CharSet = CharSet.Unicode)]
        private static extern int SCardConnect(IntPtr hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, out IntPtr phCard, out uint pdwActiveProtocol);

        [DllImport("winscard.dll")]
        private static extern int SCardDisconnect(IntPtr hCard, int dwDisposition);

        [DllImport("winscard.dll")]
        private static extern int SCardTransmit(IntPtr hCard, ref SCard_IO_Request pioSendPci, byte[] pbSendBuffer, int cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref int pcbRecvLength);

        [DllImport("winscard.dll")]
        private static extern int SCardGetAttrib(IntPtr hCard, uint dwAttrId, byte[] pbAttr, ref int pcbAttrLen);

        /// <summary>
        /// Zero is success. Any other value throws, with the operation name and the code written as
        /// eight hex digits; a negative code shows its two's-complement bits.
        /// </summary>
        private static void Check(int result, string operation)
        {
            if (result != 0)
                throw new Exception(string.Format("PC/SC {0}: 0x{1:X8}", operation, result));
        }

        /// <summary>
        /// The context is created only once and reused on later connects. _Card and _Protocol are
        /// filled by SCardConnect for use by GetAttribute and Transmit.
        /// </summary>
        public void Connect(string reader, SHARE share, PROTOCOL protocol)
        {
            if (_Context == IntPtr.Zero)
                Check(SCardEstablishContext((uint)SCOPE.User, IntPtr.Zero, IntPtr.Zero, out _Context), "SCardEstablishContext");
            Check(SCardConnect(_Context, reader, (uint)share, (uint)protocol, out _Card, out _Protocol), "SCardConnect");
        }

        /// <summary>
        /// Wartość atrybutu karty jako ciąg szesnastkowy.
        /// </summary>
        public string GetAttribute(SCARD_ATTR_VALUE attribute)
        {
            int length = 0;
            // The first call, with a null buffer, only asks for the length. The second call fills
            // a buffer of that size. Only the length returned by the second call is converted, two
            // hex digits per byte, so bytes 3B 8F become "3B8F".
            Check(SCardGetAttrib(_Card, (uint)attribute, null, ref length), "SCardGetAttrib");
            byte[] value = new byte[length];
            Check(SCardGetAttrib(_Card, (uint)attribute, value, ref length), "SCardGetAttrib");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < length; ++i)
                sb.Append(value[i].ToString("X2"));
            return sb.ToString();
        }

        public APDUResponse Transmit(APDUCommand command)
        {
            // The send PCI carries the protocol chosen at Connect and the size of the structure
            // itself.
            SCard_IO_Request pci = new SCard_IO_Request { m_dwProtocol = _Protocol, m_cbPciLength = (uint)Marshal.SizeOf(typeof(SCard_IO_Request)) };
            byte[] send = command.ToArray();
            // The buffer has room for Le data bytes plus SW1 and SW2; with Le 0 only the status
            // word fits. receiveLength goes in as the capacity and comes back as the count
            // received, and the response is cut to that count.
            byte[] receive = new byte[command.Le + 2];
            int receiveLength = receive.Length;
            Check(SCardTransmit(_Card, ref pci, send, send.Length, IntPtr.Zero, receive, ref receiveLength), "SCardTransmit");
            byte[] response = new byte[receiveLength];
            Array.Copy(receive, response, receiveLength);
            return new APDUResponse(response);
        }

        /// <summary>
        /// The card is disconnected before its context is released. A failed SCardDisconnect throws
        /// before the context is released, leaving both fields set. The result of
        /// SCardReleaseContext is not checked.
        /// </summary>
        public void Disconnect(DISCONNECT disposition)
        {
            if (_Card != IntPtr.Zero)
            {
                Check(SCardDisconnect(_Card, (int)disposition), "SCardDisconnect");
                _Card = IntPtr.Zero;
            }
            if (_Context != IntPtr.Zero)
            {
                SCardReleaseContext(_Context);
                _Context = IntPtr.Zero;
            }
        }
    }
}
