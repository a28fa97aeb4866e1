using System;
using System.Runtime.InteropServices;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.PCSC
{
    /// <summary>
    /// Field order and types mirror the native reader-state structure used by PC/SC calls.
    /// </summary>
    public struct SCard_ReaderState
    {
        public string m_szReader;/* reader name */
        public IntPtr m_pvUserData;/* user defined data */
        public UInt32 m_dwCurrentState;/* current state of reader at time of call */
        public UInt32 m_dwEventState;/* state of reader after state change */
        public UInt32 m_cbAtr;/* Number of bytes in the returned ATR. */
        /// <summary>
        /// The ATR buffer is a fixed 36 bytes; m_cbAtr gives how many of them are valid.
        /// </summary>
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] m_rgbAtr;/* Atr of currently inserted card, if any. */
    };

    /// <summary>
    /// Protocol and length header passed with PC/SC send and receive calls.
    /// </summary>
    public struct SCard_IO_Request
    {
        public UInt32 m_dwProtocol;
        public UInt32 m_cbPciLength;
    };
}
