/*
 * Keeps one shared printer handle, with a RAW document already started on it, so commands can be
 * written to the printer and status bytes read back. Separate ticket documents go through
 * RawPrinterHelper as their own jobs. OpenPrinterToReadAndWrite must succeed before
 * SendCommandToPrinter or ReadPrinter do anything; while the handle is zero they return false or
 * an empty array. ClosePrinterToReadAndWrite ends the document, closes the handle and sets it back
 * to zero. Failures are reported through the static Log event, together with the last Win32 error
 * code.
 */
using System;
using System.Runtime.InteropServices;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.Sanei
{
    /// <summary>
    /// Wydruk RAW na drukarce Sanei oraz wysyłanie poleceń i odczyt odpowiedzi (status) przez
    /// uchwyt drukarki otwarty do zapisu i odczytu.
    /// </summary>
    public static class SaneiRawPrinterHelper
    {
        public static event EventHandler<LogEventArgs> Log;

        /// <summary>
        /// Zero means no handle is open. The class is static, so one handle is shared by every
        /// caller in the process.
        /// </summary>
        private static IntPtr _Handle = IntPtr.Zero;

        public static bool IsOpenToReadAndWrite
        {
            get { return _Handle != IntPtr.Zero; }
        }

        /// <summary>
        /// The handle is stored only after both OpenPrinter and StartDocPrinter succeed. If
        /// StartDocPrinter fails, the handle that was just opened is closed here and false is
        /// returned, with the last Win32 error logged.
        /// </summary>
        public static bool OpenPrinterToReadAndWrite(string printerName)
        {
            IntPtr handle;
            if (PrinterExtern.OpenPrinter(printerName.Normalize(), out handle, IntPtr.Zero))
            {
                // Level 1 document info with data type RAW, so the spooler passes the written
                // bytes to the printer unchanged.
                PrinterExtern.DOCINFOA di = new PrinterExtern.DOCINFOA { pDocName = "iKSORIS - status", pDataType = "RAW" };
                if (PrinterExtern.StartDocPrinter(handle, 1, di) > 0)
                {
                    _Handle = handle;
                    return true;
                }
                PrinterExtern.ClosePrinter(handle);
            }
            OnLog("OpenPrinterToReadAndWrite: " + printerName + " error " + Marshal.GetLastWin32Error());
            return false;
        }

        public static void ClosePrinterToReadAndWrite()
        {
            if (_Handle == IntPtr.Zero)
                return;
            // EndDocPrinter ends the document started in OpenPrinterToReadAndWrite before the
            // handle itself is closed.
            PrinterExtern.EndDocPrinter(_Handle);
            PrinterExtern.ClosePrinter(_Handle);
            _Handle = IntPtr.Zero;
        }

        /// <summary>
        /// Wysyła polecenie przez otwarty uchwyt; false, gdy uchwyt nie jest otwarty.
        /// </summary>
        public static bool SendCommandToPrinter(string command, int codePage)
        {
            if (_Handle == IntPtr.Zero)
                return false;
            // The code page decides which bytes are sent for each character. Encoding.GetEncoding
            // throws for a code page it does not know.
            byte[] bytes = System.Text.Encoding.GetEncoding(codePage).GetBytes(command);
            // WritePrinter needs an unmanaged pointer, so the bytes are copied into CoTaskMem. The
            // finally block frees that memory whether the write succeeds or fails.
            IntPtr pBytes = Marshal.AllocCoTaskMem(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, pBytes, bytes.Length);
                int written;
                bool ok = PrinterExtern.WritePrinter(_Handle, pBytes, bytes.Length, out written);
                if (!ok)
                    OnLog("SendCommandToPrinter error " + Marshal.GetLastWin32Error());
                return ok;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pBytes);
            }
        }

        /// <summary>
        /// Odczytuje odpowiedź drukarki (do 1024 bajtów); pusta tablica, gdy nic nie odczytano.
        /// </summary>
        public static byte[] ReadPrinter()
        {
            if (_Handle == IntPtr.Zero)
                return new byte[0];
            // At most 1024 bytes are read per call. The result is cut to the count actually read;
            // for example, read = 3 gives a 3-byte array. A failed call or a zero count gives an
            // empty array.
            IntPtr buffer = Marshal.AllocCoTaskMem(1024);
            try
            {
                int read;
                if (!PrinterExtern.ReadPrinter(_Handle, buffer, 1024, out read) || read <= 0)
                    return new byte[0];
                byte[] result = new byte[read];
                Marshal.Copy(buffer, result, 0, read);
                return result;
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        /// <summary>
        /// Wysyła dokument jako osobne zadanie RAW; przy logError błąd zapisu trafia do Log.
        /// </summary>
        public static bool SendDocumentToPrinter(string printerName, string document, int codePage, bool logError)
        {
            // This path uses its own job rather than _Handle, so it works whether or not the
            // read/write handle is open.
            bool ok = RawPrinterHelper.SendStringToPrinter("iKSORIS - bilety", printerName, document, codePage);
            if (!ok && logError)
                OnLog("SendDocumentToPrinter: " + printerName + " error " + Marshal.GetLastWin32Error());
            return ok;
        }

        /// <summary>
        /// The sender is null because the class is static. With no subscribers, the message is
        /// dropped.
        /// </summary>
        private static void OnLog(string message)
        {
            Log?.Invoke(null, new LogEventArgs { Message = message });
        }
    }
}
