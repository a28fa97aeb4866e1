/*
 * Prints a correction document on a line printer, showing each item twice: as it stood on the
 * corrected document and as it must be after the correction. The constructor sets header and
 * footer flags, and the header override adds a line referring to the original invoice.
 * SekcjaPozycje derives net, tax and gross for both states from the quantity, unit gross price and
 * VAT rate of each item rather than from stored totals. The document passed in must be a
 * DokumentFakturaKorygujacaVat, because the header override casts it.
 */
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Wydruki.DokumentyLinePrinter.Rodzaje
{
    public class DokumentLP_KWZ : DokumentLP
    {

        public DokumentLP_KWZ(Dokument dokument, DokumentWzorzec wzorzec) : base(dokument, wzorzec)
        {
            // These keys sit in the header and footer flag maps inherited from DokumentLP. The
            // footer VAT-rate summary is off because each item row already shows its own rate and
            // tax.
            ReportHeaderElements["OryginalKopia"] = true;
            ReportFooterElements["PodsumowanieStawekVAT"] = false;
        }

        /// <summary>
        /// Extends the remarks under the document number with a line naming the original invoice
        /// and its issue date.
        /// </summary>
        protected override void AddSekcjaNaglowekUwagiPodNumerem(LPDocument doc)
        {
            // The base remarks are added first, so the original-invoice reference prints beneath
            // them.
            base.AddSekcjaNaglowekUwagiPodNumerem(doc);

            // This is a direct cast, so any other Dokument type throws InvalidCastException here,
            // after the base remarks have been added.
            var f = (DokumentFakturaKorygujacaVat)Dokument;

            // The reference line is added only when the template marks
            // naglowek/uwagi_numeroryginalu as visible.
            if (WzorzecDokumentu.IsVisible("naglowek", "uwagi_numeroryginalu", true))
            {
                doc.AddSimpleLine(new LPLinePart[] {
                    new LPLinePart(){
                        // GetLabel gets the composed text as its third argument, built from the
                        // original invoice's full number and its issue date formatted with
                        // Config.DateFormatDokument.
                        Value = GetLabel(
                            "naglowek",
                            "uwagi_numeroryginalu",
                            $"Do faktury {f.FakturaOryginalna.NumerPelny} z dnia {f.FakturaOryginalna.DataWystawienia.ToString(Config.DateFormatDokument)}")
                    },
                });

            }
            
        }

        /// <summary>
        /// Writes the items table. For every listed item it prints a before block and an after
        /// block, and each block has a quantity line, the description from opisDoPozycji and a
        /// value line.
        /// </summary>
        protected override void SekcjaPozycje(LPDocument doc)
        {
            doc.AddSimpleLine(new[] { GetSeparatorLine() });
            // The header has two lines, matching the quantity line and the value line that each
            // block prints per item.
            doc.AddSimpleLine(new LPLinePart[]
            {
                new LPLinePart(){ Value = "Nazwa  Ilość * Cena Jedn. Brutto" },
            });
            doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
            {
                new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "   Wart. Netto   Stawka    Podatek   " },
                new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = " Wart. Brutto" , Align = AlraRel.IKSORIS.Printers.LinePrinterInterface.LPAlignment.Right},
            });
            doc.AddSimpleLine(new[] { GetSeparatorLine() });

            int nr = 1;
            // Only items with a positive unit gross price are listed.
            foreach (var pozycja in Dokument.PozycjeDokumentu.Where(p => p.CenaBrutto > 0))
            {
                // The first block shows the state before correction, where the quantity is Zwrot +
                // AktIlosc.
                doc.AddSimpleLine(new[]
                {
                    "JEST NA DOKUMENCIE KORYGOWANYM"
                });
                // PadLeft right-aligns the quantity and unit in nine characters and the unit price
                // in eight. Longer values are not cut.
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

                // Net is gross minus the tax contained in it, where tax = gross * rate / (100 +
                // rate). For example, Zwrot 1, AktIlosc 2, CenaBrutto 12.30 and rate 23 give
                // quantity 3, gross 36.90, tax 36.90 * 23 / 123 = 6.90 and net 30.00.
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
                // The second block shows the state after correction, using AktIlosc alone. With
                // the numbers above this gives gross 24.60, tax 4.60 and net 20.00.
                doc.AddSimpleLine(new[] { "MA BYĆ PO KOREKCIE" });
                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.Nazwa },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = (pozycja.AktIlosc.ToString() + " " + pozycja.Jm).PadLeft(9) },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = "x" },
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = pozycja.CenaBrutto.ToString().PadLeft(8) },
                });

                doc.AddSimpleLine(new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart[]
                {
                    new AlraRel.IKSORIS.Printers.LinePrinterInterface.LPLinePart(){ Value = opisDoPozycji(pozycja) },
                });

                // These are the same formulas as the first block with Zwrot left out, so the two
                // blocks differ in gross by Zwrot * CenaBrutto.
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
                // A separator closes each item's pair of blocks.
                doc.AddSimpleLine(new[] { GetSeparatorLine() });
            }
        }
    }
}
