/*
 * Builds a printable DevExpress report for one business document. Layout, labels, fonts, widths
 * and visibility all come from an XML template. CreateDokument chooses a subclass by document type
 * and calls Initialize. Initialize sets up styles, defaults and group bands, then runs the section
 * builders. Each builder appends panels to one of three ordered control lists: report header, page
 * footer or report footer. GenerateControls then stacks those lists vertically into their bands.
 * Printing runs on a worker thread that builds a fresh report and prints it once per copy. Before
 * each copy it sets the copy parameter, which drives the original/copy caption. Page-footer
 * placeholders are filled in page by page as the report prints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.XtraReports.UI;
using System.Drawing;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Czesci;
using AlraRel.iKSORIS.Common.Exceptions;
using DevExpress.XtraPrinting;
using System.Xml;
using AlraRel.iKSORIS.Common.Dokumenty;
using System.Threading;
using DevExpress.XtraPrinting.Drawing;
using AlraRel.iKSORIS.Common.Pliki;
using DevExpress.XtraReports.UserDesigner;
using DevExpress.XtraReports.Parameters;
using AlraRel.iKSORIS.Common.XtraReports;
using AlraRel.Tools.Drukowanie;
using AlraRel.Tools.Extensions;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty.Rodzaje;

namespace AlraRel.iKSORIS.Common.Wydruki.Dokumenty
{
    /// <summary>
    /// Base report for every document type. Subclasses reuse the section builders and override the
    /// virtual hooks. They can also change the element flag dictionaries before
    /// StandardPanelsGenerate reads them. The five band fields used in the constructor are
    /// inherited from ExtendedXtraReport.
    /// </summary>
    public class DokumentXR : ExtendedXtraReport
    {
        /// <summary>
        /// Shared static font. It is the fallback for every label whose template entry sets no
        /// font, and its family is reused for the 8-point signature and footer text.
        /// </summary>
        public static Font DEFAULTFONT = new Font("Arial", 10);
        /// <summary>
        /// Two decimals with group separators, so 1234.5 prints as "1,234.50" in a culture that
        /// uses those separators. The detail cells below write the same pattern inline rather than
        /// reading this field.
        /// </summary>
        public static string MONEY_FORMAT = "{0:n2}";
        /// <summary>
        /// Up to four optional decimals, so 2.5000 prints as "2.5" and 3 prints as "3".
        /// </summary>
        public static string ILOSC_FORMAT = "{0:0.####}";

        #region pola
        /// <summary>
        /// The document being printed. Every section builder reads it, so it must be set before
        /// Initialize runs.
        /// </summary>
        private Dokument _Dokument = null;
        protected Dokument Dokument
        {
            get { return _Dokument; }
            set { _Dokument = value; }
        }

        /// <summary>
        /// The layout template. Every section asks it for visibility, captions, fonts, borders and
        /// widths, so it must be set before Initialize runs.
        /// </summary>
        private DokumentWzorzec _WzorzecDokumentu = null;
        public DokumentWzorzec WzorzecDokumentu
        {
            get { return _WzorzecDokumentu; }
            set { _WzorzecDokumentu = value; }
        }
        #endregion

        #region sekcje
        /// <summary>
        /// Flags read by StandardPanelsGenerate through the indexer. Both keys must stay present,
        /// because a missing key throws KeyNotFoundException. Subclasses may flip the values before
        /// the sections are generated, for example in InitOptions.
        /// </summary>
        protected Dictionary<String, bool> ReportHeaderElements = new Dictionary<string, bool>()
        {
            {"Kontrahent", true}
            , {"FormaPlatnosci", true}
        };
        /// <summary>
        /// Ordered list: the order of Add calls is the top-to-bottom order in the report header
        /// band, because GenerateControls stacks the controls as they come.
        /// </summary>
        protected List<XRControl> ReportHeaderControls = new List<XRControl>();
        /// <summary>
        /// Footer section flags. The VAT summary and the ticket specification are off by default,
        /// so only subclasses that set them to true get those sections.
        /// </summary>
        protected Dictionary<String, bool> ReportFooterElements = new Dictionary<string, bool>()
        {
            {"PodsumowanieStawekVAT", false}
            , {"DoZaplatyPanel", true}
            , {"Podpisy", true}
            , {"Komentarz", true}
            , {"SpecyfikacjaBiletow", false}
            , {"DodatkoweLiniePrzedPodpisami", true}
        };
        /// <summary>
        /// Filled by the footer section builders in StandardPanelsGenerate order. Stacked into the
        /// report footer band by GenerateControls.
        /// </summary>
        protected List<XRControl> ReportFooterControls = new List<XRControl>();
        /// <summary>
        /// The single "Stopka" flag decides whether the spacer and the footer text panel are added
        /// to the page footer.
        /// </summary>
        protected Dictionary<string, bool> PageFooterElements = new Dictionary<string, bool>()
        {
            {"Stopka",true}
        };
        /// <summary>
        /// Page footer controls, stacked by GenerateControls like the other lists.
        /// </summary>
        protected List<XRControl> PageFooterControls = new List<XRControl>();
        /// <summary>
        /// Created here but configured and added to Bands only in GenerateBaseGroupHeader, which
        /// subclasses may override.
        /// </summary>
        protected GroupHeaderBand GroupHeaderBand = new GroupHeaderBand();
        protected GroupFooterBand GroupFooterBand = new GroupFooterBand();
        #endregion

        #region Parameters
        /// <summary>
        /// Copy number for the current print. InitDefaultValues registers it as "_PX_Kopia" with
        /// value 1. PrintThreadFunction changes it before each copy, and the OryginalKopia
        /// expression reads it.
        /// </summary>
        public DevExpress.XtraReports.Parameters.Parameter ParamX_Kopia = new DevExpress.XtraReports.Parameters.Parameter();
        #endregion

        #region domyslne wymiary
        /// <summary>
        /// Column name to cell width. Filled by InitDefaultValues and read by the three cell
        /// factories. Names not listed keep the cell's own default width.
        /// </summary>
        protected Dictionary<string, int> _DefaultColumnWidth = new Dictionary<string, int>();
        #endregion

        #region styles
        /// <summary>
        /// Template spacer: only its HeightF is used. GetBreakPanel copies that height into a new
        /// panel each time, because every spacer sits at its own position and gets its own TopF.
        /// </summary>
        protected XRPanel _BreakPanel = new XRPanel();

        /// <summary>
        /// Public so subclasses and subreports can give their cells the same look. Configured and
        /// added to the StyleSheet in InitStyles.
        /// </summary>
        public XRControlStyle _Style_DetailCell = new XRControlStyle();
        public XRControlStyle _Style_DetailHeaderCell = new XRControlStyle();
        #endregion

        /// <summary>
        /// Only stores inputs and creates the bands. No sections are built until Initialize runs,
        /// which CreateDokument does after the subclass constructor has finished, so virtual hooks
        /// see a fully constructed object.
        /// </summary>
        public DokumentXR(Dokument dokument, DokumentWzorzec wzorzec)
        {
            this.Font = DEFAULTFONT;
            this.Dokument = dokument;
            this.WzorzecDokumentu = wzorzec;

            this._BreakPanel.HeightF = 10;

            // Bands are added once here; the group bands are added later in Initialize.
            this.Bands.AddRange(new Band[] { _PageHeaderBand, _ReportHeaderBand, _DetailBand,
                                            _ReportFooterBand, _PageFooterBand });

            // Suppresses the margins warning for the designer-created printing system; the worker
            // thread repeats this before each print.
            PrintingSystem.ShowMarginsWarning = false;
        }

        /// <summary>
        /// Factory and the normal entry point. It returns null for a non-free receipt with zero
        /// gross value, so callers must handle null. Any type without a case falls back to the
        /// plain base report. Every non-null result is already initialized.
        /// </summary>
        public static DokumentXR CreateDokument(Dokument dokument, DokumentWzorzec wzorzec)
        {
            DokumentXR dokXR = null;
            switch (dokument.IdTypuDokumentu)
            {
                case Dokument.ID_TYPU_DOKUMENTU_PARAGON:
                    // Free receipts always get their own layout, whatever their value.
                    if (dokument.IdPodtypuDokumentu == (int)DokumentyPodtypEnum.PARAGON_BEZPLATNY)
                    {
                        dokXR = new DokumentXR_ParagonBezplatny(dokument, wzorzec);
                    }
                    else
                    {
                        // Paragon bez wartości nie ma wydruku
                        if (dokument.WartoscBrutto == 0)
                            return null;

                        dokXR = new DokumentXR_Paragon(dokument, wzorzec);
                    }
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_FAKTURA_VAT:
                    // A seller who is a VAT payer gets a VAT invoice, otherwise a plain bill.
                    if (dokument.Sprzedawca.PlatnikVat)
                    {
                        dokXR = new DokumentXR_FakturaVAT(dokument, wzorzec);
                    }
                    else
                    {
                        dokXR = new DokumentXR_Rachunek(dokument, wzorzec);
                    }
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_FAKTURA_KORYGUJACA:
                    // The correction type that carries current values always uses its own layout.
                    // Other corrections split on the seller's VAT status, as invoices do.
                    if (dokument.TypKorekty == Dokument.ID_TYP_KOREKTY_AKTUALNE_WRTOSCI)
                    {
                        dokXR = new DokumentXR_FakturaKorygujacaDane(dokument, wzorzec);
                    }
                    else
                        if (dokument.Sprzedawca.PlatnikVat)
                    {
                        dokXR = new DokumentXR_FakturaKorygujaca(dokument, wzorzec);
                    }
                    else
                    {
                        dokXR = new DokumentXR_RachunekKorekta(dokument, wzorzec);
                    }
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_ZAMOWIENIE:
                    dokXR = new DokumentXR_Zamowienie(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_WBB:
                    dokXR = new DokumentXR_WBB(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_KBB:
                    dokXR = new DokumentXR_KBB(dokument, wzorzec);
                    break;
                // All five warehouse document types share a single layout class.
                case Dokument.ID_TYPU_DOKUMENTU_WYDANIE_ZEWNETRZNE_MAGAZYNOWE:
                    dokXR = new DokumentXR_Magazynowy(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_WYDANIE_WEWNETRZNE_MAGAZYNOWE:
                    dokXR = new DokumentXR_Magazynowy(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_PRZYJECIE_MAGAZYNOWE:
                    dokXR = new DokumentXR_Magazynowy(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_ROZCHOD:
                    dokXR = new DokumentXR_Magazynowy(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_PRZYCHOD:
                    dokXR = new DokumentXR_Magazynowy(dokument, wzorzec);
                    break;
                // Deposits and withdrawals share one layout.
                case Dokument.ID_TYPU_DOKUMENTU_WPLATA:
                case Dokument.ID_TYPU_DOKUMENTU_WYPLATA:
                    dokXR = new DokumentXR_WplataWyplata(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_ZB:
                    dokXR = new DokumentXR_ZB(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_FISKALNA_REZERWACJA_VOUCHERA:
                    dokXR = new DokumentXR_RV(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_RSPROMO_VOUCHERA:
                    dokXR = new DokumentXR_RSPV(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_KRV:
                    dokXR = new DokumentXR_KRV(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_KOREKTA_PARAGONU:
                    dokXR = new DokumentXR_KorektaParagonu(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_KWZ:
                    dokXR = new DokumentXR_KWZ(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DORKUMENTU_DEKLARACJA_WPLATY_DAROWIZNY:
                    dokXR = new DokumentXR_DeklaracjaDarowizny(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_OBROTOW_SRODKOW_PIENIEZNYCH:
                    dokXR = new DokumentXR_ObrotSrodkowPienieznych(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_DOWOD_WYDANIA:
                    dokXR = new DokumentXR_DowodWydania(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_NOTA_KSIEGOWA:
                    dokXR = new DokumentXR_NotaKsiegowa(dokument, wzorzec);
                    break;
                case Dokument.ID_TYPU_DOKUMENTU_KOREKTA_NOTY_KSIEGOWEJ:
                    dokXR = new DokumentXR_KorektaNoty(dokument, wzorzec);
                    break;
                // Unknown types still print, using only the standard sections of this base class.
                default:
                    dokXR = new DokumentXR(dokument, wzorzec);
                    break;
            }
            // Each report is labelled by its own full document number in file-name-safe form
            // rather than by its type.
            dokXR.DisplayName = AlraRel.Tools.Files.FilesHelper.SanitizeFileName(dokument.NumerPelny, 50);
            // Must run exactly once per instance. InitDefaultValues uses Dictionary.Add, so a
            // second run would throw ArgumentException on the first duplicate key.
            dokXR.Initialize();
            return dokXR;
        }

        /// <summary>
        /// Drukuje dokument w osobnym wątku aby nie blokować programu
        /// </summary>
        public void DokumentPrint(String printerName, int ilosc = 0)
        {
            // No printer name means nothing is printed and no error is raised.
            if (String.IsNullOrEmpty(printerName)) return;
            try
            {
                // The requested count, with 0 as the default, is resolved by the document's own
                // default-copy rule before it reaches the worker thread.
                ilosc = Dokument.DomyslnaLiczbaKopiiWydruku(ilosc);
                // Printing runs on a separate thread so the caller is not blocked. This catch
                // covers only the copy-count lookup and the thread start. Failures during printing
                // are logged inside PrintThreadFunction and never reach the caller. TylkoKopie is
                // left false here, so the first copy prints as the original.
                Thread thDruk = new Thread(PrintThreadFunction);
                thDruk.Start(new PrintThreadParam { PrinterName = printerName, Ilosc = ilosc });
            }
            catch (Exception ex)
            {
                // Wraps the error with the document Id so the log identifies which document
                // failed.
                throw new iKsorisException("Błąd podczas wydruku dokumentu", "Błąd podczas wydruku dokumentu o id:" + Dokument.Id.ToString(), ex);
            }
        }

        /// <summary>
        /// Bundles the arguments into one object, because a parameterized thread start accepts a
        /// single object argument.
        /// </summary>
        private class PrintThreadParam
        {
            public String PrinterName { get; set; }
            public int Ilosc { get; set; }
            public bool TylkoKopie { get; set; }
        }
        /// <summary>
        /// Worker thread body. It builds a separate report with CreateDokument from this instance's
        /// document and template, so the parameter changes below never touch the report that
        /// started the print. If CreateDokument returns null for a zero-value receipt, the first
        /// loop pass throws and the exception is logged.
        /// </summary>
        private void PrintThreadFunction(object args)
        {
            try
            {
                PrintThreadParam parms = args as PrintThreadParam;
                // Any argument that is not a PrintThreadParam ends the thread silently.
                if (parms == null) return;

                DokumentXR xrDoc = CreateDokument(Dokument, WzorzecDokumentu);
                // Prints one job per copy, and a count of 0 or less prints nothing. With Ilosc 2
                // and TylkoKopie false the copy parameter takes 1 then 2, giving an original and a
                // copy. With TylkoKopie true it takes 2 then 3, so both jobs print as copies.
                for (int i = 1; i <= parms.Ilosc; i++)
                {
                    // Ustawiam kopie:
                    xrDoc.ParamX_Kopia.Value = i + (parms.TylkoKopie ? 1 : 0);
                    // The document is regenerated after the parameter changes, so calculated
                    // fields such as OryginalKopia are evaluated again for this copy.
                    xrDoc.CreateDocument();
                    // Keeps the margins warning off on the worker report for every job.
                    xrDoc.PrintingSystem.ShowMarginsWarning = false;
                    // Sends the job straight to the named printer, with no dialog.
                    xrDoc.Print(parms.PrinterName);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. An exception escaping a worker thread would
                // end the process, and there is no caller to receive it.
                iKsorisException managedEx = new iKsorisException("Błąd podczas wydruku dokumentu", ex.Message, ex);
                managedEx.log();
            }
        }

        /// <summary>
        /// Unlike DokumentPrint, this does not check for an empty printer name or resolve a default
        /// copy count; ilosc is used as given. tylkoKopie is forwarded, so every job can be
        /// numbered as a copy.
        /// </summary>
        public void DokumentPrintFull(int ilosc, string printerName, bool tylkoKopie)
        {
            DokumentXR xrDoc = CreateDokument(Dokument, WzorzecDokumentu);
            // Printing happens in PrintThreadFunction, which builds its own report on the worker
            // thread.
            Thread thDruk = new Thread(PrintThreadFunction);
            thDruk.Start(new PrintThreadParam { PrinterName = printerName, Ilosc = ilosc, TylkoKopie = tylkoKopie });
        }
        #region styles

        /// <summary>
        /// Sets up the two cell styles and registers them. Both use 5 units of left and right
        /// padding and none at top or bottom, and the header style also centers its text.
        /// </summary>
        protected void InitStyles()
        {
            _Style_DetailCell.Name = "DetailCellStyle";
            _Style_DetailCell.Padding = new PaddingInfo(5, 5, 0, 0);
            // Detail cells have no top border, so each row relies on the bottom border of the row
            // or header above it. This avoids a doubled line between rows.
            _Style_DetailCell.Borders = DevExpress.XtraPrinting.BorderSide.Bottom
                                                     | DevExpress.XtraPrinting.BorderSide.Left
                                                     | DevExpress.XtraPrinting.BorderSide.Right;
            _Style_DetailHeaderCell.Name = "DetailHeaderCellStyle";
            _Style_DetailHeaderCell.Padding = new PaddingInfo(5, 5, 0, 0);
            // Header cells are boxed on all four sides, which closes the top edge of the table.
            _Style_DetailHeaderCell.Borders = DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Top
                                                     | DevExpress.XtraPrinting.BorderSide.Left
                                                     | DevExpress.XtraPrinting.BorderSide.Right;
            _Style_DetailHeaderCell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;

            // Registered by name so the cells that reference these styles resolve them inside the
            // report's StyleSheet.
            StyleSheet.Add(_Style_DetailCell);
            StyleSheet.Add(_Style_DetailHeaderCell);
        }

        #endregion

        #region others
        /// <summary>
        /// Fills the column widths, registers the copy parameter and adds the per-row description
        /// field. It uses Add throughout, so it must not run twice on one instance.
        /// </summary>
        protected void InitDefaultValues()
        {
            _DefaultColumnWidth.Add("Lp", 33);
            _DefaultColumnWidth.Add("Ilosc", 40);
            _DefaultColumnWidth.Add("IloscPrzedKorekta", 40);
            _DefaultColumnWidth.Add("IloscPoKorekcie", 40);
            _DefaultColumnWidth.Add("Zwrot", 40);
            _DefaultColumnWidth.Add("Jm", 43);
            _DefaultColumnWidth.Add("PKWIU", 60);
            _DefaultColumnWidth.Add("CenaNetto", 60);
            _DefaultColumnWidth.Add("CenaBrutto", 65);
            _DefaultColumnWidth.Add("Status", 90);
            _DefaultColumnWidth.Add("StawkaVat", 55);
            _DefaultColumnWidth.Add("NumerVouchera", 75);
            _DefaultColumnWidth.Add("WartoscVat", 65);
            _DefaultColumnWidth.Add("WartoscVatPrzedKorekta", 65);
            _DefaultColumnWidth.Add("WartoscVatPoKorekcie", 65);
            _DefaultColumnWidth.Add("WartoscBrutto", 75);
            _DefaultColumnWidth.Add("WartoscBruttoPrzedKorekta", 75);
            _DefaultColumnWidth.Add("WartoscBruttoPoKorekcie", 75);
            _DefaultColumnWidth.Add("Kwota", 75);


            // The parameter is added to the report's collection before it is named. Its value of 1
            // means a report generated without the print loop shows the original caption.
            this.Parameters.Add(ParamX_Kopia);
            ParamX_Kopia.Name = "_PX_Kopia";
            // Hidden so no parameter prompt appears when the report is previewed.
            ParamX_Kopia.Visible = false;
            ParamX_Kopia.Value = 1;

            // The value is computed per data row by the event handler below. Layouts refer to it
            // as [OpisDoPozycji].
            CalculatedField cfOpisDoPozycji = new CalculatedField();
            cfOpisDoPozycji.Name = "OpisDoPozycji";
            cfOpisDoPozycji.GetValue += cfOpisDoPozycji_GetValue;
            this.CalculatedFields.Add(cfOpisDoPozycji);
        }

        /// <summary>
        /// Builds the description line for one item row. Rows that are not DokumentPozycja, or a
        /// template with the item descriptions hidden, produce an empty string. Ticket and
        /// season-ticket rows first expand their template pattern. Any item's notes are then
        /// appended.
        /// </summary>
        private void cfOpisDoPozycji_GetValue(object sender, GetValueEventArgs e)
        {
            DokumentPozycja pozycja = e.Row as DokumentPozycja;
            // The visibility check runs first, so with descriptions hidden even the notes are left
            // out.
            if (this.WzorzecDokumentu.IsVisible("pozycje", "pozycje_opisy") && pozycja != null)
            {
                string opisDoPozycji = "";
                string pattern = "";
                // Only these two item types have a pattern, so every other type starts with an
                // empty description.
                if (pozycja.Typ == (int)TypPozycjiDokumentu.Bilet)
                {
                    pattern = this.WzorzecDokumentu.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_bilet");
                }
                else if (pozycja.Typ == (int)TypPozycjiDokumentu.BiletAbonamentowy)
                {
                    pattern = this.WzorzecDokumentu.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_biletabonament");
                }
                
                // An empty or missing pattern skips parsing and keeps the description empty.
                if (!String.IsNullOrEmpty(pattern))
                {
                    opisDoPozycji = pozycja.ParseBiletPattern(pattern);
                }

                //Obsługa uwag na pozycji
                opisDoPozycji = opisDoPozycji.Trim();
                // Notes are appended after a single space. A pattern result "Bilet A " is trimmed
                // to "Bilet A", and with notes "X" it becomes "Bilet A X". With no pattern, the
                // result is " X" with a leading space.
                if (pozycja.UwagiNaDokumencie.Length > 0)
                {
                    opisDoPozycji = opisDoPozycji + " " + pozycja.UwagiNaDokumencie;
                }

                e.Value = opisDoPozycji;
            }
            else
            {
                e.Value = "";
            }
        }

        /// <summary>
        /// Empty hook. It runs after InitStyles and before the defaults and sections, so subclasses
        /// can change the element flags or options here before anything reads them.
        /// </summary>
        protected virtual void InitOptions()
        {
        }

        #endregion

        #region grid methods

        /// <summary>
        /// Builds one table header cell. Its caption comes from the template's "pozycje" column
        /// names, with a built-in default for each known column. Names without a case, such as the
        /// correction columns, return with only style, name and width set, and their text stays
        /// empty.
        /// </summary>
        public XRTableCell GetHeaderCellForColumn(String columnName)
        {
            XRTableCell tbCell = new XRTableCell();
            tbCell.Styles.Style = _Style_DetailHeaderCell;
            tbCell.Multiline = true;
            tbCell.Name = columnName;
            if (_DefaultColumnWidth.ContainsKey(columnName))
            {
                tbCell.WidthF = _DefaultColumnWidth[columnName];
            }
            switch (columnName)
            {
                case "Lp":
                    tbCell.Text = "Lp.";
                    break;
                case "Nazwa":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa");
                    break;
                case "Ilosc":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość");
                    break;
                case "Zwrot":
                    tbCell.Text = tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "zwrot", "Zwrot");
                    break;
                case "Jm":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "jm", "J.M.");
                    break;
                case "PKWIU":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "pkwiu", "PKWIU");
                    break;
                case "Status":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "status", "Status");
                    break;
                case "CenaBrutto":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto");
                    break;
                case "CenaNetto":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "cena_netto", "Cena netto");
                    break;
                case "StawkaVat":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "stawka_vat", "Stawka VAT");
                    break;
                case "WartoscVat":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_vat", "Wartość VAT");
                    break;
                case "WartoscBrutto":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_brutto", "Wartość brutto");
                    break;
                case "WartoscNetto":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_netto", "Wartość netto");
                    break;
                case "Kwota":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Kwota");
                    break;
                case "NumerVouchera":
                    tbCell.Text = WzorzecDokumentu.GetKolumnaName("pozycje", "numer_vouchera", "Numer Vouchera");
                    break;
            }
            return tbCell;
        }

        /// <summary>
        /// Uses the default detail style.
        /// </summary>
        public XRTableCell GetCellForColumn(String columnName)
        {
            return GetCellForColumn(columnName, null);
        }
        /// <summary>
        /// Builds one detail cell bound to a field of the current row. The report's DataSource at
        /// call time goes into each binding, so call it once the data source is set. Quantities
        /// show up to eight optional decimals and money uses n2. Nazwa, Jm and PKWIU use bracket
        /// expressions resolved per row instead of bindings. Unknown names return an unbound cell.
        /// </summary>
        public XRTableCell GetCellForColumn(String columnName, XRControlStyle style)
        {
            XRTableCell tbCell = new XRTableCell();
            if (style != null)
            {
                tbCell.Styles.Style = style;
            }
            else
            {
                tbCell.Styles.Style = _Style_DetailCell;
            }
            tbCell.Multiline = true;
            tbCell.Name = columnName;
            if (_DefaultColumnWidth.ContainsKey(columnName))
            {
                tbCell.WidthF = _DefaultColumnWidth[columnName];
            }
            switch (columnName)
            {
                case "Lp":
                    // The binding to Id is overridden by the RecordNumber summary, so the cell
                    // shows the row's ordinal number. Running over the whole report, the numbering
                    // continues across pages.
                    tbCell.DataBindings.Add("Text", DataSource, "Id");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    tbCell.Summary.Func = DevExpress.XtraReports.UI.SummaryFunc.RecordNumber;
                    tbCell.Summary.Running = DevExpress.XtraReports.UI.SummaryRunning.Report;
                    tbCell.Summary.FormatString = "{0:#}";
                    break;
                case "Nazwa":
                    tbCell.Text = "[Nazwa]";
                    tbCell.TextAlignment = TextAlignment.MiddleLeft;
                    break;
                case "Ilosc":
                    // Trailing zeros are dropped, so 1.50 prints as "1.5" and 2 prints as "2".
                    tbCell.DataBindings.Add("Text", DataSource, "Ilosc", "{0:0.########}");
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "Zwrot":
                    tbCell.DataBindings.Add("Text", DataSource, "Zwrot", "{0:0.########}");
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "IloscPrzedKorekta":
                    tbCell.DataBindings.Add("Text", DataSource, "IloscPrzed", "{0:0.########}");
                    // Gives the cell's own alignment priority over anything the style might set.
                    tbCell.StylePriority.UseTextAlignment = false;
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "IloscPoKorekcie":
                    tbCell.DataBindings.Add("Text", DataSource, "AktIlosc", "{0:0.########}");
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "Jm":
                    tbCell.Text = "[Jm]";
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "PKWIU":
                    tbCell.Text = "[PKWIU]";
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "Status":
                    // Only alignment is set, so the caller must supply the content.
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;
                case "CenaBrutto":
                    tbCell.DataBindings.Add("Text", DataSource, "CenaBrutto", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "CenaNetto":
                    tbCell.DataBindings.Add("Text", DataSource, "CenaNetto", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "StawkaVat":
                    // Shows the rate's display name as text, so no number format is applied.
                    tbCell.DataBindings.Add("Text", DataSource, "StawkaVAT_Nazwa");
                    tbCell.TextAlignment = TextAlignment.MiddleCenter;
                    break;

                case "WartoscVat":
                    tbCell.DataBindings.Add("Text", DataSource, "WartoscVAT", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "WartoscVatPrzedKorekta":
                    tbCell.DataBindings.Add(new XRBinding("Text", DataSource, "WartoscVatPrzed", "{0:n2}"));
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "WartoscVatPoKorekcie":
                    tbCell.DataBindings.Add(new XRBinding("Text", DataSource, "WartoscVatPo", "{0:n2}"));
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "WartoscBrutto":
                    tbCell.DataBindings.Add("Text", DataSource, "WartoscBrutto", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "WartoscNetto":
                    tbCell.DataBindings.Add("Text", DataSource, "WartoscNetto", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "Kwota":
                    // Kwota shows the gross value of the row with the money format.
                    tbCell.DataBindings.Add("Text", DataSource, "WartoscBrutto", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "WartoscBruttoPrzedKorekta":
                    tbCell.DataBindings.Add("Text", DataSource, "WartoscBruttoPrzed", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "WartoscBruttoPoKorekcie":
                    tbCell.DataBindings.Add("Text", DataSource, "WartoscBruttoPo", "{0:n2}");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
                case "NumerVouchera":
                    // Shows the voucher id as stored, with no format.
                    tbCell.DataBindings.Add("Text", DataSource, "IdBonu");
                    tbCell.TextAlignment = TextAlignment.MiddleRight;
                    break;
            }
            return tbCell;
        }

        /// <summary>
        /// Uses the default detail style.
        /// </summary>
        protected XRTableCell GetEmptyCellForColumn(String columnName)
        {
            return GetEmptyCellForColumn(columnName, null);
        }

        /// <summary>
        /// Same name, style and width as a data cell but with no content. Useful for keeping
        /// columns aligned in rows that have no value for that column.
        /// </summary>
        protected XRTableCell GetEmptyCellForColumn(String columnName, XRControlStyle style)
        {
            XRTableCell tbCell = new XRTableCell();
            if (style != null)
            {
                tbCell.Styles.Style = style;
            }
            else
            {
                tbCell.Styles.Style = _Style_DetailCell;
            }
            tbCell.Multiline = true;
            tbCell.Name = columnName;
            if (_DefaultColumnWidth.ContainsKey(columnName))
            {
                tbCell.WidthF = _DefaultColumnWidth[columnName];
            }
            return tbCell;
        }

        #endregion


        #region Wydruki
        /// <summary>
        /// Returns a new spacer each time, because one control cannot be stacked at several
        /// positions. Its height comes from _BreakPanel, which is 10 by default.
        /// </summary>
        private XRPanel GetBreakPanel()
        {
            XRPanel xrBreakPanel = new XRPanel();
            xrBreakPanel.HeightF = this._BreakPanel.HeightF;
            xrBreakPanel.TopF = 0;
            return xrBreakPanel;
        }

        /// <summary>
        /// Order matters. Styles and options come first so flags changed in InitOptions are seen
        /// later. The copy parameter exists before OryginalKopia's expression refers to it, and the
        /// group bands exist before sections run. GenerateControls runs last because it consumes
        /// the lists the section builders fill.
        /// </summary>
        protected virtual void Initialize()
        {
            InitStyles();
            InitOptions();
            //Ini Default Params
            InitDefaultValues();
            GenerateBaseGroupHeader();
            GenerateBaseGroupFooter();
            BeforeStandardPanelsAdded();
            StandardPanelsGenerate();
            GenerateControls();
        }

        /// <summary>
        /// Empty hook between adding the group bands and building the standard sections. Subclasses
        /// can add controls here that must come before the standard panels in the shared lists.
        /// </summary>
        protected virtual void BeforeStandardPanelsAdded()
        {

        }

        #region standardPanels
        /// <summary>
        /// Metoda generuje standardowy zestaw paneli.
        /// </summary>
        protected virtual void StandardPanelsGenerate()
        {
            // The header comes first, so its panel, caption lines and spacer always sit at the top
            // of the report header. The element flags are read with the indexer, so subclasses
            // must not remove their keys.
            SekcjaNaglowek();
            //SekcjaFirma
            SekcjaFirma("sprzedawca");
            // Each call adds a panel only if the template shows that section. The issuer panel is
            // also skipped when the issuer is the seller.
            SekcjaFirma("wystawca");
            //SekcjaKontrahent
            if (ReportHeaderElements["Kontrahent"])
            {
                // Each party panel appears only if the template shows it and the party is set with
                // a non-zero Id.
                SekcjaKontrahent("kontrahent");
                SekcjaKontrahent("odbiorca");
                SekcjaKontrahent("platnik");
            }
            //AdresDostawy
            if (_Dokument.AdresDostawy != null && ReportHeaderElements["Kontrahent"])
            {
                // Null is checked here; SekcjaAdresDostawy itself only rejects an address with Id
                // 0.
                SekcjaAdresDostawy();
            }
            // Magazyn
            SekcjaMagazyny();
            //SekcjaPlatnosc
            if (ReportHeaderElements["FormaPlatnosci"])
            {
                // Only runs when the flag is on. The section then also requires a visible template
                // section and a non-zero payment form id.
                SekcjaPlatnosc();
            }

            if (PageFooterElements["Stopka"])
            {
                // The spacer goes in before the footer text, which puts a 10-unit gap between the
                // page body and the footer rule.
                PageFooterControls.Add(GetBreakPanel());
                AddPageFooterStopkaPanel();
            }
            #region ReportFooter
            //Podsumowanie VAT
            if (ReportFooterElements["PodsumowanieStawekVAT"])
            {
                // The VAT summary subreport is the first footer item when enabled.
                SekcjaPozycjeVat();
            }

            //Do Zapłaty
            if (ReportFooterElements["DoZaplatyPanel"])
            {
                // The amount-due block, with the amount in words, follows the VAT summary.
                SekcjaDoZaplaty();
            }

            if (ReportFooterElements["DodatkoweLiniePrzedPodpisami"])
            {
                // Free-text lines from the template, placed before the signature block.
                SekcjaDodatkoweLiniePrzedPodpisami();
            }
            //Podpisy
            if (ReportFooterElements["Podpisy"])
            {
                // The signature table sits after the extra lines.
                SekcjaPodpisy();
            }

            //Uwagi
            SekcjaDodatkoweLiniePrzedUwagami();
            // The note sections and the lines before them are not flag-controlled; only the
            // template decides whether they appear.
            SekcjaUwagi();

            SekcjaDodatkoweLiniePrzedSpecyfikacja();
            // Specyfikacja biletów
            if (ReportFooterElements["SpecyfikacjaBiletow"])
            {
                // The ticket specification is the last footer item and is off unless a subclass
                // enables it.
                SekcjaSpecyfikacjaBiletow();
            }
            #endregion
        }




        /// <summary>
        /// Lays out the collected controls. Each control's TopF is set to the sum of the heights
        /// before it, and each band's height becomes the total. With a 60-high panel, a 10-high
        /// spacer and an 80-high panel, the tops are 0, 60 and 70 and the band is 150 high. Heights
        /// are read at this moment, so a control should have its final design height before this
        /// runs.
        /// </summary>
        protected virtual void GenerateControls()
        {
            //Watermark
            if (Config.TRYB_TESTOWY)
            {
                // In test mode every page carries a diagonal DodgerBlue "test document" watermark
                // drawn in front of the content.
                Watermark.Text = "DOKUMENT TESTOWY";
                Watermark.TextDirection = DirectionMode.ForwardDiagonal;
                // Keeps the current watermark font family and changes only the size to 40.
                Watermark.Font = new Font(Watermark.Font.FontFamily, 40);
                Watermark.ForeColor = Color.DodgerBlue;
                // Partial transparency so the printed content stays readable through the
                // watermark.
                Watermark.TextTransparency = 110;
                Watermark.ShowBehind = false;
            }

            // PageHeader - brak
            // ReportHeader            
            float currentTop = 0;            
            foreach (XRControl xrControl in ReportHeaderControls)
            {
                xrControl.TopF = currentTop;                
                this._ReportHeaderBand.Controls.Add(xrControl);
                currentTop += xrControl.HeightF;
            }
            // An empty list gives a report header of height 0.
            this._ReportHeaderBand.HeightF = currentTop;


            // PageFooter
            currentTop = 0;
            foreach (XRControl xrControl in PageFooterControls)
            {
                xrControl.TopF = currentTop;
                this._PageFooterBand.Controls.Add(xrControl);
                currentTop += xrControl.HeightF;
            }
            // Page footer height equals the spacer plus the footer panel when the footer is
            // enabled.
            this._PageFooterBand.HeightF = currentTop;

            // ReportFooter
            currentTop = 0;
            foreach (XRControl xrControl in ReportFooterControls)
            {
                xrControl.TopF = currentTop;
                this._ReportFooterBand.Controls.Add(xrControl);
                currentTop += xrControl.HeightF;
            }
            // The report footer grows with every enabled section, including the spacers after
            // them.
            this._ReportFooterBand.HeightF = currentTop;
        }
        #endregion

        #region Funkcje pomocnicze
        /// <summary>
        /// Creates an empty section panel with 5 units of side padding and 1 unit at top and
        /// bottom. It starts at height 0 so content can grow it. Width comes from the template and
        /// defaults to the full usable page width; the border also comes from the template and
        /// defaults to none.
        /// </summary>
        public XRPanel GetSekcjaPanel(string sekcjaName, string panelName)
        {
            XRPanel xrPan = new XRPanel();
            xrPan.Padding = new PaddingInfo(5, 5, 1, 1);
            xrPan.HeightF = 0;
            xrPan.Name = panelName;
            xrPan.WidthF = WzorzecDokumentu.GetWidth(sekcjaName, PageUsableWidth);
            xrPan.Borders = WzorzecDokumentu.GetBorder(sekcjaName, BorderSide.None);
            return xrPan;
        }

        /// <summary>
        /// With no dictionary or no matching key it returns the default. If the key is present but
        /// its value is not a string, the "as" cast returns null.
        /// </summary>
        private string GetStringParam(Dictionary<string, object> dict, string key, string defaultValue)
        {
            if (dict == null)
                return defaultValue;
            if (dict.ContainsKey(key))
                return dict[key] as string;
            return defaultValue;
        }

        /// <summary>
        /// Builds a caption-and-value label from the template. Text is the template's caption
        /// followed by the value, so caption "NIP: " and value "123" give "NIP: 123". A "text"
        /// entry in parameters replaces the whole text, and OryginalKopia uses this to pass a field
        /// expression. Visibility defaults to hidden when the template has no entry. HeightF starts
        /// at 1 and CanGrow lets it expand to its content when printed.
        /// </summary>
        public XRLabel GetLabel(string sekcjaName, string labelName, string value, Dictionary<string, object> parameters = null)
        {
            XRLabel xLabel = new XRLabel();
            xLabel.HeightF = 1;
            xLabel.Visible = WzorzecDokumentu.IsVisible(sekcjaName, labelName, false);
            xLabel.Text = GetStringParam(parameters, "text", string.Format("{0}{1}", WzorzecDokumentu.GetEtykieta(sekcjaName, labelName, ""), value));
            xLabel.Font = WzorzecDokumentu.GetFont(sekcjaName, labelName, DEFAULTFONT);
            xLabel.Borders = WzorzecDokumentu.GetBorder(sekcjaName, labelName, BorderSide.None); ;
            xLabel.CanShrink = true;
            xLabel.CanGrow = true;

            xLabel.BackColor = WzorzecDokumentu.GetFill(sekcjaName, labelName, Color.Transparent);
            xLabel.WidthF = WzorzecDokumentu.GetWidth(sekcjaName, labelName, PageUsableWidth);
            xLabel.TextAlignment = WzorzecDokumentu.GetAling(sekcjaName, labelName, TextAlignment.MiddleLeft);

            return xLabel;
        }

        /// <summary>
        /// Same as GetLabel but with Multiline set, so line breaks in template text are kept.
        /// </summary>
        public XRLabel GetMultilineLabel(string sekcjaName, string labelName, string value, Dictionary<string, object> parameters = null)
        {
            XRLabel xLabel = new XRLabel();
            xLabel.HeightF = 1;
            xLabel.Visible = WzorzecDokumentu.IsVisible(sekcjaName, labelName, false);
            xLabel.Text = GetStringParam(parameters, "text", string.Format("{0}{1}", WzorzecDokumentu.GetEtykieta(sekcjaName, labelName, ""), value));
            xLabel.Font = WzorzecDokumentu.GetFont(sekcjaName, labelName, DEFAULTFONT);
            xLabel.Borders = WzorzecDokumentu.GetBorder(sekcjaName, labelName, BorderSide.None); ;
            xLabel.CanShrink = true;
            xLabel.CanGrow = true;
            xLabel.Multiline = true;

            xLabel.BackColor = WzorzecDokumentu.GetFill(sekcjaName, labelName, Color.Transparent);
            xLabel.WidthF = WzorzecDokumentu.GetWidth(sekcjaName, labelName, PageUsableWidth);
            xLabel.TextAlignment = WzorzecDokumentu.GetAling(sekcjaName, labelName, TextAlignment.MiddleLeft);

            return xLabel;
        }

        /// <summary>
        /// Builds a label straight from a template entry node. Font and width fall back first to
        /// the parent section node and then to the built-in defaults. An entry whose caption and
        /// value are both empty gets two blank lines of whitespace as its text instead of an empty
        /// string.
        /// </summary>
        public XRLabel GetLabel(XmlNode pozycjaNode, string value, Dictionary<string, object> parameters = null)
        {
            XRLabel xLabel = new XRLabel();
            xLabel.HeightF = 1;
            xLabel.Visible = DokumentWzorzec.IsVisible(pozycjaNode, false);
            xLabel.Text = GetStringParam(parameters, "text", string.Format("{0}{1}", DokumentWzorzec.GetEtykieta(pozycjaNode, ""), value));
            if (xLabel.Text == "")
            {
                xLabel.Text = " " + Environment.NewLine + " ";
            }
            xLabel.Font = DokumentWzorzec.GetFont(pozycjaNode, DokumentWzorzec.GetFont(pozycjaNode.ParentNode, DEFAULTFONT));
            xLabel.Borders = DokumentWzorzec.GetBorder(pozycjaNode, BorderSide.None);
            xLabel.CanShrink = true;
            xLabel.CanGrow = true;

            xLabel.BackColor = DokumentWzorzec.GetFill(pozycjaNode, Color.Transparent);
            xLabel.WidthF = DokumentWzorzec.GetWidth(pozycjaNode, DokumentWzorzec.GetWidth(pozycjaNode.ParentNode, PageUsableWidth));
            xLabel.TextAlignment = DokumentWzorzec.GetAling(pozycjaNode, TextAlignment.MiddleLeft);

            return xLabel;
        }
        #endregion

        #region Sekcje
        /// <summary>
        /// Builds the header block: place and dates, the barcode, the QR code and the logo go into
        /// one panel. Then come the cancelled mark, the duplicate date, the name and number, the
        /// subtype, the notes and the original/copy caption, and finally a spacer. Each element
        /// depends on template visibility.
        /// </summary>
        protected virtual void SekcjaNaglowek()
        {
            XRPanel xPan = new XRPanel();
            xPan.WidthF = PageUsableWidth;

            XRBarCode xrBarCode = new XRBarCode();
            xrBarCode.Name = "KodKreskowy";
            // Both codes encode the same value from KodKreskowyGet; they differ only in symbology
            // and size.
            xrBarCode.Symbology = ExtendedXtraReport.GetBarcodeGenerator();
            xrBarCode.Text = Dokument.KodKreskowyGet().ToString();
            xrBarCode.WidthF = 300;
            xrBarCode.HeightF = 40;
            // A fixed module of 1 keeps the bar width constant, while the QR code below sizes its
            // modules automatically.
            xrBarCode.AutoModule = false;
            xrBarCode.Module = 1;
            xrBarCode.ShowText = false;
            XRBarCode xrQRCode = new XRBarCode();
            xrQRCode.Name = "KodQR";
            xrQRCode.Symbology = ExtendedXtraReport.GetQRCodeGenerator();
            xrQRCode.Text = Dokument.KodKreskowyGet().ToString();
            xrQRCode.WidthF = 45;
            xrQRCode.HeightF = 45;
            xrQRCode.AutoModule = true;
            xrQRCode.ShowText = false;

            if (WzorzecDokumentu.IsVisible("naglowek", "miejscewystawienia"))
                AddToPanel(GetLabel("naglowek", "miejscewystawienia", Dokument.MiejsceWystawienia), xPan);

            if (WzorzecDokumentu.IsVisible("naglowek", "datawystawienia"))
                AddToPanel(GetLabel("naglowek", "datawystawienia", Dokument.DataWystawienia.ToString(Config.DateFormatDokument)), xPan);

            if (WzorzecDokumentu.IsVisible("naglowek", "datasprzedazy"))
            {
                // typdaty 2 always prints the sale date, and 1, the default, prints it only when
                // it differs from the issue date. Any other value hides it. This comparison uses
                // the full values, time included, while delivery and repayment compare only the
                // date part.
                int typDaty = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='datasprzedazy']/typdaty", 1);
                if (typDaty == 2 || (typDaty == 1 && Dokument.DataWystawienia != Dokument.DataSprzedazy))
                {
                    AddToPanel(GetLabel("naglowek", "datasprzedazy", Dokument.DataSprzedazy.ToString(Config.DateFormatDokument)), xPan);
                }
            }

            if (WzorzecDokumentu.IsVisible("naglowek", "datadostawy") && Dokument.DataDostawy != null)
            {
                int typDaty = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='datadostawy']/typdaty", 1);
                // Same typdaty rule as the sale date, but a delivery on the same day as issue
                // counts as equal whatever the time.
                if (typDaty == 2 || (typDaty == 1 && Dokument.DataWystawienia.Date != Dokument.DataDostawy.Value.Date))
                {
                    AddToPanel(GetLabel("naglowek", "datadostawy", Dokument.DataDostawy.Value.ToString(Config.DateFormatDokument)), xPan);
                }
            }

            // The repayment date prints only if the payment form is marked for repayment and the
            // date is not later than the document's creation date. The typdaty rule then applies
            // to the date part only.
            if (WzorzecDokumentu.IsVisible("naglowek", "datasplaty") && Dokument.DataSplaty != null && Dokument.FormaPlatnosci.CzySplata && Dokument.DataSplaty.Value.Date <= Dokument.DataUtworzenia.Date)
            {
                int typDaty = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='datasplaty']/typdaty", 1);
                if (typDaty == 2 || (typDaty == 1 && Dokument.DataWystawienia.Date != Dokument.DataSplaty.Value.Date))
                {
                    AddToPanel(GetLabel("naglowek", "datasplaty", Dokument.DataSplaty.Value.ToString(Config.DateFormatDokument)), xPan);
                }
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "kodkreskowy"))
            {
                xPan.Controls.Add(xrBarCode);
                // When the barcode is shown, the QR code is shifted to x 180; otherwise it stays
                // at the left edge.
                xrQRCode.LeftF = 180;
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "kodqr"))
            {
                xPan.Controls.Add(xrQRCode);
            }

            //logo
            if (WzorzecDokumentu.IsVisible("naglowek", "logo"))
            {
                // The logo file is looked up by category and file name from the template. If it is
                // not found, no picture box is added and the rest of the header is unaffected.
                string kategoria = WzorzecDokumentu.GetValueDlaPozycji("naglowek", "logo", "kategoria");
                string nazwaPliku = WzorzecDokumentu.GetValueDlaPozycji("naglowek", "logo", "plik");
                Plik plik = Plik.GetPlik(kategoria, nazwaPliku);
                if (plik != null)
                {
                    XRPictureBox imageBox = new XRPictureBox();
                    // Size and position come from the template and default to 150 by 150 at 0,0.
                    // ZoomImage scales the image to fit while keeping its aspect ratio.
                    imageBox.HeightF = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='logo']/wysokosc", 150);
                    imageBox.WidthF = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='logo']/szerokosc", 150);
                    imageBox.LeftF = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='logo']/x", 0);
                    imageBox.TopF = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='logo']/y", 0);
                    imageBox.ImageAlignment = ImageAlignment.MiddleCenter;
                    imageBox.ImageUrl = plik.LocalPath;
                    imageBox.Sizing = ImageSizeMode.ZoomImage;
                    xPan.Controls.Add(imageBox);
                }
            }

            // The dates, codes and logo panel is added before the text lines below, so it is
            // always the top of the header.
            this.ReportHeaderControls.Add(xPan);

            if (Dokument.Anulowany && WzorzecDokumentu.IsVisible("naglowek", "anulowany"))
            {
                // The value is empty, so the cancelled mark's text comes only from the template
                // caption.
                this.ReportHeaderControls.Add(GetLabel("naglowek", "anulowany", ""));
            }

            // Printed only for documents that have a duplicate date, showing the date part in the
            // configured document format.
            if (Dokument.DataDuplikatu != null && WzorzecDokumentu.IsVisible("naglowek", "uwagi_duplikat", true))
                this.ReportHeaderControls.Add(GetLabel("naglowek", "uwagi_duplikat", Dokument.DataDuplikatu.Value.Date.ToString(Config.DateFormatDokument)));

            AddSekcjaNaglowekUwagiNadNumerem();

            if (WzorzecDokumentu.IsVisible("naglowek", "nazwanumer"))
            {
                // typdokumentu 1, the default, prints the type name, for example "Faktura VAT nr
                // FV/1". Value 2 prefers the subtype's print name and falls back to the type name
                // when it is empty. Any other value prints only " nr " and the number.
                int typDokumentu = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='nazwanumer']/typdokumentu", 1);
                switch (typDokumentu)
                {
                    case 1:
                        this.ReportHeaderControls.Add(GetLabel("naglowek", "nazwanumer", String.Format("{0} nr {1}", Dokument.TypDokumentu.Nazwa, Dokument.NumerPelny)));
                        break;
                    case 2:
                        this.ReportHeaderControls.Add(GetLabel("naglowek", "nazwanumer", String.Format("{0} nr {1}", String.IsNullOrEmpty(Dokument.PodtypDokumentu.NazwaNaDokumencie) ? Dokument.TypDokumentu.Nazwa : Dokument.PodtypDokumentu.NazwaNaDokumencie, Dokument.NumerPelny)));
                        break;
                    default:
                        this.ReportHeaderControls.Add(GetLabel("naglowek", "nazwanumer", String.Format(" nr {0}", Dokument.NumerPelny)));
                        break;
                }
            }
            // The subtype line is skipped when the subtype has no name, even if the template shows
            // it.
            if (WzorzecDokumentu.IsVisible("naglowek", "podtyp") && !string.IsNullOrEmpty(Dokument.PodtypDokumentu.Nazwa))
            {
                this.ReportHeaderControls.Add(GetLabel("naglowek", "podtyp", String.Format("{0}", Dokument.PodtypDokumentu.Nazwa)));
            }

            // Hooks around the number and the original/copy caption. Only the last one has content
            // here (the document notes), and a spacer always closes the header.
            AddSekcjaNaglowekUwagiPodNumerem();
            AddSekcjaNaglowekOryginalKopia();
            AddSekcjaNaglowekUwagiPodOryginalKopia();

            this.ReportHeaderControls.Add(GetBreakPanel());
        }

        /// <summary>
        /// Adds the original/copy caption. When both the "oryginal" and "kopia" captions are set, a
        /// calculated field chooses between them by copy number, and the label shows
        /// [OryginalKopia]. Copy 1 shows the original caption, and copies 2, 3 and so on show the
        /// copy caption. Otherwise the fixed "oryginalkopia" caption is used. An empty result or a
        /// hidden entry adds no label.
        /// </summary>
        protected void AddSekcjaNaglowekOryginalKopia()
        {
            string xstringoryginalczykopia = "";
            if (!String.IsNullOrEmpty(WzorzecDokumentu.GetValueDlaPozycji("naglowek", "oryginal", "etykieta"))
                && !String.IsNullOrEmpty(WzorzecDokumentu.GetValueDlaPozycji("naglowek", "kopia", "etykieta")))
            {
                CalculatedField cfOryginalKopia = new CalculatedField();
                cfOryginalKopia.Expression = "IIF([Parameters._PX_Kopia]==1,'"
                    + WzorzecDokumentu.GetValueDlaPozycji("naglowek", "oryginal", "etykieta")
                    + "','" + WzorzecDokumentu.GetValueDlaPozycji("naglowek", "kopia", "etykieta")
                    + "')";
                cfOryginalKopia.Name = "OryginalKopia";
                cfOryginalKopia.FieldType = FieldType.String;
                this.CalculatedFields.Add(cfOryginalKopia);
                // A field reference in brackets, resolved at generation time, so each copy
                // re-evaluates it after PrintThreadFunction changes the parameter.
                xstringoryginalczykopia = "[OryginalKopia]";
            }
            else
            {
                xstringoryginalczykopia = WzorzecDokumentu.GetValueDlaPozycji("naglowek", "oryginalkopia", "etykieta");
            }

            if (!String.IsNullOrEmpty(xstringoryginalczykopia) && WzorzecDokumentu.IsVisible("naglowek", "oryginalkopia"))
            {
                Dictionary<string, object> dictDodatkowe = new Dictionary<string, object>();
                // The "text" entry makes GetLabel use the expression or fixed caption as the
                // entire label text.
                dictDodatkowe.Add("text", xstringoryginalczykopia);
                XRLabel xLabelOryg = GetLabel("naglowek", "oryginalkopia", "", dictDodatkowe);
                this.ReportHeaderControls.Add(xLabelOryg);
            }
        }

        /// <summary>
        /// Empty hook; subclasses add header lines that must appear above the document name and
        /// number.
        /// </summary>
        protected virtual void AddSekcjaNaglowekUwagiNadNumerem()
        {

        }
        /// <summary>
        /// Empty hook; subclasses add header lines directly under the document name and number.
        /// </summary>
        protected virtual void AddSekcjaNaglowekUwagiPodNumerem()
        {

        }

        /// <summary>
        /// By default shows the document's notes under the original/copy caption, only when they
        /// are non-empty and visible in the template.
        /// </summary>
        protected virtual void AddSekcjaNaglowekUwagiPodOryginalKopia()
        {
            if (!string.IsNullOrEmpty(Dokument.Uwagi) && WzorzecDokumentu.IsVisible("naglowek", "uwagi"))
            {
                this.ReportHeaderControls.Add(GetLabel("naglowek", "uwagi", Dokument.Uwagi));
            }
        }

        /// <summary>
        /// Dodaje do nagłówka panel z danymi firmy (sprzedawcy lub wystawcy).
        /// </summary>
        /// <param name="nazwaSekcji"></param>
        protected void SekcjaFirma(string nazwaSekcji)
        {
            // A hidden section adds neither the panel nor its spacer.
            if (!WzorzecDokumentu.IsVisible(nazwaSekcji)) return;

            XRPanel xrPan = null;

            switch (nazwaSekcji)
            {
                case "sprzedawca":
                    xrPan = SekcjaFirmaPanel(nazwaSekcji, "Sprzedawca", Dokument.Sprzedawca);
                    break;
                case "wystawca":
                    // When the issuer is the seller, no second identical panel is printed.
                    if (Dokument.IdWystawcy == Dokument.IdSprzedawcy) return;
                    xrPan = SekcjaFirmaPanel(nazwaSekcji, "Wystawca", Dokument.Wystawca);
                    break;
            }

            // Any other section name leaves the panel null and adds nothing.
            if (xrPan != null)
            {
                this.ReportHeaderControls.Add(xrPan);
                this.ReportHeaderControls.Add(GetBreakPanel());
            }
        }

        /// <summary>
        /// Fills a company panel from the template's entries in template order. An entry without a
        /// name prints its fixed content. Named entries that are hidden, that have an empty value,
        /// or whose name has no case are skipped, so no caption is printed without a value. Cashier
        /// and workstation come from the document rather than from the company data.
        /// </summary>
        protected XRPanel SekcjaFirmaPanel(string sekcjaName, string panelName, DaneFirmy dane)
        {
            XRPanel xrPanel = GetSekcjaPanel(sekcjaName, panelName);
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.GetPozycje(sekcjaName))
            {
                // Unnamed entries skip the visibility check and are always added; GetLabel then
                // applies the entry's own visibility.
                if (posNode.Attributes["name"] == null)
                {//Pozycja bez name
                    AddToPanel(GetLabel(posNode, DokumentWzorzec.GetTresc(posNode, "")), xrPanel);
                    continue;
                }

                if (!DokumentWzorzec.IsVisible(posNode, false)) continue;
                switch (posNode.Attributes["name"].Value)
                {
                    case "etykieta":
                        AddToPanel(GetLabel(posNode, ""), xrPanel);
                        break;
                    case "nazwa":
                        if (string.IsNullOrEmpty(dane.Nazwa)) break;
                        AddToPanel(GetLabel(posNode, dane.Nazwa), xrPanel);
                        break;
                    case "adres":
                        if (string.IsNullOrEmpty(dane.AdresZNumerem)) break;
                        AddToPanel(GetLabel(posNode, dane.AdresZNumerem), xrPanel);
                        break;
                    case "kodmiejscowosc":
                        // The two parts are concatenated before the empty check, so the line
                        // prints when either part is present. A missing postcode gives " City"
                        // with a leading space.
                        if (string.IsNullOrEmpty(dane.KodPocztowy + dane.Miejscowosc)) break;
                        AddToPanel(GetLabel(posNode, string.Format("{0} {1}", dane.KodPocztowy, dane.Miejscowosc)), xrPanel);
                        break;
                    case "nip":
                        if (string.IsNullOrEmpty(dane.NIP)) break;
                        AddToPanel(GetLabel(posNode, dane.NIP), xrPanel);
                        break;
                    case "regon":
                        if (string.IsNullOrEmpty(dane.Regon)) break;
                        AddToPanel(GetLabel(posNode, dane.Regon), xrPanel);
                        break;
                    case "rachunek1":
                        if (string.IsNullOrEmpty(dane.Rachunek)) break;
                        AddToPanel(GetLabel(posNode, dane.Rachunek), xrPanel);
                        break;
                    case "rachunek2":
                        if (string.IsNullOrEmpty(dane.Rachunek2)) break;
                        AddToPanel(GetLabel(posNode, dane.Rachunek2), xrPanel);
                        break;
                    case "rachunek3":
                        if (string.IsNullOrEmpty(dane.Rachunek3)) break;
                        AddToPanel(GetLabel(posNode, dane.Rachunek3), xrPanel);
                        break;
                    case "telefon":
                        if (string.IsNullOrEmpty(dane.Telefon)) break;
                        AddToPanel(GetLabel(posNode, dane.Telefon), xrPanel);
                        break;
                    case "telefon2":
                        if (string.IsNullOrEmpty(dane.Telefon2)) break;
                        AddToPanel(GetLabel(posNode, dane.Telefon2), xrPanel);
                        break;
                    case "fax":
                        if (string.IsNullOrEmpty(dane.Fax)) break;
                        AddToPanel(GetLabel(posNode, dane.Fax), xrPanel);
                        break;
                    case "email":
                        if (string.IsNullOrEmpty(dane.Email)) break;
                        AddToPanel(GetLabel(posNode, dane.Email), xrPanel);
                        break;
                    case "www":
                        if (string.IsNullOrEmpty(dane.WWW)) break;
                        AddToPanel(GetLabel(posNode, dane.WWW), xrPanel);
                        break;
                    case "oddzial_nazwa":
                        if (string.IsNullOrEmpty(dane.OddzialNazwa)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialNazwa), xrPanel);
                        break;
                    case "oddzial_adres":
                        if (string.IsNullOrEmpty(dane.OddzialAdres)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialAdres), xrPanel);
                        break;
                    case "oddzial_kodmiejscowosc":
                        if (string.IsNullOrEmpty(dane.OddzialKodPocztowy + dane.OddzialMiejscowosc)) break;
                        AddToPanel(GetLabel(posNode, string.Format("{0} {1}", dane.OddzialKodPocztowy, dane.OddzialMiejscowosc)), xrPanel);
                        break;
                    case "oddzial_telefon":
                        if (string.IsNullOrEmpty(dane.OddzialTelefon)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialTelefon), xrPanel);
                        break;
                    case "oddzial_telefon2":
                        if (string.IsNullOrEmpty(dane.OddzialTelefon2)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialTelefon2), xrPanel);
                        break;
                    case "oddzial_fax":
                        if (string.IsNullOrEmpty(dane.OddzialFax)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialFax), xrPanel);
                        break;
                    case "oddzial_email":
                        if (string.IsNullOrEmpty(dane.OddzialEmail)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialEmail), xrPanel);
                        break;
                    case "oddzial_www":
                        if (string.IsNullOrEmpty(dane.OddzialWWW)) break;
                        AddToPanel(GetLabel(posNode, dane.OddzialWWW), xrPanel);
                        break;
                    case "string1":
                        // Extra fields are read with the "pl" language key.
                        if (string.IsNullOrEmpty(dane.PolaDodatkowe.getString("string1", "pl"))) break;
                        AddToPanel(GetLabel(posNode, dane.PolaDodatkowe.getString("string1", "pl")), xrPanel);
                        break;
                    case "string2":
                        if (string.IsNullOrEmpty(dane.PolaDodatkowe.getString("string2", "pl"))) break;
                        AddToPanel(GetLabel(posNode, dane.PolaDodatkowe.getString("string2", "pl")), xrPanel);
                        break;
                    case "string3":
                        if (string.IsNullOrEmpty(dane.PolaDodatkowe.getString("string3", "pl"))) break;
                        AddToPanel(GetLabel(posNode, dane.PolaDodatkowe.getString("string3", "pl")), xrPanel);
                        break;
                    case "kasjer":
                        // Cashier name from the document's employee, not from the company data
                        // passed in.
                        if (string.IsNullOrEmpty(Dokument.Pracownik.ImieNazwisko)) break;
                        AddToPanel(GetLabel(posNode, Dokument.Pracownik.ImieNazwisko), xrPanel);
                        break;
                    case "stanowisko":
                        if (string.IsNullOrEmpty(Dokument.Stanowisko.Nazwa)) break;
                        AddToPanel(GetLabel(posNode, Dokument.Stanowisko.Nazwa), xrPanel);
                        break;
                }
            }
            #endregion
            return xrPanel;
        }

        /// <summary>
        /// Dodaje do nagłówka panel z danymi kontrahenta, odbiorcy lub płatnika.
        /// </summary>
        /// <param name="nazwaSekcji"></param>
        protected void SekcjaKontrahent(string nazwaSekcji)
        {
            // Each party needs a visible section and an assigned record. A null party or Id 0 adds
            // nothing.
            if (!WzorzecDokumentu.IsVisible(nazwaSekcji)) return;

            XRPanel xrPan = null;

            switch (nazwaSekcji)
            {
                case "kontrahent":
                    if (Dokument.Kontrahent == null || Dokument.Kontrahent.Id == 0) return;
                    xrPan = SekcjaKontrahentPanel("kontrahent", "Kontrahent", Dokument.Kontrahent);
                    break;
                case "odbiorca":
                    if (Dokument.Odbiorca == null || Dokument.Odbiorca.Id == 0) return;
                    xrPan = SekcjaKontrahentPanel("odbiorca", "Odbiorca", Dokument.Odbiorca);
                    break;
                case "platnik":
                    if (Dokument.Platnik == null || Dokument.Platnik.Id == 0) return;
                    xrPan = SekcjaKontrahentPanel("platnik", "Platnik", Dokument.Platnik);
                    break;
            }

            if (xrPan != null)
            {
                this.ReportHeaderControls.Add(xrPan);
                this.ReportHeaderControls.Add(GetBreakPanel());
            }
        }


        /// <summary>
        /// Fills a party panel using the same entry rules as the company panel. "numer" and "id"
        /// both print the record Id. The correspondence entries print only when the party has a
        /// correspondence address. koresp_kraj depends only on whether the second country's name is
        /// empty.
        /// </summary>
        public XRPanel SekcjaKontrahentPanel(string sekcjaName, string panelName, Kontrahent kontrahent)
        {
            XRPanel xrPanel = GetSekcjaPanel(sekcjaName, panelName);
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.GetPozycje(sekcjaName))
            {
                if (posNode.Attributes["name"] == null)
                {//Pozycja bez name
                    AddToPanel(GetLabel(posNode, DokumentWzorzec.GetTresc(posNode, "")), xrPanel);
                    continue;
                }

                if (!DokumentWzorzec.IsVisible(posNode, false)) continue;
                switch (posNode.Attributes["name"].Value)
                {
                    case "etykieta":
                        AddToPanel(GetLabel(posNode, ""), xrPanel);
                        break;
                    case "numer":
                    case "id":
                        AddToPanel(GetLabel(posNode, kontrahent.Id.ToString()), xrPanel);
                        break;
                    case "idzewnetrzne":
                        if (string.IsNullOrEmpty(kontrahent.IdZewnetrzne)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.IdZewnetrzne), xrPanel);
                        break;
                    case "symbol":
                        if (string.IsNullOrEmpty(kontrahent.Symbol)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Symbol), xrPanel);
                        break;
                    case "nazwa":
                        if (string.IsNullOrEmpty(kontrahent.Nazwa)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Nazwa), xrPanel);
                        break;
                    case "adres":
                        if (string.IsNullOrEmpty(kontrahent.Adres)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Adres), xrPanel);
                        break;
                    case "kodmiejscowosc":
                        // The line prints when either the postcode or the city is non-empty.
                        if (string.IsNullOrEmpty(kontrahent.Kod + kontrahent.Miejscowosc)) break;
                        AddToPanel(GetLabel(posNode, string.Format("{0} {1}", kontrahent.Kod, kontrahent.Miejscowosc)), xrPanel);
                        break;
                    case "nip":
                        if (string.IsNullOrEmpty(kontrahent.Nip)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Nip), xrPanel);
                        break;
                    case "pesel":
                        if (string.IsNullOrEmpty(kontrahent.Pesel)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Pesel), xrPanel);
                        break;
                    case "kraj":
                        if (string.IsNullOrEmpty(kontrahent.Kraj.Nazwa)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Kraj.Nazwa), xrPanel);
                        break;
                    case "koresp_etykieta":
                        // The correspondence caption appears only for parties with a
                        // correspondence address; it carries no value.
                        if (!kontrahent.AdresKorespondencyjny) break;
                        AddToPanel(GetLabel(posNode, ""), xrPanel);
                        break;
                    case "koresp_nazwa":
                        if (!kontrahent.AdresKorespondencyjny || string.IsNullOrEmpty(kontrahent.Nazwa2)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Nazwa2), xrPanel);
                        break;
                    case "koresp_adres":
                        if (!kontrahent.AdresKorespondencyjny || string.IsNullOrEmpty(kontrahent.Adres2)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Adres2), xrPanel);
                        break;
                    case "koresp_kodmiejscowosc":
                        if (!kontrahent.AdresKorespondencyjny || string.IsNullOrEmpty(kontrahent.Kod2 + kontrahent.Miejscowosc2)) break;
                        AddToPanel(GetLabel(posNode, string.Format("{0} {1}", kontrahent.Kod2, kontrahent.Miejscowosc2)), xrPanel);
                        break;
                    case "koresp_kraj":
                        if (string.IsNullOrEmpty(kontrahent.Kraj2.Nazwa)) break;
                        AddToPanel(GetLabel(posNode, kontrahent.Kraj2.Nazwa), xrPanel);
                        break;
                }
            }
            #endregion
            return xrPanel;
        }

        /// <summary>
        /// Prints the delivery address panel. The caller has already checked for null; this method
        /// also requires a visible section and a non-zero Id.
        /// </summary>
        protected void SekcjaAdresDostawy()
        {
            if (!WzorzecDokumentu.IsVisible("adresdostawy")) return;
            if (Dokument.AdresDostawy.Id == 0) return;
            XRPanel xrPanel = GetSekcjaPanel("adresdostawy", "adresdostawy");
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.GetPozycje("adresdostawy"))
            {
                if (posNode.Attributes["name"] == null)
                {//Pozycja bez name
                    AddToPanel(GetLabel(posNode, DokumentWzorzec.GetTresc(posNode, "")), xrPanel);
                    continue;
                }

                if (!DokumentWzorzec.IsVisible(posNode, false)) continue;
                switch (posNode.Attributes["name"].Value)
                {
                    case "etykieta":
                        AddToPanel(GetLabel(posNode, ""), xrPanel);
                        break;
                    case "imie":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Imie)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.Imie), xrPanel);
                        break;
                    case "nazwisko":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Nazwisko)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.Nazwisko), xrPanel);
                        break;
                    case "imienazwisko":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.ImieNazwisko)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.ImieNazwisko), xrPanel);
                        break;
                    case "nazwafirmy":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.NazwaFirmy)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.NazwaFirmy), xrPanel);
                        break;
                    case "adres":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Adres)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.Adres), xrPanel);
                        break;
                    case "kodmiejscowosc":
                        // Only the city is checked here, so a postcode without a city prints
                        // nothing, unlike the firm and party panels.
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Miejscowosc)) break;
                        AddToPanel(GetLabel(posNode, string.Format("{0} {1}", Dokument.AdresDostawy.KodPocztowy, Dokument.AdresDostawy.Miejscowosc)), xrPanel);
                        break;
                    case "kraj":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Kraj.Nazwa)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.Kraj.Nazwa), xrPanel);
                        break;
                    case "telefon":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Telefon)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.Telefon), xrPanel);
                        break;
                    case "email":
                        if (string.IsNullOrEmpty(Dokument.AdresDostawy.Email)) break;
                        AddToPanel(GetLabel(posNode, Dokument.AdresDostawy.Email), xrPanel);
                        break;
                }
            }
            #endregion
            this.ReportHeaderControls.Add(xrPanel);
            this.ReportHeaderControls.Add(GetBreakPanel());
        }

        /// <summary>
        /// Prints the workstation's warehouse only when the section is visible and the warehouse Id
        /// is non-zero. Subclasses can override it to print a different warehouse.
        /// </summary>
        protected virtual void SekcjaMagazyny()
        {
            if (!WzorzecDokumentu.IsVisible("magazyn") || Dokument.Stanowisko.Magazyn.Id == 0) return;
            SekcjaMagazyn("Magazyn", Dokument.Stanowisko.Magazyn.Nazwa);
        }
        /// <summary>
        /// The etykieta argument is both the panel name and the value of the caption label.
        /// </summary>
        protected virtual void SekcjaMagazyn(string etykieta, string nazwa)
        {
            XRPanel xrPanel = GetSekcjaPanel("magazyn", etykieta);
            if (WzorzecDokumentu.IsVisible("magazyn", "etykieta"))
            {
                AddToPanel(GetLabel("magazyn", "etykieta", etykieta), xrPanel);
            }
            if (WzorzecDokumentu.IsVisible("magazyn", "nazwa"))
            {
                AddToPanel(GetLabel("magazyn", "nazwa", nazwa), xrPanel);
            }

            this.ReportHeaderControls.Add(xrPanel);
            this.ReportHeaderControls.Add(GetBreakPanel());
        }

        protected void SekcjaPlatnosc()
        {
            // Documents without a payment form, Id 0, get no payment panel.
            if (!WzorzecDokumentu.IsVisible("platnosc") || Dokument.IdFormyPlatnosci == 0) return;
            XRPanel xrPanel = SekcjaPlatnoscPanel("Platnosc");
            this.ReportHeaderControls.Add(xrPanel);
            this.ReportHeaderControls.Add(GetBreakPanel());
        }

        /// <summary>
        /// Public so other reports can reuse the payment panel. The "forma" entry always prints,
        /// even when the name is empty; only the description is checked for emptiness.
        /// </summary>
        public XRPanel SekcjaPlatnoscPanel(string panelName)
        {
            XRPanel xrPanel = GetSekcjaPanel("platnosc", panelName);
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.GetPozycje("platnosc"))
            {
                if (posNode.Attributes["name"] == null)
                {//Pozycja bez name
                    AddToPanel(GetLabel(posNode, DokumentWzorzec.GetTresc(posNode, "")), xrPanel);
                    continue;
                }

                if (!DokumentWzorzec.IsVisible(posNode, false)) continue;
                switch (posNode.Attributes["name"].Value)
                {
                    case "etykieta":
                        AddToPanel(GetLabel(posNode, ""), xrPanel);
                        break;
                    case "forma":
                        AddToPanel(GetLabel(posNode, Dokument.FormaPlatnosci.NazwaNaDokumencie), xrPanel);
                        break;
                    case "forma_opis":
                        if (string.IsNullOrEmpty(Dokument.FormaPlatnosci.UwagiNaDokumencie)) break;
                        AddToPanel(GetLabel(posNode, Dokument.FormaPlatnosci.UwagiNaDokumencie), xrPanel);
                        break;
                    case "termin":
                        {
                            if (Dokument.TerminPlatnosci == null) break;
                            // A template format is written in PHP date syntax and converted with
                            // FromPHPtoCSharp. Without one, the configured document date format is
                            // used.
                            string format = DokumentWzorzec.GetFormat(posNode);
                            if (string.IsNullOrEmpty(format))
                            {
                                format = AlraRel.iKSORIS.Config.DateFormatDokument;
                            }
                            else
                            {
                                format = format.FromPHPtoCSharp();
                            }
                            AddToPanel(GetLabel(posNode, Dokument.TerminPlatnosci.Value.ToString(format)), xrPanel);
                            break;
                        }
                }
            }
            #endregion
            return xrPanel;
        }

        /// <summary>
        /// Prints the amount due, its caption and the amount in words. The words use the absolute
        /// value: zloty in words from the whole part, then the grosze as a number over 100. 1234.56
        /// gives words for 1234, " złotych ", "56/100 ". 0.05 gives "5/100", and -12.30 gives words
        /// for 12 with "30/100", so the sign appears only on the numeric line.
        /// </summary>
        protected void SekcjaDoZaplaty()
        {
            if (!WzorzecDokumentu.IsVisible("dozaplaty")) return;
            XRPanel xrPanel = GetSekcjaPanel("dozaplaty", "DoZaplaty");

            decimal doZaplaty = Dokument.WartoscBrutto;

            StringBuilder sl = new StringBuilder();
            // The cast to long truncates, so only the whole-zloty part is spelled out.
            sl.Append(SlownieZlotych.ToWords((long)Math.Abs(doZaplaty)));
            sl.Append(" złotych ");
            // (0.56) × 100 = 56, cast to int, truncating any further digits.
            sl.Append((int)((Math.Abs(doZaplaty) - Math.Floor(Math.Abs(doZaplaty))) * 100));
            sl.Append("/100 ");

            if (WzorzecDokumentu.IsVisible("dozaplaty", "etykieta"))
            {
                AddToPanel(GetLabel("dozaplaty", "etykieta", ""), xrPanel);
            }

            string etykiettaDoZaplaty;
            // Correction-type documents use a return caption, "Do zwrotu: " unless the payment
            // form sets its own; all other documents use "Do zapłaty: " or the form's own text.
            if (Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_FAKTURA_KORYGUJACA
                || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KBB
                || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KOREKTA_PARAGONU
                || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KWZ
                || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KRV
                || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KWZ
                || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KOREKTA_NOTY_KSIEGOWEJ)
            {
                if (string.IsNullOrEmpty(Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Zwrot))
                {
                    etykiettaDoZaplaty = "Do zwrotu: ";
                }
                else
                {
                    etykiettaDoZaplaty = Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Zwrot;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Sprzedaz))
                {
                    etykiettaDoZaplaty = "Do zapłaty: ";
                }
                else
                {
                    etykiettaDoZaplaty = Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Sprzedaz;
                }
            }
            if (WzorzecDokumentu.IsVisible("dozaplaty", "dozaplaty"))
            {
                // Caption and amount in the configured money format, for example "Do zapłaty: "
                // followed by the formatted gross value.
                AddToPanel(GetLabel("dozaplaty", "dozaplaty", string.Format("{0}{1}", etykiettaDoZaplaty, doZaplaty.ToString(Config.MoneyFormat))), xrPanel);
            }

            if (WzorzecDokumentu.IsVisible("dozaplaty", "slownie"))
            {
                AddToPanel(GetLabel("dozaplaty", "slownie", sl.ToString()), xrPanel);
            }

            this.ReportFooterControls.Add(xrPanel);
            this.ReportFooterControls.Add(GetBreakPanel());

        }
        /// <summary>
        /// Element odpowiada za pokazanie podsumowania kwot w podziale na stawki Vat
        /// </summary>
        protected void SekcjaPozycjeVat()
        {
            // A hidden section adds neither the subreport nor its spacer.
            if (!WzorzecDokumentu.IsVisible("pozycjevat")) return;

            // The subreport receives this report, the document and the template, so it can share
            // styles and template settings.
            Dokument_StawkiVatPodsumowanie xRVatReport = new Dokument_StawkiVatPodsumowanie(this, Dokument, WzorzecDokumentu);
            XRSubreport xrVatSubreport = new XRSubreport();
            xrVatSubreport.ReportSource = xRVatReport;
            xrVatSubreport.WidthF = xrVatSubreport.ReportSource.PageWidth;
            // Right-aligned: with a usable width of 650 and a subreport 400 wide, LeftF is 250.
            // TopF is replaced later by GenerateControls.
            xrVatSubreport.LeftF = PageUsableWidth - xrVatSubreport.WidthF;
            xrVatSubreport.TopF = 0;
            this.ReportFooterControls.Add(xrVatSubreport);
            this.ReportFooterControls.Add(GetBreakPanel());
        }

        /// <summary>
        /// Przy dodawaniu nowej linii w dokumencie sekcji trzeba uzupełnić: ExtendedXtraReport.GetSectionsEnabled na wszystkie dokumenty
        /// </summary>
        protected void SekcjaDodatkoweLiniePrzedPodpisami()
        {
            // Each entry under this template section becomes a multiline label whose text is the
            // entry's content. Every entry needs a name attribute, because its Value is read
            // without a null check. The panel and spacer are added only when the panel ends up
            // with controls.
            if (!WzorzecDokumentu.IsVisible("dodatkowe_linie_przed_podpisami")) return;
            XRPanel xrPanel = GetSekcjaPanel("dodatkowe_linie_przed_podpisami", "dodatkowe_linie_przed_podpisami");
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.Wzorzec.SelectNodes("/wzorzec/sekcja[@name='dodatkowe_linie_przed_podpisami']/pozycja"))
            {
                XRLabel xLabel = new XRLabel();
                xLabel = GetMultilineLabel("dodatkowe_linie_przed_podpisami", posNode.Attributes["name"].Value, WzorzecDokumentu.GetTresc("dodatkowe_linie_przed_podpisami", posNode.Attributes["name"].Value, ""));
                AddToPanel(xLabel, xrPanel);
            }
            #endregion
            if (xrPanel.Controls.Count > 0)
            {
                this.ReportFooterControls.Add(xrPanel);
                this.ReportFooterControls.Add(GetBreakPanel());
            }
        }
        protected void SekcjaPodpisy()
        {
            if (!WzorzecDokumentu.IsVisible("podpisy")) return;
            XRPanel xrPanel = GetSekcjaPanel("podpisy", "Podpisy");
            // Panel is 70 high and the 40-high table sits at its bottom: TopF = 70 − 40 = 30,
            // which leaves 30 units of space to sign in.
            xrPanel.HeightF = 70;
            XRTable tPodpisy = new XRTable();
            tPodpisy.Name = "ReportFooterPodpisy";
            // Rows and cells are built between BeginInit and EndInit, so the table lays out once
            // with all its content.
            tPodpisy.BeginInit();
            tPodpisy.WidthF = PageUsableWidth;
            tPodpisy.HeightF = 40;
            tPodpisy.TopF = xrPanel.HeightF - tPodpisy.HeightF;
            
            XRTableCell xrcPodpisWystawcy = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "wystawca"))
            {
                xrcPodpisWystawcy.Text = "......................................................................................";
            }
            // Each side gets half the width. A hidden side keeps an empty cell, so the visible
            // side stays in its half instead of spreading across the table.
            xrcPodpisWystawcy.WidthF = tPodpisy.WidthF / 2;
            xrcPodpisWystawcy.TextAlignment = TextAlignment.MiddleCenter;
            XRTableCell xrcPodpisOdbiorcy = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "odbiorca"))
            {
                xrcPodpisOdbiorcy.Text = "......................................................................................";
            }
            xrcPodpisOdbiorcy.WidthF = tPodpisy.WidthF / 2;
            xrcPodpisOdbiorcy.TextAlignment = TextAlignment.MiddleCenter;

            XRTableCell xrcNazwisko = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "wystawca"))
            {
                // The uzywaj_symbolu attribute chooses between the employee's symbol and full name
                // under the issuer's line.
                if (WzorzecDokumentu.GetBoolAttr("podpisy", "wystawca", "uzywaj_symbolu"))
                {
                    xrcNazwisko.Text = Dokument.Pracownik.Symbol;
                }
                else
                {
                    xrcNazwisko.Text = Dokument.Pracownik.ImieNazwisko;
                }
            }
            xrcNazwisko.TextAlignment = TextAlignment.MiddleCenter;
            xrcNazwisko.Font = new Font(DEFAULTFONT.FontFamily, 8);


            XRTableCell xrcZnakOdbiorcy = new XRTableCell();
            if (WzorzecDokumentu.IsVisible("podpisy", "odbiorca"))
            {
                // The recipient caption comes from the template, with the built-in wording as the
                // default.
                xrcZnakOdbiorcy.Text = WzorzecDokumentu.GetEtykieta("podpisy", "odbiorca", "Podpis osoby upoważnionej do odbioru dokumentu");
            }
            xrcZnakOdbiorcy.TextAlignment = TextAlignment.MiddleCenter;
            xrcZnakOdbiorcy.Font = new Font(DEFAULTFONT.FontFamily, 8);

            XRTableRow xrrLinia = new XRTableRow();
            xrrLinia.Cells.Add(xrcPodpisWystawcy);
            xrrLinia.Cells.Add(xrcPodpisOdbiorcy);
            XRTableRow xrrEtykiety = new XRTableRow();
            xrrEtykiety.Cells.Add(xrcNazwisko);
            xrrEtykiety.Cells.Add(xrcZnakOdbiorcy);

            tPodpisy.Rows.Add(xrrLinia);
            tPodpisy.Rows.Add(xrrEtykiety);
            tPodpisy.EndInit();
            xrPanel.Controls.Add(tPodpisy);
            this.ReportFooterControls.Add(xrPanel);
            this.ReportFooterControls.Add(GetBreakPanel());
        }

        protected void SekcjaDodatkoweLiniePrzedUwagami()
        {
            // Same entry handling as the lines before the signatures, placed before the notes
            // section.
            if (!WzorzecDokumentu.IsVisible("dodatkowe_linie_przed_uwagami")) return;
            XRPanel xrPanel = GetSekcjaPanel("dodatkowe_linie_przed_uwagami", "dodatkowe_linie_przed_uwagami");
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.Wzorzec.SelectNodes("/wzorzec/sekcja[@name='dodatkowe_linie_przed_uwagami']/pozycja"))
            {
                XRLabel xLabel = new XRLabel();
                xLabel = GetMultilineLabel("dodatkowe_linie_przed_uwagami", posNode.Attributes["name"].Value, WzorzecDokumentu.GetTresc("dodatkowe_linie_przed_uwagami", posNode.Attributes["name"].Value, ""));
                AddToPanel(xLabel, xrPanel);
            }
            #endregion
            if (xrPanel.Controls.Count > 0)
            {
                this.ReportFooterControls.Add(xrPanel);
                this.ReportFooterControls.Add(GetBreakPanel());
            }
        }

        protected void SekcjaUwagi()
        {
            // Collects the document comment and the return-type note. The panel is added only when
            // at least one of them was added.
            if (!WzorzecDokumentu.IsVisible("uwagi")) return;
            XRPanel xrPanel = GetSekcjaPanel("uwagi", "Uwagi");

            if (WzorzecDokumentu.IsVisible("uwagi", "komentarz", true) && Dokument.Komentarz.Length > 0)
            {
                XRLabel xLabel = new XRLabel();
                // The comment is prefixed "Uwagi:" with no space, so comment "ABC" prints as
                // "Uwagi:ABC" after any template caption.
                xLabel = GetLabel("uwagi", "komentarz", string.Format("Uwagi:{0}", Dokument.Komentarz));
                // Forced visible because GetLabel computes visibility with a false default, while
                // the check above uses true.
                xLabel.Visible = true;
                AddToPanel(xLabel, xrPanel);
            }
            // The return-type note appears only for documents that have a return type with a
            // positive Id.
            if (Dokument.TypZwrotu.Id > 0 && WzorzecDokumentu.IsVisible("uwagi", "typzwrotu"))
            {
                AddToPanel(GetLabel("uwagi", "typzwrotu", Dokument.TypZwrotu.UwagiNaDokumencie), xrPanel);
            }

            if (xrPanel.Controls.Count > 0)
            {
                this.ReportFooterControls.Add(xrPanel);
                this.ReportFooterControls.Add(GetBreakPanel());
            }
        }

        protected void SekcjaDodatkoweLiniePrzedSpecyfikacja()
        {
            // Same entry handling as the other extra-line sections, placed just before the ticket
            // specification.
            if (!WzorzecDokumentu.IsVisible("dodatkowe_linie_przed_specyfikacja")) return;
            XRPanel xrPanel = GetSekcjaPanel("dodatkowe_linie_przed_specyfikacja", "dodatkowe_linie_przed_specyfikacja");
            #region create
            foreach (XmlNode posNode in WzorzecDokumentu.Wzorzec.SelectNodes("/wzorzec/sekcja[@name='dodatkowe_linie_przed_specyfikacja']/pozycja"))
            {
                XRLabel xLabel = new XRLabel();
                xLabel = GetMultilineLabel("dodatkowe_linie_przed_specyfikacja", posNode.Attributes["name"].Value, WzorzecDokumentu.GetTresc("dodatkowe_linie_przed_specyfikacja", posNode.Attributes["name"].Value, ""));
                AddToPanel(xLabel, xrPanel);
            }
            #endregion
            if (xrPanel.Controls.Count > 0)
            {
                this.ReportFooterControls.Add(xrPanel);
                this.ReportFooterControls.Add(GetBreakPanel());
            }
        }

        protected void SekcjaSpecyfikacjaBiletow()
        {
            // Adds the ticket specification subreport at full usable width when the template shows
            // it; its vertical position is set by GenerateControls.
            if (!WzorzecDokumentu.IsVisible("specyfikacjabiletow")) return;

            XRSubreport xrSpecyfikacjaRaport = new XRSubreport();
            xrSpecyfikacjaRaport.ReportSource = new Dokument_SpecyfikacjaBiletow(Dokument);
            xrSpecyfikacjaRaport.WidthF = PageUsableWidth;
            xrSpecyfikacjaRaport.LeftF = 0;
            xrSpecyfikacjaRaport.TopF = 80;

            this.ReportFooterControls.Add(xrSpecyfikacjaRaport);
            this.ReportFooterControls.Add(GetBreakPanel());
        }

        #endregion

        #endregion

        #region bands

        /// <summary>
        /// Sets up the repeating group header. RepeatEveryPage reprints its contents on every page
        /// the group spans. Subclasses may override this to change the band's height or grouping.
        /// </summary>
        protected virtual void GenerateBaseGroupHeader()
        {
            GroupHeaderBand.RepeatEveryPage = true;
            GroupHeaderBand.HeightF = 40;
            this.Bands.Add(GroupHeaderBand);
            GroupField gf = new GroupField("1");
            GroupHeaderBand.GroupFields.Add(gf);
            GroupHeaderBand.Level = 1;
        }

        /// <summary>
        /// The group footer prints once, after the group's last row, and is 50 high unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual void GenerateBaseGroupFooter()
        {
            GroupFooterBand.RepeatEveryPage = false;
            GroupFooterBand.HeightF = 50;
            this.Bands.Add(GroupFooterBand);
            GroupFooterBand.Level = 1;
        }

        /// <summary>
        /// Builds the page footer: the configured footer text, the license line, and the document
        /// name and number with page placeholders. The label spans the page width minus both
        /// margins. The panel takes the label's current height. The placeholders are filled per
        /// page by the PrintOnPage handler.
        /// </summary>
        protected virtual void AddPageFooterStopkaPanel()
        {
            XRPanel xPan = new XRPanel();
            xPan.Name = "Stopka";
            xPan.HeightF = 0;
            xPan.WidthF = PageUsableWidth;
            xPan.Borders = BorderSide.Top;

            // Replaced on each call so the PrintOnPage handler always reads the text built last.
            _StopkaStringBuilder = new StringBuilder();

            _StopkaStringBuilder.AppendLine(Config.STOPKA_DOKUMENTOW);
            _StopkaStringBuilder.AppendLine(string.Format("Licencja dla : {0}", DaneFirmy.Aktualne.Firma.LicencjaDla));
            // Uses the subtype's print name when it is set, otherwise the type name, the same rule
            // as typdokumentu 2 in the header.
            _StopkaStringBuilder.Append(string.Format("{0} {1} - Strona ?PageNumber z ?PageCount ", String.IsNullOrEmpty(Dokument.PodtypDokumentu.NazwaNaDokumencie) ? Dokument.TypDokumentu.Nazwa : Dokument.PodtypDokumentu.NazwaNaDokumencie, Dokument.NumerPelny));
            XRLabel xrTresc = new XRLabel();
            xrTresc.Name = "BasicStopka";
            xrTresc.Multiline = true;
            xrTresc.Font = new Font(DEFAULTFONT.FontFamily, 8);
            xrTresc.TextAlignment = TextAlignment.MiddleCenter;
            xrTresc.WidthF = this.PageWidth - this.Margins.Left - this.Margins.Right;
            xrTresc.Text = _StopkaStringBuilder.ToString();
            xrTresc.PrintOnPage += _XR_StopkaText_PrintOnPage;
            xPan.HeightF = xrTresc.HeightF;
            xPan.Controls.Add(xrTresc);


            this.PageFooterControls.Add(xPan);
        }

        /// <summary>
        /// Holds the footer text with its raw placeholders. It is shared with the handler, which
        /// needs the untouched template on every page, not the text already substituted into the
        /// label.
        /// </summary>
        private StringBuilder _StopkaStringBuilder = new StringBuilder();
        /// <summary>
        /// Runs for each page the footer label prints on. e.PageIndex is zero-based, so the first
        /// of three pages becomes "Strona 1 z 3". The source text is re-read each time, so every
        /// page starts from the original placeholders.
        /// </summary>
        private void _XR_StopkaText_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            string count = _StopkaStringBuilder.ToString();
            count = count.Replace("?PageNumber", (e.PageIndex + 1).ToString());
            count = count.Replace("?PageCount", e.PageCount.ToString());
            ((XRLabel)sender).Text = count;
        }

        #endregion
    }
}
