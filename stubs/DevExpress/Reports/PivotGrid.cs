// Stand-in for the vendor's report library (pivot grid: DevExpress.XtraReports.UI.PivotGrid and
// the DevExpress.XtraPivotGrid enums): XRPivotGrid sums its data fields over the values of its row
// and column fields, with group totals and grand totals, and prints the result as text lines.
// Only the members the project's report code calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;

namespace DevExpress.XtraPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
    public enum PivotSortMode { Default, Value, DisplayText, Custom, None }
    public enum PivotGridValueType { Value, Total, GrandTotal, CustomTotal }
}

namespace DevExpress.XtraPivotGrid.Data { internal class NamespaceMarker { } }

namespace DevExpress.XtraReports.UI.PivotGrid
{
    public class XRPivotGridField
    {
        public XRPivotGridField() { }
        public XRPivotGridField(string fieldName, PivotArea area) { FieldName = fieldName; Area = area; }
        public string FieldName { get; set; }
        public PivotArea Area { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; } = 100;
        public FormatInfo CellFormat { get; } = new FormatInfo();
        public string EmptyCellText { get; set; } = string.Empty;
        public PivotSortMode SortMode { get; set; }
        /// <summary>
        /// ColumnValueLineCount is stored but never read in this stub, so each header value takes
        /// exactly one text cell.
        /// </summary>
        public int ColumnValueLineCount { get; set; } = 1;
        /// <summary>The type of the field's data, known once the grid has read its rows.</summary>
        public Type DataType { get; internal set; } = typeof(object);
    }

    public class XRPivotGridFieldCollection : Collection<XRPivotGridField>
    {
        public void AddRange(XRPivotGridField[] fields) { foreach (XRPivotGridField f in fields) Add(f); }
    }

    public class XRPivotGridOptionsView
    {
        /// <summary>
        /// ShowColumnHeaders, ShowRowHeaders and ShowDataHeaders are stored but never read in this
        /// stub. RenderLines prints no field header area. In DevExpress these options show or hide
        /// the field headers.
        /// </summary>
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowRowHeaders { get; set; } = true;
        public bool ShowDataHeaders { get; set; } = true;
        public bool ShowColumnTotals { get; set; } = true;
        public bool ShowRowTotals { get; set; } = true;
        public bool ShowColumnGrandTotals { get; set; } = true;
        public bool ShowRowGrandTotals { get; set; } = true;
        public bool ShowGrandTotalsForSingleValues { get; set; }
        public void ShowAllTotals()
        {
            ShowColumnTotals = ShowRowTotals = ShowColumnGrandTotals = ShowRowGrandTotals = true;
        }
    }

    /// <summary>
    /// These styles are held for callers but never applied in this stub, unlike DevExpress, which
    /// draws cells with them.
    /// </summary>
    public class XRPivotGridStyles
    {
        public XRControlStyle CellStyle { get; set; }
        public XRControlStyle FieldValueStyle { get; set; }
        public XRControlStyle FieldValueGrandTotalStyle { get; set; }
        public XRControlStyle GrandTotalCellStyle { get; set; }
    }

    /// <summary>
    /// These appearances are held for callers but never applied in this stub; RenderLines uses none
    /// of them.
    /// </summary>
    public class XRPivotGridAppearances
    {
        public AppearanceObject Cell { get; } = new AppearanceObject();
        public AppearanceObject FieldHeader { get; } = new AppearanceObject();
        public AppearanceObject FieldValue { get; } = new AppearanceObject();
    }

    public class PivotCellDisplayTextEventArgs : EventArgs
    {
        public XRPivotGridField DataField { get; internal set; }
        public object Value { get; internal set; }
        public string DisplayText { get; set; }
    }

    public class PivotFieldDisplayTextEventArgs : EventArgs
    {
        public XRPivotGridField Field { get; internal set; }
        public object Value { get; internal set; }
        public PivotGridValueType ValueType { get; internal set; }
        public string DisplayText { get; set; }
    }

