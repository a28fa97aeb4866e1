/*
 * Prints the item section of a donation declaration on a line printer as two columns, name and
 * gross value. The constructor switches off the footer VAT-rate summary, so no per-rate totals
 * follow the list.
 */
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_DeklaracjaDarowizny : DokumentLP
    {
        public DokumentLP_DeklaracjaDarowizny(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // Turning this flag off keeps the footer VAT-rate summary out of the printout, since
            // the item rows carry no rate or tax columns to sum.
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
            // Only items with a positive unit gross price are printed, and zero or negative ones
            // are skipped, so a document with no such items prints just the header and separators.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = pozycja.Nazwa },
                    new LPLinePart(){ Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right },
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart(){ Value = opisDoPozycji(pozycja) },
                });
                doc.AddSimpleLine(new[] { GetSeparatorLine() });
                nr++;
            }
        }
    }
}
