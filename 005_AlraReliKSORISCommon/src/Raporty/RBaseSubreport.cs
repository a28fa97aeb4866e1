/*
 * Builds a base DevExpress subreport that later subreports extend with their own table rows. The
 * constructor sets a Tahoma font, registers five named styles and two hidden parameters, and puts
 * a title label that shows both parameters into the report header. It then adds the header, detail
 * and footer bands. The public helpers each create one table cell, apply the given style,
 * alignment and width, and append it to the given row. Bound cells take the report's DataSource as
 * it is when the helper is called, so that source must be set before the rows are built.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraReports.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace AlraRel.iKSORIS.Common.Raporty
{
    class RBaseSubreport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Returns the lowest bottom edge (TopF + HeightF) of any control in the band, or 0 for an
        /// empty band; for example, controls at top 0 with height 20 and at top 25 with height 10
        /// give 35, where the next control can be placed.
        /// </summary>
        protected float GetCurrentTop(Band band)
        {
            float nTop = 0;
            foreach (XRControl c in band.Controls)
            {
                if (nTop < c.TopF + c.HeightF)
                {
                    nTop = c.TopF + c.HeightF;
                }
            }
            return nTop;
        }

        /// <summary>
        /// Computed on every read from the current page width and margins; for example, 850 wide
        /// with margins of 100 and 100 gives 650.
        /// </summary>
        protected float UsableWidth
        {
            get { return this.PageWidth - this.Margins.Left - this.Margins.Right; }
        }

        /// <summary>
        /// Created by field initializers before the constructor runs, so subclasses can add
        /// controls to these bands; the constructor adds all three to Bands.
        /// </summary>
        protected ReportHeaderBand _ReportHeaderBand = new ReportHeaderBand();
        protected DetailBand _DetailBand = new DetailBand();
        protected ReportFooterBand _ReportFooterBand = new ReportFooterBand();

        protected XRControlStyle Style_Report_Title = new XRControlStyle();
        protected XRControlStyle Style_TableHeader = new XRControlStyle();
        protected XRControlStyle Style_TableData = new XRControlStyle();
        protected XRControlStyle Style_SummaryData = new XRControlStyle();
        protected XRControlStyle Style_SummaryEmptyCell = new XRControlStyle();
        /// <summary>
        /// Field initializers run before the constructor body, so this family is already set when
        /// the fonts below are created.
        /// </summary>
        protected string _FontFamily = "Tahoma";
        /// <summary>
        /// Both parameters are hidden, so their values must be set in code; the title text refers
        /// to them by the names given in the constructor.
        /// </summary>
        protected Parameter Param_Nazwa = new Parameter();
        protected Parameter Param_UwagiDoTytulu = new Parameter();

        public RBaseSubreport() : base()
        {
            this.Font = new Font(this._FontFamily, 10);
            //ustawienia stylu tytułu raportu
            this.Style_Report_Title.Name = "Report_Title";
            this.Style_Report_Title.Font = new Font(_FontFamily, 8, FontStyle.Bold);
            this.StyleSheet.Add(this.Style_Report_Title);
            //ustawienia stylu nagłówków tabeli
            this.Style_TableHeader.Name = "Style_TableHeader";
            this.Style_TableHeader.Borders = BorderSide.All;
            this.Style_TableHeader.Font = new Font(_FontFamily, 8, FontStyle.Bold);
            this.StyleSheet.Add(this.Style_TableHeader);
            //ustawienia stylu danych tabeli
            this.Style_TableData.Name = "Style_TableData";
            this.Style_TableData.Font = new Font(_FontFamily, 8);
            this.Style_TableData.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.Style_TableData.Padding = new PaddingInfo(5, 5, 0, 0);
            this.StyleSheet.Add(this.Style_TableData);
            //ustawienia stylu komórek z agregacjami
            this.Style_SummaryData.Name = "Style_SummaryData";
            this.Style_SummaryData.Font = new Font(_FontFamily, 8, FontStyle.Bold);
            this.Style_SummaryData.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.Style_SummaryData.Padding = new PaddingInfo(5, 5, 0, 0);
            this.StyleSheet.Add(this.Style_SummaryData);
            ////ustawienia stylu pustych komórek w secvji podsumowania
            this.Style_SummaryEmptyCell.Name = "Style_SummaryEmptyCell";
            this.Style_SummaryEmptyCell.Borders = BorderSide.Bottom;
            this.StyleSheet.Add(this.Style_SummaryEmptyCell);
            //ustawienia parametrów raportu
            this.Param_Nazwa.Name = "pNazwa";
            this.Param_Nazwa.Visible = false;
            this.Parameters.Add(this.Param_Nazwa);
            this.Param_UwagiDoTytulu.Name = "pUwagiDoTytulu";
            this.Param_UwagiDoTytulu.Visible = false;
            this.Parameters.Add(this.Param_UwagiDoTytulu);
            //ustawienia dla ReportHeaderBand
            XRLabel lab_ReportTitle = new XRLabel();
            lab_ReportTitle.Name = "ReportTitle";
            // The bracketed names must match the parameter names set above, or the title will not
            // pick up their values.
            lab_ReportTitle.Text = "[Parameters.pNazwa] : [Parameters.pUwagiDoTytulu]";
            lab_ReportTitle.HeightF = 10f;
            lab_ReportTitle.TopF = 20;
            lab_ReportTitle.Styles.Style = this.Style_Report_Title;
            // Uses the page size and margins in effect during construction, so margins changed
            // later do not resize this label.
            lab_ReportTitle.WidthF = this.UsableWidth;
            this._ReportHeaderBand.Controls.Add(lab_ReportTitle);
            // The height of 30 equals the label's top (20) plus its height (10), leaving no empty
            // space below the title.
            this._ReportHeaderBand.HeightF = 30;
            //ustawienia dla ReportFooterBand
            this._ReportFooterBand.HeightF = 1;

            this.Bands.AddRange(new Band[] {
                this._ReportHeaderBand, this._DetailBand, this._ReportFooterBand
            });
        }

        /// <summary>
        /// Differs from the next overload only in that the other one also sets the cell's Name.
        /// </summary>
        public XRTableCell AddHeaderCell(XRTableRow row,string value, XRControlStyle styl,TextAlignment alignment,float width = 0f)
        {
            XRTableCell cell = new XRTableCell();
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            row.Cells.Add(cell);
            return cell;
        }

        public XRTableCell AddHeaderCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width,string nazwa)
        {
            XRTableCell cell = new XRTableCell();
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.Name = nazwa;
            row.Cells.Add(cell);
            return cell;
        }


        /// <summary>
        /// A null value leaves Text untouched, while the named overload below assigns the value as
        /// given; every data helper starts the cell at height 1 with CanShrink set.
        /// </summary>
        public XRTableCell AddDataCell(XRTableRow row,string value, XRControlStyle styl,TextAlignment alignment, float width = 0f)
        {
            XRTableCell cell = new XRTableCell();
            if (value != null)
            {
                cell.Text = value;
            }
            cell.TextAlignment = alignment;
            cell.Styles.Style = styl;
            cell.WidthF = width;
            cell.HeightF = 1f;
            cell.CanShrink = true;
            row.Cells.Add(cell);
            return cell;
        }
        
        public XRTableCell AddDataCell(XRTableRow row, string value, XRControlStyle styl,TextAlignment alignment, float width,string nazwa)
        {
            XRTableCell cell = new XRTableCell();            
            cell.Text = value;
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1f;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Binds the cell's Text to bindingField of the current DataSource, using format for
        /// display.
        /// </summary>
        public XRTableCell AddDataBindCell(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width = 0f)
        {
            XRTableCell cell = new XRTableCell();
            cell.DataBindings.Add("Text", this.DataSource, bindingField, format);
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1f;
            cell.CanShrink = true;
            row.Cells.Add(cell);
            return cell;
        }

        public XRTableCell AddDataBindCell(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            XRTableCell cell = new XRTableCell();
            cell.DataBindings.Add("Text",this.DataSource, bindingField, format);
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1f;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// The cell itself has no binding: a hidden, zero-width child label bound to the field
        /// computes the summary over the summaryRunning range with summaryFunc, and the BeforePrint
        /// handler copies that result into the cell text.
        /// </summary>
        public XRTableCell AddDataBindCellSummary(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa,
            SummaryRunning summaryRunning, SummaryFunc summaryFunc, string summaryFormat = "")
        {
            XRTableCell cell = new XRTableCell();            
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1f;
            cell.CanShrink = true;
            cell.Name = nazwa;
            //tworzenie labela do sumowania
            XRLabel lab_sumCell = new XRLabel();
            // The handler finds the label only through this name, so it must stay equal to "SUM_"
            // plus the cell's Name.
            lab_sumCell.Name = "SUM_" + nazwa;
            lab_sumCell.Summary.Running = summaryRunning;
            // With the default empty string, the handler uses Convert.ToString instead of
            // string.Format.
            lab_sumCell.Summary.FormatString = summaryFormat;
            lab_sumCell.Summary.Func = summaryFunc;
            lab_sumCell.DataBindings.Add("Text", this.DataSource, bindingField, format);
            lab_sumCell.Visible = false;            
            lab_sumCell.WidthF = 0;
            lab_sumCell.CanGrow = true;
            cell.BeforePrint += (DataBindCellSummary_BeforePrint);
            // It must be the cell's first control, because the handler checks only Controls[0].
            cell.Controls.Add(lab_sumCell);
            row.Cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Runs before each print of a summary cell and overwrites the cell text with the current
        /// summary result of its hidden label.
        /// </summary>
        private void DataBindCellSummary_BeforePrint(object sender, PrintEventArgs e)
        {
            XRTableCell cell = (XRTableCell)sender;
            if (cell.Controls.Count > 0)
            {
                XRControl control = cell.Controls[0];
                // Cells that do not follow the "SUM_" naming are left unchanged, even if the
                // handler is attached to them.
                if (control.Name == "SUM_" + cell.Name)
                {
                    XRLabel lab_Sum = control as XRLabel;
                    if (lab_Sum.Summary != null)
                    {
                        object objSummaryResult = lab_Sum.Summary.GetResult();
                        // A non-empty format goes through string.Format, so it needs a placeholder
                        // such as "{0:N2}" (for example, 1234.5 prints as "1,234.50" under a
                        // culture that uses commas); a plain "N2" would print literally.
                        if (lab_Sum.Summary.FormatString != string.Empty)
                        {
                            cell.Text = string.Format(lab_Sum.Summary.FormatString, objSummaryResult);
                        }
                        else
                        {
                            // A null result prints as an empty string.
                            cell.Text = Convert.ToString(objSummaryResult);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers a calculated field named nazwa + "_calc" on the report and binds the new
        /// cell's Text to that field name, so each name should be used only once per report.
        /// </summary>
        public XRTableCell AddDataBindCellCalculated(XRTableRow row, string expression, FieldType fieldType, string format, GetValueEventHandler getValueEvent, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
        {
            CalculatedField calcField = new CalculatedField();
            calcField.Name = nazwa + "_calc";
            calcField.FieldType = fieldType;
            calcField.Expression = expression;
            // The supplied handler is subscribed to the field's GetValue event, so it runs
            // whenever the report evaluates this field.
            calcField.GetValue += getValueEvent;
            this.CalculatedFields.Add(calcField);

            XRTableCell cell = new XRTableCell();
            // Unlike the other bind helpers, this binding is made without a format string.
            cell.DataBindings.Add("Text",this.DataSource, nazwa + "_calc");
            cell.Styles.Style = styl;
            cell.TextAlignment = alignment;
            cell.WidthF = width;
            cell.HeightF = 1f;
            cell.CanShrink = true;
            cell.Name = nazwa;
            row.Cells.Add(cell);
            return cell;
        }

    }
}
