/*
 * Base report that later reports derive from, with A4 paper, fixed margins, no print-status dialog
 * and a shared font name. It provides the five standard bands as fields and two barcode generator
 * factories. It also provides layout helpers that place controls by finding the lowest bottom edge
 * already used in a band or panel. Each printed detail band increments a row counter.
 */
using System;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;


namespace AlraRel.iKSORIS.Common.XtraReports
{
    public class ExtendedXtraReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// The bands are created here for subclasses to fill; these fields do not add them to the
        /// report's Bands.
        /// </summary>
        protected ReportHeaderBand _ReportHeaderBand = new ReportHeaderBand();
        protected PageHeaderBand _PageHeaderBand = new PageHeaderBand();
        protected DetailBand _DetailBand = new DetailBand();
        protected PageFooterBand _PageFooterBand = new PageFooterBand();
        protected ReportFooterBand _ReportFooterBand = new ReportFooterBand();

        /// <summary>
        /// Code 128 character set C packs pairs of digits, so it suits purely numeric data.
        /// </summary>
        public static DevExpress.XtraPrinting.BarCode.Code128Generator GetBarcodeGenerator()
        {
            DevExpress.XtraPrinting.BarCode.Code128Generator barcodeGenerator = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            barcodeGenerator.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetC;

            return barcodeGenerator;
        }
        public static DevExpress.XtraPrinting.BarCode.QRCodeGenerator GetQRCodeGenerator()
        {
            DevExpress.XtraPrinting.BarCode.QRCodeGenerator barcodeGenerator = new DevExpress.XtraPrinting.BarCode.QRCodeGenerator();
            // QR alphanumeric mode covers digits, upper-case letters and a few symbols; lower-case
            // text does not fit this mode.
            barcodeGenerator.CompactionMode = DevExpress.XtraPrinting.BarCode.QRCodeCompactionMode.AlphaNumeric;

            return barcodeGenerator;
        }

        public static string FONTFAMILY = "Arial";

        /// <summary>
        /// Incremented once each time the detail band prints, through _DetailBand_AfterPrint.
        /// </summary>
        private int _RowsDisplayed;
        protected int RowsDisplayed
        {
            get
            {
                return _RowsDisplayed;
            }
            set
            {
                _RowsDisplayed = value;
            }
        }

        /// <summary>
        /// For example, a PageWidth of 827 with the 40 and 40 side margins set in the constructor
        /// gives 747.
        /// </summary>
        public int PageUsableWidth
        {
            get
            {
                int width = PageWidth - Margins.Left - Margins.Right;

                return width;
            }
        }

        public ExtendedXtraReport()
        {
            _DetailBand.AfterPrint += _DetailBand_AfterPrint;
            ShowPrintStatusDialog = false;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            // The Margins arguments are left, right, top and bottom.
            Margins = new System.Drawing.Printing.Margins(40, 40, 20, 20);
        }

        void _DetailBand_AfterPrint(object sender, EventArgs e)
        {
            RowsDisplayed++;
        }

        /// <summary>
        /// Returns the lowest bottom edge (TopF plus HeightF) among the band's controls, which is
        /// where the next control can go; an empty band gives 0.
        /// </summary>
        protected float GetCurrentTop(Band band)
        {
            float retVal = 0;
            foreach (XRControl control in band.Controls)
            {
                if (retVal < control.TopF + control.HeightF)
                {
                    retVal = control.TopF + control.HeightF;
                }
            }

            return retVal;
        }

        protected float GetCurrentTopInPanel(XRPanel panel)
        {
            float retVal = 0;

            foreach (XRControl control in panel.Controls)
            {
                if (retVal < control.TopF + control.HeightF)
                {
                    retVal = control.TopF + control.HeightF;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Stacks the control directly under everything already in the panel; only its top is
        /// changed, so its left position and size stay as given.
        /// </summary>
        protected void AddToPanel(XRControl control, XRPanel panel)
        {
            control.TopF = (GetCurrentTopInPanel(panel));
            panel.Controls.Add(control);
        }
    }
    public class XtendedXRTableCell : XRTableCell
    {
        public XtendedXRTableCell() : base()
        {
        }
    }
}
