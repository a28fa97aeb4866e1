/*
 * Declares the Windows print spooler calls and structures and uses them to send raw data to a
 * printer. SendStringToPrinter encodes the text in the requested code page, copies it to unmanaged
 * memory and passes it to SendBytesToPrinter. SendBytesToPrinter opens the printer, starts a RAW
 * document and a page, writes the buffer, then ends the page and the document and closes the
 * printer. The result is true only when every byte was written, and the unmanaged buffer is freed
 * even if sending throws.
 */
using System;
using System.Runtime.InteropServices;

namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Wywołania bufora wydruku Windows (winspool.drv) używane do wydruku RAW i odczytu statusu.
    /// </summary>
    public static class PrinterExtern
    {
        /// <summary>
        /// This is a class so it is passed by reference as a DOC_INFO_1 pointer. A null pOutputFile
        /// sends the job to the printer, and the RAW data type passes the bytes on without driver
        /// rendering.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        /// <summary>
        /// LayoutKind.Sequential keeps the field order of the Win32 PRINTER_DEFAULTS layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PRINTERDEFAULTS
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
            public int pDevMode;
            public int DesiredAccess;
        }

        /// <summary>
        /// The field order must match the Win32 PRINTER_INFO_2 layout exactly, because a level-2
        /// GetPrinter buffer is read field by field in this order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class PRINTER_INFO_2
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pServerName;
            [MarshalAs(UnmanagedType.LPStr)] public string pPrinterName;
            [MarshalAs(UnmanagedType.LPStr)] public string pShareName;
            [MarshalAs(UnmanagedType.LPStr)] public string pPortName;
            [MarshalAs(UnmanagedType.LPStr)] public string pDriverName;
            [MarshalAs(UnmanagedType.LPStr)] public string pComment;
            [MarshalAs(UnmanagedType.LPStr)] public string pLocation;
            public IntPtr pDevMode;
            [MarshalAs(UnmanagedType.LPStr)] public string pSepFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pPrintProcessor;
            [MarshalAs(UnmanagedType.LPStr)] public string pDatatype;
            [MarshalAs(UnmanagedType.LPStr)] public string pParameters;
            public IntPtr pSecurityDescriptor;
            public int Attributes;
            public int Priority;
            public int DefaultPriority;
            public int StartTime;
            public int UntilTime;
            public int Status;
            public int cJobs;
            public int AveragePPM;
        }

        /// <summary>
        /// Level 6 carries only the printer status word.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PRINTER_INFO_6
        {
            public int dwStatus;
        }

        /// <summary>
        /// The handle returned in hPrinter stays open until ClosePrinter is called with it.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Returns the spooler job id, or 0 on failure. Level 1 tells it to expect the DOCINFOA
        /// layout.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// dwWritten can be lower than dwCount, so a true return alone does not mean everything was
        /// sent.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        [DllImport("winspool.drv", EntryPoint = "ReadPrinter", SetLastError = true, ExactSpelling = true)]
        public static extern bool ReadPrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwNoBytesRead);

        /// <summary>
        /// When cbBuf is too small, the call fails and reports the required size in pcbNeeded. The
        /// usual pattern is to call once with 0 and again with a buffer of that size.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool GetPrinter(IntPtr hPrinter, int dwLevel, IntPtr pPrinter, int cbBuf, out int pcbNeeded);

        [DllImport("winspool.drv", EntryPoint = "SetPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern bool SetPrinter(IntPtr hPrinter, int level, IntPtr pPrinter, int command);

        /// <summary>
        /// Odczyt dwukierunkowy z portu monitora drukarki Boca (biblioteka monitora Boca);
        /// zwraca liczbę odczytanych bajtów.
        /// </summary>
        [DllImport("BocaBidi.dll", EntryPoint = "ReceiveData", CharSet = CharSet.Ansi)]
        public static extern int ReceiveData([MarshalAs(UnmanagedType.LPStr)] string portName, IntPtr buffer);
    }

    /// <summary>
    /// Wysyłanie danych RAW do drukarki przez bufor wydruku Windows.
    /// </summary>
    public static class RawPrinterHelper
    {
        /// <summary>
        /// Wysyła bajty jako jedno zadanie RAW o nazwie docName; false, gdy nie udało się
        /// otworzyć drukarki, zadania lub strony albo zapisać danych.
        /// </summary>
        public static bool SendBytesToPrinter(string docName, string szPrinterName, IntPtr pBytes, int dwCount)
        {
            IntPtr hPrinter;
            bool bSuccess = false;
            PrinterExtern.DOCINFOA di = new PrinterExtern.DOCINFOA { pDocName = docName, pDataType = "RAW" };

            // Normalize puts the name into Unicode normalization form C before it is marshalled to
            // ANSI. A null name throws here.
            if (PrinterExtern.OpenPrinter(szPrinterName.Normalize(), out hPrinter, IntPtr.Zero))
            {
                // The nesting makes each End or Close run only when its matching Start or Open
                // succeeded.
                if (PrinterExtern.StartDocPrinter(hPrinter, 1, di) > 0)
                {
                    if (PrinterExtern.StartPagePrinter(hPrinter))
                    {
                        int dwWritten;
                        // Success requires both a true return and every byte reported as written.
                        bSuccess = PrinterExtern.WritePrinter(hPrinter, pBytes, dwCount, out dwWritten) && dwWritten == dwCount;
                        // Cleanup runs in reverse order of the starts whether or not the write
                        // succeeded, and its own results are ignored.
                        PrinterExtern.EndPagePrinter(hPrinter);
                    }
                    PrinterExtern.EndDocPrinter(hPrinter);
                }
                PrinterExtern.ClosePrinter(hPrinter);
            }
            return bSuccess;
        }

        /// <summary>
        /// Koduje tekst w stronie kodowej codePage i wysyła go jako zadanie RAW.
        /// </summary>
        public static bool SendStringToPrinter(string docName, string szPrinterName, string szString, int codePage)
        {
            // An unknown code page number throws here, before any unmanaged memory is allocated.
            byte[] bytes = System.Text.Encoding.GetEncoding(codePage).GetBytes(szString);
            // WritePrinter takes a pointer, so the bytes go into COM task memory, which the
            // finally block releases even when sending throws.
            IntPtr pBytes = Marshal.AllocCoTaskMem(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, pBytes, bytes.Length);
                return SendBytesToPrinter(docName, szPrinterName, pBytes, bytes.Length);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pBytes);
            }
        }

        public static bool SendStringToPrinter(string szPrinterName, string szString, int codePage)
        {
            // Jobs sent without a document name appear in the print queue as iKSORIS.
            return SendStringToPrinter("iKSORIS", szPrinterName, szString, codePage);
        }
    }
}
