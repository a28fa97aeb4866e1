using AlraRel.IKSORIS.Printers;
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using static AlraRel.IKSORIS.Printers.PrinterExtern;

namespace boca_sample
{
    /// <summary>
    ///  Boca Raw Printer Helper Class
    /// </summary>
    public class BocaRawPrinterHelper
    {

        //  These are the Relevant Defines that need to match the Driver's Printer Info Defines
        public const int PRINTER_ACCESS_ADMINISTER = 4;
        /// <summary>
        /// Also stored in port_access to mark a port that Open_Printer may open a second time for
        /// reading; PRINTER_USE_ACCESS marks write-only.
        /// </summary>
        public const int PRINTER_ALL_ACCESS = 983052;
        public const int PRINTER_USE_ACCESS = 8;

        public const int PRINTER_STATUS_READY = 0;
        public const int PRINTER_STATUS_PAUSED = 1;
        public const int PRINTER_STATUS_ERROR = 2;
        public const int PRINTER_STATUS_JAM = 8;
        public const int PRINTER_STATUS_OUT = 16;
        public const int PRINTER_STATUS_OFFLINE = 128;
        public const int PRINTER_STATUS_PRINTING = 1024;

        //  These are the Relevant Defines that need to match the Driver's Attributes Info Defines
        public const int PRINTER_ATTRIBUTE_QUEUED = 0x00000001;
        /// <summary>
        /// DIRECT and ENABLE_BIDI pick the Boca driver type in Get_Printer_Portname; WORK_OFFLINE
        /// decides the online state of drivers outside the bidirectional group.
        /// </summary>
        public const int PRINTER_ATTRIBUTE_DIRECT = 0x00000002;
        public const int PRINTER_ATTRIBUTE_DEFAULT = 0x00000004;
        public const int PRINTER_ATTRIBUTE_SHARED = 0x00000008;
        public const int PRINTER_ATTRIBUTE_NETWORK = 0x00000010;
        public const int PRINTER_ATTRIBUTE_HIDDEN = 0x00000020;
        public const int PRINTER_ATTRIBUTE_LOCAL = 0x00000040;
        public const int PRINTER_ATTRIBUTE_ENABLEDEVQ = 0x00000080;
        public const int PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS = 0x00000100;
        public const int PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST = 0x00000200;
        public const int PRINTER_ATTRIBUTE_WORK_OFFLINE = 0x00000400;
        public const int PRINTER_ATTRIBUTE_ENABLE_BIDI = 0x00000800;
        public const int PRINTER_ATTRIBUTE_RAW_ONLY = 0x00001000;
        public const int PRINTER_ATTRIBUTE_PUBLISHED = 0x00002000;
        /// <summary>
        /// These are command codes for SetPrinter, not bit flags, so they must not be combined.
        /// </summary>
        public const int PRINTER_CONTROL_PAUSE = 1;
        public const int PRINTER_CONTROL_RESUME = 2;

        public const int PRINTER_CONTROL_PURGE = 3;
        public const int PRINTER_CONTROL_SET_STATUS = 4;

        public static BocaRawPrinterHelper boca_raw;

        /// <summary>
        /// Set only by Get_Printer_Portname. Every branch compares it with the driver name strings
        /// below. Spooler_Driver1, Spooler_Driver3 and Standard_Driver1 are always tested together
        /// as the bidirectional group.
        /// </summary>
        public static string Current_Driver_Type; //The current driver being used
        public static bool reset_flag = false;  //A global flag to indicate we have reset the printer


        /// <summary>
        /// Zero means StartDocPrinter failed, and Open_Printer then never opens the read handle.
        /// </summary>
        public static int job_id = 0;   //Printer Job Id
        /// <summary>
        /// These handles are static, so only one printer connection is tracked at a time and a
        /// second Open_Printer replaces the first one's handles.
        /// </summary>
        public static IntPtr Write_Printer_Handle = new IntPtr(0); //Handle to the Printer
        public static IntPtr Read_Printer_Handle = new IntPtr(0);  //Handle to the Printer's Status port only for direct printing drivers

