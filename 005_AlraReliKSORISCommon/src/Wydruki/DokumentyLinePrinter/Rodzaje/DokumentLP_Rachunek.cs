/*
 * Prints a Rachunek document on a line printer by extending DokumentLP with a position section
 * that has no VAT columns. After a fixed header, each position with a gross price above zero gets
 * one line with name, quantity, unit price and gross value. Its opisDoPozycji description and a
 * separator follow.
 */
using System.Linq;

using AlraRel.iKSORIS.Common.Dokumenty;

using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_Rachunek : DokumentLP
    {
        /// <summary>
        /// Sets the OryginalKopia and UwagiNadNumerem header flags to true.
        /// </summary>
        public DokumentLP_Rachunek(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            ReportHeaderElements["OryginalKopia"] = true;
            ReportHeaderElements["UwagiNadNumerem"] = true;
        }


        protected override void SekcjaPozycje(LPDocument doc)
        {

            doc.AddSimpleLine(GetSeparatorLine());
            // The header text here is a fixed literal, not read from the document template.
            doc.AddSimpleLine(
                new LPLinePart()
                {
                    Value = "Nazwa  Ilość * Cena Jedn. Brutto "
                },
               new LPLinePart()
               {
                   Value = " Wart. Brutto",
                   Align = LPAlignment.Right
               }
            );

            doc.AddSimpleLine(GetSeparatorLine());
            int i = 1;
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // Ilosc goes through plain ToString with no rounding or cast before padding. The
                // gross value is right-aligned without a fixed width.
                doc.AddSimpleLine(
                    new LPLinePart() { Value = pozycja.Nazwa },
                    new LPLinePart() { Value = (pozycja.Ilosc + " " + pozycja.Jm).PadLeft(9) },
                    new LPLinePart() { Value = "x" },
                    new LPLinePart() { Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                    new LPLinePart() { Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat), Align = LPAlignment.Right }
                    );
                doc.AddSimpleLine(new LPLinePart()
                {
                    Value = opisDoPozycji(pozycja)
                });

                doc.AddSimpleLine(GetSeparatorLine());
                i++;
            }


        }


    }
}
