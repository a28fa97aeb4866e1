/*
 * Prints a correcting VAT invoice on a line printer by extending DokumentLP. The constructor sets
 * header and footer flags, and the header hook adds a reference to the corrected invoice.
 * SekcjaPozycje lays out each position twice: first as it stood before the correction, then as it
 * should be after it. The before quantity is Zwrot plus AktIlosc, and the after quantity is
 * AktIlosc alone; name, price and rate are shared by both blocks. Net and VAT amounts are derived
 * from the gross total in place rather than read from stored values on the position.
 */
using System.Linq;

using AlraRel.iKSORIS.Common.Dokumenty;

using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    /// <summary>
    /// Faktura korygująca VAT
    /// </summary>
    public class DokumentLP_FakturaKorygujaca : DokumentLP
    {

        /// <summary>
        /// Sets the base class's OryginalKopia header flag and PodsumowanieStawekVAT footer flag to
        /// true; no other flag is touched here.
        /// </summary>
        public DokumentLP_FakturaKorygujaca(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = true;
        }

        protected override void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
            // The base content is written first, so the reference to the original invoice follows
            // it.
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);

            // The cast throws InvalidCastException if Dokument is not a
            // DokumentFakturaKorygujacaVat, so this printer must only be built for such documents.
            var doc1 = (AlraRel.iKSORIS.Common.Dokumenty.Rodzaje.DokumentFakturaKorygujacaVat)Dokument;

            // FakturaOryginalna is dereferenced only inside this visibility check, so when the
            // line is hidden the original invoice is never read. The text built from its
            // NumerPelny and its DataWystawienia, formatted with Config.DateFormatDokument, is
            // handed to GetLabel together with the section and key.
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true) == true)
            {
                doc.AddSimpleLine(
                    new LPLinePart()
                    {
                        Value = GetLabel("naglowek", "uwagi_numeroryginalu", "Do faktury " + doc1.FakturaOryginalna.NumerPelny + " z dnia " + doc1.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument))
                    }
                    );
            }

        }


        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            // When the cenanetto print setting is true, the header and every item line get an
            // extra net-price column. The setting is read again for each block below, so all lines
            // agree only while it stays unchanged during the print.
            if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto", false))
            {
                doc.AddSimpleLine(
                    new LPLinePart()
                    {
                        Value = WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa") + " " + 
                                WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość") + " * " + 
                                WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto") + " " + 
                                WzorzecDokumentu.GetKolumnaName("pozycje", "cena_netto", "Cena netto")
                    }
                    );
            }
            else
            {
                doc.AddSimpleLine(
                    new LPLinePart()
                    {
                        Value = WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa") + " " +
                                WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość") + " * " +
                                WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto")
                    }
                     );
            }

            // The second header row puts net value, VAT rate and VAT value on the left and gross
            // value right-aligned, matching the figures line printed under each block.
            doc.AddSimpleLine(
                        new LPLinePart()
                        {
                            Value = "   " + WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_netto", "Wartość netto") + "   " +
                                    WzorzecDokumentu.GetKolumnaName("pozycje", "stawka_vat", "Stawka VAT") + "    " +
                                    WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_vat", "Wartość VAT") + "   "
                        },
                        new LPLinePart()
                        {
                            Value = " " + WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_brutto", "Wartość brutto"),
                            Align = LPAlignment.Right
                        }
                    );

            doc.AddSimpleLine(GetSeparatorLine());
            int i = 1;
            // Positions whose gross price is zero or below are left out of the printout entirely.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // In the before block, the pre-correction quantity is rebuilt as the sum Zwrot
                // plus AktIlosc.
                doc.AddSimpleLine(new string[] { WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_jest", "JEST NA DOKUMENCIE KORYGOWANYM") });
                if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto", false))
                {
                    // PadLeft right-aligns quantity with unit in 9 characters and prices in 8;
                    // text longer than that is not cut, so the columns shift.
                    doc.AddSimpleLine(
                       new LPLinePart() { Value = pozycja.Nazwa },
                       new LPLinePart() { Value = ((pozycja.Zwrot + pozycja.AktIlosc) + " " + pozycja.Jm).PadLeft(9) },
                       new LPLinePart() { Value = "x" },
                       new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                       new LPLinePart() { Value = " " },
                       new LPLinePart() { Value = pozycja.CenaNetto.ToString(Config.MoneyFormat).PadLeft(8) }
                    );
                }
                else
                {
                    doc.AddSimpleLine(
                       new LPLinePart() { Value = pozycja.Nazwa },
                       new LPLinePart() { Value = ((pozycja.Zwrot + pozycja.AktIlosc) + " " + pozycja.Jm).PadLeft(9) },
                       new LPLinePart() { Value = "x" },
                       new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) }
                    );
                }
                doc.AddSimpleLine(new LPLinePart()
                {
                    Value = opisDoPozycji(pozycja)
                });
                // Gross is the summed quantity times CenaBrutto. VAT is extracted from gross as
                // gross*rate/(100+rate), and net is gross minus that VAT. For example, quantity 2
                // at 12.30 with rate 23 gives gross 24.60, VAT 24.60*23/123 = 4.60 and net 20.00.
                // StawkaVAT_Nazwa is only the printed label, while StawkaVAT_Wartosc drives the
                // arithmetic.
                doc.AddSimpleLine(
                    new LPLinePart() { Value = ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto - ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto) * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(9) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(8) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right }
                    );


                // The after block repeats the same three-line layout, with AktIlosc alone as the
                // quantity.
                doc.AddSimpleLine(new string[] { WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_ma_byc", "MA BYĆ PO KOREKCIE") });
                if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto", false))
                {
                    doc.AddSimpleLine(
                       new LPLinePart() { Value = pozycja.Nazwa },
                       new LPLinePart() { Value = (pozycja.AktIlosc + " " + pozycja.Jm).PadLeft(9) },
                       new LPLinePart() { Value = "x" },
                       new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                       new LPLinePart() { Value = " " },
                       new LPLinePart() { Value = pozycja.CenaNetto.ToString(Config.MoneyFormat).PadLeft(8) }
                     );
                }
                else
                {
                    doc.AddSimpleLine(
                       new LPLinePart() { Value = pozycja.Nazwa },
                       new LPLinePart() { Value = (pozycja.AktIlosc + " " + pozycja.Jm).PadLeft(9) },
                       new LPLinePart() { Value = "x" },
                       new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) }
                     );
                }
                doc.AddSimpleLine(new LPLinePart()
                {
                    Value = opisDoPozycji(pozycja)
                });
                // This uses the same derivation as the before block, with AktIlosc instead of the
                // summed quantity. For example, AktIlosc 1 at 12.30 with rate 23 gives gross
                // 12.30, VAT 2.30 and net 10.00.
                doc.AddSimpleLine(
                    new LPLinePart() { Value = (pozycja.AktIlosc * pozycja.CenaBrutto - pozycja.AktIlosc * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(9) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = (pozycja.AktIlosc * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(8) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = (pozycja.AktIlosc * pozycja.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right }
                   );
                i++;
                // A separator closes each position's before-and-after pair.
                doc.AddSimpleLine(GetSeparatorLine());
            }


        }


    }
}
