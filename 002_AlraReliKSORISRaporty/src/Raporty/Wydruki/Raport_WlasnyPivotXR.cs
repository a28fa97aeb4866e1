/*
 * Prints a custom report as one DevExpress pivot grid placed in the detail band. UpdateSettings
 * must run before GenerateRaport, because it fills the grouping and data-field lists that
 * GenerateRaport turns into row, column and data fields; GetDostepneFiltry offers the filters that
 * supply those settings. Grouping fields bind to '<name>_value' columns but are ordered by the
 * matching '<name>_id' columns in the CustomFieldSort handler. Empty numeric cells are shown as a
 * formatted zero. LevelColors is a lazily built table of row colours per grouping level, read from
 * application settings and shared by all instances.
 */
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UI.PivotGrid;
using DevExpress.XtraPrinting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using DevExpress.XtraEditors.Repository;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common;

using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki
{
    /// <summary>
    /// Holds three HTML colour strings for one grouping level: a base colour and separate colours
    /// for odd and even rows, each read from settings with string.Empty passed as the default.
    /// </summary>
    public class LevelColor
    {
        public string Color { get; set; }
        public string ColorOdd { get; set; }
        public string ColorEven { get; set; }
    }

    class Raport_WlasnyPivotXR : XR_BaseRaport
    {
        /// <summary>
        /// Backing store for LevelColors. Because it is static, every instance shares it, and it
        /// stays null until the getter first runs.
        /// </summary>
        static Dictionary<int, LevelColor> _LevelColors;
        
        /// <summary>
        /// kolory dla poszczególnych poziomów grup danych
        /// </summary>
        public static Dictionary<int, LevelColor> LevelColors
        {
            get 
            {
                // The table is built only on first access; later reads return the same dictionary,
                // so settings changed afterwards are not picked up.
                if (_LevelColors == null)
                {
                    _LevelColors = new Dictionary<int, LevelColor>();
                    // Keys run from 0 through 8 inclusive, giving nine levels. For level 2 the
                    // setting keys read are '...poziom_2', '...poziom_2|parzysty' and
                    // '...poziom_2|nieparzysty'.
                    for (int i = 0; i <= 8; i++)
                    {
                        _LevelColors.Add(i, new LevelColor
                        {
                            Color = UstawieniaParametry.GetHtmlColorValue("raporty|wlasny|kolor_wiersza|poziom_" + i, string.Empty), 
                            ColorEven = UstawieniaParametry.GetHtmlColorValue("raporty|wlasny|kolor_wiersza|poziom_" + i + "|parzysty", string.Empty), 
                            ColorOdd = UstawieniaParametry.GetHtmlColorValue("raporty|wlasny|kolor_wiersza|poziom_" + i + "|nieparzysty", string.Empty)
                        });
                    }
                }
                return _LevelColors;
            }
        }

        public int LICZBA_POL = 7;
        public int LICZBA_UZYTYCH_POL_GRUPOWANIA;
        protected List<string> PolaGrupowania = new List<string>();
        protected List<string> PolaGrupowaniaWiersze = new List<string>();
        protected List<string> PolaGrupowaniaKolumny = new List<string>();
        protected List<string> PolaDanych = new List<string>();
        public bool WyswietlPodsumowanie = false;
        public bool IsPodsumowanie = false;

        public Raport_WlasnyPivotXR()
            : base(true)
        {
        }

        /// <summary>
        /// Pobranie ustawień przekazany przez filtr
        /// </summary>
        public override void UpdateSettings()
        {
            // Defaults to 1 when the filter supplied no count.
            LICZBA_UZYTYCH_POL_GRUPOWANIA = Settings.GetIntValue("pola_grupowania_liczba", 1);
            PolaGrupowania = Settings.GetStringListValue("pola_grupowania");
            PolaGrupowaniaKolumny = Settings.GetStringListValue("pola_grupowania-kolumny");
            PolaGrupowaniaWiersze = Settings.GetStringListValue("pola_grupowania-wiersze");
            // Only the data fields named in this list survive the column pruning in
            // GenerateRaport.
            PolaDanych = Settings.GetStringListValue("wybrane_pola_danych");

            // A missing general grouping list stops printing with an exception.
            if (PolaGrupowania == null) throw new iKsorisException("Nie przekazano pól grupowania do klasy drukującej", null);
        }

        /// <summary>
        /// Uzupełnienie pól przez filtr pola grupowania
        /// </summary>
        /// <param name="klasaraportu"></param>
        /// <returns></returns>
        public override Dictionary<string, FilterInformation> GetDostepneFiltry(KlasaRaportuBase klasaraportu)
        {
            // Starts from the base class's filters and adds to that dictionary; Dictionary.Add
            // throws if the base already registered either key used below.
            var result = base.GetDostepneFiltry(klasaraportu);
            FilterInformation info = null;
            var raportGrupowaniem = klasaraportu as IKlasaRaportuGrupowanie;
            // The pivot grouping filter is offered only for report classes that implement
            // IKlasaRaportuGrupowanie, with their grouping categories as the choices.
            if (raportGrupowaniem != null)
            {
                info = FilterManager.GetStandardFilterInformation("pola_grupowania_pivot");
                (info.Settings as PolaGrupowaniaFilterSettings).Kategorie = raportGrupowaniem.getKategorieGrupowania();
                result.Add("pola_grupowania_pivot", info);
            }

            // The print filter is always added. It lists only DANE-type columns as selectable data
            // fields, which matches the columns GenerateRaport keeps.
            info = FilterManager.GetStandardFilterInformation("wydruk_pivot");
            (info.Settings as WydrukPivotFilterSettings).PolaDanych = klasaraportu.GetKolumny().Where(k => k.Typ == Kolumna_Typ.DANE).ToList();
            result.Add("wydruk_pivot", info);

            return result;
        }

        /// <summary>
        /// Przygotowanie danych do druku
        /// </summary>
        /// <param name="klasaraportu"></param>
        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            // The base call comes first because the pruning and field setup below work on the
            // Kolumny and DataSource present after it returns.
            base.GenerateRaport(klasaraportu);

            // Drops DANE columns that were not chosen in wybrane_pola_danych. Columns of other
            // types are kept and, like the chosen ones, become data fields below. If PolaDanych is
            // empty, every DANE column is removed.
            Kolumny.RemoveAll(k => k.Typ == Kolumna_Typ.DANE && !PolaDanych.Contains(k.Name));

            XRPivotGrid grid = new XRPivotGrid();

            grid.Appearance.Cell.Font = new Font(FONTFAMILY, 8f);
            grid.Appearance.FieldHeader.Font = new Font(FONTFAMILY, 8f, System.Drawing.FontStyle.Bold);
            grid.Appearance.FieldValue.Font = new Font(FONTFAMILY, 8f);

            // The first handler writes zeros into empty numeric cells; the second gives grouping
            // fields their ID-based order.
            grid.CustomCellDisplayText += new EventHandler<PivotCellDisplayTextEventArgs>(grid_CustomCellDisplayText);
            grid.CustomFieldSort += grid_CustomFieldSort;

            grid.HeightF = 1;
            _DetailBand.HeightF = 1;
            // The grid takes over the report's data and binds to its 'master' table. The report's
            // own DataSource is then cleared, so the detail band holding the grid prints once
            // rather than once per record.
            grid.DataSource = DataSource;
            grid.DataMember = "master";
            DataSource = null;
            _DetailBand.Controls.Add(grid);

            grid.OptionsView.ShowGrandTotalsForSingleValues = true;

            //Turn off the default PivotGrid header and column areas
            grid.OptionsView.ShowRowHeaders = false;
            grid.OptionsView.ShowColumnHeaders = false;
            grid.OptionsView.ShowDataHeaders = false;

            //Show the Total Rows and Columns
            grid.OptionsView.ShowAllTotals();

            grid.WidthF = PageUsableWidth;

            // dodawanie pól grupowania do wierszy
            foreach (var pole in PolaGrupowaniaWiersze)
            {
                var category = new XRPivotGridField(pole + "_value", DevExpress.XtraPivotGrid.PivotArea.RowArea);
                category.SortMode = PivotSortMode.Custom;
                grid.Fields.Add(category);
            }

            // dodawanie pól grupowania do kolumn
            foreach (var pole in PolaGrupowaniaKolumny)
            {
                var category = new XRPivotGridField(pole + "_value", DevExpress.XtraPivotGrid.PivotArea.ColumnArea);
                category.SortMode = PivotSortMode.Custom;
                grid.Fields.Add(category);
            }

            // dodawanie pól danych
            foreach (var kolumna in Kolumny)
            {
                var category = new XRPivotGridField(kolumna.DataField, DevExpress.XtraPivotGrid.PivotArea.DataArea);
                if (kolumna.Width > 0)
                    category.Width = kolumna.Width;
                category.Caption = kolumna.Header;
                category.CellFormat.FormatString = kolumna.Format;
                grid.Fields.Add(category);
            }

            // Both group totals follow the single setting pokazuj_sumy_dla_grup (default false),
            // overriding what ShowAllTotals set; grand totals are not changed here.
            grid.OptionsView.ShowColumnTotals = Settings.GetBoolValue("pokazuj_sumy_dla_grup", false);
            grid.OptionsView.ShowRowTotals = Settings.GetBoolValue("pokazuj_sumy_dla_grup", false);


            // The base layout's group header is hidden, leaving the grid as the only visible
            // grouping.
            _BaseGroupHeaderBand.Visible = false;
        }

        /// <summary>
        /// Applies only to row and column fields. It compares the '_id' column of the two source
        /// rows instead of the displayed '_value' column, so 'x_value' sorts by 'x_id'.
        /// Comparer.Default orders null before any value, and data fields keep the grid's default
        /// sort.
        /// </summary>
        void grid_CustomFieldSort(object sender, DevExpress.XtraReports.UI.PivotGrid.PivotGridCustomFieldSortEventArgs e)
        {
            if (e.Field.Area == PivotArea.ColumnArea || e.Field.Area == PivotArea.RowArea)
            {
                object v1 = e.GetListSourceColumnValue(e.ListSourceRowIndex1, e.Field.FieldName.Replace("_value", "_id"));
                object v2 = e.GetListSourceColumnValue(e.ListSourceRowIndex2, e.Field.FieldName.Replace("_value", "_id"));
                e.Result = System.Collections.Comparer.Default.Compare(v1, v2);
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// Zamiana wartości null na 0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void grid_CustomCellDisplayText(object sender, PivotCellDisplayTextEventArgs e)
        {
            // Fires when the cell has no display text or no value. Only Int32, Int64 and Decimal
            // fields get a substitute, so empty cells of other types, such as Double, stay blank.
            if (String.IsNullOrEmpty(e.DisplayText) || e.Value == null || String.IsNullOrEmpty(e.Value.ToString()))
            {
                // Cells with no data field are left unchanged.
                if (e.DataField == null) return;
                var formatString = e.DataField.CellFormat.FormatString;
                var type = e.DataField.DataType.Name;
                switch (type)
                {
                    case "Int32":
                    case "Int64":
                    case "Decimal":
                        // The column's format string is applied to 0; for example, '{0:N2}' yields
                        // a zero with two decimals in the current culture.
                        e.DisplayText = String.Format(formatString, 0);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
