/*
 * Builds a DevExpress XtraReport that lists a FirstData terminal's transactions, and can print it
 * to a named printer on a background thread. The constructor registers two cell styles and binds
 * the report to the transaction list. It then fills the bands in order: acceptor details in the
 * report header, a column-title table in a group header, one data-bound row in the detail band,
 * and a summary table in the report footer. Controls inside the report header and footer are
 * stacked top to bottom by adding up their heights.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using PaymentTerminalDesktop.Operatorzy.FirstData.ReportResult;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.XtraReports
{
    public class RaportTerminalaFirstDataXtraReports : ExtendedXtraReport
    {
        /// <summary>
        /// Feeds the header and the summary, and through TerminalReport.Transactions.Transactions
        /// also the detail rows. PrintThreadFunction builds a new report from this same object.
        /// </summary>
        public RaportWysylkiFirstData Raport { get; set; }
        /// <summary>
        /// Filled by NaglowekRaportu; the constructor then places these controls into the report
        /// header band in list order.
        /// </summary>
        protected List<XRControl> ReportHeaderControls = new List<XRControl>();
        /// <summary>
        /// Only its height is read, as the template for every spacer panel that GetBreakPanel
        /// makes.
        /// </summary>
        protected XRPanel _BreakPanel = new XRPanel();
        private XRTable _HeaderTable = new XRTable();
        private XRTable _PozycjeTable = new XRTable();
        private XRTable _SummaryTable = new XRTable();
        /// <summary>
        /// This static field is shared by every instance as the report font, so replacing it
        /// affects every report created afterwards.
        /// </summary>
        public static Font DEFAULTFONT = new Font("Arial", 10);
        public XRControlStyle _Style_DetailCell = new XRControlStyle();
        public XRControlStyle _Style_DetailHeaderCell = new XRControlStyle();
        protected GroupHeaderBand GroupHeaderBand = new GroupHeaderBand();

        public RaportTerminalaFirstDataXtraReports(RaportWysylkiFirstData raport)
        {
            Font = DEFAULTFONT;

            #region Style ... wymagane dla eksportu do XLS
            _Style_DetailCell.Name = "DetailCellStyle";
            _Style_DetailCell.Padding = new PaddingInfo(5, 5, 0, 0);
            _Style_DetailCell.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            _Style_DetailHeaderCell.Name = "DetailHeaderCellStyle";
            _Style_DetailHeaderCell.Padding = new PaddingInfo(5, 5, 0, 0);
            _Style_DetailHeaderCell.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            _Style_DetailHeaderCell.TextAlignment = TextAlignment.MiddleCenter;
            StyleSheet.Add(_Style_DetailCell);
            StyleSheet.Add(_Style_DetailHeaderCell);
            #endregion
            Raport = raport;
            // This must be assigned before Details runs, because GetCell binds each cell to
            // this.DataSource at the moment the cell is built. If it were set later, the bindings
            // would not point at the transactions.
            this.DataSource = raport.TerminalReport.Transactions.Transactions;
            Bands.AddRange(new Band[] { this._PageHeaderBand, _ReportHeaderBand, GroupHeaderBand, _DetailBand, _ReportFooterBand, _PageFooterBand });

            #region Pozycje
            // NaglowekRaportu fills ReportHeaderControls, which the layout loop below consumes, so
            // it has to run before that loop.
            NaglowekRaportu();
            //Header
            TableHeader();
            //Dane 
            GenerateBaseGroupHeader();
            Details();
            // Podsumowanie
            Summary();
            #endregion

            #region Układanie bandów z nagłówkami na stronie
            // Each control is placed at the sum of the heights of the controls before it, and the
            // band takes the total. For example, heights 40 and 10 give tops 0 and 40 and a band
            // height of 50. For an operator other than FirstData the list is empty, so the band
            // height becomes 0.
            float yTop = 0;

            foreach (XRControl control in ReportHeaderControls)
            {
                control.TopF = yTop;
                _ReportHeaderBand.Controls.Add(control);
                yTop += control.HeightF;
            }
            _ReportHeaderBand.HeightF = yTop;
            #endregion
        }

        /// <summary>
        /// Returns at once without waiting for the print to finish. The outcome is not reported
        /// back, and failures only reach the trace output.
        /// </summary>
        public void PrintFull(string printerName)
        {
            Thread thread = new Thread(new ParameterizedThreadStart(PrintThreadFunction));
            thread.Start(printerName);
        }

        private void PrintThreadFunction(object args)
        {
            // A non-string argument is turned into its ToString text. A null argument means no
            // printer, and nothing is printed.
            string printerName = args?.ToString();

            if (printerName == null)
                return;

            // Builds a fresh report from the same data on this thread instead of printing this
            // instance. Its errors are caught and traced on this thread.
            try
            {
                RaportTerminalaFirstDataXtraReports report = new RaportTerminalaFirstDataXtraReports(Raport);
                // CreateDocument renders the pages before Print is called. The margins warning is
                // switched off so printing does not stop to warn about margins.
                report.CreateDocument();
                report.PrintingSystem.ShowMarginsWarning = false;
                report.Print(printerName);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns a new empty panel on every call, with the height of _BreakPanel, so a spacer can
        /// sit in both the header and the footer as separate controls.
        /// </summary>
        private XRPanel GetBreakPanel()
        {
            XRPanel result = new XRPanel();
            result.HeightF = _BreakPanel.HeightF;
            result.TopF = 0;

            return result;
        }

        /// <summary>
        /// Adds labels for the acceptor's name, both address lines, MID, TID, NIP, the report date
        /// and a centred bold title to one panel, then adds a spacer after it. Nothing is added
        /// when the operator is not FirstData.
        /// </summary>
        private void NaglowekRaportu()
        {
            XRPanel naglowek = new XRPanel();
            naglowek.Padding = new PaddingInfo(5, 5, 1, 1);
            naglowek.HeightF = 0;
            naglowek.Name = "naglowek";
            naglowek.WidthF = PageUsableWidth;

            if (Raport.Operator == PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.FirstData)
            {
                var repRes = Raport;

                AddToPanel(GetLabel(repRes.TerminalReport.Header.AkceptantNazwa), naglowek);
                AddToPanel(GetLabel(repRes.TerminalReport.Header.AkceptantAdres), naglowek);
                AddToPanel(GetLabel(repRes.TerminalReport.Header.AkceptantAdres2), naglowek);
                AddToPanel(GetLabel($"MID:{repRes.TerminalReport.Header.AkceptantMID}"), naglowek);
                AddToPanel(GetLabel($"TID:{repRes.TerminalReport.Header.AkceptantTID}"), naglowek);
                AddToPanel(GetLabel($"NIP:{repRes.TerminalReport.Header.AkceptantNIP}"), naglowek);
                // The date comes from DataZakonczenia on the wrapper, not from the terminal
                // header, and is formatted with Config.DateTimeFormat.
                AddToPanel(GetLabel($"Data raportu:{Raport.DataZakonczenia.ToString(Config.DateTimeFormat)}"), naglowek);            
                AddToPanel(GetLabel(repRes.TerminalReport.Header.Tytul, TextAlignment.MiddleCenter, true), naglowek);

                ReportHeaderControls.Add(naglowek);                
                ReportHeaderControls.Add(GetBreakPanel());
            }
        }

        /// <summary>
        /// Labels start 1 unit high with CanGrow and CanShrink set, so the rendered height follows
        /// the text. Each label spans the full usable page width.
        /// </summary>
        public XRLabel GetLabel(string value,
                                    TextAlignment align = TextAlignment.MiddleLeft,
                                    bool bold = false)
        {
            XRLabel result = new XRLabel();
            result.HeightF = 1;
            result.Visible = true;
            result.Text = value;
            // The new Font keeps the label's current family and size and only switches between
            // bold and regular.
            result.Font = new Font(result.Font, bold ? FontStyle.Bold : FontStyle.Regular);
            result.CanShrink = true;
            result.CanGrow = true;
            result.WidthF = PageUsableWidth;
            result.TextAlignment = align;

            return result;
        }

        /// <summary>
        /// Nagłówek tabeli
        /// </summary>
        private void TableHeader()
        {
            _HeaderTable = new XRTable();

            _HeaderTable.WidthF = PageUsableWidth;
            _HeaderTable.HeightF = 40;

            var headerRow = new ExtendedXRTableRow();
            headerRow.HeightF = 40;
            _HeaderTable.BeginInit();
            headerRow.Cells.Add(GetHeaderCell("#", 70, "numer"));
            headerRow.Cells.Add(GetHeaderCell("Typ", 80));
            headerRow.Cells.Add(GetHeaderCell("Data", 120));
            headerRow.Cells.Add(GetHeaderCell("Kwota", 50));
            headerRow.Cells.Add(GetHeaderCell("Kod waluty", 50));
            headerRow.Cells.Add(GetHeaderCell("Karta", 50));
            headerRow.Cells.Add(GetHeaderCell("System karty", 70));
            headerRow.Cells.Add(GetHeaderCell("Kwota DCC", 50));
            headerRow.Cells.Add(GetHeaderCell("Kurs wymiany", 50));
            headerRow.Cells.Add(GetHeaderCell("Kwota wypłaty", 50));
            headerRow.Cells.Add(GetHeaderCell("Źr. kodu autor.", 50));
            headerRow.Cells.Add(GetHeaderCell("Tryb OTC", 50));
            headerRow.SetColumnFill("numer");
            _HeaderTable.Rows.Add(headerRow);
            _HeaderTable.EndInit();
            GroupHeaderBand.Controls.Add(_HeaderTable);
        }

        /// <summary>
        /// Makes a static-text cell with the header style, which has four borders and centred text.
        /// The font is size 8 in the cell's current family, and the name defaults to empty.
        /// </summary>
        protected XRTableCell GetHeaderCell(string label, int width, string name = "")
        {
            XRTableCell headerCell = new XRTableCell();
            headerCell.Text = label;
            headerCell.Name = name;
            headerCell.Multiline = true;
            headerCell.Styles.Style = _Style_DetailHeaderCell;
            headerCell.WidthF = width;
            headerCell.TextAlignment = TextAlignment.MiddleCenter;
            headerCell.Font = new Font(headerCell.Font.FontFamily, 8);

            return headerCell;
        }

        /// <summary>
        /// Sekcja statyczna w detalach raportu
        /// </summary>
        private void Details()
        {
            _DetailBand.HeightF = 1;

            _PozycjeTable.WidthF = PageUsableWidth;
            _PozycjeTable.BeginInit();
            ExtendedXRTableRow detailsRow = new ExtendedXRTableRow();
            detailsRow.HeightF = 1;

            detailsRow.Cells.Add(GetCell("Numer", 70, TextAlignment.MiddleRight, "numer"));
            detailsRow.Cells.Add(GetCell("TypTransakcjiNazwa", 80, TextAlignment.MiddleLeft));
            detailsRow.Cells.Add(GetCell("DataIGodzina", 120, TextAlignment.MiddleRight));
            detailsRow.Cells.Add(GetCell("KwotaTransakcji", 50, TextAlignment.MiddleRight));
            detailsRow.Cells.Add(GetCell("KodWaluty", 50, TextAlignment.MiddleCenter));
            detailsRow.Cells.Add(GetCell("NumerKarty", 50, TextAlignment.MiddleCenter));
            detailsRow.Cells.Add(GetCell("SystemKarty", 70, TextAlignment.MiddleCenter));
            detailsRow.Cells.Add(GetCell("KwotaDCC", 50, TextAlignment.MiddleRight));
            detailsRow.Cells.Add(GetCell("KursWymianyDCC", 50, TextAlignment.MiddleRight));
            detailsRow.Cells.Add(GetCell("KwotaCashback", 50, TextAlignment.MiddleRight));
            detailsRow.Cells.Add(GetCell("ZrodloKoduAutoryzacyjnego", 50, TextAlignment.MiddleCenter));
            detailsRow.Cells.Add(GetCell("TrybOTC", 50, TextAlignment.MiddleCenter));

            detailsRow.SetColumnFill("numer");
            _PozycjeTable.Rows.Add(detailsRow);
            _PozycjeTable.EndInit();
            _DetailBand.Controls.Add(_PozycjeTable);
        }

        /// <summary>
        /// Binds the cell's Text to the named property of the current DataSource, so this method is
        /// only useful after DataSource has been set.
        /// </summary>
        protected XRTableCell GetCell(string field,
                                      int width,
                                      TextAlignment align = TextAlignment.MiddleCenter,
                                      string name = "")
        {
            XRTableCell cell = new XRTableCell() { Multiline = true };
            cell.DataBindings.Add("Text", this.DataSource, field);
            cell.Styles.Style = _Style_DetailCell;
            cell.WidthF = width;
            cell.Font = new Font(cell.Font.FontFamily, 8);
            cell.TextAlignment = align;
            cell.Name = name;

            return cell;
        }

        /// <summary>
        /// Works like GetHeaderCell but takes an alignment from the caller; it is used for the
        /// column titles of the summary table.
        /// </summary>
        protected XRTableCell GetCellSummaryHeader(string value,
            int width,
            TextAlignment align = TextAlignment.MiddleCenter,
            string name = "")
        {
            XRTableCell cell = new XRTableCell() { Multiline = true };
            cell.Text = value;
            cell.Styles.Style = _Style_DetailHeaderCell;
            cell.WidthF = width;
            cell.Font = new Font(cell.Font.FontFamily, 8);
            cell.TextAlignment = align;
            cell.Name = name;

            return cell;
        }

        /// <summary>
        /// Makes a summary cell in the detail style; the style parameter lets some rows be printed
        /// in bold.
        /// </summary>
        protected XRTableCell GetCellSummary(string value,
            int width,
            TextAlignment align = TextAlignment.MiddleCenter,
            string name = "",
            FontStyle style = FontStyle.Regular)
        {
            XRTableCell cell = new XRTableCell() { Multiline = true };
            cell.Text = value;
            cell.Styles.Style = _Style_DetailCell;
            cell.WidthF = width;
            cell.Font = new Font(cell.Font.FontFamily, 8, style);
            cell.TextAlignment = align;
            cell.Name = name;

            return cell;
        }

        /// <summary>
        /// Stacks a spacer, the bold centred summary title and the summary table in the report
        /// footer, tracking yTop the same way as the header layout. The footer height becomes
        /// spacer plus label plus table height, for example 10 + 1 + 30 = 41.
        /// </summary>
        private void Summary()
        {
            _ReportFooterBand.HeightF = 1;

            float yTop = 0;

            XRControl panel = GetBreakPanel();
            panel.TopF = yTop;

            _ReportFooterBand.Controls.Add(panel);
            yTop += panel.HeightF;

            XRLabel label = GetLabel(Raport.TerminalReport.Summary.Naglowek, TextAlignment.MiddleCenter, true);
            label.TopF = yTop;

            _ReportFooterBand.Controls.Add(label);
            yTop += label.HeightF;

            _SummaryTable.WidthF = PageUsableWidth;
            _SummaryTable.BeginInit();
            ExtendedXRTableRow detailsRow = new ExtendedXRTableRow();
            detailsRow.HeightF = 1;

            detailsRow.Cells.Add(GetCellSummaryHeader("Operacja", 150, TextAlignment.MiddleRight, "nazwa"));
            detailsRow.Cells.Add(GetCellSummaryHeader("Ilość", 150, TextAlignment.MiddleRight));
            detailsRow.Cells.Add(GetCellSummaryHeader("Kwota", 150, TextAlignment.MiddleRight, "nazwa"));
            detailsRow.SetColumnFill("numer");
            _SummaryTable.Rows.Add(detailsRow);

            // Adds one row per summary item, in list order. An empty list leaves only the
            // column-title row.
            foreach (TerminalReportSummaryItem item in Raport.TerminalReport.Summary.Wiersze)
            {
                detailsRow = new ExtendedXRTableRow();
                detailsRow.HeightF = 1;
                bool bold = false;

                // Only items of type SUMMARY are printed bold; all other items use the regular
                // font.
                if (item.Typ == SUMMARY_ITEM_TYP.SUMMARY)
                {
                    bold = true;
                }

                detailsRow.Cells.Add(GetCellSummary(item.Nazwa, 150, TextAlignment.MiddleRight, "nazwa", bold ? FontStyle.Bold : FontStyle.Regular));
                detailsRow.Cells.Add(GetCellSummary(item.IloscFormatted, 150, TextAlignment.MiddleRight, "", bold ? FontStyle.Bold : FontStyle.Regular));
                detailsRow.Cells.Add(GetCellSummary(item.KwotaFormatted, 150, TextAlignment.MiddleRight, "nazwa", bold ? FontStyle.Bold : FontStyle.Regular));
                detailsRow.SetColumnFill("numer");
                _SummaryTable.Rows.Add(detailsRow);
            }
            _SummaryTable.EndInit();
            _ReportFooterBand.Controls.Add(_SummaryTable);
            // TopF is set after all rows are added and the height is read after EndInit, so yTop
            // includes every summary row.
            _SummaryTable.TopF = yTop;
            yTop += _SummaryTable.HeightF;

            _ReportFooterBand.HeightF = yTop;
        }

        /// <summary>
        /// Sets up the band that holds the column-title table so it repeats at the top of every
        /// page. The method is virtual, so subclasses can replace this setup.
        /// </summary>
        protected virtual void GenerateBaseGroupHeader()
        {
            GroupHeaderBand.RepeatEveryPage = true;
            GroupHeaderBand.HeightF = 40;

            Bands.Add(GroupHeaderBand);

            GroupField groupField = new GroupField("1");
            GroupHeaderBand.GroupFields.Add(groupField);

            GroupHeaderBand.Level = 1;
        }
    }
}
