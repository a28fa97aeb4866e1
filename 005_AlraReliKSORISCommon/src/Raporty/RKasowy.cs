/*
 * Builds a cash-register report: the caller sets a date range, an optional filter (one cashier, a
 * workstation or a list of cashiers) and a documents flag, then calls GenerateRaport.
 * GenerateRaport sets the report title and header parameters, then appends sub-reports as
 * sub-bands of the detail band, and the order of the SubBands.Add calls is the print order. Each
 * sub-report is constructed with this RKasowy instance. Labels come from the Translations entries
 * registered in the constructor, and TranslationItem turns each entry into its display text.
 */
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Task = System.Threading.Tasks.Task;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Holds the filter the caller chooses and turns it into a stack of sub-reports. The properties
    /// must be set before GenerateRaport runs, because that method reads them to pick the title,
    /// the header lines and which sections to include.
    /// </summary>
    public class RKasowy : RBase, ITranslatedReport
    {
        #region Properties

        /// <summary>
        /// Start of the reporting range. When it equals DataDo exactly, GenerateRaport titles the
        /// report as daily and shows a single date instead of a range.
        /// </summary>
        private DateTime _DataOd;
        public DateTime DataOd
        {
            get
            {
                return this._DataOd;
            }
            set
            {
                this._DataOd = value;
            }
        }

        /// <summary>
        /// End of the reporting range. It is compared with DataOd by full DateTime equality, so the
        /// time part matters as well as the date.
        /// </summary>
        private DateTime _DataDo;
        public DateTime DataDo
        {
            get
            {
                return this._DataDo;
            }
            set
            {
                this._DataDo = value;
            }
        }

        /// <summary>
        /// A single cashier. When set, it wins over Stanowisko and Kasjerzy in the header. It is
        /// also the only case in which the voucher section is added, and it is required for the
        /// cash KP/KW section.
        /// </summary>
        private Pracownik _Kasjer;
        public Pracownik Kasjer
        {
            get
            {
                return this._Kasjer;
            }
            set
            {
                this._Kasjer = value;
            }
        }

        /// <summary>
        /// A list of cashiers. It appears in the header only when both Kasjer and Stanowisko are
        /// null. Names are joined with a bare comma, so "A" and "B" print as "A,B".
        /// </summary>
        private List<Pracownik> _Kasjerzy;
        public List<Pracownik> Kasjerzy
        {
            get
            {
                return this._Kasjerzy;
            }
            set
            {
                this._Kasjerzy = value;
            }
        }

        /// <summary>
        /// When true, the document-list section is appended as the last sub-band; when false it is
        /// left out.
        /// </summary>
        private bool _DocumentyDolacz;
        public bool DocumentyDolacz
        {
            get
            {
                return this._DocumentyDolacz;
            }
            set
            {
                this._DocumentyDolacz = value;
            }
        }

        /// <summary>
        /// A workstation. When it is null or its Id is 0, both return sections (receipts and
        /// invoices) are included; any other Id leaves them out. It appears in the header only when
        /// Kasjer is null.
        /// </summary>
        private Stanowisko _Stanowisko;
        public Stanowisko Stanowisko
        {
            get
            {
                return this._Stanowisko;
            }
            set
            {
                this._Stanowisko = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Registers every label the report uses, keyed by its Polish default text. GenerateRaport
        /// looks entries up by these exact keys, so renaming a key here means renaming every lookup
        /// too. ToTranslate holds a brace-wrapped token, and Default is the text used until a
        /// translation is filled in.
        /// </summary>
        public RKasowy() : base()
        {
            this.Translations.Add("Raport dobowy", new TranslationItem { Default = "Raport dobowy", ToTranslate = "{raport_dobowy}" });
            this.Translations.Add("Data", new TranslationItem { Default = "Data", ToTranslate = "{data}" });
            this.Translations.Add("Raport okresowy", new TranslationItem { Default = "Raport okresowy", ToTranslate = "{raport_okresowy}" });
            this.Translations.Add("Okres", new TranslationItem { Default = "Okres", ToTranslate = "{okres}" });
            this.Translations.Add("Kasjer", new TranslationItem { Default = "Kasjer", ToTranslate = "{kasjer}" });
            this.Translations.Add("Stanowisko", new TranslationItem { Default = "Stanowisko", ToTranslate = "{stanowisko}" });
            this.Translations.Add("Kasjerzy", new TranslationItem { Default = "Kasjerzy", ToTranslate = "{kasjerzy}" });
            this.Translations.Add("RAZEM", new TranslationItem { Default = "RAZEM", ToTranslate = "{^razem}" });
            this.Translations.Add("Rozliczenie z dnia", new TranslationItem { Default = "Rozliczenie z dnia", ToTranslate = "{rozliczenie_z_dnia}" });
            this.Translations.Add("Stan poprzedni", new TranslationItem { Default = "Stan poprzedni", ToTranslate = "{stan_poprzedni}" });
            this.Translations.Add("Przychód", new TranslationItem { Default = "Przychód", ToTranslate = "{przychod}" });
            this.Translations.Add("Rozchód", new TranslationItem { Default = "Rozchód", ToTranslate = "{rozchod}" });
            this.Translations.Add("Stan końcowy", new TranslationItem { Default = "Stan końcowy", ToTranslate = "{stan_koncowy}" });
            this.Translations.Add("Stan fiskalny", new TranslationItem { Default = "Stan fiskalny", ToTranslate = "{stan_fiskalny}" });
            this.Translations.Add("Rozliczenie gotówki", new TranslationItem { Default = "Rozliczenie gotówki", ToTranslate = "{rozliczenie_gotowki}" });
            this.Translations.Add("Brak kasy w podanym okresie", new TranslationItem { Default = "Brak kasy w podanym okresie", ToTranslate = "{brak_kasy_w_podanym_okresie}" });
            this.Translations.Add("Struktura sprzedaży", new TranslationItem { Default = "Struktura sprzedaży", ToTranslate = "{struktura_sprzedazy}" });
            this.Translations.Add("Brak sprzedaży w podanym okresie", new TranslationItem { Default = "Brak sprzedaży w podanym okresie", ToTranslate = "{brak_sprzedazy_w_podanym_okresie}" });
            this.Translations.Add("Bilety", new TranslationItem { Default = "Bilety", ToTranslate = "{bilety}" });
            this.Translations.Add("Towary", new TranslationItem { Default = "Towary", ToTranslate = "{towary}" });
            this.Translations.Add("Vouchery", new TranslationItem { Default = "Vouchery", ToTranslate = "{vouchery}" });
            this.Translations.Add("Karnety", new TranslationItem { Default = "Karnety", ToTranslate = "{karnety}" });
            this.Translations.Add("Abonamenty", new TranslationItem { Default = "Abonamenty", ToTranslate = "{abonamenty}" });
            this.Translations.Add("Sprzedaż", new TranslationItem { Default = "Sprzedaż", ToTranslate = "{sprzedaz}" });
            this.Translations.Add("Zwroty", new TranslationItem { Default = "Zwroty", ToTranslate = "{zwroty}" });
            this.Translations.Add("Sposoby płatności", new TranslationItem { Default = "Sposoby płatności", ToTranslate = "{sposoby_platnosci}" });
            this.Translations.Add("Dokumenty kasowe", new TranslationItem { Default = "Dokumenty kasowe", ToTranslate = "{dokumenty_kasowe}" });
            this.Translations.Add("Brak dokumentów kasowych", new TranslationItem { Default = "Brak dokumentów kasowych", ToTranslate = "{brak_dokumentow_kasowych}" });
            this.Translations.Add("Data wystawienia", new TranslationItem { Default = "Data wystawienia", ToTranslate = "{data_wystawienia}" });
            this.Translations.Add("Nazwa", new TranslationItem { Default = "Nazwa", ToTranslate = "{nazwa}" });
            this.Translations.Add("Typ", new TranslationItem { Default = "Typ", ToTranslate = "{typ}" });
            this.Translations.Add("Numer", new TranslationItem { Default = "Numer", ToTranslate = "{numer}" });
            this.Translations.Add("Kwota", new TranslationItem { Default = "Kwota", ToTranslate = "{kwota}" });
            this.Translations.Add("Kontrahent", new TranslationItem { Default = "Kontrahent", ToTranslate = "{kontrahent}" });
            this.Translations.Add("Brak KP/KW", new TranslationItem { Default = "Brak KP/KW", ToTranslate = "{brak_kp_kw}" });
            this.Translations.Add("Numer dokumentu", new TranslationItem { Default = "Numer dokumentu", ToTranslate = "{numer_dokumentu}" });
            this.Translations.Add("Data dokumentu", new TranslationItem { Default = "Data dokumentu", ToTranslate = "{data_dokumentu}" });
            this.Translations.Add("Forma płatności", new TranslationItem { Default = "Forma płatności", ToTranslate = "{forma_platnosci}" });
            this.Translations.Add("Szczegółowe zestawienie KP/KW", new TranslationItem { Default = "Szczegółowe zestawienie KP/KW", ToTranslate = "{szczegolowe_zestawienie_kp_kw}" });
            this.Translations.Add("Lp.", new TranslationItem { Default = "Lp.", ToTranslate = "{lp}" });
            this.Translations.Add("Treść", new TranslationItem { Default = "Treść", ToTranslate = "{tresc}" });
            this.Translations.Add("Liczba", new TranslationItem { Default = "Liczba", ToTranslate = "{liczba}" });
            this.Translations.Add("Zwroty z paragonów", new TranslationItem { Default = "Zwroty z paragonów", ToTranslate = "{zwroty_z_paragonow}" });
            this.Translations.Add("Brak zwrotów", new TranslationItem { Default = "Brak zwrotów", ToTranslate = "{brak_zwrotow}" });
            this.Translations.Add("Numer oryginału", new TranslationItem { Default = "Numer oryginału", ToTranslate = "{numer_oryginalu}" });
            this.Translations.Add("Numer zwrotu", new TranslationItem { Default = "Numer zwrotu", ToTranslate = "{numer_zwrotu}" });
            this.Translations.Add("Data i godzina zwrotu", new TranslationItem { Default = "Data i godzina zwrotu", ToTranslate = "{data_i_godzina_zwrotu}" });
            this.Translations.Add("Bilans", new TranslationItem { Default = "Bilans", ToTranslate = "{bilans}" });
            this.Translations.Add("Ilość", new TranslationItem { Default = "Ilość", ToTranslate = "{ilosc}" });
            this.Translations.Add("Wartość", new TranslationItem { Default = "Wartość", ToTranslate = "{wartosc}" });
            this.Translations.Add("Zwroty z faktur", new TranslationItem { Default = "Zwroty z faktur", ToTranslate = "{zwroty_z_faktur}" });
            this.Translations.Add("Korekta", new TranslationItem { Default = "Korekta", ToTranslate = "{korekta}" });
            this.Translations.Add("Brutto", new TranslationItem { Default = "Brutto", ToTranslate = "{brutto}" });
            this.Translations.Add("Netto", new TranslationItem { Default = "Netto", ToTranslate = "{netto}" });
            this.Translations.Add("Vat", new TranslationItem { Default = "Vat", ToTranslate = "{vat}" });
            this.Translations.Add("Brak", new TranslationItem { Default = "Brak", ToTranslate = "{brak}" });
            this.Translations.Add("Seria", new TranslationItem { Default = "Seria", ToTranslate = "{seria}" });
            this.Translations.Add("Sprzedane", new TranslationItem { Default = "Sprzedane", ToTranslate = "{sprzedane}" });
            this.Translations.Add("Zwrócone", new TranslationItem { Default = "Zwrócone", ToTranslate = "{zwrocone}" });
            this.Translations.Add("Zrealizowane", new TranslationItem { Default = "Zrealizowane", ToTranslate = "{zrealizowane}" });
            this.Translations.Add("Skorygowane", new TranslationItem { Default = "Skorygowane", ToTranslate = "{skorygowane}" });
            this.Translations.Add("Dokumenty", new TranslationItem { Default = "Dokumenty", ToTranslate = "{dokumenty}" });
            this.Translations.Add("Brak dokumentów", new TranslationItem { Default = "Brak dokumentów", ToTranslate = "{brak_dokumentow}" });
            this.Translations.Add("Godz.", new TranslationItem { Default = "Godz.", ToTranslate = "{godz}" });
            this.Translations.Add("Płatność", new TranslationItem { Default = "Płatność", ToTranslate = "{platnosc}" });
            this.Translations.Add("SUMA", new TranslationItem { Default = "SUMA", ToTranslate = "{^suma}" });
        }

        #endregion

        #region Metody

        /// <summary>
        /// Order matters: the base call runs first, then the title and header parameters, then the
        /// sections. Unconditional sections come first, followed by those gated on visibility,
        /// configuration, workstation, cashier and the documents flag.
        /// </summary>
        public override void GenerateRaport()
        {
            // Runs before this method touches pNazwaRaportu, _ParametryRaportu or _DetailBand, so
            // the entries added below come after whatever the base prepares.
            base.GenerateRaport();

            // DateTime == compares ticks, not calendar days. The same day at 00:00 and at 23:59
            // counts as unequal and produces the periodic title with a range, while two identical
            // values produce the daily title with one date.
            if (this.DataOd == this.DataDo)
            {
                this.pNazwaRaportu.Value = this.Translations["Raport dobowy"].ToString();
                // The header key is the label's display text (translated, or the default when no
                // translation is set), and the value is the date formatted with
                // Config.DateFormatDokument.
                this._ParametryRaportu.Add(this.Translations["Data"].ToString(), this.DataOd.ToString(Config.DateFormatDokument));
            }
            else
            {
                this.pNazwaRaportu.Value = this.Translations["Raport okresowy"].ToString();
                // For a range, both ends use the same format and are joined as "start - end".
                this._ParametryRaportu.Add(this.Translations["Okres"].ToString(), $"{this.DataOd.ToString(Config.DateFormatDokument)} - {this.DataDo.ToString(Config.DateFormatDokument)}");
            }
            // An if/else-if chain, so at most one filter line is added. The priority is cashier,
            // then workstation, then cashier list, and with all three null no filter line appears.
            if (this.Kasjer != null)
            {
                this._ParametryRaportu.Add(this.Translations["Kasjer"].ToString(), this.Kasjer.ImieNazwisko);
            }
            else if (this.Stanowisko != null)
            {
                this._ParametryRaportu.Add(this.Translations["Stanowisko"].ToString(), this.Stanowisko.Nazwa);
            }
            else if (this.Kasjerzy != null)
            {
                // An empty list still adds the header entry, with an empty string as its value.
                this._ParametryRaportu.Add(this.Translations["Kasjerzy"].ToString(), string.Join(",", this.Kasjerzy.Select(k => k.ImieNazwisko)));
            }

            // Each section follows the same pattern: an XRSubreport whose source is a section
            // report built with this instance, placed in its own SubBand created 1 unit high.
            // KeepTogether asks XtraReports to keep the band's content on one page where it fits.
            XRSubreport subRozliczenieZDnia = new XRSubreport
            {
                ReportSource = new RKasowy_Kasy(this)
            };
            var sbKasy = new SubBand
            {
                HeightF = 1f,
                KeepTogether = true
            };
            sbKasy.Controls.Add(subRozliczenieZDnia);
            // Adding to SubBands here fixes this section's position; sections added later print
            // after it.
            this._DetailBand.SubBands.Add(sbKasy);

            XRSubreport subStrukturaSprzedazy = new XRSubreport
            {
                ReportSource = new RKasowy_StrukturaSprzedazy2(this)
            };
            var sbStrukturaSprzedazy = new SubBand
            {
                HeightF = 1f,
                KeepTogether = true
            };
            sbStrukturaSprzedazy.Controls.Add(subStrukturaSprzedazy);
            this._DetailBand.SubBands.Add(sbStrukturaSprzedazy);

            XRSubreport subSposoby_Platnosci = new XRSubreport
            {
                ReportSource = new RKasowy_SposobyPlatnosci(this)
            };
            var sbSposobyPlatnosci = new SubBand
            {
                HeightF = 1f,
                KeepTogether = true
            };
            sbSposobyPlatnosci.Controls.Add(subSposoby_Platnosci);
            this._DetailBand.SubBands.Add(sbSposobyPlatnosci);

            XRSubreport subDokumentyKasowe = new XRSubreport
            {
                ReportSource = new RKasowy_DokumentyKasowe(this)
            };
            var sbDokumentyKasowe = new SubBand
            {
                HeightF = 1f,
                KeepTogether = true
            };
            sbDokumentyKasowe.Controls.Add(subDokumentyKasowe);
            this._DetailBand.SubBands.Add(sbDokumentyKasowe);

            XRSubreport subKPKW = new XRSubreport
            {
                ReportSource = new RKasowy_KPKW(this)
            };
            var sbKPKW = new SubBand
            {
                HeightF = 1f,
                KeepTogether = true
            };
            sbKPKW.Controls.Add(subKPKW);
            // Unlike the four sections above, the KP/KW band is added only when subKPKW.Visible is
            // true at this point. Otherwise the band is built but never attached.
            if(subKPKW.Visible)
            {
                this._DetailBand.SubBands.Add(sbKPKW);
            }

            // Needs both the Config.Kasowy_Zestawienie_KP switch and a single cashier. A
            // workstation or a cashier-list filter alone never adds this section.
            if (Config.Kasowy_Zestawienie_KP && this.Kasjer != null)
            {
                XRSubreport subGotowkaKPKW = new XRSubreport
                {
                    ReportSource = new RKasowy_GotowkaKPKW(this)
                };
                var sbGotowkaKPKW = new SubBand
                {
                    HeightF = 1f,
                    KeepTogether = true
                };
                sbGotowkaKPKW.Controls.Add(subGotowkaKPKW);
                this._DetailBand.SubBands.Add(sbGotowkaKPKW);
            }

            // A workstation with Id 0 is treated the same as no workstation, so both return
            // sections also appear when an Id-0 placeholder is passed.
            if (this.Stanowisko == null || this.Stanowisko.Id == 0)
            {
                XRSubreport subZwrotyZParagonow = new XRSubreport
                {
                    ReportSource = new RKasowy_ZwrotyZParagonow(this)
                };
                var sbZwrotyZParagonow = new SubBand
                {
                    HeightF = 1f,
                    KeepTogether = true
                };
                sbZwrotyZParagonow.Controls.Add(subZwrotyZParagonow);
                this._DetailBand.SubBands.Add(sbZwrotyZParagonow);
            }

            // Same condition as the receipt-returns block, so the two return sections are always
            // included or left out together.
            if (this.Stanowisko == null || this.Stanowisko.Id == 0)
            {
                XRSubreport subZwrotyZFaktur = new XRSubreport
                {
                    ReportSource = new RKasowy_ZwrotyZFaktur(this)
                };
                // This band and the two after it leave KeepTogether at its default, unlike the
                // bands above.
                var sbZwrotyZFaktur = new SubBand
                {
                    HeightF = 1f
                };
                sbZwrotyZFaktur.Controls.Add(subZwrotyZFaktur);
                this._DetailBand.SubBands.Add(sbZwrotyZFaktur);
            }

            // The voucher section depends only on Kasjer, not on the workstation or the date
            // range.
            if (this.Kasjer != null)
            {
                XRSubreport subVouchery = new XRSubreport
                {
                    ReportSource = new RKasowy_Vouchery(this)
                };
                var sbVouchery = new SubBand
                {
                    HeightF = 1f
                };
                sbVouchery.Controls.Add(subVouchery);
                this._DetailBand.SubBands.Add(sbVouchery);
            }

            // The document list is the last band added, so when included it always prints after
            // every other section.
            if (this.DocumentyDolacz)
            {
                XRSubreport subDokumenty = new XRSubreport
                {
                    ReportSource = new RKasowy_Dokumenty(this)
                };
                var sbDokumenty = new SubBand
                {
                    HeightF = 1f
                };
                sbDokumenty.Controls.Add(subDokumenty);
                this._DetailBand.SubBands.Add(sbDokumenty);
            }
        }

        #endregion
    }

    /// <summary>
    /// A translatable label: Default is the fallback text, ToTranslate is the lookup token and
    /// Translated is the resolved text once something sets it.
    /// </summary>
    public class TranslationItem
    {
        public string Default { get; set; }
        public string ToTranslate { get; set; }
        public string Translated { get; set; }
        public object[] Parameters { get; set; }

        /// <summary>
        /// Falls back to Default when Translated is null or empty. Default "Kasjer" with Translated
        /// null or "" gives "Kasjer", and a non-empty Translated is returned as is.
        /// </summary>
        public string Value
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Translated))
                    return this.Translated;

                return this.Default;
            }
        }

        /// <summary>
        /// Returns Value, which is why GenerateRaport can call ToString() on a Translations entry
        /// to get display text directly.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
