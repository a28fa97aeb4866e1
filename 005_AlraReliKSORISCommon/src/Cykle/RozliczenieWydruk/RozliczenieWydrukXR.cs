/*
 * Builds a printed settlement report for one cycle (Cykl). The constructor fills the report-header
 * band with a bordered table of the cycle's basic data, ticket data and amounts, and
 * GenerateRaport then adds four subreports to the detail band. NaglowekRaportu only queues
 * controls in ReportHeaderControls; the constructor then stacks them vertically in the header
 * band, so the queueing must finish before that loop runs. The GetNaglowek* helpers give the table
 * cells a shared border and padding style, and each subreport receives this report and the same
 * cycle.
 */
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.Stanowiska;
using AlraRel.iKSORIS.Common.Transpondery;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace AlraRel.iKSORIS.Common.Cykle.RozliczenieWydruk
{
  public class RozliczenieWydrukXR : RBase
  {
    public static Font DEFAULTFONT = new Font("Arial", 10F);
    public Cykl Cykl { get; set; }
    /// <summary>
    /// Controls queued by NaglowekRaportu and laid out by the constructor top to bottom, in list
    /// order.
    /// </summary>
    protected List<XRControl> ReportHeaderControls = new List<XRControl>();
    /// <summary>
    /// Only this panel's height is read, in GetBreakPanel.
    /// </summary>
    protected XRPanel _BreakPanel = new XRPanel();
    private XRTable _HeaderTable = new XRTable();
    private XRTable _PozycjeTable = new XRTable();
    private XRTable _SummaryTable = new XRTable();
    public XRControlStyle _Style_DetailCell = new XRControlStyle();
    public XRControlStyle _Style_DetailHeaderCell = new XRControlStyle();
    protected GroupHeaderBand GroupHeaderBand = new GroupHeaderBand();

    /// <summary>
    /// Cykl must be assigned before NaglowekRaportu runs, because every header cell reads from it.
    /// </summary>
    public RozliczenieWydrukXR(Cykl cykl)
    {
      this.Cykl = cykl;
      this.pNazwaRaportu.Value = "Rozliczenie cyklu";
      this.NaglowekRaportu();
      // Stacking starts from the offset GetCurrentTop returns for the header band.
      float currentTop = this.GetCurrentTop(this._ReportHeaderBand);
      foreach (XRControl reportHeaderControl in this.ReportHeaderControls)
      {
        // Each control goes at the running offset, which then grows by that control's height. For
        // example, an offset of 40 and a table 25 high puts the next control at 65.
        reportHeaderControl.TopF = currentTop;
        this._ReportHeaderBand.Controls.Add(reportHeaderControl);
        currentTop += reportHeaderControl.HeightF;
      }
      // The band height becomes the bottom edge of the last stacked control, so the band fits
      // everything placed in it.
      this._ReportHeaderBand.HeightF = currentTop;
    }

    /// <summary>
    /// This empty override adds no parameters table of its own.
    /// </summary>
    protected override void GenerateParamsTable()
    {
    }

    public override void GenerateRaport()
    {
      // The base report is generated first, and the subbands are appended after it.
      base.GenerateRaport();
      // Each subreport sits in its own 1-unit SubBand with KeepTogether set. The order of
      // SubBands.Add fixes the printed order: Rachunki, Wejscia, PlatneWejscia, then
      // RozliczenieStref.
      XRSubreport xrSubreport1 = new XRSubreport();
      xrSubreport1.ReportSource = new RozliczenieWydrukXR_Rachunki(this, this.Cykl);
      SubBand subBand1 = new SubBand();
      subBand1.HeightF = 1f;
      this._DetailBand.SubBands.Add(subBand1);
      subBand1.KeepTogether = true;
      subBand1.Controls.Add(xrSubreport1);
      XRSubreport xrSubreport2 = new XRSubreport();
      xrSubreport2.ReportSource = new RozliczenieWydrukXR_Wejscia(this, this.Cykl);
      SubBand subBand2 = new SubBand();
      subBand2.HeightF = 1f;
      this._DetailBand.SubBands.Add(subBand2);
      subBand2.KeepTogether = true;
      subBand2.Controls.Add(xrSubreport2);
      XRSubreport xrSubreport3 = new XRSubreport();
      xrSubreport3.ReportSource = new RozliczenieWydrukXR_PlatneWejscia(this, this.Cykl);
      SubBand subBand3 = new SubBand();
      subBand3.HeightF = 1f;
      subBand3.KeepTogether = true;
      subBand3.Controls.Add(xrSubreport3);
      // The paid-entries band is added only when its subreport's Visible is true at this point.
      // Otherwise it is built but never attached to the detail band.
      if (xrSubreport3.Visible)
        this._DetailBand.SubBands.Add(subBand3);
      XRSubreport xrSubreport4 = new XRSubreport();
      xrSubreport4.ReportSource = new RozliczenieWydrukXR_RozliczenieStref(this, this.Cykl);
      SubBand subBand4 = new SubBand();
      subBand4.HeightF = 1f;
      this._DetailBand.SubBands.Add(subBand4);
      subBand4.KeepTogether = true;
      subBand4.Controls.Add(xrSubreport4);
    }

    /// <summary>
    /// Returns the largest bottom edge (TopF + HeightF) among the panel's children, or 0 for an
    /// empty panel. For example, children at 0/20 and 30/10 give max(20, 40) = 40.
    /// </summary>
    protected float GetCurrentTopInPanel(XRPanel panel)
    {
      float currentTopInPanel = 0.0f;
      foreach (XRControl control in panel.Controls)
      {
        if ((double) currentTopInPanel < (double) control.TopF + (double) control.HeightF)
          currentTopInPanel = control.TopF + control.HeightF;
      }
      return currentTopInPanel;
    }

    /// <summary>
    /// Places the control directly below the lowest existing child, so repeated calls stack
    /// controls in call order.
    /// </summary>
    protected void AddToPanel(XRControl control, XRPanel panel)
    {
      control.TopF = this.GetCurrentTopInPanel(panel);
      panel.Controls.Add(control);
    }

    /// <summary>
    /// Returns a new, empty panel with the same height as _BreakPanel, placed at top 0. None of
    /// _BreakPanel's children are carried over.
    /// </summary>
    private XRPanel GetBreakPanel()
    {
      XRPanel breakPanel = new XRPanel();
      breakPanel.HeightF = this._BreakPanel.HeightF;
      breakPanel.TopF = 0.0f;
      return breakPanel;
    }

    /// <summary>
    /// Builds one table row per inner list. Section-title rows hold a single cell, and data rows
    /// hold two title/value pairs.
    /// </summary>
    private void NaglowekRaportu()
    {
      XRPanel ctl = new XRPanel();
      ctl.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 1, 1);
      ctl.HeightF = 0.0f;
      ctl.Name = "naglowek";
      ctl.WidthF = (float) this.PageUsableWidth;
      Transponder transponder = null;
      // The transponder record is loaded only for a positive id. Otherwise it stays null and the
      // locker cell below is left empty.
      if (this.Cykl.IdTranspondera > 0)
        transponder = Transponder.GetDataById(this.Cykl.IdTranspondera);
      List<List<XRTableCell>> lists = new List<List<XRTableCell>>()
      {
        new List<XRTableCell>()
        {
          this.GetNaglowekHeader("Dane podstawowe", DevExpress.XtraPrinting.BorderSide.All)
        }
      };
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Nr cyklu"),
        this.GetNaglowekCellValue(this.Cykl.Id.ToString()),
        this.GetNaglowekCellTitle("Utworzony"),
        this.GetNaglowekCellValue(this.Cykl.DataUtworzenia.ToString(Config.DateTimeFormat))
      });
      // The number comes from Cykl.Transponder, while the locker on the next row comes from the
      // record looked up by id.
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Transponder"),
        this.GetNaglowekCellValue(this.Cykl.Transponder?.Numer),
        this.GetNaglowekCellTitle("Stanowisko"),
        this.GetNaglowekCellValue(this.Cykl.Stanowisko?.Nazwa)
      });
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Status"),
        this.GetNaglowekCellValue(this.Cykl.Status.ToString()),
        this.GetNaglowekCellTitle("Szafka"),
        this.GetNaglowekCellValue(transponder?.Szafka)
      });
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekHeader("Bilet", DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)
      });
      // Null-conditional access leaves a cell empty when the cycle has no ticket, price-list item
      // or document.
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Nazwa"),
        this.GetNaglowekCellValue(this.Cykl.Bilet?.PozycjaCennika?.Nazwa),
        this.GetNaglowekCellTitle("Data sprzedaży"),
        this.GetNaglowekCellValue(this.Cykl.Dokument?.DataUtworzenia.ToString(Config.DateTimeFormat))
      });
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Dokument"),
        this.GetNaglowekCellValue(this.Cykl.Dokument?.NumerPelny),
        this.GetNaglowekCellTitle("Cena"),
        this.GetNaglowekCellValue(this.Cykl.Bilet?.PozycjaCennika?.CenaBrutto.ToString())
      });
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Karnet"),
        this.GetNaglowekCellValue(this.Cykl.Bilet?.Karnet?.Id.ToString()),
        this.GetNaglowekCellTitle("Karta"),
        this.GetNaglowekCellValue(this.Cykl.Bilet?.Karnet?.KartaKlienta?.NumerSearch)
      });
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekHeader("Rozliczenie", DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)
      });
      // Money amounts use Config.MoneyFormat, and dates use Config.DateTimeFormat.
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Limit"),
        this.GetNaglowekCellValue(this.Cykl.Limit.ToString(Config.MoneyFormat)),
        this.GetNaglowekCellTitle("Depozyt"),
        this.GetNaglowekCellValue(this.Cykl.Depozyt.ToString(Config.MoneyFormat))
      });
      // The empty title/value pair pads this row to four cells, like the other data rows.
      lists.Add(new List<XRTableCell>()
      {
        this.GetNaglowekCellTitle("Pozostało"),
        this.GetNaglowekCellValue(this.Cykl.Pozostalo.ToString(Config.MoneyFormat)),
        this.GetNaglowekCellTitle(""),
        this.GetNaglowekCellValue("")
      });
      // Rows are added in list order, so the sections print as Dane podstawowe, Bilet, then
      // Rozliczenie.
      ExtendedXRTable extendedXrTable = new ExtendedXRTable();
      extendedXrTable.WidthF = (float) this.PageUsableWidth;
      foreach (List<XRTableCell> xrTableCellList in lists)
      {
        ExtendedXRTableRow extendedXrTableRow = new ExtendedXRTableRow();
        foreach (XRTableCell xrTableCell in xrTableCellList)
          extendedXrTableRow.Cells.Add(xrTableCell);
        extendedXrTable.Rows.Add(extendedXrTableRow);
      }
      this.ReportHeaderControls.Add(extendedXrTable);
    }

    /// <summary>
    /// Title cells get a fixed width of 50. Value cells set no width and leave sizing to the table.
    /// </summary>
    protected XRTableCell GetNaglowekCellTitle(string text)
    {
      XRTableCell naglowekCellTitle = new XRTableCell();
      naglowekCellTitle.Text = text;
      naglowekCellTitle.WidthF = 50f;
      naglowekCellTitle.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
      naglowekCellTitle.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 0, 0);
      return naglowekCellTitle;
    }

    protected XRTableCell GetNaglowekCellValue(string text)
    {
      XRTableCell naglowekCellValue = new XRTableCell();
      naglowekCellValue.Text = text;
      naglowekCellValue.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
      naglowekCellValue.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 0, 0);
      return naglowekCellValue;
    }

    /// <summary>
    /// The default borders omit the top edge. Only the first section header passes All, so it alone
    /// draws the table's top line. All other cells draw left, right and bottom edges only.
    /// </summary>
    protected XRTableCell GetNaglowekHeader(string text, DevExpress.XtraPrinting.BorderSide border = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)
    {
      XRTableCell naglowekHeader = new XRTableCell();
      naglowekHeader.Text = text;
      naglowekHeader.Borders = border;
      naglowekHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 0, 0);
      // The bold font is derived from the report's own Font, so headers follow any change to it.
      naglowekHeader.Font = new Font(this.Font, FontStyle.Bold);
      return naglowekHeader;
    }

    /// <summary>
    /// Creates a full-width label whose starting height is 1. With CanGrow and CanShrink set, its
    /// printed height follows its text.
    /// </summary>
    public XRLabel GetLabel(
      string value,
      DevExpress.XtraPrinting.TextAlignment align = DevExpress.XtraPrinting.TextAlignment.MiddleLeft,
      bool bold = false)
    {
      XRLabel xrLabel = new XRLabel();
      xrLabel.HeightF = 1f;
      xrLabel.Visible = true;
      xrLabel.Text = value;
      FontStyle fontStyle = bold ? FontStyle.Bold : FontStyle.Regular;
      // The style is applied to the label's current font, so only the weight changes, not the
      // family or size.
      xrLabel.Font = new Font(xrLabel.Font, fontStyle);
      xrLabel.CanShrink = true;
      xrLabel.CanGrow = true;
      xrLabel.WidthF = (float) this.PageUsableWidth;
      xrLabel.TextAlignment = align;
      return xrLabel;
    }
  }
}
