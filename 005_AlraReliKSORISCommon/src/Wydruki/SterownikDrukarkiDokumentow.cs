/*
 * Describes the document printer drivers as a fixed set defined in code, not loaded from the
 * database. Each entry gives its output type, whether Windows printers are allowed, and which
 * fiscal driver ids it accepts. Fiscal support is not stored on its own; it follows from that id
 * list not being empty.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class SterownikDrukarkiDokumentow
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public DOCUMENT_PRINTER_TYPE Typ { get; set; }
        public List<int> DopuszczalneSterownikiFiskalne { get; set; } = new List<int>();
        public bool DopuszczaDrukarkiFiskalne
        {
            // For example, POSNET, with ids {2, 7}, gives true, while Standard and the ESC/POS
            // entry keep the empty default list and give false.
            get { return this.DopuszczalneSterownikiFiskalne.Count > 0; }
        }

        public bool DopuszczaDrukarkiWindows { get; set; }

        /// <summary>
        /// Each call builds new objects, so a caller that changes an entry does not affect what
        /// other callers receive.
        /// </summary>
        public static List<SterownikDrukarkiDokumentow> GetData()
        {
            return new List<SterownikDrukarkiDokumentow>()
            {
                new SterownikDrukarkiDokumentow()
                {
                    Id = 1,
                    Nazwa = "Standard",
                    Typ = DOCUMENT_PRINTER_TYPE.XTRA_REPORT_WINDOWS,
                    DopuszczaDrukarkiWindows = true
                }, new SterownikDrukarkiDokumentow()
                {
                    Id = 2,
                    Nazwa = "POSNET",
                    Typ = DOCUMENT_PRINTER_TYPE.LINE_PRINTER,
                    DopuszczaDrukarkiWindows = false,
                    DopuszczalneSterownikiFiskalne = new List<int>() { 2, 7 }
                },
                new SterownikDrukarkiDokumentow()
                {
                    Id = 3,
                    Nazwa = "ESC/POS - mała czcionka 62 znaki",
                    Typ = DOCUMENT_PRINTER_TYPE.LINE_PRINTER,
                    DopuszczaDrukarkiWindows = true
                }
            };
        }
    }
}
