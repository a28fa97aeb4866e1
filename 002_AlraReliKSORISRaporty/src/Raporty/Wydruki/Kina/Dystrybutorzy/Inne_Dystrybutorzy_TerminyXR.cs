/*
 * Builds a DevExpress report layout in code that lists the net, VAT, gross and viewer-count
 * differences per position. Rows are grouped by event, then by day, then by showing, with sums for
 * each group and for the whole report. GenerateRaport adds a calculated day field, a column
 * header, three nested group headers, a detail row, three group footers and a report footer, each
 * as a table as wide as the usable page. When Procent is above zero, every level gets an extra
 * percentage column. The detail row fills it through an expression, while the footers fill it at
 * print time in procentCell_BeforePrint or procentSumCell_BeforePrint from the netto sum printed
 * in the same band.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy
{
    class Inne_Dystrybutorzy_TerminyXR : Base.XR_BaseRaport
    {        

        /// <summary>
        /// Percentage rate applied to the net difference; for example, 10 means 10 percent. Any
        /// value above zero adds the "%" column at every level, and zero or a negative value leaves
        /// it out. It is read while the layout is built, so it must be set before GenerateRaport.
        /// The print handlers read it again when the report renders.
        /// </summary>
        public decimal Procent;

        //GroupHeader1 - Termin
        //GroupHeader2 - Data czas od
        //GroupHeader3 - Wydarzenie
        //Detail - Roznica
        //GroupFooter3 - SUMA z filmu
        //GroupFooter2 - SUMA z dnia
        //GroupFooter1 - SUMA z seansu
        //ReportFooter - SUMA        

        public Inne_Dystrybutorzy_TerminyXR()
            : base(false)
        {
        }

        /// <summary>
        /// Builds the whole layout for the given report class. Each call adds another calculated
        /// field and another set of bands and tables, so it is meant to run once per instance.
        /// </summary>
        public void GenerateRaport(AlraRel.iKSORIS.Raporty.Raporty.Klasy.KlasaRaportuBase klasaraportu)
        {
            // Base setup and Init run first. The _BaseGroupHeaderBand, _DetailBand and
            // _ReportFooterBand bands, the styles and the format constants used below all come
            // from the base class.
            base.GenerateRaport(klasaraportu);
            Init();
            
            // The calculated field "data" keeps only the day part of termin_od through GetDate.
            // Showings at 14:00 and 20:00 on the same day therefore share one value and fall into
            // one day group. The field must exist before gh2 groups on it and binds its cell to
            // it.
            CalculatedField cf = new CalculatedField();
            cf.Name = "data";
            cf.FieldType = FieldType.DateTime;
            cf.Expression = "GetDate(termin_od)";
            CalculatedFields.Add(cf);
            
            //generowanie naglowka
            //szerokosci pol jakie chcemy ustawic
            Dictionary<string, float> colsWidthParams = new Dictionary<string, float>() { { "pole", 0}, { "netto", 90}, { "vat", 90}, { "brutto", 90}, { "liczba", 50 }, { "procent", 65 }, { "suma", 65}};

            _BaseGroupHeaderBand.Visible = true;

            // Column widths come from colsWidthParams. The "pole" column is given 0 there and
            // handed to SetColumnFill once all cells are in the row. The other header columns are
            // fixed at 90, 90, 90 and 50, plus 65 for "%" when it is shown.
            Base.XR_Extended_Table table = new Base.XR_Extended_Table();
            table.BeginInit();
            table.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow row = new Base.XR_Extended_TableRow();
            table.Rows.Add(row);

            AddHeaderEmptyCell(row, Style_TableHeader, BorderSide.Right | BorderSide.Bottom, 0, "pole");            
            AddHeaderCell(row, "netto", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, colsWidthParams["netto"]);
            AddHeaderCell(row, "vat", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, colsWidthParams["vat"]);
            AddHeaderCell(row, "brutto", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, colsWidthParams["brutto"]);
            AddHeaderCell(row, "liczba widzow", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, colsWidthParams["liczba"]);                                
            // The "%" header is added only when Procent > 0. The detail row and every footer test
            // the same condition, so the column counts match on every level.
            if (Procent > 0)
                AddHeaderCell(row, "%", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, colsWidthParams["procent"]);

            row.SetColumnFill("pole", 0);            

            table.EndInit();            
            _BaseGroupHeaderBand.Controls.Add(table);

            //tresc raportu
            //GroupHeader1 - Termin
            Base.ExtendedGroupHeaderBand gh1 = new Base.ExtendedGroupHeaderBand();
            gh1.HeightF = 20;
            // In DevExpress, a band with a higher Level sits farther from the detail band. So gh3
            // (event, level 3) is the outermost group, gh2 (day) sits inside it, and gh1 (showing)
            // is closest to the detail rows. Footers with the same levels close the groups in
            // reverse order.
            gh1.Level = 1;
            this.Bands.Add(gh1);
            gh1.GroupFields.Add(new GroupField("termin_od"));
            // Grouping on both the start time and id_terminu keeps two showings that start at the
            // same moment apart as separate groups.
            gh1.GroupFields.Add(new GroupField("id_terminu"));
            #region wiersz z terminem
            Base.XR_Extended_Table th = new Base.XR_Extended_Table();
            th.BeginInit();
            th.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trh = new Base.XR_Extended_TableRow();
            th.Rows.Add(trh);
            trh.HeightF = 1;
            trh.CanShrink = true;
            trh.Borders = BorderSide.Top;
            gh1.EvenStyleName = "Style_TableData_EvenRow";
                               
            // The showing header prints only the start time (HH:mm) in a fixed 80-wide cell, since
            // the day already appears in the enclosing day group. The object name takes the "pole"
            // column.
            AddDataBindCell(trh, "termin_od", "{0: HH:mm}", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, 80.0f);
            AddDataBindCell(trh, "nazwa_obiektu", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, colsWidthParams["pole"], "pole");

            trh.SetColumnFill("pole", 0);

            th.EndInit();
            gh1.Controls.Add(th);
            #endregion

            //GroupHeader2 - Data czas od
            Base.ExtendedGroupHeaderBand gh2 = new Base.ExtendedGroupHeaderBand();
            gh2.HeightF = 20;
            gh2.Level = 2;
            this.Bands.Add(gh2);
            gh2.GroupFields.Add(new GroupField("data"));
            
            #region wiersz z data rozpoczecia
            Base.XR_Extended_Table tdh = new Base.XR_Extended_Table();
            tdh.BeginInit();
            tdh.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trdh = new Base.XR_Extended_TableRow();
            tdh.Rows.Add(trdh);
            trdh.HeightF = 1;
            trdh.CanShrink = true;
            trdh.Borders = BorderSide.Top;
            gh2.EvenStyleName = "Style_TableData_EvenRow";
                        
            // Binds to the calculated "data" field, not to termin_od, so the day header shows the
            // same value its group is keyed on.
            AddDataBindCell(trdh, "data", Base.XR_BaseRaport.DATE_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, colsWidthParams["pole"]);
            
            trdh.SetColumnFill("pole", 0);

            tdh.EndInit();
            gh2.Controls.Add(tdh);
            #endregion

            //GroupHeader3 - Wydarzenie
            Base.ExtendedGroupHeaderBand gh3 = new Base.ExtendedGroupHeaderBand();
            gh3.HeightF = 20;
            gh3.Level = 3;
            this.Bands.Add(gh3);
            // The event group is keyed by id_wydarzenia while its header prints nazwa_wydarzenia.
            // Two events with the same name still form separate groups.
            gh3.GroupFields.Add(new GroupField("id_wydarzenia"));

            #region wiersz z wydarzeniem
            Base.XR_Extended_Table tte = new Base.XR_Extended_Table();
            tte.BeginInit();
            tte.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow tre = new Base.XR_Extended_TableRow();
            tte.Rows.Add(tre);
            tre.HeightF = 1;
            tre.CanShrink = true;
            tre.Borders = BorderSide.Top;
            gh3.EvenStyleName = "Style_TableData_EvenRow";
                        
            AddDataBindCell(tre, "nazwa_wydarzenia", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, colsWidthParams["pole"]);

            tre.SetColumnFill("pole", 0);

            tte.EndInit();
            gh3.Controls.Add(tte);
            #endregion            

            //Detail - Roznica
            _DetailBand.HeightF = 1;            

            Base.XR_Extended_Table tr = new Base.XR_Extended_Table();
            tr.BeginInit();
            tr.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trd = new Base.XR_Extended_TableRow();
            tr.Rows.Add(trd);
            trd.HeightF = 1;
            trd.CanShrink = true;

            // The "pozycja" cell is tagged "pole" and starts at width 0, matching the header's
            // first column, so the money and count columns line up under their headers.
            AddDataBindCell(trd, "pozycja", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, 0, "pole");
            AddDataBindCell(trd, "roznica_netto", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["netto"]);
            AddDataBindCell(trd, "roznica_vat", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["vat"]);
            AddDataBindCell(trd, "roznica_brutto", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["brutto"]);
            AddDataBindCell(trd, "roznica_ilosc", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["liczba"]);

            if (Procent > 0)
            {                
                // The per-row percentage is a report expression. Procent is written with
                // InvariantCulture so its decimal separator is a dot whatever the current culture.
                // For example, Procent 12.5 yields "[roznica_netto] *12.5 /100", and a
                // roznica_netto of 200 then shows 25. Unlike the footer cells, a negative
                // difference here gives a negative result.
                AddDataBindCellCalculated(trd, "[roznica_netto] *" + Procent.ToString(System.Globalization.CultureInfo.InvariantCulture) + " /100", FieldType.Decimal, MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["procent"], "procent");
            }

            trd.SetColumnFill("pole", 0);

            tr.EndInit();
            _DetailBand.Controls.Add(tr);

            //GroupFooter1 - SUMA z seansu
            GroupFooterBand gf1 = new GroupFooterBand();
            gf1.HeightF = 20;
            // Footer for the showing group. Its sums use SummaryRunning.Group, so they restart for
            // every showing.
            gf1.Level = 1;
            this.Bands.Add(gf1);

            Base.XR_Extended_Table tf1 = new Base.XR_Extended_Table();
            tf1.BeginInit();
            tf1.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trdf1 = new Base.XR_Extended_TableRow();
            tf1.Rows.Add(trdf1);
            trdf1.HeightF = 1;
            trdf1.CanShrink = true;
            trdf1.Borders = BorderSide.Top;
            gf1.EvenStyleName = "Style_TableData_EvenRow";

            // The value passed to AddWciecieCell is 3 here, 2 in the day footer and 1 in the event
            // footer, one step less for each outer level.
            AddWciecieCell(trdf1, 3);            
            AddDataCell(trdf1, "{^suma__z_seansu}".Translate("SUMA z seansu"), Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, colsWidthParams["suma"], "suma");

            AddDataBindCellSummary(trdf1, "roznica_netto", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["netto"], "roznica_netto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf1, "roznica_vat", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["vat"], "roznica_vat", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf1, "roznica_brutto", MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["brutto"], "roznica_brutto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf1, "roznica_ilosc", string.Empty, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["liczba"], "roznica_ilosc", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);

            if (Procent > 0)
            {
                // The footer percentage cell starts with empty text. procentCell_BeforePrint sets
                // its text at print time from this band's netto sum, because the value has to come
                // from the group total rather than from a single row.
                XR_Extended_TableCell c=AddDataCell(trdf1, "", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["procent"], "procent");
                c.BeforePrint += new System.Drawing.Printing.PrintEventHandler(procentCell_BeforePrint);
            }            
            trdf1.SetColumnFill("suma", 0);

            tf1.EndInit();
            gf1.Controls.Add(tf1);

            //GroupFooter2 - SUMA z dnia
            GroupFooterBand gf2 = new GroupFooterBand();
            gf2.HeightF = 20;
            // Footer for the day group; its sums restart for every day.
            gf2.Level = 2;
            this.Bands.Add(gf2);

            Base.XR_Extended_Table tf2 = new Base.XR_Extended_Table();
            tf2.BeginInit();
            tf2.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trdf2 = new Base.XR_Extended_TableRow();
            tf2.Rows.Add(trdf2);
            trdf2.HeightF = 1;
            trdf2.CanShrink = true;
            trdf2.Borders = BorderSide.Top;
            gf2.EvenStyleName = "Style_TableData_EvenRow";
                        
            AddWciecieCell(trdf2, 2);
            // The day and event footers use Style_SummaryData, while the showing footer uses
            // Style_TableData.
            AddDataCell(trdf2, "{^suma__z_dnia}".Translate("SUMA z dnia"), Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, colsWidthParams["suma"], "suma");

            AddDataBindCellSummary(trdf2, "roznica_netto", MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["netto"], "roznica_netto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf2, "roznica_vat", MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["vat"], "roznica_vat", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf2, "roznica_brutto", MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["brutto"], "roznica_brutto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf2, "roznica_ilosc", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["liczba"], "roznica_ilosc", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);

            if (Procent > 0)
            {
                XR_Extended_TableCell c=AddDataCell(trdf2, "", Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["procent"], "procent");
                c.BeforePrint += new System.Drawing.Printing.PrintEventHandler(procentCell_BeforePrint);
            }         
            trdf2.SetColumnFill("suma", 0);

            tf2.EndInit();
            gf2.Controls.Add(tf2);

            //GroupFooter3 - SUMA z filmu
            GroupFooterBand gf3 = new GroupFooterBand();
            gf3.HeightF = 20;
            // Footer for the event group, the outermost level, summing every day and showing of
            // one event.
            gf3.Level = 3;
            this.Bands.Add(gf3);

            Base.XR_Extended_Table tf3 = new Base.XR_Extended_Table();
            tf3.BeginInit();
            tf3.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trdf3 = new Base.XR_Extended_TableRow();
            tf3.Rows.Add(trdf3);
            trdf3.HeightF = 1;
            trdf3.CanShrink = true;
            trdf3.Borders = BorderSide.Top;
            gf3.EvenStyleName = "Style_TableData_EvenRow";
                        
            AddWciecieCell(trdf3, 1);
            AddDataCell(trdf3, "{^suma__z_filmu}".Translate("SUMA z filmu"), Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, colsWidthParams["suma"], "suma");

            AddDataBindCellSummary(trdf3, "roznica_netto", MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["netto"], "roznica_netto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf3, "roznica_vat", MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["vat"], "roznica_vat", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf3, "roznica_brutto", MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["brutto"], "roznica_brutto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf3, "roznica_ilosc", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["liczba"], "roznica_ilosc", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);

            if (Procent > 0)
            {
                XR_Extended_TableCell c = AddDataCell(trdf3, "", Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["procent"], "procent");
                c.BeforePrint += new System.Drawing.Printing.PrintEventHandler(procentCell_BeforePrint);
            }
            trdf3.SetColumnFill("suma", 0);
            
            tf3.EndInit();
            gf3.Controls.Add(tf3);

            //SUMA
            Base.XR_Extended_Table tf = new Base.XR_Extended_Table();
            tf.BeginInit();
            tf.WidthF = PageUsableWidth;
            Base.XR_Extended_TableRow trdf = new Base.XR_Extended_TableRow();
            tf.Rows.Add(trdf);
                        
            // The report-footer label column is named "razem" and starts at width 0; SetColumnFill
            // is called on it below. Its sum cells pass an empty text format and give MONEY_FORMAT
            // as the summary format.
            AddDataCell(trdf, "{^suma}".Translate("SUMA"), Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, 0, "razem");
            AddDataBindCellSummary(trdf, "roznica_netto", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["netto"], "roznica_netto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf, "roznica_vat", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["vat"], "roznica_vat", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf, "roznica_brutto", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["brutto"], "roznica_brutto", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(trdf, "roznica_ilosc", string.Empty, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["liczba"], "roznica_ilosc", DevExpress.XtraReports.UI.SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, string.Empty);

            if (Procent > 0)
            {
                XR_Extended_TableCell c = AddDataCell(trdf, "", Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, colsWidthParams["procent"], "procent");
                // The report footer gets procentSumCell_BeforePrint instead.
                // procentCell_BeforePrint acts only when the cell's band is a GroupFooterBand, so
                // it would leave this cell empty.
                c.BeforePrint += new System.Drawing.Printing.PrintEventHandler(procentSumCell_BeforePrint);
            }
            trdf.SetColumnFill("razem", 0);            

            tf.EndInit();
            _ReportFooterBand.Controls.Add(tf);
        }

        /// <summary>
        /// Report-footer print handler. It finds the cell named "roznica_netto" in the same band,
        /// reads the text printed there and writes Procent percent of it. It follows the same steps
        /// as procentCell_BeforePrint but accepts any non-null band.
        /// </summary>
        void procentSumCell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            XR_Extended_TableCell c=(XR_Extended_TableCell)sender;
            if (c.Band != null)
            {
                XR_Extended_TableCell c2 = (XR_Extended_TableCell)c.Band.FindControl("roznica_netto", false);

                decimal netto;
                netto = 0;
                // The parse uses the current culture. If the text does not parse, netto ends up 0
                // and the cell shows zero.
                decimal.TryParse(c2.Text, out netto);
                // Only a positive total produces a percentage. With Procent 10, a netto of 200
                // gives 20. A total of -50 or 0 prints as zero instead.
                if (netto > 0)
                {
                    c.Text = string.Format(MONEY_FORMAT, netto * Procent / 100);
                }
                else
                {
                    c.Text = string.Format(MONEY_FORMAT, 0);
                }
            }
        }

        /// <summary>
        /// Print handler shared by all three group footers. Each call searches the band of the
        /// printing cell, so every footer takes its percentage from its own level's netto sum.
        /// </summary>
        void procentCell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            XR_Extended_TableCell c = (XR_Extended_TableCell)sender;
            // In any band other than a group footer, the cell is left with the empty text it was
            // created with.
            if (c.Band is GroupFooterBand)
            {
                XR_Extended_TableCell c2 = (XR_Extended_TableCell)((GroupFooterBand)c.Band).FindControl("roznica_netto", false);

                decimal netto;
                netto = 0;
                // If the netto text does not parse in the current culture, netto stays 0 and zero
                // is printed.
                decimal.TryParse(c2.Text, out netto);
                // A non-positive group total prints zero. For example, Procent 10 and a netto of
                // 150 give 15.
                if (netto > 0)
                {
                    c.Text = string.Format(MONEY_FORMAT, netto * Procent / 100);
                }
                else
                {
                    c.Text = string.Format(MONEY_FORMAT, 0);
                }
            }         
        }        

    }
}
