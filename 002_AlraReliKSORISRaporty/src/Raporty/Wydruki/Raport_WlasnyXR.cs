/*
 * Turns report settings into a DevExpress XtraReports grouped report, with configurable grouping
 * fields, data columns, per-level colors and totals. UpdateSettings must run first: it loads the
 * grouping field list, the chosen data columns, how many trailing grouping fields become columns,
 * and the summary flag that GenerateRaport later reads. GenerateRaport narrows the column list and
 * turns grouping fields into columns. It then draws a multi-row header through GenerateHeader and
 * adds one group header band per remaining grouping field, sorted by a quote-stripped id computed
 * in Cf_GetValue. Last it adds an optional nested detail report, a totals footer and, when asked,
 * a summary subreport built from a second instance of this same class.
 */
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UI.PivotGrid;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using static DevExpress.XtraReports.UI.XtraReport;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki
{
    /// <summary>
    /// Raport własny
    /// </summary>
    class Raport_WlasnyXR : XR_BaseRaport
    {
        /// <summary>
        /// Wyświetle podsumowanie pod tabelą
        /// </summary>
        public bool WyswietlPodsumowanie = false;

        /// <summary>
        /// Set on the instance that is itself the summary subreport. Its innermost band then shows
        /// aggregated cells instead of plain values, and GenerateRaport never creates another
        /// summary from it, which ends the recursion.
        /// </summary>
        public bool IsPodsumowanie = false;

        /// <summary>
        /// Minimum width passed with the "razem" label cell to SetColumnFill in the report footer.
        /// </summary>
        protected static int POLE_MIN_WIDTH = 40;

        private static Dictionary<int, LevelColor> _LevelColors = null;
        /// <summary>
        /// Row colors per grouping level, read on first access from application settings and then
        /// cached in a static field shared by all instances, so later reads return the same
        /// entries. Each entry holds a base, even-row and odd-row HTML color. An empty string means
        /// the setting is absent, and GenerateRaport then skips that style.
        /// </summary>
        public static Dictionary<int, LevelColor> LevelColors
        {
            get
            {
                if (_LevelColors == null)
                {
                    _LevelColors = new Dictionary<int, LevelColor>();
                    // Builds nine entries, keys 0 through 8. These keys match curlvl in
                    // GenerateRaport, which equals the grouping field's index (0 = outermost), so
                    // deeper levels get no color.
                    for (int i = 0; i <= 8; i++)
                    {
                        _LevelColors.Add(i, new LevelColor()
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


        /// <summary>
        /// Liczba pol w kolumnach
        /// </summary>
        public int LiczbaPolWKolumnach { get; set; }

        /// <summary>
        /// Pola grupowania
        /// </summary>
        protected List<string> PolaGrupowania = new List<string>();

        /// <summary>
        /// Pola danych
        /// </summary>
        protected List<string> PolaDanych = new List<string>();

        public Raport_WlasnyXR() : base(true)
        {

        }

        /// <summary>
        /// Aktualizacja ustawień
        /// </summary>
        public override void UpdateSettings()
        {
            // Base settings load first. Everything below reads from Settings, so this method has
            // to run before GenerateRaport.
            base.UpdateSettings();

            PolaGrupowania = Settings.GetStringListValue("pola_grupowania");
            // Only a null list is rejected here. An empty list passes through to GenerateRaport.
            if (PolaGrupowania == null)
            {
                throw new iKsorisException("Nie przekazano pól grupowania do klasy drukującej", null);
            }

            // A missing column selection becomes an empty list, and GenerateRaport then removes
            // every DANE column because none is named in it.
            PolaDanych = Settings.GetStringListValue("kolumny") ?? new List<string>();

            // Defaults: no trailing grouping fields moved into columns and no summary subreport.
            LiczbaPolWKolumnach = Settings.GetIntValue("liczba_pol_w_kolumnach", 0);
            WyswietlPodsumowanie = Settings.GetBoolValue("podsumowanie", false);
        }

        /// <summary>
        /// Definicja filtrów
        /// </summary>
        public override Dictionary<string, Filters.FilterInformation> GetDostepneFiltry(KlasaRaportuBase klasaraportu)
        {
            // Starts from the base filters and adds at most two entries. Dictionary.Add throws
            // ArgumentException if the base already holds either key.
            Dictionary<string, Filters.FilterInformation> dostepneFiltry = base.GetDostepneFiltry(klasaraportu);

            //pola grupowania
            Filters.FilterInformation fi_fg = null;
            // The grouping filter is offered only for report classes implementing
            // IKlasaRaportuGrupowanie, which supply the selectable categories and whether a
            // grouping is required.
            if (klasaraportu is IKlasaRaportuGrupowanie)
            {
                fi_fg = FilterManager.GetStandardFilterInformation("pola_grupowania");

                (fi_fg.Settings as PolaGrupowaniaFilterSettings).Kategorie = (klasaraportu as IKlasaRaportuGrupowanie).getKategorieGrupowania();
                (fi_fg.Settings as PolaGrupowaniaFilterSettings).Required = (klasaraportu as IKlasaRaportuGrupowanie).GrupowanieRequired;

                dostepneFiltry.Add("pola_grupowania", fi_fg);
            }
            // The custom-print filter is always added. Column choice is enabled only when the
            // report class allows it. Both the offered and the default lists are limited to DANE
            // columns, and the defaults are those whose Name appears in GetDomyslneKolumny.
            Filters.FilterInformation FilterInformation_WydrukWlasny = FilterManager.GetStandardFilterInformation("wydruk_wlasny");

            if (klasaraportu.OptionKolumny)
            {
                (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).OptionWyborKolumn = true;
                (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).Kolumny = klasaraportu.GetKolumny().Where(k => k.Typ == Kolumna_Typ.DANE).ToList();
                (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).DomyslneKolumny = klasaraportu.GetKolumny().Where(k => k.Typ == Kolumna_Typ.DANE && klasaraportu.GetDomyslneKolumny().Contains(k.Name)).ToList();
            }

            // The calculation-precision option is exposed only when the report class supports it.
            if (klasaraportu.OptionDokladnoscObliczen)
            {
                (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).OptionDokladnoscObliczen = true;
            }

            (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).OptionOrientacja = true;
            (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).OptionPodsumowanie = true;
            (FilterInformation_WydrukWlasny.Settings as WydrukWlasnyFilterSettings).OptionTytul = true;
            // Orientation, summary and title options are switched on for every report class before
            // the filter is registered.
            dostepneFiltry.Add("wydruk_wlasny", FilterInformation_WydrukWlasny);

            return dostepneFiltry;
        }

        /// <summary>
        /// Generowanie nagłówka
        /// </summary>
        protected void GenerateHeader(XR_Extended_Table NaglowekTable, KlasaRaportuBase klasaraportu)
        {
            // Draws one header row per grouping level, counting gp down from max(Count, 2) to 1,
            // so there are always at least two rows. A row with gp > 2 holds the field at index
            // Count - gp and a blank cell as wide as all DANE columns. Row gp == 2 holds the field
            // at Count - 2 (or a blank "pole" cell) and the column-group captions. Row gp == 1
            // holds the last field and the data headers. Example: fields [A, B, C] give rows A; B
            // plus group captions; C plus data headers.
            List<string> PoleFillList = new List<string>();

            //Jeżeli jedno pole grupowania, to rysujemy dla niego puste pole obok
            for (int gp = Math.Max(PolaGrupowania.Count, 2); gp > 0; gp--)
            {
                // Each row gathers its own auto-width cell names for SetColumnFill, so the list is
                // reset on every pass.
                PoleFillList = new List<string>();
                XR_Extended_TableRow NaglowekTableRow = new XR_Extended_TableRow();
                NaglowekTable.Rows.Add(NaglowekTableRow);

                if (gp > 2)
                {
                    // W każdym przebiegu odejmuję od maksymalnej liczby pól grupowania po 1 i rysuję je w kolejnych wierszach nagłówka
                    // ( gp > 2) -- rysuj pole grupowania w tym wierszu
                    foreach (Kolumna k in Kolumny.Where(k => k.Typ == Kolumna_Typ.POLE_GRUPOWANIA))
                    {
                        // Only the grouping column whose Name matches this row's field is drawn.
                        // Columns are matched by Name, so in-column fields (which have no Name)
                        // never appear here.
                        if (k.Name == PolaGrupowania[PolaGrupowania.Count - gp])
                        {
                            AddHeaderCell(NaglowekTableRow, k.Header, Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Right | BorderSide.Top, k.Width).Name = k.Name;
                            if (k.WidthAuto)
                            {
                                PoleFillList.Add(k.Name);
                            }
                        }
                    }
                    //puste pole nad polami danych
                    AddHeaderEmptyCell(NaglowekTableRow, Style_TableHeader, BorderSide.Right, Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE).Sum(k => k.Width), "puste");
                }
                else if (gp == 2)
                {
                    if (PolaGrupowania.Count >= 2)
                    {
                        foreach (Kolumna k in Kolumny.Where(k => k.Typ == Kolumna_Typ.POLE_GRUPOWANIA))
                        {
                            if (k.Name == PolaGrupowania[PolaGrupowania.Count - gp])
                            {
                                AddHeaderCell(NaglowekTableRow, k.Header, Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Right | BorderSide.Top, k.Width).Name = k.Name;
                                if (k.WidthAuto)
                                {
                                    PoleFillList.Add(k.Name);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With a single grouping field, this width-0 "pole" cell takes the
                        // grouping column's place in the second row and is added to the fill list.
                        AddHeaderEmptyCell(NaglowekTableRow, Style_TableHeader, BorderSide.Right, 0, "pole");
                        PoleFillList.Add("pole");
                    }

                    //grupowanie pustych kolumn
                    foreach (var item in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE && !string.IsNullOrEmpty(k.Grupa)).GroupBy(k => k.Grupa, k => k.Width, (key, g) => new { NazwaGrupy = key, Szerokosc = g.Sum() }))
                    {
                        // Data columns sharing a non-empty Grupa get one caption cell as wide as
                        // their summed widths, in order of first appearance. Ungrouped data
                        // columns get no cell in this row.
                        AddHeaderCell(NaglowekTableRow, item.NazwaGrupy, Style_TableHeader, TextAlignment.MiddleCenter, BorderSide.Left | BorderSide.Right | BorderSide.Top, item.Szerokosc);
                    }
                }
                else if (gp == 1)
                {
                    foreach (Kolumna k in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.POLE_GRUPOWANIA || k.Typ == Kolumna_Typ.POLE_GRUPOWANIA_W_KOLUMNACH))
                    {
                        // The bottom row lists every data column and every in-column grouping
                        // field, but only the last plain grouping field, because outer fields were
                        // drawn in the rows above. The short-circuit means the index is evaluated
                        // only for POLE_GRUPOWANIA columns.
                        if (k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.POLE_GRUPOWANIA_W_KOLUMNACH || k.Name == PolaGrupowania[PolaGrupowania.Count - gp])
                        {
                            AddHeaderCell(NaglowekTableRow, k.Header, Style_TableHeader, TextAlignment.MiddleCenter, k.Width, k.Name);
                            if (k.WidthAuto)
                            {
                                PoleFillList.Add(k.Name);
                            }
                        }
                    }
                }

                NaglowekTableRow.SetColumnFill(PoleFillList);
            }
        }

        /// <summary>
        /// Generowanie raportu
        /// </summary>
        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            // The base call comes first. Kolumny is then narrowed to the selected data columns and
            // extended with grouping columns, and everything below depends on that list.
            base.GenerateRaport(klasaraportu);

            //ograniczenie kolumn danych
            Kolumny.RemoveAll(k => k.Typ == Kolumna_Typ.DANE && !PolaDanych.Contains(k.Name));

            //generowanie nowych kolumn związanych z polami grupowania(nazwa + identyfikator)
            var NowePolaGrupowania = new List<Kolumna>();
            // Turns every grouping field into a column. The last LiczbaPolWKolumnach fields,
            // except index 0, become POLE_GRUPOWANIA_W_KOLUMNACH columns bound to "<value>_id" and
            // "<value>_value" with no Name. The rest become POLE_GRUPOWANIA columns named after
            // the field. Example: [A, B, C] with LiczbaPolWKolumnach = 1 gives grouping columns A
            // and B and an in-column C; with 3, A still stays a grouping column because of i > 0.
            for (int i = 0; i < PolaGrupowania.Count; i++)
            {
                var pg = PoleGrupowania.DostepnePola[PolaGrupowania[i]];
                if (i >= PolaGrupowania.Count - LiczbaPolWKolumnach && i > 0)
                {
                    NowePolaGrupowania.Add(new Kolumna()
                    {
                        DataGroupField = pg.Value + "_id",
                        DataField = pg.Value + "_value",
                        Header = pg.KategoriaNazwa + "\r\n" + pg.PoleNazwa,
                        Width = 50,
                        WidthAuto = true,
                        Typ = Kolumna_Typ.POLE_GRUPOWANIA_W_KOLUMNACH
                    });
                }
                else
                {
                    NowePolaGrupowania.Add(new Kolumna()
                    {
                        Name = pg.Value,
                        DataField = pg.Value + "_value",
                        Header = pg.KategoriaNazwa + "\r\n" + pg.PoleNazwa,
                        Width = 50,
                        WidthAuto = true,
                        Typ = Kolumna_Typ.POLE_GRUPOWANIA
                    });
                }
            }
            // Inserting at index 0 keeps field order and puts grouping columns ahead of data
            // columns, which is the order the header and the bands iterate in.
            Kolumny.InsertRange(0, NowePolaGrupowania);

            // Drops the fields now shown as columns from the end of PolaGrupowania, never going
            // below one entry. Example: [A, B, C] with 1 becomes [A, B]; with 5 it stops at [A].
            // Last() throws on an empty list if this loop runs at all.
            for (int i = 0; i < LiczbaPolWKolumnach; i++)
            {
                string ostatniePole = PolaGrupowania.Last();
                if (ostatniePole != null)
                {
                    var trimPolaGrupowania = PoleGrupowania.DostepnePola[ostatniePole];
                    if (PolaGrupowania.Count > 1)
                    {
                        PolaGrupowania.RemoveAt(PolaGrupowania.Count - 1);
                    }
                }
            }

            // GenerateHeader must run after the trimming above, because it indexes PolaGrupowania
            // from its end and matches columns by the remaining names.
            _BaseGroupHeaderBand.Visible = true;

            //Tabela nagłówka
            XR_Extended_Table NaglowekTable = new XR_Extended_Table();
            NaglowekTable.BeginInit();
            {
                NaglowekTable.WidthF = PageUsableWidth;

                GenerateHeader(NaglowekTable, klasaraportu);
            }
            NaglowekTable.EndInit();
            _BaseGroupHeaderBand.Controls.Add(NaglowekTable);

            // Bands bind to the "master" table, and the field names used below are resolved
            // against it.
            this.DataMember = "master";
            int level = 0;
            // One group band per remaining field, going from last to first. The innermost field
            // gets Level 1 and the first gets Level Count. In XtraReports a higher Level places a
            // group band further from the detail band, so the first field is outermost. Example:
            // [A, B] puts B at level 1 and A at level 2.
            for (int i = PolaGrupowania.Count() - 1; i >= 0; i--)
            {
                level++;

                // Console diagnostics listing the group bands present so far; they do not change
                // the report.
                Console.WriteLine("Ustawiam poziom " + PolaGrupowania[i] + " = " + (PolaGrupowania.Count() - i));

                foreach(Band g in Bands)
                {
                    if(g is GroupHeaderBand)
                    {
                        Console.WriteLine("GRupa " + (g as GroupHeaderBand).Level);
                        if((g as GroupHeaderBand).GroupFields.Count > 0)
                        {
                            Console.WriteLine((g as GroupHeaderBand).GroupFields[0].FieldName);
                        }
                    }
                }

                ExtendedGroupHeaderBand gh = new ExtendedGroupHeaderBand();
                gh.HeightF = 20;
                gh.Level = level;
                this.Bands.Add(gh);

                // tworzę obliczane pole z identyfikatorem bez cudzysłowów
                CalculatedField cf = new CalculatedField();
                // The calculated field "<field>_cf" gets its value from Cf_GetValue, which returns
                // the matching "_id" column without double quotes. The band sorts on it in
                // descending order first, then groups on the raw _id and _value columns.
                cf.GetValue += Cf_GetValue;
                cf.Name = PolaGrupowania[i] + "_cf";
                this.CalculatedFields.Add(cf);

                // grupuję po przygotowanym polu obliczeniowym
                GroupField gf_caln = new GroupField();
                gf_caln.FieldName = PolaGrupowania[i] + "_cf";
                gf_caln.SortOrder = XRColumnSortOrder.Descending;
                gh.GroupFields.Add(gf_caln);

                // grupuję po identyfikatorze elementu
                GroupField gf_id = new GroupField();
                gf_id.FieldName = PolaGrupowania[i] + "_id";
                gh.GroupFields.Add(gf_id);

                // grupuję po wartości elementu
                GroupField gf_val = new GroupField();
                gf_val.FieldName = PolaGrupowania[i] + "_value";
                gh.GroupFields.Add(gf_val);

                //tworzę i dołączam pola obliczeniowe również dla pól grupowania w kolumnach
                if (i == PolaGrupowania.Count() - 1)
                {
                    // Only the innermost band, built on the first pass, also groups on each
                    // in-column field: its own calculated field sorted descending, then its _value
                    // and _id. Every combination of those fields therefore opens a separate
                    // innermost group. The calculated name swaps "_id" for "_cf", which
                    // Cf_GetValue reverses.
                    foreach (var k in Kolumny.Where(j => j.Typ == Kolumna_Typ.POLE_GRUPOWANIA_W_KOLUMNACH))
                    {
                        cf = new CalculatedField();
                        cf.GetValue += Cf_GetValue;
                        cf.Name = k.DataGroupField.Replace("_id", "_cf");
                        this.CalculatedFields.Add(cf);

                        // grupuję po przygotowanym polu obliczeniowym
                        gf_caln = new GroupField();
                        gf_caln.FieldName = cf.Name;
                        gf_caln.SortOrder = XRColumnSortOrder.Descending;
                        gh.GroupFields.Add(gf_caln);

                        // grupuję po wartości elementu
                        GroupField gf_tmp_val = new GroupField();
                        gf_tmp_val.FieldName = k.DataField;
                        gh.GroupFields.Add(gf_tmp_val);

                        // grupuję po id elementu
                        gf_tmp_val = new GroupField();
                        gf_tmp_val.FieldName = k.DataGroupField;
                        gh.GroupFields.Add(gf_tmp_val);
                    }
                }

                //to dzieje się w każdym przebiegu

                //Tabela wyświetlająca pole grupowania. Rysowana w każdym przebiegu
                XR_Extended_Table gh_table_tmp = new XR_Extended_Table();
                gh_table_tmp.BeginInit();
                gh_table_tmp.WidthF = PageUsableWidth;

                XR_Extended_TableRow gh_row_tmp = new XR_Extended_TableRow();
                gh_table_tmp.Rows.Add(gh_row_tmp);

                // A row of height 1 with CanShrink on and a top border, hosting this level's
                // cells.
                gh_row_tmp.HeightF = 1;
                gh_row_tmp.CanShrink = true;
                gh_row_tmp.Borders = BorderSide.Top;

                // Since level = Count - i, curlvl equals i, so 0 is the outermost field. It
                // selects the color entry and decides whether an indentation cell is added.
                // Example: with three fields the passes give curlvl 2, 1, 0.
                int curlvl = PolaGrupowania.Count() - level;
                if (LevelColors.ContainsKey(curlvl))
                {
                    // Each configured color becomes a style in the report StyleSheet named after
                    // curlvl and is assigned as the band's base, even or odd style. Each level is
                    // built once per report, so the names stay distinct.
                    if (LevelColors[curlvl].Color != string.Empty)
                    {
                        XRControlStyle gh_style_tmp = new XRControlStyle();
                        gh_style_tmp.BackColor = ColorTranslator.FromHtml(LevelColors[curlvl].Color);
                        gh_style_tmp.Name = "Level" + curlvl + "_Color";
                        StyleSheet.Add(gh_style_tmp);
                        gh.Styles.Style = gh_style_tmp;
                    }
                    if (LevelColors[curlvl].ColorEven != string.Empty)
                    {
                        XRControlStyle gh_styleEven_tmp = new XRControlStyle();
                        gh_styleEven_tmp.BackColor = ColorTranslator.FromHtml(LevelColors[curlvl].ColorEven);
                        gh_styleEven_tmp.Name = "Level" + curlvl + "_ColorEven";
                        StyleSheet.Add(gh_styleEven_tmp);
                        gh.Styles.EvenStyle = gh_styleEven_tmp;
                    }
                    if (LevelColors[curlvl].ColorOdd != string.Empty)
                    {
                        XRControlStyle gh_styleOdd_tmp = new XRControlStyle();
                        gh_styleOdd_tmp.BackColor = ColorTranslator.FromHtml(LevelColors[curlvl].ColorOdd);
                        gh_styleOdd_tmp.Name = "Level" + curlvl + "_ColorOdd";
                        StyleSheet.Add(gh_styleOdd_tmp);
                        gh.Styles.OddStyle = gh_styleOdd_tmp;
                    }
                }

                // Dodaję wcięcie 
                if (curlvl > 0)
                {
                    // Only nested levels get an indentation cell, built by AddWciecieCell for
                    // index i; the outermost level gets none.
                    float wciecie = this.AddWciecieCell(gh_row_tmp, i).WidthF;
                }

                // The grouping value cell is named "pole" with width 0 and is always added to this
                // row's fill list below.
                AddDataBindCell(gh_row_tmp, PolaGrupowania[i] + "_value", string.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pole");

                var FillPole = new List<string>();
                // W ostatnim przebiegu wyświetlam pola danych
                if (i == PolaGrupowania.Count() - 1)
                {
                    // The innermost band shows DANE and in-column values: aggregated through
                    // SummaryFunc in the summary subreport, otherwise bound directly. Appending i
                    // to the cell name gives the same column a different name in each band.
                    if (IsPodsumowanie)
                    {
                        foreach (var k in Kolumny.Where(kl => kl.Typ == Kolumna_Typ.DANE || kl.Typ == Kolumna_Typ.POLE_GRUPOWANIA_W_KOLUMNACH))
                        {
                            AddDataBindCellSummary(gh_row_tmp, k.DataField, k.Format, Style_TableData, TextAlignment.MiddleRight, k.Width, k.Name + i, k.SummaryFunc);
                            if (k.WidthAuto)
                            {
                                FillPole.Add(k.Name + i);
                            }
                        }

                    }
                    else
                    {
                        foreach (var k in Kolumny.Where(kl => kl.Typ == Kolumna_Typ.DANE || kl.Typ == Kolumna_Typ.POLE_GRUPOWANIA_W_KOLUMNACH))
                        {
                            AddDataBindCell(gh_row_tmp, k.DataField, k.Format, Style_TableData, TextAlignment.MiddleRight, k.Width, k.Name + i);
                            if (k.WidthAuto)
                            {
                                FillPole.Add(k.Name + i);
                            }
                        }
                    }
                }
                else //W każdym poprzednim wyświetlam sumę pola grupowania
                {
                    // Outer bands show only DANE columns, as group summaries in the summary style.
                    // In-column fields get no cell at these levels.
                    foreach (var k in Kolumny.Where(kl => kl.Typ == Kolumna_Typ.DANE))
                    {
                        AddDataBindCellSummary(gh_row_tmp, k.DataField, k.Format, Style_SummaryData, TextAlignment.MiddleRight, k.Width, k.Name + i, k.SummaryFunc);
                    }
                }

                FillPole.Add("pole");
                gh_row_tmp.SetColumnFill(FillPole);
                gh_table_tmp.EndInit();
                gh.Controls.Add(gh_table_tmp);
            }

            foreach (Band g in Bands)
            {
                if (g is GroupHeaderBand)
                {
                    Console.WriteLine("GRupa " + (g as GroupHeaderBand).Level);
                    if ((g as GroupHeaderBand).GroupFields.Count > 0)
                    {
                        Console.WriteLine((g as GroupHeaderBand).GroupFields[0].FieldName);
                    }
                }
            }

            //rysowanie podstawki detali, jeżeli dane i należy to zrobić
            if ((this.DataSource as System.Data.DataSet).Tables.Contains("detail"))
            {
                // Runs only when the data source, which this cast requires to be a DataSet,
                // contains a "detail" table. A nested report band then prints the "master.detail"
                // rows belonging to each master row.
                DetailReportBand detailReport = new DetailReportBand();
                Bands.Add(detailReport);
                detailReport.DataSource = DataSource;
                detailReport.DataMember = "master.detail";


                XR_Extended_Table DetailTable = new XR_Extended_Table();
                DetailTable.BeginInit();

                DetailTable.WidthF = PageUsableWidth;

                XR_Extended_TableRow DetailTableRow = new XR_Extended_TableRow();
                DetailTable.Rows.Add(DetailTableRow);

                DetailTableRow.HeightF = 1;
                DetailTableRow.CanShrink = true;
                DetailTableRow.Borders = BorderSide.Top;


                List<string> FillList = new List<string>();
                // Detail rows show DANE columns flagged ShowInDetailRaport and all SZCZEGOLY
                // columns. Cells with auto width or width 0 go to the fill list, and bindings
                // carry the "master.detail." prefix.
                foreach (var k in Kolumny.Where(kl => (kl.Typ == Kolumna_Typ.DANE && kl.ShowInDetailRaport) || kl.Typ == Kolumna_Typ.SZCZEGOLY))
                {
                    if (k.WidthAuto || k.Width == 0)
                    {
                        FillList.Add(k.Name);
                    }

                    AddDataBindCell(DetailTableRow, "master.detail." + k.DataField, k.Format, Style_TableData, TextAlignment.MiddleRight, k.Width, k.Name);
                }
                DetailTableRow.SetColumnFill(FillList);

                DetailBand detaildata = new DetailBand();
                // The band takes the table's height, and the table's EndInit is called only after
                // the table has been placed in the band.
                detaildata.Height = DetailTable.Height;
                detailReport.Bands.Add(detaildata);
                detaildata.Controls.Add(DetailTable);

                DetailTable.EndInit();
            }
            //ukrycie pasma szczegółów raportu głównego
            _DetailBand.HeightF = 0;

            // The main detail band was given zero height, so master rows appear only through the
            // group bands. The footer table holds a translated SUMA label cell followed by one
            // total per summable DANE column.
            XR_Extended_Table FooterTable = new XR_Extended_Table();
            FooterTable.BeginInit();

            FooterTable.WidthF = PageUsableWidth;

            XR_Extended_TableRow FooterTableRow = new XR_Extended_TableRow();
            FooterTable.Rows.Add(FooterTableRow);

            AddDataCell(FooterTableRow, "{^suma}".Translate("SUMA"), Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");

            foreach (var k in Kolumny.Where(kl => kl.Typ == Kolumna_Typ.DANE && kl.AllowSummary))
            {
                if (k.SummaryFunc == SummaryFunc.Custom)
                {
                    //obliczamy sume dla raportu z wielu obszarow
                    AddDataBindCell(FooterTableRow, "master.detail." + k.DataField, k.Format, Style_SummaryData, TextAlignment.MiddleRight, k.Width, k.Name + "_sum");
                }
                else
                {
                    // Non-custom summary functions total the master field through
                    // AddDataBindCellTotalRunning.
                    AddDataBindCellTotalRunning(FooterTableRow, k.DataField, k.Format, Style_SummaryData, TextAlignment.MiddleRight, k.Width, k.Name + "_sum", k.SummaryFunc, -1);
                }
            }
            // The label cell "razem" is the fill cell for the footer row, given POLE_MIN_WIDTH.
            FooterTableRow.SetColumnFill("razem", POLE_MIN_WIDTH);

            FooterTable.EndInit();
            _ReportFooterBand.Controls.Add(FooterTable);

            //podsumowanie
            if (WyswietlPodsumowanie && !IsPodsumowanie)
            {
                // Builds a second instance as a subreport, grouped only by the last remaining
                // field of this report, over a DataSet.Copy (structure and data) and the same
                // Settings object. PolaGrupowania is overwritten after UpdateSettings, which would
                // otherwise reload the full list. IsPodsumowanie keeps that instance from nesting
                // another summary. Example: main grouping [Region, City] yields a summary with one
                // aggregated row per City across all regions.
                XRSubreport podsumowanie_tmp = new XRSubreport();

                SubBand podsumowanieBand_tmp = new SubBand();
                // KeepTogether asks XtraReports to keep the summary band's content on one page
                // where it fits.
                podsumowanieBand_tmp.KeepTogether = true;

                Raport_WlasnyXR sub_tmp = new Raport_WlasnyXR();
                sub_tmp.DataSource = ((DataSet)this.DataSource).Copy();
                sub_tmp.Landscape = this.Landscape;
                sub_tmp.Init();
                sub_tmp.Settings = this.Settings;
                sub_tmp.UpdateSettings();
                sub_tmp.DisplayName = "{^podsumowanie}".Translate("PODSUMOWANIE");
                sub_tmp.PolaGrupowania = new List<String>() { PolaGrupowania.Last() };
                sub_tmp.IsPodsumowanie = true;
                sub_tmp.GenerateRaport(klasaraportu);

                podsumowanie_tmp.ReportSource = sub_tmp;

                // The subreport sits in a sub-band of the report footer, so it prints after the
                // totals row.
                _ReportFooterBand.SubBands.Add(podsumowanieBand_tmp);
                podsumowanieBand_tmp.Controls.Add(podsumowanie_tmp);
            }
        }

        /// <summary>
        /// Serves every calculated field created above. It maps "&lt;x&gt;_cf" back to the
        /// "&lt;x&gt;_id" column of the current DataRowView and returns that value as text with all
        /// double quotes removed. A null cell leaves e.Value unset, while DBNull.Value becomes an
        /// empty string because its ToString returns one.
        /// </summary>
        private void Cf_GetValue(object sender, GetValueEventArgs e)
        {
            // Event, który zwraca wartość pola _id bez cudzysłowów
            var cf = sender as CalculatedField;
            var tempVal = (e.Row as DataRowView)[cf.Name.Replace("_cf", "_id")];
            if (tempVal != null)
                e.Value = tempVal.ToString().Replace("\"", "");
        }
    }
}