        /// <summary>
        /// Write_Printer and Write_Printerb_orig compare it with "Windows 7" to "Windows 11", the
        /// form GetOperatingSystem returns.
        /// </summary>
        public static string CurrentOperatingSystem;    //Operating system
        public static string port_name = "";    //Name of the port the printer is active on
        public static int port_access = 0;      //This is the access mode for the specific port the printer is using.
        // A 0 indicates that the printer could not be opened
        // A 4 indicates the port can be opened in read/write mode
        // A 8 indicates the port can only be opened in write mode

        public static int Printer_Info_6_dwStatus;   //This is the extended status
        /// <summary>
        /// Refreshed, together with Printer_Info_6_dwStatus, on every Is_Printer_Online call.
        /// </summary>
        public static int Printer_Info_2_Status;   //This is the extended status

        //Names of the various Boca Printer Drivers.  These need to match the unmanaged names in the dll
        public static string Boca_Standard_Driver1 = "Boca Driver - Direct Monitor Bidi";
        public static string Boca_Standard_Driver2 = "Boca Driver - Direct Standard Bidi";
        public static string Boca_Spooler_Driver1 = "Boca Driver - Spooler Bidi";
        public static string Boca_Spooler_Driver2 = "Boca Driver - Spooler No Bidi";
        public static string Boca_Spooler_Driver3 = "Boca Driver - Network Spooler Monitor";
        public static string Pcl_Boca_Driver = "PCL Boca Systems Driver";
        /// <summary>
        /// Given to any printer whose name lacks "Boca"; such a printer is then handled like a
        /// write-only direct driver.
        /// </summary>
        public static string Non_Boca_Driver = "Non Boca Systems Driver";

        /// <summary>
        /// Filled in Open_Printer and reused by every later StartDocPrinter, so writes are only
        /// valid after Open_Printer has run.
        /// </summary>
        public static PrinterExtern.DOCINFOA di = new PrinterExtern.DOCINFOA();

        /// <summary>
        /// Opens the Printer.  If the connect mode is unidirectional then the printer can just be opened in write mode.
        /// If the connect mode is unidirectional then the printer must be opened in bidirectional mode to be opened at all
        /// In addition to this mode of office communication can be limited and if so open will back off to unidirectional mode.
        /// A custom document name Boca Systems is passed to the driver and if the monitor is used this name the printer job will be renamed to.
        /// Note as a side effect if the Poin and Print application is running and the poin and print status is unchecked in the Printer Manager the status
        /// monitor for the printer will not be updated.
        /// </summary>
        /// <param name="szPrinterName">Name of the Printer</param>
        /// <returns>
        /// returns 0 if the printer can not be opened
        /// returns 1 if the printer can only be opened in write mode
        /// returns 2 if the printer can be opened in read/write mode
        /// returns 3 if the printer is offline - it is opened and closed again to clear the printer
        /// </returns>
        public static int Open_Printer(string szPrinterName)
        {
            PrinterExtern.PRINTERDEFAULTS Def = new PrinterExtern.PRINTERDEFAULTS();
            IntPtr unmanaged_Def = new IntPtr(0);
            int office_connection = 0;
            const string custom_document_name = "Boca Systems";
            char cDelimiter = '\\';

            // The RAW data type passes the bytes to the printer without driver rendering, which
            // the ticket commands need.
            di.pDocName = custom_document_name;
            di.pDataType = "RAW";
            di.pOutputFile = null;

            Def.pDataType = "RAW";
            Def.pDevMode = 0;
            Def.DesiredAccess = PRINTER_ALL_ACCESS;

            unmanaged_Def = Marshal.AllocHGlobal(Marshal.SizeOf(Def));
            Marshal.StructureToPtr(Def, unmanaged_Def, false);

            // Besides the port name, this sets Current_Driver_Type and port_access, which every
            // step below depends on, so it must run before OpenPrinter.
            port_name = Get_Printer_Portname(szPrinterName, unmanaged_Def);

            //if the printer is associated with the Boca Systems Monitor
            //then is will return a full name otherwise it return a name without a delimeter '\\'
            if (port_name.IndexOf(cDelimiter, 0) != -1)
            {
                Def.DesiredAccess = PRINTER_USE_ACCESS;
                Marshal.StructureToPtr(Def, unmanaged_Def, false);

                port_name = Get_Printer_Portname(szPrinterName, unmanaged_Def);
            }

            if (PrinterExtern.OpenPrinter(szPrinterName.Normalize(), out Write_Printer_Handle, IntPtr.Zero))
            {
                office_connection = 1;
                // For a direct driver an offline result also runs quick_close, so when 3 is
                // returned its handles are already closed. Spooler-group handles stay open.
                if (Is_Printer_Online())
                {
                    // A failed StartDocPrinter gives 0, which keeps a direct driver at result 1
                    // with no read handle.
                    job_id = PrinterExtern.StartDocPrinter(Write_Printer_Handle, 1, di);

                    if (Current_Driver_Type == Boca_Spooler_Driver1 || Current_Driver_Type == Boca_Spooler_Driver3 || Current_Driver_Type == Boca_Standard_Driver1)
                    {
                        // This group reads status through ReceiveData on the port name, so no
                        // second handle is needed.
                        office_connection = 2;	//for a spooler printer the printer is actually opened in write mode
                    }
                    else
                    {
                        //for a direct printer open the port in read/write mode only if its permitted to do so
                        if ((job_id > 0) && (port_access == PRINTER_ALL_ACCESS))
                        {
                            // The port name, with its ", Port" suffix, is opened as a printer to
                            // get the handle that ReadPrinter uses.
                            if (PrinterExtern.OpenPrinter(port_name.Normalize(), out Read_Printer_Handle, IntPtr.Zero))
                            {
                                office_connection = 2;
                            }
                        }
                    }
                }
                else
                {
                    office_connection = 3;	//printer is offline
                }
            }


            // Reached on every path; an early return added above would leak this buffer.
            Marshal.FreeHGlobal(unmanaged_Def);
            return office_connection;

        }//end Open_Printer()