    public class PivotGridCustomFieldSortEventArgs : EventArgs
    {
        private readonly IList<object> _rows;
        private readonly Func<object, string, object> _value;
        internal PivotGridCustomFieldSortEventArgs(IList<object> rows, Func<object, string, object> value) { _rows = rows; _value = value; }
        public XRPivotGridField Field { get; internal set; }
        public int ListSourceRowIndex1 { get; internal set; }
        public int ListSourceRowIndex2 { get; internal set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
        public object GetListSourceColumnValue(int rowIndex, string fieldName) { return _value(_rows[rowIndex], fieldName); }
    }
}

namespace DevExpress.XtraReports.UI
{
    using DevExpress.XtraReports.UI.PivotGrid;

    /// <summary>Sums the data fields over row-field values × column-field values.</summary>
    public class XRPivotGrid : XRControl
    {
        /// <summary>One row or column header: the values of the first Depth fields, or a grand total.</summary>
        private class Header
        {
            public object[] Values;
            public int Depth;
            public PivotGridValueType Type;
            public bool Matches(object[] key)
            {
                for (int i = 0; i < Depth; i++)
                    if (ExpressionEvaluator.CompareValues(Values[i], key[i]) != 0) return false;
                return true;
            }
        }

        public object DataSource { get; set; }
        public string DataMember { get; set; } = string.Empty;
        public XRPivotGridFieldCollection Fields { get; } = new XRPivotGridFieldCollection();
        public XRPivotGridOptionsView OptionsView { get; } = new XRPivotGridOptionsView();
        public XRPivotGridStyles Styles { get; } = new XRPivotGridStyles();
        public XRPivotGridAppearances Appearance { get; } = new XRPivotGridAppearances();
        public event EventHandler<PivotCellDisplayTextEventArgs> CustomCellDisplayText;
        public event EventHandler<PivotGridCustomFieldSortEventArgs> CustomFieldSort;
        public event EventHandler<PivotFieldDisplayTextEventArgs> FieldValueDisplayText;

        private static object ValueOf(object row, string field)
        {
            if (row is DataRowView view) return view.Row.Table.Columns.Contains(field) ? view[field] : null;
            var pd = System.ComponentModel.TypeDescriptor.GetProperties(row).Find(field, true);
            return pd?.GetValue(row);
        }

