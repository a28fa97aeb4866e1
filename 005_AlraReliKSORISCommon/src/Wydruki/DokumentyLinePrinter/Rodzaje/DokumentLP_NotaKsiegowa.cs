/*
 * Prints an accounting note on a line printer. The constructor turns off the original/copy marker
 * and the VAT-rate summary, and turns on notes above the number and the ticket specification. The
 * items section writes a two-line column header whose labels come from the template. It then
 * writes three lines for each position with a positive gross price, formatting the quantity
 * according to the position type.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_NotaKsiegowa : DokumentLP
    {
        public DokumentLP_NotaKsiegowa(AlraRel.iKSORIS.Common.Dokumenty.Dokument dokument, AlraRel.iKSORIS.Common.Dokumenty.DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = false;
            ReportHeaderElements["UwagiNadNumerem"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            int numer = 1;
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    Value=WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa")+" "+WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość")+" * "+WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto")
                },
            });

            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    Value=" "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_brutto", "Wartość brutto"),
                    Align=LPAlignment.Right
                }
            });

            doc.AddSimpleLine(GetSeparatorLine());
            foreach (var poz in Dokument.PozycjeDokumentu)
            {
                // Zero and negative prices are skipped; this is the same filter the other priced
                // layouts express as Where(CenaBrutto > 0).
                if (poz.CenaBrutto <= 0) continue;

                // For non-goods positions the quantity is truncated to an integer, so 2.5 prints
                // as "2". Goods use the "n" format with the item's Precyzja decimals: Precyzja 3
                // gives "n3", and 2.5 prints as "2.500", with grouping and decimal separators
                // following the current culture.
                string ilosc = ((int)poz.Ilosc).ToString();
                if (poz.Typ == (int)AlraRel.iKSORIS.Common.Dokumenty.TypPozycjiDokumentu.Towar)
                    ilosc = poz.Ilosc.ToString("n" + poz.Towar.Precyzja);

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value = poz.Nazwa},
                    new LPLinePart{Value=(ilosc+" "+poz.Jm).PadLeft(9) },
                    new LPLinePart{Value="x"},
                    new LPLinePart{Value=poz.CenaBrutto.ToString().PadLeft(8)},
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=opisDoPozycji(poz)},
                });

                // The gross value is the position's stored WartoscBrutto rather than quantity
                // times price, so any rounding in that stored figure is printed as is.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=poz.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align=LPAlignment.Right},
                });

                doc.AddSimpleLine(GetSeparatorLine());
                numer++;
            }
        }
    }
}
