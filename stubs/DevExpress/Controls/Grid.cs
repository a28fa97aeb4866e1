// Stand-in for the DevExpress grid (no registry serves DevExpress): GridControl hosts a DataGridView and
// shows its DataSource rows with the columns its GridView declares (all public properties when none are
// declared). Row handles are the indexes of the shown (filtered, sorted) rows. No grouping.
// Only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum ColumnSortOrder { None, Ascending, Descending }

    /// <summary>The rows of a view by their index in its data source, hidden ones included.</summary>
    public class BaseGridController
    {
        readonly ColumnView view;
        internal BaseGridController(ColumnView view) { this.view = view; }
        public object GetListSourceRow(int listSourceRow) => listSourceRow >= 0 && listSourceRow < view.source.Count ? view.source[listSourceRow] : null;
    }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public class ViewCollection : List<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (var v in views) if (!Contains(v)) Add(v); }
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly DataGridView Grid;
        object dataSource;
        BaseView mainView;

        public GridControl()
        {
            // The hosted grid is read-only, so no cell is ever edited in place, unlike DevExpress,
            // where a column whose OptionsColumn allows editing opens its repository editor inside
            // the cell.
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
                BackgroundColor = SystemColors.Window, AutoGenerateColumns = false,
            };
            Grid.Click += (s, e) => { OnClick(e); (mainView as ColumnView)?.RaiseClick(); };
            Grid.DoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(Grid);
            var infos = new InfoCollection();
            RegisterAvailableViewsCore(infos);
            AvailableViews = infos;
        }

        internal InfoCollection AvailableViews { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public object MenuManager { get; set; }
        public event EventHandler DataSourceChanged;

        public BaseView MainView
        {
            get { return mainView ?? (MainView = CreateDefaultView()); }
            set
            {
                if (mainView == value) return;
                mainView = value;
                if (value != null) { value.GridControl = this; if (!ViewCollection.Contains(value)) ViewCollection.Add(value); value.Attach(); }
            }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is IBindingList old) old.ListChanged -= SourceListChanged;
                dataSource = value;
                if (dataSource is IBindingList bl) bl.ListChanged += SourceListChanged;
                DataSourceChanged?.Invoke(this, EventArgs.Empty);
                MainView.OnDataSourceChanged();
            }
        }

        void SourceListChanged(object sender, ListChangedEventArgs e) { if (IsHandleCreated) BeginInvoke((Action)(() => mainView?.RefreshData())); else mainView?.RefreshData(); }

        protected virtual BaseView CreateDefaultView() => CreateView("GridView");

        public BaseView CreateView(string name)
        {
            var info = AvailableViews.FirstOrDefault(i => i.ViewName == name);
            return info != null ? info.CreateView(this) : new GridView(this);
        }

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection) { collection.Add(new GridInfoRegistrator()); }

        public void BeginInit() { }
        public void EndInit() { MainView.Attach(); }
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    public class GridInfoRegistrator
    {
        public virtual string ViewName => "GridView";
        public virtual BaseView CreateView(GridControl grid) => new GridView(grid);
    }

    public class BandedGridInfoRegistrator : GridInfoRegistrator
    {
        public override string ViewName => "BandedGridView";
        public override BaseView CreateView(GridControl grid) => new DevExpress.XtraGrid.Views.BandedGrid.BandedGridView(grid);
    }

    public class InfoCollection : List<GridInfoRegistrator> { }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// Only AllowSort is read in this stub, and only when a header is clicked. AllowEdit,
    /// FixedWidth and ReadOnly are stored but change nothing, unlike DevExpress, which honours them
    /// for editing and resizing.
    /// </summary>
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
        public bool FixedWidth { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class GridColumn : Component
    {
        int visibleIndex = -1;
        bool visible;

        public string Name { get; set; }
        public string FieldName { get; set; } = "";
        string caption = "";
        public string Caption { get { return caption; } set { caption = value; View?.ColumnsChanged(); } }
        public int Width { get; set; } = 75;
        /// <summary>
        /// MinWidth, MaxWidth, GroupIndex and ShowButtonMode are stored but never read here, unlike
        /// DevExpress, which limits column resizing by the width bounds, groups by GroupIndex and
        /// shows editor buttons by ShowButtonMode.
        /// </summary>
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public int GroupIndex { get; set; } = -1;
        public RepositoryItem ColumnEdit { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public ColumnView View { get; internal set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (value && visibleIndex < 0) visibleIndex = View?.Columns.Count(c => c.visibleIndex >= 0) ?? 0; if (!value) visibleIndex = -1; }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value; visible = value >= 0; }
        }

        internal string GetCaption() => Caption ?? FieldName;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }

        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }

        protected override void InsertItem(int index, GridColumn item) { item.View = view; base.InsertItem(index, item); view.ColumnsChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); view.ColumnsChanged(); }
        protected override void ClearItems() { base.ClearItems(); view.ColumnsChanged(); }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    public class GridColumnSortInfoCollection : List<GridColumnSortInfo>
    {
        internal Action Changed;
        public void AddRange(GridColumnSortInfo[] infos) { base.AddRange(infos); Changed?.Invoke(); }
        public new void Clear() { base.Clear(); Changed?.Invoke(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(GridCellInfo cell, GridColumn column, int rowHandle) { Cell = cell; Column = column; RowHandle = rowHandle; }
        public GridCellInfo Cell { get; }
        public GridColumn Column { get; }
        public int RowHandle { get; }
    }

    public class RowObjectCustomDrawEventArgs : EventArgs
    {
        public RowObjectCustomDrawEventArgs(object info, int rowHandle) { Info = info; RowHandle = rowHandle; }
        public object Info { get; }
        public int RowHandle { get; }
    }

    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(Graphics graphics, Rectangle bounds) { Graphics = graphics; Bounds = bounds; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public bool Handled { get; set; }
    }

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(GridColumn column, object row1, object row2) { Column = column; RowObject1 = row1; RowObject2 = row2; }
        public GridColumn Column { get; }
        public object RowObject1 { get; }
        public object RowObject2 { get; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRowIndex, object value, string displayText) { Column = column; ListSourceRowIndex = listSourceRowIndex; Value = value; DisplayText = displayText; }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; Visible = true; }
        public int ListSourceRow { get; }
        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }

    public class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        public object DataSource => GridControl?.DataSource;
        public event EventHandler DataSourceChanged;

        public virtual int DataRowCount => 0;
        public virtual void RefreshData() { }
        internal virtual void Attach() { }
        internal virtual void OnDataSourceChanged() { RefreshData(); DataSourceChanged?.Invoke(this, EventArgs.Empty); }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class OptionsFind
    {
        /// <summary>
        /// No find panel is drawn, so ShowFindButton changes nothing in this stub. Searching
        /// happens only through FindFilterText.
        /// </summary>
        public bool ShowFindButton { get; set; } = true;
    }

    /// <summary>A view of rows and columns drawn by the grid control's DataGridView.</summary>
    public class ColumnView : BaseView
    {
        internal readonly List<object> shown = new List<object>();
        internal List<object> source = new List<object>();
        int updateCount, prevFocused = int.MinValue;
        string findFilterText = "";
        bool filling;

        public ColumnView() { Columns = new GridColumnCollection(this); SortInfo.Changed = () => RefreshData(); }
        public ColumnView(GridControl grid) : this() { GridControl = grid; }

        public GridColumnCollection Columns { get; }
        public GridColumnSortInfoCollection SortInfo { get; } = new GridColumnSortInfoCollection();
        public OptionsFind OptionsFind { get; } = new OptionsFind();
        public GridColumn FocusedColumn { get; set; }
        public BaseEdit ActiveEditor { get; internal set; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event RowFilterEventHandler CustomRowFilter;
        public event EventHandler RowCountChanged;
        public event EventHandler ShownEditor;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler Click;

        internal DataGridView Grid => GridControl?.Grid;

        public string FindFilterText { get { return findFilterText; } set { findFilterText = value ?? ""; RefreshData(); ColumnFilterChanged?.Invoke(this, EventArgs.Empty); } }

        public int RowCount => shown.Count;
        public override int DataRowCount => shown.Count;

        public int FocusedRowHandle
        {
            get { return Grid?.CurrentRow?.Index ?? (shown.Count > 0 ? 0 : int.MinValue); }
            set
            {
                if (Grid == null || value < 0 || value >= Grid.Rows.Count) return;
                var col = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible);
                if (col != null) Grid.CurrentCell = Grid.Rows[value].Cells[col.Index];
                Grid.ClearSelection();
                Grid.Rows[value].Selected = true;
            }
        }

        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < shown.Count ? shown[rowHandle] : null;
        public object GetFocusedRow() => GetRow(FocusedRowHandle);
        public int GetRowHandle(int listSourceIndex) => listSourceIndex >= 0 && listSourceIndex < source.Count ? shown.IndexOf(source[listSourceIndex]) : int.MinValue;
        public int GetVisibleRowHandle(int rowVisibleIndex) => rowVisibleIndex;
        public BaseGridController DataController => new BaseGridController(this);
        public object GetListSourceRowCellValue(int listSourceRow, string fieldName) => listSourceRow >= 0 && listSourceRow < source.Count ? GetValue(source[listSourceRow], fieldName) : null;
        public void MoveFirst() { FocusedRowHandle = 0; }

        public virtual int[] GetSelectedRows() => Grid == null ? new int[0] : Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
        public int SelectedRowsCount => GetSelectedRows().Length;

        public virtual GridViewInfo GetViewInfo() => new GridViewInfo(this);

        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; RefreshData(); } }

        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
        internal void ColumnsChanged() { if (updateCount == 0 && Grid != null) RefreshData(); }

        internal static object GetValue(object row, string fieldName)
        {
            if (row == null || string.IsNullOrEmpty(fieldName)) return null;
            var p = TypeDescriptor.GetProperties(row)[fieldName];
            if (p != null) return p.GetValue(row);
            // a path such as "Raport.Nazwa" reads the property of the property
            foreach (var part in fieldName.Split('.'))
                row = row == null ? null : TypeDescriptor.GetProperties(row)[part]?.GetValue(row);
            return row;
        }

        /// <summary>The columns shown: the declared visible ones, or every property of the rows when none is declared.</summary>
        internal IEnumerable<GridColumn> ShownColumns()
        {
            if (Columns.Count > 0) return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            var first = source.FirstOrDefault();
            if (first == null) return Enumerable.Empty<GridColumn>();
            return TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>().Select(p => new GridColumn { FieldName = p.Name, Name = "col" + p.Name, Caption = p.DisplayName, View = this }).ToList();
        }

        internal override void Attach()
        {
            if (Grid == null) return;
            Grid.CurrentCellChanged -= GridCurrentCellChanged;
            Grid.CurrentCellChanged += GridCurrentCellChanged;
            Grid.CellFormatting -= GridCellFormatting;
            Grid.CellFormatting += GridCellFormatting;
            Grid.ColumnHeaderMouseClick -= GridHeaderClick;
            Grid.ColumnHeaderMouseClick += GridHeaderClick;
            Grid.CellContentClick -= GridCellContentClick;
            Grid.CellContentClick += GridCellContentClick;
            AttachView();
            RefreshData();
        }

        internal virtual void AttachView() { }

        public override void RefreshData()
        {
            if (Grid == null || updateCount > 0) return;
            object ds = GridControl.DataSource;
            if (ds is IListSource ls) ds = ls.GetList();
            source = ds is IEnumerable e ? e.Cast<object>().ToList() : new List<object>();

            var rows = new List<object>();
            for (int i = 0; i < source.Count; i++)
            {
                var fe = new RowFilterEventArgs(i);
                if (CustomRowFilter != null) { CustomRowFilter(this, fe); if (fe.Handled && !fe.Visible) continue; if (fe.Handled) { rows.Add(source[i]); continue; } }
                if (findFilterText.Length > 0 && !ShownColumns().Any(c => (Convert.ToString(GetValue(source[i], c.FieldName)) ?? "").IndexOf(findFilterText, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
                rows.Add(source[i]);
            }
            var sorts = SortInfo.Count > 0 ? SortInfo.ToList() : Columns.Where(c => c.SortOrder != ColumnSortOrder.None).Select(c => new GridColumnSortInfo(c, c.SortOrder)).ToList();
            if (sorts.Count > 0) rows = MergeSort(rows, sorts);

            int oldCount = shown.Count;
            shown.Clear();
            shown.AddRange(rows);
            Fill();
            if (oldCount != shown.Count) RowCountChanged?.Invoke(this, EventArgs.Empty);
        }

        List<object> MergeSort(List<object> rows, List<GridColumnSortInfo> sorts)
        {
            Comparison<object> cmp = (a, b) =>
            {
                foreach (var s in sorts)
                {
                    int r;
                    var ce = new CustomColumnSortEventArgs(s.Column, a, b);
                    if (s.Column.SortMode == ColumnSortMode.Custom && CustomColumnSort != null) CustomColumnSort(this, ce);
                    if (ce.Handled) r = ce.Result;
                    else r = Comparer.Default.Compare(Normalize(GetValue(a, s.Column.FieldName)), Normalize(GetValue(b, s.Column.FieldName)));
                    if (r != 0) return s.SortOrder == ColumnSortOrder.Descending ? -r : r;
                }
                return 0;
            };
            // OrderBy is stable, so equal rows keep their source order.
            return rows.OrderBy(r => r, Comparer<object>.Create(cmp)).ToList();
        }

        static object Normalize(object v) => v == DBNull.Value ? null : v;

        void Fill()
        {
            var grid = Grid;
            filling = true;
            try
            {
                grid.Rows.Clear();
                grid.Columns.Clear();
                foreach (var c in ShownColumns())
                {
                    DataGridViewColumn gc;
                    var edit = c.ColumnEdit;
                    if (edit is RepositoryItemCheckEdit) gc = new DataGridViewCheckBoxColumn();
                    else if (edit is RepositoryItemButtonEdit be && (be.TextEditStyle == DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor
                        || be.TextEditStyle == DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor && string.IsNullOrEmpty(c.FieldName)))
                        gc = new DataGridViewButtonColumn { UseColumnTextForButtonValue = true, Text = be.Buttons.FirstOrDefault()?.Caption ?? "..." };
                    else gc = new DataGridViewTextBoxColumn();
                    gc.Name = c.Name ?? c.FieldName;
                    gc.HeaderText = c.GetCaption();
                    gc.Width = Math.Max(c.Width, 5);
                    gc.Tag = c;
                    gc.SortMode = DataGridViewColumnSortMode.Programmatic;
                    gc.DefaultCellStyle.Alignment = Align(c.AppearanceCell.TextOptions.HAlignment);
                    gc.HeaderCell.Style.Alignment = Align(c.AppearanceHeader.TextOptions.HAlignment);
                    grid.Columns.Add(gc);
                }
                ApplyOptions(grid);
                if (grid.Columns.Count == 0) return;
                foreach (var row in shown)
                    grid.Rows.Add(grid.Columns.Cast<DataGridViewColumn>().Select(gc => gc.Tag is GridColumn col ? GetValue(row, col.FieldName) : CellOfExtraColumn(row)).ToArray());
                grid.ClearSelection();
                if (grid.Rows.Count > 0 && grid.CurrentRow != null) grid.CurrentRow.Selected = true;
            }
            finally { filling = false; }
            GridCurrentCellChanged(grid, EventArgs.Empty);
        }

        internal virtual void ApplyOptions(DataGridView grid) { }
        internal virtual object CellOfExtraColumn(object row) => null;

        static DataGridViewContentAlignment Align(HorzAlignment a) =>
            a == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : a == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleLeft;

        void GridCurrentCellChanged(object sender, EventArgs e)
        {
            if (filling) return;
            int now = FocusedRowHandle;
            if (Grid?.CurrentCell != null) FocusedColumn = Grid.Columns[Grid.CurrentCell.ColumnIndex].Tag as GridColumn;
            if (now == prevFocused) return;
            var args = new FocusedRowChangedEventArgs(prevFocused, now);
            prevFocused = now;
            FocusedRowChanged?.Invoke(this, args);
        }

        void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= shown.Count) return;
            var c = Grid.Columns[e.ColumnIndex].Tag as GridColumn;
            if (c == null || Grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn || Grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn) return;
            string text = e.Value == null || e.Value == DBNull.Value ? "" : c.DisplayFormat.Format(e.Value);
            if (CustomColumnDisplayText != null)
            {
                var args = new CustomColumnDisplayTextEventArgs(c, source.IndexOf(shown[e.RowIndex]), e.Value, text);
                CustomColumnDisplayText(this, args);
                text = args.DisplayText;
            }
            e.Value = text;
            e.FormattingApplied = true;
        }

        void GridHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var c = Grid.Columns[e.ColumnIndex].Tag as GridColumn;
            if (c == null || c.OptionsColumn.AllowSort == DefaultBoolean.False || !Columns.Contains(c)) return;
            var order = c.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            foreach (var other in Columns) other.SortOrder = ColumnSortOrder.None;
            SortInfo.Clear();
            c.SortOrder = order;
            RefreshData();
        }

        /// <summary>A click on a button cell opens the column's button editor (ActiveEditor) and presses its first button.</summary>
        void GridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || !(Grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn)) return;
            var c = (GridColumn)Grid.Columns[e.ColumnIndex].Tag;
            var item = (RepositoryItemButtonEdit)c.ColumnEdit;
            FocusedColumn = c;
            var editor = new ButtonEdit();
            editor.Properties.Buttons.Clear();
            foreach (var b in item.Buttons)
                editor.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(b.Kind) { Caption = b.Caption, Image = b.Image, Tag = b.Tag, Enabled = b.Enabled, Visible = b.Visible });
            editor.EditValue = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            ActiveEditor = editor;
            ShownEditor?.Invoke(this, EventArgs.Empty);
            // Only the first button of the column editor is pressed, wherever in the cell the
            // click lands, unlike DevExpress, which raises ButtonClick for the button under the
            // mouse.
            var button = editor.Properties.Buttons.FirstOrDefault();
            if (button != null && button.Enabled) item.RaiseButtonClickFromGrid(editor, new DevExpress.XtraEditors.Controls.ButtonPressedEventArgs(button));
            ActiveEditor = null;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum GridMenuType { User, Column, Group, Row, Summary, Footer, AutoFilter }
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class GridViewMenu
    {
        public List<DevExpress.Utils.Menu.DXMenuItem> Items { get; } = new List<DevExpress.Utils.Menu.DXMenuItem>();
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, GridViewMenu menu, Point point) { MenuType = menuType; Menu = menu; Point = point; }
        public GridMenuType MenuType { get; }
        public GridViewMenu Menu { get; }
        public Point Point { get; }
    }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject GroupRow { get; } = new AppearanceObject();
    }

    /// <summary>
    /// Of these options only ShowColumnHeaders takes effect, through ApplyOptions. The group panel,
    /// indicator, detail buttons, filter panel and vertical line settings are stored but draw
    /// nothing here, unlike DevExpress.
    /// </summary>
    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowDetailButtons { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
    }

    public class GridOptionsSelection
    {
        bool multiSelect;
        GridMultiSelectMode multiSelectMode;
        internal Action Changed;
        public bool MultiSelect { get { return multiSelect; } set { multiSelect = value; Changed?.Invoke(); } }
        public GridMultiSelectMode MultiSelectMode { get { return multiSelectMode; } set { multiSelectMode = value; Changed?.Invoke(); } }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public int CheckBoxSelectorColumnWidth { get; set; }
        public bool ResetSelectionClickOutsideCheckboxSelector { get; set; }
        public bool UseIndicatorForSelection { get; set; }
    }

    /// <summary>
    /// These behaviour options are stored but never read in this stub, and the hosted grid never
    /// lets users add or delete rows.
    /// </summary>
    public class GridOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public DefaultBoolean AllowFixedGroups { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool AllowZoomDetail { get; set; } = true;
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridView : ColumnView
    {
        public GridView() { }
        public GridView(GridControl grid) : base(grid) { }

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public int ColumnPanelRowHeight { get; set; }
        public int GroupCount { get; set; }

        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event CustomDrawEventHandler CustomDrawEmptyForeground;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event EventHandler EndGrouping;

        readonly HashSet<object> ticked = new HashSet<object>();
        const string SelectorName = "__selector";

        bool CheckBoxSelect => OptionsSelection.MultiSelect && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect;

        /// <summary>In check-box selection the selected rows are the ticked ones.</summary>
        public override int[] GetSelectedRows()
        {
            if (!CheckBoxSelect) return base.GetSelectedRows();
            return Enumerable.Range(0, shown.Count).Where(i => ticked.Contains(shown[i])).ToArray();
        }

        internal override object CellOfExtraColumn(object row) => ticked.Contains(row);

        /// <summary>
        /// No row is ever a group row in this stub, so IsGroupRow is always false, GetGroupRowValue
        /// is always null and ExpandAllGroups does nothing. In DevExpress, grouped views have group
        /// rows with negative handles.
        /// </summary>
        public bool IsGroupRow(int rowHandle) => false;
        public object GetGroupRowValue(int rowHandle, GridColumn column) => null;
        public void ExpandAllGroups() { }
        /// <summary>
        /// ShowLoadingPanel and HideLoadingPanel have empty bodies in this stub, unlike DevExpress,
        /// which shows and hides a loading indicator over the view.
        /// </summary>
        public void ShowLoadingPanel() { }
        public void HideLoadingPanel() { }

        public GridHitInfo CalcHitInfo(Point point)
        {
            var hit = Grid?.HitTest(point.X, point.Y);
            bool inRow = hit != null && hit.RowIndex >= 0;
            return new GridHitInfo { InRow = inRow, RowHandle = inRow ? hit.RowIndex : int.MinValue };
        }

        internal override void AttachView()
        {
            Grid.CellPainting -= GridCellPainting;
            Grid.CellPainting += GridCellPainting;
            Grid.Paint -= GridPaint;
            Grid.Paint += GridPaint;
            Grid.CellMouseClick -= GridCellMouseClick;
            Grid.CellMouseClick += GridCellMouseClick;
            Grid.CellContentClick -= GridSelectorClick;
            Grid.CellContentClick += GridSelectorClick;
            OptionsSelection.Changed = RefreshData;
            // EndGrouping is raised each time the view attaches, not after the grouping changes as
            // in DevExpress, where grouping actually happens.
            EndGrouping?.Invoke(this, EventArgs.Empty);
        }

        internal override void ApplyOptions(DataGridView grid)
        {
            if (CheckBoxSelect)
                grid.Columns.Insert(0, new DataGridViewCheckBoxColumn { Name = SelectorName, HeaderText = "", Width = Math.Max(OptionsSelection.CheckBoxSelectorColumnWidth, 20) });
            else ticked.Clear();
            grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            if (Appearance.Row.Options.UseFont) grid.DefaultCellStyle.Font = Appearance.Row.Font;
        }

        void GridCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var c = Grid.Columns[e.ColumnIndex].Tag as GridColumn;
            if (c == null) return;
            var info = new GridCellInfo { ViewInfo = c.ColumnEdit is RepositoryItemButtonEdit ? new DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo() : null };
            // The handler gets a cell info with no Graphics or bounds, and the DataGridView still
            // paints the cell itself, unlike DevExpress, where the handler can draw the cell. The
            // only effect read back is a disabled first right button, which greys the cell text.
            CustomDrawCell(this, new RowCellCustomDrawEventArgs(info, c, e.RowIndex));
            var buttons = (info.ViewInfo as DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo)?.RightButtons;
            if (buttons != null && buttons.Count > 0 && buttons[0].State == DevExpress.Utils.Drawing.ObjectState.Disabled) e.CellStyle.ForeColor = SystemColors.GrayText;
        }

        void GridSelectorClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= shown.Count || Grid.Columns[e.ColumnIndex].Name != SelectorName) return;
            var row = shown[e.RowIndex];
            if (!ticked.Remove(row)) ticked.Add(row);
            Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = ticked.Contains(row);
        }

        void GridPaint(object sender, PaintEventArgs e)
        {
            if (CustomDrawEmptyForeground == null || shown.Count > 0) return;
            int top = Grid.ColumnHeadersVisible ? Grid.ColumnHeadersHeight : 0;
            CustomDrawEmptyForeground(this, new CustomDrawEventArgs(e.Graphics, new Rectangle(0, top, Grid.Width, Grid.Height - top)));
        }

        void GridCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || PopupMenuShowing == null) return;
            var menuType = e.RowIndex < 0 ? GridMenuType.Column : GridMenuType.Row;
            var cell = Grid.GetCellDisplayRectangle(Math.Max(e.ColumnIndex, 0), e.RowIndex, false);
            // A new, empty menu is passed each time and is never displayed, so items a handler
            // adds never appear, unlike DevExpress, which shows the menu with its items after the
            // event. The event is raised only for right clicks on cells or column headers.
            PopupMenuShowing(this, new PopupMenuShowingEventArgs(menuType, new GridViewMenu(), new Point(cell.X + e.X, cell.Y + e.Y)));
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public bool InRow { get; set; }
        public int RowHandle { get; set; }
    }

    public class GridCellInfo
    {
        public object ViewInfo { get; set; }
    }

    public class GridGroupRowInfo
    {
        public GridColumn Column { get; set; }
        public string GroupText { get; set; }
    }

    public class GridViewInfo
    {
        readonly ColumnView view;
        internal GridViewInfo(ColumnView view) { this.view = view; }
        /// <summary>
        /// The graphics, rowHandle, min and level arguments are ignored here: every row reports the
        /// template height, or 22 without a grid. DevExpress measures the given row instead.
        /// </summary>
        public int CalcRowHeight(Graphics graphics, int rowHandle, int min, int level) => view.Grid?.RowTemplate.Height ?? 22;
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandedGridView : GridView
    {
        public BandedGridView() { }
        public BandedGridView(GridControl grid) : base(grid) { }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId { MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnGroup, MenuColumnAutoFilter, MenuCustomizationCustomize, MenuColumnBestFit }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public string Caption { get; set; }
        public object Tag { get; set; }
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraGrid.Design
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraGrid.Filter
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraGrid.Repository
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraGrid.Utils
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
namespace DevExpress.XtraEditors.Filtering.Templates
{
    /// <summary>The project imports this namespace but uses nothing from it.</summary>
    public static class NamespaceMarker { }
}
