// Stand-in for the vendor's report library (DevExpress.XtraReports.UI bands and report,
// DevExpress.XtraReports.Parameters): the report model the project builds in code. CreateDocument
// walks the bands over the data (DocumentBuilder.cs) into pages of text that the printing system
// shows, prints and exports. Only the members the project's report code calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(Band band) { Band = band; }
        public Band Band { get; }
    }

    public delegate void BandEventHandler(object sender, BandEventArgs e);

    public abstract class Band : XRControl
    {
        protected Band()
        {
            SubBands = new SubBandCollection(this);
        }
        public SubBandCollection SubBands { get; }
    }

    public class SubBandCollection : XRControlCollection
    {
        public SubBandCollection(XRControl owner) : base(owner) { }
        public new SubBand this[int index] { get { return (SubBand)base[index]; } }
    }

    public class BandCollection : XRControlCollection
    {
        public BandCollection(XRControl owner) : base(owner) { }
        public new Band this[int index] { get { return (Band)base[index]; } }
    }

    /// <summary>Printed under its parent band, each time that band prints.</summary>
    public class SubBand : Band { }
    public class TopMarginBand : Band { }
    public class BottomMarginBand : Band { }
    public class ReportHeaderBand : Band { }
    public class ReportFooterBand : Band { }
    public class PageHeaderBand : Band { }
    public class PageFooterBand : Band { }

    public enum XRColumnSortOrder { None, Ascending, Descending }

    public class GroupField
    {
        public GroupField() { }
        public GroupField(string fieldName) : this(fieldName, XRColumnSortOrder.Ascending) { }
        public GroupField(string fieldName, XRColumnSortOrder sortOrder) { FieldName = fieldName; SortOrder = sortOrder; }
        public string FieldName { get; set; }
        public XRColumnSortOrder SortOrder { get; set; } = XRColumnSortOrder.Ascending;
    }

    public class GroupFieldCollection : Collection<GroupField>
    {
        public void AddRange(GroupField[] fields) { foreach (GroupField f in fields) Add(f); }
    }

    /// <summary>Rows print once per data row, sorted by SortFields.</summary>
    public class DetailBand : Band
    {
        public GroupFieldCollection SortFields { get; } = new GroupFieldCollection();
    }

    public enum GroupUnion { None, WholePage, WithFirstDetail }

    /// <summary>A group band; the higher the Level, the further out the group.</summary>
    public abstract class GroupBand : Band
    {
        public int Level { get; set; }
        public bool RepeatEveryPage { get; set; }
    }

    public class GroupHeaderBand : GroupBand
    {
        public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
        public GroupUnion GroupUnion { get; set; }
    }

    public class GroupFooterBand : GroupBand
    {
        public GroupUnion GroupUnion { get; set; }
    }

    /// <summary>A band that prints its own bands over a data source (a report inside a report).</summary>
    public abstract class XtraReportBase : Band
    {
        /// <summary>The bands are the report's controls.</summary>
        public BandCollection Bands { get { return (BandCollection)Controls; } }
        protected override XRControlCollection CreateControls() { return new BandCollection(this); }
        public object DataSource { get; set; }
        public string DataMember { get; set; } = string.Empty;
        public string FilterString { get; set; } = string.Empty;

        /// <summary>Set by the document builder while it walks this report's rows.</summary>
        internal DataContext Context;

        public int CurrentRowIndex { get { return Context != null ? Context.Index : -1; } }
        public int RowCount { get { return Context != null ? Context.Rows.Count : DocumentBuilder.GetRows(this, null).Count; } }
        public object GetCurrentRow() { return Context?.Current; }
        public object GetCurrentColumnValue(string columnName)
        {
            object value = Context == null ? null : DocumentBuilder.GetFieldValue(this, Context.Current, columnName);
            return value == DBNull.Value ? null : value;
        }
    }

    /// <summary>Prints its bands for each row of DataMember (e.g. "master.detail": the child rows of the current master row).</summary>
    public class DetailReportBand : XtraReportBase
    {
        public int Level { get; set; }
    }

    public enum ReportUnit { HundredthsOfAnInch, TenthsOfAMillimeter, Pixels }

    public class XRWatermark
    {
        public string Text { get; set; } = string.Empty;
        public Font Font { get; set; }
        public Color ForeColor { get; set; } = Color.Red;
        public bool ShowBehind { get; set; } = true;
        public DirectionMode TextDirection { get; set; }
        public int TextTransparency { get; set; }
    }

    /// <summary>A container of data (calculated fields) belonging to a report.</summary>
    public class DataContainerComponent : Component
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; } = string.Empty;
    }

    public enum FieldType { None, String, DateTime, TimeSpan, Byte, Int16, Int32, Integer = Int32, Float, Double, Decimal, Boolean, Guid }

    public delegate void GetValueEventHandler(object sender, GetValueEventArgs e);

    public class GetValueEventArgs : EventArgs
    {
        internal GetValueEventArgs(XtraReportBase report, object row) { Report = report; Row = row; }
        public XtraReportBase Report { get; }
        public object Row { get; }
        public object Value { get; set; }
    }

    /// <summary>A field computed per row from Expression, or by the GetValue event when handled.</summary>
    public class CalculatedField : DataContainerComponent
    {
        public string Name { get; set; }
        public string Expression { get; set; } = string.Empty;
        public FieldType FieldType { get; set; }
        public event GetValueEventHandler GetValue;

        internal bool HasGetValue { get { return GetValue != null; } }
        internal object RaiseGetValue(XtraReportBase report, object row)
        {
            GetValueEventArgs e = new GetValueEventArgs(report, row);
            GetValue(this, e);
            return e.Value;
        }
    }

    public class CalculatedFieldCollection : Collection<CalculatedField>
    {
        public CalculatedField this[string name] { get { return this.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)); } }
        public void AddRange(CalculatedField[] fields) { foreach (CalculatedField f in fields) Add(f); }
    }

    public class XtraReport : XtraReportBase
    {
        private int? _pageWidth;
        private int? _pageHeight;
        private bool _landscape;

        public XtraReport()
        {
            PrintingSystem = new PrintingSystem();
        }

        public string DisplayName { get; set; } = string.Empty;
        public string Version { get; set; }
        public bool ShowPrintStatusDialog { get; set; } = true;
        public ReportUnit ReportUnit { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
        public bool Landscape
        {
            get { return _landscape; }
            set { _landscape = value; PrintingSystem.PageSettings.SetLandscape(value); }
        }

        /// <summary>Page size in report units from PaperKind, turned for Landscape, unless set.</summary>
        public int PageWidth
        {
            get { return _pageWidth ?? (Landscape ? PaperSize().Height : PaperSize().Width); }
            set { _pageWidth = value; }
        }
        public int PageHeight
        {
            get { return _pageHeight ?? (Landscape ? PaperSize().Width : PaperSize().Height); }
            set { _pageHeight = value; }
        }

        /// <summary>
        /// Paper sizes here are fixed hundredths of an inch whatever ReportUnit is set to (A4 gives
        /// 827 x 1169 even with TenthsOfAMillimeter), whereas DevExpress gives PageWidth and
        /// PageHeight in the report's units.
        /// </summary>
        private Size PaperSize()
        {
            switch (PaperKind)
            {
                case PaperKind.A3: return new Size(1169, 1654);
                case PaperKind.A4: return new Size(827, 1169);
                case PaperKind.A5: return new Size(583, 827);
                case PaperKind.A6: return new Size(413, 583);
                case PaperKind.Legal: return new Size(850, 1400);
                default: return new Size(850, 1100);
            }
        }

        public ParameterCollection Parameters { get; } = new ParameterCollection();
        public CalculatedFieldCollection CalculatedFields { get; } = new CalculatedFieldCollection();
        public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();
        public FormattingRuleSheet FormattingRuleSheet { get; } = new FormattingRuleSheet();
        public XRWatermark Watermark { get; } = new XRWatermark();
        public PrintingSystem PrintingSystem { get; }

        public event BandEventHandler BandHeightChanged;
        internal void RaiseBandHeightChanged(Band band) { BandHeightChanged?.Invoke(this, new BandEventArgs(band)); }

        /// <summary>Builds the pages of text into PrintingSystem and raises AfterBuildPages.</summary>
        public void CreateDocument()
        {
            new DocumentBuilder(this).Build();
            PrintingSystem.OnAfterBuildPages();
        }

        /// <summary>
        /// Builds the document; AfterBuildPages is raised later on the caller's UI thread (when it has
        /// one), so handlers attached right after this call still run.
        /// </summary>
        public void CreateDocument(bool buildPagesInBackground)
        {
            if (!buildPagesInBackground)
            {
                CreateDocument();
                return;
            }
            // This stub builds the pages on the calling thread even when background building is
            // asked for, unlike DevExpress, which builds them in the background; only
            // AfterBuildPages is deferred, through the captured SynchronizationContext.
            new DocumentBuilder(this).Build();
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
                context.Post(_ => PrintingSystem.OnAfterBuildPages(), null);
            else
                PrintingSystem.OnAfterBuildPages();
        }

        private void EnsureDocument()
        {
            if (PrintingSystem.Pages.Count == 0)
                new DocumentBuilder(this).Build();
        }

        public void Print() { Print(string.Empty); }

        /// <summary>Prints the built pages on the printer named (the default printer when empty).</summary>
        public void Print(string printerName)
        {
            EnsureDocument();
            using (PrintDocument document = PrintingSystem.CreatePrintDocument(printerName))
            {
                document.DocumentName = DisplayName;
                document.Print();
            }
        }

        /// <summary>Asks for a printer with the system print dialog, then prints there.</summary>
        public System.Windows.Forms.DialogResult PrintDialog()
        {
            EnsureDocument();
            using (PrintDocument document = PrintingSystem.CreatePrintDocument(string.Empty))
            using (System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog())
            {
                document.DocumentName = DisplayName;
                dialog.Document = document;
                dialog.UseEXDialog = true;
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                    document.Print();
                return result;
            }
        }
    }

}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter : Component
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ParameterCollection : Collection<Parameter>
    {
        public Parameter this[string name] { get { return this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); } }
        public void AddRange(Parameter[] parameters) { foreach (Parameter p in parameters) Add(p); }
    }
}

namespace DevExpress.XtraReports { internal class NamespaceMarker { } }
namespace DevExpress.XtraReports.Expressions { internal class NamespaceMarker { } }
namespace DevExpress.XtraReports.UserDesigner { internal class NamespaceMarker { } }
