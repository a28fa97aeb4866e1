/*
 * Prints a DokumentLP-based document whose position section is a two-column Opis/Kwota list. Each
 * position with a non-zero gross price becomes one line holding the document's Uwagi text and that
 * position's gross value.
 */
using System.Linq;
using AlraRel.iKSORIS.Common.Dokumenty;

using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_WplataWyplata : DokumentLP
    {
        /// <summary>
        /// Sets the UwagiPodOryginalKopia and FormaPlatnosci header flags and the DoZaplatyPanel
        /// footer flag to false.
        /// </summary>
        public DokumentLP_WplataWyplata(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["UwagiPodOryginalKopia"] = false;
            ReportFooterElements["DoZaplatyPanel"] = false;
            ReportHeaderElements["FormaPlatnosci"] = false;
        }


        protected override void SekcjaPozycje(LPDocument doc)
        {

            doc.AddSimpleLine(GetSeparatorLine());
            doc.AddSimpleLine(
                 new LPLinePart()
                 {
                     Value = "Opis"
                 },
                 new LPLinePart()
                 {
                     Value = "Kwota",
                     Align = LPAlignment.Right
                 }
            );

            doc.AddSimpleLine(GetSeparatorLine());
            int i = 1;
            // The non-zero filter keeps negative gross prices as well. Every line repeats the same
            // Dokument.Uwagi text as its description.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto != 0))
            {
                doc.AddSimpleLine(
                    new LPLinePart() { Value = Dokument.Uwagi },
                    new LPLinePart() { Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat), Align = LPAlignment.Right }
                    );

                i++;
            }

            // A single separator closes the list, so with no matching positions the header prints
            // between three separators.
            doc.AddSimpleLine(GetSeparatorLine());
        }




    }
}
