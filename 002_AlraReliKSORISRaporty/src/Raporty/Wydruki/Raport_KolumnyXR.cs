/*
 * Builds a printable table report whose data columns the user picks, with an optional ordinal
 * (Lp.) column. UpdateSettings reads the chosen column names and the Lp flag. GetDostepneFiltry
 * offers a "wydruk_wlasny" filter whose options follow the report class. GenerateRaport then drops
 * unselected data columns and adds, in order: page-header rows, a detail row bound to "master", an
 * optional nested report bound to "master.detail", and a summary footer. The header, data and
 * summary rows share one list of fill columns, so their widths line up; UpdateSettings must run
 * first, because an empty selection removes every data column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki
{
    /// <summary>
    /// Report whose layout is built entirely in code from the report class's column definitions and
    /// the user's settings.
    /// </summary>
    internal class Raport_KolumnyXR : XR_BaseRaport
    {
        /// <summary>
        /// When true, each table row gets a leading column LP_COL_WIDTH wide for the ordinal,
        /// header "Lp.", and the width sums below include it.
        /// </summary>
        protected bool KolumnaLP;
        /// <summary>
        /// Names of the data columns to keep; GenerateRaport removes any DANE column whose Name is
        /// not in this list.
        /// </summary>
        protected List<string> WybraneKolumny = new List<string>();


        public Raport_KolumnyXR()
            : base(true)
        { 
        }

        public override void UpdateSettings()
        {
            base.UpdateSettings();
            // Replaces the whole list, so columns selected earlier do not carry over.
            this.WybraneKolumny = this.Settings.GetStringListValue("kolumny");
            // The Lp column is off unless the "lp" setting says otherwise.
            this.KolumnaLP = this.Settings.GetBoolValue("lp", false);
        }

        public override Dictionary<string, FilterInformation> GetDostepneFiltry(KlasaRaportuBase klasaraportu)
        {
            Dictionary<string, FilterInformation> filtryinformacje = base.GetDostepneFiltry(klasaraportu);
            FilterInformation filterInformation = null;
            // Every assignment below casts Settings to WydrukWlasnyFilterSettings, so this
            // standard filter's settings must be of that type or the first assignment throws.
            filterInformation = FilterManager.GetStandardFilterInformation("wydruk_wlasny");

            // Only DANE columns are offered for choice; the defaults are those DANE columns whose
            // names appear in the class's default list.
            if (klasaraportu.OptionKolumny)
            {
                (filterInformation.Settings as WydrukWlasnyFilterSettings).OptionWyborKolumn = true;
                (filterInformation.Settings as WydrukWlasnyFilterSettings).Kolumny = klasaraportu.GetKolumny().Where(k => k.Typ == Kolumna_Typ.DANE).ToList();
                (filterInformation.Settings as WydrukWlasnyFilterSettings).DomyslneKolumny = klasaraportu.GetKolumny().Where(k => k.Typ == Kolumna_Typ.DANE && klasaraportu.GetDomyslneKolumny().Contains(k.Name)).ToList();
            }
            if (klasaraportu.OptionDokladnoscObliczen)
            {
                (filterInformation.Settings as WydrukWlasnyFilterSettings).OptionDokladnoscObliczen = true;
            }
            if (klasaraportu.OptionSortowanie)
            {
                (filterInformation.Settings as WydrukWlasnyFilterSettings).OptionSortowanie = true;
                (filterInformation.Settings as WydrukWlasnyFilterSettings).OpcjeSortowania = klasaraportu.GetOpcjeSortowania();
            }
            if (klasaraportu.OptionSzczegoly)
            {
                (filterInformation.Settings as WydrukWlasnyFilterSettings).OptionSzczegoly = true;
            }

            (filterInformation.Settings as WydrukWlasnyFilterSettings).KolumnaLP = true;
            (filterInformation.Settings as WydrukWlasnyFilterSettings).OptionOrientacja = true;
            (filterInformation.Settings as WydrukWlasnyFilterSettings).OptionTytul = true;
            // Dictionary.Add throws if the base list already holds a "wydruk_wlasny" entry.
            filtryinformacje.Add("wydruk_wlasny", filterInformation);
            return filtryinformacje;
        }

        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            // Only DANE columns are filtered; columns of other types, such as SZCZEGOLY, stay.
            // Example: with data columns A, B, C and a selection of A and C, B is removed.
            Kolumny.RemoveAll(k => k.Typ == Kolumna_Typ.DANE && !WybraneKolumny.Contains(k.Name));

            int i;
            XR_Extended_Table naglowek_pola = new XR_Extended_Table();
            naglowek_pola.BeginInit();
            naglowek_pola.WidthF = PageUsableWidth;

            // The group row is added only when at least one remaining data column names a Grupa.
            if (Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE && !String.IsNullOrEmpty(k.Grupa)).Count() > 0)
            {
                XR_Extended_TableRow naglowek_grup = new XR_Extended_TableRow();
                naglowek_pola.Rows.Add(naglowek_grup);
                this.AddHeaderEmptyCell(naglowek_grup, Style_TableHeader, DevExpress.XtraPrinting.BorderSide.Right, 0, "pole");
                // One header cell per group, as wide as the sum of its members, e.g. columns 80
                // and 60 wide in one group give a single 140-wide cell.
                foreach (var klasa in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE && !String.IsNullOrEmpty(k.Grupa)).GroupBy(k => k.Grupa, k => k.Width, (key, g) => new { NazwaGrupy = key, Szerokosc = g.Sum() }))
                {
                    this.AddHeaderCell(naglowek_grup, klasa.NazwaGrupy, Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right, klasa.Szerokosc);
                }

                // Width left for the empty "pole" cell above the ungrouped columns: fixed widths
                // plus Lp, plus 2 for each auto-width column. Example: fixed 100 and 50, Lp on,
                // one auto column gives 100+50+40+2 = 192.
                i = Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE && String.IsNullOrEmpty(k.Grupa) && !k.WidthAuto).Sum(k => k.Width) + (this.KolumnaLP ? LP_COL_WIDTH : 0);
                i += Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE && String.IsNullOrEmpty(k.Grupa) && k.WidthAuto).Count() * 2;
                naglowek_grup.SetColumnFill("pole", i);
            }

            XR_Extended_TableRow naglowek = new XR_Extended_TableRow();
            naglowek_pola.Rows.Add(naglowek);
            List<string> columns_length = new List<string>();
            if (this.KolumnaLP)
                this.AddHeaderCell(naglowek, "Lp.", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, LP_COL_WIDTH, "lp");

            foreach (Kolumna k in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE))
            {
                this.AddHeaderCell(naglowek, k.Header, Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, k.Width, k.Name);
                if (k.WidthAuto)
                    columns_length.Add(k.Name);
            }
            // If no column is auto-width, the first data column is used as the fill column; with
            // no data columns the list stays empty.
            if (columns_length.Count == 0)
            {
                if (Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE).Count() > 0)
                {
                    columns_length.Add(Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE).First().Name);
                }
            }
            // This same list is passed to the data and summary rows so that all three rows fill
            // the same columns.
            naglowek.SetColumnFill(columns_length, 0);

            naglowek_pola.EndInit();
            this._PageHeaderBand.Controls.Add(naglowek_pola);


            // Detail band rows come from the "master" table of the DataSet.
            base.DataMember = "master";
            XR_Extended_Table dane = new XR_Extended_Table();
            dane.BeginInit();
            dane.WidthF = PageUsableWidth;
            XR_Extended_TableRow dane_lista = new XR_Extended_TableRow();
            dane.Rows.Add(dane_lista);
            // Height 1 with CanShrink lets the row size to its content rather than to a fixed
            // height.
            dane_lista.HeightF = 1;
            dane_lista.CanShrink = true;
            _DetailBand.HeightF = 1;
            dane_lista.EvenStyleName = "Style_TableData_EvenRow";
            // When detail rows exist, odd master rows get the even style too, so every master row
            // looks the same.
            if ((base.DataSource as DataSet).Tables.Contains("detail"))
                dane_lista.OddStyleName = "Style_TableData_EvenRow";
            _DetailBand.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            _DetailBand.StylePriority.UseBorders = false;
            

            if (this.KolumnaLP)
                AddLPCell(dane_lista, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, LP_COL_WIDTH, "lp");
            foreach (Kolumna k in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE))
            {
                // Columns with no Expression bind straight to DataField; the others show a value
                // calculated from the expression.
                if (string.IsNullOrEmpty(k.Expression))
                {
                    AddDataBindCell(dane_lista, k.DataField, k.Format, Style_TableData, k.TextAlign, k.Width, k.Name);
                }
                else
                {
                    AddDataBindCellCalculated(dane_lista, k.Expression, k.DataType, k.Format, Style_TableData,k.TextAlign, k.Width, k.Name);
                }
            }
            dane_lista.SetColumnFill(columns_length, 0);

            dane.EndInit();
            _DetailBand.Controls.Add(dane);

            // A "detail" table adds a nested report under each master row, bound through the
            // "master.detail" relation.
            if ((base.DataSource as DataSet).Tables.Contains("detail"))
            {
                var detailReport = new DetailReportBand();
                Bands.Add(detailReport);
                detailReport.DataSource = DataSource;
                detailReport.DataMember = "master.detail";
                XR_Extended_Table details = new XR_Extended_Table();
                details.BeginInit();
                details.WidthF = PageUsableWidth;
                XR_Extended_TableRow detail_list = new XR_Extended_TableRow();
                details.Rows.Add(detail_list);
                detail_list.HeightF = 1;
                detail_list.CanShrink = true;
                detail_list.Borders = DevExpress.XtraPrinting.BorderSide.Top;
                List<string> detail_columns_length = new List<string>();
                // The nested rows show the DANE columns marked ShowInDetailRaport plus every
                // SZCZEGOLY column. Its fill list is separate and takes auto-width or zero-width
                // columns.
                foreach (Kolumna k in Kolumny.Where(k => (k.Typ == Kolumna_Typ.DANE && k.ShowInDetailRaport) || k.Typ == Kolumna_Typ.SZCZEGOLY))
                {
                    if (k.WidthAuto || k.Width == 0)
                        detail_columns_length.Add(k.Name);
                    // The field is prefixed with the relation path so that it binds to the child
                    // rows of the current master row.
                    AddDataBindCell(detail_list, "master.detail." + k.DataField, k.Format, Style_TableData, k.TextAlign, k.Width, k.Name);
                }
                detail_list.SetColumnFill(detail_columns_length, 0);
                // The nested band takes its height from the master data table, dane.
                var detail = new DetailBand { Height = dane.Height };
                detailReport.Bands.Add(detail);
                detail.Controls.Add(details);
                details.EndInit();
            }


            // The footer is built only when at least one data column allows a summary.
            if (Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE && k.AllowSummary).Count() > 0)
            {
                XR_Extended_Table lista_pola = new XR_Extended_Table();
                lista_pola.BeginInit();
                lista_pola.WidthF = PageUsableWidth;
                XR_Extended_TableRow sumowanie = new XR_Extended_TableRow();
                lista_pola.Rows.Add(sumowanie);
                if (this.KolumnaLP)
                {
                    this.AddDataCell(sumowanie, String.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.BottomCenter, LP_COL_WIDTH, "lp");
                }
                foreach (Kolumna k in Kolumny.Where(k => k.Typ == Kolumna_Typ.DANE))
                {
                    if (k.AllowSummary)
                    {
                        if (string.IsNullOrEmpty(k.Expression))
                        {                            
                            // Plain bound columns get a Sum running total over DataField.
                            AddDataBindCellTotalRunning(sumowanie, k.DataField, k.Format, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, k.Width, k.Name, DevExpress.XtraReports.UI.SummaryFunc.Sum, -1);
                        }
                        else
                        {
                            // Calculated columns get a report-wide Sum summary and pass their
                            // Format separately.
                            AddDataBindCellSummary(sumowanie, k.DataField, String.Empty, Style_SummaryData, k.TextAlign, k.Width, k.Name, DevExpress.XtraReports.UI.SummaryRunning.Report, DevExpress.XtraReports.UI.SummaryFunc.Sum, k.Format);
                        }
                    }
                    else
                    {
                        // Columns without a summary still get an empty cell of the same width, so
                        // the footer cells stay under their header cells.
                        AddDataCell(sumowanie, String.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.BottomCenter, k.Width, k.Name);
                    }
                }
                sumowanie.SetColumnFill(columns_length, 0);
                lista_pola.EndInit();
                this._ReportFooterBand.Controls.Add(lista_pola);
            }
        }
        
        /// <summary>
        /// Static and writable, so the value is shared by every instance; changing it changes the
        /// Lp width in all reports built afterwards.
        /// </summary>
        protected static int LP_COL_WIDTH = 40;
    }
}
