/*
 * Prints a free-of-charge receipt. The constructor turns off the original/copy marker, the notes,
 * the VAT summary, the payment form, the due-amount panel, the counterparty and the signatures,
 * and turns on the ticket specification. The items section lists only positions whose gross price
 * is exactly zero, showing their name, quantity and description but no amounts.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_ParagonBezplatny : DokumentLP
    {
        public DokumentLP_ParagonBezplatny(AlraRel.iKSORIS.Common.Dokumenty.Dokument dokument, AlraRel.iKSORIS.Common.Dokumenty.DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = false;
            ReportHeaderElements["UwagiNadNumerem"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
            ReportHeaderElements["FormaPlatnosci"] = false;
            ReportFooterElements["SpecyfikacjaBiletow"] = true;
            ReportFooterElements["DoZaplatyPanel"] = false;
            ReportHeaderElements["Kontrahent"] = false;
            ReportFooterElements["Podpisy"] = false;
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());

            int numer = 1;
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    // The column header is fixed text rather than a label taken from the template.
                    Value="Nazwa  Ilość"
                },
            });
            doc.AddSimpleLine(GetSeparatorLine());
            // Testing for exactly zero selects the complement of the CenaBrutto > 0 filter used by
            // the priced layouts, so a position with a negative price appears in neither.
            foreach (var poz in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto == 0))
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

                numer++;
            }
        }
    }
}