        /// <summary>
        /// The following function does the same as Close_Printer above without checking for an error
        /// condition and without resetting the printer station to default parameters.  This function
        /// allows the POS application to quickly close the printer connection even in the event of an
        /// error condition XON/XOFF handshaking.  The printer can be checked for error conitidions after
        /// the quick connection closed is executed.
        /// </summary>
        public static void quick_close()
        {
            IntPtr managed_Read_Printer_Handle = new IntPtr(0);
            IntPtr managed_Write_Printer_Handle = new IntPtr(0);

            // The static fields keep their values after the handles are closed.
            managed_Read_Printer_Handle = Read_Printer_Handle;
            managed_Write_Printer_Handle = Write_Printer_Handle;

            if (managed_Read_Printer_Handle.ToInt64() != 0)
            {
                PrinterExtern.ClosePrinter(managed_Read_Printer_Handle);
            }

            if (managed_Write_Printer_Handle.ToInt64() != 0)
            {
                // The document started in Open_Printer is ended before its handle is closed.
                PrinterExtern.EndDocPrinter(managed_Write_Printer_Handle);
                PrinterExtern.ClosePrinter(managed_Write_Printer_Handle);
            }
        }
        /// <summary>
        /// Closes the printer reseting it for the next day.  If the passed in printer type is unidirectional
        /// then the printer handle is closed.  If the passed in printer type is bidirectional the printer handle
        /// and the printer status port handle are closed and the printer is reset for the next day.
        /// </summary>
        public static void Close_Printer()
        {
            bool resetFlag = false;	//reset = next day

            //
            // Boca Systems Driver
            //

            //if the printer is a spooler then just close was has already been opened in
            //write mode otherwise close the read printer and if its a direct I/O printer
            //then first stop the 30 second timeout clock
            //check if the printer has been set to reset - can output <s1> on close if true
            //Can be used but only after using StartDocPrinter()
            if (Current_Driver_Type == Boca_Spooler_Driver1 || Current_Driver_Type == Boca_Spooler_Driver3 || Current_Driver_Type == Boca_Standard_Driver1)
            {
                // The spooler group never opened a read handle, so only the document and the write
                // handle are closed.
                if (Write_Printer_Handle.ToInt64() != 0)
                {
                    PrinterExtern.EndDocPrinter(Write_Printer_Handle);
                    PrinterExtern.ClosePrinter(Write_Printer_Handle);
                }
                return;
            }

            // For direct drivers the status handle is closed before the write handle.
            if (Read_Printer_Handle.ToInt64() != 0)
            {
                PrinterExtern.ClosePrinter(Read_Printer_Handle);
            }

            if (Write_Printer_Handle.ToInt64() != 0)
            {
                if (reset_flag == true)
                {
                    if (resetFlag == true)
                    {
                        Write_Printer("<S1>");
                        PrinterExtern.EndDocPrinter(Write_Printer_Handle);
                    }
                }
                else
                {
                    reset_flag = false;
                }

                PrinterExtern.ClosePrinter(Write_Printer_Handle);
            }

        }//end Close_Printer()