        /// <summary>
        /// This stub prints the pivot as plain text lines, with cells joined by " | " and padded to
        /// a width. Row headers are left-aligned and data cells right-aligned. DevExpress instead
        /// draws the grid as cells in the report document.
        /// </summary>
        internal List<string> RenderLines(XtraReportBase report)
        {
            object source = DataSource ?? report?.DataSource;
            List<object> rows = source == null ? new List<object>() : DocumentBuilder.ListRows(source, DataMember ?? string.Empty);
            List<XRPivotGridField> rowFields = Fields.Where(f => f.Area == PivotArea.RowArea).ToList();
            List<XRPivotGridField> colFields = Fields.Where(f => f.Area == PivotArea.ColumnArea).ToList();
            List<XRPivotGridField> dataFields = Fields.Where(f => f.Area == PivotArea.DataArea).ToList();
            foreach (XRPivotGridField f in Fields)
            {
                DataRowView first = rows.FirstOrDefault() as DataRowView;
                if (first != null && first.Row.Table.Columns.Contains(f.FieldName))
                    f.DataType = first.Row.Table.Columns[f.FieldName].DataType;
                else
                    f.DataType = rows.Select(r => ValueOf(r, f.FieldName)).FirstOrDefault(v => v != null && v != DBNull.Value)?.GetType() ?? typeof(object);
            }

            List<object[]> rowKeys = rows.Select(r => rowFields.Select(f => ValueOf(r, f.FieldName)).ToArray()).ToList();
            List<object[]> colKeys = rows.Select(r => colFields.Select(f => ValueOf(r, f.FieldName)).ToArray()).ToList();
            List<Header> rowHeaders = Headers(rows, rowFields, rowKeys, OptionsView.ShowRowTotals, OptionsView.ShowRowGrandTotals);
            List<Header> colHeaders = Headers(rows, colFields, colKeys, OptionsView.ShowColumnTotals, OptionsView.ShowColumnGrandTotals);

            // the table of texts: header rows, then one row per row header
            List<string[]> table = new List<string[]>();
            int lead = Math.Max(1, rowFields.Count);
            int dataCount = Math.Max(1, dataFields.Count);
            for (int level = 0; level < colFields.Count || (level == 0 && colFields.Count == 0 && dataFields.Count > 1); level++)
            {
                string[] line = new string[lead + colHeaders.Count * dataCount];
                for (int c = 0; c < colHeaders.Count; c++)
                    line[lead + c * dataCount] = colFields.Count == 0 ? string.Empty : HeaderText(colHeaders[c], colFields, level);
                table.Add(line);
            }
            if (dataFields.Count > 1)
            {
                string[] line = new string[lead + colHeaders.Count * dataCount];
                for (int c = 0; c < colHeaders.Count; c++)
                    for (int d = 0; d < dataFields.Count; d++)
                        line[lead + c * dataCount + d] = dataFields[d].Caption ?? dataFields[d].FieldName;
                table.Add(line);
            }
            int headerLines = table.Count;
            foreach (Header rh in rowHeaders)
            {
                string[] line = new string[lead + colHeaders.Count * dataCount];
                for (int level = 0; level < rowFields.Count; level++)
                    line[level] = HeaderText(rh, rowFields, level);
                if (rowFields.Count == 0) line[0] = HeaderText(rh, rowFields, 0);
                for (int c = 0; c < colHeaders.Count; c++)
                {
                    List<int> hits = Enumerable.Range(0, rows.Count).Where(i => rh.Matches(rowKeys[i]) && colHeaders[c].Matches(colKeys[i])).ToList();
                    for (int d = 0; d < dataFields.Count; d++)
                        line[lead + c * dataCount + d] = CellText(dataFields[d], rows, hits);
                }
                table.Add(line);
            }

            int columns = lead + colHeaders.Count * dataCount;
            int[] widths = new int[columns];
            for (int c = 0; c < columns; c++)
            {
                XRPivotGridField field = c < lead ? rowFields.ElementAtOrDefault(c) : dataFields.ElementAtOrDefault((c - lead) % dataCount);
                widths[c] = Math.Max(field == null ? 1 : (int)Math.Round(field.Width / DocumentBuilder.CharUnits), table.Max(l => (l[c] ?? string.Empty).Length));
            }
            return table.Select((l, i) => string.Join(" | ", l.Select((t, c) =>
                c < lead || i < headerLines ? (t ?? string.Empty).PadRight(widths[c]) : (t ?? string.Empty).PadLeft(widths[c]))).TrimEnd()).ToList();
        }

        /// <summary>Headers in order: each value path, with a total after each group (when asked) and the grand total last.</summary>
        private List<Header> Headers(List<object> rows, List<XRPivotGridField> fields, List<object[]> keys, bool totals, bool grandTotal)
        {
            List<Header> result = new List<Header>();
            if (fields.Count > 0) AddLevel(result, rows, fields, keys, Enumerable.Range(0, rows.Count).ToList(), 0, totals);
            int leaves = result.Count(h => h.Type == PivotGridValueType.Value);
            if (fields.Count == 0 || grandTotal && (leaves > 1 || OptionsView.ShowGrandTotalsForSingleValues))
                result.Add(new Header { Values = new object[fields.Count], Depth = 0, Type = PivotGridValueType.GrandTotal });
            return result;
        }

