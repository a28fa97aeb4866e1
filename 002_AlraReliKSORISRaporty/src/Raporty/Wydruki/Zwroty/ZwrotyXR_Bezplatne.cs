/*
 * Builds a DevExpress subreport of return documents from the "ZwrotyBezplatne" table of the
 * Bezplatne data set. A caller sets SortField, SortOrder and Bezplatne, then calls GenerateRaport.
 * That method runs the base setup, binds the table and adds a title. For an empty table it adds
 * only a notice. Otherwise it adds a header table, a group header that prints one row per return,
 * grouped by SortField and then id_zwrotu, with text built by korekta_GetValue, and a detail band
 * that prints one item line for each data row in the group.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty
{
    class ZwrotyXR_Bezplatne : XR_BaseSubReport
    {
        /// <summary>
        /// Name of the column for the outer group field. GenerateRaport reads it together with
        /// SortOrder, so both must be set before it is called.
        /// </summary>
        public string SortField { get; set; }
        public XRColumnSortOrder SortOrder { get; set; }

        /// <summary>
        /// Must hold a table named "ZwrotyBezplatne" before GenerateRaport runs; that method
        /// dereferences it with no null check.
        /// </summary>
        private DataSet _Bezplatne;
        public DataSet Bezplatne
        {
            get
            {
                return _Bezplatne;
            }
            set
            {
                _Bezplatne = value;
            }
        }

        public void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            /* Init - set report variables */
            base.GenerateRaport(klasaraportu);
            // The data source is assigned before Init() and before any data-bound cell is created.
            DataSource = _Bezplatne.Tables["ZwrotyBezplatne"];

            Init();

            XRLabel TitleLabel = new XRLabel();
            TitleLabel.Text = "Zwroty bezpłatnych";
            TitleLabel.Font = new Font(FONTFAMILY, 12, FontStyle.Regular);
            TitleLabel.TextAlignment = TextAlignment.MiddleCenter;
            TitleLabel.WidthF = PageUsableWidth;
            // GetCurrentTop is read before the label is added, so the title starts at the band's
            // current end.
            TitleLabel.TopF = GetCurrentTop(_ReportHeaderBand);
            TitleLabel.HeightF = 30;
            /* Insert Title in band */
            _ReportHeaderBand.Controls.Add(TitleLabel);

            if (_Bezplatne.Tables["ZwrotyBezplatne"].Rows.Count == 0)
            {
                /* If no data */
                XRLabel EmptyLabel = new XRLabel();
                EmptyLabel.Text = "Brak dokumentów";
                EmptyLabel.TextAlignment = TextAlignment.MiddleCenter;
                // This is read after the title was added, so the notice is placed below the title.
                EmptyLabel.TopF = GetCurrentTop(_ReportHeaderBand);
                EmptyLabel.WidthF = PageUsableWidth;

                _ReportHeaderBand.Controls.Add(EmptyLabel);

                // With no rows, no header, group or detail layout is built, so the report shows
                // only the title and the notice.
                return;
            }

            /* Data column widths */
            Dictionary<string, float> columnWidths = new Dictionary<string, float>
            {
                { "korekta", 0 },
                { "kasjer", 100 },
                { "stanowisko", 100 },
            };

            /* Header band style */
            _PageHeaderBand.HeightF = 0;

            /* Create table header */
            XR_Extended_Table headerTable = new XR_Extended_Table();
            headerTable.BeginInit();
            headerTable.WidthF = PageUsableWidth;

            XR_Extended_TableRow headerRow = new XR_Extended_TableRow();
            headerTable.Rows.Add(headerRow);

            // The "korekta" width of 0 together with SetColumnFill makes it the fill column. The
            // other two columns take 200, so with a usable width of 700 it gets 500.
            AddHeaderCell(headerRow, "Dokument zwrotu", Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["korekta"], "korekta");
            AddHeaderCell(headerRow, "Kasjer", Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["kasjer"]);
            AddHeaderCell(headerRow, "Stanowisko", Style_TableHeader, TextAlignment.MiddleCenter, columnWidths["stanowisko"]);
            headerRow.SetColumnFill("korekta", 0);

            headerTable.TopF = GetCurrentTop(_PageHeaderBand);
            headerTable.EndInit();
            _PageHeaderBand.Controls.Add(headerTable);

            /* Create group header band */
            GroupHeaderBand DayIDGroupHeader = new GroupHeaderBand();
            DayIDGroupHeader.HeightF = 20;
            // Groups on SortField first, in SortOrder, and then on id_zwrotu. Each return
            // therefore gets its own header even when several returns share the same SortField
            // value.
            DayIDGroupHeader.Level = 1;
            Bands.Add(DayIDGroupHeader);

            GroupField DayGroupField = new GroupField();
            DayGroupField.FieldName = SortField;
            DayGroupField.SortOrder = SortOrder;
            GroupField ReceiptGroupField = new GroupField();
            ReceiptGroupField.FieldName = "id_zwrotu";
            DayIDGroupHeader.GroupFields.Add(DayGroupField);
            DayIDGroupHeader.GroupFields.Add(ReceiptGroupField);

            /* Create detail table */
            XR_Extended_Table dataTable1 = new XR_Extended_Table();
            dataTable1.BeginInit();
            dataTable1.WidthF = PageUsableWidth;

            /* Add detail row */
            XR_Extended_TableRow dataRow1 = new XR_Extended_TableRow();
            dataTable1.Rows.Add(dataRow1);
            // Height 1 with CanShrink lets the row size itself to the two-line text in the return
            // cell. The top border separates consecutive returns.
            dataRow1.HeightF = 1;
            dataRow1.CanShrink = true;
            dataRow1.Borders = BorderSide.Top;

            /* Set style settings to work with footer */
            DayIDGroupHeader.EvenStyleName = "Style_TableData_EvenRow";

            // The first cell is a calculated string field whose value comes from korekta_GetValue
            // for each row. It uses the same fill name and width 0 as the header cell, so the two
            // columns line up.
            XRLabel numerZwrotuCell = AddDataBindCellCalculated(dataRow1, string.Empty, FieldType.String, string.Empty, korekta_GetValue, Style_TableData, TextAlignment.MiddleLeft, 0, "korekta");
            // Multiline is needed for the "\n" in korekta_GetValue to break the text onto a second
            // line.
            numerZwrotuCell.Multiline = true;

            AddDataBindCell(dataRow1, "pracownik", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["kasjer"]);
            AddDataBindCell(dataRow1, "stanowisko", String.Empty, Style_TableData, TextAlignment.MiddleRight, columnWidths["stanowisko"]);

            dataRow1.SetColumnFill("korekta", 0);



            dataTable1.EndInit();

            DayIDGroupHeader.Controls.Add(dataTable1);

            /* Create footer line table */
            XR_Extended_Table footerTable = new XR_Extended_Table();
            footerTable.BeginInit();
            footerTable.WidthF = PageUsableWidth;

            /* Add one line to detail table */
            XR_Extended_TableRow footerRow = new XR_Extended_TableRow();
            footerTable.Rows.Add(footerRow);
            footerRow.HeightF = 1;
            footerRow.CanShrink = true;

            /* Set band lines */
            _DetailBand.HeightF = 1;
            _DetailBand.Borders = BorderSide.Top;
            // Turning off UseBorders in the style priority makes the band's own top border apply
            // instead of one from a style.
            _DetailBand.StylePriority.UseBorders = false;

            AddWciecieCell(footerRow, 1);

            // "pozycja" is the fill column, and the quantity takes a fixed 100 at the right edge.
            AddDataBindCell(footerRow, "pozycja", String.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pozycja");
            AddDataBindCell(footerRow, "ilosc_zwroconych", "Zwrócone: " + ILOSC_FORMAT, Style_TableData, TextAlignment.MiddleRight, 100);

            footerRow.SetColumnFill("pozycja", 0);

            footerTable.EndInit();

            /* Add detail band to report */
            _DetailBand.Controls.Add(footerTable);
        }

        private void korekta_GetValue(object sender, GetValueEventArgs e)
        {
            // Reads the current row's columns. The original date column must hold a DateTime,
            // because the cast throws on DBNull or on any other type.
            e.Value = string.Format(
                "{0} do dokumentu {1} z dnia {2} \n  Data i godzina zwrotu: {3}",
                GetCurrentColumnValue("numer_zwrotu"),
                GetCurrentColumnValue("numer_oryginalu"),
                ((DateTime)GetCurrentColumnValue("oryginal_datawystawienia")).ToString(Config.DateFormat),
                GetCurrentColumnValue("datagodzina_zwrotu")
            );
        }
    }
}