        /// <summary>
        /// Function to output data to a Boca driver on the local port.  Writes data to the Boca Printer and waits
        /// for the printer to signal the arrival of the data.  The printer signals via ACK or NAK.  If ACK if
        /// received the printer has received the data properly.  If NAK is received the printer has not received
        /// the data properly and the transmission must be retried.  If time out is received the printer it not
        /// there or the printer or the port is otherwise engaged.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static bool Write_Printer(string command)
        {
            bool retVal = false;

            int bytesWritten = 0;
            int lenBuf;

            IntPtr printerHandle = Write_Printer_Handle; //Copy Handle to a local

            //
            // Boca Systems (Usb) Driver
            //

            IntPtr pBytes = Marshal.StringToCoTaskMemAnsi(command); //Get String into a pointer for write
            // Length counts chars. This equals the ANSI byte count only while every char maps to a
            // single byte.
            lenBuf = command.Length;

            // Nothing is written if the page cannot be started, and false is then returned.
            if (PrinterExtern.StartPagePrinter(printerHandle))
            {
                retVal = PrinterExtern.WritePrinter(printerHandle, pBytes, lenBuf, out bytesWritten);
                PrinterExtern.EndPagePrinter(printerHandle);
            }

            // Reset the Doc to get status nof = 0x84:   bug in driver
            if (port_access == PRINTER_USE_ACCESS || CurrentOperatingSystem == "Windows 7" ||
                CurrentOperatingSystem == "Windows 8" || CurrentOperatingSystem == "Windows 10" || CurrentOperatingSystem == "Windows 11")
            {
                // The restarted job's id is not stored; job_id keeps the value from Open_Printer.
                PrinterExtern.EndDocPrinter(printerHandle);
                PrinterExtern.StartDocPrinter(printerHandle, 1, di);
            }

            // Freed only after WritePrinter has returned, since the spooler reads directly from
            // this buffer.
            Marshal.FreeCoTaskMem(pBytes); //Release the native pointer

            return retVal;
        }//end Write_Printer()


        /// <summary>
        /// Function to output data to a POS driver on the local port.  Writes data to the USB Printer and waits
        /// for the printer to signal that it received  the data.
        /// </summary>
        /// <param name="command">Command to send to the printer</param>
        /// <returns>True if successful, false if not</returns>
        public static bool Write_Printerb_orig(byte[] command)
        {
            // Sends the bytes unchanged, with no ANSI conversion; the page and document steps
            // match Write_Printer.
            bool retVal = false;

            int bytesWritten = 0;
            int lenBuf;

            IntPtr printerHandle = Write_Printer_Handle; //Copy Handle to a local

            GCHandle hCommand = GCHandle.Alloc(command, GCHandleType.Pinned);
            IntPtr pBytes = Marshal.UnsafeAddrOfPinnedArrayElement(command, 0);
            lenBuf = command.Length;


            if (PrinterExtern.StartPagePrinter(printerHandle))
            {
                retVal = PrinterExtern.WritePrinter(printerHandle, pBytes, lenBuf, out bytesWritten);
                PrinterExtern.EndPagePrinter(printerHandle);
            }
            hCommand.Free();

            //The following is a work around for a bug in the driver.  The bug does not correctly
            //reset the read port for the next read
            //The doc is actually reset to get the status register to read out correctly
            if (port_access == PRINTER_USE_ACCESS || CurrentOperatingSystem == "Windows 7" ||
                CurrentOperatingSystem == "Windows 8" || CurrentOperatingSystem == "Windows 10" || CurrentOperatingSystem == "Windows 11")
            {
                PrinterExtern.EndDocPrinter(printerHandle);
                PrinterExtern.StartDocPrinter(printerHandle, 1, di);
            }

            return retVal;
        }//end Write_Printer()

