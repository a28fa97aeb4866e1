/*
 * A shared DevExpress report base that sets up the common page layout. The top margin shows the
 * report name, the generating user and the generation time, the report header holds the title, the
 * company data and a parameter table, and the bottom margin holds a footer with licence, version
 * and page numbers. It also offers helper methods that build table cells for derived reports. The
 * order of calls matters: construct, then Init to create styles, bands and formatting rules, then
 * GenerateRaport to create the hidden parameters those rules test. Summary cells carry a hidden
 * label that computes the value, and a BeforePrint handler copies that result into the visible
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using AlraRel.iKSORIS.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Common.Database;
using Newtonsoft.Json;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    public class XR_BaseRaport : XtraReport
    {
        /// <summary>
        /// Composite format strings with a single {0:...} placeholder, for string.Format or binding
        /// format arguments. These are mutable public statics, so assigning one changes it for
        /// every report in the process.
        /// </summary>
        public static string DATETIME_FORMAT = "{0:yyyy-MM-dd HH:mm}";
        public static string TIME_FORMAT = "{0:HH:mm}";
        public static string DATE_FORMAT = "{0:yyyy-MM-dd}";
        /// <summary>
        /// n2 adds group separators and always two decimals, so 1234.5 prints as 1,234.50 under an
        /// English culture.
        /// </summary>
        public static string MONEY_FORMAT = "{0:n2}";
        /// <summary>
        /// All the # placeholders are optional and the final 0 forces one digit, with no decimals.
        /// So 0 prints as 0 and 1234.6 rounds to 1235.
        /// </summary>
        public static string INTEGER_FORMAT = "{0:################0}";
        /// <summary>
        /// Up to four decimals with no trailing zeros: 2.5 prints as 2.5, 3.0 as 3 and 1.23456 as
        /// 1.2346. The separator follows the current culture.
        /// </summary>
        public static string ILOSC_FORMAT = "{0:0.####}";
        public static string FONTFAMILY = "Arial";

        /// <summary>
        /// Read only in GenerateRaport, which copies it into the DrukujDaneFirmy report parameter.
        /// Changing it after that call has no effect on the company data label.
        /// </summary>
        public bool DrukujDaneFirmy = false;

        /// <summary>
        /// Read each time the parameter table prints, so it can be filled after Init. Each pair
        /// becomes one row, with the key on the left and the value on the right, in the
        /// dictionary's enumeration order. An empty dictionary prints a table with no rows.
        /// </summary>
        public Dictionary<string, string> ParametryRaportu { get; set; } = new Dictionary<string, string>();
        public WydrukSettings Settings { get; set; } = new WydrukSettings();
        /// <summary>
        /// Checked twice: in GenerateParamsTable during Init, where false means no table is built
        /// at all, and again in the table's BeforePrint handler.
        /// </summary>
        protected bool ShowParamTable = true;

        /// <summary>
        /// Pobiera dostępne filtry dla raportu, para : nazwa_filtru, information.
        /// </summary>
        /// <param name="klasaraportu"></param>
        /// <returns></returns>
        public virtual Dictionary<string, FilterInformation> GetDostepneFiltry(KlasaRaportuBase klasaraportu)
        {
            return new Dictionary<string, FilterInformation>();
        }


        /// <summary>
        /// The bands are created with the object but join the report only at the end of Init.
        /// Before then, controls added to them do not print.
        /// </summary>
        protected ReportHeaderBand _ReportHeaderBand = new ReportHeaderBand();
        protected TopMarginBand _TopMarginBand = new TopMarginBand();
        protected PageHeaderBand _PageHeaderBand = new PageHeaderBand();
        /// <summary>
        /// Kept hidden, one unit high and repeated on every page. RBase_BeforePrint raises its
        /// level just before printing.
        /// </summary>
        protected GroupHeaderBand _BaseGroupHeaderBand = new GroupHeaderBand();
        protected DetailBand _DetailBand = new DetailBand();
        protected BottomMarginBand _BottomMarginBand = new BottomMarginBand();
        protected ReportFooterBand _ReportFooterBand = new ReportFooterBand();

        /// <summary>
        /// Hidden parameter that the [Parameters.NazwaRaportu] expressions in the top margin and
        /// title label read. GenerateRaport sets its value from DisplayName.
        /// </summary>
        protected Parameter pNazwaRaportu = new Parameter();
        protected Parameter pGenerujacy = new Parameter();
        /// <summary>
        /// Copied into the DrukujTytul parameter by GenerateRaport. An empty DisplayName suppresses
        /// the title even when this is true.
        /// </summary>
        public bool DrukujTytul = true;
        /// <summary>
        /// When not empty, ReportHeader_DaneFirmy_BeforePrint inserts it as the second line of the
        /// company data block.
        /// </summary>
        public string NazwaKina = string.Empty;

        /// <summary>
        /// Replaced by the column list of the report class passed to GenerateRaport. A null report
        /// class leaves the current list in place.
        /// </summary>
        protected List<Kolumna> Kolumny = new List<Kolumna>();
        private XRPanel ParamTablePanel = new XRPanel();

        /// <summary>
        /// Each style is named and added to the report's StyleSheet in Init. Helper methods take
        /// one of these instances as their styl argument.
        /// </summary>
        protected XRControlStyle Style_Default_Small = new XRControlStyle();
        protected XRControlStyle Style_Raport_Header = new XRControlStyle();
        protected XRControlStyle Style_TableHeader = new XRControlStyle();
        protected XRControlStyle Style_TableData = new XRControlStyle();
        /// <summary>
        /// Sets only a background colour, so it can be layered over another style to band alternate
        /// rows.
        /// </summary>
        protected XRControlStyle Style_TableData_EvenRow = new XRControlStyle();
        protected XRControlStyle Style_TableData_Small = new XRControlStyle();
        protected XRControlStyle Style_SummaryData = new XRControlStyle();
        protected XRControlStyle Style_SummaryEmptyCell = new XRControlStyle();
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;

        /// <summary>
        /// Chains to the landscape constructor with false, so the default layout is A4 portrait.
        /// </summary>
        public XR_BaseRaport() : this(false)
        {
            PaperKind = PaperKind.A4;
        }

        public XR_BaseRaport(bool landscape)
        {
            // Suppresses the print progress dialog shown while the document is being printed.
            ShowPrintStatusDialog = false;
            PaperKind = PaperKind.A4;
            Landscape = landscape;

        }

        /// <summary>
        /// Builds the shared layout and must run once after construction and before GenerateRaport.
        /// The formatting rules created here refer to the DrukujTytul and DrukujDaneFirmy
        /// parameters, which only GenerateRaport adds. Init then attaches all seven bands and the
        /// BeforePrint handler.
        /// </summary>
        public void Init()
        {
            Font = new Font(FONTFAMILY, 10);
            // Left and right margins of 40 each feed into PageUsableWidth, which subtracts both
            // from the page width. Every full-width control below is sized from that value.
            Margins = new Margins(40, 40, 20, 20);

            pNazwaRaportu.Name = "NazwaRaportu";
            pNazwaRaportu.Visible = false;
            Parameters.Add(pNazwaRaportu);

            pGenerujacy.Name = "Generujacy";
            pGenerujacy.Visible = false;
            Parameters.Add(pGenerujacy);

            Style_Default_Small.Name = "Default_Small";
            Style_Default_Small.Font = new Font(FONTFAMILY, 8);
            this.StyleSheet.Add(Style_Default_Small);

            Style_Raport_Header.Name = "Report_Header";
            Style_Raport_Header.Font = new Font(FONTFAMILY, 14);
            Style_Raport_Header.TextAlignment = TextAlignment.MiddleCenter;
            this.StyleSheet.Add(Style_Raport_Header);

            Style_TableHeader.Name = "Style_TableHeader";
            Style_TableHeader.Borders = BorderSide.All;
            Style_TableHeader.Font = new Font(FONTFAMILY, 8, FontStyle.Bold);
            this.StyleSheet.Add(Style_TableHeader);

            Style_TableData.Name = "Style_TableData";
            Style_TableData.Font = new Font(FONTFAMILY, 8);
            Style_TableData.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Bottom);
            Style_TableData.Padding = new PaddingInfo(5, 5, 0, 0);
            this.StyleSheet.Add(Style_TableData);

            Style_TableData_Small.Name = "Style_TableData_Small";
            Style_TableData_Small.Font = new Font(FONTFAMILY, 7);
            Style_TableData_Small.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Bottom);
            Style_TableData_Small.Padding = new PaddingInfo(5, 5, 0, 0);
            this.StyleSheet.Add(Style_TableData_Small);

            Style_TableData_EvenRow.Name = "Style_TableData_EvenRow";
            Style_TableData_EvenRow.BackColor = Color.AliceBlue;
            this.StyleSheet.Add(Style_TableData_EvenRow);

            Style_SummaryData.Name = "Style_SummaryData";
            Style_SummaryData.Font = new Font(FONTFAMILY, 8, FontStyle.Bold);
            Style_SummaryData.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Bottom);
            Style_SummaryData.Padding = new PaddingInfo(5, 5, 0, 0);
            this.StyleSheet.Add(Style_SummaryData);

            Style_SummaryEmptyCell.Name = "Style_SummaryEmptyCell";
            Style_SummaryEmptyCell.Borders = BorderSide.Right;
            this.StyleSheet.Add(Style_SummaryEmptyCell);

            // The three 15-high lines sit at tops 20, 30 and 40 inside a 70-high top margin band.
            // The separator line is drawn at 47, below the text.
            XRLabel label1 = new XRLabel()
            {
                WidthF = PageUsableWidth,
                TextAlignment = TextAlignment.MiddleCenter,
                Text = TranslatorExtension.Translate("{raport}", "Raport") + ": [Parameters.NazwaRaportu]",
                HeightF = 15,
                TopF = 20
            };
            XRLabel label2 = new XRLabel()
            {
                WidthF = PageUsableWidth,
                TextAlignment = TextAlignment.MiddleCenter,
                Text = TranslatorExtension.Translate("{generujacy}", "Generujący") + ": [Parameters.Generujacy]",
                HeightF = 15,
                TopF = 30
            };
            // PageInfo.DateTime fills {0:dd-MM-yyyy HH:mm} with the time the document is
            // generated, not a value from the data.
            XRPageInfo pageInfo1 = new XRPageInfo()
            {
                WidthF = PageUsableWidth,
                TextAlignment = TextAlignment.MiddleCenter,
                PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime,
                Format = TranslatorExtension.Translate("{raport_wygenerowany_w_dniu}", "Raport wygenerowany w dniu") + ": {0:dd-MM-yyyy HH:mm}",
                HeightF = 15,
                TopF = 40
            };

            XRLine xrLine1 = new XRLine()
            {
                WidthF = this.PageUsableWidth,
                TopF = 47
            };

            _TopMarginBand.Controls.AddRange(new XRControl[] { label1, label2, pageInfo1, xrLine1 });
            _TopMarginBand.HeightF = 70;
            _TopMarginBand.Styles.Style = Style_Default_Small;

            // The title starts at zero height and shows the NazwaRaportu parameter using the
            // centred 14-point header style. The padding adds 5 above and 10 below the text.
            XRLabel _XR_Tytul = new XRLabel()
            {
                Text = "[Parameters.NazwaRaportu]",
                Styles = { Style = Style_Raport_Header },
                HeightF = 0,
                Padding = new PaddingInfo(0, 0, 5, 10),
                WidthF = PageUsableWidth
            };
            // Hides the title when the DrukujTytul parameter is false. GenerateRaport sets that
            // parameter to false when either the DrukujTytul field is false or DisplayName is
            // empty.
            FormattingRule ruleHeader = new FormattingRule();
            ruleHeader.Name = "ruleHeader";
            ruleHeader.Formatting.Visible = DevExpress.Utils.DefaultBoolean.False;
            ruleHeader.Condition = "Parameters.DrukujTytul=false";
            _XR_Tytul.FormattingRules.Add(ruleHeader);
            this.FormattingRuleSheet.Add(ruleHeader);
            _ReportHeaderBand.Controls.Add(_XR_Tytul);

            // Starts invisible and is shown only by ruleDaneFirmy when the DrukujDaneFirmy
            // parameter is true. Its text is filled at print time by
            // ReportHeader_DaneFirmy_BeforePrint.
            XRLabel _XR_DaneFirmy = new XRLabel()
            {
                HeightF = 0,
                Font = new Font(FONTFAMILY, 10, FontStyle.Bold),
                Multiline = true,
                WidthF = PageUsableWidth,
                TopF = GetCurrentTop(_ReportHeaderBand),
                Visible = false
            };
            _XR_DaneFirmy.BeforePrint += ReportHeader_DaneFirmy_BeforePrint;
            FormattingRule ruleDaneFirmy = new FormattingRule();
            ruleDaneFirmy.Name = "ruleDaneFirmy";
            ruleDaneFirmy.Formatting.Visible = DevExpress.Utils.DefaultBoolean.True;
            ruleDaneFirmy.Condition = "Parameters.DrukujDaneFirmy=true";
            _XR_DaneFirmy.FormattingRules.Add(ruleDaneFirmy);
            this.FormattingRuleSheet.Add(ruleDaneFirmy);
            _ReportHeaderBand.Controls.Add(_XR_DaneFirmy);

            _BaseGroupHeaderBand.HeightF = 1;
            _BaseGroupHeaderBand.Visible = false;
            _BaseGroupHeaderBand.RepeatEveryPage = true;

            // Runs after the title and company labels are in the report header, so GetCurrentTop
            // places the parameter panel below them.
            GenerateParamsTable();

            XRPanel _X_Stopka = new XRPanel()
            {
                Name = "Stopka",
                HeightF = 20,
                WidthF = PageUsableWidth,
                Borders = BorderSide.Top
            };

            // Reads the version of the assembly that contains this class, and prints
            // Major.Minor.Build followed by the database version in parentheses.
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // Built once here and kept in a field. The ?PageNumber and ?PageCount markers stay in
            // the text until _XR_StopkaText_PrintOnPage substitutes real numbers on each page.
            _StopkaStringBuilder = new System.Text.StringBuilder();
            _StopkaStringBuilder.AppendLine(Config.STOPKA_DOKUMENTOW);
            _StopkaStringBuilder.AppendLine(TranslatorExtension.Translate("{licencja_dla}", "Licencja dla")
                + " : " + DaneFirmy.Aktualne.Firma.LicencjaDla + "   "
                + TranslatorExtension.Translate("{wersja}", "Wersja") + ": " + version.Major + "." + version.Minor + "." + version.Build
                + "(" + iKSORIS.Common.Database.WersjaBazy.AktualnaWersja.Text + ")");
            _StopkaStringBuilder.Append(TranslatorExtension.Translate("{strona}", "Strona") + "?PageNumber " +
                                        TranslatorExtension.Translate("{_strona_z}", "z") + " ?PageCount ");

            XRLabel _XR_StopkaText = new XRLabel()
            {
                Name = "BasicStopka",
                Multiline = true,
                TextAlignment = TextAlignment.MiddleCenter,
                WidthF = PageUsableWidth,
                Text = _StopkaStringBuilder.ToString()
            };
            _XR_StopkaText.PrintOnPage += _XR_StopkaText_PrintOnPage;
            _X_Stopka.Controls.Add(_XR_StopkaText);
            _BottomMarginBand.Controls.Add(_X_Stopka);
            _BottomMarginBand.HeightF = 50;
            _BottomMarginBand.Styles.Style = this.Style_Default_Small;

            // Zero heights let these bands size themselves from their contents. Both headers hold
            // only zero-height controls at this point.
            _PageHeaderBand.HeightF = 0;
            _ReportHeaderBand.HeightF = 0;

            Bands.AddRange(new Band[] { _TopMarginBand, _PageHeaderBand, _ReportHeaderBand, _BaseGroupHeaderBand, _DetailBand, _ReportFooterBand, _BottomMarginBand });

            this.BandHeightChanged += RBase_BandHeightChanged;

            // Attached last, so the adjustments in RBase_BeforePrint apply to the fully assembled
            // report.
            this.BeforePrint += RBase_BeforePrint;
        }

        /// <summary>
        /// Builds the company block from the current company data each time the label prints. For
        /// example, a non-empty NazwaKina gives name, cinema, address, then postcode and town on
        /// four lines; otherwise the block has three lines.
        /// </summary>
        private void ReportHeader_DaneFirmy_BeforePrint(object sender, PrintEventArgs e)
        {
            string daneFirmy = string.Empty;
            if(NazwaKina.Length > 0)
            {
                daneFirmy = string.Format("{0}\n{1}\n{2}\n{3} {4}", DaneFirmy.Aktualne.Nazwa, NazwaKina, DaneFirmy.Aktualne.Adres, DaneFirmy.Aktualne.KodPocztowy, DaneFirmy.Aktualne.Miejscowosc);
            }
            else
            {
                daneFirmy = string.Format("{0}\n{1}\n{2} {3}", DaneFirmy.Aktualne.Nazwa, DaneFirmy.Aktualne.Adres, DaneFirmy.Aktualne.KodPocztowy, DaneFirmy.Aktualne.Miejscowosc);
            }
            ((XRLabel)sender).Text = daneFirmy;
        }

        /// <summary>
        /// /To bedzie wykonywane przed zlozeniem dokumentu, czyli jest czyms jak korekta ukladu strony de facto. Nalezy robic rzeczy, ktore maja wykonac sie raz po zmianie wartosci, np bind do obiektu przy zredukowaniu rekordow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RBase_BeforePrint(object sender, PrintEventArgs e)
        {
            //To zapewnia tylko pojedyncze strony bez stopek ramek nad stopkami grup
            _BaseGroupHeaderBand.Level = 100;
            // Stops the printing system from warning when the margins fall outside the printer's
            // printable area.
            this.PrintingSystem.ShowMarginsWarning = false;
        }

        private void RBase_BandHeightChanged(object sender, BandEventArgs e)
        {
        }

        /// <summary>
        /// Replaces the two markers in a fresh copy of the footer text for every page. PageIndex is
        /// zero-based, so the first page of three becomes 1 and 3.
        /// </summary>
        private void _XR_StopkaText_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            string txt = _StopkaStringBuilder.ToString();
            txt = txt.Replace("?PageNumber", (e.PageIndex + 1).ToString());
            txt = txt.Replace("?PageCount", e.PageCount.ToString());
            ((XRLabel)sender).Text = txt;
        }

        /// <summary>
        /// Adds a panel holding an empty extended table to the report header. Rows are created
        /// later, at print time, from ParametryRaportu. Subreports and reports with ShowParamTable
        /// off get no table.
        /// </summary>
        protected void GenerateParamsTable()
        {
            if (this is XR_BaseSubReport || !ShowParamTable)
                return;

            XRPanel panelParams = new XRPanel();
            panelParams.Name = "ParamTable";
            panelParams.HeightF = 0;
            panelParams.WidthF = PageUsableWidth;

            XR_Extended_Table tableParams = new XR_Extended_Table();
            tableParams.BeginInit();
            // The table is fixed at 700 wide, whatever the page width. ParamTable_BeforePrint
            // splits this into a 200-wide name column and a 500-wide value column.
            tableParams.WidthF = 700;
            tableParams.Font = new Font(FONTFAMILY, 8);
            tableParams.BeforePrint += ParamTable_BeforePrint;
            tableParams.EndInit();

            // Places the panel at the lowest bottom edge among the header's existing controls, so
            // it does not overlap the title or company data.
            panelParams.TopF = GetCurrentTop(_ReportHeaderBand);
            panelParams.Controls.Add(tableParams);
            panelParams.HeightF += 40;
            _ReportHeaderBand.Controls.Add(panelParams);
        }

        /// <summary>
        /// Rebuilds the table rows from ParametryRaportu just before the table prints, so values
        /// set after Init still appear.
        /// </summary>
        private void ParamTable_BeforePrint(object sender, PrintEventArgs e)
        {
            if (!this.ShowParamTable)
                e.Cancel = true;

            XRTable table = (XRTable)sender;
            table.BeginInit();
            // Clearing first stops the rows from piling up if the table is printed more than once.
            table.Rows.Clear();
            foreach (var item in ParametryRaportu)
            {
                XR_Extended_TableRow row = new XR_Extended_TableRow();
                //Nazwa parametru
                XRTableCell cell = new XRTableCell();
                cell.Text = item.Key;
                // Only the first row gets a top border; every later row relies on the bottom
                // border of the row above, so no line is drawn twice.
                if (table.Rows.Count == 0)
                    cell.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom);
                else
                    cell.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Bottom);
                cell.Padding = new PaddingInfo(10, 10, 0, 0);
                cell.WidthF = 200;
                //Wartość parametru
                XRTableCell cellVal = new XRTableCell();
                cellVal.Text = item.Value;
                cellVal.Multiline = true;
                if (table.Rows.Count == 0)
                    cellVal.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom);
                else
                    cellVal.Borders = (BorderSide.Left | BorderSide.Right | BorderSide.Bottom);
                cellVal.Padding = new PaddingInfo(10, 10, 0, 0);
                // With the 700-wide table and the 200-wide name cell, the value cell is 500 wide.
                // Multiline lets long values wrap within it.
                cellVal.WidthF = table.WidthF - cell.WidthF;
                row.Cells.Add(cell);
                row.Cells.Add(cellVal);
                table.Rows.Add(row);
            }
            table.EndInit();
        }

        /// <summary>
        /// Fills Kolumny and the hidden parameters used at print time. It adds DrukujTytul and
        /// DrukujDaneFirmy to Parameters on every call. Overrides that build the report body are
        /// expected to call it so that the title and company rules have their parameters.
        /// </summary>
        public virtual void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            if (klasaraportu != null)
            {
                Kolumny = klasaraportu.GetKolumny();
            }

            pGenerujacy.Value = Pracownik.Zalogowany.ImieNazwisko;
            // DisplayName is read once here. A title set by UpdateSettings therefore reaches the
            // printed name only if UpdateSettings runs before this call.
            pNazwaRaportu.Value = this.DisplayName;

            Parameter pDrukujTytul = new Parameter();
            pDrukujTytul.Name = "DrukujTytul";
            pDrukujTytul.Value = DrukujTytul && !string.IsNullOrEmpty(DisplayName);
            pDrukujTytul.Visible = false;
            Parameters.Add(pDrukujTytul);


            Parameter pDrukujDaneFirmy = new Parameter();
            pDrukujDaneFirmy.Name = "DrukujDaneFirmy";
            // Company data is never printed in a subreport, even when DrukujDaneFirmy is true.
            pDrukujDaneFirmy.Value = DrukujDaneFirmy && !(this is XR_BaseSubReport);
            pDrukujDaneFirmy.Visible = false;
            Parameters.Add(pDrukujDaneFirmy);
        }

        /// <summary>
        /// Copies the tytul setting into DisplayName when the key exists. A value that is not a
        /// string becomes null through the as cast.
        /// </summary>
        public virtual void UpdateSettings()
        {
            if (Settings.ContainsKey("tytul"))
            {
                DisplayName = Settings["tytul"] as string;
            }
        }

        /// <summary>
        /// Returns the largest TopF plus HeightF over the band's controls, which is where the next
        /// control can go without overlap. An empty band returns 0. For example, controls ending at
        /// 15 and 40 give 40.
        /// </summary>
        protected float GetCurrentTop(Band band)
        {
            float maxY = 0;
            foreach (XRControl control in band.Controls)
            {
                maxY = Math.Max(maxY, control.TopF + control.HeightF);
            }

            return maxY;
        }

        #region Funkcje

        /// <summary>
        /// Page width minus left and right margins. With the margins set in Init, a page width of
        /// 827 gives 747.
        /// </summary>
        public int PageUsableWidth
        {
            get { return PageWidth - Margins.Left - Margins.Right; }
        }

        /// <summary>
        /// Adds a multiline cell with fixed text, style, alignment and width to the row and returns
        /// it, so callers can adjust it further. The other header overloads build on this one.
        /// </summary>
        public XR_Extended_TableCell AddHeaderCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.Multiline = true;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            row.Cells.Add(cell);
            return cell;
        }
        public XR_Extended_TableCell AddHeaderCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, BorderSide border, float width)
        {
            XR_Extended_TableCell cell = AddHeaderCell(row, value, styl, alignment, width);
            cell.Borders = border;
            // Turning off UseBorders lets the cell's own Borders win over the borders defined in
            // styl.
            cell.StylePriority.UseBorders = false;
            return cell;
        }

        /// <summary>
        /// The name makes the cell findable later and lets other helpers match it by name.
        /// </summary>
        public XR_Extended_TableCell AddHeaderCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            XR_Extended_TableCell cell = AddHeaderCell(row, value, styl, alignment, width);
            cell.Name = nazwa;
            return cell;
        }

        /// <summary>
        /// A text-free cell whose borders override the style, used to fill a header slot while
        /// still drawing chosen edges.
        /// </summary>
        public XR_Extended_TableCell AddHeaderEmptyCell(XRTableRow row, XRControlStyle styl, BorderSide borders, float width, string nazwa)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Styles.Style = styl;
            cell.WidthF = width;
            cell.Name = nazwa;
            cell.Borders = borders;
            cell.StylePriority.UseBorders = false;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Adds an indentation cell whose width and grey shade grow with the level. Level 0 gives
        /// width 5 and grey 80. Level 3 gives width 30 and grey 170.
        /// </summary>
        public XR_Extended_TableCell AddWciecieCell(XRTableRow row, int poziom)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            if (poziom > 0)
                cell.WidthF = poziom * 10;
            else
                cell.WidthF = 5;

            cell.HeightF = 1;
            // Each level lightens the grey by 30, capped at 250, so level 6 (80 + 180 = 260) is
            // clamped to 250.
            int kolor = 80 + poziom * 30;
            if (kolor > 250)
                kolor = 250;
            cell.BackColor = Color.FromArgb(kolor, kolor, kolor);
            cell.Borders = (BorderSide.Left | BorderSide.Bottom);
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Adds a fixed-text cell that starts one unit high with CanShrink set, so the row takes
        /// its height from the content.
        /// </summary>
        public XR_Extended_TableCell AddDataCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Creates a new row in the table and fills it with a single cell as wide as the whole
        /// table.
        /// </summary>
        public XR_Extended_TableCell AddDataCellAndRow(XRTable table, string value, XRControlStyle styl, TextAlignment alignment)
        {
            XR_Extended_TableRow row = new XR_Extended_TableRow();
            table.Rows.Add(row);
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = table.WidthF;
            cell.HeightF = 1;
            cell.CanShrink = true;
            row.Cells.Add(cell);
            return cell;
        }

        public XR_Extended_TableCell AddDataCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Adds a row-number cell. A hidden label computes the running record number per group, and
        /// LPCell_BeforePrint copies it into the cell's text.
        /// </summary>
        public XR_Extended_TableCell AddLPCell(XRTableRow row, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;

            XRLabel label = new XRLabel();
            label.Visible = false;
            label.Name = "LPLABEL";
            label.Summary.Func = SummaryFunc.RecordNumber;
            // Running per group restarts the count at each group, so numbering begins again at 1
            // in every group.
            label.Summary.Running = SummaryRunning.Group;
            cell.Controls.Add(label);
            cell.BeforePrint += LPCell_BeforePrint;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Copies the hidden label's current summary result into the cell just before it prints. It
        /// expects the label at Controls[0] under the name LPLABEL; otherwise the cell text is left
        /// as it is.
        /// </summary>
        private void LPCell_BeforePrint(object sender, PrintEventArgs e)
        {
            XR_Extended_TableCell thisCell = (XR_Extended_TableCell)sender;

            if (thisCell.Controls.Count > 0)
            {
                var ctrl = thisCell.Controls[0];

                if (ctrl.Name == "LPLABEL")
                {
                    XRLabel lab = ctrl as XRLabel;

                    if (lab.Summary != null)
                    {
                        var result = lab.Summary.GetResult();

                        if (result != null)
                            thisCell.Text = result.ToString();
                    }
                }
            }
        }

        public XR_Extended_TableCell AddDataBindCell(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            // Binds Text to a field of the report's DataSource as it is at the time of the call,
            // so DataSource should be set before the cells are built.
            cell.DataBindings.Add("Text", DataSource, bindingField, format);
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            row.Cells.Add(cell);
            return cell;
        }

        public XR_Extended_TableCell AddDataBindCell(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.DataBindings.Add("Text", DataSource, bindingField, format);
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            // Unlike the overload without a name, this one lets the bound text wrap onto several
            // lines.
            cell.Multiline = true;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);

            return cell;
        }

        /// <summary>
        /// Registers a calculated field named calc_ plus nazwa with the given expression, then
        /// builds a summary cell over that field. This prefix differs from the _calc suffix used by
        /// AddDataBindCellCalculated, so one nazwa can be used by both without a clash.
        /// </summary>
        public XR_Extended_TableCell AddDataBindCellCalcSummary(XRTableRow row, string expression, FieldType typ, XRControlStyle styl, TextAlignment alignment, float width, string nazwa, SummaryRunning summaryRunning, SummaryFunc summaryFunc, string summaryFormat)
        {
            CalculatedField field = new CalculatedField();
            field.Name = "calc_" + nazwa;
            field.FieldType = typ;
            field.Expression = expression;
            this.CalculatedFields.Add(field);

            return AddDataBindCellSummary(row, "calc_" + nazwa, string.Empty, styl, alignment, width, nazwa, summaryRunning, summaryFunc, summaryFormat);
        }

        /// <summary>
        /// Creates a cell with a hidden, zero-width label that binds the field and computes the
        /// summary. DataBindCellSummary_BeforePrint finds the label by the name SUM_ plus the cell
        /// name and writes its formatted result into the cell.
        /// </summary>
        public XR_Extended_TableCell AddDataBindCellSummary(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa, SummaryRunning summaryRunning, SummaryFunc summaryFunc, string summaryFormat)
        {
            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;

            XRLabel label = new XRLabel();
            label.Name = "SUM_" + nazwa;
            label.Summary.Running = summaryRunning;
            // The summary format is applied with string.Format in DataBindCellSummary_BeforePrint.
            // It therefore needs the {0:...} form, as in MONEY_FORMAT.
            label.Summary.FormatString = summaryFormat;
            label.Summary.Func = summaryFunc;
            label.DataBindings.Add("Text", DataSource, bindingField, format);
            label.Visible = false;
            label.WidthF = 0;
            label.CanGrow = true;
            cell.BeforePrint += DataBindCellSummary_BeforePrint;

            cell.AfterPrint += cell_AfterPrint;

            cell.PrintOnPage += cell_PrintOnPage;

            cell.Controls.Add(label);
            row.Cells.Add(cell);

            return cell;
        }


        /// <summary>
        /// Writes the cell name and text to the console only for a cell named sprzedaz_ilosc; other
        /// cells are untouched. cell_AfterPrint and DataBindCellSummary_BeforePrint do the same.
        /// </summary>
        void cell_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
            if (cell.Name == "sprzedaz_ilosc")
            {
                System.Console.WriteLine("PRINT ON PAGE:" + cell.Name + " -- " + cell.Text);
            }

        }

        void cell_AfterPrint(object sender, EventArgs e)
        {
            XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;
            if (cell.Name == "sprzedaz_ilosc")
            {
                System.Console.WriteLine("AFTER PRINT:" + cell.Name + " -- " + cell.Text);
            }

        }

        /// <summary>
        /// Builds an XR_RunningTotalCell and passes on the field, summary function, group level and
        /// format. That class computes the running total itself.
        /// </summary>
        public XR_Extended_TableCell AddDataBindCellTotalRunning(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa, SummaryFunc summaryFunc, int groupLevel)
        {
            XR_RunningTotalCell cell = new XR_RunningTotalCell();
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;
            cell.DataField = bindingField;
            cell.SummaryFunc = summaryFunc;
            cell.GroupLevel = groupLevel;
            cell.SummaryFormat = format;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Fetches the hidden label's summary result and shows it in the cell. If no result is
        /// available, the cell keeps its previous text.
        /// </summary>
        private void DataBindCellSummary_BeforePrint(object sender, PrintEventArgs e)
        {
            XR_Extended_TableCell cell = (XR_Extended_TableCell)sender;

            if (cell.Name == "sprzedaz_ilosc")
            {
                System.Console.WriteLine("BEFORE PRINT POCZĄTEK:" + cell.Name + " -- " + cell.Text);
            }

            if (cell.Controls.Count > 0)
            {
                var ctrl = cell.Controls[0];

                // The label is matched by the name AddDataBindCellSummary gave it. Renaming the
                // cell after it is created breaks the match, and the result is not copied.
                if (ctrl.Name == "SUM_" + cell.Name)
                {
                    XRLabel lab = ctrl as XRLabel;

                    if (lab.Summary != null)
                    {
                        var result = lab.Summary.GetResult();

                        if (result != null)
                        {
                            // With a format such as {0:n2}, a result of 1234.5 becomes 1,234.50.
                            // An empty format falls back to the result's ToString.
                            if (lab.Summary.FormatString != string.Empty)
                                cell.Text = string.Format(lab.Summary.FormatString, result);
                            else
                                cell.Text = result.ToString();
                        }
                    }
                }
            }

            if (cell.Name == "sprzedaz_ilosc")
            {
                System.Console.WriteLine("BEFORE PRINT:" + cell.Name + " -- " + cell.Text);
            }

        }

        /// <summary>
        /// This overload takes no running mode. It builds an XR_GroupHeaderSummaryCell and hands it
        /// the field, function and format, rather than using a hidden label.
        /// </summary>
        public XR_Extended_TableCell AddDataBindCellSummary(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa, SummaryFunc summaryFunc)
        {
            XR_GroupHeaderSummaryCell cell = new XR_GroupHeaderSummaryCell();
            cell.DataField = bindingField;
            cell.SummaryFunc = summaryFunc;
            cell.SummaryFormat = format;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);

            return cell;
        }

        /// <summary>
        /// Registers a calculated field named nazwa plus _calc with the given expression and type,
        /// then binds a new cell's Text to that field with the format.
        /// </summary>
        public XR_Extended_TableCell AddDataBindCellCalculated(XRTableRow row, string expression, FieldType fieldType, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            CalculatedField field = new CalculatedField();
            field.Name = nazwa + "_calc";
            field.FieldType = fieldType;
            field.Expression = expression;
            this.CalculatedFields.Add(field);

            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.DataBindings.Add("Text", DataSource, nazwa + "_calc", format);
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);

            return cell;
        }

        public XR_Extended_TableCell AddDataBindCellCalculated(XRTableRow row, string expression, FieldType fieldType, string format, GetValueEventHandler getValueEvent, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            CalculatedField field = new CalculatedField();
            field.Name = nazwa + "_calc";
            field.FieldType = fieldType;
            field.Expression = expression;
            // The handler is attached to the calculated field's GetValue event, so code can supply
            // each row's value in addition to the expression.
            field.GetValue += getValueEvent;
            this.CalculatedFields.Add(field);

            XR_Extended_TableCell cell = new XR_Extended_TableCell();
            cell.DataBindings.Add("Text", DataSource, nazwa + "_calc");
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);

            return cell;
        }
        #endregion

        private void InitializeComponent()
        {
            this.topMarginBand1 = new DevExpress.XtraReports.UI.TopMarginBand();
            this.detailBand1 = new DevExpress.XtraReports.UI.DetailBand();
            this.bottomMarginBand1 = new DevExpress.XtraReports.UI.BottomMarginBand();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // topMarginBand1
            // 
            this.topMarginBand1.Name = "topMarginBand1";
            // 
            // detailBand1
            // 
            this.detailBand1.Name = "detailBand1";
            // 
            // bottomMarginBand1
            // 
            this.bottomMarginBand1.Name = "bottomMarginBand1";
            // 
            // XR_BaseRaport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.topMarginBand1,
            this.detailBand1,
            this.bottomMarginBand1});
            this.Version = "13.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        /// <summary>
        /// Holds the footer template built in Init. It is read on every page by
        /// _XR_StopkaText_PrintOnPage, which works on a copy and never changes the template.
        /// </summary>
        private System.Text.StringBuilder _StopkaStringBuilder;
    }
}
