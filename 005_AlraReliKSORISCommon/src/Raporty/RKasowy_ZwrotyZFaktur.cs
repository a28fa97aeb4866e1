/*
 * Builds the cash report section for returns made through invoice corrections. The constructor
 * queries fr_zwroty_faktury with the parent report's date range and cashier selection and binds
 * the result as the data source. It then lays out a header table, a one-row detail table and a
 * totals footer. All three take their widths from one dictionary and share one total width, so
 * their columns line up, and the first column takes whatever space is left. The first column's
 * text is produced per row by korekta_GetValue while the report prints, and an empty result skips
 * the whole layout and leaves only a note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.XtraReports;
using AlraRel.iKSORIS.Common.Resources;
using AlraRel.iKSORIS.Common.Rezerwacje;
using DevExpress.XtraPrinting;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Cash report section listing returns booked as invoice corrections, with report totals in the
    /// footer.
    /// </summary>
    class RKasowy_ZwrotyZFaktur : RBaseSubreport, ITranslatedReport
    {
        /// <summary>
        /// Every label in this section is looked up here by its Polish key, and a missing key makes
        /// the Dictionary indexer throw.
        /// </summary>
        public Dictionary<string, TranslationItem> Translations { get; set; }

        public RKasowy_ZwrotyZFaktur(RKasowy parent)
        {
            // Assigns the parent's dictionary instance, not a copy, so both reports read the same
            // translations.
            Translations = parent.Translations;
            #region Table
            DBQueryBuilder qb = new DBQueryBuilder();
            // Every selected column except the summed quantity is repeated in the GROUP BY below,
            // so rows that agree on all of them collapse into one with their ilosc_zwroconych
            // added up.
            qb.AppendSelect("id_korekty,numer_korekty,datagodzina_zwrotu,id_faktury,numer_faktury,faktura_datawystawienia,pracownik,stanowisko,forma_platnosci_zwrotu,bilans,netto,vat,kontrahent,sum(ilosc_zwroconych) as ilosc_zwroconych");
            qb.AppendFrom(" fr_zwroty_faktury(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:FormyPlatnosci,:TypyZwrotow) ");
            qb.SetParamValue("DataZwrotuOd", DBHelper.ParseDateToDB(parent.DataOd));
            qb.SetParamValue("DataZwrotuDo", DBHelper.ParseDateToDB(parent.DataDo));
            // A single cashier wins over a list: Kasjer gives a one-element array, otherwise
            // Kasjerzy gives all their ids, and with neither the literal string "null" is passed,
            // as for the three parameters after this block.
            if (parent.Kasjer != null)
            {
                qb.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(new int[] { parent.Kasjer.Id }));
            }
            else if (parent.Kasjerzy != null)
            {
                qb.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            }
            else
            {
                qb.SetParamValue("Pracownicy", "null");
            }
            qb.SetParamValue("Stanowiska", "null");
            qb.SetParamValue("FormyPlatnosci", "null");
            qb.SetParamValue("TypyZwrotow", "null");
            qb.AppendGroupBy("id_korekty,numer_korekty,datagodzina_zwrotu,id_faktury,numer_faktury,faktura_datawystawienia,pracownik,stanowisko,forma_platnosci_zwrotu,bilans,netto,vat,kontrahent");
            qb.AppendOrderBy("datagodzina_zwrotu");
            string SQL = qb.GetQuery(false);
            // The result table name "Zwroty" must match the name used for DataSource and for the
            // row check below.
            DataSet stan = (DataSet)iDB.instance.Query(SQL, "Zwroty").Result;
            base.DataSource = stan.Tables["Zwroty"];
            Param_Nazwa.Value = Translations["Zwroty z faktur"].ToString();
            #endregion
            // With no rows the detail and footer bands are hidden and the constructor returns
            // before any table is built, so only the title note is printed.
            if (stan.Tables["Zwroty"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = this.Translations["Brak zwrotów"].ToString();
                this._DetailBand.Visible = false;
                this._ReportFooterBand.Visible = false;
                return;
            }

            // "korekta" is 0 because SetColumnFill later gives it whatever width is left. Example:
            // the other columns sum to 130+80+80+60+55+55+40 = 500, so on a usable width of 700
            // the correction column gets 200.
            Dictionary<string, float> columnWidths = new Dictionary<string, float>
            {
                { "korekta", 0 },
                { "datagodzina", 130 },
                { "stanowisko",80 },
                { "formaplatnosci", 80 },
                { "bilans", 60 },
                { "netto", 55 },
                { "vat", 55 },
                { "ilosc", 40 }
            };

            #region lista
            ExtendedXRTable listTable = new ExtendedXRTable();
            listTable.BeginInit();
            listTable.WidthF = (float)parent.PageUsableWidth;
            ExtendedXRTableRow listTableRow = new ExtendedXRTableRow();
            listTable.Rows.Add(listTableRow);
            // The trailing "korekta" names the cell so that SetColumnFill("korekta") below can
            // find it.
            AddHeaderCell(listTableRow, Translations["Korekta"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["korekta"], "korekta");
            AddHeaderCell(listTableRow, Translations["Data i godzina zwrotu"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["datagodzina"]);
            AddHeaderCell(listTableRow, Translations["Stanowisko"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["stanowisko"]);
            AddHeaderCell(listTableRow, Translations["Forma płatności"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["formaplatnosci"]);
            AddHeaderCell(listTableRow, Translations["Brutto"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["bilans"]);
            AddHeaderCell(listTableRow, Translations["Netto"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["netto"]);
            AddHeaderCell(listTableRow, Translations["Vat"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["vat"]);
            AddHeaderCell(listTableRow, Translations["Ilość"].ToString(), Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, columnWidths["ilosc"]);
            listTableRow.SetColumnFill("korekta");
            listTable.TopF = GetCurrentTop(this._ReportHeaderBand);
            listTable.EndInit();
            this._ReportHeaderBand.Controls.Add(listTable);

            ExtendedXRTable band = new ExtendedXRTable();
            band.BeginInit();
            band.WidthF = (float)parent.PageUsableWidth;
            ExtendedXRTableRow bandRow = new ExtendedXRTableRow();
            band.Rows.Add(bandRow);
            // The row and the detail band both start at the minimal height of 1 rather than at a
            // fixed layout height.
            bandRow.HeightF = 1;
            this._DetailBand.HeightF = 1;

            // This cell is not bound to a column; korekta_GetValue computes its text for each row,
            // and Multiline lets that long description wrap inside the fill-width column.
            AddDataBindCellCalculated(bandRow, "", FieldType.Boolean, "", korekta_GetValue, Style_TableData, TextAlignment.MiddleLeft, 0, "korekta").Multiline = true;
            AddDataBindCell(bandRow, "datagodzina_zwrotu", "", Style_TableData, TextAlignment.MiddleRight, columnWidths["datagodzina"]);
            AddDataBindCell(bandRow, "stanowisko", "", Style_TableData, TextAlignment.MiddleRight, columnWidths["stanowisko"]);
            AddDataBindCell(bandRow, "forma_platnosci_zwrotu", "", Style_TableData, TextAlignment.MiddleRight, columnWidths["formaplatnosci"]);

            AddDataBindCell(bandRow, "bilans", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, columnWidths["bilans"]);
            AddDataBindCell(bandRow, "netto", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, columnWidths["netto"]);
            AddDataBindCell(bandRow, "vat", "{0:n2}", Style_TableData, TextAlignment.MiddleRight, columnWidths["vat"]);
            // Quantities print with up to six decimals and no trailing zeros, so 2.500 shows as
            // 2.5 and 3.0 shows as 3.
            AddDataBindCell(bandRow, "ilosc_zwroconych", "{0:0.######}", Style_TableData, TextAlignment.MiddleRight, columnWidths["ilosc"]);


            bandRow.SetColumnFill("korekta");
            band.EndInit();
            this._DetailBand.Controls.Add(band);

            #endregion
            #region footer
            XRSummary bilansSummary = new XRSummary();
            bilansSummary.Func = DevExpress.XtraReports.UI.SummaryFunc.Sum;
            // Running over the whole report, so the totals cover the rows on every page.
            bilansSummary.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            XRSummary nettoSummary = new XRSummary();
            nettoSummary.Func = DevExpress.XtraReports.UI.SummaryFunc.Sum;
            nettoSummary.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            XRSummary vatSummary = new XRSummary();
            vatSummary.Func = DevExpress.XtraReports.UI.SummaryFunc.Sum;
            vatSummary.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
            // The same report-wide Sum, built through the constructor that also takes the quantity
            // format string.
            XRSummary iloscSummary = new XRSummary(DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, "{0:0.######}");


            ExtendedXRTable listTableFooter = new ExtendedXRTable();
            listTableFooter.BeginInit();
            // The footer uses the detail table's total width so that each total sits under its
            // detail column.
            listTableFooter.WidthF = band.WidthF;
            ExtendedXRTableRow listTableRowFooter = new ExtendedXRTableRow();
            listTableFooter.Rows.Add(listTableRowFooter);
            #region footer-komunikaty



            // Spacer cell that SetColumnFill stretches to cover the correction, date and
            // workstation columns. Example: fixed footer widths 80+60+55+55+40 = 290, so on width
            // 700 the spacer gets 410, which equals 200+130+80 in the detail row.
            AddDataBindCell(listTableRowFooter, "", "", Style_SummaryEmptyCell, TextAlignment.MiddleRight, 0).Name = "cellempty";
            AddDataCell(listTableRowFooter, Translations["RAZEM"].ToString(), Style_SummaryData, TextAlignment.MiddleRight, columnWidths["formaplatnosci"]);
            // Each total cell is bound to the detail column it sums and gets its own summary
            // object.
            AddDataBindCell(listTableRowFooter, "bilans", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, columnWidths["bilans"]).Summary = bilansSummary;
            AddDataBindCell(listTableRowFooter, "netto", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, columnWidths["netto"]).Summary = nettoSummary;
            AddDataBindCell(listTableRowFooter, "vat", "{0:n2}", Style_SummaryData, TextAlignment.MiddleRight, columnWidths["vat"]).Summary = vatSummary;
            AddDataBindCell(listTableRowFooter, "ilosc_zwroconych", "{0:0.######}", Style_SummaryData, TextAlignment.MiddleRight, columnWidths["ilosc"]).Summary = iloscSummary;


            listTableRowFooter.SetColumnFill("cellempty");
            #endregion

            listTableFooter.EndInit();
            this._ReportFooterBand.Controls.Add(listTableFooter);
            #endregion
        }

        /// <summary>
        /// Builds the first-column text for the current row as "&lt;correction number&gt; do
        /// faktury &lt;invoice number&gt; z dnia &lt;issue date&gt;", with the date formatted by
        /// Config.DateFormatDokument. The cast expects faktura_datawystawienia to hold a DateTime.
        /// </summary>
        private void korekta_GetValue(object sender, GetValueEventArgs e)
        {
            e.Value = $"{GetCurrentColumnValue("numer_korekty")} do faktury {GetCurrentColumnValue("numer_faktury")} z dnia {((DateTime)GetCurrentColumnValue("faktura_datawystawienia")).ToString(Config.DateFormatDokument)}";
        }
    }
}