        /// <summary>
        /// Sends the data in chunks and ends and restarts the document after every chunk, whatever
        /// the OS or port access.
        /// </summary>
        public static bool Write_Printerb(byte[] command)
        {
            bool retVal = false;

            int bytesWritten = 0;
            int lenBuf;
            int remaining;
            // Chunk size: 250000 bytes go out as 100000, 100000 and 50000.
            int count = 100000;
            int offset;

            int cmdlen = command.Length;
            offset = 0;

            remaining = cmdlen;

            // An empty array skips the loop and returns false.
            while (remaining > 0)
            {
                if (remaining < count)
                {
                    lenBuf = remaining;
                }
                else
                {
                    lenBuf = count;
                }
                remaining -= lenBuf;

                GCHandle hCommand = GCHandle.Alloc(command, GCHandleType.Pinned);
                IntPtr pBytes = Marshal.UnsafeAddrOfPinnedArrayElement(command, offset);

                if (PrinterExtern.StartPagePrinter(Write_Printer_Handle))
                {
                    retVal = PrinterExtern.WritePrinter(Write_Printer_Handle, pBytes, lenBuf, out bytesWritten);
                }
                hCommand.Free();

                offset += bytesWritten;

                //The following is a work around for a bug in the driver.  The bug does not correctly
                //reset the read port for the next read
                //The doc is actually reset to get the status register to read out correctly
                PrinterExtern.EndDocPrinter(Write_Printer_Handle);
                PrinterExtern.StartDocPrinter(Write_Printer_Handle, 1, di);
            }

            // Only the last chunk's WritePrinter result is returned.
            return retVal;

        }//end Write_Printer()

        /// <summary>
        /// This functions reads the ports data but only for the direct printing driver a POS or Boca
        /// </summary>
        /// <param name="dwRead"></param>
        /// <returns></returns>
        public static byte[] Read_Printer_Data(out int dwRead)
        {
            // One call reads at most 1024 bytes; longer replies need further calls.
            IntPtr readBuff = Marshal.AllocCoTaskMem(1024);
            dwRead = 0;

            // ReceiveData takes the port name. ReadPrinter needs the read handle, which exists
            // only when Open_Printer returned 2.
            if (Current_Driver_Type == Boca_Spooler_Driver1 || Current_Driver_Type == Boca_Spooler_Driver3 || Current_Driver_Type == Boca_Standard_Driver1)
            {
                dwRead = PrinterExtern.ReceiveData(port_name, readBuff);
            }
            else
            {
                PrinterExtern.ReadPrinter(Read_Printer_Handle, readBuff, 1024, out dwRead);
            }

            // When nothing is read the result is an empty array, never null.
            byte[] result = new byte[0];
            if (dwRead > 0)
            {
                result = new byte[dwRead];
                Marshal.Copy(readBuff, result, 0, dwRead);
            }

            Marshal.FreeCoTaskMem(readBuff);

            return result;
        }//end Read_Printer_Data()

        public static string Read_Printer()
        {
            string data = "";
            int dwRead = 0;

            Byte[] result = Read_Printer_Data(out dwRead);

            if (dwRead > 0)
            {
                // Decoded as UTF-8; an empty reply gives an empty string.
                data = System.Text.Encoding.UTF8.GetString(result, 0, result.Length);
            }

            return data;
        }

