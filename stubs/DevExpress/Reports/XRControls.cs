// Stand-in for the vendor's report library (DevExpress.XtraReports.UI controls): a plain object
// model of report controls (labels, tables, panels, lines, page info, pictures, barcodes,
// subreports) with their bindings, summaries, styles and formatting rules. Only the members the
// project's report code calls. Report.cs turns them into text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public delegate void PrintOnPageEventHandler(object sender, PrintOnPageEventArgs e);

    public class PrintOnPageEventArgs : EventArgs
    {
        public PrintOnPageEventArgs(int pageIndex, int pageCount) { PageIndex = pageIndex; PageCount = pageCount; }
        public int PageIndex { get; }
        public int PageCount { get; }
    }

    /// <summary>Children of a report control; adding sets the child's parent.</summary>
    public class XRControlCollection : CollectionBase
    {
        private readonly XRControl _owner;
        public XRControlCollection(XRControl owner) { _owner = owner; }
        public XRControl this[int index] { get { return (XRControl)List[index]; } }
        public XRControl this[string name] { get { return Items.FirstOrDefault(c => c.Name == name); } }
        public int Add(XRControl control) { return List.Add(control); }
        public void AddRange(XRControl[] controls) { foreach (XRControl c in controls) Add(c); }
        public void Insert(int index, XRControl control) { List.Insert(index, control); }
        public void Remove(XRControl control) { List.Remove(control); }
        public bool Contains(XRControl control) { return List.Contains(control); }
        public int IndexOf(XRControl control) { return List.IndexOf(control); }
        internal IEnumerable<XRControl> Items { get { return InnerList.Cast<XRControl>(); } }
        protected override void OnInsertComplete(int index, object value) { ((XRControl)value).Parent = _owner; }
        protected override void OnSetComplete(int index, object oldValue, object newValue) { ((XRControl)newValue).Parent = _owner; }
    }

    public class XRControlStyles
    {
        public XRControlStyle Style { get; set; }
        public XRControlStyle EvenStyle { get; set; }
        public XRControlStyle OddStyle { get; set; }
    }

    public class StylePriority
    {
        public bool UseBackColor { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UseFont { get; set; } = true;
        public bool UsePadding { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
    }

    /// <summary>Base of every report element. Geometry is in report units (1/100 inch).</summary>
    public class XRControl : Component, ISupportInitialize
    {
        private string _text = string.Empty;
        private float _heightF = 25;
        private Font _font;

        public XRControl()
        {
            Controls = CreateControls();
            DataBindings = new XRBindingCollection();
            FormattingRules = new FormattingRuleCollection();
        }

        public string Name { get; set; }
        public virtual string Text { get { return _text; } set { _text = value ?? string.Empty; } }
        public float LeftF { get; set; }
        public float TopF { get; set; }
        public virtual float WidthF { get; set; } = 100;
        public virtual float HeightF { get { return _heightF; } set { _heightF = value; } }
        public int Width { get { return (int)WidthF; } set { WidthF = value; } }
        public int Height { get { return (int)HeightF; } set { HeightF = value; } }
        public bool Visible { get; set; } = true;
        public Color BackColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public BorderSide Borders { get; set; }
        public BorderDashStyle BorderDashStyle { get; set; }
        public Font Font
        {
            get { return _font ?? Styles.Style?.Font ?? Parent?.Font ?? new Font("Times New Roman", 9.75f); }
            set { _font = value; }
        }
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool Multiline { get; set; }
        public bool KeepTogether { get; set; }
        public object Tag { get; set; }
        public string StyleName { get; set; }
        public string EvenStyleName { get; set; }
        public string OddStyleName { get; set; }
        public XRControlStyles Styles { get; } = new XRControlStyles();
        public StylePriority StylePriority { get; } = new StylePriority();
        public float Dpi { get; set; } = 100f;

        public XRControlCollection Controls { get; }
        protected virtual XRControlCollection CreateControls() { return new XRControlCollection(this); }
        public XRBindingCollection DataBindings { get; set; }
        public FormattingRuleCollection FormattingRules { get; }
        public XRControl Parent { get; internal set; }

        /// <summary>The band this control is printed in.</summary>
        public Band Band
        {
            get
            {
                for (XRControl c = Parent; c != null; c = c.Parent)
                    if (c is Band b && !(c is XtraReportBase)) return b;
                return this as Band;
            }
        }

        /// <summary>The report (or detail report) whose data this control prints.</summary>
        public XtraReportBase Report
        {
            get
            {
                for (XRControl c = this is XtraReportBase ? this : Parent; c != null; c = c.Parent)
                    if (c is XtraReportBase r) return r;
                return null;
            }
        }

        /// <summary>The report holding the parameters and calculated fields this control uses.</summary>
        internal XtraReport OwnerReport
        {
            get
            {
                for (XRControl c = this; c != null; c = c.Parent)
                    if (c is XtraReport r) return r;
                return null;
            }
        }

        public XRControl FindControl(string name, bool ignoreCase)
        {
            StringComparison cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (XRControl child in Controls)
            {
                if (string.Equals(child.Name, name, cmp)) return child;
                XRControl found = child.FindControl(name, ignoreCase);
                if (found != null) return found;
            }
            return null;
        }

        public event PrintEventHandler BeforePrint;
        public event EventHandler AfterPrint;
        public event PrintOnPageEventHandler PrintOnPage;

        internal bool HasPrintOnPage { get { return PrintOnPage != null; } }
        internal void RaiseBeforePrint(PrintEventArgs e) { BeforePrint?.Invoke(this, e); }
        internal void RaiseAfterPrint() { AfterPrint?.Invoke(this, EventArgs.Empty); }
        internal void RaisePrintOnPage(int pageIndex, int pageCount) { PrintOnPage?.Invoke(this, new PrintOnPageEventArgs(pageIndex, pageCount)); }

        /// <summary>Text as the user code set it, kept while a document is built (it may hold [field] placeholders).</summary>
        internal string TextTemplate;

        public virtual void BeginInit() { }
        public virtual void EndInit() { }
    }

    public class XRLabel : XRControl
    {
        private XRSummary _summary = new XRSummary();
        public XRSummary Summary { get { return _summary; } set { _summary = value ?? new XRSummary(); } }
        public event SummaryGetResultHandler SummaryGetResult;
        public event EventHandler SummaryReset;
        public event EventHandler SummaryRowChanged;
        internal void RaiseSummaryReset() { SummaryReset?.Invoke(this, EventArgs.Empty); }
        internal void RaiseSummaryRowChanged() { SummaryRowChanged?.Invoke(this, EventArgs.Empty); }
        internal bool RaiseSummaryGetResult(out object result)
        {
            result = null;
            if (SummaryGetResult == null) return false;
            SummaryGetResultEventArgs e = new SummaryGetResultEventArgs();
            SummaryGetResult(this, e);
            result = e.Result;
            return e.Handled;
        }
    }

    public class XRTableCell : XRLabel
    {
        public XRTableRow Row { get { return Parent as XRTableRow; } }
    }

    public partial class XRTableCellCollection : XRControlCollection
    {
        public XRTableCellCollection(XRControl owner) : base(owner) { }
        public new XRTableCell this[int index] { get { return (XRTableCell)base[index]; } }
    }

    /// <summary>A table row; its cells are its controls.</summary>
    public class XRTableRow : XRControl
    {
        public XRTableCellCollection Cells { get { return (XRTableCellCollection)Controls; } }
        protected override XRControlCollection CreateControls() { return new XRTableCellCollection(this); }
        public XRTable Table { get { return Parent as XRTable; } }
    }

    public class XRTableRowCollection : XRControlCollection
    {
        public XRTableRowCollection(XRControl owner) : base(owner) { }
        public new XRTableRow this[int index] { get { return (XRTableRow)base[index]; } }
    }

    /// <summary>A table; its rows are its controls.</summary>
    public class XRTable : XRControl
    {
        public XRTableRowCollection Rows { get { return (XRTableRowCollection)Controls; } }
        protected override XRControlCollection CreateControls() { return new XRTableRowCollection(this); }

        /// <summary>A table is as high as its rows together.</summary>
        public override float HeightF
        {
            get { return Rows.Count > 0 ? Rows.Items.Sum(r => r.HeightF) : base.HeightF; }
            set
            {
                base.HeightF = value;
                foreach (XRTableRow row in Rows) row.HeightF = value / Rows.Count;
            }
        }
    }

    public class XRPanel : XRControl { }

    public class XRLine : XRControl { }


    public class XRPageInfo : XRLabel
    {
        public PageInfo PageInfo { get; set; } = PageInfo.NumberOfTotal;
        public string Format { get; set; }
    }

    public class XRPictureBox : XRControl
    {
        public string ImageUrl { get; set; }
        public Image Image { get; set; }
        public ImageSizeMode Sizing { get; set; }
        public ImageAlignment ImageAlignment { get; set; }
    }

    public class XRBarCode : XRControl
    {
        public DevExpress.XtraPrinting.BarCode.BarCodeGeneratorBase Symbology { get; set; } = new DevExpress.XtraPrinting.BarCode.Code128Generator();
        public float Module { get; set; } = 2;
        public bool AutoModule { get; set; }
        public bool ShowText { get; set; } = true;
    }

    public class XRSubreport : XRControl
    {
        private XtraReport _reportSource;
        public XtraReport ReportSource
        {
            get { return _reportSource; }
            set
            {
                _reportSource = value;
                if (value != null) value.Parent = this;
            }
        }
    }

    public class XRControlStyle
    {
        private Font _font;
        private TextAlignment? _textAlignment;

        public XRControlStyle() { }
        public XRControlStyle(XRControlStyle style)
        {
            BackColor = style.BackColor; BorderColor = style.BorderColor; Borders = style.Borders;
            BorderWidth = style.BorderWidth; _font = style._font; ForeColor = style.ForeColor;
            _textAlignment = style._textAlignment; Padding = style.Padding; BorderDashStyle = style.BorderDashStyle;
        }
        public XRControlStyle(Color backColor, Color borderColor, BorderSide borders, float borderWidth, Font font,
            Color foreColor, TextAlignment textAlignment, PaddingInfo padding, BorderDashStyle borderDashStyle)
        {
            BackColor = backColor; BorderColor = borderColor; Borders = borders; BorderWidth = borderWidth; _font = font;
            ForeColor = foreColor; _textAlignment = textAlignment; Padding = padding; BorderDashStyle = borderDashStyle;
        }

        public string Name { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public BorderSide Borders { get; set; }
        public float BorderWidth { get; set; } = 1;
        public BorderDashStyle BorderDashStyle { get; set; }
        public Font Font { get { return _font; } set { _font = value; } }
        public TextAlignment TextAlignment { get { return _textAlignment ?? TextAlignment.TopLeft; } set { _textAlignment = value; } }
        internal TextAlignment? TextAlignmentIfSet { get { return _textAlignment; } }
        public PaddingInfo Padding { get; set; }
        public void ResetFont() { _font = null; }
        public void ResetTextAlignment() { _textAlignment = null; }
    }

    public class XRControlStyleSheet : Collection<XRControlStyle>
    {
        public XRControlStyle this[string name] { get { return this.FirstOrDefault(s => s.Name == name); } }
        public void AddRange(XRControlStyle[] styles) { foreach (XRControlStyle s in styles) Add(s); }
    }

    /// <summary>Binds a control property (only "Text" is printed) to a data field.</summary>
    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember) : this(propertyName, dataSource, dataMember, string.Empty) { }
        public XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
        {
            PropertyName = propertyName; DataSource = dataSource; DataMember = dataMember; FormatString = formatString ?? string.Empty;
        }
        public string PropertyName { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string FormatString { get; set; }
    }

    public class XRBindingCollection : Collection<XRBinding>
    {
        public XRBinding this[string propertyName] { get { return this.FirstOrDefault(b => b.PropertyName == propertyName); } }
        public void Add(string propertyName, object dataSource, string dataMember) { Add(new XRBinding(propertyName, dataSource, dataMember)); }
        public void Add(string propertyName, object dataSource, string dataMember, string formatString) { Add(new XRBinding(propertyName, dataSource, dataMember, formatString)); }
    }

    public class Formatting
    {
        public DefaultBoolean Visible { get; set; } = DefaultBoolean.Default;
    }

    /// <summary>When Condition holds for the current row, Formatting applies to the control.</summary>
    public class FormattingRule : Component
    {
        public string Name { get; set; }
        public string Condition { get; set; } = string.Empty;
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public Formatting Formatting { get; } = new Formatting();
    }

    public class FormattingRuleCollection : Collection<FormattingRule>
    {
        public void AddRange(FormattingRule[] rules) { foreach (FormattingRule r in rules) Add(r); }
    }

    public class FormattingRuleSheet : Collection<FormattingRule>
    {
        public void AddRange(FormattingRule[] rules) { foreach (FormattingRule r in rules) Add(r); }
    }

    public enum SummaryFunc { Avg, Average = Avg, Count, Sum, Min, Max, RecordNumber, Custom, DCount, Median, Percentage, StdDev, Var }
    public enum SummaryRunning { None, Group, Page, Report }

    public delegate void SummaryGetResultHandler(object sender, SummaryGetResultEventArgs e);

    public class SummaryGetResultEventArgs : EventArgs
    {
        public object Result { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>A label's summary; the engine stores the last computed result for GetResult.</summary>
    public class XRSummary
    {
        public XRSummary() { }
        public XRSummary(SummaryRunning running, SummaryFunc func, string formatString)
        {
            Running = running; Func = func; FormatString = formatString ?? string.Empty;
        }
        public SummaryFunc Func { get; set; } = SummaryFunc.Sum;
        public SummaryRunning Running { get; set; } = SummaryRunning.None;
        public string FormatString { get; set; } = string.Empty;
        internal object Result;
        public object GetResult() { return Result; }
    }
}
