/*
 * Lays out a fiscal X report as DevExpress bands built in code. The bands are a column header, a
 * date grouping that encloses a cashier and station grouping, and detail rows of VAT rate with
 * gross, VAT and net amounts. Totals follow per cashier group, per day and for the whole report.
 * One width dictionary drives every row, so the fixed money columns line up across header, detail
 * and footers, while a zero-width named cell in each row is passed to SetColumnFill. All bands
 * bind to the "master" data member, and each footer pairs with the group header of the same Level.
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kasa
{
    using System.Collections.Generic;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using AlraRel.DevExpressTools.Translations;
    using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
    using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;

    /// <summary>
    /// fiskalny raport X - raport XR wygenerowany na zamkniętej zmianie
    /// </summary>
    internal class FiskalnyXR : XR_BaseRaport
    {
        // constructors

        /// <summary>
        /// public parametrless constructor used by DevExpress Reports for initialization
        /// </summary>
        public FiskalnyXR() : base(false)
        {
        }

        /// <summary>
        /// Generuje raport
        /// </summary>
        /// <param name="klasaraportu"></param>
        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            // The base call runs before any band below is touched, so everything after it only
            // adds tables and bands on top of the base setup.
            base.GenerateRaport(klasaraportu);

            // widths
            Dictionary<string, float> width = new Dictionary<string, float>()
            {
                { "data", 70 },
                { "kasjer", 0 },
                { "stanowisko", 130 },
                { "stawka", 65 },
                { "brutto", 100 },
                { "vat", 80 },
                { "netto", 80 }
            };

            // nagłówki
            _BaseGroupHeaderBand.Visible = true;
            {
                // Header widths from left to right are 70 + 0 + 130 + 65 + 100 + 80 + 80 = 525.
                // The table itself spans PageUsableWidth, and the zero-width kasjer cell is the
                // one handed to SetColumnFill.
                XR_Extended_Table groupheadertable = new XR_Extended_Table();

                groupheadertable.BeginInit();

                groupheadertable.WidthF = PageUsableWidth;

                XR_Extended_TableRow groupheaderrow = new XR_Extended_TableRow();
                groupheadertable.Rows.Add(groupheaderrow);

                AddHeaderCell(groupheaderrow, "{data}".Translate("Data"), Style_TableHeader, TextAlignment.MiddleCenter, width["data"]);
                // This is the only named cell in the row, and SetColumnFill below finds it by the
                // name "kasjer", so a rename here must be matched there.
                AddHeaderCell(groupheaderrow, "{kasjer}".Translate("Kasjer"), Style_TableHeader, TextAlignment.MiddleCenter, width["kasjer"], "kasjer");
                AddHeaderCell(groupheaderrow, "{stanowisko}".Translate("Stanowisko"), Style_TableHeader, TextAlignment.MiddleCenter, width["stanowisko"]);
                // The rate column gets no title. The empty cell only keeps the 65-unit slot so
                // that Brutto, VAT and Netto stay above their values.
                AddHeaderCell(groupheaderrow, string.Empty, Style_TableHeader, TextAlignment.MiddleCenter, width["stawka"]);
                AddHeaderCell(groupheaderrow, "{brutto}".Translate("Brutto"), Style_TableHeader, TextAlignment.MiddleCenter, width["brutto"]);
                AddHeaderCell(groupheaderrow, "{^vat}".Translate("VAT"), Style_TableHeader, TextAlignment.MiddleCenter, width["vat"]);
                AddHeaderCell(groupheaderrow, "{netto}".Translate("Netto"), Style_TableHeader, TextAlignment.MiddleCenter, width["netto"]);

                groupheaderrow.SetColumnFill("kasjer", 0);

                groupheadertable.EndInit();

                _BaseGroupHeaderBand.Controls.Add(groupheadertable);
            }

            // Every band below binds to the "master" data member.
            DataMember = "master";

            // grupowanie 1
            ExtendedGroupHeaderBand groupheader1 = new ExtendedGroupHeaderBand();
            groupheader1.HeightF = 10;
            // Level 1 sits inside the level 2 date grouping, so within each day rows are grouped
            // by cashier and station.
            groupheader1.Level = 1;

            Bands.Add(groupheader1);

            // grupy
            GroupField groupfieldkasjer = new GroupField();
            // With two group fields, a new group starts whenever either the cashier or the station
            // changes.
            groupfieldkasjer.FieldName = "kasjer";
            groupheader1.GroupFields.Add(groupfieldkasjer);

            GroupField groupfieldstanowisko = new GroupField();
            groupfieldstanowisko.FieldName = "stanowisko";
            groupheader1.GroupFields.Add(groupfieldstanowisko);

            // kolumny
            XR_Extended_Table group1table = new XR_Extended_Table();

            group1table.BeginInit();

            group1table.WidthF = PageUsableWidth;

            XR_Extended_TableRow group1row = new XR_Extended_TableRow();
            group1table.Rows.Add(group1row);
            group1row.HeightF = 1;
            group1row.CanShrink = true;

            // The date is shown in this cashier and station header, not in the detail rows, and is
            // formatted with DATE_FORMAT.
            AddDataBindCell(group1row, "data", DATE_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["data"], "data");
            AddDataBindCell(group1row, "kasjer", string.Empty, Style_TableData, TextAlignment.MiddleRight, width["kasjer"], "kasjer");
            AddDataBindCell(group1row, "stanowisko", string.Empty, Style_TableData, TextAlignment.MiddleRight, width["stanowisko"]);
            // One blank cell spans the four money columns: 65 + 100 + 80 + 80 = 325. This gives
            // the row the same fixed width as the header.
            AddDataCell(group1row, string.Empty, Style_TableData, TextAlignment.MiddleRight, width["stawka"] + width["brutto"] + width["vat"] + width["netto"]);

            group1row.SetColumnFill("kasjer", 0);

            group1table.EndInit();

            groupheader1.Controls.Add(group1table);

            // grupowanie 2
            ExtendedGroupHeaderBand groupheader2 = new ExtendedGroupHeaderBand();
            // With zero height and no controls, this band prints nothing. It exists only to group
            // by date, which gives the level 2 day footer its groups.
            groupheader2.HeightF = 0;
            groupheader2.Level = 2;

            Bands.Add(groupheader2);

            // grupy
            GroupField groupfielddata = new GroupField();
            groupfielddata.FieldName = "data";
            groupheader2.GroupFields.Add(groupfielddata);

            // detail
            _DetailBand.HeightF = 1;

            // kolumny
            XR_Extended_Table detailtable = new XR_Extended_Table();

            detailtable.BeginInit();

            detailtable.WidthF = PageUsableWidth;

            XR_Extended_TableRow detailrow = new XR_Extended_TableRow();
            detailtable.Rows.Add(detailrow);
            detailrow.HeightF = 1;
            detailrow.CanShrink = true;

            // This blank fill cell takes the place of the header's date, cashier and station
            // columns, so the rate and amounts fall under their titles.
            AddDataCell(detailrow, string.Empty, Style_TableData, TextAlignment.MiddleRight, width["kasjer"], "kasjer");
            // Each detail row shows the rate from stawka_vat, and its amounts are formatted with
            // MONEY_FORMAT.
            AddDataBindCell(detailrow, "stawka_vat", string.Empty, Style_TableData, TextAlignment.MiddleRight, width["stawka"]);
            AddDataBindCell(detailrow, "brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["brutto"]);
            AddDataBindCell(detailrow, "vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["vat"]);
            AddDataBindCell(detailrow, "netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["netto"]);

            detailrow.SetColumnFill("kasjer", 0);

            detailtable.EndInit();

            _DetailBand.Controls.Add(detailtable);

            // stopka 1 (kasjer)
            GroupFooterBand kasjerGroupFooter = new GroupFooterBand();
            kasjerGroupFooter.HeightF = 10;
            kasjerGroupFooter.Level = 1;

            Bands.Add(kasjerGroupFooter);

            XR_Extended_Table footerkasjertotals = new XR_Extended_Table();

            footerkasjertotals.BeginInit();

            footerkasjertotals.WidthF = PageUsableWidth;

            XR_Extended_TableRow footerkasjertotalsrow = new XR_Extended_TableRow();
            footerkasjertotals.Rows.Add(footerkasjertotalsrow);
            footerkasjertotalsrow.HeightF = 1;
            footerkasjertotalsrow.CanShrink = true;
            // The top border separates the group total from the detail rows above it.
            footerkasjertotalsrow.Borders = BorderSide.Top;

            kasjerGroupFooter.EvenStyleName = "Style_TableData_EvenRow";

            // The blank fill cell is followed by the RAZEM label in the rate column, so the label
            // sits directly left of the three sums.
            AddDataCell(footerkasjertotalsrow, string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pole");
            AddDataCell(footerkasjertotalsrow, "{^razem}".Translate("RAZEM"), Style_TableData, TextAlignment.MiddleRight, width["stawka"]);
            // SummaryRunning.Group restarts the sum for each group of this footer's level. For
            // example, detail values of 10.00 and 5.50 for one cashier and station print 15.50
            // here.
            AddDataBindCellSummary(footerkasjertotalsrow, "brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["brutto"], "bruttokasjer", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(footerkasjertotalsrow, "vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["vat"], "vatkasjer", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(footerkasjertotalsrow, "netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["netto"], "nettokasjer", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);

            footerkasjertotalsrow.SetColumnFill("pole", 0);

            footerkasjertotals.EndInit();

            kasjerGroupFooter.Controls.Add(footerkasjertotals);

            // stopka 1 (dzień)
            GroupFooterBand dateGroupFooter = new GroupFooterBand();
            dateGroupFooter.HeightF = 10;
            dateGroupFooter.Level = 2;
            // Level 2 closes the date grouping after all cashier groups of that day. The light
            // grey background sets the day total apart from the cashier totals.
            dateGroupFooter.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);

            Bands.Add(dateGroupFooter);

            XR_Extended_Table daytotals = new XR_Extended_Table();

            daytotals.BeginInit();

            daytotals.WidthF = PageUsableWidth;

            XR_Extended_TableRow daytotalsrow = new XR_Extended_TableRow();
            daytotals.Rows.Add(daytotalsrow);
            daytotalsrow.HeightF = 1;
            daytotalsrow.CanShrink = true;
            daytotalsrow.Borders = BorderSide.Top;

            dateGroupFooter.EvenStyleName = "Style_TableData_EvenRow";

            // There is no separate rate cell here, so the fill cell carries the label and also
            // takes the space of the rate column.
            AddDataCell(daytotalsrow, "{^razem_z_dnia}".Translate("RAZEM Z DNIA"), Style_TableData, TextAlignment.MiddleLeft, 0, "pole");
            // The group running sum at level 2 adds every detail row of the day across all
            // cashiers and stations.
            AddDataBindCellSummary(daytotalsrow, "brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["brutto"], "bruttodzien", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(daytotalsrow, "vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["vat"], "vatdzien", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(daytotalsrow, "netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["netto"], "nettodzien", SummaryRunning.Group, SummaryFunc.Sum, MONEY_FORMAT);

            daytotalsrow.SetColumnFill("pole", 0);

            daytotals.EndInit();

            dateGroupFooter.Controls.Add(daytotals);

            // stopka 2
            XR_Extended_Table summarytable = new XR_Extended_Table();

            summarytable.BeginInit();

            summarytable.WidthF = PageUsableWidth;

            XR_Extended_TableRow summaryrow = new XR_Extended_TableRow();
            summarytable.Rows.Add(summaryrow);

            // The report footer keeps the same column ends as the rows above, with the SUMA label
            // in the fill cell.
            AddDataCell(summaryrow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
            // SummaryRunning.Report accumulates over every detail row, so this shows the grand
            // total of all days.
            AddDataBindCellSummary(summaryrow, "brutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["brutto"], "bruttodzien", SummaryRunning.Report, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(summaryrow, "vat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["vat"], "vatdzien", SummaryRunning.Report, SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(summaryrow, "netto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, width["netto"], "nettodzien", SummaryRunning.Report, SummaryFunc.Sum, MONEY_FORMAT);

            summaryrow.SetColumnFill("razem", 0);

            summarytable.EndInit();

            _ReportFooterBand.Controls.Add(summarytable);
        }
    }
}
