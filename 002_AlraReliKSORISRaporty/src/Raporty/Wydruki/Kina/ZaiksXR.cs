/*
 * Builds a per-film report of gross and net takings and the share owed to the body named by
 * Instytucja. GenerateRaport reads the public fields, so they must be set before it is called. It
 * lays out a header with the period and company name, an optional form block, column headers,
 * detail rows bound to the ZAIKS member and a three-row footer. At print time the netto sum cell
 * stores its value in a field. Later footer cells compute the amount due, its VAT and their total
 * from that field, Procent and StawkaVAT.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina
{
    internal class ZaiksXR : XR_BaseRaport
    {
        public string NrInspektoratu = string.Empty;
        public string NrUmowy = string.Empty;
        /// <summary>
        /// Od and Do are used here only to print the period in the header.
        /// </summary>
        public DateTime Od = new DateTime();
        public DateTime Do = new DateTime();
        /// <summary>
        /// Percentage owed, such as 2.5 for 2.5 percent. It is divided by 100 both in the detail
        /// expression and in the footer handlers.
        /// </summary>
        public decimal Procent = 0;
        /// <summary>
        /// Whole-number VAT rate applied to the amount owed in the footer. For example, 23 adds 23%
        /// of that amount.
        /// </summary>
        public int StawkaVAT;
        /// <summary>
        /// Printed in the form block and in the last column header. The exact value "STOART" adds
        /// the duration and screening-count columns.
        /// </summary>
        public string Instytucja = "ZAIKS";
        /// <summary>
        /// When false, the right-hand form block and the institution label are left out of the
        /// header.
        /// </summary>
        public bool DodatkoweDaneWNaglowku = true;

        public ZaiksXR() : base(true)
        {
            ShowParamTable = false;
        }

        public new void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            
            // Column widths keyed by name. Header and detail cells read the same keys, so each
            // column has the same width in both rows.
            Dictionary<string, float> naglowkiKolumn = new Dictionary<string, float>
            {
                {"orgtytul", 150f},
                {"poltytul", 160f},
                {"kraj", 80f},
                {"producent", 120f},
                {"rok", 60f},
                {"dystrybutor", 120f},
                {"czastrwania", 60f},
                {"liczbaemisji", 60f},
                {"wplywybrutto", 90f},
                {"wplywynetto", 90f},
                {"naleznosc", 90f}
            };

            var panel = new XRPanel
                            {
                                Name = "HeaderPanel",
                                WidthF = 600
                            };

            // Centres the 600-wide panel: with PageUsableWidth 1000, its left edge lands at 200.
            panel.LeftF = (PageUsableWidth - panel.WidthF)/2;
            panel.TopF = GetCurrentTop(_ReportHeaderBand);

            var lbl = new XRLabel
                          {
                              Text = "w okresie",
                              WidthF = 60f
                          };
            panel.Controls.Add(lbl);

            lbl = new XRLabel
                      {
                          WidthF = 520f,
                          Text = string.Format(DATE_FORMAT, Od) + " - " + string.Format(DATE_FORMAT, Do),
                          LeftF = 70f,
                          Font = new System.Drawing.Font(FONTFAMILY, 12, System.Drawing.FontStyle.Bold)
                      };
            panel.Controls.Add(lbl);

            lbl = new XRLabel
                      {
                          Text = "w kinie",
                          TopF = 40,
                          WidthF = 60f
                      };
            panel.Controls.Add(lbl);

            lbl = new XRLabel
                      {
                          Text = Common.DaneFirmy.Aktualne.Nazwa,
                          WidthF = 520f,
                          TopF = 40f,
                          LeftF = 70f,
                          Font = new System.Drawing.Font(FONTFAMILY, 12, System.Drawing.FontStyle.Bold)
                      };
            panel.Controls.Add(lbl);

            _ReportHeaderBand.Controls.Add(panel);


            if (DodatkoweDaneWNaglowku)
            {
                var table = new XR_Extended_Table();
                table.BeginInit();
                table.WidthF = 260f;
                // Right-aligns the 260-wide block against the usable page edge.
                table.LeftF = PageUsableWidth - table.WidthF;

                // Two fonts for the form block: 12 pt for its lines and 8 pt for the signature
                // captions.
                var ControlStyle = new XRControlStyle
                {
                    Font = new System.Drawing.Font(FONTFAMILY, 12f, System.Drawing.FontStyle.Regular),
                    Name = "styl"
                };
                this.StyleSheet.Add(ControlStyle);

                var ControlStyleSmall = new XRControlStyle
                {
                    Font = new System.Drawing.Font(FONTFAMILY, 8f, System.Drawing.FontStyle.Regular),
                    Name = "styl_small"
                };
                this.StyleSheet.Add(ControlStyleSmall);

                // Dotted lines are blanks to fill in by hand on the printout. The rows holding a
                // single space leave writing room.
                AddDataCellAndRow(table, "Raport nr ..............................", ControlStyle, TextAlignment.MiddleLeft);
                AddDataCellAndRow(table, "Wpływ zł................................", ControlStyle, TextAlignment.MiddleLeft);
                AddDataCellAndRow(table, "Nr przelewu ............................", ControlStyle, TextAlignment.MiddleLeft);
                AddDataCellAndRow(table, "Inspektorat nr " + NrInspektoratu, ControlStyle, TextAlignment.MiddleLeft);
                AddDataCellAndRow(table, "Nr umowy " + NrUmowy, ControlStyle, TextAlignment.MiddleLeft);
                AddDataCellAndRow(table, " ", ControlStyle, TextAlignment.MiddleLeft);
                AddDataCellAndRow(table, " ", ControlStyle, TextAlignment.MiddleLeft);
                
                // Two 130-wide cells side by side fill the 260-wide table, one captioning the
                // signature and one marking the society's field.
                XRTableRow row = new XRTableRow();
                table.Rows.Add(row);
                AddDataCell(row, "Podpis i pieczatka \n inspektora ZAIKS-u", ControlStyleSmall, TextAlignment.MiddleLeft, 130f);
                AddDataCell(row, "Wypełnia ZAIKS", ControlStyleSmall, TextAlignment.MiddleLeft, 130f);
                AddDataCellAndRow(table, " ", ControlStyle, TextAlignment.MiddleLeft);
                
                table.EndInit();
                // Puts the block's top level with the header panel's top.
                table.TopF = panel.TopF;

                _ReportHeaderBand.Controls.Add(table);

                // Places the institution name 50 units above the panel, at the right edge like the
                // form block.
                var instytucja = new XRLabel()
                {
                    Text = Instytucja,
                    Font = new System.Drawing.Font(FONTFAMILY, 16f, System.Drawing.FontStyle.Bold),
                    TopF = panel.TopF - 50,
                    WidthF = 80f,
                    LeftF = PageUsableWidth - 80
                };

                _ReportHeaderBand.Controls.Add(instytucja);
            }

            _BaseGroupHeaderBand.Visible = true;

            var tableRow = new XR_Extended_Table();
            tableRow.BeginInit();
            tableRow.WidthF = PageUsableWidth;

            var headerRow1 = new XR_Extended_TableRow();
            tableRow.Rows.Add(headerRow1);

            AddHeaderCell(headerRow1, "Oryginalny tytuł filmu", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["orgtytul"]);
            AddHeaderCell(headerRow1, "Polski tytuł filmu", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["poltytul"], "poltytul");
            AddHeaderCell(headerRow1, "Kraj \n producenta \n filmu", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["kraj"]);
            AddHeaderCell(headerRow1, "Nazwa producenta filmu", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["producent"]);
            AddHeaderCell(headerRow1, "Rok \n prod.", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["rok"]);
            AddHeaderCell(headerRow1, "Nazwa polskiego \n dystrybutora", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["dystrybutor"]);
            // The two STOART-only header columns must stay in step with the matching conditions in
            // the detail row, or header and data columns would shift out of line.
            if (Instytucja == "STOART")
            {
                AddHeaderCell(headerRow1, "Czas trwania", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["czastrwania"]);
            }
            if (this.Instytucja == "STOART")
            {
                AddHeaderCell(headerRow1, "Liczba emisji", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["liczbaemisji"]);
            }
            AddHeaderCell(headerRow1, "Wpływy \n brutto", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["wplywybrutto"]);
            AddHeaderCell(headerRow1, "Wpływy \n netto", Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["wplywynetto"]);
            AddHeaderCell(headerRow1, "Należność \n dla \n "+Instytucja, Style_TableHeader, TextAlignment.MiddleCenter, naglowkiKolumn["naleznosc"]);
            // The same "poltytul" column is passed to SetColumnFill in both the header and detail
            // rows, so both rows are laid out alike.
            headerRow1.SetColumnFill("poltytul", 0);

            tableRow.EndInit();
            _BaseGroupHeaderBand.Controls.Add(tableRow);

            // Detail rows come from the member named ZAIKS, whatever Instytucja holds.
            DataMember = "ZAIKS";

            this._DetailBand.HeightF = 1f;
            XR_Extended_Table detailTable = new XR_Extended_Table();
            detailTable.BeginInit();
            detailTable.WidthF = PageUsableWidth;

            XR_Extended_TableRow columnsRow = new XR_Extended_TableRow();
            detailTable.Rows.Add(columnsRow);
            columnsRow.HeightF = 1f;
            columnsRow.CanShrink = true;

            // Binding names are field names of that member. The text columns take no format
            // string.
            AddDataBindCell(columnsRow, "oryginalny_tytul", string.Empty, Style_TableData, TextAlignment.MiddleLeft, naglowkiKolumn["orgtytul"]);
            AddDataBindCell(columnsRow, "polski_tytul", string.Empty, Style_TableData, TextAlignment.MiddleLeft, naglowkiKolumn["poltytul"], "poltytul");
            AddDataBindCell(columnsRow, "kraj_producenta", string.Empty, Style_TableData, TextAlignment.MiddleLeft, naglowkiKolumn["kraj"]);
            AddDataBindCell(columnsRow, "nazwa_producenta", string.Empty, Style_TableData, TextAlignment.MiddleLeft, naglowkiKolumn["producent"]);
            AddDataBindCell(columnsRow, "rok_produkcji", string.Empty, Style_TableData, TextAlignment.MiddleCenter, naglowkiKolumn["rok"]);
            AddDataBindCell(columnsRow, "nazwa_dystrybutora", string.Empty, Style_TableData, TextAlignment.MiddleLeft, naglowkiKolumn["dystrybutor"]);
            if (Instytucja == "STOART")
            {
                AddDataBindCell(columnsRow, "czas_trwania", string.Empty, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["czastrwania"]);
            }
            if (Instytucja == "STOART")
            {
                AddDataBindCell(columnsRow, "liczba_emisji", string.Empty, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["liczbaemisji"]);
            }
            AddDataBindCell(columnsRow, "wplywy_brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["wplywybrutto"]);
            AddDataBindCell(columnsRow, "wplywy_netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["wplywynetto"]);
            // The amount due per film is an expression evaluated by the report engine. Procent is
            // written in the en culture with format F, so the separator is a dot and two decimals
            // are kept: Procent 2.5 gives "wplywy_netto * 2.50/100". Because the number is fixed
            // into the string here, changing Procent after this call does not change this column.
            AddDataBindCellCalculated(columnsRow, "wplywy_netto * " + this.Procent.ToString("F", CultureInfo.CreateSpecificCulture("en")) + "/100", FieldType.Decimal, MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, naglowkiKolumn["naleznosc"], "naleznosc");
            columnsRow.SetColumnFill("poltytul", 0);

            detailTable.EndInit();
            _DetailBand.Controls.Add(detailTable);

            // Footer block of three rows: the totals, the VAT on the amount due, and the amount
            // due plus VAT.
            var summaryTable = new XR_Extended_Table();
            summaryTable.BeginInit();
            summaryTable.WidthF = PageUsableWidth;

            var summaryRow1 = new XR_Extended_TableRow();
            summaryTable.Rows.Add(summaryRow1);

            AddDataCell(summaryRow1, "RAZEM", Style_SummaryData, TextAlignment.MiddleRight, 0f, "razem");
            // Sums use SummaryRunning.Group. Each BeforePrint handler reads the formatted total
            // back into a field, which the amount cells to its right and below then use.
            AddDataBindCellSummary(summaryRow1, "wplywy_brutto", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["wplywybrutto"], "wplywy_brutto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT).BeforePrint += sumawplywybrutto_BeforePrint;
            AddDataBindCellSummary(summaryRow1, "wplywy_netto", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["wplywynetto"], "wplywy_netto", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT).BeforePrint += sumawplywy_BeforePrint;
            // Left blank here and filled by sumanaleznosc_BeforePrint from the netto total. It
            // relies on that total cell, earlier in this row, having printed first.
            AddDataCell(summaryRow1, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["naleznosc"]).BeforePrint += sumanaleznosc_BeforePrint;
            summaryRow1.SetColumnFill("razem", 0);

            var summaryRow2 = new XR_Extended_TableRow();
            summaryTable.Rows.Add(summaryRow2);

            AddDataCell(summaryRow2, "VAT", Style_SummaryData, TextAlignment.MiddleRight, 0f, "razem");
            AddDataCell(summaryRow2, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["wplywybrutto"]);
            AddDataCell(summaryRow2, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["wplywynetto"]);
            // Filled at print time with the VAT on the amount due; the other cells of this row
            // stay empty.
            AddDataCell(summaryRow2, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["naleznosc"]).BeforePrint += sumanaleznoscvat_BeforePrint;
            summaryRow2.SetColumnFill("razem", 0);

            var summaryRow3 = new XR_Extended_TableRow();
            summaryTable.Rows.Add(summaryRow3);

            AddDataCell(summaryRow3, "RAZEM DO PRZEKAZANIA", Style_SummaryData, TextAlignment.MiddleRight, 0f, "razem");
            AddDataCell(summaryRow3, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["wplywybrutto"]);
            AddDataCell(summaryRow3, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["wplywynetto"]);
            // Filled at print time with the amount due plus its VAT.
            AddDataCell(summaryRow3, string.Empty, Style_SummaryData, TextAlignment.MiddleRight, naglowkiKolumn["naleznosc"]).BeforePrint += sumanaleznoscdoprzekazania_BeforePrint;
            summaryRow3.SetColumnFill("razem", 0);

            summaryTable.EndInit();
            
            _ReportFooterBand.Controls.Add(summaryTable);
        }

        /// <summary>
        /// decimal.TryParse reads the formatted total in the current culture. If parsing fails, the
        /// out argument resets wplywy_netto_suma to 0, and all three amounts computed from it print
        /// as zero.
        /// </summary>
        private void sumawplywy_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            decimal.TryParse((sender as XR_Extended_TableCell).Text, out wplywy_netto_suma);
        }

        private void sumawplywybrutto_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            decimal.TryParse((sender as XR_Extended_TableCell).Text, out wplywy_brutto_suma);
        }

        /// <summary>
        /// Amount due plus its VAT. With netto 10000, Procent 2 and StawkaVAT 23 this gives 200 +
        /// 46 = 246.
        /// </summary>
        private void sumanaleznoscdoprzekazania_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            (sender as XR_Extended_TableCell).Text = string.Format(MONEY_FORMAT, wplywy_netto_suma * Procent / 100 + wplywy_netto_suma * Procent / 100 * StawkaVAT / 100);
        }

        /// <summary>
        /// VAT on the amount due only. With the same numbers, 200 * 23 / 100 = 46.
        /// </summary>
        private void sumanaleznoscvat_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            (sender as XR_Extended_TableCell).Text = string.Format(MONEY_FORMAT, wplywy_netto_suma * Procent / 100 * StawkaVAT / 100);
        }

        /// <summary>
        /// Amount due on the parsed netto total: 10000 * 2 / 100 = 200. It uses the full decimal
        /// Procent, not the two-decimal text placed in the detail expression.
        /// </summary>
        private void sumanaleznosc_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            (sender as XR_Extended_TableCell).Text = string.Format(MONEY_FORMAT,wplywy_netto_suma * Procent / 100);
        }

        /// <summary>
        /// Written by the sum cells' BeforePrint handlers and read by the later footer cells. It
        /// stays 0 until a sum cell prints.
        /// </summary>
        private decimal wplywy_netto_suma = 0;
        private decimal wplywy_brutto_suma = 0;
    }
}
