/*
 * Builds a base DevExpress report with A4 page setup, named styles, a top margin showing the
 * report name, the person generating it and the print time, a title with a key/value parameter
 * table, and a footer with page numbering. The constructor fills the Translations dictionary, and
 * GenerateRaport reads it to build every band, so the constructor must run first. GenerateRaport
 * must be called before printing because it creates the bands and hooks the print-time handlers.
 * Those handlers fill the parameter table, page numbers, running row numbers and summary cells
 * only while the document is being built. Subclasses fill _ParametryRaportu and the detail
 * content, using the Add*Cell helpers to build table cells.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Drawing.Drawing2D;
using DevExpress.XtraPrinting.Drawing;

namespace AlraRel.iKSORIS.Common.Raporty
{
   /// <summary>
   /// Layout is fixed in the constructor, but no band exists until GenerateRaport runs, so a bare
   /// instance prints as an empty page setup.
   /// </summary>
   public class RBase : XtraReport, ITranslatedReport
   {
      /// <summary>
      /// These band instances are added to the report in GenerateRaport; subclasses can put
      /// controls into them before or after that call.
      /// </summary>
      protected ReportHeaderBand _ReportHeaderBand = new ReportHeaderBand();
      protected TopMarginBand _TopMarginBand = new TopMarginBand();
      protected DetailBand _DetailBand = new DetailBand();
      protected BottomMarginBand _BottomMarginBand = new BottomMarginBand();
      protected ReportFooterBand _ReportFooterBand = new ReportFooterBand();

      /// <summary>
      /// Hidden report parameters: label text refers to them as [Parameters.NazwaRaportu] and
      /// [Parameters.Generujacy], so their Name values must match those expressions.
      /// </summary>
      protected Parameter pNazwaRaportu = new Parameter();
       protected Parameter pGenerujacy=new Parameter();
       /// <summary>
       /// Key/value pairs shown as two-column rows in the parameter table; it is read in the
       /// table's BeforePrint, so entries added any time before printing still appear.
       /// </summary>
       protected Dictionary<string, string> _ParametryRaportu = new Dictionary<string, string>();
      private XRPanel ParamTablePanel = new XRPanel();

      protected XRControlStyle Style_Default_Small = new XRControlStyle();
      protected XRControlStyle Style_Raport_Header = new XRControlStyle();
      protected XRControlStyle Style_TableHeader = new XRControlStyle();
      protected XRControlStyle Style_TableData = new XRControlStyle();
      protected XRControlStyle Style_SummaryData = new XRControlStyle();
      protected XRControlStyle Style_SummaryEmptyCell = new XRControlStyle();

       /// <summary>
       /// GenerateRaport reads the keys TypWydruku, Generujący, Wygenerowany w dniu, Stopka,
       /// Stopka2 and Strona with the indexer, so replacing this dictionary without them makes
       /// GenerateRaport throw KeyNotFoundException.
       /// </summary>
       public Dictionary<string, TranslationItem> Translations { get; set; }= new Dictionary<string, TranslationItem>();


       /// <summary>
       /// Defaults to portrait orientation.
       /// </summary>
       public RBase():this(false)
       {
       }


      /// <summary>
      /// Translations are added first so they exist before any subclass code calls GenerateRaport;
      /// margins are 40 left and right, 20 top and bottom.
      /// </summary>
      public RBase(bool landscape)
      {
          AddTranslations();
    
          this.ShowPrintStatusDialog = false;

          this.Landscape = landscape;
          this.PaperKind = System.Drawing.Printing.PaperKind.A4;
          this.Font = new Font(ExtendedXtraReport.FONTFAMILY, 10);
          this.Margins = new System.Drawing.Printing.Margins(40, 40, 20, 20);
      }

       /// <summary>
       /// Runs once per instance; Dictionary.Add would throw if a key were added twice. The year,
       /// licence holder and version values are read here, so they reflect the moment the report
       /// object is created, not the print time.
       /// </summary>
       private void AddTranslations()
       {
           var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
           Translations.Add("TypWydruku", new TranslationItem(){Default="Raport", ToTranslate = "{raport}"});
           Translations.Add("Generujący", new TranslationItem() { Default = "Generujacy", ToTranslate = "{generujacy}" });
           Translations.Add("Wygenerowany w dniu", new TranslationItem() { Default = "Raport wygenerowany w dniu", ToTranslate = "{raport_wygenerowany_w_dniu}" });
           Translations.Add("Stopka", new TranslationItem() { Default = Config.STOPKA_DOKUMENTOW, ToTranslate = Config.STOPKA_DOKUMENTOW_ETYKIETA, Parameters = new object[] { DateTime.Now.Year } });
           var tempTranslation2 = $"Licencja dla: {DaneFirmy.Aktualne.Firma.LicencjaDla}   Wersja: {assemblyVersion.Major.ToString() + "." + assemblyVersion.Minor.ToString() + "." + assemblyVersion.Build.ToString()}({WersjaBazy.AktualnaWersja.Text})";
           // The three Parameters values are the same pieces that are inlined into the Default
           // text above, in the same order.
           Translations.Add("Stopka2",  new TranslationItem() { Default = tempTranslation2, ToTranslate = "{licencja_dla___s___wersja___s__s}", Parameters = new object[] { DaneFirmy.Aktualne.Firma.LicencjaDla, assemblyVersion.Major.ToString() + "." + assemblyVersion.Minor.ToString() + "." + assemblyVersion.Build.ToString(), WersjaBazy.AktualnaWersja.Text } });
           Translations.Add("Strona",  new TranslationItem() { Default = "Strona", ToTranslate = "{strona}" });

       }

       /// <summary>
       /// Hooked in GenerateRaport; suppresses the printing system's warning about margins.
       /// </summary>
       private void RBase_BeforePrint(object sender, PrintEventArgs e)
      {
         this.PrintingSystem.ShowMarginsWarning = false;
      }

      private void RBase_BandHeightChanged(object sender, BandEventArgs e)
      {
      }

      /// <summary>
      /// Footer template built in GenerateRaport with ?PageNumber and ?PageCount placeholders; the
      /// PrintOnPage handler below reads it for each page, and that handler is only attached after
      /// the builder exists.
      /// </summary>
      private StringBuilder _StopkaStringBuilder;
      /// <summary>
      /// PageIndex is zero-based, so the first of 5 pages gets "1/5"; the label text is rewritten
      /// from the untouched template on every page, so earlier substitutions never carry over.
      /// </summary>
      private void _XR_StopkaText_PrintOnPage(object sender, PrintOnPageEventArgs e)
      {
         var locWynik = _StopkaStringBuilder.ToString();
         locWynik = locWynik.Replace("?PageNumber", (e.PageIndex + 1).ToString());
         locWynik = locWynik.Replace("?PageCount", e.PageCount.ToString());

         ((XRLabel)sender).Text = locWynik;
      }

      /// <summary>
      /// The panel top is the summed height of controls already in the report header, so it lands
      /// below the title label only if GenerateRaport has added that label first (height 30 gives
      /// TopF 30). Rows are not created here; the table is filled at print time.
      /// </summary>
      protected virtual void GenerateParamsTable()
      {
         XRPanel ParamTablePanel = new XRPanel();
         ParamTablePanel.Name = "ParamTable";
         ParamTablePanel.WidthF = PageUsableWidth;
         ExtendedXRTable tParams = new ExtendedXRTable();
         tParams.BeginInit();
         // Fixed table width of 550; the row handler gives the key column 200 and the value column
         // the remaining 350.
         tParams.WidthF = 550;
         tParams.TopF = 40 - 0;
         tParams.BeforePrint += ParamTable_BeforePrint;
         tParams.EndInit();
         ParamTablePanel.TopF = GetCurrentTop(_ReportHeaderBand);
         ParamTablePanel.Controls.Add(tParams);

         _ReportHeaderBand.Controls.Add(ParamTablePanel);
      }

      /// <summary>
      /// Rows are cleared and rebuilt on each print pass, so printing twice does not duplicate
      /// them; an empty _ParametryRaportu gives a table with no rows. Rows follow the dictionary's
      /// enumeration order.
      /// </summary>
      private void ParamTable_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
      {
         XRTable locTable = (XRTable)sender;
         locTable.BeginInit();
         locTable.Rows.Clear();

         foreach (var item in _ParametryRaportu)
         {
            ExtendedXRTableRow newrow = new ExtendedXRTableRow();

          

            XRTableCell newcell1 = new XRTableCell();
            newcell1.Text = item.Key;
            // Only the first row gets a top border; later rows omit it so their top edge is drawn
            // by the previous row's bottom border rather than doubled.
            newcell1.Borders = locTable.Rows.Count == 0 ? DevExpress.XtraPrinting.BorderSide.All : DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            newcell1.Padding = new PaddingInfo(10, 10, 0, 0);
            newcell1.WidthF = 200;
            XRTableCell newcell2 = new XRTableCell();
            newcell2.Text = item.Value;
            newcell2.Borders = locTable.Rows.Count == 0 ? DevExpress.XtraPrinting.BorderSide.All : DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            newcell2.Padding = new PaddingInfo(10, 10, 0, 0);
            newcell2.WidthF = locTable.WidthF - newcell1.WidthF;
            newrow.Cells.Add(newcell1);
            newrow.Cells.Add(newcell2);

            locTable.Rows.Add(newrow);
         }

         locTable.EndInit();
      }

   

      /// <summary>
      /// Must be called once, after construction and before printing; it registers the hidden
      /// parameters and styles, builds the top margin, header and footer contents, adds the five
      /// bands and hooks the print events. Subclasses that override it should call this version so
      /// the shared bands and styles exist.
      /// </summary>
      public virtual void GenerateRaport()
      {
          pNazwaRaportu.Name = "NazwaRaportu";
          pNazwaRaportu.Visible = false;
          this.Parameters.Add(pNazwaRaportu);

          pGenerujacy.Name = "Generujacy";
          pGenerujacy.Visible = false;
          this.Parameters.Add(pGenerujacy);

         Style_Default_Small.Name = "Default_Small";
         // FONTFAMILY here is the static field at the end of this class, not the one used for the
         // report font in the constructor.
         Style_Default_Small.Font = new Font(FONTFAMILY, 8);
         StyleSheet.Add(Style_Default_Small);

         Style_Raport_Header.Name = "Report_Header";
         Style_Raport_Header.Font = new Font(FONTFAMILY, 14);
         Style_Raport_Header.TextAlignment = TextAlignment.MiddleCenter;
         StyleSheet.Add(Style_Raport_Header);

         Style_TableHeader.Name = "Style_TableHeader";
         Style_TableHeader.Borders = DevExpress.XtraPrinting.BorderSide.All;
         Style_TableHeader.Font = new Font(FONTFAMILY, 8, FontStyle.Bold);
         StyleSheet.Add(Style_TableHeader);


         Style_TableData.Name = "Style_TableData";
         Style_TableData.Font = new Font(FONTFAMILY, 8);
         // Data and summary styles omit the top border so stacked rows share one line between
         // them, matching the parameter table rows.
         Style_TableData.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
         Style_TableData.Padding = new PaddingInfo(5, 5, 0, 0);
         StyleSheet.Add(Style_TableData);

         Style_SummaryData.Name = "Style_SummaryData";
         Style_SummaryData.Font = new Font(FONTFAMILY, 8, FontStyle.Bold);
         Style_SummaryData.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
         Style_SummaryData.Padding = new PaddingInfo(5, 5, 0, 0);
         StyleSheet.Add(Style_SummaryData);

         Style_SummaryEmptyCell.Name = "Style_SummaryEmptyCell";
         // Only a right border, so an empty summary cell still closes the column to its left.
         Style_SummaryEmptyCell.Borders = DevExpress.XtraPrinting.BorderSide.Right;
         StyleSheet.Add(Style_SummaryEmptyCell);


         


         


         XRLabel XR_TopMarginV1 = new XRLabel();
         XR_TopMarginV1.WidthF = PageUsableWidth;
         XR_TopMarginV1.TextAlignment = TextAlignment.MiddleCenter;
         // The bracketed part is a DevExpress expression resolved at print time from the
         // NazwaRaportu parameter; only the prefix comes from the translation.
         XR_TopMarginV1.Text = Translations["TypWydruku"].ToString() + ": [Parameters.NazwaRaportu]";
         XR_TopMarginV1.HeightF = 15;
         XR_TopMarginV1.TopF = 20;

         XRLabel XR_TopMarginV2 = new XRLabel();
         XR_TopMarginV2.WidthF = PageUsableWidth;
         XR_TopMarginV2.TextAlignment = TextAlignment.MiddleCenter;
         XR_TopMarginV2.Text = Translations["Generujący"].ToString() + ": [Parameters.Generujacy]";
         XR_TopMarginV2.HeightF = 15;
         XR_TopMarginV2.TopF = 30;

         XRPageInfo XR_TopMarginV3 = new XRPageInfo();
         XR_TopMarginV3.WidthF = PageUsableWidth;
         XR_TopMarginV3.TextAlignment = TextAlignment.MiddleCenter;
         // Prints the date and time at generation, formatted day-month-year with 24-hour hours and
         // minutes after the translated prefix.
         XR_TopMarginV3.PageInfo = PageInfo.DateTime;
         XR_TopMarginV3.Format = $"{Translations["Wygenerowany w dniu"]}" + ": {0:dd-MM-yyyy HH:mm}";
         XR_TopMarginV3.HeightF = 15;
         XR_TopMarginV3.TopF = 40;

         XRLine XR_TopMarginV4 = new XRLine();
         XR_TopMarginV4.WidthF = PageUsableWidth;
         XR_TopMarginV4.TopF = 47;

         _TopMarginBand.Controls.Add(XR_TopMarginV1);
         _TopMarginBand.Controls.Add(XR_TopMarginV2);
         _TopMarginBand.Controls.Add(XR_TopMarginV3);
         _TopMarginBand.Controls.Add(XR_TopMarginV4);
         // The top margin band is made 70 high to hold the three text lines and the separator line
         // placed at 47.
         _TopMarginBand.HeightF = 70;
         _TopMarginBand.Styles.Style = Style_Default_Small;





         XRLabel XR_ReportHeaderV1 = new XRLabel();
         XR_ReportHeaderV1.Text = "[Parameters.NazwaRaportu]";
         XR_ReportHeaderV1.Styles.Style = Style_Raport_Header;
         XR_ReportHeaderV1.HeightF = 30;
         XR_ReportHeaderV1.WidthF = PageUsableWidth;
         _ReportHeaderBand.Controls.Add(XR_ReportHeaderV1);

         // Called after the title label is added, because the parameter panel's position is
         // computed from the controls already in the header band.
         GenerateParamsTable();


         XRPanel Stopka = new XRPanel();
         Stopka.Name = "Stopka";
         Stopka.HeightF = 20;
         Stopka.WidthF = PageUsableWidth;
         Stopka.Borders = DevExpress.XtraPrinting.BorderSide.Top;
        
         _StopkaStringBuilder = new StringBuilder();
         _StopkaStringBuilder.AppendLine(Translations["Stopka"].ToString());
         _StopkaStringBuilder.AppendLine(Translations["Stopka2"].ToString());
         // The trailing placeholders are replaced per page by _XR_StopkaText_PrintOnPage; the text
         // set on the label below still contains them and only serves as the initial value.
         _StopkaStringBuilder.Append(Translations["Strona"].ToString() + " ?PageNumber/?PageCount ");

         XRLabel XR_Stopka = new XRLabel();
         XR_Stopka.Name = "BasicStopka";
         XR_Stopka.Multiline = true;
         XR_Stopka.TextAlignment = TextAlignment.MiddleCenter;
         XR_Stopka.WidthF = PageUsableWidth;
         XR_Stopka.Text = _StopkaStringBuilder.ToString();
         XR_Stopka.PrintOnPage += _XR_StopkaText_PrintOnPage;
         Stopka.Controls.Add(XR_Stopka);
         _BottomMarginBand.Controls.Add(Stopka);
         _BottomMarginBand.HeightF = 70;

         this.Bands.AddRange(new Band[] { _TopMarginBand, _ReportHeaderBand, _DetailBand, _ReportFooterBand, _BottomMarginBand });

         this.BandHeightChanged += RBase_BandHeightChanged;
         this.BeforePrint += RBase_BeforePrint;

         // Set last, from the logged-in employee, so the top margin's Generujacy line shows the
         // person who built the report.
         pGenerujacy.Value = Pracownik.Zalogowany.ImieNazwisko;
      }


      /// <summary>
      /// Sums heights rather than taking the lowest bottom edge, so it equals the next free
      /// position only when the band's controls are stacked from 0 with no gaps; an empty band
      /// gives 0.
      /// </summary>
      protected float GetCurrentTop(Band band)
      {
         float wynik = 0;
         foreach (XRControl control in band.Controls)
         {
            wynik += control.HeightF;
         }

         return wynik;
      }



      /// <summary>
      /// Width between the margins in report units; for example a page width of 827 with the
      /// constructor's 40/40 margins gives 747. Most controls in GenerateRaport use it as their
      /// width.
      /// </summary>
      public int PageUsableWidth
      {
         get
         {
            return this.PageWidth - this.Margins.Left - this.Margins.Right;
         }
      }

      /// <summary>
      /// Header cells keep their default height and do not shrink, unlike the data cell helpers
      /// below.
      /// </summary>
      public XRTableCell AddHeaderCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.Text = value;
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         row.Cells.Add(newcell);
         return newcell;
      }

      public XRTableCell AddHeaderCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.Text = value;
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.Name = nazwa;
         row.Cells.Add(newcell);
         return newcell;
      }

      /// <summary>
      /// Data cells start at height 1 with CanShrink set, unlike header cells.
      /// </summary>
      public XRTableCell AddDataCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.Text = value;
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         row.Cells.Add(newcell);
         return newcell;
      }

      public XRTableCell AddDataCell(XRTableRow row, string value, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.Text = value;
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         newcell.Name = nazwa;
         row.Cells.Add(newcell);
         return newcell;
      }

      /// <summary>
      /// Numbers records with a hidden label whose RecordNumber summary runs over the whole report;
      /// LPCell_BeforePrint copies that result into the cell, so the third record prints 3.
      /// </summary>
      public XRTableCell AddLPCell(XRTableRow row, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         newcell.Name = nazwa;

         XRLabel lab = new XRLabel();
         lab.Visible = false;
         lab.Name = "LPLABEL";
         lab.Summary.Func = SummaryFunc.RecordNumber;
         lab.Summary.Running = SummaryRunning.Report;
         newcell.Controls.Add(lab);

         newcell.BeforePrint += LPCell_BeforePrint;


         row.Cells.Add(newcell);
         return newcell;
      }

      /// <summary>
      /// Looks only at the first child control and only if it is named LPLABEL, so putting another
      /// control in front of the hidden label leaves the cell text unchanged. A null summary result
      /// also leaves the text unchanged.
      /// </summary>
      private void LPCell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
      {
         var tablecell = (XRTableCell)sender;
         if (tablecell.Controls.Count > 0)
         {
            var label = tablecell.Controls[0];
            if (label.Name == "LPLABEL")
            {
               var label2 = (label as XRLabel);
               if (label2.Summary != null)
               {
                  var obj = label2.Summary.GetResult();
                  if (obj != null)
                  {
                     tablecell.Text = obj.ToString();
                  }
               }
            }
         }
      }

      /// <summary>
      /// The report's current DataSource is passed to the binding at call time, so it should be
      /// assigned before cells are built.
      /// </summary>
      public XRTableCell AddDataBindCell(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.DataBindings.Add("Text", this.DataSource, bindingField, format);
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         row.Cells.Add(newcell);
         return newcell;
      }

      public XRTableCell AddDataBindCell(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.DataBindings.Add("Text", this.DataSource, bindingField, format);
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         newcell.Name = nazwa;
         row.Cells.Add(newcell);
         return newcell;
      }

      /// <summary>
      /// The visible cell has no binding; a hidden zero-width label named SUM_ plus nazwa carries
      /// the bound field and the summary, and the cell copies its result in
      /// DataBindCellSummary_BeforePrint. The cell name and label name must stay paired for that
      /// lookup to work.
      /// </summary>
      public XRTableCell AddDataBindCellSummary(XRTableRow row, string bindingField, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa, SummaryRunning summaryRunning, SummaryFunc summaryFunc, string summaryFormat)
      {
         XRTableCell newcell = new XRTableCell();
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         newcell.Name = nazwa;


         XRLabel lab = new XRLabel();
         lab.Name = "SUM_" + nazwa;
         lab.Summary.Running = summaryRunning;
         lab.Summary.FormatString = summaryFormat;
         lab.Summary.Func = summaryFunc;
         lab.DataBindings.Add("Text", this.DataSource, bindingField, format);
         lab.Visible = false;
         lab.WidthF = 0;
         lab.CanGrow = true;

         newcell.BeforePrint += DataBindCellSummary_BeforePrint;

         newcell.Controls.Add(lab);


         row.Cells.Add(newcell);
         return newcell;
      }

      /// <summary>
      /// Finds the summary label by the name SUM_ plus the cell's own name in the first child slot.
      /// With no summaryFormat the raw result's ToString is used; otherwise string.Format applies
      /// it, so "{0:N2}" on 1234.5 gives 1,234.50 in an invariant-style culture.
      /// </summary>
      private void DataBindCellSummary_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
      {
         var tablecell = (XRTableCell)sender;
         if (tablecell.Controls.Count > 0)
         {
            var label = tablecell.Controls[0];
            if (label.Name == "SUM_" + tablecell.Name)
            {
               var label2 = (label as XRLabel);
               if (label2.Summary != null)
               {
                  var obj = label2.Summary.GetResult();
                  if (obj != null)
                  {
                     if (string.IsNullOrEmpty(label2.Summary.FormatString))
                     {
                        tablecell.Text = obj.ToString();
                        return;
                     }
                     else
                     {
                        tablecell.Text = string.Format(label2.Summary.FormatString, obj);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Registers a report-level calculated field named nazwa plus _calc (for example Razem
      /// becomes Razem_calc) and binds the cell to it, so each nazwa should be used once per
      /// report.
      /// </summary>
      public XRTableCell AddDataBindCellCalculated(XRTableRow row, string expression, FieldType fieldType, string format, XRControlStyle styl, TextAlignment alignment, float width, string nazwa)
      {
         CalculatedField cf = new CalculatedField();
         cf.Name = nazwa + "_calc";
         cf.FieldType = fieldType;
         cf.Expression = expression;
         this.CalculatedFields.Add(cf);


         XRTableCell newcell = new XRTableCell();
         newcell.DataBindings.Add("Text", this.DataSource, nazwa + "_calc", format);
         newcell.Styles.Style = styl;
         newcell.TextAlignment = alignment;
         newcell.WidthF = width;
         newcell.HeightF = 1;
         newcell.CanShrink = true;
         newcell.Name = nazwa;
         row.Cells.Add(newcell);
         return newcell;
      }
      #region Component Designer generated code

      private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
      private DevExpress.XtraReports.UI.DetailBand detailBand1;
      private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.topMarginBand1 = new DevExpress.XtraReports.UI.TopMarginBand();
         this.detailBand1 = new DevExpress.XtraReports.UI.DetailBand();
         this.bottomMarginBand1 = new DevExpress.XtraReports.UI.BottomMarginBand();
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         // 
         // topMarginBand1
         // 
         this.topMarginBand1.Name = "topMarginBand1";
         // 
         // detailBand1
         // 
         this.detailBand1.Name = "detailBand1";
         // 
         // bottomMarginBand1
         // 
         this.bottomMarginBand1.Name = "bottomMarginBand1";
         // 
         // RBase
         // 
         this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.topMarginBand1,
            this.detailBand1,
            this.bottomMarginBand1});
         this.Version = "13.1";
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      }

      #endregion
      /// <summary>
      /// Read when GenerateRaport creates its styles, so a change must be made before that call to
      /// affect them.
      /// </summary>
      public static string FONTFAMILY = "Arial";
   }
}
