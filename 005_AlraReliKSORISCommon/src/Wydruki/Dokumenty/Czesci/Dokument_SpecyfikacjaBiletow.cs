/*
 * Builds a DevExpress report that lists the sold tickets of a document. Three nested group headers
 * organise the tickets: by reservation, then by seat group, then by seat and price-list item
 * together. The detail band is hidden, so the innermost group header prints one line per seat and
 * price-item pair. That line's text comes from the three summary event handlers, which share the
 * `totalBilety` counter: reset, incremented once per row, then read when the line is formatted.
 */
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using System.Drawing;
using System.Drawing.Printing;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Czesci
{
    public class Dokument_SpecyfikacjaBiletow : XtraReport
    {
        /// <summary>
        /// Number of tickets in the current innermost group. `iloscLabel_SummaryReset` sets it to
        /// zero, `iloscLabel_SummaryRowChanged` adds one per row, and `iloscLabel_SummaryGetResult`
        /// prints it.
        /// </summary>
        private int totalBilety = 0;

        private PageHeaderBand _PageHeader = new PageHeaderBand();
        private DetailBand _Datail = new DetailBand();
        private ReportFooterBand _ReportFooter = new ReportFooterBand();

        public Dokument_SpecyfikacjaBiletow(Dokument dokument)
        {
            // The data source is set before the empty check, so an empty ticket list still binds,
            // but the constructor then returns without adding any bands.
            DataSource = dokument.BiletySprzedane;
            if (dokument.BiletySprzedane.Count == 0)
                return;

            Font = new Font(ExtendedXtraReport.FONTFAMILY, 7);
            Margins = new Margins(0, 0, 0, 0);
            // Narrows the page by 40 report units from its default width, on top of the zero
            // margins set above.
            PageWidth -= 40;

            XRLabel _lab;
            _lab = new XRLabel();
            _lab.Font = new Font(ExtendedXtraReport.FONTFAMILY, 10, FontStyle.Bold);
            _lab.WidthF = 500f;
            _lab.Text = "Specyfikacja biletów:";
            _PageHeader.Controls.Add(_lab);

            var _ghBilet = new GroupHeaderBand();
            _ghBilet.HeightF = 4f;
            // DevExpress nests group headers by level, the highest level outermost, so the
            // reservation header encloses the other two.
            _ghBilet.Level = 2;
            var _fieldBilet = new GroupField();
            _fieldBilet.FieldName = "IdRezerwacji";
            _ghBilet.GroupFields.Add(_fieldBilet);

            _lab = new XRLabel();
            _lab.WidthF = 500f;
            _lab.HeightF = 4f;
            // Bracketed names in label text are bound to the current ticket row; dotted names
            // reach into its related objects.
            _lab.Text = "[Termin.WydarzenieNazwa] - [Termin.ObiektLokalizacjaNazwa] - [Termin.TerminOdData]  [Termin.TerminOdGodzina] (rezerwacja nr [Rezerwacja.Id])";
            _ghBilet.Controls.Add(_lab);

            var _ghGrupaMiejsc = new GroupHeaderBand();
            _ghGrupaMiejsc.HeightF = 4f;
            _ghGrupaMiejsc.Level = 1;
            var _fieldGrupaMiejsc = new GroupField();
            _fieldGrupaMiejsc.FieldName = "IdGrupyMiejsc";
            _ghGrupaMiejsc.GroupFields.Add(_fieldGrupaMiejsc);

            _lab = new XRLabel();
            _lab.WidthF = 500f;
            _lab.HeightF = 4f;
            _lab.Font = new Font(this.Font, FontStyle.Bold);
            _lab.Text = "[GrupaMiejsc.Nazwa]";
            _ghGrupaMiejsc.Controls.Add(_lab);

            var _ghBiletMiejscePozycjaCennika = new GroupHeaderBand();
            _ghBiletMiejscePozycjaCennika.HeightF = 4f;
            // Level 0 makes this the innermost group; grouping on both fields starts a new header
            // whenever either the seat or the price item changes.
            _ghBiletMiejscePozycjaCennika.Level = 0;
            var _fieldBiletMiejsce = new GroupField();
            _fieldBiletMiejsce.FieldName = "IdMiejsca";
            var _fieldBiletPozycjaCennika = new GroupField();
            _fieldBiletPozycjaCennika.FieldName = "IdPozycjiCennika";
            _ghBiletMiejscePozycjaCennika.GroupFields.Add(_fieldBiletMiejsce);
            _ghBiletMiejscePozycjaCennika.GroupFields.Add(_fieldBiletPozycjaCennika);


            _PageHeader.HeightF = 4f;
            _Datail.HeightF = 4f;

            XRSummary _summary = new XRSummary();
            _summary.Func = SummaryFunc.Count;
            // Resetting per group makes the reset and row-changed events fire for each seat and
            // price-item group; the displayed text is replaced in `iloscLabel_SummaryGetResult`.
            _summary.Running = SummaryRunning.Group;

            XRLabel _iloscLabel = new XRLabel();
            _iloscLabel.Visible = true;
            _iloscLabel.WidthF = 500f;
            _iloscLabel.HeightF = 10f;
            _iloscLabel.LeftF = 10f;
            _iloscLabel.Summary = _summary;
            _iloscLabel.Text = "[Id]";
            _iloscLabel.SummaryReset += iloscLabel_SummaryReset;
            _iloscLabel.SummaryRowChanged += iloscLabel_SummaryRowChanged;
            _iloscLabel.SummaryGetResult += iloscLabel_SummaryGetResult;
            _ghBiletMiejscePozycjaCennika.Controls.Add(_iloscLabel);

            XRLabel _daneLabel = new XRLabel();
            _daneLabel.Text = "[Id] [IdMiejsca]";
            _Datail.Controls.Add(_daneLabel);
            // The detail stays hidden, so the group header lines are the only per-ticket output.
            _Datail.Visible = false;

            this.Bands.AddRange(new Band[] { _PageHeader, _ghBilet, _ghGrupaMiejsc, _ghBiletMiejscePozycjaCennika, _Datail });
        }

        /// <summary>
        /// Formats the group line from the current row. Numbered seat groups show seat, price item
        /// and gross price; others show price item, price and the group count. Example: three rows
        /// with one price item in an unnumbered group push `totalBilety` to 3, giving "name (price)
        /// - 3".
        /// </summary>
        private void iloscLabel_SummaryGetResult(object sender, SummaryGetResultEventArgs e)
        {
            var bilet = GetCurrentRow() as Bilet;
            if (bilet != null)
            {
                if (bilet.GrupaMiejsc.Numerowana)
                {
                    e.Result = string.Format("{0} - {1} ({2})", bilet.Miejsce.Nazwa, bilet.PozycjaCennika.Nazwa, bilet.PozycjaCennika.CenaBrutto);
                }
                else
                {
                    e.Result = string.Format("{0} ({1}) - {2}", bilet.PozycjaCennika.Nazwa, bilet.PozycjaCennika.CenaBrutto, totalBilety);
                }
            }
            // Marking the event handled makes DevExpress use this text instead of its own count.
            // This happens even when the row is not a `Bilet`, in which case no result is set.
            e.Handled = true;
        }

        private void iloscLabel_SummaryRowChanged(object sender, System.EventArgs e)
        {
            // Runs once for each data row in the group.
            totalBilety++;
            var _ = (int)GetCurrentColumnValue("Id");
        }

        private void iloscLabel_SummaryReset(object sender, System.EventArgs e)
        {
            // Clears the counter at each group start, so counts never carry over from the previous
            // seat and price-item pair.
            totalBilety = 0;
            var _ = GetCurrentRow();
        }
    }
}
