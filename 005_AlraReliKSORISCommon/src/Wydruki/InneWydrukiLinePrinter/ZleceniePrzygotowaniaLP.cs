/*
 * Lays out a preparation order as a line-printer document and sends it to a printer. Print calls
 * CreateDocument, which records the printer in _CurrentPrinter and asks it for the line width. It
 * then adds, in order, a bold centred title, the external number when there is one, the creation
 * date, the station and the employee. After those come a product/quantity heading, a dashed
 * separator and one row per order item. Print returns whatever the printer reports for that
 * document.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.InneWydrukiLinePrinter
{
    public class ZleceniePrzygotowaniaLP
    {
        protected ZleceniePrzygotowania _Zlecenie;
        protected ILinePrinter _CurrentPrinter;

        public ZleceniePrzygotowaniaLP(ZleceniePrzygotowania zlecenie)
        {
            this._Zlecenie = zlecenie;
        }

        /// <summary>
        /// Returns exactly what PrintLPDocument returns; result starts as true, so the &amp;=
        /// passes that value through unchanged.
        /// </summary>
        public bool Print(ILinePrinter printer)
        {
            bool result = true;
            LPDocument doc = CreateDocument(printer);
            result &= printer.PrintLPDocument(doc);
            return result;
        }

        protected LPDocument CreateDocument(ILinePrinter printer)
        {
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();

            // Character count of one standard, non-bold line on this printer; the dashed separator
            // below takes its length from it.
            int szerokosc = printer.getLintWidth(12, LPFontSizeType.Standard, false);
            int szerokoscPodwojnaSzerokosc = printer.getLintWidth(12, LPFontSizeType.DoubleWidth, true);

            doc.AddSimpleLine(
                new LPLinePart()
                {
                    Value = "Zlecenie przygotowania",
                    Align = LPAlignment.Center,
                    Bold = true
                });

            // The external number is optional: when it is null or empty, neither it nor the blank
            // line before it is printed; otherwise it appears bold, centred and in double width.
            if (!string.IsNullOrEmpty(_Zlecenie.NumerZewnetrzny))
            {
                doc.AddEmptyLine();
                doc.AddSimpleLine(
                    new LPLine(new[] { _Zlecenie.NumerZewnetrzny })
                    {
                        Align = LPAlignment.Center,
                        Bold = true,
                        FontSizeType = LPFontSizeType.DoubleWidth
                    });
            }

            doc.AddEmptyLine();

            doc.AddSimpleLine(
                new LPLinePart()
                {
                    Value = string.Format("Data utworzenia: {0}", _Zlecenie.DataUtworzenia),
                    Align = LPAlignment.Left
                });

            // Stanowisko here and Pracownik below are dereferenced without a check, so both must
            // be set on the order or building the document throws.
            doc.AddSimpleLine(
                new LPLinePart()
                {
                    Value = "Stanowisko: " + _Zlecenie.Stanowisko.Nazwa,
                    Align = LPAlignment.Left
                });

            doc.AddSimpleLine(
                new LPLinePart()
                {
                    Value = "Pracownik: " + _Zlecenie.Pracownik.Symbol,
                    Align = LPAlignment.Left
                });

            doc.AddEmptyLine();

            doc.AddSimpleLine(
                new LPLinePart()
                {
                    Value = "Produkt",
                    Align = LPAlignment.Left
                },
                new LPLinePart()
                {
                    Value = "Ilość",
                    Align = LPAlignment.Right
                });

            // A run of dashes exactly as long as the standard line, for example 42 dashes when the
            // printer reports a width of 42.
            string lineSeparator = "".PadRight(szerokosc, '-');
            doc.AddSimpleLine(new LPLinePart() { Value = lineSeparator });

            foreach (var pozycja in _Zlecenie.Pozycje)
            {
                // The quantity uses the product's own precision as its number of decimals:
                // Precyzja 3 gives the format "n3", so 2.5 prints with three decimals, like 2.500,
                // using the current culture's decimal and group separators.
                doc.AddSimpleLine(
                    new LPLinePart() { Value = pozycja.Towar.Nazwa, Align = LPAlignment.Left },
                    new LPLinePart() { Value = pozycja.Ilosc.ToString("n" + pozycja.Towar.Precyzja.ToString()), Align = LPAlignment.Right }
                );
            }            

            return doc;
        }
    }
}
