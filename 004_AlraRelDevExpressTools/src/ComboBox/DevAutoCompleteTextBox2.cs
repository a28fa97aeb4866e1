/*
 * A GridLookUpEdit that works as an auto-complete text box. Typing opens a popup grid, and
 * PopupView_CustomRowFilter filters its rows against AutoSearchText, using a case-insensitive
 * prefix match or, with AllowRegExSearch, a case-insensitive contains match. The match is tried on
 * the DisplayMember value and on any MatchStrings array. Each filter pass counts visible rows
 * against MaxEntriesToSuggest and records the widest display text, which UpdateGridSize uses with
 * MaxEntriesShown to size the popup. Clicking a row or pressing Enter stores the focused row and
 * raises SelectionConfirmed. Text edits raise BeforeFilter, except the two text changes that
 * follow a data source swap made while text is present.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Win;
using DevExpress.XtraTab;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid.Columns;
using DevExpress.Skins;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Controls;

namespace AlraRel.DevExpressTools.ComboBox
{
    public class DevAutoCompleteTextBox2 : GridLookUpEdit
    {
        #region Private fields and props

        /// <summary>
        /// Backing fields for HintText, ShowHintText and ShowComboButton; their setters push the
        /// values into Properties at once.
        /// </summary>
        private string _HintText;
        private bool _ShowHintText;
        private bool _ShowComboButton;

        /// <summary>
        /// Widest rendered display text, in pixels, among rows shown in the current filter pass;
        /// reset when list row 0 is filtered and used as the lower bound of the popup width.
        /// </summary>
        private int gridItemsWidth;
        /// <summary>
        /// Either 0 or defaultScrollBarWidth, chosen by PopupView_RowCountChanged from whether
        /// there are more rows than MaxEntriesShown.
        /// </summary>
        private int scrollBarWidth;
        private int defaultScrollBarWidth;
        /// <summary>
        /// Text captured by the first text change after a data source swap, and written back on the
        /// second.
        /// </summary>
        private string LastText;
        /// <summary>
        /// Text-restore state: 0 is normal, 1 means the popup data source changed while text was
        /// present, 2 means LastText was captured. MaskBox_TextChanged advances it from 1 to 2 to
        /// 0.
        /// </summary>
        private int datasource = 0;
        /// <summary>
        /// True only while DevAutoCompleteTextBox2_Click runs; it makes the row filter show every
        /// row, up to the cap, whatever has been typed.
        /// </summary>
        private bool showAll = false;
        private int PopupItems = 0;

        #endregion Private fields and props

        #region Public fields and props

        #region Popup properties

        /// <summary>
        /// Only positive values take effect; GetPopupWidth combines these limits with the control
        /// width and the measured text width.
        /// </summary>
        [Browsable(true)]
        [Category("DevAutoCompleteTextBox2")]
        [Description("Maksymalna szerokość okna podpowiedzi. -1 - oznacza szerokośc textboxa")]
        public int PopupMaxWidth { get; set; } = -1;

        [Browsable(true)]
        [Category("DevAutoCompleteTextBox2")]
        [Description("Minimalna szerokość okna podpowiedzi. -1 - oznacza szerokośc textboxa")]
        public int PopupMinWidth { get; set; } = -1;

        /// <summary>
        /// The number of rows summed by GetPopupHeight; when there are more rows than this,
        /// scrollbar width is reserved.
        /// </summary>
        [Browsable(true)]
        [Category("DevAutoCompleteTextBox2")]
        [Description("Maksymalna ilość wyświetlonych podpowiedzi bez przewijania")]
        public int MaxEntriesShown { get; set; } = 5;

        /// <summary>
        /// The row filter hides every row once this many are visible in a pass, so with a cap of 20
        /// and 50 matches only the first 20 in list order appear.
        /// </summary>
        [Browsable(true)]
        [Category("DevAutoCompleteTextBox2")]
        [Description("Maksymalna ilość podpowiedzi. Powyżej tej ilości podpowiedzi nie będą wyświetlone ( ShowWhenOverMax = false), lub będzie wyświetlone tylko tyle ( ShowWhenOverMax = true)")]
        public int MaxEntriesToSuggest { get; set; } = 20;

        [Browsable(true)]
        [Category("DevAutoCompleteTextBox2")]
        [Description("true - gdy ilosc przekroczy maksymalną liczbę to pokazuje tylko maksymalną ilośc, false - nie pokazuję nic")]
        public bool ShowWhenOverMax { get; set; } = true;

        #endregion

        #region Events

        /// <summary>
        /// Raised after the popup closes and any text clearing, carrying the focused row object.
        /// </summary>
        public event EventHandler<SelectionEventArgs> SelectionConfirmed;

        /// <summary>
        /// Raised from MaskBox_TextChanged with the current mask box text, except during the two
        /// text changes that follow a data source swap.
        /// </summary>
        public event EventHandler<BeforeFilterEventArgs> BeforeFilter;

        #endregion

        public object SelectedObject { get; set; }

        #endregion Public fields and props

        #region Konstruktor

        public DevAutoCompleteTextBox2()
        {
            InitializeComponent();

            // Reduces the popup grid to a bare list: no group panel, column headers or row
            // indicator.
            GridView grid = (GridView)Properties.PopupView;
            grid.OptionsView.ShowGroupPanel = false;
            grid.OptionsView.ShowColumnHeaders = false;
            grid.OptionsView.ShowIndicator = false;

            // Standard style allows typing into the box; with AutoFilter search mode the custom
            // row filter compares rows against AutoSearchText.
            Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            Properties.SearchMode = GridLookUpSearchMode.AutoFilter;

            Properties.Popup += new EventHandler(DevAutoCompleteTextBox2_Popup);
            CloseUp += new CloseUpEventHandler(DevAutoCompleteTextBox2_CloseUp);
            QueryCloseUp += DevAutoCompleteTextBox2_QueryCloseUp;
            Properties.QueryPopUp += Properties_QueryPopUp;
            TextChanged += DevAutoCompleteTextBox2_TextChanged;

            // An empty value shows NullValuePrompt, which ShowHintText sets to the hint or to a
            // single space.
            Properties.ShowNullValuePrompt = ShowNullValuePromptOptions.EmptyValue;
            Properties.NullText = " ";

            Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            Properties.AppearanceFocused.ForeColor = Color.Black;
            Properties.Appearance.ForeColor = Color.Gray;

            // Computed once here and reused whenever the row count exceeds MaxEntriesShown.
            defaultScrollBarWidth = GetVerticalScrollBarWidth(WindowsFormsSettings.ScrollUIMode);
            RemoveColumns();

            this.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(DevAutoCompleteTextBox2_EditValueChanging);
            this.MaskBox.EditTextChanged += new System.EventHandler(this.MaskBox_EditTextChanged);
            this.MaskBox.EditTextChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.MaskBox_EditTextChanging);
            this.MaskBox.TextChanged += this.MaskBox_TextChanged;
            this.MaskBox.Validating += MaskBox_Validating;
        }

        private void MaskBox_EditTextChanging(object sender, ChangingEventArgs e)
        {
        }

        private void MaskBox_EditTextChanged(object sender, EventArgs e)
        {
        }

        private void MaskBox_Validating(object sender, CancelEventArgs e)
        {
            // An empty text cancels validation only when null input is not allowed, so focus then
            // stays in the box until something is typed.
            if (this.MaskBox.MaskBoxText == "" && Properties.AllowNullInput == DefaultBoolean.False)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region Private methods

        private void DevAutoCompleteTextBox2_QueryCloseUp(object sender, CancelEventArgs e)
        {
        }

        protected override void OnMaskBox_ValueChanging(object sender, ChangingEventArgs e)
        {
            base.OnMaskBox_ValueChanging(sender, e);
        }

        private void DevAutoCompleteTextBox2_EditValueChanging(object sender, ChangingEventArgs e)
        {
        }

        private void MaskBox_TextChanged(object sender, EventArgs e)
        {
            System.Console.WriteLine("ds:" + datasource.ToString() + " v:" + this.MaskBox.MaskBoxText);

            // After a data source swap made with text present, the first text change is only
            // recorded and the second is replaced by the recorded text; neither raises
            // BeforeFilter. Example: a swap sets state 1, the next change stores the box text
            // (state 2), and the following change writes it back (state 0).
            if ( datasource == 1 )
            {
                datasource = 2;
                LastText = MaskBox.MaskBoxText;
                System.Console.WriteLine("LastText:" + LastText);
                return; 
            }
            else
            if (datasource == 2)
            {
                datasource = 0;
                System.Console.WriteLine("DisplayedText b:" + LastText);
                DisplayedText = LastText;
                System.Console.WriteLine("DisplayedText a:" + LastText);
                return;
            }
            
                // Ordinary edits reach this line. If a handler replaces the popup data source
                // while text is present, the next two text changes take the restore path above.
                this.BeforeFilter?.Invoke(sender, new BeforeFilterEventArgs() { Text = MaskBox.MaskBoxText });
        }

        private void PopupView_Click(object sender, EventArgs e)
        {
            GridView grid = sender as GridView;
            SelectAndClose(grid);
        }

        private void FindEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // The popup form is the sender because KeyPreview is on, so the form sees Enter before
            // the focused grid does.
            PopupGridLookUpEditForm form = sender as PopupGridLookUpEditForm;

            if (e.KeyData == Keys.Enter)
            {
                GridView grid = form.OwnerEdit.Properties.PopupView as GridView;
                SelectAndClose(grid);
            }
        }

        /// <summary>
        /// Reads the focused row before closing the popup, then optionally clears the text, so
        /// SelectionConfirmed handlers find the popup closed and the final text in place.
        /// </summary>
        private void SelectAndClose(GridView grid)
        {
            object row = grid.GetRow(grid.FocusedRowHandle);
            this.SelectedObject = row;
            this.ClosePopup();

            if (ClearTextAfterSelection)
            {
                ResetText2();
            }

            SelectionConfirmed?.Invoke(this, new SelectionEventArgs() { SelectedItem = row });
        }

        void ResetText2()
        {
            // Clears both EditValue and the displayed text, unlike DisplayedText, which keeps
            // EditValue.
            this.MaskBox.SetEditValue(null, "", true);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Displayed text
        /// </summary>
        public string DisplayedText
        {
            get
            {
                return this.MaskBox.MaskBoxText;
            } 
            set {
                // Keeps the current EditValue and replaces only the text shown in the box.
                this.MaskBox.SetEditValue(this.MaskBox.EditValue, value, true);
            }
        }
       
        public bool AllowRegExSearch { get; set; } = false;

        /// <summary>
        /// The prompt is updated only while ShowHintText is true; otherwise the stored hint is
        /// applied the next time ShowHintText is set to true.
        /// </summary>
        public string HintText
        {
            set
            {
                _HintText = value;
                if (ShowHintText)
                {
                    Properties.NullValuePrompt = HintText;
                }
            }
            get
            {
                return _HintText;
            }
        }
        public bool ShowHintText
        {
            get
            {
                return _ShowHintText;
            }
            set
            {
                _ShowHintText = value;
                if (_ShowHintText)
                {
                    Properties.NullValuePrompt = HintText;
                }
                else
                {
                    Properties.NullValuePrompt = " ";
                }
            }
        }
        public bool ClearTextAfterSelection { get; set; } = false;
        public bool ShowComboButton
        {
            get
            {
                return _ShowComboButton;
            }
            set
            {
                _ShowComboButton = value;
                // Only the first editor button is toggled; with no buttons the value is just
                // stored. OnCreateControl reads this flag once to decide on the click hookup.
                if (Properties.Buttons.Count > 0)
                {
                    Properties.Buttons[0].Visible = _ShowComboButton;
                }
            }
        }

        #endregion

        #region Obsolete
        /// <summary>
        /// Starts from the control width, replaces it with a positive PopupMinWidth, raises it to
        /// the widest row text, then caps it at a positive PopupMaxWidth. A max below the min falls
        /// back to the control width. Example: Width 150, min 200, text 260 and max 240 give 240;
        /// with max 180 the result is 150.
        /// </summary>
        private int GetPopupWidth()
        {
            int width = Width;

            if (PopupMinWidth > 0)
            {
                width = PopupMinWidth;
            }

            //popup nie może być mniejsze niż całe grid - ścrollbar
            if (width < gridItemsWidth)
            {
                width = gridItemsWidth;
            }

            if (PopupMaxWidth > 0)
            {
                if (PopupMaxWidth < PopupMinWidth)
                {
                    width = Width;
                }
                else if (width > PopupMaxWidth)
                {
                    width = PopupMaxWidth;
                }
            }

            return width;
        }

        /// <summary>
        /// Sums the heights of the first visible rows, at most MaxEntriesShown of them. With 12
        /// rows of 20 px and MaxEntriesShown 5 the height is 100; the other rows are reached by
        /// scrolling.
        /// </summary>
        private int GetPopupHeight()
        {

            int height = 0;

            ColumnView view = Properties.PopupView;
            GridViewInfo info = (GridViewInfo)view.GetViewInfo();
            for (int i = 0; i < view.RowCount && i < MaxEntriesShown; i++)
            {
                int rowHandle = view.GetVisibleRowHandle(i);
                height += info.CalcRowHeight(null, rowHandle, 1, 0);
            }

            return height;
        }

        private int TotalItemsWidth
        {
            get
            {
                return gridItemsWidth + scrollBarWidth;
            }
        }

        public static int GetVerticalScrollBarWidth(ScrollUIMode controlMode)
        {
            if (controlMode == ScrollUIMode.Touch)
            {
                var dpiScale = DpiProvider.Default.DpiScaleFactor;
                // The cast truncates the scale before multiplying, so a factor of 1.5 gives 16 and
                // 2.0 gives 32.
                return (int)dpiScale * 16;
            }
            else
            {
                return SystemInformation.VerticalScrollBarWidth;
            }
        }
        #endregion

        #region Private

        private void DevAutoCompleteTextBox2_TextChanged(object sender, EventArgs e)
        {
            System.Console.WriteLine("DevAutoCompleteTextBox2_TextChanged");

            // Any text change opens the popup; QueryPopUp then cancels the opening if the filter
            // leaves no rows.
            if (!IsPopupOpen)
            {
                ShowPopup();
            }
        }

        private void UpdateGridSize(GridView grid)
        {
            Control popupControl = ((IPopupControl)this).PopupWindow;
            grid.GetViewInfo();

            int popupHeight = GetPopupHeight();
            Size popupSize = new Size(GetPopupWidth(), popupHeight);

            popupControl.Bounds = CalcPopupFormBounds(popupSize);
            grid.GridControl.Height = popupHeight;
        }

        private void gridView_MouseWheel(object sender, MouseEventArgs e)
        {
            DXMouseEventArgs ex = e as DXMouseEventArgs;
            if (ex == null)
                return;

            ex.Handled = true;
        }

        #endregion Events

        #region Popup open/close methods

        /// <summary>
        /// Detaches the click and Enter handlers added in the Popup handler, so the next opening
        /// does not attach a second copy.
        /// </summary>
        private void DevAutoCompleteTextBox2_CloseUp(object sender, CloseUpEventArgs e)
        {
            GridView grid = Properties.PopupView as GridView;

            if (PopupForm != null)
            {
                PopupForm.KeyDown -= new KeyEventHandler(FindEditor_KeyDown);
            }
            grid.Click -= new EventHandler(PopupView_Click);
        }




        /// <summary>
        /// Refreshes the data so CustomRowFilter runs against the current text, then cancels the
        /// opening when no row passed, so an empty popup never opens.
        /// </summary>
        private void Properties_QueryPopUp(object sender, CancelEventArgs e)
        {
            BaseView grid = Properties.PopupView as GridView;
            grid.RefreshData();

            if (grid.DataRowCount == 0)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on each opening. It sizes the popup, hooks row click and Enter selection (undone in
        /// CloseUp), and focuses the first row once the popup is shown and after each filter
        /// change.
        /// </summary>
        private void DevAutoCompleteTextBox2_Popup(object sender, EventArgs e)
        {
            GridView grid = Properties.PopupView as GridView;

            UpdateGridSize(grid);
            grid.Click += new EventHandler(PopupView_Click);
            PopupForm.KeyPreview = true;
            PopupForm.KeyDown += new KeyEventHandler(FindEditor_KeyDown);
            PopupForm.Shown += PopupForm_Shown;

            grid.ColumnFilterChanged += View_ColumnFilterChanged;
        }

        private void View_ColumnFilterChanged(object sender, EventArgs e)
        {
            // Deferred through the message queue so that the focus is set after the view has
            // finished applying the new filter.
            this.BeginInvoke((Action)(() =>
            {
                (sender as GridView).FocusedRowHandle = 0;
            }));
        }

        private void PopupForm_Shown(object sender, EventArgs e)
        {
            Properties.PopupView.MoveFirst();
        }

        /// <summary>
        /// Tworzy kontrolke
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // The dropdown button lists all rows only if ShowComboButton was true when the control
            // was created.
            if (Properties.Buttons.Count > 0 && ShowComboButton)
            {
                Properties.Buttons[0].Click += DevAutoCompleteTextBox2_Click;
            }

            Properties.PopupView.CustomRowFilter += PopupView_CustomRowFilter;
            Properties.PopupView.RowCountChanged += PopupView_RowCountChanged;
            Properties.PopupView.GridControl.DataSourceChanged += PopupView_DataSourceChanged;
            Properties.PopupView.DataSourceChanged += PopupView_DataSourceChanged2;
        }

        private void PopupView_DataSourceChanged2(object sender, EventArgs e)
        {
            System.Console.WriteLine("ds2");
            // Arms the restore sequence in MaskBox_TextChanged only when the box holds text.
            if (!string.IsNullOrEmpty(this.MaskBox.MaskBoxText))
            {
                datasource = 1;
            }
        }

        private void PopupView_DataSourceChanged(object sender, EventArgs e)
        {
        }

        private void DevAutoCompleteTextBox2_Click(object sender, EventArgs e)
        {
            // showAll is true only for the refresh and opening done here, so the filter lists
            // every row up to MaxEntriesToSuggest. It is reset afterwards so typing filters again.
            showAll = true;
            (Properties.PopupView as GridView).RefreshData();

            if (!IsPopupOpen)
            {
                ShowPopup();
            }
            showAll = false;
        }

        private void PopupView_RowCountChanged(object sender, EventArgs e)
        {
            GridView view = sender as GridView;

            // When no rows are left the popup closes; otherwise an open popup is resized to fit
            // the new row set.
            if ((sender as GridView).RowCount == 0)
            {
                ClosePopup();
            }
            else if (IsPopupOpen)
            {
                UpdateGridSize(sender as GridView);
            }

            // Scrollbar width is reserved only when rows exceed MaxEntriesShown, for example 6
            // rows with 5 shown.
            if (view.RowCount > MaxEntriesShown)
            {
                scrollBarWidth = defaultScrollBarWidth;
            }
            else
            {
                scrollBarWidth = 0;
            }
        }

        private void RemoveColumns()
        {
            ((GridView)Properties.PopupView).GridControl.DataSourceChanged += GridControl_DataSourceChanged;
        }
        /// <summary>
        /// Keeps only the DisplayMember column. When none remains, for example when DisplayMember
        /// is empty, it adds a ToString column whose text comes from each row object's ToString.
        /// </summary>
        private void GridControl_DataSourceChanged(object sender, EventArgs e)
        {
            GridView grid = Properties.PopupView as GridView;
            // Iterates backwards so that RemoveAt does not shift columns not yet visited.
            for (int i = grid.Columns.Count - 1; i >= 0; i--)
            {
                if (grid.Columns[i].FieldName != Properties.DisplayMember)
                {
                    grid.Columns.RemoveAt(i);
                }
            }

            if (grid.Columns.Count == 0)
            {
                GridColumn calcCol = new GridColumn();
                calcCol.Name = "ToString";
                calcCol.Visible = true;
                grid.Columns.Add(calcCol);

                grid.CustomColumnDisplayText += Grid_CustomColumnDisplayText;
            }
        }
        private void Grid_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.Name == "ToString")
            {
                GridView view = sender as GridView;
                int rowHandle = view.GetRowHandle(e.ListSourceRowIndex);
                object row = view.GetRow(rowHandle);
                e.DisplayText = row.ToString();
            }
        }

        /// <summary>
        /// Event do filtrowania
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupView_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // Decides visibility for every list row and always marks the event handled, so the
            // grid's own filter is bypassed.
            GridView grid = sender as GridView;
            var row = grid.DataController.GetListSourceRow(e.ListSourceRow);
            System.Console.WriteLine("filter:" + row);
            // Extra match strings come from a MatchStrings member, as IAutoCompleteEntry provides;
            // when this is null, only the display value is tested.
            string[] columns = (string[])grid.GetListSourceRowCellValue(e.ListSourceRow, "MatchStrings");

            // The counters reset on list row 0, which requires each pass to begin there; they then
            // hold the visible count and the widest text of this pass.
            if (e.ListSourceRow == 0)
            {
                PopupItems = 0;
                gridItemsWidth = 0;
            }

            string value = null;
            if (!string.IsNullOrEmpty(Properties.DisplayMember))
            {
                value = grid.GetListSourceRowCellValue(e.ListSourceRow, Properties.DisplayMember)?.ToString();
            }

            e.Visible = false;
            // Once MaxEntriesToSuggest rows are visible, every later row stays hidden.
            if (row == null || PopupItems == MaxEntriesToSuggest)
            {
                e.Handled = true;
                return;
            }

            if (showAll)
            {
                e.Visible = true;
                if (value != null)
                    SetRowWidth(grid, value);
                PopupItems++;
            }
            else if (string.IsNullOrEmpty(this.AutoSearchText))
            {
                // Outside showAll, empty search text hides every row.
                e.Visible = false;
            }
            else if (!AllowRegExSearch)
            {
                // Prefix match ignoring case, first on the display value, then on each match
                // string until one hits; for example 'ab' matches 'Abcd' but not 'xabc'.
                if (value != null && value.ToUpper().StartsWith(this.AutoSearchText.ToUpper()))
                {
                    e.Visible = true;
                    SetRowWidth(grid, value);
                    PopupItems++;
                }
                if (!e.Visible && columns != null)
                {
                    foreach (string column in columns)
                    {
                        if (column.ToUpper().StartsWith(this.AutoSearchText.ToUpper()))
                        {
                            e.Visible = true;
                            if (value != null)
                                SetRowWidth(grid, value);
                            PopupItems++;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Contains match ignoring case, so 'ab' matches 'xabc'. Match strings are tried
                // only when the display value is not null.
                if (value != null)
                {
                    if (value.IndexOf(this.AutoSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        e.Visible = true;
                        if (value != null)
                            SetRowWidth(grid, value);
                        PopupItems++;
                    }
                    else if (columns != null)
                    {

                        foreach (string column in columns)
                        {
                            if (column.IndexOf(this.AutoSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                e.Visible = true;
                                if (value != null)
                                    SetRowWidth(grid, value);
                                PopupItems++;
                                break;
                            }
                        }
                    }
                }
            }

            e.Handled = true;

        }

        /// <summary>
        /// Measures the text with the row font and keeps the running maximum, which GetPopupWidth
        /// uses as the minimum width.
        /// </summary>
        private void SetRowWidth(GridView grid, string text)
        {
            SizeF size = grid.GridControl.CreateGraphics().MeasureString(text, grid.Appearance.Row.Font);
            gridItemsWidth = Math.Max((int)size.Width, gridItemsWidth);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }

    public class BeforeFilterEventArgs : EventArgs
    {
        public string Text { get; set; }
    }
    
}
