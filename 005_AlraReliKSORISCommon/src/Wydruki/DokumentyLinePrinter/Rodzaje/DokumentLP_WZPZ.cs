/*
 * Prints a document's items on a line printer with quantity, unit gross price, net, VAT rate, tax
 * and gross per item. The amounts come from the item's stored WartoscNetto, WartoscVat and
 * WartoscBrutto. The constructor turns on the original/copy marker, the remarks above the number
 * and the ticket specification in the footer, and turns off the VAT-rate summary.
 */
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_WZPZ : DokumentLP
    {

        public DokumentLP_WZPZ(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // These keys belong to the header and footer flag maps inherited from DokumentLP.
            ReportHeaderElements["OryginalKopia"] = true;
            ReportHeaderElements["UwagiNadNumerem"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            int nr = 1;
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart(){ Value = "Nazwa  Ilość * Cena Jedn. Brutto" },
            });
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart(){ Value = "   Wart. Netto   Stawka    Podatek   " },
                new LPLinePart(){ Value = " Wart. Brutto" , Align = LPAlignment.Right},
            });
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            // Items with zero or negative unit gross price are skipped.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // The quantity shown is Ilosc, printed with its unit in at least nine characters,
                // followed by x and the unit price in at least eight.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = pozycja.Nazwa },
                    new LPLinePart(){ Value = (pozycja.Ilosc.ToString() + " " + pozycja.Jm).PadLeft(9) },
                    new LPLinePart(){ Value = "x" },
                    new LPLinePart(){ Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = opisDoPozycji(pozycja) },
                });

                // These amounts are the item's stored values and are not derived here from price
                // and rate. Each is padded to at least eight or nine characters.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = pozycja.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9) },
                    new LPLinePart(){ Value = "    " },
                    new LPLinePart(){ Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart(){ Value = "    " },
                    new LPLinePart(){ Value = pozycja.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8) },
                    new LPLinePart(){ Value = "    " },
                    new LPLinePart(){ Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right },
                });
                // A separator follows each item's three lines.
                doc.AddSimpleLine(new[] { GetSeparatorLine() });
                nr++;
            }
        }
    }
}