        /// <summary>
        /// Returns the name of an attached communications port
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        public static string Get_Printer_Portname(string szPrinterName, IntPtr def)
        {
            //variable declerations
            string portname = "";
            // Also sets Current_Driver_Type and port_access. If the printer cannot be opened or
            // queried, it returns "" and leaves both unchanged.
            string strServerName = "";
            int Attribute = 0;
            int Bytes_Needed = 0;
            const int Printer_Info_Level = 2;	//PRINTER_INFO_2
            int pos;
            const char cDelimiter = '\\';
            IntPtr pHandle = new IntPtr(0);
            IntPtr pPointer_To_Printer_Info2 = new IntPtr(0);
            PrinterExtern.PRINTER_INFO_2 PrinterInfo2 = new PrinterExtern.PRINTER_INFO_2();


            if (PrinterExtern.OpenPrinter(szPrinterName.Normalize(), out pHandle, IntPtr.Zero))
            {  //Open the printer found
                // The first call passes a zero-size buffer so that it fails and reports the size
                // needed; the second call fills the buffer.
                if (!PrinterExtern.GetPrinter(pHandle, Printer_Info_Level, pPointer_To_Printer_Info2, 0, out Bytes_Needed))
                {
                    //Get the memory ready for the data
                    IntPtr pPointer_To_Printer_Info_2 = Marshal.AllocCoTaskMem(Bytes_Needed);
                    // The two-argument PtrToStructure fills an existing object, so PRINTER_INFO_2
                    // must be a class, not a struct.
                    PrinterExtern.GetPrinter(pHandle, Printer_Info_Level, pPointer_To_Printer_Info_2, Bytes_Needed, out Bytes_Needed);
                    //Get the Printer into structure form
                    Marshal.PtrToStructure(pPointer_To_Printer_Info_2, PrinterInfo2);

                    strServerName = PrinterInfo2.pServerName;

                    portname = PrinterInfo2.pPortName; //PortName

                    Attribute = PrinterInfo2.Attributes;

                    // The match is case-sensitive: any printer name containing "Boca" counts as a
                    // Boca driver.
                    pos = szPrinterName.IndexOf("Boca", 0);

                    // A local Boca queue is typed by its attributes. Neither DIRECT nor BIDI gives
                    // Spooler_Driver2, BIDI only gives Spooler_Driver1, DIRECT only gives
                    // Standard_Driver2, and both give Standard_Driver1.
                    if ((strServerName == null) && (pos != -1))
                    {
                        //“[Driver Name] – Port” where the Driver Name is one of the possible variants and the port is the USB port on the PC (starting with USB001).
                        //The printer portname is blank
                        //A Driver supporting bi-directional communications at least in appearance
                        if ((Attribute & PRINTER_ATTRIBUTE_DIRECT) == 0)
                        {
                            //Spooler
                            if ((Attribute & PRINTER_ATTRIBUTE_ENABLE_BIDI) == 0)
                            {
                                Current_Driver_Type = Boca_Spooler_Driver2;
                            }
                            //The driver supports true bi-directional communications
                            else
                            {
                                Current_Driver_Type = Boca_Spooler_Driver1;
                            }

                        }

                        else
                        {
                            //Non-Spooler
                            if ((Attribute & PRINTER_ATTRIBUTE_ENABLE_BIDI) == 0)
                            {
                                Current_Driver_Type = Boca_Standard_Driver2;
                            }
                            //The driver supports true bi-directional communications
                            else
                            {
                                Current_Driver_Type = Boca_Standard_Driver1;
                            }
                        }

                        if (Current_Driver_Type == Boca_Spooler_Driver2)    //Can't read back from the driver so always use write only access
                        { port_access = PRINTER_USE_ACCESS; }
                        else
                        { port_access = PRINTER_ALL_ACCESS; }
                    }
                    else if (pos == -1)
                    { Current_Driver_Type = Non_Boca_Driver; port_access = PRINTER_USE_ACCESS; }
                    else
                    {
                        //“[Driver Name] on Boca Systems – Port” where the Driver Name is one of the possible variants and the port is the network where the Boca Systems monitor is installed such as LPT1.
                        Current_Driver_Type = Boca_Spooler_Driver3;

                        // A Boca name with a server name is always taken as the network monitor
                        // spooler with full access.
                        port_access = PRINTER_ALL_ACCESS;
                    }

                    // Only drivers outside the bidirectional group get the ", Port" suffix, since
                    // Open_Printer opens that name as the status port. The group keeps the bare
                    // port name for ReceiveData.
                    if ((Current_Driver_Type != Boca_Spooler_Driver1) && (Current_Driver_Type != Boca_Standard_Driver1) && (Current_Driver_Type != Boca_Spooler_Driver3))
                    {
                        if (strServerName == null)
                        {
                            // Example: port "USB001" with no server becomes "USB001, Port".
                            portname = portname + ", Port";
                        }
                        else
                        {
                            // Example: server "SRV" and port "LPT1" give "SRV\LPT1, Port"; the
                            // backslash is what Open_Printer checks for.
                            portname = strServerName + cDelimiter.ToString() + portname + ", Port";
                        }
                    }

                    // Freed inside the branch that allocated it.
                    Marshal.FreeCoTaskMem(pPointer_To_Printer_Info_2);
                }
                PrinterExtern.ClosePrinter(pHandle);
            }
            return portname;

        }//end Get_Printer_Portname()


