/*
 * Builds a VAT register printout on top of a shared base report: a column heading row, one heading
 * per document grouped by issue date, number and recipient name, one detail line per VAT rate, a
 * per-document total footer and a closing summary subreport. GenerateRaport assembles every band
 * in one pass and must run before the report prints. The running heading numbers come from the
 * lp_group field, which the handler LPCell_BeforePrint2 increments and the constructor's
 * BeforePrint handler resets, so numbering depends on that order of events.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using DevExpress.XtraPrinting;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using System.Drawing;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.RejestrVAT
{
    /// <summary>
    /// Report layout for the VAT register; all bands and cells are created in code in
    /// GenerateRaport, not in a designer.
    /// </summary>
    class RejestrVATXR : XR_BaseRaport
    {
        /// <summary>
        /// Running heading number for LPCell_BeforePrint2; starts at 1, is reset to 1 each time
        /// the report starts building its document, and is otherwise only incremented.
        /// </summary>
        private int lp_group = 1;
        public RejestrVATXR()
            : base(false)
        {
            // Without this reset, building the document a second time would continue numbering
            // from where the previous run stopped.
            this.BeforePrint += (s, e) => this.lp_group = 1;
        }

        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            // The base class goes first; the bands used below (_BaseGroupHeaderBand, _DetailBand,
            // _ReportFooterBand) are its members.
            base.GenerateRaport(klasaraportu);
            // Column widths are shared by the heading, group, detail and footer rows so the
            // columns line up. The fixed widths total 570, and odbiorca is 0 because it is the
            // column named in SetColumnFill.
            Dictionary<String, float> columntotalwidth = new Dictionary<string, float>()
            {
                {"lp", 30},
                {"numer", 120},
                {"datasprzedazy", 70},
                {"datawystawienia", 70},
                {"odbiorca", 0},
                {"stvat", 40},
                {"netto", 70},
                {"vat", 70},
                {"brutto", 100}
            };

            _BaseGroupHeaderBand.Visible = true;
            //Nagłówek Kolumn
            var table1GroupHeaderBand = new XR_Extended_Table();
            table1GroupHeaderBand.BeginInit();
            table1GroupHeaderBand.WidthF = PageUsableWidth;
            var trGroupHeaderBand = new XR_Extended_TableRow();
            table1GroupHeaderBand.Rows.Add(trGroupHeaderBand);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{l_p}", "L.p."), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["lp"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{numer}", "Numer"), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["numer"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{data_sprz}", "Data sprz."), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["datasprzedazy"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{data_wyst}", "Data wyst."), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["datawystawienia"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{nip_i_pelna_nazwa_odbiorcy}", "NIP i pełna nazwa odbiorcy"), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["odbiorca"], "odbiorca");
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{st}", "St."), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["stvat"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{netto}", "Netto"), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["netto"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{^vat}", "VAT"), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["vat"]);
            AddHeaderCell(trGroupHeaderBand, TranslatorExtension.Translate("{brutto}", "Brutto"), Style_TableHeader, TextAlignment.MiddleCenter, columntotalwidth["brutto"]);

            // The recipient column is the one left to SetColumnFill in the heading row.
            trGroupHeaderBand.SetColumnFill("odbiorca", 0);
            
            table1GroupHeaderBand.EndInit();
            _BaseGroupHeaderBand.Controls.AddRange(new XRControl[] { table1GroupHeaderBand });

            // Sorts detail records by the same three keys, in the same order, as the group header
            // below, so every record of one document falls into one group.
            _DetailBand.SortFields.AddRange(
                new GroupField[] {
                    new GroupField("datawystawienia"),
                    new GroupField("numer"),
                    new GroupField("nazwa"),
                });
            base.DataMember = "master";

            #region grpupbands

            //Grupy
            ExtendedGroupHeaderBand group = new ExtendedGroupHeaderBand();
            group.HeightF = 20;
            // Level 1 is also given to the group footer, pairing the two bands around the same
            // group.
            group.Level = 1;
            base.Bands.Add(group);
            group.GroupFields.Add(new GroupField("datawystawienia"));
            group.GroupFields.Add(new GroupField("numer"));
            group.GroupFields.Add(new GroupField("nazwa"));
            // Two complementary rules. rule1 hides a row when numer is empty and rule2 hides a row
            // when numer is not empty, so for any group exactly one of tr1 and tr2 is shown.
            var rule1 = new FormattingRule { Condition = "numer=''" };
            rule1.Formatting.Visible = DefaultBoolean.False;
            rule1.Name = "dokument";

            var rule2 = new FormattingRule { Condition = "numer<>''" };
            rule2.Formatting.Visible = DefaultBoolean.False;
            rule2.Name = "dokument";
            FormattingRuleSheet.Add(rule1);
            FormattingRuleSheet.Add(rule2);

            //Zawartość Grupy
            var table1 = new XR_Extended_Table();
            table1.BeginInit();
            table1.WidthF = PageUsableWidth;
            var tr1 = new XR_Extended_TableRow();
            table1.Rows.Add(tr1);
            // Height 1 with CanShrink keeps the row's set height to a minimum.
            tr1.HeightF = 1;
            tr1.CanShrink = true;
            tr1.Borders = BorderSide.Top;
            // tr1 is the full heading for a numbered document: number, both dates and the
            // recipient.
            tr1.FormattingRules.Add(rule1);
            group.EvenStyleName = "Style_TableData_EvenRow";
            AddLPCellGroup(tr1, Style_TableData, TextAlignment.MiddleRight, columntotalwidth["lp"], "lp");
            AddDataBindCell(tr1, "numer", String.Empty, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["numer"], "numer");
            AddDataBindCell(tr1, "datasprzedazy", DATE_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["datasprzedazy"]);
            AddDataBindCell(tr1, "datawystawienia", DATE_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["datawystawienia"]);
            // The recipient text is a template naming the nip and nazwa fields, giving one line
            // such as tax number followed by name.
            AddDataCell(tr1, "[nip] [nazwa]", Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["odbiorca"], "odbiorca");
            // One blank cell spans the four amount columns, 40 + 70 + 70 + 100 = 280, so the
            // heading row ends at the same edge as the amount columns below it.
            AddDataBindCell(tr1, String.Empty, String.Empty, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["stvat"] + columntotalwidth["netto"] + columntotalwidth["vat"] + columntotalwidth["brutto"]);

            tr1.SetColumnFill("odbiorca", 0);

            //Zawartość Grupy
            var tr2 = new XR_Extended_TableRow();
            table1.Rows.Add(tr2);
            tr2.HeightF = 1;
            tr2.CanShrink = true;
            tr2.Borders = BorderSide.Top;
            // tr2 is shown only when numer is empty; it carries just the running number and the
            // recipient, with no number or date cells.
            tr2.FormattingRules.Add(rule2);
            group.EvenStyleName = "Style_TableData_EvenRow";
            AddLPCellGroup(tr2, Style_TableData, TextAlignment.MiddleRight, columntotalwidth["lp"], "lp");
            AddDataCell(tr2, "[nip] [nazwa]", Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["odbiorca"], "odbiorca");
            AddDataBindCell(tr2, String.Empty, String.Empty, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["stvat"] + columntotalwidth["netto"] + columntotalwidth["vat"] + columntotalwidth["brutto"]);

            tr2.SetColumnFill("odbiorca", 0);
            table1.EndInit();
            group.Controls.Add(table1);

            #endregion grpupbands

            //detail
            _DetailBand.HeightF = 1;

            var tableDetailBand = new XR_Extended_Table();
            tableDetailBand.BeginInit();
            tableDetailBand.WidthF = PageUsableWidth;

            var trDetailBand = new XR_Extended_TableRow();
            tableDetailBand.Rows.Add(trDetailBand);
            trDetailBand.HeightF = 1;
            trDetailBand.CanShrink = true;

            // The unnamed left part of each detail line is the zero-width "pole" cell left to
            // SetColumnFill. The rate and amount cells keep the heading's widths, so each value
            // sits under St., Netto, VAT and Brutto.
            AddDataCell(trDetailBand, String.Empty, Style_TableData, TextAlignment.MiddleLeft, 0, "pole");
            // One detail line per record; a document with two VAT rates prints two lines under its
            // heading.
            AddDataBindCell(trDetailBand, "stawkanazwa", String.Empty, Style_TableData, TextAlignment.MiddleRight, columntotalwidth["stvat"]);
            AddDataBindCell(trDetailBand, "wartoscnetto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columntotalwidth["netto"]);
            AddDataBindCell(trDetailBand, "wartoscvat", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columntotalwidth["vat"]);
            AddDataBindCell(trDetailBand, "wartoscbrutto", MONEY_FORMAT, Style_TableData, TextAlignment.MiddleRight, columntotalwidth["brutto"]);

            trDetailBand.SetColumnFill("pole", 0);

            tableDetailBand.EndInit();
            _DetailBand.Controls.Add(tableDetailBand);

            //grupa podsumowanie
            //Grupy
            GroupFooterBand groupfooter = new GroupFooterBand();
            groupfooter.HeightF = 20;
            groupfooter.Level = 1;
            base.Bands.Add(groupfooter);

            //Zawartość Grupy
            var table3 = new XR_Extended_Table();
            table3.BeginInit();
            table3.WidthF = PageUsableWidth;
            var tr3 = new XR_Extended_TableRow();
            table3.Rows.Add(tr3);
            tr3.HeightF = 1;
            tr3.CanShrink = true;
            tr3.Borders = BorderSide.Top;
            group.EvenStyleName = "Style_TableData_EvenRow";
            // As in the detail row, a zero-width filler cell comes first so the totals align with
            // the amount columns.
            AddDataCell(tr3, String.Empty, Style_SummaryData, TextAlignment.MiddleRight, 0, "puste");
            AddDataCell(tr3, "#", Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["stvat"]);
            // SummaryRunning.Group restarts the sum for each document group. For example, detail
            // lines of 100.00 and 50.00 netto give 150.00 in that document's footer.
            AddDataBindCellSummary(tr3, "wartoscnetto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["netto"], "netto", SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(tr3, "wartoscvat", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["vat"], "vat", SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);
            AddDataBindCellSummary(tr3, "wartoscbrutto", MONEY_FORMAT, Style_SummaryData, TextAlignment.MiddleRight, columntotalwidth["brutto"], "brutto", SummaryRunning.Group, DevExpress.XtraReports.UI.SummaryFunc.Sum, MONEY_FORMAT);

            tr3.SetColumnFill("puste", 0);
            table3.EndInit();
            groupfooter.Controls.Add(table3);

            //podsumowanie 
            XRLabel title = new XRLabel();
            title.WidthF = PageUsableWidth;
            title.Text = "Podsumowanie";
            title.Font = new Font(FONTFAMILY, 14);

            // Places the title 20 units below whatever the footer band already holds.
            title.TopF = GetCurrentTop(_ReportFooterBand) + 20;
            title.HeightF = 10;
            
            _ReportFooterBand.Controls.AddRange(new XRControl[] { title });

            XRSubreport subProducts = new XRSubreport();
            SubBand sb = new SubBand();
            sb.HeightF = 1;
            // KeepTogether keeps the summary subreport's band from being split across pages.
            sb.KeepTogether = true;
            subProducts.BackColor = Color.Red;
            var sub = new RejestrVAT_Podsumowanie();
            // The summary subreport reads the same data source and is built with the same report
            // class object before it becomes the ReportSource.
            sub.DataSource = DataSource;
            sub.GenerateRaport(klasaraportu);
            subProducts.ReportSource = sub;
            sb.Controls.Add(subProducts);
            _ReportFooterBand.SubBands.Add(sb);
        }
        /// <summary>
        /// Adds a running-number cell to a heading row. The cell holds a hidden label named LPLABEL
        /// that acts only as a marker: the label is configured with a report-wide RecordNumber
        /// summary, but the number printed in the cell comes from lp_group through
        /// LPCell_BeforePrint2. Both tr1 and tr2 get such a cell, and the cell is returned after
        /// being appended to the row.
        /// </summary>
        public XR_Extended_TableCell AddLPCellGroup(XRTableRow row, XRControlStyle styl, TextAlignment alignment, float width, String nazwa)
        {
            var cell = new XR_Extended_TableCell()
            {
                Styles = { Style = styl },
                TextAlignment = alignment,
                WidthF = width,
                HeightF = 1,
                CanShrink = true,
                Name = nazwa
            };
            // The label is never shown; LPCell_BeforePrint2 checks only its name to decide whether
            // the cell gets a number.
            var labelLP = new XRLabel()
            {
                Visible = false,
                Name = "LPLABEL",
                Summary = { Func = DevExpress.XtraReports.UI.SummaryFunc.RecordNumber, Running = SummaryRunning.Report },
            };
            cell.Controls.Add(labelLP);
            cell.BeforePrint += LPCell_BeforePrint2;
            row.Cells.Add(cell);
            
            return cell;
        }

        /// <summary>
        /// Numbers heading rows by a field counter, not by the hidden label's record number: each
        /// call takes the current value and increments it, so the first printed heading gets 1, the
        /// next 2, and so on. The count grows on every BeforePrint, so a heading printed again within
        /// one run (for example a repeated group) takes the next number.
        /// </summary>
        private void LPCell_BeforePrint2(object sender, PrintEventArgs e)
        {
            var cell = (XR_Extended_TableCell)sender;

            // A cell with no child controls, or whose first control has another name, is left
            // unchanged and does not advance the counter.
            if (cell.Controls.Count > 0)
            {
                var c = cell.Controls[0];
                if (c.Name == "LPLABEL")
                {
                    cell.Text = this.lp_group.ToString();
                    this.lp_group++;
                }
            }
        }
    }
}
