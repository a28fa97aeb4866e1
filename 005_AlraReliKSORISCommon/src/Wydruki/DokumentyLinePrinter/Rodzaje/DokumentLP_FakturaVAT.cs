/*
 * Prints a VAT invoice on a line printer by extending DokumentLP. The constructor sets four header
 * and footer flags. SekcjaPozycje writes a two-row column header, then three lines and a separator
 * for each position with a gross price above zero. The net, VAT and gross figures come straight
 * from the position's WartoscNetto, WartoscVat and WartoscBrutto, with nothing recomputed. The
 * quantity's format depends on the position's Typ.
 */
using System.Linq;

using AlraRel.iKSORIS.Common.Dokumenty;

using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_FakturaVAT : DokumentLP
    {
        /// <summary>
        /// Sets OryginalKopia and UwagiNadNumerem in the header flags, and PodsumowanieStawekVAT
        /// and SpecyfikacjaBiletow in the footer flags, to true.
        /// </summary>
        public DokumentLP_FakturaVAT(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = true;
            ReportHeaderElements["UwagiNadNumerem"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = true;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
        }


        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            int i = 1;

            // The cenanetto setting adds a net-price column here to the header and, below, to
            // every item line.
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

   


            // Positions with a zero or negative gross price are skipped.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // By default the quantity is cast to int, which drops any fraction, so 2.75 prints
                // as 2.
                string ilosc = ((int)pozycja.Ilosc).ToString();
                // For Typ 3 the quantity keeps Towar.Precyzja decimal places through the "n"
                // format. For example, precision 3 turns 2.75 into 2.750, with the current
                // culture's separators. Towar must therefore be set on such positions.
                if (pozycja.Typ == 3)
                {
                    ilosc = (pozycja.Ilosc).ToString("n" + pozycja.Towar.Precyzja);
                }

                if (UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|wydruk|cenanetto", false))
                {
                    doc.AddSimpleLine(
                        new LPLinePart() { Value = pozycja.Nazwa },
                        new LPLinePart() { Value = (ilosc + " " + pozycja.Jm).PadLeft(9) },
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
                        new LPLinePart() { Value = (ilosc + " " + pozycja.Jm).PadLeft(9) },
                        new LPLinePart() { Value = "x" },
                        new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) }
                        );
                }
                // Each position's description line from opisDoPozycji comes between its item line
                // and its value line.
                doc.AddSimpleLine(
                    new LPLinePart()
                    {
                        Value = opisDoPozycji(pozycja)
                    }
                    );
                // PadLeft widens the values to 9, 4 and 8 characters so they sit under the header
                // columns; longer text is not shortened.
                doc.AddSimpleLine(
                    new LPLinePart() { Value = pozycja.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = pozycja.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8) },
                    new LPLinePart() { Value = "    " },
                    new LPLinePart() { Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right }
                    );
                // A separator follows every position, so the section ends on one.
                doc.AddSimpleLine(GetSeparatorLine());
                i++;
            }


        }


    }
}