        /// <summary>
        /// Checks whether the opened printer is online and refreshes its status fields
        /// </summary>
        /// <returns></returns>
        public static bool Is_Printer_Online()
        {
            // Also refreshes Printer_Info_2_Status and Printer_Info_6_dwStatus. Returns false when
            // the printer information cannot be read.
            bool Is_Online = false;
            int Attribute = 0;
            const int Printer_Info_Level = 2;	//PRINTER_INFO_2
            int Bytes_Needed = 0;
            IntPtr pPointer_To_Printer_Info2 = new IntPtr(0);
            PrinterExtern.PRINTER_INFO_2 PrinterInfo2 = new PrinterExtern.PRINTER_INFO_2();
            PrinterExtern.PRINTER_INFO_6 PrinterInfo6 = new PrinterExtern.PRINTER_INFO_6();

            // Needs Write_Printer_Handle from Open_Printer; the zero-size call only asks for the
            // buffer size.
            if (!PrinterExtern.GetPrinter(Write_Printer_Handle, Printer_Info_Level, pPointer_To_Printer_Info2, 0, out Bytes_Needed))
            {
                if (Bytes_Needed > 0)
                {
                    //Get the memory ready for the data
                    IntPtr pPointer_To_Printer_Info_2 = Marshal.AllocCoTaskMem(Bytes_Needed);
                    PrinterExtern.GetPrinter(Write_Printer_Handle, Printer_Info_Level, pPointer_To_Printer_Info_2, Bytes_Needed, out Bytes_Needed);
                    //Get the Printer into structure form
                    Marshal.PtrToStructure(pPointer_To_Printer_Info_2, PrinterInfo2);

                    Attribute = PrinterInfo2.Attributes;
                    Printer_Info_2_Status = PrinterInfo2.Status;

                    Marshal.FreeCoTaskMem(pPointer_To_Printer_Info_2);

                    //The status is inconsistent between the spooler and the direct driver so that needs to be checked otherwise the Attribute check is OK
                    if (Current_Driver_Type == Boca_Spooler_Driver1 || Current_Driver_Type == Boca_Spooler_Driver3 || Current_Driver_Type == Boca_Standard_Driver1)
                    {
                        // For the bidirectional group the status OFFLINE bit decides; for other
                        // drivers the WORK_OFFLINE attribute decides.
                        if ((Printer_Info_2_Status & PRINTER_STATUS_OFFLINE) == 0)
                        {
                            Is_Online = true;
                        }
                        else
                        {
                            Is_Online = false;
                        }
                    }
                    else
                    {
                        if ((Attribute & PRINTER_ATTRIBUTE_WORK_OFFLINE) == 0)
                        {
                            Is_Online = true;
                        }
                    }

                    // Cleared so the level 6 size query starts from zero rather than from the
                    // level 2 size.
                    Bytes_Needed = 0;
                    int Printer_Info_Level_6 = 6;	//PRINTER_INFO_6

                    if (!PrinterExtern.GetPrinter(Write_Printer_Handle, Printer_Info_Level_6, pPointer_To_Printer_Info2, 0, out Bytes_Needed))
                    {
                        if (Bytes_Needed > 0)
                        {
                            //Get the memory ready for the data
                            IntPtr pPointer_To_Printer_Info_6 = Marshal.AllocCoTaskMem(Bytes_Needed);
                            PrinterExtern.GetPrinter(Write_Printer_Handle, Printer_Info_Level_6, pPointer_To_Printer_Info_6, Bytes_Needed, out Bytes_Needed);
                            //Get the Printer into structure form
                            Marshal.PtrToStructure(pPointer_To_Printer_Info_6, PrinterInfo6);

                            Printer_Info_6_dwStatus = PrinterInfo6.dwStatus;

                            Marshal.FreeCoTaskMem(pPointer_To_Printer_Info_6);
                        }
                    }
                }
            }

            //close the printer only for a direct driver if its offline
            //don't close the printer for a spool driver if its offline because that causes
            //a 15 strung out jobs if each job is resend while offline
            if (!Is_Online && Current_Driver_Type != Boca_Spooler_Driver1 && Current_Driver_Type != Boca_Spooler_Driver3 && Current_Driver_Type != Boca_Standard_Driver1)
            {
                // This closes the handles, so callers must reopen the printer before writing
                // again.
                quick_close();
            }

            return Is_Online;
        }//end Is_Printer_Online()
        /// <summary>
        /// Not Used
        /// </summary>
        /// <exception cref="System.ApplicationException"></exception>
        private static void CSDisablePrinter()
        {
            const int Printer_Info_Level = 0;   //Doesn't need to be used
            IntPtr Pinfo = Marshal.AllocCoTaskMem(128); //Allocate space to load the structure - 128 is for just in case
            if (!PrinterExtern.SetPrinter(Write_Printer_Handle, Printer_Info_Level, Pinfo, PRINTER_CONTROL_SET_STATUS))
            {
                throw new ApplicationException("Cannot disable printer " + Marshal.GetLastWin32Error().ToString());
            }
            Marshal.FreeCoTaskMem(Pinfo);
        }//end CSDisablePrinter

