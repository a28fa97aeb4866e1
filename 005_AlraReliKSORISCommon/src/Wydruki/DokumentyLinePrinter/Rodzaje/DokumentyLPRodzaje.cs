/*
 * Builds line-printer layouts for three document types on top of DokumentLP: a receipt, a receipt
 * correction, and an invoice correction that changes only document data. Each constructor switches
 * base header and footer elements on or off through the ReportHeaderElements and
 * ReportFooterElements dictionaries, and each class overrides SekcjaPozycje, with the two
 * correction classes also overriding AddSekcjaNaglowekUwagiPodNumerem. Column captions and block
 * labels are read from the document's template, with a default caption passed alongside. The
 * receipt correction computes net and VAT amounts from quantity, gross price and rate. The invoice
 * data correction prints before and after blocks only for the parties or payment term that
 * changed.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using System;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    /// <summary>
    /// Receipt layout. Each item with a positive gross price takes three lines plus a separator.
    /// </summary>
    public class DokumentLP_Paragon : DokumentLP
    {
        /// <summary>
        /// Drops the original/copy marker and shows remarks above the number. Turns on the VAT-rate
        /// summary and the ticket specification in the footer.
        /// </summary>
        public DokumentLP_Paragon(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
	    ReportHeaderElements["OryginalKopia"] = false;
	    ReportHeaderElements["UwagiNadNumerem"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = true;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
        }

        /// <summary>
        /// Prints a two-line column header between separators, then one block per item, in the same
        /// order as the item lines below.
        /// </summary>
        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(new string[] { GetSeparatorLine() });

            // The caption line follows the first item line: name, then quantity, then gross price.
            doc.AddSimpleLine(
                new LPLinePart [] 
                {
                    new LPLinePart() { Value = WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa") + " "+ WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość")+" * "+ WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto") }
                }
            );

            // The second caption line follows the third item line. The gross-value caption is a
            // separate right-aligned part, so it lines up with the right-aligned gross value of
            // each item.
            doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = "   "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_netto", "Wartość netto")+"   "+WzorzecDokumentu.GetKolumnaName("pozycje", "stawka_vat", "Stawka VAT") + "    "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_vat", "Wartość VAT")+"   " },
                        new LPLinePart() { Value = " "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_brutto", "Wartość brutto"), Align = LPAlignment.RIGHT }
                    }
            );

            doc.AddSimpleLine(new string[] { GetSeparatorLine() });

            // Items with a gross price of zero or less are skipped entirely, with no lines and no
            // separator. An empty or fully filtered list leaves only the header and its
            // separators.
            var poz = Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0);
            foreach (var pozycja in poz)
            {
                // The quantity and unit are joined and left-padded to 9 characters, so 2 and "szt"
                // give "    2 szt". The price is padded to 8. PadLeft never truncates, so longer
                // values push the rest of the line right. The price uses plain ToString, not
                // Config.MoneyFormat.
                doc.AddSimpleLine(
                        new LPLinePart[]
                        {
                            new LPLinePart() { Value = pozycja.Nazwa},
                            new LPLinePart() { Value = (pozycja.Ilosc+" "+pozycja.Jm).PadLeft(9) },
                            new LPLinePart() { Value = "x" },
                            new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                        }
                    );

                doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = opisDoPozycji(pozycja) }
                    }
                );

                // Prints the amounts already stored on the item rather than recomputing them. Each
                // amount is formatted with Config.MoneyFormat and padded, with four-space parts
                // keeping the columns apart.
                doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = pozycja.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = pozycja.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.RIGHT }
                    }
                );

                // A separator closes every item, so the section always ends on a separator line.
                doc.AddSimpleLine(new string[] { GetSeparatorLine() });
            }
        }
    }


    /// <summary>
    /// Receipt correction layout. It lists returned items with negative amounts, then what remains
    /// on the receipt with positive amounts.
    /// </summary>
    public class DokumentLP_KorektaParagonu : DokumentLP
    {
        /// <summary>
        /// No original/copy marker, and no VAT-rate summary in the footer.
        /// </summary>
        public DokumentLP_KorektaParagonu(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
       }


        /// <summary>
        /// Adds a reference line to the original receipt after the base remarks, unless the
        /// template hides it. The built text is passed to GetLabel as the default label.
        /// </summary>
        protected override void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);
            // Direct cast, so Dokument must be a DokumentKorektaParagonu, or an
            // InvalidCastException is thrown.
            var doc_kor = (DokumentKorektaParagonu)Dokument;

            if(WzorzecDokumentu.IsVisible("naglowek","uwagi_numeroryginalu",true))
            {
                doc.AddSimpleLine(new LPLinePart[] {
                        new LPLinePart(){ Value=GetLabel("naglowek", "uwagi_numeroryginalu", "Do paragonu " + doc_kor.ParagonOryginalny.NumerPelny+" z dnia "+doc_kor.ParagonOryginalny.DataWystawienia.ToString(Config.DateFormatDokument))}
                });
            }
        }

        /// <summary>
        /// Uses the same two-line header as the receipt, then two labelled blocks: returned items
        /// and items left on the receipt.
        /// </summary>
        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(new string[] { GetSeparatorLine() });

            doc.AddSimpleLine(
                new LPLinePart[]
                {
                    new LPLinePart() { Value = WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa") + " "+ WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość")+" * "+ WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto") }
                }
            );

            doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = "   "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_netto", "Wartość netto")+"   "+WzorzecDokumentu.GetKolumnaName("pozycje", "stawka_vat", "Stawka VAT") + "    "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_vat", "Wartość VAT")+"   " },
                        new LPLinePart() { Value = " "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_brutto", "Wartość brutto"), Align = LPAlignment.RIGHT }
                    }
            );

            doc.AddSimpleLine(new string[] { GetSeparatorLine() });

            // The block label comes from the template, with "POZYCJE ZWRÓCONE" as the default.
            doc.AddSimpleLine(new string[] { WzorzecDokumentu.GetEtykietaAttr("pozycje", "pozycje_zwrocone","POZYCJE ZWRÓCONE") });

            // Only items with a positive price and a positive returned quantity. An item that also
            // has a positive AktIlosc appears again in the second block.
            var poz = Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0 && p.Zwrot > 0);
            foreach (var pozycja in poz)
            {
                // Shows the returned quantity Zwrot instead of the original quantity.
                doc.AddSimpleLine(
                        new LPLinePart[]
                        {
                            new LPLinePart() { Value = pozycja.Nazwa},
                            new LPLinePart() { Value = (pozycja.Zwrot+" "+pozycja.Jm).PadLeft(9) },
                            new LPLinePart() { Value = "x" },
                            new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                        }
                    );

                doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = opisDoPozycji(pozycja) }
                    }
                );

                // Amounts are derived from the gross value and rate, which is treated as a
                // percentage. The net amount is gross minus gross·rate/(100+rate). For Zwrot 1,
                // CenaBrutto 123 and rate 23: gross 123, VAT 23, net 100. Each is printed negated:
                // -100, -23, -123.
                doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = (-1*((pozycja.Zwrot*pozycja.CenaBrutto)-(pozycja.Zwrot*pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc)/(100+pozycja.StawkaVAT_Wartosc))).ToString(Config.MoneyFormat).PadLeft(9) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = (-1*(pozycja.Zwrot*pozycja.CenaBrutto) * pozycja.StawkaVAT_Wartosc /(100+pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(8) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = (-1*pozycja.Zwrot*pozycja.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.RIGHT }
                    }
                );

                doc.AddSimpleLine(new string[] { GetSeparatorLine() });
            }

            // An empty line separates the returned block from the remaining block.
            doc.AddEmptyLine();
            doc.AddSimpleLine(new string[] { WzorzecDokumentu.GetEtykietaAttr("pozycje", "pozostalo_na_paragonie","POZOSTAŁO NA PARAGONIE") });

            // Items still on the receipt, meaning a positive price and positive AktIlosc. The same
            // derivation is used, but with a positive sign.
            var poz2 = Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0 && p.AktIlosc > 0);
            foreach (var pozycja in poz2)
            {
                doc.AddSimpleLine(
                        new LPLinePart[]
                        {
                            new LPLinePart() { Value = pozycja.Nazwa},
                            new LPLinePart() { Value = (pozycja.AktIlosc+" "+pozycja.Jm).PadLeft(9) },
                            new LPLinePart() { Value = "x" },
                            new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                        }
                    );

                doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = opisDoPozycji(pozycja) }
                    }
                );

                // Same formula on AktIlosc. For AktIlosc 2, CenaBrutto 123 and rate 23: gross 246,
                // VAT 46, net 200.
                doc.AddSimpleLine(
                    new LPLinePart[]
                    {
                        new LPLinePart() { Value = (pozycja.AktIlosc*pozycja.CenaBrutto - (pozycja.AktIlosc*pozycja.CenaBrutto) * pozycja.StawkaVAT_Wartosc/(100+pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(9) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = (pozycja.AktIlosc*pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc/(100+pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(8) },
                        new LPLinePart() { Value = "    " },
                        new LPLinePart() { Value = (pozycja.AktIlosc*pozycja.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.RIGHT }
                    }
                );

                doc.AddSimpleLine(new string[] { GetSeparatorLine() });
            }
        }
    }

    /// <summary>
    /// Layout for an invoice correction that changes only parties or payment term. It prints no
    /// item lines.
    /// </summary>
    public class DokumentLP_FakturaKorygujacaDane : DokumentLP
    {
        /// <summary>
        /// Keeps the original/copy marker. Hides the payment form and contractor in the header, and
        /// the VAT summary, amount-due panel, comment, ticket specification and extra lines before
        /// signatures in the footer.
        /// </summary>
        public DokumentLP_FakturaKorygujacaDane(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = true;
	      
            ReportHeaderElements["FormaPlatnosci"] = false;
            ReportHeaderElements["Kontrahent"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["DoZaplatyPanel"] = false;
            ReportFooterElements["Komentarz"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = false;
            ReportFooterElements["DodatkoweLiniePrzedPodpisami"] = false;

        }

        /// <summary>
        /// Same reference line as the receipt correction, but pointing to the original invoice.
        /// </summary>
        protected override void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);
            // Direct cast, so Dokument must be a DokumentFakturaKorygujacaVat.
            var doc_kor = (DokumentFakturaKorygujacaVat)Dokument;

            if(WzorzecDokumentu.IsVisible("naglowek","uwagi_numeroryginalu",true))
            {
                doc.AddSimpleLine(new LPLinePart[] {
                        new LPLinePart(){ Value=GetLabel("naglowek", "uwagi_numeroryginalu", "Do faktury " + doc_kor.FakturaOryginalna.NumerPelny+" z dnia "+doc_kor.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument))}
                });
            }
        }

        /// <summary>
        /// Replaces the item list with a before/after comparison of the corrected data.
        /// </summary>
        protected override void SekcjaPozycje(LPDocument doc)
        {
            var kor = (DokumentFakturaKorygujacaVat)Dokument;
            var oryginal= kor.FakturaOryginalna;

            // A layout for the original invoice with its default template, obtained from
            // DokumentLP.CreateDokument. It is used only to print the payment panel as it was
            // before the correction.
            var orygLP = DokumentLP.CreateDokument(oryginal, oryginal.DomyslnyWzorzec);

	    // Fixed headings that do not come from the template. Both headings always print, even when
	    // nothing differs.
	    doc.AddSimpleLine(new string[] {"DANE PRZED KOREKTĄ"});

            // Parties are compared by IdDanychKontrahenta. The three parties must be non-null on
            // both invoices, because each one is dereferenced here.
            if (oryginal.Kontrahent.IdDanychKontrahenta != kor.Kontrahent.IdDanychKontrahenta)
            {
                SekcjaKontrahentPanel(doc,"kontrahent", oryginal.Kontrahent);
                doc.AddEmptyLine();
            }
            if (oryginal.Odbiorca.IdDanychKontrahenta != kor.Odbiorca.IdDanychKontrahenta)
            {
                SekcjaKontrahentPanel(doc, "odbiorca", oryginal.Odbiorca);
                doc.AddEmptyLine();
            }
            if (oryginal.Platnik.IdDanychKontrahenta != kor.Platnik.IdDanychKontrahenta)
            {
                SekcjaKontrahentPanel(doc, "platnik", oryginal.Platnik);
                doc.AddEmptyLine();
            }
            // Payment terms are compared with Equals on the original's value, so that value must
            // be non-null.
            if (oryginal.TerminPlatnosci.Equals(kor.TerminPlatnosci) == false)
            {
                // Rendered through orygLP, so it goes through the original invoice's layout.
                orygLP.SekcjaPlatnoscPanel(doc, "PlatnosciPrzedKorektą");
                doc.AddEmptyLine();
            }

	    doc.AddSimpleLine(new string[] {"DANE PO KOREKCIE"});

            // Repeats the same four conditions in the same order, so the after block lists exactly
            // the sections shown in the before block.
            if (oryginal.Kontrahent.IdDanychKontrahenta != kor.Kontrahent.IdDanychKontrahenta)
            {
                SekcjaKontrahentPanel(doc, "kontrahent", kor.Kontrahent);
                doc.AddEmptyLine();
            }
            if (oryginal.Odbiorca.IdDanychKontrahenta != kor.Odbiorca.IdDanychKontrahenta)
            {
                SekcjaKontrahentPanel(doc, "odbiorca", kor.Odbiorca);
                doc.AddEmptyLine();
            }
            if (oryginal.Platnik.IdDanychKontrahenta != kor.Platnik.IdDanychKontrahenta)
            {
                SekcjaKontrahentPanel(doc, "platnik", kor.Platnik);
                doc.AddEmptyLine();
            }
            if (oryginal.TerminPlatnosci.Equals(kor.TerminPlatnosci) == false)
            {
                // Called on this layout rather than orygLP, with the same second argument as the
                // before-correction call.
                SekcjaPlatnoscPanel(doc, "PlatnosciPrzedKorektą");
                doc.AddEmptyLine();
            }
        }
    }
}
