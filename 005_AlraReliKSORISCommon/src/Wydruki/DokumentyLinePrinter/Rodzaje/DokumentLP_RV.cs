/*
 * Writes the item section of a line-printer document: a two-line column header between separator
 * lines, then three lines and a separator for every item whose gross price is positive. The
 * document, its items, the money format and the separator come from the inherited DokumentLP
 * members.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.iKSORIS.Common.Dokumenty;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_RV : DokumentLP
    {
        public DokumentLP_RV(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            doc.AddSimpleLine(new LPLinePart { Value = "Nazwa  Numer vouchera" });
            doc.AddSimpleLine(
                new LPLinePart { Value = "   Wart. Netto   Stawka    Podatek   " },
                new LPLinePart { Value = " Wart. Brutto", Align = LPAlignment.Right }
                );
            doc.AddSimpleLine(GetSeparatorLine());
            // Items with zero or negative gross price print nothing at all.
            foreach (DokumentPozycja pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // The name and the voucher id share one line.
                doc.AddSimpleLine(
                    new LPLinePart { Value = pozycja.Nazwa },
                    new LPLinePart { Value = pozycja.IdBonu.ToString() }
                    );
                doc.AddSimpleLine(
                    new LPLinePart { Value = opisDoPozycji(pozycja) }
                    );
                // Fields are padded to 9, 4, 8 and 8 characters with four-space gaps; PadLeft
                // never truncates, so longer values push later columns right.
                doc.AddSimpleLine(
                    new LPLinePart { Value = pozycja.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9) },
                    new LPLinePart { Value = "    " },
                    new LPLinePart { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new LPLinePart { Value = "    " },
                    new LPLinePart { Value = pozycja.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8) },
                    new LPLinePart { Value = "    " },
                    new LPLinePart { Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right }
                    );
                doc.AddSimpleLine(GetSeparatorLine());
            }
        }
    }
}
