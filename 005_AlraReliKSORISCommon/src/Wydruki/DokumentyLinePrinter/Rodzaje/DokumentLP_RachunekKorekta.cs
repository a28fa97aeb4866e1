/*
 * Prints a correction document on a line printer on top of DokumentLP_FakturaKorygujaca. It turns
 * off the original/copy marker and the footer VAT-rate summary, and it adds a header line
 * referring to the corrected document. Each item is listed as it was before and as it must be
 * after the correction. Net, tax and gross for both states are computed here from quantities, unit
 * gross price and VAT rate rather than read from stored totals. The header override requires the
 * document to be a DokumentFakturaKorygujacaVat.
 */
using System.Linq;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_RachunekKorekta : DokumentLP_FakturaKorygujaca
    {

        public DokumentLP_RachunekKorekta(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // Both flags are overwritten after the base constructor has run, so these values
            // replace whatever DokumentLP_FakturaKorygujaca set for the same keys.
            ReportHeaderElements["OryginalKopia"] = false;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
        }

        /// <summary>
        /// Adds, under the document number, a line naming the corrected document and its issue
        /// date, after whatever the base class prints there.
        /// </summary>
        protected override void AddSekcjaNaglowekUwagiPodNumerem(AlraRel.IKSORIS.Printers.LinePrinterInterface.LPDocument doc)
        {
            // Calling the base first keeps the inherited remarks above the reference line.
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);

            // This is a direct cast, so a document of any other type throws InvalidCastException
            // here, after the base remarks are already added.
            var f = (DokumentFakturaKorygujacaVat)Dokument;

            // The reference line appears only when the template marks
            // naglowek/uwagi_numeroryginalu as visible.
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[] {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){
                        // The third argument to GetLabel is built from the original's full number
                        // and its issue date in Config.DateFormatDokument.
                        Value = GetLabel(
                            "naglowek",
                            "uwagi_numeroryginalu",
                            $"Do rachunku {f.FakturaOryginalna.NumerPelny} z dnia {f.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument)}")
                    },
                });

            }
            
        }

        /// <summary>
        /// Replaces the inherited item table. For each listed item it prints a before block and an
        /// after block, and each has a quantity line, the opisDoPozycji description and a value
        /// line.
        /// </summary>
        protected override void SekcjaPozycje(AlraRel.IKSORIS.Printers.LinePrinterInterface.LPDocument doc)
        {
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
            {
                new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "Nazwa  Ilość * Cena Jedn. Brutto" },
            });
            // The second header line names the columns of the value line: net, rate, tax and
            // gross.
            doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
            {
                new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "   Wart. Netto   Stawka    Podatek   " },
                new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = " Wart. Brutto" , Align = AlraRel.IKSORIS.Printers.LinePrinterInterface.LPAlignment.Right},
            });
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            int nr = 1;
            // Items with zero or negative unit gross price are skipped.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // The first block shows the corrected document's state, where the quantity is
                // Zwrot + AktIlosc.
                doc.AddSimpleLine(new[]
                {
                    "JEST NA DOKUMENCIE KORYGOWANYM"
                });
                // Quantity with unit is padded to nine characters and the unit price to eight.
                // Longer values are not cut.
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.Nazwa },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = ((pozycja.Zwrot + pozycja.AktIlosc).ToString() + " " + pozycja.Jm).PadLeft(9) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "x" },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                });

                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = opisDoPozycji(pozycja) },
                });

                // Tax is taken out of gross as gross * rate / (100 + rate), and net is the
                // remainder. For example, Zwrot 2, AktIlosc 1, CenaBrutto 10.80 and rate 8 give
                // quantity 3, gross 32.40, tax 32.40 * 8 / 108 = 2.40 and net 30.00.
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto - (pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(9) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "    " },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "    " },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(8) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "    " },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = ((pozycja.Zwrot + pozycja.AktIlosc) * pozycja.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8) , Align = AlraRel.IKSORIS.Printers.LinePrinterInterface.LPAlignment.Right },
                });
                // The second block shows the state after correction, with AktIlosc alone as the
                // quantity.
                doc.AddSimpleLine(new[] { "MA BYĆ PO KOREKCIE" });
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.Nazwa },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = (pozycja.AktIlosc.ToString() + " " + pozycja.Jm).PadLeft(9) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "x" },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                });

                // The description repeats here so each block reads on its own.
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = opisDoPozycji(pozycja) },
                });

                // These are the same formulas with Zwrot dropped. For the example above, quantity
                // 1 gives gross 10.80, tax 0.80 and net 10.00.
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = (pozycja.AktIlosc * pozycja.CenaBrutto - pozycja.AktIlosc * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(9) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "    " },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.StawkaVAT_Nazwa.PadLeft(4) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "    " },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = (pozycja.AktIlosc * pozycja.CenaBrutto * pozycja.StawkaVAT_Wartosc / (100 + pozycja.StawkaVAT_Wartosc)).ToString(Config.MoneyFormat).PadLeft(8) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "    " },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = (pozycja.AktIlosc * pozycja.CenaBrutto).ToString(Config.MoneyFormat).PadLeft(8), Align = AlraRel.IKSORIS.Printers.LinePrinterInterface.LPAlignment.Right },
                });
                nr++;
                // A separator ends each item's pair of blocks.
                doc.AddSimpleLine(new[] { GetSeparatorLine() });
            }
        }
    }
}
