/*
 * Turns the merchant receipt text of a WorldLine terminal response into a printable report and can
 * print it to a named printer. Content splits the receipt into lines and measures the first line
 * to compute a left padding that centres the block. It then adds one 10-point label per line to a
 * panel, followed by a spacer. The constructor stacks these into the single header band. PrintFull
 * hands the printer name to a background thread, which rebuilds the report from the same data and
 * prints it.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.XtraReports
{
    public class RaportTerminalaWorldLineXtraReports : AlraRel.iKSORIS.Common.XtraReports.ExtendedXtraReport
    {
        public RaportWysylkiWorldLine Raport { get; set; }

        /// <summary>
        /// Content fills this list in print order, and the constructor then lays its entries out
        /// vertically.
        /// </summary>
        protected List<XRControl> ReportHeaderControls = new List<XRControl>();

        /// <summary>
        /// Only its height is read, by GetBreakPanel.
        /// </summary>
        protected XRPanel _BreakPanel = new XRPanel();

        public RaportTerminalaWorldLineXtraReports(RaportWysylkiWorldLine raport)
        {
            Raport = raport;
            this.Bands.AddRange(new Band[] { _ReportHeaderBand });
            Content();
            // Each control's top is the sum of the heights placed before it, and the band height
            // is the final total.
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
            // it, and its errors are caught on that thread.
            System.Threading.Thread printThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.PrintThreadFunction));
            printThread.Start(printerName);
        }

        private void PrintThreadFunction(object args)
        {
            string printerName = args?.ToString();
            // A null printer name ends the thread silently.
            if (printerName == null)
            {
                return;
            }
            try
            {
                // Printing uses a newly built report from the same Raport, not this instance.
                RaportTerminalaWorldLineXtraReports Raport = new RaportTerminalaWorldLineXtraReports(this.Raport);
                Raport.CreateDocument();
                Raport.PrintingSystem.ShowMarginsWarning = false;
                Raport.Print(printerName);
            }
            catch (Exception)
            {
                // A failed background print must not end the process.
            }
        }

        private XRPanel GetBreakPanel()
        {
            // Builds a new empty spacer each call with the height of _BreakPanel.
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
            // Each '\n'-separated piece of the receipt becomes one label, so an empty receipt
            // still yields one empty line.
            var lines = Raport.TerminalReport.Response.PrintData.MerchantReceipt.Split('\n');
            // The first line, held in longestLine, is the width reference for centring the whole
            // block.
            string longestLine = lines.First();
            System.Drawing.Font font = new System.Drawing.Font("Courier New", 10, System.Drawing.FontStyle.Regular);
            System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(longestLine, font);
            // The measured size is in pixels and is converted only when the report unit is
            // hundredths of an inch.
            if (ReportUnit == DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch)
            {
                size = DevExpress.Office.Utils.Units.PixelsToHundredthsOfInch(size, this.Dpi);
            }
            // Half of the spare width is used as the left padding of every line, e.g. a usable
            // width of 650 and a measured width of 350 give 150.
            var pad = (PageUsableWidth - size.Width) / 2;
            foreach (var line in lines)
            {
                var lab = GetLabel(line, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, false, 10, pad);
                AddToPanel(lab, pan);
            }
            ReportHeaderControls.Add(pan);
            ReportHeaderControls.Add(GetBreakPanel());
        }

        /// <summary>
        /// Labels span the usable width, start 1 unit high and grow or shrink to their text.
        /// Monospaced Courier New keeps the receipt's own spacing aligned.
        /// </summary>
        public XRLabel GetLabel(String value, DevExpress.XtraPrinting.TextAlignment align = DevExpress.XtraPrinting.TextAlignment.MiddleLeft, bool bold = false, float fontsize = 10, int padding=0)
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
