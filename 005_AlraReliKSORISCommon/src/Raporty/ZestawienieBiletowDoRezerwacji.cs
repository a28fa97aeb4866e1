/*
 * Builds a printable report that lists the tickets of one reservation under a given document. The
 * constructor does all the work. It registers styles and bands, binds the ticket collection as the
 * data source, and fills the page header with the issue date, the document barcode, titles and the
 * issuer, reserver and event tables. It then groups ticket rows by seat group and, inside that, by
 * price list position, with a count for each group, and prints one row per ticket with its own
 * barcode. The footer text is kept as a template in a field, and a print-time handler swaps in the
 * page numbers on each page.
 */
using AlraRel.iKSORIS.Common.Rezerwacje;
using AlraRel.iKSORIS.Common.Dokumenty;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using System.Drawing;
using System.Drawing.Printing;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Nothing is ready to print until the constructor has run, because the layout, bindings and
    /// handler are all set up there.
    /// </summary>
    public class ZestawienieBiletowDoRezerwacji : ExtendedXtraReport
    {
        public Rezerwacja Rezerwacja { get; set; }
        public Dokument Dokument { get; set; }
        /// <summary>
        /// Footer template containing the literal ?PageNumber and ?PageCount placeholders. The
        /// constructor fills it, and the PrintOnPage handler reads it again for every page.
        /// </summary>
        private System.Text.StringBuilder _StopkaStringBuilder = new System.Text.StringBuilder();

        public ZestawienieBiletowDoRezerwacji(Dokument dokument, Rezerwacja rezerwacja, BiletCollection bilety)
        {
            // Column widths shared by the column header row and the ticket rows, so both tables
            // use the same numbers. The "kod" width is doubled wherever it is used, giving 300.
            // The "miejsce" width starts at 0, and its row later calls SetColumnFill on the cell
            // named "Miejsce".
            Dictionary<string, float> colWidthCollection = new Dictionary<string, float>()
            {
                {"numer", 60},
                {"miejsce", 0},
                {"kod", 150}
            };

            Margins = new System.Drawing.Printing.Margins(50, 50, 50, 50);

            //stworzenie stylow dokumentu
            XRControlStyle styleLeftBorder = new XRControlStyle(Color.Transparent, Color.Black, BorderSide.None, 1F, new Font(this.Font.FontFamily, 12, FontStyle.Bold), Color.Black, TextAlignment.MiddleLeft, new PaddingInfo(3F), BorderDashStyle.Solid);
            styleLeftBorder.Name = "grupaMiejscStyle";

            XRControlStyle stylePanel = new XRControlStyle(Color.LightGray, Color.Black, BorderSide.All, 1F, new Font(this.Font.FontFamily, 12, FontStyle.Bold), Color.Black, TextAlignment.MiddleLeft, new PaddingInfo(3F), BorderDashStyle.Solid);
            stylePanel.Name = "grupaMiejscPanelStyle";

            XRControlStyle styleBasic = new XRControlStyle(Color.Transparent, Color.Black, BorderSide.None, 1F, new Font(this.Font.FontFamily, 12, FontStyle.Bold), Color.Black, TextAlignment.MiddleLeft, new PaddingInfo(3F), BorderDashStyle.Solid);
            styleBasic.Name = "pozycjaStyle";

            XRControlStyle stylePanelBasic = new XRControlStyle(Color.Transparent, Color.Black, BorderSide.All, 1F, new Font(this.Font.FontFamily, 12, FontStyle.Bold), Color.Black, TextAlignment.MiddleLeft, new PaddingInfo(3F), BorderDashStyle.Solid);
            stylePanelBasic.Name = "pozycjaPanelStyle";

            XRControlStyle styleBiletHeader = new XRControlStyle(Color.Transparent, Color.Black, BorderSide.Left | BorderSide.Right | BorderSide.Bottom, 1F, new Font(this.Font, FontStyle.Bold), Color.Black, TextAlignment.MiddleCenter, new PaddingInfo(3F), BorderDashStyle.Solid);
            styleBiletHeader.Name = "biletHeaderStyle";

            XRControlStyle styleBilet = new XRControlStyle(Color.Transparent, Color.Black, BorderSide.Left | BorderSide.Right | BorderSide.Bottom, 1F, new Font(this.Font, FontStyle.Regular), Color.Black, TextAlignment.MiddleCenter, new PaddingInfo(3F), BorderDashStyle.Solid);
            styleBilet.Name = "biletStyle";

            XRControlStyle styleIlosc = new XRControlStyle(Color.Transparent, Color.Black, BorderSide.None, 1F, new Font(this.Font, FontStyle.Bold), Color.Black, TextAlignment.MiddleRight, new PaddingInfo(3F), BorderDashStyle.Solid);
            styleIlosc.Name = "iloscStyle";

            // The styles are registered in the report's StyleSheet as well as being assigned
            // directly to controls below.
            StyleSheet.AddRange(new XRControlStyle[] { styleLeftBorder, stylePanel, styleBasic, stylePanelBasic, styleBiletHeader, styleBilet, styleIlosc });

            // The group header and group footer bands are added to this same collection further
            // down, after the page header has been filled.
            this.Bands.AddRange(new Band[] {
                _PageHeaderBand,
                _ReportHeaderBand,
                _DetailBand,
                _ReportFooterBand,
                _PageFooterBand
            });
            Rezerwacja = rezerwacja;
            Dokument = dokument;
            // This must come before the data bindings below, because each binding passes
            // this.DataSource as it is at the moment the binding is created.
            this.DataSource = bilety;

            // TopF for each page header control is read from GetCurrentTop on the band just before
            // the control is added. The order of the Add calls therefore follows the order in
            // which the header is laid out.
            XRLabel daneDokumentuLabel = new XRLabel() { WidthF = PageUsableWidth, Text = $"Data wystawienia: {DateTime.Today.ToString(Config.DateFormatDokument)}", TextAlignment = TextAlignment.MiddleRight, TopF = GetCurrentTop(_PageHeaderBand) };
            this._PageHeaderBand.Controls.Add(daneDokumentuLabel);

            // The barcode encodes the value returned by the document's KodKreskowyGet. AutoModule
            // is off, so bar width stays at a fixed module of 1, and the human-readable text is
            // hidden. The "Kod dokumentu" label added next serves as its caption.
            XRBarCode kodKreskowy = new DevExpress.XtraReports.UI.XRBarCode()
            {
                Name = "KodKreskowy",
                Symbology = GetBarcodeGenerator(),
                Text = Dokument.KodKreskowyGet().ToString(),
                WidthF = 300F,
                HeightF = 40F,
                AutoModule = false,
                Module = 1F,
                ShowText = false,
                TopF = GetCurrentTop(this._PageHeaderBand)
            };
            this._PageHeaderBand.Controls.Add(kodKreskowy);
            XRLabel kodDokumentuLabel = new XRLabel() { WidthF = PageUsableWidth, Text = "Kod dokumentu", TextAlignment = TextAlignment.MiddleLeft, Font = new Font(this.Font.FontFamily, 8, FontStyle.Bold), TopF = GetCurrentTop(this._PageHeaderBand) };
            this._PageHeaderBand.Controls.Add(kodDokumentuLabel);

            XRLabel daneZestawieniaLabel = new XRLabel() { WidthF = PageUsableWidth, Text = $"Zestawienie biletów do dokumentu nr {Dokument.NumerPelny}", TextAlignment = TextAlignment.MiddleCenter, Font = new Font(this.Font.FontFamily, 16, FontStyle.Bold), TopF = GetCurrentTop(this._PageHeaderBand) };
            this._PageHeaderBand.Controls.Add(daneZestawieniaLabel);

            XRLabel daneRezerwacjiLabel = new XRLabel() { WidthF = PageUsableWidth, Text = $"Rezerwacja nr {Rezerwacja.Id}", TextAlignment = TextAlignment.MiddleCenter, Font = new Font(this.Font.FontFamily, 14, FontStyle.Regular), TopF = GetCurrentTop(this._PageHeaderBand) };
            this._PageHeaderBand.Controls.Add(daneRezerwacjiLabel);

            XRLabel daneKategoriiLabel = new XRLabel() { WidthF = PageUsableWidth, Text = $"Kategoria {Rezerwacja.Kategoria.Nazwa}", TextAlignment = TextAlignment.MiddleCenter, Font = new Font(this.Font.FontFamily, 8, FontStyle.Regular), TopF = GetCurrentTop(this._PageHeaderBand) };
            this._PageHeaderBand.Controls.Add(daneKategoriiLabel);

            //dane kontaktowe wystawiajacego
            ExtendedXRTable daneWystawiajacegoTable = new ExtendedXRTable();
            // The issuer table fills the left half of the usable width. Its cells come from the
            // current company data, not from the reservation.
            daneWystawiajacegoTable.WidthF = PageUsableWidth / 2;
            daneWystawiajacegoTable.TopF = GetCurrentTop(this._PageHeaderBand);
            daneWystawiajacegoTable.BeginInit();

            XRTableCell daneWystawiajacegoLabelCell = new XRTableCell() { Text = "Wystawiający" };
            daneWystawiajacegoLabelCell.Font = new Font(daneWystawiajacegoLabelCell.Font, FontStyle.Bold | FontStyle.Underline);

            XRTableCell daneWystawiajacegoNazwaCell = new XRTableCell() { Text = DaneFirmy.Aktualne.Nazwa };
            XRTableCell daneWystawiajacegoUlicaCell = new XRTableCell() { Text = DaneFirmy.Aktualne.AdresZNumerem };
            XRTableCell daneWystawiajacegoKodMiejscowoscCell = new XRTableCell() { Text = DaneFirmy.Aktualne.KodPocztowy + " " + DaneFirmy.Aktualne.Miejscowosc };
            XRTableCell daneWystawiajacegoNIPCell = new XRTableCell() { Text = "NIP: " + DaneFirmy.Aktualne.NIP };
            daneWystawiajacegoTable.AddSimpleCellRange(new List<XRTableCell>
            {
                daneWystawiajacegoLabelCell,
                daneWystawiajacegoNazwaCell,
                daneWystawiajacegoUlicaCell,
                daneWystawiajacegoKodMiejscowoscCell,
                daneWystawiajacegoNIPCell
            });
            daneWystawiajacegoTable.EndInit();
            this._PageHeaderBand.Controls.AddRange(new XRControl[]
            {
                daneWystawiajacegoTable
            });

            //dane kontaktowe rezerwujacego
            if (Rezerwacja.Odbiorca.Id > 0)
            {
                // This table is built only when the recipient's Id is greater than zero, so an Id
                // of 0 or below leaves the reserver block out. Its TopF is taken after the issuer
                // table has been added.
                ExtendedXRTable daneRezerwujacegoTable = new ExtendedXRTable();
                daneRezerwujacegoTable.WidthF = PageUsableWidth / 2;
                daneRezerwujacegoTable.TopF = GetCurrentTop(this._PageHeaderBand);
                daneRezerwujacegoTable.BeginInit();

                XRTableCell daneRezerwujacegoLabelCell = new XRTableCell() { Text = "Rezerwujący" };
                daneRezerwujacegoLabelCell.Font = new Font(daneRezerwujacegoLabelCell.Font, FontStyle.Bold | FontStyle.Underline);

                XRTableCell daneRezerwujacegoNazwaCell = new XRTableCell() { Text = Rezerwacja.Odbiorca.Nazwa };
                daneRezerwujacegoTable.AddSimpleCellRange(new List<XRTableCell>
                {
                    daneRezerwujacegoLabelCell,
                    daneRezerwujacegoNazwaCell,
                });
                daneRezerwujacegoTable.EndInit();
                this._PageHeaderBand.Controls.AddRange(new XRControl[]
                {
                    daneRezerwujacegoTable
                });
            }

            //daneDokumentuTable
            ExtendedXRTable daneDokumentuTable = new ExtendedXRTable();
            daneDokumentuTable.WidthF = PageUsableWidth / 2;
            daneDokumentuTable.LeftF = PageUsableWidth / 2;
            // TopF is copied from the issuer table instead of using GetCurrentTop, so this
            // right-hand table starts level with the issuer block. It does not go below the blocks
            // added before it.
            daneDokumentuTable.TopF = daneWystawiajacegoTable.TopF;
            daneDokumentuTable.BeginInit();

            XRTableCell nazwaWydarzeniaLabelCell = new XRTableCell() { Text = "Wydarzenie", TextAlignment = TextAlignment.MiddleRight };
            nazwaWydarzeniaLabelCell.Font = new Font(nazwaWydarzeniaLabelCell.Font, FontStyle.Bold | FontStyle.Underline);

            XRTableCell nazwaWydarzeniaCell = new XRTableCell() { Text = Rezerwacja.Termin.Wydarzenie.Nazwa, TextAlignment = TextAlignment.MiddleRight };
            XRTableCell nazwaTematuCell = new XRTableCell() { Text = Rezerwacja.Termin.TematWydarzenia.Nazwa, TextAlignment = TextAlignment.MiddleRight };
            XRTableCell nazwaObiektuCell = new XRTableCell() { Text = Rezerwacja.Termin.ObiektLokalizacjaNazwa, TextAlignment = TextAlignment.MiddleRight };
            // The start date and the start hour are placed in one cell as "date godz.hour", taken
            // as the Termin properties render them.
            XRTableCell terminCell = new XRTableCell() { Text = $"{Rezerwacja.Termin.TerminOdData} godz.{Rezerwacja.Termin.TerminOdGodzina}", TextAlignment = TextAlignment.MiddleRight };

            // The cells are listed in this order: label, theme, event name, venue, date. The theme
            // line therefore appears above the event name.
            daneDokumentuTable.AddSimpleCellRange(new List<XRTableCell>
            {
                 nazwaWydarzeniaLabelCell,
                 nazwaTematuCell,
                 nazwaWydarzeniaCell,
                 nazwaObiektuCell,
                 terminCell
            });
            daneDokumentuTable.EndInit();
            this._PageHeaderBand.Controls.AddRange(new XRControl[]
            {
                daneDokumentuTable
            });

            // In DevExpress a group header with a higher Level is the outer group. This Level 0
            // band, grouped on IdPozycjiCennika, is therefore the inner grouping that sits inside
            // each seat group.
            var groupHeader = new GroupHeaderBand()
            {
                HeightF = 10
                , Level = 0
            };
            this.Bands.Add(groupHeader);

            XRPanel groupHeaderPanel = new XRPanel() { Styles = { Style = stylePanelBasic }, HeightF = 40, WidthF = PageUsableWidth };
            groupHeader.Controls.Add(groupHeaderPanel);

            groupHeader.GroupFields.Add(new DevExpress.XtraReports.UI.GroupField("IdPozycjiCennika"));
            XRLabel pozycjaCennikaLabel = new XRLabel() { DataBindings = { { "Text", this.DataSource, "PozycjaCennika.Nazwa" } }, WidthF = PageUsableWidth - 5, LeftF = 5, Styles = { Style = styleBasic } };
            groupHeaderPanel.Controls.Add(pozycjaCennikaLabel);

            // The group-running Count is bound to Id, so the label shows the number of ticket rows
            // in the current price position group. For example, three tickets print "Liczba: 3".
            XRSummary iloscSummary = new XRSummary(running: SummaryRunning.Group, func: SummaryFunc.Count, formatString: "Liczba: {0:n0}");
            XRLabel iloscLabel = new XRLabel() { DataBindings = { { "Text", this.DataSource, "Id" } }, WidthF = PageUsableWidth - 5, Summary = iloscSummary, Styles = { Style = styleIlosc } };
            groupHeaderPanel.Controls.Add(iloscLabel);


            // This Level 1 band groups on IdGrupyMiejsc and is the outer group. Its grey bordered
            // panel opens each seat group and shows its own ticket count.
            var groupHeader2 = new GroupHeaderBand()
            {
                HeightF = 42
                , Level = 1
            };
            this.Bands.Add(groupHeader2);

            XRPanel groupHeader2Panel = new XRPanel() { Styles = { Style = stylePanel }, HeightF = 40, WidthF = PageUsableWidth };
            groupHeader2.Controls.Add(groupHeader2Panel);

            groupHeader2.GroupFields.Add(new DevExpress.XtraReports.UI.GroupField("IdGrupyMiejsc"));
            XRLabel grupaMiejscLabel = new XRLabel() { DataBindings = { { "Text", this.DataSource, "GrupaMiejsc.Nazwa" } }, WidthF = PageUsableWidth - 5, LeftF = 5, Styles = { Style = styleLeftBorder } };
            groupHeader2Panel.Controls.Add(grupaMiejscLabel);

            XRSummary iloscSummary2 = new XRSummary(running: SummaryRunning.Group, func: SummaryFunc.Count, formatString: "Liczba: {0:n0}");
            XRLabel iloscLabel2 = new XRLabel() { DataBindings = { { "Text", this.DataSource, "Id" } }, WidthF = PageUsableWidth - 5, Summary = iloscSummary2, Styles = { Style = styleIlosc } };
            groupHeader2Panel.Controls.Add(iloscLabel2);

            // The column header table is placed in the inner group header. As a result, the
            // Numer/Miejsce/Kod headings repeat for every price position group.
            var headerTable = new ExtendedXRTable();
            headerTable.BeginInit();
            headerTable.WidthF = PageUsableWidth;
            headerTable.HeightF = 20;
            headerTable.Styles.Style = styleBiletHeader;

            var headerTableRow = new ExtendedXRTableRow() { HeightF = 20 };

            XRTableCell numerHeaderCell = new XRTableCell() { Text = "Numer", WidthF = colWidthCollection["numer"] };
            XRTableCell miejsceHeaderCell = new XRTableCell() { Text = "Miejsce", Name = "Miejsce", WidthF = colWidthCollection["miejsce"] };
            // The widths come out as 60 for Numer, 0 for Miejsce and 300 for Kod.
            XRTableCell kodHeaderCell = new XRTableCell() { Text = "Kod", WidthF = colWidthCollection["kod"] * 2 };

            headerTableRow.Cells.AddRange(new XRControl[] { numerHeaderCell, miejsceHeaderCell, kodHeaderCell });

            headerTable.Rows.Add(headerTableRow);

            headerTableRow.SetColumnFill("Miejsce");

            // Its top is taken after the panel has been added to the same band, so the headings
            // print beneath the price position name and count.
            headerTable.TopF = GetCurrentTop(groupHeader);
            headerTable.EndInit();
            groupHeader.Controls.Add(headerTable);

            // The footer closes each inner group with an empty strip 6 units tall. RepeatEveryPage
            // is set on it.
            var groupFooter = new GroupFooterBand()
            {
                HeightF = 6
            , Level = 0
            , RepeatEveryPage = true
            };
            this.Bands.Add(groupFooter);

            XRPanel groupFooterPanel = new XRPanel() { HeightF = 6 };
            groupFooter.Controls.Add(groupFooterPanel);

            //glowny body
            this._DetailBand.HeightF = 25;
            ExtendedXRTable mainBodyTable = new ExtendedXRTable();
            mainBodyTable.BeginInit();
            mainBodyTable.WidthF = PageUsableWidth;
            mainBodyTable.HeightF = 25;
            mainBodyTable.Styles.Style = styleBilet;

            var mainBodyTableRow = new ExtendedXRTableRow() { HeightF = 25 };

            XRTableCell numerCell = new XRTableCell() { WidthF = colWidthCollection["numer"] };
            // The Numer column prints the ticket's Id, which is the same field the group counts
            // are bound to.
            numerCell.DataBindings.Add("Text", DataSource, "Id");
            XRTableCell miejsceCell = new XRTableCell() { Name = "Miejsce", WidthF = colWidthCollection["miejsce"] };
            miejsceCell.DataBindings.Add("Text", DataSource, "MiejsceString");
            XRTableCell kodCell = new XRTableCell() { WidthF = colWidthCollection["kod"] * 2 };

            // "[Kod]" is the DevExpress field placeholder syntax. Each row's barcode is therefore
            // built from the current ticket's Kod value. Its width of 300 matches the Kod cell
            // that contains it.
            XRBarCode kodKreskowyCell = new XRBarCode()
            {
                Borders = BorderSide.None,
                Name = "KodKreskowy",
                Symbology = GetBarcodeGenerator(),
                Text = "[Kod]",
                AutoModule = false,
                Module = 1F,
                ShowText = false,
                WidthF = colWidthCollection["kod"] * 2,
                HeightF = 25F
            };
            kodCell.Controls.Add(kodKreskowyCell);

            // These two styles differ only in left padding, 10 versus 150. They are assigned as
            // the even and odd row styles of the barcode, so successive rows print the barcode at
            // alternating horizontal offsets.
            XRControlStyle styleLeftAlignment = new XRControlStyle();
            styleLeftAlignment.Name = "styleLeft";
            styleLeftAlignment.Padding = new PaddingInfo(10, 10, 0, 0);
            this.StyleSheet.Add(styleLeftAlignment);

            XRControlStyle styleRightAlignment = new XRControlStyle();
            styleRightAlignment.Padding = new PaddingInfo(150, 10, 0, 0);
            styleRightAlignment.Name = "styleRight";
            this.StyleSheet.Add(styleRightAlignment);

            kodKreskowyCell.EvenStyleName = styleLeftAlignment.Name;
            kodKreskowyCell.OddStyleName = styleRightAlignment.Name;

            mainBodyTableRow.Cells.Add(numerCell);
            mainBodyTableRow.Cells.Add(miejsceCell);
            mainBodyTableRow.Cells.Add(kodCell);
            mainBodyTable.Rows.Add(mainBodyTableRow);
            // SetColumnFill is applied to the cell named "Miejsce", the same as in the header row.
            // Body and header rows are thus built the same way from the same widths.
            mainBodyTableRow.SetColumnFill("Miejsce");

            mainBodyTable.EndInit();
            this._DetailBand.Controls.Add(mainBodyTable);

            this._PageFooterBand.HeightF = 20;
            XRPanel stopkaPanel = new XRPanel() { Name = "Stopka", HeightF = 20, WidthF = PageUsableWidth, Borders = BorderSide.Top };
            // The field is replaced here, so the handler reads this template and not the empty
            // builder created by the field initializer.
            _StopkaStringBuilder = new StringBuilder();
            _StopkaStringBuilder.AppendLine("Zestawienie biletów do dokumentu");
            _StopkaStringBuilder.AppendLine($"Licencja dla : {DaneFirmy.Aktualne.Firma.LicencjaDla}");
            // The placeholders are plain text, not interpolation holes. They survive into the
            // label and are replaced only when a page is printed.
            _StopkaStringBuilder.Append($"Strona ?PageNumber z ?PageCount ");
            // The label's width is computed from PageWidth and the margins rather than from
            // PageUsableWidth. Its initial Text still contains the raw placeholders.
            XRLabel sXRLabel = new XRLabel()
            {
                Name = "BasicStopka",
                Multiline = true,
                Font = new Font(this.Font.FontFamily, 8F, FontStyle.Regular),
                TextAlignment = TextAlignment.MiddleCenter,
                WidthF = PageWidth - Margins.Left - Margins.Right,
                Text = _StopkaStringBuilder.ToString()
            };
            // The handler rewrites this label on every page it prints on, which fills in the page
            // number and page count.
            sXRLabel.PrintOnPage += _XR_StopkaText_PrintOnPage;
            stopkaPanel.Controls.Add(sXRLabel);
            this._PageFooterBand.Controls.Add(stopkaPanel);
        }

        /// <summary>
        /// The handler rebuilds the text from the stored template each time, not from the label's
        /// current text, so the previous page's numbers never carry over. PageIndex is zero-based,
        /// hence the +1. For example, the third of five pages gives PageIndex 2 and prints "Strona
        /// 3 z 5".
        /// </summary>
        private void _XR_StopkaText_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            string strona = _StopkaStringBuilder.ToString();
            strona = strona.Replace("?PageNumber", (e.PageIndex + 1).ToString());
            strona = strona.Replace("?PageCount", e.PageCount.ToString());
            ((sender) as XRLabel).Text = strona;
        }
    }
}
