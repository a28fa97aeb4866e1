/*
 * Builds a printable report from the lines of an eService terminal printout and can send it to a
 * named printer. The constructor calls Content, which measures one reference line to find a left
 * padding that centres the text block. Content then adds one label per text line to a panel,
 * followed by a spacer. The constructor stacks these controls into the single report header band.
 * PrintFull hands the printer name to a background thread. That thread builds a fresh report from
 * the same data and prints it.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using PaymentTerminalDesktop.Operatorzy.eService.Printout;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.XtraReports
{
    public class RaportTerminalaEserviceXtraReports : AlraRel.iKSORIS.Common.XtraReports.ExtendedXtraReport
    {
        public RaportWysylkiEservice Raport { get; set; }

        /// <summary>
        /// Filled by Content in print order; the constructor reads it afterwards to place each
        /// control in the header band.
        /// </summary>
        protected List<XRControl> ReportHeaderControls = new List<XRControl>();

        /// <summary>
        /// Only its height is used, copied into every spacer that GetBreakPanel returns.
        /// </summary>
        protected XRPanel _BreakPanel = new XRPanel();

        public RaportTerminalaEserviceXtraReports(RaportWysylkiEservice raport)
        {
            Raport = raport;
            // The report has only a header band, so every printed line lives there rather than in
            // detail rows.
            this.Bands.AddRange(new Band[] { _ReportHeaderBand });
            Content();
            // Controls are stacked top to bottom using each height as it stands after Content,
            // e.g. heights 300 and 20 give tops 0 and 300 and a band height of 320.
            float top = 0;
            foreach (var item in ReportHeaderControls)
            {
                item.TopF = top;
                _ReportHeaderBand.Controls.Add(item);
                top += item.HeightF;
            }
            _ReportHeaderBand.HeightF = top;
        }

        public void PrintFull(string printerName)
        {
            // Printing runs on a separate thread so the caller is not blocked; nothing waits for
            // it, and its errors are caught and traced on that thread.
            System.Threading.Thread printThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.PrintThreadFunction));
            printThread.Start(printerName);
        }

        private void PrintThreadFunction(object args)
        {
            string printerName = args?.ToString();
            // A null printer name ends the thread without printing anything.
            if (printerName == null)
            {
                return;
            }
            try
            {
                // A new report is built from the same Raport and printed, so this instance is not
                // used for printing.
                RaportTerminalaEserviceXtraReports Raport = new RaportTerminalaEserviceXtraReports(this.Raport);
                Raport.CreateDocument();
                Raport.PrintingSystem.ShowMarginsWarning = false;
                Raport.Print(printerName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        private XRPanel GetBreakPanel()
        {
            // Each call returns a new empty panel with the spacer height, so the spacer can appear
            // more than once in the header.
            XRPanel rh = new XRPanel();
            rh.HeightF = _BreakPanel.HeightF;
            rh.TopF = 0;
            return rh;
        }

        private void Content()
        {
            var pan = new XRPanel();
            pan.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 1, 1);
            pan.HeightF = 0;
            pan.Name = "zawartosc";
            pan.WidthF = PageUsableWidth;

            // The first line with normal font, size _8_1half and type txt_0 becomes the width
            // reference for centring; First throws InvalidOperationException when no line matches.
            var normalLine = Raport.TerminalReport.Data.Printout.First(line => line.size == EcrPrintoutLine.pr_Size._8_1half && line.fontType == EcrPrintoutLine.pr_FontType.NORMAL && line.lineType == EcrPrintoutLine.pr_LineType.txt_0);
            System.Drawing.Font font = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Regular);
            // TextRenderer measures in pixels, so the size is converted only when the report works
            // in hundredths of an inch; otherwise the pixel size is used as is.
            System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(normalLine.text, font);
            if (ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch)
            {
                size = DevExpress.Office.Utils.Units.PixelsToHundredthsOfInch(size, this.Dpi);
            }
            // Half the spare width becomes the left padding of every label, e.g. a usable width of
            // 700 and a reference width of 400 give 150.
            var pad = (PageUsableWidth - size.Width) / 2;

            foreach (var line in Raport.TerminalReport.Data.Printout)
            {
                // Only txt_0 and txt_1 lines are printed; other line types are skipped.
                if (line.lineType == EcrPrintoutLine.pr_LineType.txt_0 || line.lineType == EcrPrintoutLine.pr_LineType.txt_1)
                {
                    bool bold = false;
                    bool bigFont = false;
                    if (line.fontType == EcrPrintoutLine.pr_FontType.BOLD)
                    {
                        bold = true;
                    }
                    // Size _20 lines print at 20 points and all others at 10, but all keep the
                    // padding measured at 10 points.
                    if (line.size == EcrPrintoutLine.pr_Size._20)
                    {
                        bigFont = true;
                    }
                    var lab = GetLabel(line.text, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, bold, bigFont?20:10, pad);
                    AddToPanel(lab, pan);
                }
            }
            ReportHeaderControls.Add(pan);
            ReportHeaderControls.Add(GetBreakPanel());
        }

        /// <summary>
        /// Labels start 1 unit high and may grow or shrink to fit their text, span the full usable
        /// width, and use monospaced Courier New so that padded columns line up.
        /// </summary>
        public XRLabel GetLabel(String value, DevExpress.XtraPrinting.TextAlignment align = DevExpress.XtraPrinting.TextAlignment.MiddleLeft, bool bold = false, float fontsize = 10, int padding =0)
        {
            var lab = new XRLabel();
            lab.HeightF = 1f;
            lab.Visible = true;
            lab.Text = value;
            lab.Font = new System.Drawing.Font("Courier New", fontsize, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
            lab.CanShrink = true;
            lab.CanGrow = true;
            lab.WidthF = PageUsableWidth;
            lab.TextAlignment = align;
            lab.Padding = new DevExpress.XtraPrinting.PaddingInfo(padding, 0, 0, 0);
            return lab;
        }
    }
}