        private void AddLevel(List<Header> result, List<object> rows, List<XRPivotGridField> fields, List<object[]> keys, List<int> members, int level, bool totals)
        {
            XRPivotGridField field = fields[level];
            // one representative row per distinct value, in sort order
            List<int> firsts = members.GroupBy(i => keys[i][level], new ValueComparer()).Select(g => g.First()).ToList();
            firsts.Sort((a, b) => CompareValues(rows, field, a, b, keys[a][level], keys[b][level]));
            foreach (int first in firsts)
            {
                List<int> inGroup = members.Where(i => ExpressionEvaluator.CompareValues(keys[i][level], keys[first][level]) == 0).ToList();
                if (level + 1 < fields.Count)
                {
                    AddLevel(result, rows, fields, keys, inGroup, level + 1, totals);
                    if (totals)
                        result.Add(new Header { Values = keys[first], Depth = level + 1, Type = PivotGridValueType.Total });
                }
                else
                    result.Add(new Header { Values = keys[first], Depth = level + 1, Type = PivotGridValueType.Value });
            }
        }

        private int CompareValues(List<object> rows, XRPivotGridField field, int row1, int row2, object v1, object v2)
        {
            if (field.SortMode == PivotSortMode.Custom && CustomFieldSort != null)
            {
                PivotGridCustomFieldSortEventArgs e = new PivotGridCustomFieldSortEventArgs(rows, ValueOf)
                {
                    Field = field,
                    ListSourceRowIndex1 = row1,
                    ListSourceRowIndex2 = row2
                };
                CustomFieldSort(this, e);
                if (e.Handled) return e.Result;
            }
            return ExpressionEvaluator.CompareValues(v1, v2);
        }

        private class ValueComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ExpressionEvaluator.CompareValues(x, y) == 0; }
            public int GetHashCode(object obj) { return obj == null || obj == DBNull.Value ? 0 : Convert.ToString(obj, CultureInfo.InvariantCulture).GetHashCode(); }
        }

        /// <summary>The text of a header at one field level: the value where the header starts, blank elsewhere.</summary>
        private string HeaderText(Header h, List<XRPivotGridField> fields, int level)
        {
            XRPivotGridField field = fields.ElementAtOrDefault(level);
            if (h.Type == PivotGridValueType.GrandTotal)
                return level == 0 ? FieldText(field, null, h.Type, "Grand Total") : string.Empty;
            if (level >= h.Depth) return string.Empty;
            object value = h.Values[level];
            string text = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
            if (h.Type == PivotGridValueType.Total && level == h.Depth - 1)
                return FieldText(field, value, h.Type, text + " Total");
            return FieldText(field, value, PivotGridValueType.Value, text);
        }

        private string FieldText(XRPivotGridField field, object value, PivotGridValueType type, string text)
        {
            if (FieldValueDisplayText == null) return text;
            PivotFieldDisplayTextEventArgs e = new PivotFieldDisplayTextEventArgs { Field = field, Value = value, ValueType = type, DisplayText = text };
            FieldValueDisplayText(this, e);
            return e.DisplayText;
        }

        private string CellText(XRPivotGridField field, List<object> rows, List<int> hits)
        {
            List<object> values = hits.Select(i => ValueOf(rows[i], field.FieldName)).Where(v => v != null && v != DBNull.Value).ToList();
            // Every data field is summed here, and an empty group shows EmptyCellText. The
            // DevExpress XRPivotGridField has a SummaryType (Count, Average, Max and others),
            // which this stub does not offer.
            object sum = values.Count == 0 ? null : (object)values.Sum(v => Convert.ToDecimal(v, CultureInfo.CurrentCulture));
            string text = sum == null ? field.EmptyCellText
                : string.IsNullOrEmpty(field.CellFormat.FormatString) ? Convert.ToString(sum, CultureInfo.CurrentCulture)
                : string.Format(CultureInfo.CurrentCulture, field.CellFormat.FormatString, sum);
            if (CustomCellDisplayText == null) return text;
            PivotCellDisplayTextEventArgs e = new PivotCellDisplayTextEventArgs { DataField = field, Value = sum, DisplayText = text };
            CustomCellDisplayText(this, e);
            return e.DisplayText;
        }
    }
}
