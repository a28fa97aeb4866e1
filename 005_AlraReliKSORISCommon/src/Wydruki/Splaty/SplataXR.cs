/*
 * Builds a printable payment document as a DevExpress report from one Splata and a template
 * (DokumentWzorzec) that controls each element's visibility, caption, font, fill, border, width
 * and alignment. The constructor adds the bands and calls Initialize. Initialize sets up styles
 * and default widths, adds the group bands, and runs the section methods. Those methods do not
 * touch bands directly. They append panels, labels and a table to three lists:
 * ReportHeaderControls, PageFooterControls and ReportFooterControls. GenerateControls runs last
 * and stacks each list top to bottom into its band, so every section must be queued before it
 * runs. The page footer text carries page placeholders that a PrintOnPage handler fills in for
 * each printed page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UserDesigner;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;

// ReSharper disable once CheckNamespace
namespace AlraRel.iKSORIS.Common.Wydruki.Splaty
{
    public class SplataXR : ExtendedXtraReport
    {
        private Splata _Splata;

        private DokumentWzorzec _WzorzecDokumentu;

        protected Splata Splata
        {
            get { return _Splata; }
            set { _Splata = value; }
        }

        public  DokumentWzorzec WzorzecDokumentu
        {
            get { return _WzorzecDokumentu; }
            set { _WzorzecDokumentu = value; }
        }

        /// <summary>
        /// Fallback font passed to every template GetFont call. It is static and mutable, so
        /// changing it affects every report of this type built afterwards.
        /// </summary>
        public static Font DEFAULTFONT = new Font("Arial", 10);

        /// <summary>
        /// Flags read by StandardPanelsGenerate through the indexer. A subclass that removes the
        /// key makes that lookup throw KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, bool> ReportHeaderElements = new Dictionary<string, bool>
        {
            {"FormaPlatnosci", true},
        };

        /// <summary>
        /// Controls queued for the report header in display order. GenerateControls later assigns
        /// their TopF by summing heights.
        /// </summary>
        protected List<DevExpress.XtraReports.UI.XRControl> ReportHeaderControls = new List<XRControl>();

        /// <summary>
        /// Only the "Podpisy" flag is read in this class, in StandardPanelsGenerate.
        /// </summary>
        protected Dictionary<string, bool> ReportFooterElements = new Dictionary<string, bool>
        {
            {"Podpisy", true},
            {"Komentarz", true}
        };

        protected List<DevExpress.XtraReports.UI.XRControl> ReportFooterControls = new List<XRControl>();

        /// <summary>
        /// The "Stopka" flag decides whether StandardPanelsGenerate queues the spacer and the
        /// footer panel for the page footer.
        /// </summary>
        protected Dictionary<string, bool> PageFooterElements = new Dictionary<string, bool>
        {
            {"Stopka", true},
        };

        protected List<DevExpress.XtraReports.UI.XRControl> PageFooterControls = new List<XRControl>();

        protected GroupHeaderBand GroupHeaderBand = new GroupHeaderBand();
        protected GroupFooterBand GroupFooterBand = new GroupFooterBand();

        /// <summary>
        /// Column widths keyed by cell name, filled in InitDefaultValues. A column with no entry,
        /// such as "Nazwa", keeps the width the table gives it.
        /// </summary>
        protected Dictionary<string, int> _DefaultColumnWidth = new Dictionary<string, int>();

        /// <summary>
        /// Never added to a band. It only serves as a template whose HeightF (10, set in the
        /// constructor) every GetBreakPanel spacer copies.
        /// </summary>
        protected XRPanel _BreakPanel = new XRPanel();

        protected XRControlStyle _Style_DetailCell = new XRControlStyle();

        protected XRControlStyle _Style_DetailHeaderCell = new XRControlStyle();
        /// <summary>
        /// Holds the page footer text with its ?PageNumber and ?PageCount placeholders intact. The
        /// PrintOnPage handler rebuilds each page's text from it.
        /// </summary>
        private StringBuilder _StopkaStringBuilder = new StringBuilder();

        /// <summary>
        /// Initialize is virtual and runs inside this constructor. Subclass overrides therefore
        /// execute before the subclass constructor body and cannot rely on fields that body sets.
        /// </summary>
        public SplataXR(Splata splata, DokumentWzorzec wzorzec)
        {
            // Splata and the template must be assigned before Initialize, because every section
            // method reads both.
            Splata = splata;
            WzorzecDokumentu = wzorzec;

            _BreakPanel.HeightF = 10F;
            // The bands come from the base class. They are attached once here, and
            // GenerateControls later fills them with the queued controls.
            Bands.AddRange(new Band[] {this._PageHeaderBand, this._ReportHeaderBand, this._DetailBand, this._ReportFooterBand, this._PageFooterBand});
            // Suppresses the printing system's margins warning so building or printing the report
            // does not stop to report margin problems.
            PrintingSystem.ShowMarginsWarning = false;
            Initialize();
        }

        protected void InitStyles()
        {
            _Style_DetailCell.Name = "DetailCellStyle";
            _Style_DetailCell.Padding = new PaddingInfo(5, 5, 0, 0);
            // BorderSide is a flag set, so All minus Top leaves Left, Right and Bottom. A data
            // cell's top edge is then drawn only by the bottom border of the row above it.
            _Style_DetailCell.Borders = (DevExpress.XtraPrinting.BorderSide) (BorderSide.All - BorderSide.Top);

            _Style_DetailHeaderCell.Name = "DetailHeaderCellStyle";
            _Style_DetailHeaderCell.Padding = new PaddingInfo(5, 5, 0, 0);
            _Style_DetailHeaderCell.Borders = DevExpress.XtraPrinting.BorderSide.All;
            _Style_DetailHeaderCell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            StyleSheet.Add(_Style_DetailCell);
            StyleSheet.Add(_Style_DetailHeaderCell);
        }

        /// <summary>
        /// Uses Dictionary.Add, so a second call on the same instance throws on the duplicate key.
        /// Initialize calls it exactly once.
        /// </summary>
        protected void InitDefaultValues()
        {
            _DefaultColumnWidth.Add("Lp", 33);
            _DefaultColumnWidth.Add("Kwota", 75);
        }

        /// <summary>
        /// Empty hook that Initialize calls after the styles exist and before default widths and
        /// sections are built.
        /// </summary>
        protected virtual void InitOptions()
        {
        }


        #region Metody generujące tabelkę we wnętrzu dokumentu

        /// <summary>
        /// Header cells use the header style, which has all borders and centred text. A name
        /// outside the three handled cases still gets a cell, but with no text.
        /// </summary>
        protected XRTableCell GetHeaderCellForColumn(string columnName)
        {
            XRTableCell cell = new XRTableCell();
            cell.Styles.Style = this._Style_DetailHeaderCell;
            cell.Multiline = true;
            cell.Name = columnName;
            if (_DefaultColumnWidth.ContainsKey(columnName))
            {
                // Applied only when a default width exists. For example, "Lp" becomes 33 wide and
                // "Kwota" 75.
                cell.WidthF = _DefaultColumnWidth[columnName];
            }

            switch (columnName)
            {
                case "Lp":
                    cell.Text = "Lp.";
                    break;
                case "Nazwa":
                    cell.Text = "Nazwa";
                    break;
                case "Kwota":
                    cell.Text = String.Format("Kwota", Environment.NewLine);
                    break;
            }

            return cell;
        }

        protected XRTableCell GetCellForColumn(string columnName)
        {
            return this.GetCellForColumn(columnName, null);
        }

        /// <summary>
        /// A null style falls back to the detail cell style. The switch only sets alignment per
        /// known column and leaves Text for the caller to fill.
        /// </summary>
        protected XRTableCell GetCellForColumn(string columnName, XRControlStyle style)
        {
            XRTableCell cell = new XRTableCell();

            if (style != null) cell.Styles.Style = style;
            else cell.Styles.Style = this._Style_DetailCell;

            cell.Multiline = true;
            cell.Name = columnName;

            if (_DefaultColumnWidth.ContainsKey(columnName))
            {
                cell.WidthF = _DefaultColumnWidth[columnName];
            }

            switch (columnName)
            {
                case "Lp":
                    cell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "Nazwa":
                    cell.TextAlignment = TextAlignment.MiddleLeft;
                    break;
                case "Kwota":
                    cell.TextAlignment = TextAlignment.MiddleRight;
                    break;
            }
            return cell;
        }

        protected XRTableCell GetEmptyCellForColumn(string columnName)
        {
            return this.GetEmptyCellForColumn(columnName, null);
        }

        /// <summary>
        /// Same as GetCellForColumn without the per-column alignment. It yields a blank styled cell
        /// of the column's default width.
        /// </summary>
        protected XRTableCell GetEmptyCellForColumn(string columnName, XRControlStyle style)
        {
            XRTableCell cell = new XRTableCell();

            if (style != null) cell.Styles.Style = style;
            else cell.Styles.Style = this._Style_DetailCell;

            cell.Multiline = true;
            cell.Name = columnName;

            if (_DefaultColumnWidth.ContainsKey(columnName))
            {
                cell.WidthF = _DefaultColumnWidth[columnName];
            }
            return cell;
        }


        #endregion

        #region Metody generujące header dla różnych typów wydruków

        /// <summary>
        /// Returns a new spacer on each call, so every gap between sections is a separate control
        /// with the template height.
        /// </summary>
        private XRPanel GetBreakPanel()
        {
            XRPanel panel = new XRPanel();
            panel.HeightF = this._BreakPanel.HeightF;
            panel.TopF = 0;
            return panel;
        }

        /// <summary>
        /// Fixed build order. Styles and options come first, then default widths, which the cell
        /// factories need. Then come the group bands and the section lists, and finally
        /// GenerateControls, which turns the filled lists into band contents.
        /// </summary>
        protected virtual void Initialize()
        {
            this.InitStyles();
            this.InitOptions();
            this.InitDefaultValues();

            GenerateBaseGroupHeader();
            GenerateBaseGroupFooter();

            this.BeforeStandardPanelsAdded();
            this.StandardPanelsGenerate();
            this.AfterStandardPanelsAdded();

            this.GenerateControls();
        }

        protected virtual void BeforeStandardPanelsAdded()
        {
        }

        /// <summary>
        /// Despite its name, this adds the table to ReportHeaderControls. Because
        /// AfterStandardPanelsAdded calls it after StandardPanelsGenerate, the table follows every
        /// header section.
        /// </summary>
        protected void MakeDetailBand()
        {
            ExtendedXRTable detailTable = new ExtendedXRTable();
            detailTable.BeginInit();
            detailTable.WidthF = PageUsableWidth;

            ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
            // Rows start at height 8, which is shorter than any text, so their final height
            // depends on their content.
            headerRow.HeightF = 8;
            headerRow.Font = WzorzecDokumentu.GetFont("pozycje", "naglowek", DEFAULTFONT);
            headerRow.BackColor = WzorzecDokumentu.GetFill("pozycje", "naglowek", Color.Transparent);
            headerRow.Cells.Add(GetHeaderCellForColumn("Lp"));
            headerRow.Cells.Add(GetHeaderCellForColumn("Nazwa"));
            headerRow.Cells.Add(GetHeaderCellForColumn("Kwota"));
            detailTable.Rows.Add(headerRow);
            // SetColumnFill is called after the row joins the table, and on both rows with the
            // same column name.
            headerRow.SetColumnFill("Nazwa");

            ExtendedXRTableRow infoRow = new ExtendedXRTableRow();
            infoRow.HeightF = 8;
            infoRow.Font = WzorzecDokumentu.GetFont("pozycje", "pozycje", DEFAULTFONT);
            infoRow.BackColor = WzorzecDokumentu.GetFill("pozycje", "pozycje", Color.Transparent);

            // The table always has exactly one data row, numbered "1", with the payment remarks as
            // the name and its amount.
            var xrTableCell1 = GetCellForColumn("Lp");
            xrTableCell1.Text = "1";
            infoRow.Cells.Add(xrTableCell1);

            var xrTableCell2 = GetCellForColumn("Nazwa");
            xrTableCell2.Text = Splata.Uwagi;
            infoRow.Cells.Add(xrTableCell2);

            var xrTableCell3 = GetCellForColumn("Kwota");
            // Interpolation formats the decimal with the current culture. For example, 123.45m
            // prints as "123.45" or "123,45" depending on that culture.
            xrTableCell3.Text =$"{Splata.Kwota}";
            infoRow.Cells.Add(xrTableCell3);

            detailTable.Rows.Add(infoRow);
            infoRow.SetColumnFill("Nazwa");

            detailTable.EndInit();

            this.ReportHeaderControls.Add(detailTable);
        }

        /// <summary>
        /// Header order: heading, company, counterparty, payment form. The page footer gets a
        /// spacer and the footer panel. The report footer gets the amount in words and the
        /// signatures.
        /// </summary>
        protected virtual void StandardPanelsGenerate()
        {
            this.SekcjaNaglowek();
            this.SekcjaFirma();

            // This null check matters because SekcjaKontrahent reads Kontrahent.Id before any
            // other test.
            if (Splata.Kontrahent != null) this.SekcjaKontrahent();

            if (ReportHeaderElements["FormaPlatnosci"]) this.SekcjaPlatnosc();

            if (PageFooterElements["Stopka"])
            {
                PageFooterControls.Add(GetBreakPanel());
                AddPageFooterStopkaPanel();
            }

            this.SekcjaDoZaplaty();

            if (ReportFooterElements["Podpisy"]) this.SekcjaPodpisy();
        }

        protected virtual void AfterStandardPanelsAdded()
        {
            MakeDetailBand();
        }

        /// <summary>
        /// Each list is laid out the same way: TopF equals the sum of the previous heights, and the
        /// band height equals the total. For example, heights 10, 40 and 10 give TopF 0, 10 and 50
        /// and a band height of 60.
        /// </summary>
        protected virtual void GenerateControls()
        {
            float y;

            y = 0;
            foreach (DevExpress.XtraReports.UI.XRControl element in ReportHeaderControls)
            {
                element.TopF = y;
                this._ReportHeaderBand.Controls.Add(element);
                y += element.HeightF;
            }
            // The band height is the sum of the heights the controls have at this moment.
            this._ReportHeaderBand.HeightF = y;

            y = 0;
            foreach (DevExpress.XtraReports.UI.XRControl element in PageFooterControls)
            {
                element.TopF = y;
                this._PageFooterBand.Controls.Add(element);
                y += element.HeightF;
            }
            this._PageFooterBand.HeightF = y;

            y = 0;
            foreach (DevExpress.XtraReports.UI.XRControl element in ReportFooterControls)
            {
                element.TopF = y;
                this._ReportFooterBand.Controls.Add(element);
                y += element.HeightF;
            }
            this._ReportFooterBand.HeightF = y;
        }

        /// <summary>
        /// Panels start at height 0. Width and border come from the template section, falling back
        /// to the full usable page width and no border.
        /// </summary>
        public XRPanel GetSekcjaPanel(string sekcjaName, string panelName)
        {
            XRPanel panel = new XRPanel();
            panel.Padding = new PaddingInfo(5, 5, 1, 1);
            panel.HeightF = 0;
            panel.Name = panelName;
            panel.WidthF = WzorzecDokumentu.GetWidth(sekcjaName, PageUsableWidth);
            panel.Borders = WzorzecDokumentu.GetBorder(sekcjaName, DevExpress.XtraPrinting.BorderSide.None);

            return panel;
        }

        /// <summary>
        /// A null dictionary or a missing key returns the default. When the key is present, a value
        /// that is not a string becomes null rather than the default.
        /// </summary>
        private string GetStringParam(Dictionary<string, object> dict, string key, string defaultValue)
        {
            if (dict==null) return defaultValue;
            if (dict.ContainsKey(key))
            {
                return dict[key] as string;
            }
            return defaultValue;
        }


        /// <summary>
        /// Zwraca odpowiednio sformatowaną etykietę
        /// </summary>
        /// <param name="sekcjaName"></param>
        /// <param name="labelName"></param>
        /// <param name="value"></param>
        /// <param name="parameters">Dodatkowe parametry. Aktualnie obsługiwany parametr "text", w którym można zastąpić text przyjmowany z xmla. Przydatne np. dla etykiety słownie</param>
        /// <returns></returns>
        public XRLabel GetLabel(string sekcjaName, string labelName, string value, Dictionary<string, object> parameters = null)
        {
            // Height 1 together with CanGrow and CanShrink means the printed height follows the
            // text.
            XRLabel label = new XRLabel();

            label.HeightF = 1;

            label.Visible = WzorzecDokumentu.IsVisible(sekcjaName, labelName, false);
            // Without a "text" parameter, the label shows the template caption followed by the
            // value. For example, a caption "NIP: " and value "123" give "NIP: 123". A "text"
            // parameter replaces both parts.
            label.Text = GetStringParam(parameters, "text", $"{WzorzecDokumentu.GetEtykieta(sekcjaName, labelName, "")}{value}");

            label.Font = WzorzecDokumentu.GetFont(sekcjaName, labelName, DEFAULTFONT);
            label.Borders = WzorzecDokumentu.GetBorder(sekcjaName, labelName, DevExpress.XtraPrinting.BorderSide.None);
            label.CanShrink = true;
            label.CanGrow = true;
            label.BackColor = WzorzecDokumentu.GetFill(sekcjaName, labelName, Color.Transparent);

            label.WidthF = WzorzecDokumentu.GetWidth(sekcjaName, labelName, PageUsableWidth);
            label.TextAlignment = WzorzecDokumentu.GetAling(sekcjaName, labelName, TextAlignment.MiddleLeft);

            return label;
        }


        #endregion

        #region Sekcje ze wspólnymi danymi dla wszystkich wydruków Sprzedaży

        protected virtual void SekcjaNaglowek()
        {
            // This panel is not built by GetSekcjaPanel, so it takes no width or border settings
            // from the template's "naglowek" section.
            XRPanel MiejsceDataPanel = new XRPanel();
            MiejsceDataPanel.WidthF = PageUsableWidth;
            if (WzorzecDokumentu.IsVisible("naglowek", "miejscewystawienia", false))
                AddToPanel(GetLabel("naglowek", "miejscewystawienia", this.Splata.MiejsceWystawienia), MiejsceDataPanel);
            // The date is formatted with Config.DateFormatDokument, so the printed date format
            // follows that setting.
            if (WzorzecDokumentu.IsVisible("naglowek", "datawystawienia", false)) AddToPanel(GetLabel("naglowek", "datawystawienia", Splata.DataUtworzenia.ToString(Config.DateFormatDokument)), MiejsceDataPanel);
            ReportHeaderControls.Add(MiejsceDataPanel);

            // Added only for a cancelled payment with the element visible. The empty value means
            // only the template caption prints.
            if (Splata.Anulowana && WzorzecDokumentu.IsVisible("naglowek", "anulowany", false))
                ReportHeaderControls.Add(GetLabel("naglowek", "anulowany", ""));

            // Subclass hooks placed before and after the document number label.
            AddSekcjaNaglowekUwagiNadNumerem();

            if (WzorzecDokumentu.IsVisible("naglowek", "nazwanumer", false)) ReportHeaderControls.Add(GetLabel("naglowek", "nazwanumer", $"{Splata.NumerPelny}"));

            AddSekcjaNaglowekUwagiPodNumerem();

            ReportHeaderControls.Add(GetBreakPanel());
        }

        protected virtual void AddSekcjaNaglowekUwagiNadNumerem()
        {
        }

        protected virtual void AddSekcjaNaglowekUwagiPodNumerem()
        {
        }

        /// <summary>
        /// Queues the remarks label only when the remarks are non-empty and visible. No method in
        /// this class calls it.
        /// </summary>
        protected virtual void AddSekcjaNaglowekUwagiPodOryginalKopia()
        {
            if (!String.IsNullOrEmpty(Splata.Uwagi) && WzorzecDokumentu.IsVisible("naglowek", "uwagi", false)) ReportHeaderControls.Add(GetLabel("naglowek", "uwagi", Splata.Uwagi));
        }

        protected void SekcjaFirma()
        {
            // When the whole "firma" section is hidden, neither the panel nor its trailing spacer
            // is queued.
            if (!WzorzecDokumentu.IsVisible("firma")) return;

            XRPanel FirmaPanel = GetSekcjaPanel("firma", "Firma");
            if (WzorzecDokumentu.IsVisible("firma", "etykieta", false)) AddToPanel(GetLabel("firma", "etykieta", ""), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "nazwa", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Nazwa)) AddToPanel(GetLabel("firma", "nazwa", Splata.DaneFirmy.Nazwa), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "adres", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.AdresZNumerem)) AddToPanel(GetLabel("firma", "adres", Splata.DaneFirmy.AdresZNumerem), FirmaPanel);
            // The concatenation test shows the line when either part is non-empty. For example, an
            // empty postal code and the city "X" print " X" with a leading space.
            if (WzorzecDokumentu.IsVisible("firma", "kodmiejscowosc", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.KodPocztowy + Splata.DaneFirmy.Miejscowosc)) AddToPanel(GetLabel("firma", "kodmiejscowosc", $"{Splata.DaneFirmy.KodPocztowy} {Splata.DaneFirmy.Miejscowosc}"), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "nip", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.NIP)) AddToPanel(GetLabel("firma", "nip", Splata.DaneFirmy.NIP), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "regon", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Regon)) AddToPanel(GetLabel("firma", "regon", Splata.DaneFirmy.Regon), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "rachunek1", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Rachunek)) AddToPanel(GetLabel("firma", "rachunek1", Splata.DaneFirmy.Rachunek), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "rachunek2", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Rachunek2)) AddToPanel(GetLabel("firma", "rachunek2", Splata.DaneFirmy.Rachunek2), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "rachunek3", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Rachunek3)) AddToPanel(GetLabel("firma", "rachunek3", Splata.DaneFirmy.Rachunek3), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "telefon", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Telefon)) AddToPanel(GetLabel("firma", "telefon", Splata.DaneFirmy.Telefon), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "telefon2", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Telefon2)) AddToPanel(GetLabel("firma", "telefon2", Splata.DaneFirmy.Telefon2), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "fax", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Fax)) AddToPanel(GetLabel("firma", "fax", Splata.DaneFirmy.Fax), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "email", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.Email)) AddToPanel(GetLabel("firma", "email", Splata.DaneFirmy.Email), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "www", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.WWW)) AddToPanel(GetLabel("firma", "www", Splata.DaneFirmy.WWW), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "oddzial_nazwa", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialNazwa)) AddToPanel(GetLabel("firma", "oddzial_nazwa", Splata.DaneFirmy.OddzialNazwa), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "oddzial_adres", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialAdres)) AddToPanel(GetLabel("firma", "oddzial_adres", Splata.DaneFirmy.OddzialAdres), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "oddzial_kodmiejscowosc", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialKodPocztowy + Splata.DaneFirmy.OddzialMiejscowosc)) AddToPanel(GetLabel("firma", "oddzial_kodmiejscowosc", $"{Splata.DaneFirmy.OddzialKodPocztowy} {Splata.DaneFirmy.OddzialMiejscowosc}"), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "oddzial_telefon", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialTelefon)) AddToPanel(GetLabel("firma", "oddzial_telefon", Splata.DaneFirmy.OddzialTelefon), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "oddzial_telefon2", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialTelefon2)) AddToPanel(GetLabel("firma", "oddzial_telefon2", Splata.DaneFirmy.OddzialTelefon2), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "oddzial_fax", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialFax)) AddToPanel(GetLabel("firma", "oddzial_fax", Splata.DaneFirmy.OddzialFax), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "oddzial_email", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialEmail)) AddToPanel(GetLabel("firma", "oddzial_email", Splata.DaneFirmy.OddzialEmail), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "oddzial_www", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.OddzialWWW)) AddToPanel(GetLabel("firma", "oddzial_www", Splata.DaneFirmy.OddzialWWW), FirmaPanel);

            if (WzorzecDokumentu.IsVisible("firma", "string1", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.PolaDodatkowe.getString("string1", "pl"))) AddToPanel(GetLabel("firma", "string1", Splata.DaneFirmy.PolaDodatkowe.getString("string1", "pl")), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "string2", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.PolaDodatkowe.getString("string2", "pl"))) AddToPanel(GetLabel("firma", "string2", Splata.DaneFirmy.PolaDodatkowe.getString("string2", "pl")), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "string3", false) && !String.IsNullOrEmpty(Splata.DaneFirmy.PolaDodatkowe.getString("string3", "pl"))) AddToPanel(GetLabel("firma", "string3", Splata.DaneFirmy.PolaDodatkowe.getString("string3", "pl")), FirmaPanel);

            // These two lines read Pracownik and Stanowisko without a null check, so both must be
            // set when their elements are visible.
            if (WzorzecDokumentu.IsVisible("firma", "kasjer", false) && !String.IsNullOrEmpty(Splata.Pracownik.ImieNazwisko)) AddToPanel(GetLabel("firma", "kasjer", Splata.Pracownik.ImieNazwisko), FirmaPanel);
            if (WzorzecDokumentu.IsVisible("firma", "stanowisko", false) && !String.IsNullOrEmpty(Splata.Stanowisko.Nazwa)) AddToPanel(GetLabel("firma", "stanowisko", Splata.Stanowisko.Nazwa), FirmaPanel);

            ReportHeaderControls.Add(FirmaPanel);

            ReportHeaderControls.Add(GetBreakPanel());
        }

        protected void SekcjaKontrahent()
        {
            // Both a hidden section and an Id of 0 skip the entire counterparty block, spacer
            // included.
            if (!WzorzecDokumentu.IsVisible("kontrahent") || Splata.Kontrahent.Id == 0) return;

            XRPanel KontrahentPanel = GetSekcjaPanel("kontrahent", "Kontrahent");
            if (WzorzecDokumentu.IsVisible("kontrahent", "etykieta", false)) AddToPanel(GetLabel("kontrahent", "etykieta", ""), KontrahentPanel);

            if (WzorzecDokumentu.IsVisible("kontrahent", "nazwa", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Nazwa)) AddToPanel(GetLabel("kontrahent", "nazwa", Splata.Kontrahent.Nazwa), KontrahentPanel);
            if (WzorzecDokumentu.IsVisible("kontrahent", "adres", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Ulica)) AddToPanel(GetLabel("kontrahent", "adres", Splata.Kontrahent.Ulica), KontrahentPanel);
            if (WzorzecDokumentu.IsVisible("kontrahent", "kodmiejscowosc", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Kod + Splata.Kontrahent.Miejscowosc)) AddToPanel(GetLabel("kontrahent", "kodmiejscowosc", $"{Splata.Kontrahent.Kod} {Splata.Kontrahent.Miejscowosc}"), KontrahentPanel);
            if (WzorzecDokumentu.IsVisible("kontrahent", "nip", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Nip)) AddToPanel(GetLabel("kontrahent", "nip", Splata.Kontrahent.Nip), KontrahentPanel);

            // The correspondence address lines are added only when the counterparty has
            // AdresKorespondencyjny set, even if their elements are visible.
            if (Splata.Kontrahent.AdresKorespondencyjny)
            {
                if (WzorzecDokumentu.IsVisible("kontrahent", "koresp_etykieta", false)) AddToPanel(GetLabel("kontrahent", "koresp_etykieta", ""), KontrahentPanel);

                if (WzorzecDokumentu.IsVisible("kontrahent", "koresp_nazwa", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Nazwa2)) AddToPanel(GetLabel("kontrahent", "koresp_nazwa", Splata.Kontrahent.Nazwa2), KontrahentPanel);
                if (WzorzecDokumentu.IsVisible("kontrahent", "koresp_adres", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Ulica2)) AddToPanel(GetLabel("kontrahent", "koresp_adres", Splata.Kontrahent.Ulica2), KontrahentPanel);
                if (WzorzecDokumentu.IsVisible("kontrahent", "koresp_kodmiejscowosc", false) && !String.IsNullOrEmpty(Splata.Kontrahent.Kod2 + Splata.Kontrahent.Miejscowosc2)) AddToPanel(GetLabel("kontrahent", "koresp_kodmiejscowosc", $"{Splata.Kontrahent.Kod2} {Splata.Kontrahent.Miejscowosc2}"), KontrahentPanel);
            }

            ReportHeaderControls.Add(KontrahentPanel);
            ReportHeaderControls.Add(GetBreakPanel());
        }

        protected void SekcjaPlatnosc()
        {
            // An IdFormyPlatnosci of 0 skips the section. Only past this check is FormaPlatnosci
            // dereferenced.
            if (!WzorzecDokumentu.IsVisible("platnosc") || Splata.IdFormyPlatnosci == 0) return;

            XRPanel PlatnoscPanel = GetSekcjaPanel("platnosc", "Platnosc");
            if (WzorzecDokumentu.IsVisible("platnosc", "etykieta", false)) AddToPanel(GetLabel("platnosc", "etykieta", ""), PlatnoscPanel);

            if (WzorzecDokumentu.IsVisible("platnosc", "forma", false)) AddToPanel(GetLabel("platnosc", "forma", Splata.FormaPlatnosci.NazwaNaDokumencie), PlatnoscPanel);
            if (WzorzecDokumentu.IsVisible("platnosc", "forma_opis", false)) AddToPanel(GetLabel("platnosc", "forma_opis", Splata.FormaPlatnosci.UwagiNaDokumencie), PlatnoscPanel);

            ReportHeaderControls.Add(PlatnoscPanel);
            ReportHeaderControls.Add(GetBreakPanel());
        }

        protected void SekcjaDoZaplaty()
        {
            if (!WzorzecDokumentu.IsVisible("dozaplaty")) return;

            XRPanel DoZaplatyPanel = GetSekcjaPanel("dozaplaty", "DoZaplaty");

            // The amount in words uses the absolute value, so the sign never appears. The whole
            // part goes to ToWords, and the fraction is truncated to hundredths.
            decimal Wartosc = Splata.Kwota;

            StringBuilder doZaplaty = new StringBuilder();

            doZaplaty.Append(AlraRel.Tools.Drukowanie.SlownieZlotych.ToWords((long) Math.Abs(Wartosc)));
            doZaplaty.Append(" złotych ");
            // For example, a Kwota of -123.45 gives 123 in words, then " złotych 45/100 ". For
            // 10.999 the fraction becomes (int)99.9, which is 99, so the value is truncated, not
            // rounded.
            doZaplaty.Append((int)((Math.Abs(Wartosc) - Math.Floor(Math.Abs(Wartosc))) * 100));
            doZaplaty.Append("/100 ");

            if (WzorzecDokumentu.IsVisible("dozaplaty", "etykieta", false)) AddToPanel(GetLabel("dozaplaty", "etykieta", ""), DoZaplatyPanel);

            // The words text is computed even when the label is hidden. Only the visibility check
            // decides whether it is queued.
            if (WzorzecDokumentu.IsVisible("dozaplaty", "slownie", false)) AddToPanel(GetLabel("dozaplaty", "slownie", doZaplaty.ToString()), DoZaplatyPanel);

            ReportFooterControls.Add(DoZaplatyPanel);
            ReportFooterControls.Add(GetBreakPanel());
        }

        protected void SekcjaPodpisy()
        {
            if (!WzorzecDokumentu.IsVisible("podpisy")) return;

            XRPanel PodpisyPanel = GetSekcjaPanel("podpisy", "Podpisy");
            // The fixed height of 70 with a table height of 40 places the table at TopF 30, at the
            // bottom of the panel, leaving blank space above it for signatures.
            PodpisyPanel.HeightF = 70;

            XRTable podpisyTable = new XRTable();
            podpisyTable.Name = "ReportFooterPodpisy";
            podpisyTable.BeginInit();
            podpisyTable.WidthF = PageUsableWidth;
            podpisyTable.HeightF = 40;
            podpisyTable.TopF = PodpisyPanel.HeightF - podpisyTable.HeightF;

            XRTableCell cell1 = new XRTableCell();
            // Visibility only blanks the text. Both cells are always created at half the table
            // width, so the two-column layout stays fixed.
            if (WzorzecDokumentu.IsVisible("podpisy", "wystawca", false)) cell1.Text = "................................................................................................";
            cell1.WidthF = podpisyTable.WidthF / 2;
            cell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            XRTableCell cell2 = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "odbiorca", false)) cell2.Text = "................................................................................................";
            cell2.WidthF = podpisyTable.WidthF / 2;
            cell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            XRTableCell cell1_2 = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "wystawca", false)) cell1_2.Text = Splata.Pracownik.ImieNazwisko;
            cell1_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // Caption cells use size 8 in the report's own font family instead of a template font.
            cell1_2.Font = new Font(Font.FontFamily, 8);

            XRTableCell cell2_2 = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "odbiorca", false)) cell2_2.Text = "Podpis osoby upoważnionej do odbioru dokumentu";
            cell2_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cell2_2.Font = new Font(Font.FontFamily, 8);

            XRTableRow row = new XRTableRow();
            row.Cells.Add(cell1);
            row.Cells.Add(cell2);

            XRTableRow row2 = new XRTableRow();
            row2.Cells.Add(cell1_2);
            row2.Cells.Add(cell2_2);

            podpisyTable.Rows.Add(row);
            podpisyTable.Rows.Add(row2);

            podpisyTable.EndInit();

            PodpisyPanel.Controls.Add(podpisyTable);

            ReportFooterControls.Add(PodpisyPanel);
            ReportFooterControls.Add(GetBreakPanel());
        }

        #endregion


        /// <summary>
        /// The group header repeats on every page, has a fixed height of 50, and groups on field
        /// "1" at level 1. No controls are added to it here.
        /// </summary>
        protected virtual void GenerateBaseGroupHeader()
        {
            GroupHeaderBand.RepeatEveryPage = true;
            GroupHeaderBand.HeightF = 50;
            Bands.Add(GroupHeaderBand);

            GroupField groupFieldName = new GroupField("1");
            GroupHeaderBand.GroupFields.Add(groupFieldName);
            GroupHeaderBand.Level = 1;
        }

        /// <summary>
        /// The footer mirrors the header at level 1 and height 50 but does not repeat on every
        /// page.
        /// </summary>
        protected virtual void GenerateBaseGroupFooter()
        {
            GroupFooterBand.RepeatEveryPage = false;
            GroupFooterBand.HeightF = 50;
            Bands.Add(GroupFooterBand);
            GroupFooterBand.Level = 1;
        }

        /// <summary>
        /// Each call rebuilds _StopkaStringBuilder. The PrintOnPage handler reads the field, so it
        /// uses the text from the most recent call.
        /// </summary>
        protected virtual void AddPageFooterStopkaPanel()
        {
            XRPanel stopkaPanel = new XRPanel();
            stopkaPanel.Name = "Stopka";
            stopkaPanel.HeightF = 0;
            stopkaPanel.WidthF = PageUsableWidth;
            stopkaPanel.Borders = DevExpress.XtraPrinting.BorderSide.Top;

            _StopkaStringBuilder=new StringBuilder();
            _StopkaStringBuilder.AppendLine(Config.STOPKA_DOKUMENTOW);
            _StopkaStringBuilder.AppendLine($"Licencja dla : {DaneFirmy.Aktualne.Firma.LicencjaDla}");
            // The ?PageNumber and ?PageCount placeholders stay literal in the builder. The handler
            // replaces them for each page.
            _StopkaStringBuilder.Append($"{""} {Splata.NumerPelny} - Strona ?PageNumber z ?PageCount ");

            XRLabel stopkaText = new XRLabel();
            stopkaText.Name = "BasicStopka";
            stopkaText.Multiline = true;
            stopkaText.Font = new Font(this.Font.FontFamily, 8);
            stopkaText.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // Width is computed from the page width minus both margins, rather than from
            // PageUsableWidth as the other controls use.
            stopkaText.WidthF = (PageWidth - Margins.Left - Margins.Right);
            stopkaText.Text = _StopkaStringBuilder.ToString();
            // The event fires for each page on which the label prints, letting the text differ per
            // page.
            stopkaText.PrintOnPage += new PrintOnPageEventHandler(this._XR_StopkaText_PrintOnPage);

            stopkaPanel.Controls.Add(stopkaText);

            this.PageFooterControls.Add(stopkaPanel);
        }

        private void _XR_StopkaText_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            // The handler starts from the builder, not from the label's current text. Replacing
            // placeholders in the label directly would leave none for the following pages.
            string text = _StopkaStringBuilder.ToString();
            // PageIndex is zero-based, so index 0 prints as page 1. For example, the third page of
            // five shows "Strona 3 z 5".
            text = text.Replace("?PageNumber", (e.PageIndex + 1).ToString());
            text = text.Replace("?PageCount", e.PageCount.ToString());
            ((XRLabel)sender).Text = text;
        }
    }
}
