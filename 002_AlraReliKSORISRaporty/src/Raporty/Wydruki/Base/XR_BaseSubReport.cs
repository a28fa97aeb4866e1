using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Dynamic;
using System.Drawing.Printing;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("SonarQube", "V3059:XtraReport constructor not containing InitializeComponent method", Justification = "<Pending>")]
    internal class XR_BaseSubReport : XR_BaseRaport
    {
        /// <summary>
        /// Domyślny konstruktor z inicjalizacją
        /// </summary>
        public XR_BaseSubReport()
        {
            // The report footer is collapsed to zero height so that a sub-report adds no footer
            // space inside its parent report.
            _ReportFooterBand.HeightF = 0;
        }

        /// <summary>
        /// Konstruktor z określeni orientacji 
        /// </summary>
        /// <param name="landscape">Jeżeli prawda orientacja pozioma, w innym przypadku orientacja pionowa</param>
        public XR_BaseSubReport(bool landscape) : base(landscape)
        {
            // This does the same footer collapse as the default constructor, after the base
            // constructor has set the orientation.
            _ReportFooterBand.HeightF = 0;
        }
    }
}