        /// <summary>
        /// Not Used
        /// </summary>
        /// <exception cref="System.ApplicationException"></exception>
        private static void CSEnablePrinter()
        {
            IntPtr Pinfo = Marshal.AllocCoTaskMem(0);
            const int Printer_Info_Level = 0;   //Doesn't need to be used
            if (!PrinterExtern.SetPrinter(Write_Printer_Handle, Printer_Info_Level, Pinfo, PRINTER_CONTROL_SET_STATUS))
            {
                throw new ApplicationException("Cannot enable printer " + Marshal.GetLastWin32Error().ToString());
            }
            Marshal.FreeCoTaskMem(Pinfo);
        }//end CSEnablePrinter

        public static string GetOperatingSystem()
        {
            // Without a manifest declaring newer OS support, .NET Framework reports Windows 8.1
            // and later as version 6.2.
            OperatingSystem osInfo = Environment.OSVersion;
            Version version = osInfo.Version;
            string cpOS = "Undetermined";

            switch (osInfo.Platform)
            {
                case PlatformID.Win32Windows:
                    switch (version.Minor)
                    {
                        case 0:
                            cpOS = "95";
                            break;

                        case 10:
                            if (version.Revision.ToString() == "2222A")
                                cpOS = "98SE";
                            else
                                cpOS = "98";
                            break;

                        case 90:
                            cpOS = "Me";
                            break;
                    }

                    break;

                case PlatformID.Win32NT:
                    switch (version.Major)
                    {
                        case 3:
                            cpOS = "NT 3.51";
                            break;

                        case 4:
                            cpOS = "NT 4.0";
                            break;

                        case 5:
                            if (version.Minor == 0)
                                cpOS = "2000";
                            else
                                cpOS = "XP";
                            break;

                        case 6:
                            if (version.Minor == 0)
                                cpOS = "Vista";
                            else if (version.Minor == 1)
                                cpOS = "7";
                            else
                                cpOS = "8";
                            // Minor 2 and above, including 6.3, all give "8".
                            break;

                        case 10:
                            cpOS = "10";
                            break;

                        case 11:
                            cpOS = "11";
                            break;
                    }

                    break;
            }

            // Gives strings such as "Windows 7"; an unknown version gives "Windows Undetermined".
            cpOS = "Windows " + cpOS;

            return cpOS;

        }
    }
}
