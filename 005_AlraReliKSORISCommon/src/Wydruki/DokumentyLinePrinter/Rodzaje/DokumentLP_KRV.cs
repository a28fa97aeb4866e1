/*
 * Lays out a voucher-realisation correction document for a line printer by extending the base
 * layout. The header remark section adds a line naming the original document's number and issue
 * date. The item section prints a two-line column header, then a block for each item with a
 * positive gross price.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{

    public class DokumentLP_KRV : DokumentLP
    {
        public DokumentLP_KRV(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {

        }


        protected override void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
            // Base lines are added first, so the reference line follows them.
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);
            // The cast runs before the visibility check, so a document of another type throws
            // InvalidCastException even when the line is hidden.
            var dok = (DokumentKorektaRealizacjiVoucherow)Dokument;
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                // The composed reference text is passed to GetLabel together with the section and
                // key used in the visibility check.
                doc.AddSimpleLine(new LPLinePart()
                {
                    Value = this.GetLabel("naglowek", "uwagi_numeroryginalu", "Do dokumentu " + dok.RVOryginalne.NumerPelny + " z dnia " + dok.RVOryginalne.DataWystawienia.ToString(Config.DateFormatDokument), (Dictionary<string, object>)null)
                });
            }
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            int nr = 1;
            doc.AddSimpleLine(new LPLinePart() { Value = "Nazwa  Numer vouchera  Status" });
            doc.AddSimpleLine(new LPLinePart() { Value = "   Wart. Netto   Stawka    Podatek   " },
                              new LPLinePart() { Value = " Wart. Brutto", Align = LPAlignment.Right });
            doc.AddSimpleLine(GetSeparatorLine());
            // Items whose CenaBrutto is zero or negative are left out.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // PadLeft(9) right-aligns the voucher id without truncating it; for example, id 42
                // becomes seven spaces then "42". Every printed item gets the same fixed status
                // text.
                doc.AddSimpleLine(new LPLinePart() { Value = pozycja.Nazwa },
                                new LPLinePart() { Value = pozycja.IdBonu.ToString().PadLeft(9) },
                                  new LPLinePart() { Value = "ZWRÓCONY" });
                doc.AddSimpleLine(new LPLinePart() { Value = opisDoPozycji(pozycja) });
                // This amounts line follows the column order of the second header line.
                doc.AddSimpleLine(new LPLinePart() { Value = pozycja.WartoscNetto.ToString(Config.MoneyFormat).PadLeft(9) },
                               new LPLinePart() { Value = "    " },
                               new LPLinePart() { Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                               new LPLinePart() { Value = "    " },
                               new LPLinePart() { Value = pozycja.WartoscVat.ToString(Config.MoneyFormat).PadLeft(8) },
                               new LPLinePart() { Value = "    " },
                               new LPLinePart() { Value = pozycja.WartoscBrutto.ToString(Config.MoneyFormat).PadLeft(8), Align = LPAlignment.Right });
                doc.AddSimpleLine(GetSeparatorLine());

                nr++;
            }
        }
    }
}
