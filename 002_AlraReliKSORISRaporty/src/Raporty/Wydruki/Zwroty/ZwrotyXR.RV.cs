/*
 * Lays out a DevExpress subreport of voucher-redemption corrections from the ZwrotyRV table of RV.
 * GenerateRaport builds every band in one pass. It always adds a title. If the table has rows, it
 * adds a column header, a group header printed once per correction (krv_id), a detail band listing
 * each position with its voucher number, and a report footer holding a sum of bilans. The first
 * group cell is computed while printing by korekta_GetValue from the current row.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty
{
    class ZwrotyXR_RV : XR_BaseSubReport
    {
        /// <summary>
        /// Must hold a table named ZwrotyRV. The layout binds pracownik, stanowisko, bilans,
        /// komentarz, pozycja and voucher_id, groups on krv_id, and korekta_GetValue reads
        /// krv_numer, rv_numer, rv_datawystawienia and krv_datagodzina.
        /// </summary>
        public DataSet RV { get; set; }

        /// <summary>
        /// Outer group field, sorted by SortOrder; both are read only inside GenerateRaport, so
        /// they must be set before it runs.
        /// </summary>
        public string SortField { get; set; }
        public XRColumnSortOrder SortOrder { get; set; }

        public void GenerateRaport(Klasy.KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            // RV must be set before this call. A null DataSet throws here, and a missing ZwrotyRV
            // table yields null from the indexer, which throws at Rows.Count below.
            DataSource = RV.Tables["ZwrotyRV"];
            Init();
            //Tytul raportu
            XRLabel labelTitle = new XRLabel();
            labelTitle.Text = "{korekty_realizacji_voucherow}".Translate("Korekty realizacji voucherów");
            labelTitle.Font = new Font(XR_BaseRaport.FONTFAMILY, 12, FontStyle.Regular);
            labelTitle.TextAlignment = TextAlignment.MiddleCenter;
            labelTitle.WidthF = PageUsableWidth;
            labelTitle.TopF = GetCurrentTop(_ReportHeaderBand);
            labelTitle.HeightF = 30.0F;
            _ReportHeaderBand.Controls.Add(labelTitle);
            // jezeli nie ma dokumentow
            if (RV.Tables["ZwrotyRV"].Rows.Count == 0)
            {
                // An empty table leaves only the title and this message; the return skips the
                // header, grouping, detail and footer, so no zero sum is printed.
                XRLabel labelEmptyMessage = new XRLabel();
                labelEmptyMessage.Text = "{brak_dokumentow}".Translate("Brak dokumentów");
                labelEmptyMessage.TextAlignment = TextAlignment.MiddleCenter;
                labelEmptyMessage.TopF = GetCurrentTop(_ReportHeaderBand);
                labelEmptyMessage.WidthF = PageUsableWidth;
                _ReportHeaderBand.Controls.Add(labelEmptyMessage);
                return;
            }

            // Widths shared by the header and group rows keep their columns aligned; korekta gets
            // 0 and is the key later given to SetColumnFill.
            Dictionary<string, float> _columns = new Dictionary<string, float> { { "korekta", 0 }, { "kasjer", 100 }, { "stanowisko", 100 }, { "bilans", 80 } };
            _PageHeaderBand.HeightF = 0.0F;
            //Naglowek strony raportu
            var HeaderPageTable = new XR_Extended_Table();
            HeaderPageTable.BeginInit();
            HeaderPageTable.WidthF = PageUsableWidth;
            XR_Extended_TableRow headerRow01 = new XR_Extended_TableRow();
            HeaderPageTable.Rows.Add(headerRow01);
            AddHeaderCell(headerRow01, "{korekta}".Translate("Korekta"), Style_TableHeader, TextAlignment.MiddleCenter, _columns["korekta"], "korekta");
            AddHeaderCell(headerRow01, "{kasjer}".Translate("Kasjer"), Style_TableHeader, TextAlignment.MiddleCenter, _columns["kasjer"]);
            AddHeaderCell(headerRow01, "{stanowisko}".Translate("Stanowisko"), Style_TableHeader, TextAlignment.MiddleCenter, _columns["stanowisko"]);
            AddHeaderCell(headerRow01, "{bilans}".Translate("Bilans"), Style_TableHeader, TextAlignment.MiddleCenter, _columns["bilans"]);
            headerRow01.SetColumnFill("korekta");
            HeaderPageTable.TopF = GetCurrentTop(_PageHeaderBand);
            HeaderPageTable.EndInit();
            _PageHeaderBand.Controls.Add(HeaderPageTable);

            // grupowanie
            var g1 = new GroupHeaderBand();
            g1.HeightF = 20;
            g1.Level = 0;
            Bands.Add(g1);

            var f1 = new GroupField();
            f1.FieldName = this.SortField;
            f1.SortOrder = this.SortOrder;
            var f2 = new GroupField();
            f2.FieldName = "krv_id";

            // Sorting by SortField, then krv_id, keeps each correction's rows together, so its
            // header prints once and each position prints as a detail row beneath it.
            g1.GroupFields.Add(f1);
            g1.GroupFields.Add(f2);

            //Korekta
            var KorektaTable = new XR_Extended_Table();
            KorektaTable.BeginInit();
            KorektaTable.WidthF = PageUsableWidth;
            XR_Extended_TableRow KorektaRow01 = new XR_Extended_TableRow();
            KorektaTable.Rows.Add(KorektaRow01);
            KorektaRow01.HeightF = 1;
            KorektaRow01.CanShrink = true;
            KorektaRow01.Borders = BorderSide.Top;
            g1.EvenStyleName = "Style_TableData_EvenRow";
            XRLabel korektaNrLabel = AddDataBindCellCalculated(KorektaRow01, string.Empty, FieldType.String, string.Empty, this.korekta_GetValue,
                 Style_TableData, TextAlignment.MiddleLeft, 0, "korekta");
            // Needed because the calculated text contains a line break that splits the correction
            // line from the return time.
            korektaNrLabel.Multiline = true;
            AddDataBindCell(KorektaRow01, "pracownik", string.Empty, Style_TableData, TextAlignment.MiddleRight, _columns["kasjer"]);
            AddDataBindCell(KorektaRow01, "stanowisko", string.Empty, Style_TableData, TextAlignment.MiddleRight, _columns["stanowisko"]);
            AddDataBindCell(KorektaRow01, "bilans", string.Empty, Style_TableData, TextAlignment.MiddleRight, _columns["bilans"]);
            KorektaRow01.SetColumnFill("korekta");

            //komentarz
            var komentarzTable = new XR_Extended_TableRow();
            // A second row in the correction table holds only komentarz, under the correction
            // line.
            KorektaTable.Rows.Add(komentarzTable);
            komentarzTable.HeightF = 1;
            komentarzTable.CanShrink = true;
            komentarzTable.Borders = BorderSide.Top;
            komentarzTable.BackColor = Color.FromArgb(250, 250, 250);
            g1.EvenStyleName = "Style_TableData_EvenRow";
            AddDataBindCell(komentarzTable, "komentarz", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "komentarz");
            komentarzTable.SetColumnFill("komentarz");

            KorektaTable.EndInit();
            g1.Controls.Add(KorektaTable);

            //pozycja
            var PozycjeTable = new XR_Extended_Table();
            PozycjeTable.BeginInit();
            PozycjeTable.WidthF = PageUsableWidth;
            XR_Extended_TableRow PozycjeRow01 = new XR_Extended_TableRow();
            PozycjeTable.Rows.Add(PozycjeRow01);
            PozycjeRow01.HeightF = 1;
            PozycjeRow01.CanShrink = true;
            _DetailBand.HeightF = 1;
            _DetailBand.Borders = BorderSide.Top;
            _DetailBand.StylePriority.UseBorders = false;
            AddWciecieCell(PozycjeRow01, 1);
            AddDataBindCell(PozycjeRow01, "pozycja", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pozycja");
            // The D format specifier accepts only integral values, so voucher_id must be an
            // integer column; a value of 42 prints as "Nr vouchera: 42".
            AddDataBindCell(PozycjeRow01, "voucher_id", "Nr vouchera: {0:D}", Style_TableData, TextAlignment.MiddleRight, 100);
            PozycjeRow01.SetColumnFill("pozycja");
            PozycjeTable.EndInit();
            _DetailBand.Controls.Add(PozycjeTable);

            // Stopka pod pozycjami
            XR_Extended_Table StopkaPozycjaTable = new XR_Extended_Table();
            StopkaPozycjaTable.BeginInit();
            StopkaPozycjaTable.WidthF = PozycjeTable.WidthF;
            XR_Extended_TableRow StopkaPozycjaRow = new XR_Extended_TableRow();
            StopkaPozycjaTable.Rows.Add(StopkaPozycjaRow);

            AddDataCell(StopkaPozycjaRow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
            // The footer sum is set up with SummaryFunc.Sum over bilans in money format and reuses
            // the bilans width so it sits under that header column.
            AddDataBindCellTotalRunning(StopkaPozycjaRow, "bilans", XR_BaseRaport.MONEY_FORMAT, Style_SummaryData,
                TextAlignment.MiddleRight, _columns["bilans"], "bilans", SummaryFunc.Sum, 1);
            StopkaPozycjaRow.SetColumnFill("razem");
            StopkaPozycjaTable.EndInit();
            _ReportFooterBand.Controls.Add(StopkaPozycjaTable);
        }

        private void korekta_GetValue(object sender, DevExpress.XtraReports.UI.GetValueEventArgs e)
        {
            // Builds two lines from the current row. For example, krv_numer KR/2 and rv_numer R/9
            // give "KR/2 do realizacji R/9 z dnia " and the date in Config.DateFormat, then a
            // break, two spaces, and the return label with krv_datagodzina. rv_datawystawienia
            // must hold a DateTime, because DBNull makes the cast throw.
            e.Value = $"{GetCurrentColumnValue("krv_numer")} {"{_do_realizacji}".Translate("do realizacji")} " +
                      $"{GetCurrentColumnValue("rv_numer")} {"{_z_dnia}".Translate("z dnia")} {((DateTime)GetCurrentColumnValue("rv_datawystawienia")).ToString(Config.DateFormat)} \n  " +
                      $"{"{data_i_godzina_zwrotu}".Translate("Data i godzina zwrotu")}: {GetCurrentColumnValue("krv_datagodzina")}";
        }
    }
}
