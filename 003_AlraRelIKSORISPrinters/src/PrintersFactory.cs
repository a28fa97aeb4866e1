/*
 * Builds a concrete ticket or fiscal printer from a driver record by switching on its Typ, and
 * offers static checks against the Windows printer list. GetTicketPrinter attaches the driver to
 * the new printer, while getFiscalPrinter only copies the driver's Nazwa into the printer's Name.
 * Any Typ without a case throws the matching driver-not-found exception rather than returning
 * null.
 */
using System;
using PaymentTerminalDesktop;
using AlraRel.IKSORIS.Printers.FiscalPrinters;

using AlraRel.IKSORIS.Printers.TicketPrinters;

namespace AlraRel.IKSORIS.Printers
{
    public class PrintersFactory
    {
        public ITicketPrinter GetTicketPrinter(ITicketPrinterDriver driver)
        {
            ITicketPrinter printer;
            // Typ codes are matched exactly; 3, 6, 7, 9, 10, 14 and any value above 18 have no
            // case and throw.
            switch (driver.Typ)
            {
                case 1: printer = new TSCTicketPrinterRAW();break;
                case 2: printer = new WindowsTicketPrinter();break;
                case 4: printer = new SatoTicketPrinterRAW();break;
                // Only the Boca, DPL and Custom printers get a code page here; the other classes
                // keep their own default.
                case 5: printer = new BocaTicketPrinter();
                    (printer as BocaTicketPrinter).CodePage = 1250; break;
                case 8: printer = new DPLTicketPrinterRAW();
                    (printer as DPLTicketPrinterRAW).CodePage = 852;break;
                case 11: printer = new SatoEProTicketPrinterRAW(); break;
                case 12: printer = new EpsonTicketPrinterRAW(); break;
                case 13: printer = new ZXP3TicketPrinter(); break;
                case 15: printer = new SaneiSK1_311(); break;
                case 16: printer = new BocaBiTicketPrinter(); break;
                case 17: printer = new Custom();
                    printer.CodePage = 437; break;
                case 18: printer = new TicketPrinters.BOCA.BocaTicketPrinterETH(); break;
                default: throw new TicketPrinterDriverNotFoundException(driver);
            }
            // Set after the switch so every ticket printer built here gets the driver, which
            // BaseTicketPrinter passes to each ticket when it builds the ticket's pattern.
            printer.Driver = driver;
            return printer;
        }


        public IFiscalPrinter getFiscalPrinter(FiscalPrinterDriver driver)
        {
            IFiscalPrinter printer;
            switch (driver.Typ)
            {
                case 1: printer = new PosnetThermalFiscalPrinter(); printer.Name = driver.Nazwa; break;
                case 2: printer = new PosnetFiscalPrinter(); printer.Name = driver.Nazwa; break;
                case 3: printer = new ElzabFiskalPrinter(); printer.Name = driver.Nazwa; break;
                case 4: printer = new InnovaFiscalPrinter(); printer.Name = driver.Nazwa; break;
                case 5: printer = new NovitusFiscalPrinter(); printer.Name = driver.Nazwa; break;
                case 6: printer = new InnovaProfitEJFiscalPrinter(); printer.Name = driver.Nazwa; break;
                case 7: printer = new PosnetOnlineFiscalPrinter(); printer.Name = driver.Nazwa; break;
                default: throw new FiscalPrinterDriverNotFoundException(driver);
            }
            return printer;
        }

        public static bool IsInstaled(string name)
        {
            try
            {
                // Both names are lowered, so the match ignores case; any exception, such as a null
                // name or a failure reading the installed list, is swallowed and reported as not
                // installed.
                foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    if (printer.ToLower().Equals(name.ToLower()))
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        public static bool CheckOnline(string name)
        {
            // Queries WMI's Win32_Printer class; unlike IsInstaled nothing is caught here, so WMI
            // errors and a null name reach the caller.
            System.Management.ManagementScope msInst = new System.Management.ManagementScope(@"\root\cimv2");
            msInst.Connect();
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Printer");
            foreach (System.Management.ManagementObject printer in searcher.Get())
            {
                // The first case-insensitive name match decides the result: online unless its
                // WorkOffline value, lowered, reads "true".
                if (printer["Name"].ToString().ToLower().Equals(name.ToLower()))
                {
                    if (printer["WorkOffline"].ToString().ToLower().Equals("true"))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            // A printer missing from the list is reported the same way as one marked WorkOffline.
            return false;
        }

        public static string GetFactoryVersion()
        {
            // Version of the assembly that holds this factory, in major.minor.build.revision form.
            return global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
