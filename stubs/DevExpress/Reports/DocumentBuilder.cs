// Stand-in for the vendor's report library: the plain document engine behind
// XtraReport.CreateDocument. It walks the bands over the report's rows (filter, sort, groups,
// detail, detail reports, subreports), fills bound and [field] texts, computes summaries, applies
// formatting rules, raises the events the project handles (BeforePrint, AfterPrint, PrintOnPage,
// Summary*, GetValue), and lays the printed controls out as lines of text, page by page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>The rows a report (or detail report) is walking, and the current one.</summary>
    internal class DataContext
    {
        public DataContext(List<object> rows) { Rows = rows; }
        public List<object> Rows { get; }
        public int Index { get; set; }
        public object Current { get { return Index >= 0 && Index < Rows.Count ? Rows[Index] : null; } }
    }

    /// <summary>A control as printed once: its text and printed children, or ready lines.</summary>
    internal class Snap
    {
        public XRControl Control;
        public string Text;
        public List<Snap> Children = new List<Snap>();
        public List<string> Block;
        public bool PageNumbered;
    }

    internal class DocumentBuilder
    {
        /// <summary>Report units (1/100 inch) per character and per line of text.</summary>
        internal const float CharUnits = 7f, LineUnits = 15f;

        private class SummaryState { public object Key; public List<object> Values = new List<object>(); }

        /// <summary>What the summaries of one printed band range over.</summary>
        private class Scope
        {
            public bool Running;
            public List<int> GroupRows;
            public object GroupKey;
        }

        /// <summary>The part of a printed band on one page; the band's last part takes any lines PrintOnPage added.</summary>
        private class Slice { public Snap Snap; public int Start, Count; public bool Last = true; }

        private readonly XtraReport _report;
        private readonly Dictionary<XRLabel, SummaryState> _states = new Dictionary<XRLabel, SummaryState>();
        private readonly List<XRControl> _templated = new List<XRControl>();
        private HashSet<XRControl> _prepared;
        private readonly List<List<Slice>> _pages = new List<List<Slice>>();
        private readonly List<List<int>> _pageRows = new List<List<int>>();
        private int _used, _capacity;
        private List<object> _rootRows;
        /// <summary>Printed headers of the open groups that repeat on every page, outer first.</summary>
        private readonly Dictionary<GroupHeaderBand, Snap> _repeat = new Dictionary<GroupHeaderBand, Snap>();
        private readonly bool _paged;

        public DocumentBuilder(XtraReport report) : this(report, true) { }

        private DocumentBuilder(XtraReport report, bool paged)
        {
            _report = report;
            _paged = paged;
        }

        public void Build()
        {
            _report.PrintingSystem.PageSettings.SetLandscape(_report.Landscape);
            List<Page> result = new List<Page>();
            try
            {
                PrintEventArgs e = new PrintEventArgs();
                _report.RaiseBeforePrint(e);
                if (!e.Cancel)
                {
                    int pageHeaderLines = BandLines<PageHeaderBand>() + BandLines<PageFooterBand>();
                    // Page capacity here is a count of whole text lines, after the page header and
                    // page footer lines are taken off. DevExpress instead fits bands on a page by
                    // their measured heights in report units.
                    _capacity = Math.Max(1, (int)((_report.PageHeight - _report.Margins.Top - _report.Margins.Bottom) / LineUnits) - pageHeaderLines);
                    NewPage();
                    WalkReport(_report, null);
                    result = AssemblePages();
                    _report.RaiseAfterPrint();
                }
            }
            finally
            {
                foreach (XRControl c in _templated) { c.Text = c.TextTemplate; c.TextTemplate = null; }
            }
            _report.PrintingSystem.SetPages(result);
        }

        private int BandLines<T>() where T : Band
        {
            T band = _report.Bands.Items.OfType<T>().FirstOrDefault();
            return band == null || !band.Visible ? 0 : (int)Math.Ceiling(band.HeightF / LineUnits);
        }

        /// <summary>The body lines of a report printed inside another (a subreport).</summary>
        private static List<string> BuildInline(XtraReport report)
        {
            DocumentBuilder builder = new DocumentBuilder(report, false);
            try
            {
                PrintEventArgs e = new PrintEventArgs();
                report.RaiseBeforePrint(e);
                if (e.Cancel) return new List<string>();
                builder._capacity = int.MaxValue;
                builder.NewPage();
                builder.WalkReport(report, null);
                report.RaiseAfterPrint();
                return builder._pages.SelectMany(p => p).SelectMany(s => Layout(s.Snap)).ToList();
            }
            finally
            {
                foreach (XRControl c in builder._templated) { c.Text = c.TextTemplate; c.TextTemplate = null; }
            }
        }

        #region Walking the data

        private void WalkReport(XtraReportBase rep, object parentRow)
        {
            List<object> rows = GetRows(rep, parentRow);
            if (rep is DetailReportBand && rows.Count == 0) return;
            bool noData = rows.Count == 0 && DataSourceOf(rep) == null;
            DataContext previous = rep.Context;
            DataContext ctx = new DataContext(noData ? new List<object> { null } : rows);
            rep.Context = ctx;
            if (rep == _report) _rootRows = ctx.Rows;
            try
            {
                if (rep is DetailReportBand)
                {
                    PrintEventArgs e = new PrintEventArgs();
                    rep.RaiseBeforePrint(e);
                    if (e.Cancel) return;
                }
                int n = ctx.Rows.Count;
                List<int> all = Enumerable.Range(0, n).ToList();
                Scope whole = new Scope { GroupRows = all, GroupKey = ctx };

                List<GroupHeaderBand> headers = rep.Bands.Items.OfType<GroupHeaderBand>().OrderByDescending(h => h.Level).ToList();
                List<GroupFooterBand> footers = rep.Bands.Items.OfType<GroupFooterBand>().ToList();
                DetailBand detail = rep.Bands.Items.OfType<DetailBand>().FirstOrDefault();
                List<DetailReportBand> detailReports = rep.Bands.Items.OfType<DetailReportBand>().OrderBy(d => d.Level).ToList();

                // group keys: a group at depth k breaks when its own or an outer field changes
                List<object[]> keys = new List<object[]>();
                for (int i = 0; i < n; i++)
                {
                    ctx.Index = i;
                    keys.Add(headers.SelectMany(h => h.GroupFields).Select(f => GetFieldValue(rep, ctx.Current, f.FieldName)).ToArray());
                }
                int[] depthEnd = new int[headers.Count];
                for (int k = 0, cnt = 0; k < headers.Count; k++) { cnt += headers[k].GroupFields.Count; depthEnd[k] = cnt; }

                ctx.Index = 0;
                PrintToBody(rep.Bands.Items.OfType<ReportHeaderBand>().FirstOrDefault(), rep, whole);

                Scope[] groups = new Scope[headers.Count];
                for (int i = 0; i < n; i++)
                {
                    ctx.Index = i;
                    for (int k = 0; k < headers.Count; k++)
                    {
                        if (i > 0 && Same(keys[i - 1], keys[i], depthEnd[k])) continue;
                        int end = i;
                        while (end + 1 < n && Same(keys[i], keys[end + 1], depthEnd[k])) end++;
                        groups[k] = new Scope { GroupRows = Enumerable.Range(i, end - i + 1).ToList(), GroupKey = new object() };
                        Snap printed = PrintToBody(headers[k], rep, groups[k]);
                        if (rep == _report && headers[k].RepeatEveryPage) _repeat[headers[k]] = printed;
                    }
                    Scope inner = headers.Count > 0 ? groups[headers.Count - 1] : whole;
                    if (detail != null)
                    {
                        if (_paged && rep == _report) _pageRows[_pageRows.Count - 1].Add(i);
                        PrintToBody(detail, rep, new Scope { Running = true, GroupRows = inner.GroupRows, GroupKey = inner.GroupKey });
                    }
                    foreach (DetailReportBand dr in detailReports)
                        if (dr.Visible) WalkReport(dr, ctx.Current);
                    ctx.Index = i;
                    for (int k = headers.Count - 1; k >= 0; k--)
                    {
                        if (i + 1 < n && Same(keys[i], keys[i + 1], depthEnd[k])) continue;
                        PrintToBody(footers.FirstOrDefault(f => f.Level == headers[k].Level), rep, groups[k]);
                        _repeat.Remove(headers[k]);
                    }
                }
                ctx.Index = n - 1;
                PrintToBody(rep.Bands.Items.OfType<ReportFooterBand>().FirstOrDefault(), rep, whole);
                if (rep is DetailReportBand) rep.RaiseAfterPrint();
            }
            finally
            {
                rep.Context = previous;
            }
        }

        private static bool Same(object[] a, object[] b, int count)
        {
            for (int f = 0; f < count; f++)
                if (ExpressionEvaluator.CompareValues(a[f], b[f]) != 0) return false;
            return true;
        }

        private static object DataSourceOf(XtraReportBase rep)
        {
            // a detail report takes its report's data; a report (or subreport) has its own
            for (XRControl c = rep; c != null; c = c.Parent)
            {
                if (c is XtraReportBase r && r.DataSource != null) return r.DataSource;
                if (c is XtraReport) break;
            }
            return null;
        }

        /// <summary>The report's rows: DataSource/DataMember (relations follow the parent row), filtered and sorted.</summary>
        internal static List<object> GetRows(XtraReportBase rep, object parentRow)
        {
            object source = DataSourceOf(rep);
            if (source == null) return new List<object>();
            List<object> rows = ListOf(source, rep.DataMember ?? string.Empty, parentRow).Cast<object>().ToList();
            if (!string.IsNullOrWhiteSpace(rep.FilterString))
                rows = rows.Where(r => ExpressionEvaluator.IsTrue(Evaluate(rep, r, rep.FilterString))).ToList();

            List<GroupField> order = rep.Bands.Items.OfType<GroupHeaderBand>().OrderByDescending(h => h.Level).SelectMany(h => h.GroupFields)
                .Concat(rep.Bands.Items.OfType<DetailBand>().SelectMany(d => d.SortFields))
                .Where(f => f.SortOrder != XRColumnSortOrder.None).ToList();
            if (order.Count > 0)
            {
                IOrderedEnumerable<object> sorted = null;
                foreach (GroupField f in order)
                {
                    Func<object, object> key = r => GetFieldValue(rep, r, f.FieldName);
                    IComparer<object> cmp = Comparer<object>.Create(ExpressionEvaluator.CompareValues);
                    if (sorted == null)
                        sorted = f.SortOrder == XRColumnSortOrder.Descending ? rows.OrderByDescending(key, cmp) : rows.OrderBy(key, cmp);
                    else
                        sorted = f.SortOrder == XRColumnSortOrder.Descending ? sorted.ThenByDescending(key, cmp) : sorted.ThenBy(key, cmp);
                }
                rows = sorted.ToList();
            }
            return rows;
        }

        internal static List<object> ListRows(object source, string member)
        {
            return ListOf(source, member, null).Cast<object>().ToList();
        }

        private static IEnumerable ListOf(object source, string member, object parentRow)
        {
            string[] parts = member.Length == 0 ? new string[0] : member.Split('.');
            if (parts.Length > 1 && parentRow is DataRowView parentView)
                return parentView.CreateChildView(parts[parts.Length - 1]);
            if (source is DataSet set)
            {
                if (parts.Length == 0) return set.Tables.Count > 0 ? set.Tables[0].DefaultView : new DataView();
                if (parts.Length > 1 && set.Relations.Contains(parts[parts.Length - 1]))
                    return set.Relations[parts[parts.Length - 1]].ChildTable.DefaultView;
                return set.Tables.Contains(parts[0]) ? set.Tables[parts[0]].DefaultView : new DataView();
            }
            if (source is DataTable table) return table.DefaultView;
            if (source is IListSource listSource) return ListOf(listSource.GetList(), member, parentRow);
            if (parts.Length > 0 && parentRow != null && !(parentRow is DataRowView))
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(parentRow).Find(parts[parts.Length - 1], true);
                if (pd != null) return pd.GetValue(parentRow) as IEnumerable ?? new object[0];
            }
            if (source is IEnumerable items && !(source is string)) return items;
            if (parts.Length > 0)
            {
                // a single object's list property, e.g. DataMember "Pozycje"
                object list = source;
                foreach (string part in parts)
                    list = list == null ? null : TypeDescriptor.GetProperties(list).Find(part, true)?.GetValue(list);
                return list as IEnumerable ?? new object[0];
            }
            return new[] { source };
        }

        #endregion

        #region Field values and expressions

        internal static object Evaluate(XtraReportBase rep, object row, string expression)
        {
            return ExpressionEvaluator.Evaluate(expression, (string name, out object value) => TryResolve(rep, row, name, out value));
        }

        internal static object GetFieldValue(XtraReportBase rep, object row, string name)
        {
            return TryResolve(rep, row, name, out object value) ? value : null;
        }

        /// <summary>Parameters.X, a calculated field, a column of the row, or a property path of the row object.</summary>
        private static bool TryResolve(XtraReportBase rep, object row, string name, out object value)
        {
            value = null;
            if (string.IsNullOrEmpty(name)) return false;
            XtraReport owner = rep.OwnerReport;
            if (name.StartsWith("Parameters.", StringComparison.OrdinalIgnoreCase))
            {
                var parameter = owner?.Parameters[name.Substring("Parameters.".Length)];
                value = parameter?.Value;
                return parameter != null;
            }
            for (XRControl c = rep; c != null; c = c.Parent)
            {
                if (c is XtraReportBase r && !string.IsNullOrEmpty(r.DataMember) && name.StartsWith(r.DataMember + ".", StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Substring(r.DataMember.Length + 1);
                    break;
                }
            }
            CalculatedField field = owner?.CalculatedFields[name];
            if (field != null)
            {
                value = field.HasGetValue ? field.RaiseGetValue(rep, row) : Evaluate(rep, row, field.Expression);
                value = Convert(value, field.FieldType);
                return true;
            }
            if (row == null) return false;
            if (row is DataRowView view) return TryColumn(view.Row, name, out value);
            if (row is DataRow dataRow) return TryColumn(dataRow, name, out value);
            object current = row;
            foreach (string part in name.Split('.'))
            {
                if (current == null || current == DBNull.Value) { value = null; return true; }
                PropertyDescriptor pd = TypeDescriptor.GetProperties(current).Find(part, true);
                if (pd == null) return false;
                current = pd.GetValue(current);
            }
            value = current;
            return true;
        }

        private static bool TryColumn(DataRow row, string name, out object value)
        {
            value = null;
            if (!row.Table.Columns.Contains(name))
            {
                int dot = name.LastIndexOf('.');
                if (dot < 0 || !row.Table.Columns.Contains(name.Substring(dot + 1))) return false;
                name = name.Substring(dot + 1);
            }
            value = row[name];
            return true;
        }

        private static object Convert(object value, FieldType type)
        {
            if (value == null || value == DBNull.Value) return value;
            switch (type)
            {
                case FieldType.String: return System.Convert.ToString(value, CultureInfo.CurrentCulture);
                case FieldType.DateTime: return System.Convert.ToDateTime(value, CultureInfo.CurrentCulture);
                case FieldType.Byte: return System.Convert.ToByte(value, CultureInfo.CurrentCulture);
                case FieldType.Int16: return System.Convert.ToInt16(value, CultureInfo.CurrentCulture);
                case FieldType.Int32: return System.Convert.ToInt32(value, CultureInfo.CurrentCulture);
                case FieldType.Float: return System.Convert.ToSingle(value, CultureInfo.CurrentCulture);
                case FieldType.Double: return System.Convert.ToDouble(value, CultureInfo.CurrentCulture);
                case FieldType.Decimal: return System.Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                case FieldType.Boolean: return System.Convert.ToBoolean(value, CultureInfo.CurrentCulture);
                default: return value;
            }
        }

        internal static string Format(object value, string format)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            return string.IsNullOrEmpty(format) ? System.Convert.ToString(value, CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, format, value);
        }

        #endregion

        #region Printing a band

        private Snap PrintToBody(Band band, XtraReportBase rep, Scope scope)
        {
            Snap snap = PrintBand(band, rep, scope);
            if (snap == null) return null;
            AddToPages(snap);
            foreach (SubBand sub in band.SubBands)
                PrintToBody(sub, rep, scope);
            return snap;
        }

        private Snap PrintBand(Band band, XtraReportBase rep, Scope scope)
        {
            if (band == null || !band.Visible) return null;
            _prepared = new HashSet<XRControl>();
            List<XRControl> printed = new List<XRControl>();
            Snap snap = SnapOf(band, rep, scope, printed);
            for (int i = printed.Count - 1; i >= 0; i--) printed[i].RaiseAfterPrint();
            return snap;
        }

        private Snap SnapOf(XRControl control, XtraReportBase rep, Scope scope, List<XRControl> printed)
        {
            Prepare(control, rep, scope);
            DefaultBoolean ruled = DefaultBoolean.Default;
            foreach (FormattingRule rule in control.FormattingRules)
            {
                if (rule.Formatting.Visible != DefaultBoolean.Default && !string.IsNullOrWhiteSpace(rule.Condition)
                    && ExpressionEvaluator.IsTrue(Evaluate(rep, rep.Context?.Current, rule.Condition)))
                    ruled = rule.Formatting.Visible;
            }
            PrintEventArgs e = new PrintEventArgs();
            control.RaiseBeforePrint(e);
            bool visible = ruled == DefaultBoolean.Default ? control.Visible : ruled == DefaultBoolean.True;
            if (e.Cancel || !visible) return null;
            printed.Add(control);

            Snap snap = new Snap { Control = control, Text = control.Text };
            if (control is XRSubreport sub)
                snap.Block = sub.ReportSource == null ? new List<string>() : BuildInline(sub.ReportSource);
            else if (control is XRPivotGrid pivot)
                snap.Block = pivot.RenderLines(rep);
            else if (control is XRPageInfo info)
            {
                if (info.PageInfo == PageInfo.DateTime)
                    snap.Text = Format(DateTime.Now, string.IsNullOrEmpty(info.Format) ? "{0}" : info.Format);
                else
                    snap.PageNumbered = info.PageInfo != PageInfo.None;
            }
            foreach (XRControl child in control.Controls.Items.ToList())
            {
                Snap c = SnapOf(child, rep, scope, printed);
                if (c != null) snap.Children.Add(c);
            }
            return snap;
        }

        /// <summary>Fills the control's text (and its children's) from bindings, [field] texts and summaries.</summary>
        private void Prepare(XRControl control, XtraReportBase rep, Scope scope)
        {
            if (!_prepared.Add(control)) return;
            if (control.TextTemplate == null && control.Text.IndexOf('[') >= 0)
            {
                control.TextTemplate = control.Text;
                _templated.Add(control);
            }
            XRBinding binding = control.DataBindings["Text"];
            XRLabel label = control as XRLabel;
            if (label != null && label.Summary.Running != SummaryRunning.None)
            {
                object result = Summarize(label, rep, scope);
                label.Summary.Result = result;
                string format = !string.IsNullOrEmpty(label.Summary.FormatString) ? label.Summary.FormatString : binding?.FormatString;
                control.Text = Format(result, format);
            }
            else if (binding != null)
                control.Text = Format(GetFieldValue(rep, rep.Context?.Current, binding.DataMember), binding.FormatString);
            else if (control.TextTemplate != null)
                control.Text = ExpressionEvaluator.Merge(control.TextTemplate, (string name, out object value) => TryResolve(rep, rep.Context?.Current, name, out value));
            foreach (XRControl child in control.Controls.Items)
                Prepare(child, rep, scope);
        }

        /// <summary>The value a summary adds up for the current row: the bound field, the single [field] of the text, or the row.</summary>
        private static object SummaryValue(XRLabel label, XtraReportBase rep)
        {
            object row = rep.Context?.Current;
            XRBinding binding = label.DataBindings["Text"];
            if (binding != null) return GetFieldValue(rep, row, binding.DataMember);
            string template = label.TextTemplate ?? label.Text;
            if (template.StartsWith("[") && template.EndsWith("]") && template.IndexOf('[', 1) < 0)
                return GetFieldValue(rep, row, template.Substring(1, template.Length - 2));
            return row ?? new object();
        }

        private object Summarize(XRLabel label, XtraReportBase rep, Scope scope)
        {
            DataContext ctx = rep.Context;
            SummaryRunning running = label.Summary.Running;
            bool pageOfThisReport = running == SummaryRunning.Page && _paged && rep == _report;
            if (scope.Running)
            {
                object key = running == SummaryRunning.Group ? scope.GroupKey : pageOfThisReport ? (object)_pages.Count : ctx;
                if (!_states.TryGetValue(label, out SummaryState state) || !ReferenceEquals(state.Key, key) && !Equals(state.Key, key))
                {
                    _states[label] = state = new SummaryState { Key = key };
                    label.RaiseSummaryReset();
                }
                state.Values.Add(SummaryValue(label, rep));
                label.RaiseSummaryRowChanged();
                return Aggregate(label, state.Values);
            }
            List<int> rows = running == SummaryRunning.Group ? scope.GroupRows
                : pageOfThisReport ? _pageRows[_pageRows.Count - 1]
                : Enumerable.Range(0, ctx.Rows.Count).ToList();
            int saved = ctx.Index;
            List<object> values = new List<object>();
            label.RaiseSummaryReset();
            foreach (int i in rows)
            {
                ctx.Index = i;
                values.Add(SummaryValue(label, rep));
                label.RaiseSummaryRowChanged();
            }
            ctx.Index = saved;
            return Aggregate(label, values);
        }

        private static object Aggregate(XRLabel label, List<object> values)
        {
            if (label.RaiseSummaryGetResult(out object handled)) return handled;
            List<object> present = values.Where(v => v != null && v != DBNull.Value).ToList();
            switch (label.Summary.Func)
            {
                case SummaryFunc.RecordNumber: return values.Count;
                case SummaryFunc.Count: return present.Count;
                case SummaryFunc.DCount: return present.Distinct().Count();
                case SummaryFunc.Sum: return present.Sum(v => System.Convert.ToDecimal(v, CultureInfo.CurrentCulture));
                case SummaryFunc.Avg:
                    return present.Count == 0 ? null : (object)present.Average(v => System.Convert.ToDecimal(v, CultureInfo.CurrentCulture));
                case SummaryFunc.Min:
                    return present.Count == 0 ? null : present.Aggregate((a, b) => ExpressionEvaluator.CompareValues(a, b) <= 0 ? a : b);
                case SummaryFunc.Max:
                    return present.Count == 0 ? null : present.Aggregate((a, b) => ExpressionEvaluator.CompareValues(a, b) >= 0 ? a : b);
                // Summary functions this switch leaves out, such as Median, Var, StdDev or
                // Percentage, give null in this stub, whereas DevExpress computes them.
                default: return null;
            }
        }

        #endregion

        #region Pages and text layout

        private void NewPage()
        {
            _pages.Add(new List<Slice>());
            _pageRows.Add(new List<int>());
            _used = 0;
        }

        /// <summary>A new page starts with the headers of the open groups that repeat on every page.</summary>
        private void NewPageWithRepeats()
        {
            NewPage();
            foreach (Snap header in _repeat.OrderByDescending(r => r.Key.Level).Select(r => r.Value).Where(h => h != null))
            {
                int lines = Layout(header).Count;
                _pages[_pages.Count - 1].Add(new Slice { Snap = header, Start = 0, Count = lines });
                _used += lines;
            }
        }

        /// <summary>Puts a printed band on the pages; one longer than the free space goes on to the next page(s).</summary>
        private void AddToPages(Snap snap)
        {
            int lines = Layout(snap).Count;
            if (lines == 0 || !_paged)
            {
                _pages[_pages.Count - 1].Add(new Slice { Snap = snap, Start = 0, Count = lines });
                _used += lines;
                return;
            }
            if (_used > 0 && _used + lines > _capacity && lines <= _capacity) NewPageWithRepeats();
            int start = 0;
            while (start < lines)
            {
                if (_used >= _capacity) NewPageWithRepeats();
                int count = Math.Min(lines - start, _capacity - _used);
                _pages[_pages.Count - 1].Add(new Slice { Snap = snap, Start = start, Count = count, Last = start + count >= lines });
                _used += count;
                start += count;
            }
        }

        private List<Page> AssemblePages()
        {
            List<Page> result = new List<Page>();
            DataContext ctx = _report.Context = new DataContext(_rootRows ?? new List<object>());
            try
            {
                HashSet<Snap> pageDone = new HashSet<Snap>();
                int pageCount = _pages.Count;
                Scope whole = new Scope { GroupRows = Enumerable.Range(0, ctx.Rows.Count).ToList(), GroupKey = ctx };
                for (int p = 0; p < pageCount; p++)
                {
                    List<int> rows = _pageRows[p];
                    Scope pageScope = new Scope { GroupRows = whole.GroupRows };
                    List<int> savedRows = _pageRows[_pageRows.Count - 1];
                    _pageRows[_pageRows.Count - 1] = rows;
                    ctx.Index = rows.Count > 0 ? rows[0] : -1;
                    Snap top = PrintBand(_report.Bands.Items.OfType<TopMarginBand>().FirstOrDefault(), _report, pageScope);
                    Snap header = PrintBand(_report.Bands.Items.OfType<PageHeaderBand>().FirstOrDefault(), _report, pageScope);
                    ctx.Index = rows.Count > 0 ? rows[rows.Count - 1] : -1;
                    Snap footer = PrintBand(_report.Bands.Items.OfType<PageFooterBand>().FirstOrDefault(), _report, pageScope);
                    Snap bottom = PrintBand(_report.Bands.Items.OfType<BottomMarginBand>().FirstOrDefault(), _report, pageScope);
                    _pageRows[_pageRows.Count - 1] = savedRows;

                    Page page = new Page();
                    // In this stub the watermark text becomes the page's first text line.
                    // DevExpress draws a watermark over or behind the page content instead.
                    if (!string.IsNullOrEmpty(_report.Watermark.Text)) page.Lines.Add(_report.Watermark.Text);
                    foreach (Snap s in new[] { top, header })
                        if (s != null) page.Lines.AddRange(PageLayout(s, p, pageCount));
                    foreach (Slice slice in _pages[p])
                    {
                        List<string> lines = pageDone.Add(slice.Snap) ? PageLayout(slice.Snap, p, pageCount) : Layout(slice.Snap);
                        page.Lines.AddRange(lines.Skip(slice.Start).Take(slice.Last ? int.MaxValue : slice.Count));
                    }
                    foreach (Snap s in new[] { footer, bottom })
                        if (s != null) page.Lines.AddRange(PageLayout(s, p, pageCount));
                    result.Add(page);
                }
            }
            finally
            {
                _report.Context = null;
            }
            return result;
        }

        /// <summary>Raises PrintOnPage and fills page numbers, then lays the band out.</summary>
        private static List<string> PageLayout(Snap snap, int pageIndex, int pageCount)
        {
            Visit(snap, s =>
            {
                if (s.PageNumbered)
                {
                    XRPageInfo info = (XRPageInfo)s.Control;
                    string format = string.IsNullOrEmpty(info.Format) ? (info.PageInfo == PageInfo.NumberOfTotal ? "{0} / {1}" : "{0}") : info.Format;
                    s.Text = string.Format(CultureInfo.CurrentCulture, format, pageIndex + 1, pageCount);
                }
                if (s.Control.HasPrintOnPage)
                {
                    string saved = s.Control.Text;
                    s.Control.Text = s.Text;
                    s.Control.RaisePrintOnPage(pageIndex, pageCount);
                    s.Text = s.Control.Text;
                    s.Control.Text = saved;
                }
            });
            return Layout(snap);
        }

        private static void Visit(Snap snap, Action<Snap> action)
        {
            action(snap);
            foreach (Snap child in snap.Children) Visit(child, action);
        }

        private static int Chars(float units) { return Math.Max(1, (int)Math.Round(units / CharUnits)); }

        private static string Align(string text, int width, TextAlignment alignment)
        {
            // A text wider than its column is neither wrapped nor cut here. DevExpress wraps it
            // when WordWrap is on, which is the default for labels, and otherwise clips it to the
            // control.
            if (text.Length >= width) return text;
            string name = alignment.ToString();
            if (name.EndsWith("Right")) return text.PadLeft(width);
            if (name.EndsWith("Center")) return text.PadLeft((width + text.Length) / 2).PadRight(width);
            return text.PadRight(width);
        }

        private static List<string> TextLines(Snap snap, int width)
        {
            if (string.IsNullOrEmpty(snap.Text)) return new List<string>();
            return snap.Text.Replace("\r\n", "\n").Split('\n').Select(l => Align(l, width, snap.Control.TextAlignment)).ToList();
        }

        /// <summary>A printed control as text lines: tables row by row with cells side by side, other controls by position.</summary>
        internal static List<string> Layout(Snap snap)
        {
            XRControl c = snap.Control;
            if (snap.Block != null) return snap.Block;
            // A line control prints as a row of dashes as wide as the control, where DevExpress
            // draws a graphic line.
            if (c is XRLine) return new List<string> { new string('-', Chars(c.WidthF)) };
            if (c is XRTable table) return snap.Children.SelectMany(row => RowLines(table, row)).ToList();
            List<string> lines = TextLines(snap, Chars(c.WidthF));
            lines.AddRange(Arrange(snap.Children));
            return lines;
        }

        private static List<string> RowLines(XRTable table, Snap row)
        {
            List<XRControl> cells = row.Control.Controls.Items.ToList();
            float fixedWidth = cells.Where(x => x.WidthF > 0).Sum(x => x.WidthF);
            int free = cells.Count(x => x.WidthF <= 0);
            List<List<string>> blocks = row.Children.Select(cell =>
            {
                float w = cell.Control.WidthF > 0 ? cell.Control.WidthF : Math.Max(0, table.WidthF - fixedWidth) / Math.Max(1, free);
                int width = Chars(w);
                List<string> l = TextLines(cell, width);
                l.AddRange(Arrange(cell.Children));
                if (l.Count == 0) l.Add(new string(' ', width));
                return l.Select(x => x.PadRight(width)).ToList();
            }).ToList();
            int height = blocks.Count == 0 ? 0 : blocks.Max(b => b.Count);
            List<string> lines = new List<string>();
            for (int i = 0; i < height; i++)
                lines.Add(string.Join(" | ", blocks.Select(b => i < b.Count ? b[i] : new string(' ', b[0].Length))).TrimEnd());
            return lines;
        }

        /// <summary>Children on the same top side by side at their left positions, rows top to bottom.</summary>
        private static List<string> Arrange(List<Snap> children)
        {
            List<string> lines = new List<string>();
            foreach (var row in children.GroupBy(s => (int)Math.Round(s.Control.TopF)).OrderBy(g => g.Key))
            {
                List<string> rowLines = new List<string>();
                foreach (Snap s in row.OrderBy(x => x.Control.LeftF))
                {
                    List<string> block = Layout(s);
                    int column = (int)Math.Round(s.Control.LeftF / CharUnits);
                    for (int i = 0; i < block.Count; i++)
                    {
                        if (rowLines.Count <= i) rowLines.Add(string.Empty);
                        string left = rowLines[i];
                        rowLines[i] = (left.Length < column ? left.PadRight(column) : left.Length > 0 ? left + " " : left) + block[i];
                    }
                }
                lines.AddRange(rowLines.Select(l => l.TrimEnd()));
            }
            return lines;
        }

        #endregion
    }
}
