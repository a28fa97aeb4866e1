/*
 * Prints a VAT register summary with one row per VAT rate and a grand total, using DevExpress
 * bands built in code. Rows from the "master" data member are grouped by stawkawartosc and then by
 * stawkanazwa, both in descending order. The group header shows the rate name with summed net, VAT
 * and gross values, while the detail band has zero height and no controls, so individual rows
 * never print. The report footer repeats the three sums over the whole report. All tables take
 * their width from one dictionary whose values sum to 420, so columns line up between header,
 * groups and total.
 */
namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.RejestrVAT
{
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using AlraRel.DevExpressTools.Translations;
    using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
    using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;

    /// <summary>
    /// Rejestr VAT (YTR-00008917) - podsumowanie
    /// </summary>
    internal class RejestrVAT_Podsumowanie : XR_BaseRaport
    {
        // constructors

        /// <summary>
        /// public parametrless constructor used by DevExpress Reports for initialization
        /// </summary>
        public RejestrVAT_Podsumowanie() : base(false)
        {
        }

        /// <summary>
        /// generuje raport
        /// </summary>
        /// <param name="klasaraportu"></param>
        public void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            Init();

            // columns
            Dictionary<string, float> widths = new Dictionary<string, float>()
            {
                { "stvat", 60 },
                { "netto", 120 },
                { "vat", 110 },
                { "brutto", 130 },
            };

            // podsumowanie
            _ReportHeaderBand.Visible = false;
            // The report header is hidden, and the base group header carries the column titles
            // instead.
            _BaseGroupHeaderBand.Visible = true;

            // nagłówki
            XR_Extended_Table groupheadertable = new XR_Extended_Table();

            groupheadertable.BeginInit();

            // The table width is the sum of the column widths, 60 + 120 + 110 + 130 = 420, rather
            // than the page width. The group and summary tables use the same sum.
            groupheadertable.WidthF = widths.Values.Sum();

            XR_Extended_TableRow groupheaderrow = new XR_Extended_TableRow();
            groupheadertable.Rows.Add(groupheaderrow);

            AddHeaderCell(groupheaderrow, "{st}".Translate("St."), Style_TableHeader, TextAlignment.MiddleCenter, widths["stvat"]);
            AddHeaderCell(groupheaderrow, "{netto}".Translate("Netto"), Style_TableHeader, TextAlignment.MiddleCenter, widths["netto"]);
            AddHeaderCell(groupheaderrow, "{^vat}".Translate("VAT"), Style_TableHeader, TextAlignment.MiddleCenter, widths["vat"]);
            AddHeaderCell(groupheaderrow, "{brutto}".Translate("Brutto"), Style_TableHeader, TextAlignment.MiddleCenter, widths["brutto"]);

            groupheaderrow.SetColumnFill("odbiorca", 0);

            groupheadertable.EndInit();

            _BaseGroupHeaderBand.Controls.Add(groupheadertable);

            DataMember = "master";

            ExtendedGroupHeaderBand groupheader1 = new ExtendedGroupHeaderBand();
            groupheader1.HeightF = 20;
            groupheader1.Level = 1;

            Bands.Add(groupheader1);

            GroupField groupfieldstawkawartosc = new GroupField();
            groupfieldstawkawartosc.FieldName = "stawkawartosc";
            // In descending order, groups with a larger stawkawartosc print first. Groups sharing
            // a value are then ordered by stawkanazwa, also descending, and each distinct pair
            // forms its own row.
            groupfieldstawkawartosc.SortOrder = XRColumnSortOrder.Descending;
            groupheader1.GroupFields.Add(groupfieldstawkawartosc);

            GroupField groupfieldstawkanazwa = new GroupField();
            groupfieldstawkanazwa.FieldName = "stawkanazwa";
            groupfieldstawkanazwa.SortOrder = XRColumnSortOrder.Descending;
            groupheader1.GroupFields.Add(groupfieldstawkanazwa);

            XR_Extended_Table group1table = new XR_Extended_Table();

            group1table.BeginInit();

            group1table.WidthF = widths.Values.Sum();

            XR_Extended_TableRow group1row = new XR_Extended_TableRow();
            group1table.Rows.Add(group1row);
            group1row.HeightF = 1;
            group1row.CanShrink = true;
            group1row.Borders = BorderSide.Top;

            groupheader1.EvenStyleName = "Style_TableData_EvenRow";

            // The cell shows the rate name while the grouping is by value first, and the cell is
            // named after the value field.
            AddDataBindCell(group1row, "stawkanazwa", string.Empty, Style_SummaryData, TextAlignment.MiddleRight, widths["stvat"], "stawkawartosc");
            // These sums print in the group header, which is the only visible row per rate because
            // the detail band is empty.
            AddDataBindCellSummary(group1row, "wartoscnetto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, widths["netto"], "netto", SummaryFunc.Sum);
            AddDataBindCellSummary(group1row, "wartoscvat", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, widths["vat"], "vat", SummaryFunc.Sum);
            AddDataBindCellSummary(group1row, "wartoscbrutto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, widths["brutto"], "brutto", SummaryFunc.Sum);

            group1table.EndInit();

            groupheader1.Controls.Add(group1table);

            // detail
            _DetailBand.HeightF = 0;

            // podsumowanie
            XR_Extended_Table summarytable = new XR_Extended_Table();

            summarytable.BeginInit();

            summarytable.WidthF = widths.Values.Sum();

            XR_Extended_TableRow summaryrow = new XR_Extended_TableRow();
            summarytable.Rows.Add(summaryrow);

            AddDataCell(summaryrow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, widths["stvat"], "razem");
            // SummaryRunning.Report sums across all rate groups. For example, net groups of 100.00
            // and 50.00 give 150.00, shown with the {0:n2} pattern as two decimals with group
            // separators.
            AddDataBindCellSummary(summaryrow, "wartoscnetto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, widths["netto"], "wartosc_netto_suma", SummaryRunning.Report, SummaryFunc.Sum, "{0:n2}");
            AddDataBindCellSummary(summaryrow, "wartoscvat", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, widths["vat"], "wartosc_vat_suma", SummaryRunning.Report, SummaryFunc.Sum, "{0:n2}");
            AddDataBindCellSummary(summaryrow, "wartoscbrutto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, widths["brutto"], "wartosc_brutto_suma", SummaryRunning.Report, SummaryFunc.Sum, "{0:n2}");

            summarytable.EndInit();

            _ReportFooterBand.Controls.Add(summarytable);
        }
    }
}
