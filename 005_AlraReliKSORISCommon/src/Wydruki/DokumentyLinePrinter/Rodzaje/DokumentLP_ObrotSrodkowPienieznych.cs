/*
 * Prints the item section of a cash-turnover document on a line printer as two columns, name and
 * gross value. The constructor switches off the footer VAT-rate summary.
 */
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_ObrotSrodkowPienieznych : DokumentLP
    {
        public DokumentLP_ObrotSrodkowPienieznych(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            int nr = 1;
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart(){ Value = "Nazwa" },
                new LPLinePart(){ Value = " Wart. Brutto" , Align = LPAlignment.Right},
            });
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            // Keeps every item whose gross price is non-zero, negative ones included. Only
            // zero-priced items are left out.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto != 0))
            {
                // The value column shows the item's stored WartoscBrutto, padded to at least eight
                // characters and right-aligned.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = pozycja.Nazwa },
                    new LPLinePart(){ Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right },
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = opisDoPozycji(pozycja) },
                });
                // Each item, together with its description line from opisDoPozycji, ends with a
                // separator.
                doc.AddSimpleLine(new[] { GetSeparatorLine() });
                nr++;
            }
        }
    }
}
