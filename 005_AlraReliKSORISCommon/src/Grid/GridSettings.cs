/*
 * Rebuilds the columns of a DevExpress grid view from XML sent by the server, in two layouts:
 * child elements under a kolumny node, or attributes on Kolumna elements under a Grid root. Both
 * loaders follow the same path: they suspend the view and detach its current columns, keeping them
 * for reuse by name. Each described column is then merged into a GridColumn, either taken from
 * KolumnyPredefiniowane or newly made, and the visible ones are collected in _Kolumny, which is
 * cleared at the start of each load. Grid columns are added in XML order, kept columns named in
 * KolumnyPomijane are re-appended, and the view is resumed.
 */
using AlraRel.iKSORIS.Common.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace AlraRel.iKSORIS.Common.Grid
{
    /**
     * Klasa reprezentująca ustawienia grida.
     * Służy do przekazania w XML-u wygladu grida z serwera do klienta.
     */
    public class GridSettings
    {
        // Lista predefiniowanych kolumn na gridzie
        public List<GridColumn> KolumnyPredefiniowane { get; set; } = new List<GridColumn>();

        // Lista kolumn wyświetlanych na gridzie
        private List<GridColumn> _Kolumny = new List<GridColumn>();

        // Lista kolumn pomijanych w konfiguracji
        public List<string> KolumnyPomijane { get; set; } = new List<string>();

        /// <summary>
        /// Set only by LoadSettingsByAttributes, which clears it and then sets it when any Kolumna
        /// has a Grupowanie value above 0, hidden ones included; the child-element loader leaves it
        /// unchanged.
        /// </summary>
        public bool IsGrupowanie { get; set; }
        
        /// <summary>
        /// Both loaders call into this view as soon as the XML describes at least one column, so it
        /// must be assigned first; with no columns it is not touched.
        /// </summary>
        public DevExpress.XtraGrid.Views.Grid.GridView GridView { get; set; } = null;

        /**
         * Załaduj zawartość XML-a opisującą konfigurację grida.
         * Konfiguracja pobierana z węzła <root><kolumny>
         */
        public void LoadSettingsOld(Akcja akcja)
        {
            // Only the first /root/kolumny node of the action's document is read; if there is
            // none, the call below returns at once and the grid stays as it was.
            XmlNode nodeKolumny = akcja.XmlDoc.SelectSingleNode("/root/kolumny");
            LoadSettings(nodeKolumny);
        }

        /// <summary>
        /// Reads the child elements widocznosc, pole, naglowek, szerokosc, stala_szerokosc,
        /// rozmiar_czcionki, styl and align of each kolumna node; an absent element keeps the value
        /// already on the GridColumn, whether from its constructor or from KolumnyPredefiniowane.
        /// </summary>
        public void LoadSettings(XmlNode nodeKolumny)
        {
            // Brak kolumn w odpowiedzi z WebService
            if (nodeKolumny == null)
            {
                // A kolumny node with no kolumna children also leaves the grid unchanged, through
                // the count check below.
                return;
            }
            
            // Zebranie kolumn w odpowiedzi
            var nodesKolumny = nodeKolumny.SelectNodes("kolumna");

            // Istnieją jakieś kolumny w odpowiedzi
            if (nodesKolumny.Count > 0)
            {
                // One scratch variable serves width, fixed width and font size; int.TryParse
                // writes 0 into it when the text does not parse, so szerokosc "abc" gives Width 0
                // and the grid column then keeps its own default width.
                int width = 0;

                // Wyłączenie odświeżania
                GridView.BeginUpdate();


                // Usunięcie wszystkich kolumn
                List<DevExpress.XtraGrid.Columns.GridColumn> kolumny = new List<DevExpress.XtraGrid.Columns.GridColumn>();
                // Walking from the last index down keeps RemoveAt from shifting the columns not
                // yet visited; each detached column is kept so it can be reused by name below.
                for (int i = GridView.Columns.Count - 1; i >= 0; i--)
                {
                    kolumny.Add(GridView.Columns[i]);
                    GridView.Columns.RemoveAt(i);
                }
                // The list was filled last-to-first, so reversing it restores the grid's original
                // order, which is the order in which kept columns are re-appended at the end.
                kolumny.Reverse();

                // Wyczyszczenie listy kolumn
                _Kolumny.Clear();

                // Pobranie globalnego rozmiaru czcionki
                int RozmiarCzcionki = 0;
                // This attribute on the kolumny node sizes all rows and the header panel, and it
                // is also the font size for any column without its own rozmiar_czcionki.
                if (nodeKolumny.Attributes["rozmiar_czcionki"] != null)
                {
                    int.TryParse(nodeKolumny.Attributes["rozmiar_czcionki"].Value, out RozmiarCzcionki);
                    // A missing, zero, negative or unparseable value leaves both fonts as they
                    // are; for example "12" gives 12-point fonts in the current family and style.
                    if (RozmiarCzcionki > 0)
                    {
                        GridView.Appearance.Row.Font = new Font(GridView.Appearance.Row.Font.FontFamily, RozmiarCzcionki, GridView.Appearance.Row.Font.Style, GraphicsUnit.Point);
                        GridView.Appearance.HeaderPanel.Font = new Font(GridView.Appearance.HeaderPanel.Font.FontFamily, RozmiarCzcionki, GridView.Appearance.HeaderPanel.Font.Style, GraphicsUnit.Point);
                    }
                }

                // Przetwarzanie kolumn
                foreach (XmlNode n in nodesKolumny)
                {
                    // Nazwa kolumny (atrybut 'name')
                    string nazwaKolumny = n.Attributes["name"].Value;

                    // Znalezienie domyślnych parametrów dla kolumny w kolekcji predefiniowanych
                    var column = KolumnyPredefiniowane.FirstOrDefault(c => c.Name == nazwaKolumny);

                    // Brak predefiniowanych - za kolumna zmienną (np. przewoźnik, pokładunek...)
                    if (column == null)
                    {
                        // A matched predefined GridColumn is the list's own object and is changed
                        // in place below, so the next load starts from the values this one set.
                        column = new GridColumn();
                    }

                    column.Name = nazwaKolumny;

                    // Widocznosc
                    if (n.SelectSingleNode("widocznosc") != null)
                    {
                        // Only the exact text "1" shows the column; "0", "true" or an empty
                        // element hide it.
                        column.Visible = n.SelectSingleNode("widocznosc").InnerText == "1";
                    }

                    // Pole
                    if (n.SelectSingleNode("pole") != null)
                    {
                        column.Field = n.SelectSingleNode("pole").InnerText;
                    }

                    // Nagłówek (lub - w przypadku braku - to, co w 'name')
                    if (n.SelectSingleNode("naglowek") != null)
                    {
                        // Header may stay null or empty here; the caption then falls back to the
                        // column name when the grid column is created.
                        column.Header = n.SelectSingleNode("naglowek").InnerText;
                    }

                    // Szerokość (lub wyliczona automatycznie)
                    if (n.SelectSingleNode("szerokosc") != null)
                    {
                        int.TryParse(n.SelectSingleNode("szerokosc").InnerText, out width);
                        column.Width = width;
                    }

                    // Stała szerokość znaczy się
                    if (n.SelectSingleNode("stala_szerokosc") != null)
                    {
                        int.TryParse(n.SelectSingleNode("stala_szerokosc").InnerText, out width);
                        // A value above 0 later overrides Width and locks the column size.
                        column.FixedWidth = width;
                    }

                    // Wielkość czcionki
                    if (n.SelectSingleNode("rozmiar_czcionki") != null)
                    {
                        int.TryParse(n.SelectSingleNode("rozmiar_czcionki").InnerText, out width);
                        column.FontSize = width;
                    }
                    else
                    {
                        // Without its own element the column takes the global size, which is 0
                        // when none was given, and 0 means the cell font size is not changed.
                        column.FontSize = RozmiarCzcionki;
                    }

                    // Styl czcionki - B = pogrubienie, I = italic...
                    if (n.SelectSingleNode("styl") != null)
                    {
                        switch (n.SelectSingleNode("styl").InnerText)
                        {
                            case "B": column.FontStyle = FontStyle.Bold; break;
                            case "I": column.FontStyle = FontStyle.Italic; break;
                            case "U": column.FontStyle = FontStyle.Underline; break;
                        }
                    }

                    // Pozycjowanie tekstu w kolumnie - l, r, c...
                    if (n.SelectSingleNode("align") != null)
                    {
                        // Letters match in either case; any other text keeps the current Align,
                        // which for a new GridColumn is HorzAlignment.Default.
                        switch (n.SelectSingleNode("align").InnerText)
                        {
                            case "L":
                            case "l": column.Align = DevExpress.Utils.HorzAlignment.Near; break;
                            case "R":
                            case "r": column.Align = DevExpress.Utils.HorzAlignment.Far; break;
                            case "C":
                            case "c": column.Align = DevExpress.Utils.HorzAlignment.Center; break;
                        }
                    }

                    // Hidden columns go no further: no grid column is made for them, and a
                    // detached grid column of the same name is dropped unless KolumnyPomijane
                    // names it.
                    if (column.Visible)
                    {
                        _Kolumny.Add(column);
                    }
                }

                // Stwórz kolumnę w gridzie
                foreach (var column in _Kolumny)
                {
                    DevExpress.XtraGrid.Columns.GridColumn c = null;
                    // A detached grid column with the same name is reused as it is, so the
                    // caption, width, alignment and font read from the XML are applied only to
                    // newly created columns.
                    c = kolumny.FirstOrDefault(k => k.Name == column.Name);

                    if (c == null)
                    {
                        c = new DevExpress.XtraGrid.Columns.GridColumn();
                        if (string.IsNullOrEmpty(column.Header))
                        {
                            c.Caption = column.Name;
                        }
                        else
                        {
                            c.Caption = column.Header;
                        }

                        // FieldName ties the column to a data source field; with no pole element
                        // it stays null unless a predefined column supplied it.
                        c.FieldName = column.Field;
                        c.Name = column.Name;
                        c.OptionsColumn.AllowEdit = false;

                        // A width of 0 or less keeps the grid's default width.
                        if (column.Width > 0)
                        {
                            c.Width = column.Width;
                        }

                        // FixedWidth wins over Width: with Width 120 and FixedWidth 80 the column
                        // is 80 wide and cannot be resized.
                        if (column.FixedWidth > 0)
                        {
                            c.OptionsColumn.FixedWidth = true;
                            c.Width = column.FixedWidth;
                        }

                        // Together with AllowEdit being false, cells in these columns cannot be
                        // edited.
                        c.OptionsColumn.ReadOnly = true;
                        // UseTextOptions must be on for the HAlignment values set below to take
                        // effect on cells and headers.
                        c.AppearanceCell.Options.UseTextOptions = true;

                        c.AppearanceHeader.Options.UseTextOptions = true;
                        c.AppearanceCell.TextOptions.HAlignment = column.Align;
                        c.AppearanceHeader.TextOptions.HAlignment = column.HeaderAlign;

                        // With a size above 0, a new font of that size and style is made in the
                        // cell font's family; with size 0 only the style is applied to the current
                        // font, so Bold at size 0 gives the existing font in bold. UseFont then
                        // makes the cell use this font.
                        if (column.FontStyle != FontStyle.Regular || column.FontSize > 0)
                        {
                            if (column.FontSize > 0)
                            {
                                c.AppearanceCell.Font = new Font(c.AppearanceCell.Font.FontFamily, column.FontSize, column.FontStyle, GraphicsUnit.Point);
                            }
                            else
                            {
                                c.AppearanceCell.Font = new Font(c.AppearanceCell.Font, column.FontStyle);
                            }
                            c.AppearanceCell.Options.UseFont = true;
                        }
                    }

                    // Widoczność
                    c.Visible = true;

                    // Dodaj kolumnę
                    GridView.Columns.Add(c);
                }

                // Dodaj kolumny nie wykorzystywane
                foreach (var k in kolumny)
                {
                    // Detached columns named in KolumnyPomijane are added back after the
                    // configured ones and shown; every other detached column not reused above
                    // leaves the grid.
                    if (KolumnyPomijane.Contains(k.Name))
                    {
                        k.Visible = true;
                        GridView.Columns.Add(k);
                    }
                }

                // Odśwież
                GridView.EndUpdate();
            }
        }

        /// <summary>
        /// The action's XML text must parse, and its root element must be named Grid, for the
        /// attribute loader to receive an element.
        /// </summary>
        public void LoadSettings(Akcja akcja)
        {
            XElement setting = XDocument.Parse(akcja.XML).Element("Grid");
            LoadSettingsByAttributes(setting);
        }

        /// <summary>
        /// Same path as the child-element loader, but every value comes from an attribute read
        /// through LinqXmlHelper with a default; this loader also sets vertical lines, the group
        /// row font and grouping. With no Kolumna elements nothing is changed, not even these view
        /// options.
        /// </summary>
        public void LoadSettingsByAttributes(XElement xustawienia)
        {
            // zebranie kolumn w odpowiedzi
            var kolumny = xustawienia.Elements("Kolumna").ToList();

            // Istnieją jakieś kolumny w odpowiedzi
            if (kolumny.Count > 0)
            {
                // Wyłączenie odświeżania
                GridView.BeginUpdate();

                // Usunięcie wszystkich kolumn
                List<DevExpress.XtraGrid.Columns.GridColumn> xtraColumns = new List<DevExpress.XtraGrid.Columns.GridColumn>();
                // As in the other loader, columns are detached last-to-first and the list is
                // reversed afterwards, so it keeps the grid's order.
                for (int i = GridView.Columns.Count - 1; i >= 0; i--)
                {
                    xtraColumns.Add(GridView.Columns[i]);
                    GridView.Columns.RemoveAt(i);
                }
                xtraColumns.Reverse();

                // Wyczyszczenie listy kolumn
                _Kolumny.Clear();

                // Pobranie globalnego rozmiaru czcionki
                int RozmiarCzcionki = LinqXmlHelper.GetIntAttribute(xustawienia, "RozmiarCzcionki", 0);
                // The same rule as for the kolumny attribute: only a size above 0 changes the row
                // and header fonts, and it is also the default for each column's RozmiarCzcionki.
                if (RozmiarCzcionki > 0)
                {
                    GridView.Appearance.Row.Font = new Font(GridView.Appearance.Row.Font.FontFamily, RozmiarCzcionki, GridView.Appearance.Row.Font.Style, GraphicsUnit.Point);
                    GridView.Appearance.HeaderPanel.Font = new Font(GridView.Appearance.HeaderPanel.Font.FontFamily, RozmiarCzcionki, GridView.Appearance.HeaderPanel.Font.Style, GraphicsUnit.Point);
                }

                // Skonfigurowanie pionowych linii na gridzie
                GridView.OptionsView.ShowVerticalLines = LinqXmlHelper.GetBoolAttribute(xustawienia, "LiniePionowe", false) ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;

                // Skonfigurowanie wyglądu wierszy grupujących
                int RozmiarCzcionkiGrupy = LinqXmlHelper.GetIntAttribute(xustawienia, "RozmiarCzcionkiGrupy", 10);
                FontStyle FontStyleGroupRow = FontStyle.Regular;
                string StylGrupy = LinqXmlHelper.GetStringAttribute(xustawienia, "StylGrupy", "B");
                switch (StylGrupy)
                {
                    case "R": FontStyleGroupRow = FontStyle.Regular; break;
                    case "B": FontStyleGroupRow = FontStyle.Bold; break;
                    case "I": FontStyleGroupRow = FontStyle.Italic; break;
                    case "U": FontStyleGroupRow = FontStyle.Underline; break;
                }

                // Ustaw skonfigurowany styl wierszu grupującym
                if (RozmiarCzcionkiGrupy > 0 || FontStyleGroupRow != FontStyle.Regular)
                {
                    // Because the default size is 10, the group row font is replaced unless
                    // RozmiarCzcionkiGrupy is 0 or less and the style is R. For example,
                    // RozmiarCzcionkiGrupy="0" with StylGrupy="I" gives the row font in italic;
                    // UseFont makes group rows use it.
                    if (RozmiarCzcionkiGrupy > 0)
                    {
                        GridView.Appearance.GroupRow.Font = new Font(GridView.Appearance.Row.Font.FontFamily, RozmiarCzcionkiGrupy, FontStyleGroupRow, GraphicsUnit.Point);
                    }
                    else
                    {
                        GridView.Appearance.GroupRow.Font = new Font(GridView.Appearance.Row.Font, FontStyleGroupRow);
                    }
                    GridView.Appearance.GroupRow.Options.UseFont = true;
                }

                // Cleared before scanning, so the flag reflects only the columns of this load.
                this.IsGrupowanie = false;
                // Przetwarzanie kolumn
                foreach (var n in kolumny)
                {
                    // nazwa kolumny
                    string nazwaKolumny = LinqXmlHelper.GetStringAttribute(n, "Name", "");

                    // Znalezienie domyślnych parametrów dla kolumny w kolekcji predefiniowanych
                    var column = KolumnyPredefiniowane.FirstOrDefault(c => c.Name == nazwaKolumny);

                    // Brak predefiniowanych - za kolumna zmienną (np. przewoźnik, pokładunek...)
                    if (column == null)
                    {
                        column = new GridColumn();
                    }

                    // Each attribute below defaults to the value already on the column, except the
                    // font size, which defaults to the global RozmiarCzcionki, and grouping, which
                    // defaults to -1.
                    column.Name = nazwaKolumny;
                    // Widocznosc
                    column.Visible = LinqXmlHelper.GetBoolAttribute(n, "Widocznosc", column.Visible);

                    // Pole
                    column.Field = LinqXmlHelper.GetStringAttribute(n, "Pole", column.Field);

                    // Nagłówek (lub - w przypadku braku - to, co w 'name')
                    column.Header = LinqXmlHelper.GetStringAttribute(n, "Naglowek", column.Header);

                    // Szerokość (lub wyliczona automatycznie)
                    column.Width = LinqXmlHelper.GetIntAttribute(n, "Szerokosc", column.Width);

                    // Stała szerokość znaczy się
                    column.FixedWidth = LinqXmlHelper.GetIntAttribute(n, "StalaSzerokosc", column.FixedWidth);

                    // Wielkość czcionki
                    column.FontSize = LinqXmlHelper.GetIntAttribute(n, "RozmiarCzcionki", RozmiarCzcionki);

                    // Grupowanie
                    column.GroupIndex = LinqXmlHelper.GetIntAttribute(n, "Grupowanie", -1);
                    // Grupowanie 0 is read as no grouping, so only values from 1 up group the
                    // column: Grupowanie="2" gives GroupIndex 2, while "0" gives -1.
                    if(column.GroupIndex == 0)
                    {
                        column.GroupIndex = -1;
                    }

                    // The flag is set before the visibility check, so a hidden column with a group
                    // index still sets it.
                    if(column.GroupIndex > 0)
                    {
                        this.IsGrupowanie = true;
                    }

                    // Styl czcionki - B = pogrubienie, I = italic...
                    StylGrupy = LinqXmlHelper.GetStringAttribute(n, "Styl", "");
                    // The StylGrupy variable is reused here for the column's Styl; an absent or
                    // unknown letter keeps the column's current FontStyle.
                    switch (StylGrupy)
                    {
                        case "B": column.FontStyle = FontStyle.Bold; break;
                        case "I": column.FontStyle = FontStyle.Italic; break;
                        case "U": column.FontStyle = FontStyle.Underline; break;
                    }

                    // Pozycjowanie tekstu w kolumnie - l, r, c...
                    StylGrupy = LinqXmlHelper.GetStringAttribute(n, "Align", "");
                    switch (StylGrupy)
                    {
                        case "L":
                        case "l": column.Align = DevExpress.Utils.HorzAlignment.Near; break;
                        case "R":
                        case "r": column.Align = DevExpress.Utils.HorzAlignment.Far; break;
                        case "C":
                        case "c": column.Align = DevExpress.Utils.HorzAlignment.Center; break;
                    }

                    if (column.Visible)
                    {
                        _Kolumny.Add(column);
                    }
                }

                // Stwórz kolumnę w gridzie
                foreach (var column in _Kolumny)
                {
                    DevExpress.XtraGrid.Columns.GridColumn xtraColumn = null;
                    // A reused column keeps its previous caption, width and fonts; only its
                    // visibility and group index are set below.
                    xtraColumn = xtraColumns.FirstOrDefault(k => k.Name == column.Name);

                    if (xtraColumn == null)
                    {
                        xtraColumn = new DevExpress.XtraGrid.Columns.GridColumn();
                        if (string.IsNullOrEmpty(column.Header))
                        {
                            xtraColumn.Caption = column.Name;
                        }
                        else
                        {
                            xtraColumn.Caption = column.Header;
                        }

                        xtraColumn.FieldName = column.Field;
                        xtraColumn.Name = column.Name;
                        xtraColumn.OptionsColumn.AllowEdit = false;

                        if (column.Width > 0)
                        {
                            xtraColumn.Width = column.Width;
                        }

                        if (column.FixedWidth > 0)
                        {
                            xtraColumn.OptionsColumn.FixedWidth = true;
                            xtraColumn.Width = column.FixedWidth;
                        }

                        xtraColumn.OptionsColumn.ReadOnly = true;
                        xtraColumn.AppearanceCell.Options.UseTextOptions = true;

                        xtraColumn.AppearanceHeader.Options.UseTextOptions = true;
                        xtraColumn.AppearanceCell.TextOptions.HAlignment = column.Align;
                        xtraColumn.AppearanceHeader.TextOptions.HAlignment = column.HeaderAlign;

                        if (column.FontStyle != FontStyle.Regular || column.FontSize > 0)
                        {
                            if (column.FontSize > 0)
                            {
                                xtraColumn.AppearanceCell.Font = new Font(xtraColumn.AppearanceCell.Font.FontFamily, column.FontSize, column.FontStyle, GraphicsUnit.Point);
                            }
                            else
                            {
                                xtraColumn.AppearanceCell.Font = new Font(xtraColumn.AppearanceCell.Font, column.FontStyle);
                            }
                            xtraColumn.AppearanceCell.Options.UseFont = true;
                        }
                    }

                    // Widoczność
                    xtraColumn.Visible = true;

                    // Dodaj kolumnę
                    GridView.Columns.Add(xtraColumn);

                    // Unlike the other settings, the group index is applied to reused and new
                    // columns alike, after the column is in the view; -1 leaves it ungrouped.
                    xtraColumn.GroupIndex = column.GroupIndex;
                }

                // Dodaj kolumny nie wykorzystywane
                foreach (var k in xtraColumns)
                {
                    // Same rule as in the child-element loader: only kept columns named in
                    // KolumnyPomijane return to the grid.
                    if (KolumnyPomijane.Contains(k.Name))
                    {
                        k.Visible = true;
                        GridView.Columns.Add(k);
                    }
                }

                // Odśwież
                GridView.EndUpdate();
            }
        }
    }
}
