/*
 * Keeps the name of one system printer and checks whether a printer by that name exists and is
 * online. Setting Name decides whether isSet is true. IsInstaled compares the name, ignoring case,
 * against the printers listed by PrinterSettings. CheckOnline queries WMI Win32_Printer entries
 * for the same name.
 */
using System;
using System.Drawing.Printing;
using System.Management;


namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Szybka obsługa drukarki - stąd poza użytkiem
    /// </summary>
    public class DefaultDocumentPrinter : IPrinter, ISystemPrinter
    {	

        bool isSet = false;
        public bool IsSet
        {
            get { return isSet; }
        }


        string name = "";
        /// <summary>
        /// Nazwa drukarki wykorzystywana.
        /// </summary>
        public string Name
        {
            get { return name; }
            // A null or empty value keeps the previous name but clears isSet. Null reaches the
            // catch in IsInstaled and returns false there.
            set 
            {
                if (IsInstaled(value) || !String.IsNullOrEmpty(value))
                {
                    name = value;
                    isSet = true;
                }
                else
                {
                    isSet = false;
                }
            }
        }

        /// <summary>
        /// Sprawdza czy drukarka jest online
        /// </summary>
        /// <returns></returns>
        public bool CheckOnline()
        {
            ManagementScope pcsope = new ManagementScope(@"\root\cimv2");
            pcsope.Connect();

            // The searcher runs with its own default scope. The pcsope connection above is not
            // passed to it.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Printer");
            ManagementObjectCollection coll = searcher.Get();

            foreach (ManagementObject printer in coll)
            {
                // Names are matched ignoring case. The first matching entry decides the result.
                if (printer["Name"].ToString().ToLower().Equals(this.Name.ToLower()))
                {
                    // A printer whose WorkOffline property reads "true" counts as offline. A
                    // printer that is never matched also gives false.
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
            return false;
        }

        /// <summary>
        /// Sprawdza czy drukarka jest zainstalowana na komputerze.
        /// </summary>
        /// <returns></returns>
        public bool IsInstaled()
        {
            return IsInstaled(this.name);
        }

        private static bool IsInstaled(string name)
        {
            try
            {
                // Any exception while listing printers or comparing names yields false instead of
                // propagating.
                foreach (string printer in PrinterSettings.InstalledPrinters)
                {
                    if (printer.ToLower().Equals(name.ToLower())) return true;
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
