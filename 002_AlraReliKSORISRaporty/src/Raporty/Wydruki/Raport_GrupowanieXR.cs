/*
 * Builds a grouped DevExpress report from a report class's columns and the saved settings.
 * UpdateSettings loads the grouping fields, the selected columns and the summary flag.
 * GetDostepneFiltry offers the matching filters. GenerateRaport then trims Kolumny and fills the
 * bands: a column header, one nested group band per grouping field with per-group totals, an
 * optional detail row and a grand-total footer. When a summary is requested, it adds a second
 * instance of this class as a subreport that groups only by the first field.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting;
using System.Drawing;
using AlraRel.iKSORIS.Raporty.Filters;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using

AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Common;
using DevExpress.XtraReports.Expressions;
using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki
{
    class Raport_GrupowanieXR : XR_BaseRaport
    {
        static Raport_GrupowanieXR()
        {

        }

        /// <summary>
        /// Lazily built static cache shared by every instance, holding colours for group levels 0
        /// to 8. Settings are read only on first access, so later changes to them are not picked
        /// up.
        /// </summary>
        private static Dictionary<int, LevelColor> _LevelColors;
        public static Dictionary<int, LevelColor> LevelColors
        {
            get
            {
                if (_LevelColors == null)
                {
                    _LevelColors = new Dictionary<int, LevelColor>();
                    // Keys 0..8 cover nine grouping depths. Deeper levels find no entry and get no
                    // colouring.
                    for (int i = 0; i <= 8; i++)
                    {
                        // Each colour defaults to string.Empty. An empty value later means that
                        // style is left unset.
                        _LevelColors.Add(i, new LevelColor() { Color = UstawieniaParametry.GetHtmlColorValue($"raporty|wlasny|kolor_wiersza|poziom_{i}", string.Empty), ColorEven = UstawieniaParametry.GetHtmlColorValue($"raporty|wlasny|kolor_wiersza|poziom_{i}|parzysty", string.Empty), ColorOdd = UstawieniaParametry.GetHtmlColorValue($"raporty|wlasny|kolor_wiersza|poziom_{i}|nieparzysty", string.Empty) });
                    }
                }
                return _LevelColors;
            }
        }

        /// <summary>
        /// Order matters: index 0 becomes the outermost group and the last entry the innermost.
        /// </summary>
        protected List<string> PolaGrupowania = new List<string>();

        /// <summary>
        /// Names of the DANE/SZCZEGOLY columns to keep. GenerateRaport drops every other column of
        /// those two types.
        /// </summary>
        protected List<string> PolaDanych = new List<string>();

        public bool WyswietlPodsumowanie = false;

        /// <summary>
        /// Set only on the child report created for the summary. It suppresses details and stops
        /// that child from nesting another summary.
        /// </summary>
        public bool IsPodsumowanie = false;

        public Raport_GrupowanieXR() : base(true)
        {

        }

        public override void UpdateSettings()
        {
            base.UpdateSettings();
            PolaGrupowania = Settings.GetStringListValue("pola_grupowania");
            // A missing setting becomes an empty list, so the many PolaGrupowania.Count checks
            // never see null.
            if (PolaGrupowania == null) PolaGrupowania = new List<string>();
            PolaDanych = Settings.GetStringListValue("kolumny");
            WyswietlPodsumowanie = Settings.GetBoolValue("podsumowanie", false);
        }

        public override Dictionary<string, FilterInformation> GetDostepneFiltry(KlasaRaportuBase klasaraportu)
        {
            // The two Add calls below throw if the base dictionary already holds "pola_grupowania"
            // or "wydruk_wlasny".
            Dictionary<string, FilterInformation> _dostepne_filtry = base.GetDostepneFiltry(klasaraportu);

            FilterInformation f = null;
            // The grouping filter is offered only to report classes that implement
            // IKlasaRaportuGrupowanie. Its categories and required flag come from that interface.
            if (klasaraportu is IKlasaRaportuGrupowanie)
            {
                f = FilterManager.GetStandardFilterInformation("pola_grupowania");
                (f.Settings as PolaGrupowaniaFilterSettings).Kategorie = (klasaraportu as IKlasaRaportuGrupowanie).getKategorieGrupowania();
                (f.Settings as PolaGrupowaniaFilterSettings).Required = (klasaraportu as IKlasaRaportuGrupowanie).GrupowanieRequired;
                _dostepne_filtry.Add("pola_grupowania", f);
            }

            // The custom print filter is always added. Only the column choice, details and
            // precision options depend on the report class.
            f = FilterManager.GetStandardFilterInformation("wydruk_wlasny");
            if (klasaraportu.OptionKolumny)
            {
                (f.Settings as WydrukWlasnyFilterSettings).OptionWyborKolumn = true;
                (f.Settings as WydrukWlasnyFilterSettings).Kolumny = klasaraportu.GetKolumny().Where(k => k.Typ == Kolumna_Typ.SZCZEGOLY || k.Typ == Kolumna_Typ.DANE).ToList();
                (f.Settings as WydrukWlasnyFilterSettings).DomyslneKolumny = klasaraportu.GetKolumny().Where(k => (k.Typ == Kolumna_Typ.SZCZEGOLY || k.Typ == Kolumna_Typ.DANE) && klasaraportu.GetDomyslneKolumny().Contains(k.Name)).ToList();
            }
            if (klasaraportu.OptionSzczegoly)
            {
                (f.Settings as WydrukWlasnyFilterSettings).OptionSzczegoly = true;
            }
            if (klasaraportu.OptionDokladnoscObliczen)
            {
                (f.Settings as WydrukWlasnyFilterSettings).OptionDokladnoscObliczen = true;
            }
            (f.Settings as WydrukWlasnyFilterSettings).OptionOrientacja = true;
            (f.Settings as WydrukWlasnyFilterSettings).OptionPodsumowanie = true;
            (f.Settings as WydrukWlasnyFilterSettings).OptionTytul = true;

            _dostepne_filtry.Add("wydruk_wlasny", f);


            return _dostepne_filtry;
        }

        protected void GenerateHeader(XR_Extended_Table NaglowekTable, KlasaRaportuBase klasaraportu)
        {
            // An extra top header row is built only when at least one data or detail column
            // belongs to a named group.
            if (Kolumny.Where(k => (k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.SZCZEGOLY) && !string.IsNullOrEmpty(k.Grupa)).Count() > 0)
            {
                XR_Extended_TableRow group_headerrow = new XR_Extended_TableRow();
                NaglowekTable.Rows.Add(group_headerrow);

                if (PolaGrupowania.Count > 0)
                {
                    // The empty "pole" cell stands above the group-label column, so the data
                    // headers line up with the group rows.
                    AddHeaderEmptyCell(group_headerrow, Style_TableHeader, DevExpress.XtraPrinting.BorderSide.Right, 0, "pole");
                }

                // One cell per group name, whose width is the sum of its columns' widths. For
                // example, two grouped columns of 80 and 60 give a 140-wide cell.
                foreach (var grp in Kolumny.Where(k => (k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.SZCZEGOLY) && !string.IsNullOrEmpty(k.Grupa)).GroupBy(k => k.Grupa, k => k.Width, (key, g) => new { NazwaGrupy = key, Szerokosc = g.Sum() }))
                {
                    AddHeaderCell(group_headerrow, grp.NazwaGrupy, Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right, grp.Szerokosc);
                }

                if (PolaGrupowania.Count > 0)
                {
                    group_headerrow.SetColumnFill("pole", 0);
                }
            }

            XR_Extended_TableRow headerrow = new XR_Extended_TableRow();
            NaglowekTable.Rows.Add(headerrow);

            List<string> WidthAuto = new List<string>();
            if (PolaGrupowania.Count > 0)
            {
                AddHeaderEmptyCell(headerrow, Style_TableHeader, DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom, 0, "pole");
            }

            foreach (Kolumna kolumna in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.SZCZEGOLY))
            {
                if (kolumna.WidthAuto)
                {
                    WidthAuto.Add(kolumna.Name);
                }

                AddHeaderCell(headerrow, kolumna.Header, Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, kolumna.Width, kolumna.Name);
            }

            // SetColumnFill target, in priority order: the "pole" column when grouping exists,
            // otherwise the first cell when no column is auto-width, otherwise all auto-width
            // columns.
            if (PolaGrupowania.Count > 0)
            {
                headerrow.SetColumnFill("pole", 0);
            }
            else if (WidthAuto.Count == 0 && headerrow.Cells.Count > 0)
            {
                headerrow.SetColumnFill(headerrow.Cells[0].Name, 0);
            }
            else
            {
                headerrow.SetColumnFill(WidthAuto, 0);
            }
        }

        protected void GenerateSummary(XR_Extended_Table SumTable, KlasaRaportuBase klasaraportu)
        {
            XR_Extended_TableRow summaryTableRow = new XR_Extended_TableRow();
            SumTable.Rows.Add(summaryTableRow);

            // The "razem" label cell gets width 0 and is later passed to SetColumnFill.
            AddDataCell(summaryTableRow, "{^suma}".Translate("SUMA"), Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, 0, "razem");

            // Only columns with AllowSummary get a footer cell.
            foreach (Kolumna kolumna in Kolumny.Where(k => (k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.SZCZEGOLY) && k.AllowSummary))
            {
                if (kolumna.SummaryFunc == SummaryFunc.Custom)
                {
                    // Custom summaries bind to the "master.detail." path instead of computing a
                    // total over the rows.
                    AddDataBindCell(summaryTableRow, "master.detail." + kolumna.DataField, kolumna.Format, Style_SummaryData, kolumna.TextAlign, kolumna.Width, kolumna.Name);
                }
                else
                {
                    AddDataBindCellTotalRunning(summaryTableRow, kolumna.DataField, kolumna.Format, Style_SummaryData, kolumna.TextAlign, kolumna.Width, kolumna.Name, kolumna.SummaryFunc, -1);
                }
            }
            summaryTableRow.SetColumnFill("razem", 0);
        }

        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            // The base call must run first. Kolumny is filtered right after it and before any
            // table is built from it.
            base.GenerateRaport(klasaraportu);

            // Removes unselected data and detail columns. Columns of any other type are kept.
            Kolumny.RemoveAll(k => (k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.SZCZEGOLY) && !PolaDanych.Contains(k.Name));
            // Detail columns stay only when the "szczegoly" setting is on and this is not the
            // summary child.
            if (!Settings.GetBoolValue("szczegoly", false) || IsPodsumowanie)
            {
                Kolumny.RemoveAll(k => k.Typ == Kolumna_Typ.SZCZEGOLY);
            }

            _BaseGroupHeaderBand.Visible = true;

            XR_Extended_Table header = new XR_Extended_Table();
            header.BeginInit();
            header.WidthF = PageUsableWidth;
            GenerateHeader(header, klasaraportu);
            header.EndInit();

            _BaseGroupHeaderBand.Controls.Add(header);

            // Group fields and bindings below resolve against the "master" member of the data
            // source.
            DataMember = "master";

            int level = 0;
            // Walks the grouping fields from last to first while level counts up. The first field
            // therefore gets the highest Level and is the outermost band. With three fields: i=2
            // gets level 1, i=1 gets level 2, and i=0 gets level 3.
            for (int i = PolaGrupowania.Count - 1; i >= 0; i--)
            {
                level++;
                var gb = new ExtendedGroupHeaderBand();
                gb.HeightF = 20;
                gb.Level = level;
                Bands.Add(gb);
                var gf = new GroupField();
                // Each band breaks on both the "_id" and "_value" columns of its field, so the
                // data must provide both.
                gf.FieldName = PolaGrupowania[i] + "_id";
                gb.GroupFields.Add(gf);
                var gf2 = new GroupField();
                gf2.FieldName = PolaGrupowania[i] + "_value";
                gb.GroupFields.Add(gf2);

                XR_Extended_Table totaltable = new XR_Extended_Table();
                totaltable.BeginInit();
                totaltable.WidthF = PageUsableWidth;
                XR_Extended_TableRow totaltablerow = new XR_Extended_TableRow();
                totaltable.Rows.Add(totaltablerow);
                totaltablerow.HeightF = 1;
                totaltablerow.CanShrink = true;
                totaltablerow.Borders = DevExpress.XtraPrinting.BorderSide.Top;

                // Always equal to i. For example, Count=3 and level=1 give level3=2. The colour
                // key therefore follows the field's position in PolaGrupowania.
                var level3 = PolaGrupowania.Count - level;
                if (LevelColors.ContainsKey(level3))
                {
                    if (LevelColors[level3].Color != string.Empty)
                    {
                        var style_color = new XRControlStyle();
                        style_color.BackColor = ColorTranslator.FromHtml(LevelColors[level3].Color);
                        // The style name includes the level, so each depth adds its own named
                        // entry to the StyleSheet.
                        style_color.Name = "Level" + level3 + "_Color";
                        StyleSheet.Add(style_color);
                        gb.Styles.Style = style_color;
                    }

                    if(LevelColors[level3].ColorEven != string.Empty)
                    {
                        var style_coloreven = new XRControlStyle();
                        style_coloreven.BackColor = ColorTranslator.FromHtml(LevelColors[level3].ColorEven);
                        style_coloreven.Name = "Level" + level3 + "_ColorEven";
                        StyleSheet.Add(style_coloreven);
                        gb.Styles.EvenStyle = style_coloreven;
                    }

                    if (LevelColors[level3].ColorOdd != string.Empty)
                    {
                        var style_colorodd = new XRControlStyle();
                        style_colorodd.BackColor = ColorTranslator.FromHtml(LevelColors[level3].ColorOdd);
                        style_colorodd.Name = "Level" + level3 + "_ColorOdd";
                        StyleSheet.Add(style_colorodd);
                        gb.Styles.OddStyle = style_colorodd;
                    }
                }

                // Every group except the first field's gets an extra leading cell from
                // AddWciecieCell, passed the field index.
                if (level3 > 0)
                {
                    AddWciecieCell(totaltablerow, i);
                }

                // Group label cell named "pole". It is the same name the header uses for its first
                // column.
                AddDataBindCell(totaltablerow, PolaGrupowania[i] + "_value", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, 0, "pole");
                // Because && binds tighter than ||, every DANE column is included, but a SZCZEGOLY
                // column only when ShowInGroup is set.
                foreach (Kolumna column in Kolumny.Where(k => (k.Typ == Kolumna_Typ.DANE || k.Typ == Kolumna_Typ.SZCZEGOLY && k.ShowInGroup)))
                {
                    if (string.IsNullOrEmpty(column.GroupValue))
                    {
                        // The index i is appended to cell names, so cells for the same column stay
                        // distinct across group bands.
                        AddDataBindCellSummary(totaltablerow, column.DataField, column.Format, Style_TableData, column.TextAlign, column.Width, column.Name + i.ToString(), column.SummaryFunc);
                    }
                    else
                    {
                        // A fixed GroupValue replaces the computed summary for this column.
                        AddDataCell(totaltablerow, column.GroupValue, Style_TableData, column.TextAlign, column.Width, column.Name + i.ToString());
                    }
                }

                totaltablerow.SetColumnFill("pole", 0);
                totaltable.EndInit();
                gb.Controls.Add(totaltable);
            }

            // Same condition that kept the detail columns above, so the detail table exists only
            // when those columns survived.
            if (Settings.GetBoolValue("szczegoly", false) && !IsPodsumowanie)
            {
                XR_Extended_Table totaltable = new XR_Extended_Table();
                totaltable.BeginInit();
                totaltable.WidthF = PageUsableWidth;
                XR_Extended_TableRow totaltablerow = new XR_Extended_TableRow();
                totaltable.Rows.Add(totaltablerow);
                totaltablerow.HeightF = 1;
                totaltablerow.CanShrink = true;
                totaltablerow.Borders = DevExpress.XtraPrinting.BorderSide.Top;

                var WidthAuto = new List<string>();
                if (PolaGrupowania.Count > 0)
                { AddDataCell(totaltablerow, string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, 0, "pole"); }

                // This picks SZCZEGOLY and DANE columns plus any other column with
                // ShowInDetailRaport set. A zero width also counts as auto-width here.
                foreach (Kolumna column in Kolumny.Where(k => ((k.Typ == Kolumna_Typ.SZCZEGOLY || ((k.Typ == Kolumna_Typ.DANE) || k.ShowInDetailRaport)))))
                {
                    if (column.WidthAuto || column.Width == 0)
                    {
                        WidthAuto.Add(column.Name);
                    }
                    if (string.IsNullOrEmpty(column.DetailValue))
                    {
                        AddDataBindCell(totaltablerow, column.DataField, column.Format, Style_TableData, column.TextAlign, column.Width, column.Name);
                    }
                    else
                    {
                        AddDataCell(totaltablerow, column.DetailValue, Style_TableData, column.TextAlign, column.Width, column.Name);
                    }
                }

                if (PolaGrupowania.Count > 0)
                {
                    totaltablerow.SetColumnFill("pole", 0);
                }
                else if (WidthAuto.Count == 0 && totaltablerow.Cells.Count > 0)
                {
                    totaltablerow.SetColumnFill(totaltablerow.Cells[0].Name, 0);
                }
                else
                {
                    totaltablerow.SetColumnFill(WidthAuto, 0);
                }

                totaltable.EndInit();
                _DetailBand.Controls.Add(totaltable);
            }
            // Runs whether or not a detail table was added.
            _DetailBand.HeightF = 0;

            XR_Extended_Table footer = new XR_Extended_Table();
            footer.BeginInit();
            footer.WidthF = PageUsableWidth;
            GenerateSummary(footer, klasaraportu);
            footer.EndInit();

            _ReportFooterBand.Controls.Add(footer);

            // A summary is added only for the top report and only when grouping exists, since the
            // child groups by PolaGrupowania.First().
            if (WyswietlPodsumowanie && !IsPodsumowanie && PolaGrupowania.Count > 0)
            {
                XRSubreport xrs = new XRSubreport();
                SubBand sb = new SubBand();
                sb.KeepTogether = true;

                Raport_GrupowanieXR child = new Raport_GrupowanieXR();
                // The child receives a copy of the DataSet rather than this report's instance,
                // which requires DataSource to be a DataSet.
                child.DataSource = ((DataSet)DataSource).Copy();
                child.Landscape = Landscape;
                child.Init();
                child.DisplayName = "{^podsumowanie}".Translate("PODSUMOWANIE");
                // The child shares this report's Settings object.
                child.Settings = Settings;
                // UpdateSettings must run before the next line, because it would otherwise
                // overwrite the trimmed grouping list with the full one.
                child.UpdateSettings();
                child.PolaGrupowania = new List<string>() { PolaGrupowania.First() };
                // Set before GenerateRaport, so the child drops detail columns and does not create
                // another summary.
                child.IsPodsumowanie = true;
                child.GenerateRaport(klasaraportu);

                xrs.ReportSource = child;

                // The KeepTogether SubBand in the report footer holds the subreport. The summary
                // is placed after the grand-total footer table.
                _ReportFooterBand.SubBands.Add(sb);
                sb.Controls.Add(xrs);
            }
        }
    }
}
