using DevExpress.Utils;
using System.Drawing;

namespace AlraRel.iKSORIS.Common.Grid
{
    /**
     * Klasa reprezentująca kolumnę w gridzie.
     * Służy do przekazania w XML-u wygladu kolumny z serwera do klienta.
     */
    public class GridColumn
    {
        // Nazwa kolumny (do mapowana przez XML => tag 'name')
        public string Name { get; set; }

        // Wyświetlane pole (tag 'pole')
        public string Field { get; set; }

        // Nagłówek (tag 'naglowek')
        public string Header { get; set; }

        // Rodzaj pogrubienia czcionki w treści
        public FontStyle FontStyle { get; set; }

        // Widoczność kolumny - wyświetlana albo nie (tag 'widocznosc', domyślnie widoczna)
        public bool Visible { get; set; }

        // Szerokość kolumny (tag 'szerokosc')
        public int Width { get; set; }

        // Stała szerokość kolumny - >0 stała, 0 zmienna
        public int FixedWidth { get; set; }

        // Poziome wyrównanie tekstu w kolumnie
        public HorzAlignment Align { get; set; }

        /// <summary>
        /// Horizontal alignment of the header text. The constructor sets it to Center, and neither
        /// loader changes it.
        /// </summary>
        public HorzAlignment HeaderAlign { get; set; }

        // Rozmiar czcionki w kolumnie
        public int FontSize { get; set; }

        // Grupowanie kolumny
        public int GroupIndex { get; set; }

        /// <summary>
        /// Defaults for a column with no predefined entry. GroupIndex -1 means ungrouped.
        /// FixedWidth and FontSize stay 0, which the loaders read as "not set".
        /// </summary>
        public GridColumn()
        {
            Visible = true;
            Width = 100;
            Align = HorzAlignment.Default;
            HeaderAlign = HorzAlignment.Center;
            GroupIndex = -1;
        }
    }
}
