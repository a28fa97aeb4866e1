/*
 * Prints a correction of an accounting note on a line printer, built on DokumentLP. The
 * constructor switches off the original/copy marker and the VAT-rate summary. The header hook adds
 * a reference to the corrected note under the base header notes. The items section prints each
 * priced position twice: as it stood on the corrected document and as it stands after correction.
 * Both blocks come from the same position, so the "before" quantity is rebuilt as Zwrot plus
 * AktIlosc rather than read from the original note.
 */
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_KorektaNoty : DokumentLP
    {
        public DokumentLP_KorektaNoty(AlraRel.iKSORIS.Common.Dokumenty.Dokument dokument, AlraRel.iKSORIS.Common.Dokumenty.DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // Only these two keys are changed here; every other header and footer flag keeps
            // whatever the base constructor set.
            ReportHeaderElements["OryginalKopia"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
        }

        protected override void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
            // The base content is added first, so the reference to the original note is printed
            // beneath it.
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);
            // The cast requires the printed document to be a correction note; any other Dokument
            // type throws InvalidCastException here.
            DokumentKorektaNotyKsiegowej dokument = (DokumentKorektaNotyKsiegowej)this.Dokument;
            // The reference line is added only when the template marks this header label visible.
            // The text passed is the default label, built from the original note's full number and
            // issue date formatted with Config.DateFormatDokument.
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu"))
            {
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=GetLabel("naglowek", "uwagi_numeroryginalu", "Do noty "+dokument.NotaOryginalna.NumerPelny+" z dnia "+dokument.NotaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument))}
                });
            }
        }

        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(GetSeparatorLine());
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    Value=WzorzecDokumentu.GetKolumnaName("pozycje", "nazwa", "Nazwa")+" "+WzorzecDokumentu.GetKolumnaName("pozycje", "ilosc", "Ilość")+" * "+WzorzecDokumentu.GetKolumnaName("pozycje", "cena_brutto", "Cena brutto")
                },
            });

            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart
                {
                    Value =" "+WzorzecDokumentu.GetKolumnaName("pozycje", "wartosc_brutto", "Wartość brutto"),
                    Align=LPAlignment.Right
                }
            });

            doc.AddSimpleLine(GetSeparatorLine());
            int numer = 1;
            // Only positions with a positive gross price are printed. For example, with Zwrot 2,
            // AktIlosc 3 and CenaBrutto 10, the first block shows quantity 5 and value 50, and the
            // second shows quantity 3 and value 30.
            foreach (var poz in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                doc.AddSimpleLine(WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_jest", "JEST NA DOKUMENCIE KORYGOWANYM"));
                // The quantity with its unit is left-padded to at least nine characters, which
                // lines up the "x" and price columns; longer text is not cut.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value = poz.Nazwa},
                    new LPLinePart{Value=((poz.Zwrot+poz.AktIlosc).ToString()+" "+poz.Jm).PadLeft(9) },
                    new LPLinePart{Value="x"},
                    new LPLinePart{Value=poz.CenaBrutto.ToString().PadLeft(8)},
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=opisDoPozycji(poz)},
                });

                // The "before" value is recomputed as quantity times price, not taken from a
                // stored total, and is formatted with Config.MoneyFormat.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=((poz.Zwrot+poz.AktIlosc)*poz.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align=LPAlignment.Right},
                });

                doc.AddSimpleLine(WzorzecDokumentu.GetEtykietaAttr("pozycje", "korekta_ma_byc", "MA BYĆ PO KOREKCIE"));
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value = poz.Nazwa},
                    new LPLinePart{Value=((poz.AktIlosc).ToString()+" "+poz.Jm).PadLeft(9) },
                    new LPLinePart{Value="x"},
                    new LPLinePart{Value=poz.CenaBrutto.ToString().PadLeft(8)},
                });

                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=opisDoPozycji(poz)},
                });

                // The after-correction value uses AktIlosc alone, so it differs from the block
                // above by Zwrot times the price.
                doc.AddSimpleLine(new LPLinePart[]
                {
                    new LPLinePart{Value=(poz.AktIlosc*poz.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align=LPAlignment.Right},
                });

                numer++;
                doc.AddSimpleLine(GetSeparatorLine());
            }
        }
    }
}
