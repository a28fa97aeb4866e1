using System.IO;
using DevExpress.XtraReports.UI;

namespace Tests
{
    /// <summary>The printed text of a report whose document is built: what the stand-in engine's export writes.</summary>
    internal static class Wydruk
    {
        public static string Tekst(XtraReport xr)
        {
            string plik = Path.GetTempFileName();
            try
            {
                xr.PrintingSystem.ExportToPdf(plik);
                return File.ReadAllText(plik);
            }
            finally
            {
                File.Delete(plik);
            }
        }
    }
}
