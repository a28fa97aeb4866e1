/*
 * Builds line-printer output for a business document by walking an XML layout template
 * (DokumentWzorzec) and adding LPDocument lines section by section. The static CreateDokument
 * factory picks a subclass from the document type. DokumentPrintFull then prints one or more
 * passes, each building a fresh LPDocument through CreateDocument, which stores the printer and
 * runs StandardPanelsGenerate. That method calls the Sekcja* builders in a fixed top-to-bottom
 * order, gated by the template's visibility settings and by protected flag dictionaries that
 * subclasses can change. Most sections build their text with GetLabel, and the printer stored by
 * CreateDocument supplies the width for separator and signature lines.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.Tools.Extensions;
using AlraRel.iKSORIS.Common.Dokumenty;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter
{
    /// <summary>
    /// The factory falls back to this class for document types it does not map to a subclass.
    /// Subclasses change the layout by overriding the virtual hooks and section methods, or by
    /// changing the flag dictionaries.
    /// </summary>
    public class DokumentLP
    {
        private Dokument _Dokument;
        private DokumentWzorzec _WzorzecDokumentu;
        /// <summary>
        /// CreateDocument sets this before any section runs. GetSeparatorLine and SekcjaPodpisy
        /// read the line width from it, so calling them outside a CreateDocument run dereferences
        /// null unless a previous run already set it.
        /// </summary>
        protected ILinePrinter _CurrentPrinter;
        protected Dokument Dokument { get { return _Dokument; } set { _Dokument = value; } }
        public DokumentWzorzec WzorzecDokumentu { get { return _WzorzecDokumentu; } set { _WzorzecDokumentu = value; } }
        /// <summary>
        /// DokumentPrintFull sets this before each pass, and AddSekcjaNaglowekOryginalKopia reads
        /// it to choose between the original and the copy label.
        /// </summary>
        public bool IsKopia { get; set; }

        /// <summary>
        /// StandardPanelsGenerate and SekcjaNaglowek read these flags through the indexer. If a
        /// subclass removes a key instead of setting it to false, that read throws
        /// KeyNotFoundException. "Kontrahent" gates the three party panels and the delivery address
        /// together.
        /// </summary>
        protected Dictionary<string, bool> ReportHeaderElements = new Dictionary<string, bool>()
        {
            { "Kontrahent", true },
            { "FormaPlatnosci", true },
            { "OryginalKopia", true }
        };

        /// <summary>
        /// PodsumowanieStawekVAT starts as false, so the VAT rate summary only appears when a
        /// subclass switches it on. DoZaplatyPanel, DodatkoweLiniePrzedPodpisami and Podpisy gate
        /// those footer sections in that order.
        /// </summary>
        protected Dictionary<string, bool> ReportFooterElements = new Dictionary<string, bool>()
        {
            { "PodsumowanieStawekVAT", false },
            { "DoZaplatyPanel", true },
            { "Podpisy", true },
            { "Komentarz", true },
            { "SpecyfikacjaBiletow", false },
            { "DodatkoweLiniePrzedPodpisami",true}
        };
        protected Dictionary<string, bool> PageFooterElements = new Dictionary<string, bool>()
        {
            { "Stopka", true }
        };

        /// <summary>
        /// Only stores both references. Nothing is checked here, so a null document or template
        /// first fails when a section reads it.
        /// </summary>
        public DokumentLP(Dokument dokument, DokumentWzorzec wzorzec)
        {
            Dokument = dokument;
            WzorzecDokumentu = wzorzec;
        }

        /// <summary>
        /// Maps Dokument.IdTypuDokumentu to a printout subclass and passes both arguments through
        /// unchanged. Some cases also look at the subtype, the correction type or the company's VAT
        /// status, and any unmapped type gets a plain DokumentLP. The result is never null.
        /// </summary>
        public static DokumentLP CreateDokument(Dokument dokument, DokumentWzorzec wzorzec)
        {
            DokumentLP dok = null;
            switch (dokument.IdTypuDokumentu)
            {
                case Config.TYP_DOKUMENTU_PARAGON:
                    // A receipt whose subtype is PARAGON_BEZPLATNY gets its own layout. Every
                    // other receipt subtype uses DokumentLP_Paragon.
                    if (dokument.IdPodtypuDokumentu == (int)DokumentyPodtypEnum.PARAGON_BEZPLATNY)
                        dok = new Rodzaje.DokumentLP_ParagonBezplatny(dokument, wzorzec);
                    else dok = new Rodzaje.DokumentLP_Paragon(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_SPRZEDAZ:
                    // The VAT status comes from the global DaneFirmy.Aktualne, not from the
                    // document. The same sale document is printed as a VAT invoice when the
                    // company is a VAT payer and as a Rachunek when it is not.
                    if (DaneFirmy.Aktualne.PlatnikVat)
                        dok = new Rodzaje.DokumentLP_FakturaVAT(dokument, wzorzec);
                    else dok = new Rodzaje.DokumentLP_Rachunek(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_KOREKTA:
                    // The correction type is checked first. A correction of type
                    // ID_TYP_KOREKTY_AKTUALNE_WRTOSCI always gets the data-correction layout,
                    // whatever the VAT status. Only the remaining corrections split on PlatnikVat.
                    if (dokument.TypKorekty == Dokument.ID_TYP_KOREKTY_AKTUALNE_WRTOSCI)
                        dok = new Rodzaje.DokumentLP_FakturaKorygujacaDane(dokument, wzorzec);
                    else if (DaneFirmy.Aktualne.PlatnikVat)
                        dok = new Rodzaje.DokumentLP_FakturaKorygujaca(dokument, wzorzec);
                    else dok = new Rodzaje.DokumentLP_RachunekKorekta(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_ZAMOWIENIE:
                    dok = new Rodzaje.DokumentLP_Zamowienie(dokument, wzorzec);
                    break;
                // Both stock document directions here, and TYP_DOKUMENTU_SPRZEDAZ_IMPREZY further
                // down, share the DokumentLP_WZPZ layout.
                case Config.TYP_DOKUMENTU_WIELOSTANOWISKODOK_P:
                    dok = new Rodzaje.DokumentLP_WZPZ(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_WIELOSTANOWISKODOK_W:
                    dok = new Rodzaje.DokumentLP_WZPZ(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_WPLATAWYPLATA_WYPLATA:
                case Config.TYP_DOKUMENTU_WPLATAWYPLATA_WPLATA:
                    dok = new Rodzaje.DokumentLP_WplataWyplata(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_ZB:
                    dok = new Rodzaje.DokumentLP_ZB(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_REJESTRZURNALOWY:
                    dok = new Rodzaje.DokumentLP_RV(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_KOREKTAREJESTRZURNALOWY:
                    dok = new Rodzaje.DokumentLP_KRV(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_KOREKTAPARAGONU:
                    dok = new Rodzaje.DokumentLP_KorektaParagonu(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_KWZ:
                    dok = new Rodzaje.DokumentLP_KWZ(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_DEKLARACJA_DAROWIZY:
                    dok = new Rodzaje.DokumentLP_DeklaracjaDarowizny(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_OBROT_SRODKOW_PIENIEZNYCH:
                    dok = new Rodzaje.DokumentLP_ObrotSrodkowPienieznych(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_RACHUNEK:
                    dok = new Rodzaje.DokumentLP_Rachunek(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_SPRZEDAZ_IMPREZY:
                    dok = new Rodzaje.DokumentLP_WZPZ(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_NOTA_KSIEGOWA:
                    dok = new Rodzaje.DokumentLP_NotaKsiegowa(dokument, wzorzec);
                    break;
                case Config.TYP_DOKUMENTU_KOREKTA_NOTY:
                    dok = new Rodzaje.DokumentLP_KorektaNoty(dokument, wzorzec);
                    break;
                default:
                    dok = new DokumentLP(dokument, wzorzec);
                    break;
            }
            return dok;
        }

        /// <summary>
        /// Prints ilosc passes and returns true only if every attempted print returned true. When
        /// ilosc is zero or negative the loop does not run, nothing is printed, and the method
        /// returns true.
        /// </summary>
        public bool DokumentPrintFull(ILinePrinter printer, int ilosc, bool TylkoKopie)
        {
            bool ok = true;
            for (int i = 1; i <= ilosc; i++)
            {
                // The first pass is the original unless TylkoKopie is true. Later passes are
                // always marked as copies. When TylkoKopie is true, every pass is printed with
                // IsKopia true.
                if (i > 1 || TylkoKopie)
                    IsKopia = true;
                else
                    IsKopia = false;
                // A new LPDocument is built on every pass because IsKopia has just changed, and
                // the header's original/copy line depends on it.
                LPDocument doc = CreateDocument(printer);
                // && short-circuits, so once one print returns false, later passes still build
                // their documents but PrintLPDocument is no longer called for them. With ilosc 3
                // and the second print failing, only two print calls are made and the result is
                // false.
                ok = ok && printer.PrintLPDocument(doc);
            }
            return ok;
        }

        /// <summary>
        /// Stores the printer before any section runs, because separator and signature lines size
        /// themselves from its width. It then lets the subclass hook add leading lines and
        /// generates the standard sections into one new document.
        /// </summary>
        protected LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();

            // Runs before StandardPanelsGenerate, so any lines a subclass adds here appear above
            // the header. The base hook adds nothing.
            BeforeStandardPanelsAdded(doc);
            StandardPanelsGenerate(doc);

            return doc;
        }

        protected virtual void BeforeStandardPanelsAdded(LPDocument doc) { }
        /// <summary>
        /// The call order fixes the printed order: header, seller and issuer, parties, delivery
        /// address, warehouse, payment, items, VAT summary, amount due, extra lines and signatures,
        /// extra lines, remarks, extra lines, then barcode and QR code. Each section also checks
        /// its own template visibility, so a set flag alone does not force output.
        /// </summary>
        protected virtual void StandardPanelsGenerate(LPDocument doc)
        {
            SekcjaNaglowek(doc);

            SekcjaFirma(doc, "sprzedawca");
            SekcjaFirma(doc, "wystawca");

            if (ReportHeaderElements["Kontrahent"])
            {
                SekcjaKontrahent(doc, "kontrahent");
                SekcjaKontrahent(doc, "odbiorca");
                SekcjaKontrahent(doc, "platnik");
            }

            // The delivery address needs both a non-null AdresDostawy and the "Kontrahent" flag.
            // SekcjaAdresDostawy dereferences AdresDostawy without its own null check, so this
            // guard has to stay outside it.
            if (Dokument.AdresDostawy != null)
            {
                if (ReportHeaderElements["Kontrahent"]) SekcjaAdresDostawy(doc);
            }

            SekcjaMagazyn(doc);
            if (ReportHeaderElements["FormaPlatnosci"]) SekcjaPlatnosc(doc);

            SekcjaPozycje(doc);
            if (ReportFooterElements["PodsumowanieStawekVAT"]) SekcjaPozycjeVat(doc);

            if (ReportFooterElements["DoZaplatyPanel"]) SekcjaDoZaplaty(doc);
            if (ReportFooterElements["DodatkoweLiniePrzedPodpisami"]) SekcjaDodatkoweLiniePrzedPodpisami(doc);
            if (ReportFooterElements["Podpisy"]) SekcjaPodpisy(doc);

            SekcjaDodatkoweLiniePrzedUwagami(doc);
            SekcjaUwagi(doc);
            SekcjaDodatkoweLiniePrzedSpecyfikacja(doc);
            // The barcode and the QR code both encode the same KodKreskowyGet value. Only the line
            // type differs, and with both items visible, both lines are printed one after the
            // other.
            if (WzorzecDokumentu.IsVisible("naglowek", "kodkreskowy"))
            {
                LPLine lpl = doc.AddSimpleLine(Dokument.KodKreskowyGet().ToString());
                lpl.Type = LPLineType.Barcode;
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "kodqr"))
            {
                LPLine lpl = doc.AddSimpleLine(Dokument.KodKreskowyGet().ToString());
                lpl.Type = LPLineType.QrCode;
            }
        }

        /// <summary>
        /// Builds the header in this order: title, test-mode marker, hook under the number,
        /// original/copy line, subtype, place and dates, cancelled and duplicate notes, the two
        /// remaining hooks, and a closing blank line. The title goes into doc.Title rather than
        /// into a line.
        /// </summary>
        protected virtual void SekcjaNaglowek(LPDocument doc)
        {
            if (WzorzecDokumentu.IsVisible("naglowek", "nazwanumer"))
            {
                // Reads typdokumentu from the template, with 1 passed as the default. Mode 1 gives
                // label + "Faktura nr 12/2024" built from the type name. Mode 2 uses the subtype's
                // NazwaNaDokumencie when it is non-empty and otherwise falls back to the type
                // name. Any other value drops the name and gives label + " nr 12/2024".
                switch (WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='nazwanumer']/typdokumentu", 1))
                {
                    case 1:
                        doc.Title = WzorzecDokumentu.GetEtykieta("naglowek", "nazwanumer", "") + String.Format("{0} nr {1}", Dokument.TypDokumentu.Nazwa, Dokument.NumerPelny);
                        break;
                    case 2:
                        doc.Title = WzorzecDokumentu.GetEtykieta("naglowek", "nazwanumer", "") + String.Format("{0} nr {1}", (String.IsNullOrEmpty(Dokument.PodtypDokumentu.NazwaNaDokumencie) ? Dokument.TypDokumentu.Nazwa : Dokument.PodtypDokumentu.NazwaNaDokumencie), Dokument.NumerPelny);
                        break;
                    default:
                        doc.Title = WzorzecDokumentu.GetEtykieta("naglowek", "nazwanumer", "") + String.Format(" nr {0}", Dokument.NumerPelny);
                        break;
                }
            }

            // In test mode every printout gets a centred marker line directly under the title,
            // whatever the template says.
            if (Config.TRYB_TESTOWY)
            {
                LPLinePart part = new LPLinePart { Value = "DOKUMENT TESTOWY", Align = LPAlignment.Center };
                doc.AddSimpleLine(part);
            }

            AddSekcjaNaglowekUwagiPodNumerem(doc);

            // A subclass can turn off the original/copy line through this flag. Even when the flag
            // is true, the template item "oryginalkopia" must also be visible.
            if (ReportHeaderElements["OryginalKopia"])
            {
                AddSekcjaNaglowekOryginalKopia(doc);
            }

            // Printed only when the template shows it and the subtype has a non-empty Nazwa. The
            // line is the template label directly followed by that name.
            if (WzorzecDokumentu.IsVisible("naglowek", "podtyp") && !String.IsNullOrEmpty(Dokument.PodtypDokumentu.Nazwa))
            {
                LPLinePart part = new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "podtyp", "") + String.Format("{0}", Dokument.PodtypDokumentu.Nazwa), Align = LPAlignment.Center };
                doc.AddSimpleLine(part);
            }

            if (WzorzecDokumentu.IsVisible("naglowek", "miejscewystawienia"))
            {
                doc.AddSimpleLine(new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "miejscewystawienia", "") },
                    new LPLinePart { Value = Dokument.MiejsceWystawienia, Align = LPAlignment.Right });
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "datawystawienia"))
            {
                doc.AddSimpleLine(new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "datawystawienia", "") },
                    new LPLinePart { Value = Dokument.DataWystawienia.ToString(Config.DateFormatDokument), Align = LPAlignment.Right });
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "datasprzedazy"))
            {
                // typdaty 2 always prints the sale date, and 1 (the default passed) prints it only
                // when it differs from the issue date. Any other value never prints it.
                int typ = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='datasprzedazy']/typdaty", 1);
                // This check compares the whole DateTime values, time of day included, while the
                // delivery and repayment checks below compare only the .Date parts.
                if (typ == 2 || (typ == 1 && Dokument.DataWystawienia != Dokument.DataSprzedazy))
                {
                    doc.AddSimpleLine(new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "datasprzedazy", "") },
                        new LPLinePart { Value = Dokument.DataSprzedazy.ToString(Config.DateFormatDokument), Align = LPAlignment.Right });
                }
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "datadostawy"))
            {
                if (Dokument.DataDostawy != null)
                {
                    int typ = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='datadostawy']/typdaty", 1);
                    // Same typdaty rule as the sale date, compared by calendar day. With typdaty
                    // 1, an issue date of 10 March and a delivery date of 12 March prints the
                    // line, while the same day twice does not.
                    if (typ == 2 || (typ == 1 && Dokument.DataWystawienia.Date != Dokument.DataDostawy.Value.Date))
                    {
                        doc.AddSimpleLine(new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "datadostawy", "") },
                        new LPLinePart { Value = Dokument.DataDostawy.Value.ToString(Config.DateFormatDokument), Align = LPAlignment.Right });
                    }
                }
            }
            if (WzorzecDokumentu.IsVisible("naglowek", "datasplaty"))
            {
                // The repayment date is shown only if it is set, the payment form has CzySplata,
                // and the date is not later than the document's creation day. After that, typdaty
                // decides in the same way as for the other dates.
                if (Dokument.DataSplaty != null && Dokument.FormaPlatnosci.CzySplata && Dokument.DataSplaty.Value.Date <= Dokument.DataUtworzenia.Date)
                {
                    int typ = WzorzecDokumentu.GetIntVal("/wzorzec/sekcja[@name='naglowek']/pozycja[@name='datasplaty']/typdaty", 1);
                    if (typ == 2 || (typ == 1 && Dokument.DataWystawienia.Date != Dokument.DataSplaty.Value.Date))
                    {
                        doc.AddSimpleLine(new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "datasplaty", "") },
                        new LPLinePart { Value = Dokument.DataSplaty.Value.ToString(Config.DateFormatDokument), Align = LPAlignment.Right });
                    }
                }
            }
            if (Dokument.Anulowany && WzorzecDokumentu.IsVisible("naglowek", "anulowany"))
            {
                LPLinePart part = new LPLinePart { Value = WzorzecDokumentu.GetEtykieta("naglowek", "anulowany", ""), Align = LPAlignment.Center };
                doc.AddSimpleLine(part);
            }
            // A set DataDuplikatu adds a centred line with the template label followed by the
            // duplicate's date in the document date format.
            if (Dokument.DataDuplikatu != null && WzorzecDokumentu.IsVisible("naglowek", "uwagi_duplikat", true))
            {
                LPLinePart part = new LPLinePart { Value = GetLabel("naglowek", "uwagi_duplikat", ((DateTime)Dokument.DataDuplikatu).Date.ToString(Config.DateFormatDokument)), Align = LPAlignment.Center };
                doc.AddSimpleLine(part);
            }

            // Both hooks run after the dates and status lines. The base hook for the first adds
            // nothing, and the base hook for the second prints the document's remarks.
            AddSekcjaNaglowekUwagiNadNumerem(doc);
            AddSekcjaNaglowekUwagiPodOryginalKopia(doc);

            // The blank line separates the header from the company sections that
            // StandardPanelsGenerate adds next.
            doc.AddEmptyLine();
        }

        protected virtual void AddSekcjaNaglowekUwagiNadNumerem(LPDocument doc)
        {
        }

        protected virtual void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
        }

        /// <summary>
        /// If the template defines non-empty labels for both "oryginal" and "kopia", one of them is
        /// chosen by IsKopia. Otherwise the single "oryginalkopia" label is printed on every pass,
        /// whether it is the original or a copy.
        /// </summary>
        protected void AddSekcjaNaglowekOryginalKopia(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("naglowek", "oryginalkopia"))
                return;
            if (WzorzecDokumentu.GetValueDlaPozycji("naglowek", "oryginal", "etykieta") != "" && WzorzecDokumentu.GetValueDlaPozycji("naglowek", "kopia", "etykieta") != "")
            {   //wyrzuć wg isKopia
                if (IsKopia)
                {
                    LPLinePart part = new LPLinePart { Value = WzorzecDokumentu.GetValueDlaPozycji("naglowek", "kopia", "etykieta"), Align = LPAlignment.Center };
                    doc.AddSimpleLine(part);
                }
                else
                {
                    LPLinePart part = new LPLinePart { Value = WzorzecDokumentu.GetValueDlaPozycji("naglowek", "oryginal", "etykieta"), Align = LPAlignment.Center };
                    doc.AddSimpleLine(part);
                }
            }
            else
            {
                LPLinePart part = new LPLinePart { Value = WzorzecDokumentu.GetValueDlaPozycji("naglowek", "oryginalkopia", "etykieta"), Align = LPAlignment.Center };
                doc.AddSimpleLine(part);
            }
        }

        /// <summary>
        /// Prints Dokument.Uwagi centred, with the template label in front, only when the text is
        /// non-empty and the header's "uwagi" item is visible. Subclasses may override this to
        /// change or drop the line.
        /// </summary>
        protected virtual void AddSekcjaNaglowekUwagiPodOryginalKopia(LPDocument doc)
        {
            if (String.IsNullOrEmpty(Dokument.Uwagi) || !WzorzecDokumentu.IsVisible("naglowek", "uwagi"))
                return;

            LPLinePart part = new LPLinePart { Value = GetLabel("naglowek", "uwagi", Dokument.Uwagi), Align = LPAlignment.Center };
            doc.AddSimpleLine(part);
        }

        /// <summary>
        /// Prints one company panel followed by a blank line. An unknown section name still gets
        /// the blank line if the template shows that section.
        /// </summary>
        protected void SekcjaFirma(LPDocument doc, string nazwaSekcji)
        {
            if (!WzorzecDokumentu.IsVisible(nazwaSekcji))
                return;
            switch (nazwaSekcji)
            {
                case "sprzedawca":
                    SekcjaFirmaPanel(doc, nazwaSekcji, Dokument.Sprzedawca);
                    break;
                case "wystawca":
                    // When the issuer is the seller, the issuer panel is skipped with an early
                    // return, so no second copy of the data and no extra blank line appear.
                    if (Dokument.IdWystawcy == Dokument.IdSprzedawcy)
                        return;
                    SekcjaFirmaPanel(doc, nazwaSekcji, Dokument.Wystawca);
                    break;
                default:
                    break;
            }
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Walks the section's pozycja nodes in template order, so the template decides both which
        /// fields appear and in what order. Data fields whose value is empty are left out, and item
        /// names the switch does not know produce nothing.
        /// </summary>
        protected void SekcjaFirmaPanel(LPDocument doc, string sekcjaName, DaneFirmy dane)
        {
            foreach (XmlNode xlItem in WzorzecDokumentu.GetPozycje(sekcjaName))
            {
                // Declared inside the loop so it starts as null for every item. Without that, the
                // indent below would be applied again to a line from an earlier item.
                LPLine line = null;
                // Items without a name attribute are literal lines: their template text with the
                // label in front, printed without an indent and without a visibility check.
                if (xlItem.Attributes["name"] == null)
                {
                    doc.AddSimpleLine(GetLabel(xlItem, DokumentWzorzec.GetTresc(xlItem, "")));
                }
                else
                {
                    if (DokumentWzorzec.IsVisible(xlItem))
                    {
                        switch (xlItem.Attributes["name"].Value)
                        {
                            case "etykieta":
                                doc.AddSimpleLine(GetLabel(xlItem, ""));
                                break;
                            case "nazwa":
                                if (String.IsNullOrEmpty(dane.Nazwa)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Nazwa));
                                break;
                            case "adres":
                                if (String.IsNullOrEmpty(dane.AdresZNumerem)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.AdresZNumerem));
                                break;
                            case "kodmiejscowosc":
                                // The emptiness check uses the two parts joined, so the line
                                // prints when either part has text. A postal code "00-950" with an
                                // empty town gives "00-950 " with a trailing space.
                                if (String.IsNullOrEmpty(dane.KodPocztowy + dane.Miejscowosc)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, string.Format("{0} {1}", dane.KodPocztowy, dane.Miejscowosc)));
                                break;
                            case "nip":
                                if (String.IsNullOrEmpty(dane.NIP)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.NIP));
                                break;
                            case "regon":
                                if (String.IsNullOrEmpty(dane.Regon)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Regon));
                                break;
                            case "rachunek1":
                                if (String.IsNullOrEmpty(dane.Rachunek)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Rachunek));
                                break;
                            case "rachunek2":
                                if (String.IsNullOrEmpty(dane.Rachunek2)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Rachunek2));
                                break;
                            case "rachunek3":
                                if (String.IsNullOrEmpty(dane.Rachunek3)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Rachunek3));
                                break;
                            case "telefon":
                                if (String.IsNullOrEmpty(dane.Telefon)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Telefon));
                                break;
                            case "telefon2":
                                if (String.IsNullOrEmpty(dane.Telefon2)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Telefon2));
                                break;
                            case "fax":
                                if (String.IsNullOrEmpty(dane.Fax)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Fax));
                                break;
                            case "email":
                                if (String.IsNullOrEmpty(dane.Email)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.Email));
                                break;
                            case "www":
                                if (String.IsNullOrEmpty(dane.WWW)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.WWW));
                                break;
                            case "oddzial_nazwa":
                                if (String.IsNullOrEmpty(dane.OddzialNazwa)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialNazwa));
                                break;
                            case "oddzial_adres":
                                if (String.IsNullOrEmpty(dane.OddzialAdres)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialAdres));
                                break;
                            case "oddzial_kodmiejscowosc":
                                if (String.IsNullOrEmpty(dane.OddzialKodPocztowy + dane.OddzialMiejscowosc)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, string.Format("{0} {1}", dane.OddzialKodPocztowy, dane.OddzialMiejscowosc)));
                                break;
                            case "oddzial_telefon":
                                if (String.IsNullOrEmpty(dane.OddzialTelefon)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialTelefon));
                                break;
                            case "oddzial_telefon2":
                                if (String.IsNullOrEmpty(dane.OddzialTelefon2)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialTelefon2));
                                break;
                            case "oddzial_fax":
                                if (String.IsNullOrEmpty(dane.OddzialFax)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialFax));
                                break;
                            case "oddzial_email":
                                if (String.IsNullOrEmpty(dane.OddzialEmail)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialEmail));
                                break;
                            case "oddzial_www":
                                if (String.IsNullOrEmpty(dane.OddzialWWW)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.OddzialWWW));
                                break;
                            case "string1":
                                // The three extra fields are read from PolaDodatkowe with the "pl"
                                // language key. Each value is read twice: once for the check and
                                // once for the printed line.
                                if (String.IsNullOrEmpty(dane.PolaDodatkowe.getString("string1", "pl"))) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.PolaDodatkowe.getString("string1", "pl")));
                                break;
                            case "string2":
                                if (String.IsNullOrEmpty(dane.PolaDodatkowe.getString("string2", "pl"))) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.PolaDodatkowe.getString("string2", "pl")));
                                break;
                            case "string3":
                                if (String.IsNullOrEmpty(dane.PolaDodatkowe.getString("string3", "pl"))) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, dane.PolaDodatkowe.getString("string3", "pl")));
                                break;
                            // Unlike the other fields, the cashier and the workstation come from
                            // the document, not from the company data passed in. They print the
                            // same values in both the seller and the issuer panel.
                            case "kasjer":
                                if (String.IsNullOrEmpty(Dokument.Pracownik.ImieNazwisko)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, Dokument.Pracownik.ImieNazwisko));
                                break;
                            case "stanowisko":
                                if (!String.IsNullOrEmpty(Dokument.Stanowisko.Nazwa))
                                {
                                    line = doc.AddSimpleLine(
                                        GetLabel(xlItem, Dokument.Stanowisko.Nazwa));
                                }
                                break;
                        }
                        // Only data lines are indented by two. Heading ("etykieta") and literal
                        // lines keep line null and stay at the left margin.
                        if (line != null) line.PaddingLeft = 2;
                    }
                }
            }
        }

        /// <summary>
        /// A party that is null or has Id 0 counts as absent, and then nothing is printed, not even
        /// the trailing blank line.
        /// </summary>
        protected void SekcjaKontrahent(LPDocument doc, string nazwaSekcji)
        {
            if (!WzorzecDokumentu.IsVisible(nazwaSekcji))
                return;
            switch (nazwaSekcji)
            {
                case "kontrahent":
                    if (Dokument.Kontrahent == null || Dokument.Kontrahent.Id == 0)
                        return;
                    SekcjaKontrahentPanel(doc, "kontrahent", Dokument.Kontrahent);
                    doc.AddEmptyLine();
                    break;
                case "odbiorca":
                    if (Dokument.Odbiorca == null || Dokument.Odbiorca.Id == 0)
                        return;
                    SekcjaKontrahentPanel(doc, "odbiorca", Dokument.Odbiorca);
                    doc.AddEmptyLine();
                    break;
                case "platnik":
                    if (Dokument.Platnik == null || Dokument.Platnik.Id == 0)
                        return;
                    SekcjaKontrahentPanel(doc, "platnik", Dokument.Platnik);
                    doc.AddEmptyLine();
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Works like SekcjaFirmaPanel, with template-ordered items, empty values skipped and data
        /// lines indented by two, but it prints party fields. The method is public and can be
        /// called with any section name whose pozycja nodes describe a party.
        /// </summary>
        public void SekcjaKontrahentPanel(LPDocument doc, string sekcjaName, Kontrahent kontrahent)
        {
            foreach (XmlNode xlItem in WzorzecDokumentu.GetPozycje(sekcjaName))
            {
                if (xlItem.Attributes["name"] == null)
                {
                    doc.AddSimpleLine(GetLabel(xlItem, DokumentWzorzec.GetTresc(xlItem, "")));
                }
                else
                {
                    if (DokumentWzorzec.IsVisible(xlItem))
                    {
                        LPLine line = null;
                        switch (xlItem.Attributes["name"].Value)
                        {
                            case "etykieta":
                                doc.AddSimpleLine(GetLabel(xlItem, ""));
                                break;
                            case "numer":
                            // "numer" and "id" both print the numeric Id. It is always printed,
                            // even when it is 0, because there is no emptiness check.
                            case "id":
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Id.ToString()));
                                break;
                            case "idzewnetrzne":
                                if (String.IsNullOrEmpty(kontrahent.IdZewnetrzne)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.IdZewnetrzne));
                                break;
                            case "symbol":
                                if (String.IsNullOrEmpty(kontrahent.Symbol)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Symbol));
                                break;
                            case "nazwa":
                                if (String.IsNullOrEmpty(kontrahent.Nazwa)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Nazwa));
                                break;
                            case "adres":
                                if (String.IsNullOrEmpty(kontrahent.Adres)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Adres));
                                break;
                            case "kodmiejscowosc":
                                if (String.IsNullOrEmpty(kontrahent.Kod + kontrahent.Miejscowosc)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, string.Format("{0} {1}", kontrahent.Kod, kontrahent.Miejscowosc)));
                                break;
                            case "nip":
                                if (String.IsNullOrEmpty(kontrahent.Nip)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Nip));
                                break;
                            case "pesel":
                                if (String.IsNullOrEmpty(kontrahent.Pesel)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Pesel));
                                break;
                            case "kraj":
                                if (String.IsNullOrEmpty(kontrahent.Kraj.Nazwa)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Kraj.Nazwa));
                                break;
                            case "koresp_etykieta":
                                // The correspondence items from koresp_etykieta to
                                // koresp_kodmiejscowosc print only when the party has
                                // AdresKorespondencyjny set. Even the heading is then left out.
                                if (!kontrahent.AdresKorespondencyjny) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, ""));
                                break;
                            case "koresp_nazwa":
                                if (!kontrahent.AdresKorespondencyjny) break;
                                if (String.IsNullOrEmpty(kontrahent.Nazwa2)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Nazwa2));
                                break;
                            case "koresp_adres":
                                if (!kontrahent.AdresKorespondencyjny) break;
                                if (String.IsNullOrEmpty(kontrahent.Adres2)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Adres2));
                                break;
                            case "koresp_kodmiejscowosc":
                                if (!kontrahent.AdresKorespondencyjny) break;
                                if (String.IsNullOrEmpty(kontrahent.Kod2 + kontrahent.Miejscowosc2)) break;
                                line = doc.AddSimpleLine(GetLabel(xlItem, string.Format("{0} {1}", kontrahent.Kod2, kontrahent.Miejscowosc2)));
                                break;
                            case "koresp_kraj":
                                // This item checks only that Kraj2.Nazwa is non-empty. It does not
                                // look at AdresKorespondencyjny.
                                if (!String.IsNullOrEmpty(kontrahent.Kraj2.Nazwa))
                                {
                                    line = doc.AddSimpleLine(GetLabel(xlItem, kontrahent.Kraj2.Nazwa));
                                }
                                break;
                        }
                        if (line != null) line.PaddingLeft = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Prints the delivery address items in template order, with no indent. The caller must
        /// make sure AdresDostawy is non-null, and an address with Id 0 is skipped here, blank line
        /// included.
        /// </summary>
        protected void SekcjaAdresDostawy(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("adresdostawy"))
                return;
            if (Dokument.AdresDostawy.Id == 0)
                return;
            foreach (XmlNode xlItem in WzorzecDokumentu.GetPozycje("adresdostawy"))
            {
                if (xlItem.Attributes["name"] == null)
                {
                    doc.AddSimpleLine(GetLabel(xlItem, DokumentWzorzec.GetTresc(xlItem, "")));
                }
                else
                {
                    if (DokumentWzorzec.IsVisible(xlItem))
                    {
                        switch (xlItem.Attributes["name"].Value)
                        {
                            case "etykieta":
                                doc.AddSimpleLine(GetLabel(xlItem, ""));
                                break;
                            case "imie":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Imie)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.Imie));
                                break;
                            case "nazwisko":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Nazwisko)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.Nazwisko));
                                break;
                            case "imienazwisko":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.ImieNazwisko)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.ImieNazwisko));
                                break;
                            case "nazwafirmy":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.NazwaFirmy)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.NazwaFirmy));
                                break;
                            case "adres":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Adres)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.Adres));
                                break;
                            case "kodmiejscowosc":
                                // The check looks only at Miejscowosc. A postal code without a
                                // town prints nothing, and a town without a postal code prints
                                // with a leading space.
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Miejscowosc)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, string.Format("{0} {1}", Dokument.AdresDostawy.KodPocztowy, Dokument.AdresDostawy.Miejscowosc)));
                                break;
                            case "kraj":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Kraj.Nazwa)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.Kraj.Nazwa));
                                break;
                            case "telefon":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Telefon)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.Telefon));
                                break;
                            case "email":
                                if (String.IsNullOrEmpty(Dokument.AdresDostawy.Email)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.AdresDostawy.Email));
                                break;
                        }
                    }
                }
            }
            // Added once any visible section with a non-zero address gets this far, even if every
            // item turned out to be empty.
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Prints the warehouse of the document's workstation. It is skipped entirely when the
        /// section is hidden or the warehouse Id is 0. The heading and the name line each have
        /// their own visibility item.
        /// </summary>
        protected void SekcjaMagazyn(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("magazyn"))
                return;
            if (Dokument.Stanowisko.Magazyn.Id == 0)
                return;
            if (WzorzecDokumentu.IsVisible("magazyn", "etykieta"))
                doc.AddSimpleLine(GetLabel("magazyn", "etykieta", ""));
            if (WzorzecDokumentu.IsVisible("magazyn", "magazyn"))
                doc.AddSimpleLine(GetLabel("magazyn", "magazyn", Dokument.Stanowisko.Magazyn.Nazwa));
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Skipped when the section is hidden or no payment form is set (IdFormyPlatnosci 0).
        /// Otherwise it prints the payment items and then a blank line.
        /// </summary>
        protected void SekcjaPlatnosc(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("platnosc"))
                return;
            if (Dokument.IdFormyPlatnosci == 0)
                return;
            SekcjaPlatnoscPanel(doc, "Platnosc");
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Item lines are read from the template section "platnosc". The form's display name is
        /// printed without an emptiness check, and the description and due date are left out when
        /// they are empty.
        /// </summary>
        public void SekcjaPlatnoscPanel(LPDocument doc, string panelName)
        {
            foreach (XmlNode xlItem in WzorzecDokumentu.GetPozycje("platnosc"))
            {
                if (xlItem.Attributes["name"] == null)
                {
                    doc.AddSimpleLine(GetLabel(xlItem, DokumentWzorzec.GetTresc(xlItem, "")));
                }
                else
                {
                    if (DokumentWzorzec.IsVisible(xlItem))
                    {
                        switch (xlItem.Attributes["name"].Value)
                        {
                            case "etykieta":
                                doc.AddSimpleLine(GetLabel(xlItem, ""));
                                break;
                            case "forma":
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.FormaPlatnosci.NazwaNaDokumencie));
                                break;
                            case "forma_opis":
                                if (String.IsNullOrEmpty(Dokument.FormaPlatnosci.UwagiNaDokumencie)) break;
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.FormaPlatnosci.UwagiNaDokumencie));
                                break;
                            case "termin":
                                if (!Dokument.TerminPlatnosci.HasValue) break;
                                // A format string in the template is converted with
                                // FromPHPtoCSharp before use. Without a format, the document date
                                // format from Config is used.
                                string format = DokumentWzorzec.GetFormat(xlItem, "");
                                if (String.IsNullOrEmpty(format)) format = Config.DateFormatDokument;
                                else
                                    format = format.FromPHPtoCSharp();
                                doc.AddSimpleLine(GetLabel(xlItem, Dokument.TerminPlatnosci.Value.ToString(format)));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sekcja z podsumowaniem symboli vat
        /// </summary>
        protected void SekcjaPozycjeVat(LPDocument doc)
        {
            // Prints a header row of template column names, falling back to the Polish defaults
            // given here, then one row per VAT rate, a separator, and a totals row. Column widths
            // are 7, 10, 10 and 10 characters.
            if (!WzorzecDokumentu.IsVisible("pozycjevat"))
                return;

            doc.AddSimpleLine(new LPLinePart() { Value = WzorzecDokumentu.GetKolumnaName("pozycjevat", "stawka_vat", "Stawka VAT")
                                                                + " " + WzorzecDokumentu.GetKolumnaName("pozycjevat", "wartosc_netto", "Wartość netto")
                                                                + " " + WzorzecDokumentu.GetKolumnaName("pozycjevat", "wartosc_vat", "Wartość VAT")
                                                                + "  " + WzorzecDokumentu.GetKolumnaName("pozycjevat", "wartosc_brutto", "Wartość brutto") });

            // Rates whose gross value is exactly 0 are left out. PadLeft only pads and never cuts,
            // so an amount longer than 10 characters widens its column.
            foreach (DokumentStawkaVatKwota svat in Dokument.StawkiVatPodsumowanie.Where(d => d.WartoscBrutto != 0))
                doc.AddSimpleLine(new LPLinePart() { Value = svat.StawkaNazwa.PadLeft(7) },
                            new LPLinePart() { Value = svat.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(10) },
                            new LPLinePart() { Value = svat.WartoscVAT.ToString(Config.MoneyFormat).PadLeft(10) },
                            new LPLinePart() { Value = svat.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(10) });
            doc.AddSimpleLine(GetSeparatorLine());
            // The totals row takes the document's own net, VAT and gross totals rather than adding
            // up the rows above. An empty 7-character cell keeps it aligned under the amount
            // columns.
            doc.AddSimpleLine(new LPLinePart() { Value = "".PadLeft(7) },
                new LPLinePart() { Value = Dokument.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(10) },
                new LPLinePart() { Value = Dokument.WartoscVat.ToString(Config.MoneyFormat).PadLeft(10) },
                new LPLinePart() { Value = Dokument.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(10) });
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Sekcja z do zapłaty i słownie
        /// </summary>
        protected void SekcjaDoZaplaty(LPDocument doc)
        {
            // Prints the amount due with its label and the amount in words. The words and the
            // grosze part use the absolute value, while the printed amount keeps its sign.
            if (!WzorzecDokumentu.IsVisible("dozaplaty"))
                return;
            decimal Brutto = Dokument.WartoscBrutto;
            StringBuilder sSlownie = new StringBuilder();
            // The cast to long drops the fraction, which is printed separately below.
            sSlownie.Append(AlraRel.Tools.Drukowanie.SlownieZlotych.ToWords((long)Math.Abs(Brutto)));
            sSlownie.Append(" złotych ");
            // Grosze are taken from the fraction: for 123.45 the fraction is 0.45, times 100 gives
            // 45, so the words end with "45/100 ". For -10.50 the words describe 10 and the line
            // ends with "50/100 ". The number is not zero-padded, so 0.05 gives "5/100".
            sSlownie.Append((int)(((Math.Abs(Brutto) - Math.Floor(Math.Abs(Brutto))) * 100)));
            sSlownie.Append("/100 ");
            if (WzorzecDokumentu.IsVisible("dozaplaty", "etykieta"))
                doc.AddSimpleLine(GetLabel("dozaplaty", "etykieta", ""));

            string labelDoZaplaty;
            // Correction-type documents (invoice, receipt, journal and note corrections, KWZ and
            // KBB) default to "Do zwrotu: ". All other types default to "Do zapłaty: ". In both
            // cases a non-empty label on the payment form replaces the default.
            if (Dokument.IdTypuDokumentu == Config.TYP_DOKUMENTU_KOREKTA || Dokument.IdTypuDokumentu == Dokument.ID_TYPU_DOKUMENTU_KBB
                || Dokument.IdTypuDokumentu == Config.TYP_DOKUMENTU_KOREKTAPARAGONU || Dokument.IdTypuDokumentu == Config.TYP_DOKUMENTU_KWZ
                || Dokument.IdTypuDokumentu == Config.TYP_DOKUMENTU_KOREKTAREJESTRZURNALOWY || Dokument.IdTypuDokumentu == Config.TYP_DOKUMENTU_KWZ
                || Dokument.IdTypuDokumentu == Config.TYP_DOKUMENTU_KOREKTA_NOTY)
            {
                if (String.IsNullOrEmpty(Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Zwrot))
                    labelDoZaplaty = "Do zwrotu: ";
                else
                    labelDoZaplaty = Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Zwrot;
            }
            else
            {
                if (String.IsNullOrEmpty(Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Sprzedaz))
                    labelDoZaplaty = "Do zapłaty: ";
                else
                    labelDoZaplaty = Dokument.FormaPlatnosci.Dokument_Etykieta_DoZaplaty_Sprzedaz;
            }

            // The template label goes first, then the chosen due/refund label and the signed
            // amount in MoneyFormat, for example "Do zapłaty: 123.45".
            if (WzorzecDokumentu.IsVisible("dozaplaty", "dozaplaty"))
                doc.AddSimpleLine(GetLabel("dozaplaty", "dozaplaty", String.Format("{0}{1}", labelDoZaplaty, Brutto.ToString(Config.MoneyFormat))));
            if (WzorzecDokumentu.IsVisible("dozaplaty", "slownie"))
                doc.AddSimpleLine(GetLabel("dozaplaty", "slownie", sSlownie.ToString()));
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Prints every pozycja of this template section, with no item-level visibility check, and
        /// adds one blank line only if there was at least one. Each pozycja must have a name
        /// attribute, because Attributes["name"] is dereferenced directly.
        /// </summary>
        protected void SekcjaDodatkoweLiniePrzedPodpisami(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("dodatkowe_linie_przed_podpisami"))
                return;

            bool jest = false;
            foreach (XmlNode linia in WzorzecDokumentu.Wzorzec.SelectNodes("/wzorzec/sekcja[@name='dodatkowe_linie_przed_podpisami']/pozycja"))
            {
                // The label and the content are joined and then split on '\n', so text with
                // several lines in the template becomes several printed lines.
                foreach (string linijka in GetLabel("dodatkowe_linie_przed_podpisami", linia.Attributes["name"].Value, WzorzecDokumentu.GetTresc("dodatkowe_linie_przed_podpisami", linia.Attributes["name"].Value, "")).Split('\n'))
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = linijka });
                }
                jest = true;
            }
            if (jest)
            {
                doc.AddEmptyLine();
            }
        }

        /// <summary>
        /// Each visible signature block is two blank lines of space to sign, a dotted line as wide
        /// as the printer's line, and a centred caption. One blank line closes the section even
        /// when neither block is visible.
        /// </summary>
        protected void SekcjaPodpisy(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("podpisy"))
                return;
            if (WzorzecDokumentu.IsVisible("podpisy", "wystawca"))
            {
                doc.AddEmptyLine();
                doc.AddEmptyLine();
                doc.AddSimpleLine(new string('.', _CurrentPrinter.getLintWidth(12, LPFontSizeType.Normal)));
                // With uzywaj_symbolu set, the employee's Symbol is printed under the issuer's
                // line instead of the full name.
                if (WzorzecDokumentu.GetBoolAttr("podpisy", "wystawca", "uzywaj_symbolu")) doc.AddSimpleLine(new LPLinePart { Value = Dokument.Pracownik.Symbol, Align = LPAlignment.Center });
                else doc.AddSimpleLine(new LPLinePart { Value = Dokument.Pracownik.ImieNazwisko, Align = LPAlignment.Center });
            }
            if (WzorzecDokumentu.IsVisible("podpisy", "odbiorca"))
            {
                doc.AddEmptyLine();
                doc.AddEmptyLine();
                doc.AddSimpleLine(new string('.', _CurrentPrinter.getLintWidth(12, LPFontSizeType.Normal)));
                doc.AddSimpleLine(new LPLinePart { Value = "Podpis osoby upoważnionej do odbioru dokumentu", Align = LPAlignment.Center });
            }
            doc.AddEmptyLine();
        }
        /// <summary>
        /// Same pattern as the lines before the signatures: every pozycja, then one blank line if
        /// any. The text is not split on '\n' here, so each pozycja becomes a single line part.
        /// </summary>
        private void SekcjaDodatkoweLiniePrzedUwagami(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("dodatkowe_linie_przed_uwagami"))
                return;

            bool jest = false;
            foreach (XmlNode linia in WzorzecDokumentu.Wzorzec.SelectNodes("/wzorzec/sekcja[@name='dodatkowe_linie_przed_uwagami']/pozycja"))
            {
                doc.AddSimpleLine(new LPLinePart() { Value = GetLabel("dodatkowe_linie_przed_uwagami", linia.Attributes["name"].Value, WzorzecDokumentu.GetTresc("dodatkowe_linie_przed_uwagami", linia.Attributes["name"].Value, "")) });
                jest = true;
            }
            if (jest)
            {
                doc.AddEmptyLine();
            }
        }

        /// <summary>
        /// Prints the document comment and the return-type note. Komentarz must not be null,
        /// because its Length is read directly. Neither line is followed by a blank line.
        /// </summary>
        protected void SekcjaUwagi(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("uwagi"))
                return;

            // The fixed prefix "Uwagi:" goes between the template label and the comment, for
            // example label + "Uwagi:" + text.
            if (WzorzecDokumentu.IsVisible("uwagi", "komentarz", true) && Dokument.Komentarz.Length > 0)
                doc.AddSimpleLine(GetLabel("uwagi", "komentarz", String.Format("Uwagi:{0}", Dokument.Komentarz)));

            // The return-type note prints only for a real return type (Id greater than 0) and
            // shows that type's UwagiNaDokumencie text.
            if (Dokument.TypZwrotu.Id > 0
                && WzorzecDokumentu.IsVisible("uwagi", "typzwrotu"))
            {
                doc.AddSimpleLine(GetLabel("uwagi", "typzwrotu", Dokument.TypZwrotu.UwagiNaDokumencie));
            }
        }

        /// <summary>
        /// Same pattern as the other extra-line sections: each pozycja on one line, and a blank
        /// line after them only if any exist.
        /// </summary>
        protected void SekcjaDodatkoweLiniePrzedSpecyfikacja(LPDocument doc)
        {
            if (!WzorzecDokumentu.IsVisible("dodatkowe_linie_przed_specyfikacja"))
                return;

            bool jest = false;
            foreach (XmlNode linia in WzorzecDokumentu.Wzorzec.SelectNodes("/wzorzec/sekcja[@name='dodatkowe_linie_przed_specyfikacja']/pozycja"))
            {
                doc.AddSimpleLine(new LPLinePart() { Value = GetLabel("dodatkowe_linie_przed_specyfikacja", linia.Attributes["name"].Value, WzorzecDokumentu.GetTresc("dodatkowe_linie_przed_specyfikacja", linia.Attributes["name"].Value, "")) });
                jest = true;
            }
            if (jest)
            {
                doc.AddEmptyLine();
            }
        }

        /// <summary>
        /// Prints a two-line column header between separators, then three lines and a separator for
        /// each item. Subclasses override this for their own item layouts.
        /// </summary>
        protected virtual void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            int i = 1;
            doc.AddSimpleLine(new LPLinePart { Value = "Nazwa  Ilość * Cena Jedn. Brutto" });
            doc.AddSimpleLine(new LPLinePart { Value = "   Wart. Netto   Stawka    Podatek   " },
                new LPLinePart { Value = " Wart. Brutto", Align = LPAlignment.Right });
            doc.AddSimpleLine(GetSeparatorLine());
            // Only items with CenaBrutto greater than 0 are printed. Items priced at zero or below
            // are left out of the list, although they stay in the document totals printed later.
            foreach (DokumentPozycja poz in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // First line: name, quantity with unit padded to 9, "x", and the unit gross price
                // padded to 8. The price uses its default ToString rather than MoneyFormat.
                // Quantity 2 with unit "szt" becomes "    2 szt".
                doc.AddSimpleLine(
                    new LPLinePart { Value = poz.Nazwa },
                    new LPLinePart { Value = (poz.Ilosc + " " + poz.Jm).PadLeft(9) },
                    new LPLinePart { Value = "x" },
                    new LPLinePart { Value = poz.CenaBrutto.ToString().PadLeft(8) });

                // This description line is always added, even when opisDoPozycji returns an empty
                // string.
                doc.AddSimpleLine(new LPLinePart { Value = opisDoPozycji(poz) });
                // Third line: net value, VAT rate name, VAT amount and gross value, with
                // four-space gaps and the gross value aligned right.
                doc.AddSimpleLine(new LPLinePart { Value = poz.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9) },
                    new LPLinePart { Value = "    " },
                    new LPLinePart { Value = poz.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart { Value = "    " },
                    new LPLinePart { Value = poz.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8) },
                    new LPLinePart { Value = "    " },
                    new LPLinePart { Value = poz.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right });
                doc.AddSimpleLine(GetSeparatorLine());
                i++;
            }
        }

        /// <summary>
        /// Returns "" when the item is null or the template hides "pozycje_opisy". Otherwise it
        /// fills the ticket or season-ticket pattern for that item type and appends the item's
        /// remarks. UwagiNaDokumencie must not be null.
        /// </summary>
        protected string opisDoPozycji(DokumentPozycja pozycja)
        {
            if (WzorzecDokumentu.IsVisible("pozycje", "pozycje_opisy") && pozycja != null)
            {
                string opis = "";
                string wzorzec = "";
                // Only the two ticket types have a pattern. For any other type the description is
                // just the remarks, so a remark "abc" gives " abc", with a leading space, because
                // the trimming happens before the remarks are added.
                switch (pozycja.Typ)
                {
                    case Config.WMS_TOWAR_TYP_BILET:
                        wzorzec = WzorzecDokumentu.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_bilet");
                        break;
                    case Config.WMS_TOWAR_TYP_BILET_ABONAMENTOWY:
                        wzorzec = WzorzecDokumentu.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_biletabonament");
                        break;
                }
                if (!String.IsNullOrEmpty(wzorzec))
                {
                    opis = pozycja.ParseBiletPattern(wzorzec);
                }
                opis = opis.Trim();
                if (pozycja.UwagiNaDokumencie.Length > 0)
                    opis += " " + pozycja.UwagiNaDokumencie;
                return opis;
            }
            else
                return "";
        }

        /// <summary>
        /// Puts the template label for the section item directly in front of the value, with no
        /// separator. A label "Tel: " and the value "555" give "Tel: 555". A missing label yields
        /// the value alone.
        /// </summary>
        public string GetLabel(string sekcjaName, string labelName, string value, Dictionary<string, object> parameters = null)
        {
            return String.Format("{0}{1}", WzorzecDokumentu.GetEtykieta(sekcjaName, labelName, ""), value);
        }
        /// <summary>
        /// Same joining as the overload above, but the label is read straight from an already
        /// selected pozycja node.
        /// </summary>
        public string GetLabel(XmlNode pozycjaNode, string value, Dictionary<string, object> parameters = null)
        {
            return String.Format("{0}{1}", DokumentWzorzec.GetEtykieta(pozycjaNode, ""), value);
        }

        /// <summary>
        /// Returns a row of dots as long as the printer's line width from getLintWidth. A width of
        /// 40 gives 40 dots, a width of 1 or less gives a single dot, and a negative width makes
        /// PadLeft throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetSeparatorLine()
        {
            return ".".PadLeft(_CurrentPrinter.getLintWidth(12, LPFontSizeType.Normal), '.');
        }
    }
}
