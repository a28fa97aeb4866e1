/*
 * Prints tickets as raw text on a Windows printer. PrintTickets renders the buffered tickets with
 * the inherited ParseBuffer and passes the strings to PrintFunction. PrintFunction sends them as
 * one spool job or as one job per string, depending on DrukujJakoOsobneZadania, encoded with
 * codePage. The buffer is cleared after every attempt. CheckOnline and IsInstaled find the printer
 * by its name, ignoring case, through WMI and through the list of installed printers.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class TicketPrinterRAW : BaseTicketPrinter , ISystemPrinter, IPrinter
    {
        public class TicketPrintedEventArgs : EventArgs
        {
            public bool Result;
        }

        public EventHandler<TicketPrintedEventArgs> TicketPrinted;

        /// <summary>
        /// True only when a WMI printer whose name matches Name, ignoring case, is not marked
        /// WorkOffline; no match gives false. Connection and query errors are not caught here.
        /// </summary>
        public bool CheckOnline()
        {
            System.Management.ManagementScope scope = new System.Management.ManagementScope("\\root\\cimv2");
            scope.Connect();
            System.Management.ObjectQuery query = new System.Management.ObjectQuery("SELECT * FROM Win32_Printer");
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(query);

            foreach (System.Management.ManagementObject printer in searcher.Get())
            {
                if (printer["Name"].ToString().ToLower().Equals(this.Name.ToLower()))
                {
                    if (printer["WorkOffline"].ToString().ToLower().Equals("true"))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        public bool IsInstaled()
        {
            return TicketPrinterRAW.IsInstaled(this.name);
        }
        /// <summary>
        /// Defaults to 852 and is passed to every send.
        /// </summary>
        protected int codePage = 852;
        public override int CodePage
        {
            get
            {
                return codePage;
            }
            set
            {
                codePage = value;
            }
        }

        public override bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            // A null or empty buffer counts as success and the printer is never contacted.
            if (printBuffer == null || printBuffer.Count == 0)
            {
                return true;
            }

            bool result = PrintFunction(ParseBuffer(wzorzecalternatywny, additionaData).ToArray());
            // Runs whether or not the send succeeded, so failed tickets are not kept for a retry.
            Clearbuffer();

            return result;
        }


        protected virtual bool PrintFunction(Object data)
        {
            // Input that is not a string array sends nothing and returns true.
            bool result = true;

            if (data is String[])
            {


                if (!DrukujJakoOsobneZadania)
                {
                    result = result && RawPrinterHelper.SendStringToPrinter("iKSORIS - bilety", Name, string.Join("",
                       data as String[]), codePage);
                }
                else
                {
                    // && short-circuits: once one job fails, later strings are not sent. With
                    // three strings where the second fails, the third is skipped and the result is
                    // false.
                    foreach (var str in data as String[])
                    {
                        result = result && RawPrinterHelper.SendStringToPrinter("iKSORIS - bilety", Name, str, codePage);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sends msg through the RawPrinterHelper overload without a document name, using the same
        /// code page as tickets.
        /// </summary>
        public bool sendMessageToPrinter(string msg)
        {
            return RawPrinterHelper.SendStringToPrinter(Name, msg, codePage);
        }



        /// <summary>
        /// Compares names ignoring case; any exception while listing installed printers gives
        /// false.
        /// </summary>
        private static bool IsInstaled(string name)
        {
            try
            {
                foreach (var p in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    if (((string)p).ToLower().Equals(name.ToLower()))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }


    }
}
