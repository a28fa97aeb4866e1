/*
 * Builds a printable end-of-day report from Pep terminal data and can send it to a named printer.
 * Content fills ReportHeaderControls with three panels in order. The first holds a centred bold
 * title, and the second holds the report date and balance status. The third is a fixed-width table
 * with one row per transaction. Spacer panels separate the title from the details and follow the
 * table. The constructor stacks these into the header band, and PrintFull prints a fresh copy of
 * the report on a background thread.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using PaymentTerminalDesktop.Operatorzy.Pep.TransactionResult;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.XtraReports
{
    public class RaportTerminalaPepXtraReports : AlraRel.iKSORIS.Common.XtraReports.ExtendedXtraReport
    {
        public RaportWysylkiPep Raport { get; set; }

        /// <summary>
        /// Content appends to this list and the constructor positions its entries, so its order is
        /// the printed order.
        /// </summary>
        protected List<XRControl> ReportHeaderControls = new List<XRControl>();

        /// <summary>
        /// Only its height matters; GetBreakPanel copies it into every spacer.
        /// </summary>
        protected XRPanel _BreakPanel = new XRPanel();

        public RaportTerminalaPepXtraReports(RaportWysylkiPep raport)
        {
            Raport = raport;
            // Everything is printed in the header band; the report has no detail band for rows.
            this.Bands.AddRange(new Band[] { _ReportHeaderBand });
            Content();
            // Each control's top is the sum of the heights before it, e.g. 40, 0 and 200 give tops
            // 0, 40 and 40 and a band height of 240.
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
            // it, and its errors are caught on the print thread.
            System.Threading.Thread printThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.PrintThreadFunction));
            printThread.Start(printerName);
        }

        private void PrintThreadFunction(object args)
        {
            string printerName = args?.ToString();
            // With no printer name the thread returns without printing.
            if (printerName == null)
            {
                return;
            }
            try
            {
                // A separate report is rebuilt from the same Raport for printing, so this instance
                // only supplies the data.
                RaportTerminalaPepXtraReports Raport = new RaportTerminalaPepXtraReports(this.Raport);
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
            // Returns a new empty panel each time, carrying only the spacer height.
            XRPanel rh = new XRPanel();
            rh.HeightF = _BreakPanel.HeightF;
            rh.TopF = 0;
            return rh;
        }

        private void Content()
        {
            var pan = new XRPanel();//zawartość nagłówkowa
            pan.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 1, 1);
            pan.HeightF = 0;
            pan.Name = "nagłówek1";
            pan.WidthF = PageUsableWidth;
            var val = "RAPORT ZAMKNIĘCIA DNIA";
            // The title is the only centred, bold, 12-point line; all other labels use the
            // 10-point left-aligned defaults.
            var lab1n0 = GetLabel(val, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, bold: true, fontsize: 12);
            AddToPanel(lab1n0, pan);
            ReportHeaderControls.Add(pan);
            // This spacer separates the title from the details; no spacer follows the details
            // panel, which adds 20 units of bottom padding instead.
            ReportHeaderControls.Add(GetBreakPanel());

            var pan1 = new XRPanel();//zawartość nagłówkowa
            pan1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 1, 20);
            pan1.HeightF = 0;
            pan1.Name = "nagłówek2";
            pan1.WidthF = PageUsableWidth;
            val = "RAPORT ZAMKNIĘCIA DNIA Z: " + Raport.TerminalReport.DataRaportu;
            var lab1n0a = GetLabel(val);
            AddToPanel(lab1n0a, pan1);
            val = "STAN ZBILANSOWANIA SALD: " + Raport.TerminalReport.StanZbilansowania;
            lab1n0a = GetLabel(val);
            AddToPanel(lab1n0a, pan1);
            // A single-space label adds a blank line before the table.
            lab1n0a = GetLabel(" ");
            AddToPanel(lab1n0a, pan1);
            ReportHeaderControls.Add(pan1);

            var panz = new XRPanel();// zawartość dla transakcji
            panz.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 1, 1);
            panz.HeightF = 0;
            panz.Name = "zawartosc";
            panz.WidthF = PageUsableWidth;

            // The column widths 10, 22, 5, 20, 10, 6, 6 and 8 add up to 87 characters per row.
            // PadRight never truncates, so a longer value pushes the later columns to the right.
            val = "STAN".PadRight(10) + "KARTA".PadRight(22) + "TRYB".PadRight(5) + "DATA".PadRight(20) + "KWOTA".PadRight(10) + "AUT.".PadRight(6) + "TYP".PadRight(6) + "KOD AUT.".PadRight(8);
            var lab = GetLabel(val);
            AddToPanel(lab, panz);

            foreach (TransactionPrintoutPep trx in Raport.TerminalReport.Transakcje)
            {
                // The same widths are used as in the header row so the columns line up in the
                // monospaced font. A null STAN becomes an empty column.
                val = (trx.STAN??"").PadRight(10) +
                    trx.KartaNr.PadRight(22, ' ') +
                    trx.TrybPrzetwarzania.PadRight(5) +
                    (trx.Data + " " + trx.Godzina).PadRight(20) +
                    trx.KwotaFormatted.PadRight(10) +
                    (trx.KartaTyp + trx.SposobAutoryzacji.ToString("d") + trx.PodmiotAutoryzacyjny).PadRight(6) +
                    trx.TransactionTypeValue.PadRight(6) +
                    trx.KodAutoryzacji.PadRight(8);
                lab = GetLabel(val);
                AddToPanel(lab, panz);
            }
            // All rows share one panel, which is placed after the details panel.
            ReportHeaderControls.Add(panz);// dodanie zawartości do nagłówka

            ReportHeaderControls.Add(GetBreakPanel());// przerwa po zawartości
        }

        /// <summary>
        /// Labels start 1 unit high with CanGrow and CanShrink set, so their height follows the
        /// text. Each label spans the usable page width, and padding sets only the left indent.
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
