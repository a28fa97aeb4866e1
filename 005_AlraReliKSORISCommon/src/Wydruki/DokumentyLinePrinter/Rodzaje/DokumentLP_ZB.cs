/*
 * Prints a ZB document on a line printer with the VAT-rate summary turned off. It lists each
 * position that has a positive gross price by name, quantity with unit, and description, without
 * prices or values.
 */
using System.Linq;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_ZB : DokumentLP
    {
        public DokumentLP_ZB(AlraRel.iKSORIS.Common.Dokumenty.Dokument dokument, AlraRel.iKSORIS.Common.Dokumenty.DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());

            int lp = 1;

            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    Value="Nazwa  Ilość"
                },
            });
            doc.AddSimpleLine(GetSeparatorLine());
            // Zero-priced positions are left out here; those are the ones the free-receipt layout
            // prints instead. The quantity uses the plain ToString of Ilosc, without the per-item
            // precision applied on accounting notes.
            foreach (var poz in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value = poz.Nazwa},
                    new LPLinePart{Value=(poz.Ilosc.ToString()+" "+poz.Jm).PadLeft(9)}
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=opisDoPozycji(poz)},
                });

                doc.AddSimpleLine(GetSeparatorLine());
                lp++;
            }
        }
    }
}
