/*
 * Prints an order on a line printer with both the VAT-rate summary and the ticket specification
 * turned on. The items section writes a fixed two-line column header. For each position with a
 * positive gross price it then writes a name, quantity and unit-price line, a description line,
 * and a line with net value, VAT rate name, VAT amount and gross value taken from the position's
 * stored totals.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_Zamowienie : DokumentLP
    {
        public DokumentLP_Zamowienie(AlraRel.iKSORIS.Common.Dokumenty.Dokument dokument, AlraRel.iKSORIS.Common.Dokumenty.DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportFooterElements["PodsumowanieStawekVAT"] = true;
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
                    Value="Nazwa  Ilość * Cena Jedn. Brutto"
                },
            });
            // The second header line matches the third line printed for each position: net, rate
            // and tax on the left, with gross aligned right.
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    Value="   Wart. Netto   Stawka    Podatek   "
                },
                new LPLinePart
                {
                    Value=" Wart. Brutto",
                    Align=LPAlignment.Right
                }
            });

            doc.AddSimpleLine(GetSeparatorLine());
            foreach (var poz in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=poz.Nazwa},
                    new LPLinePart{Value=(poz.Ilosc.ToString()+" "+poz.Jm).PadLeft(9) },
                    new LPLinePart{Value="x"},
                    new LPLinePart{Value=poz.CenaBrutto.ToString().PadLeft(8)},
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=opisDoPozycji(poz)},
                });

                // All values are read from the position rather than recomputed, so net plus VAT
                // equals gross only as far as the stored figures agree. The four-space parts
                // separate the columns, and the rate name is left-padded to at least four
                // characters.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=poz.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9)},
                    new LPLinePart{Value="    "},
                    new LPLinePart{Value=poz.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart{Value="    "},
                    new LPLinePart{Value=poz.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8)},
                    new LPLinePart{Value="    "},
                    new LPLinePart{Value=poz.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align=LPAlignment.Right},
                });

                doc.AddSimpleLine(GetSeparatorLine());

                numer++;
            }
        }
    }
}
