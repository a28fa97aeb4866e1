/*
 * Lays out a DevExpress subreport listing returns made through corrections to accounting notes,
 * using the ZwrotyNoty table of Noty. GenerateRaport builds all bands in one pass. It always adds
 * a title. If the table has rows, it also adds a column header, a group header printed once per
 * correction, a detail band with one line per returned item, and a report footer holding a sum of
 * bilans. The group header's first cell is filled at print time by korekta_GetValue, which reads
 * the current data row.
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
    class ZwrotyXR_Noty : XR_BaseSubReport
    {
        /// <summary>
        /// Must hold a table named ZwrotyNoty. The layout binds its columns pracownik, stanowisko,
        /// bilans, komentarz, pozycja, ilosc_na_oryginale and ilosc_zwroconych, groups on
        /// id_korekty, and korekta_GetValue reads numer_korekty, numer_faktury,
        /// faktura_datawystawienia and datagodzina_zwrotu.
        /// </summary>
        public DataSet Noty { get; set; }

        /// <summary>
        /// Column name used as the outer group field, sorted by SortOrder; both are read only
        /// inside GenerateRaport, so they must be set before that call.
        /// </summary>
        public string SortField { get; set; }
        public XRColumnSortOrder SortOrder { get; set; }

        public void GenerateRaport(Klasy.KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            // Noty must be set first. A null DataSet throws here, and a missing ZwrotyNoty table
            // makes the indexer return null, which throws at the Rows.Count check below.
            DataSource = Noty.Tables["ZwrotyNoty"];
            Init();
            //Tytul raportu
            XRLabel labelTitle = new XRLabel();
            labelTitle.Text = "{zwroty_z_not_ksiegowych}".Translate("Zwroty z Not księgowych");
            labelTitle.Font = new Font(XR_BaseRaport.FONTFAMILY, 12, FontStyle.Regular);
            labelTitle.TextAlignment = TextAlignment.MiddleCenter;
            labelTitle.WidthF = PageUsableWidth;
            labelTitle.TopF = GetCurrentTop(_ReportHeaderBand);
            labelTitle.HeightF = 30.0F;
            _ReportHeaderBand.Controls.Add(labelTitle);
            // jezeli nie ma dokumetnow 
            if (Noty.Tables["ZwrotyNoty"].Rows.Count == 0)
            {
                // With no rows the header holds only the title and this message; the early return
                // skips the column header, grouping, detail and footer, so no empty table or zero
                // sum is printed.
                XRLabel labelEmptyMessage = new XRLabel();
                labelEmptyMessage.Text = "{brak_dokumentow}".Translate("Brak dokumentów");
                labelEmptyMessage.TextAlignment = TextAlignment.MiddleCenter;
                labelEmptyMessage.TopF = GetCurrentTop(_ReportHeaderBand);
                labelEmptyMessage.WidthF = PageUsableWidth;
                _ReportHeaderBand.Controls.Add(labelEmptyMessage);
                return;
            }

            // Fixed widths for the kasjer, stanowisko and bilans columns are shared by the header
            // and group rows so they line up; korekta gets 0 and is the key later passed to
            // SetColumnFill.
            Dictionary<string, float> _columns = new Dictionary<string, float> { { "korekta", 0 }, { "kasjer", 100 }, { "stanowisko", 80 }, { "bilans", 60 } };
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
            AddHeaderCell(headerRow01, "{brutto}".Translate("Brutto"), Style_TableHeader, TextAlignment.MiddleCenter, _columns["bilans"]);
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
            var f3 = new GroupField();
            f3.FieldName = "id_korekty";

            // Groups sort first by SortField, then by id_korekty, so rows of one correction stay
            // together even when several corrections share a SortField value; the header prints
            // once per correction and the detail band once per item row.
            g1.GroupFields.Add(f1);
            g1.GroupFields.Add(f3);

            //Korekta
            var KorektaTable = new XR_Extended_Table();
            KorektaTable.BeginInit();
            KorektaTable.WidthF = PageUsableWidth;
            XR_Extended_TableRow KorektaRow01 = new XR_Extended_TableRow();
            KorektaTable.Rows.Add(KorektaRow01);
            KorektaRow01.HeightF = 1;
            KorektaRow01.CanShrink = true;
            KorektaRow01.Borders = BorderSide.Top;
            KorektaRow01.BackColor = Color.FromArgb(250, 250, 250);
            g1.EvenStyleName = "Style_TableData_EvenRow";
            XRLabel korektaNrLabel = AddDataBindCellCalculated(KorektaRow01, string.Empty, FieldType.String, string.Empty, this.korekta_GetValue,
                 Style_TableData, TextAlignment.MiddleLeft, 0, "korekta");
            // The calculated text contains a line break, which needs Multiline so the return time
            // shows on its own line.
            korektaNrLabel.Multiline = true;
            AddDataBindCell(KorektaRow01, "pracownik", string.Empty, Style_TableData, TextAlignment.MiddleRight, _columns["kasjer"]);
            AddDataBindCell(KorektaRow01, "stanowisko", string.Empty, Style_TableData, TextAlignment.MiddleRight, _columns["stanowisko"]);
            AddDataBindCell(KorektaRow01, "bilans", string.Empty, Style_TableData, TextAlignment.MiddleRight, _columns["bilans"]);
            KorektaRow01.SetColumnFill("korekta");

            //komentarz
            var komentarzTable = new XR_Extended_TableRow();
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
            // Each quantity gets a text prefix in front of the shared quantity format, in a column
            // 140 wide; pozycja is the column passed to SetColumnFill.
            AddDataBindCell(PozycjeRow01, "ilosc_na_oryginale", $"Na oryginale: {XR_BaseRaport.ILOSC_FORMAT}", Style_TableData, TextAlignment.MiddleRight, 140);
            AddDataBindCell(PozycjeRow01, "ilosc_zwroconych", $"Zwrócone: {XR_BaseRaport.ILOSC_FORMAT}", Style_TableData, TextAlignment.MiddleRight, 140);
            PozycjeRow01.SetColumnFill("pozycja");
            PozycjeTable.EndInit();


            // Stopka pod pozycjami
            XR_Extended_Table StopkaPozycjaTable = new XR_Extended_Table();
            StopkaPozycjaTable.BeginInit();
            StopkaPozycjaTable.WidthF = PozycjeTable.WidthF;
            XR_Extended_TableRow StopkaPozycjaRow = new XR_Extended_TableRow();
            StopkaPozycjaTable.Rows.Add(StopkaPozycjaRow);

            AddDataCell(StopkaPozycjaRow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
            // The footer sum is set up with SummaryFunc.Sum over bilans in money format and reuses
            // the bilans width to sit under that column.
            AddDataBindCellTotalRunning(StopkaPozycjaRow, "bilans", XR_BaseRaport.MONEY_FORMAT, Style_SummaryData,
                TextAlignment.MiddleRight, _columns["bilans"], "bilans", SummaryFunc.Sum, 1);
            StopkaPozycjaRow.SetColumnFill("razem");
            StopkaPozycjaTable.EndInit();
            _DetailBand.Controls.Add(PozycjeTable);
            _ReportFooterBand.Controls.Add(StopkaPozycjaTable);
        }

        private void korekta_GetValue(object sender, DevExpress.XtraReports.UI.GetValueEventArgs e)
        {
            // Joins the current row's values into two lines. For example, numer_korekty K/1 and
            // numer_faktury F/7 give "K/1 do noty F/7 z dnia " and the date in Config.DateFormat,
            // then a break, two spaces, and the return label with datagodzina_zwrotu.
            // faktura_datawystawienia must hold a DateTime, because a DBNull value makes the cast
            // throw.
            e.Value = $"{GetCurrentColumnValue("numer_korekty")} {"{_do_noty}".Translate("do noty")} " +
                      $"{GetCurrentColumnValue("numer_faktury")} {"{_z_dnia}".Translate("z dnia")} {((DateTime)GetCurrentColumnValue("faktura_datawystawienia")).ToString(Config.DateFormat)} \n  " +
                      $"{"{data_i_godzina_zwrotu}".Translate("Data i godzina zwrotu")}: {GetCurrentColumnValue("datagodzina_zwrotu")}";
        }
    }
}
