/*
 * Turns a search lookup editor into an autocomplete box. Text typed into the popup's find box
 * filters rows by their text and by an optional MatchStrings column, and the popup resizes to fit
 * whatever rows match. The constructor strips grid chrome and wires the handlers. CreatePopupForm
 * then hides the find button and keeps only the display column. Popup hides the grid,
 * RowCountChanged shows and sizes it, and Enter focuses the first row and closes the popup. The
 * private lookups walk the popup's layout tree and cache what they find, so they only work once
 * the popup window exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid.Editors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using static System.Windows.Forms.Keys;
using DevExpress.XtraEditors.DXErrorProvider;

namespace AlraRel.DevExpressTools.ComboBox
{
    public class DevAutoCompleteTextBox : SearchLookUpEdit
    {
        public DevAutoCompleteTextBox()
        {
            InitializeComponent();
            Properties.ShowFooter = false;
            Properties.ShowClearButton = false;
            Properties.ShowNullValuePrompt = ShowNullValuePromptOptions.Default;
            Properties.ResetTextEditStyleToStandardInFilterControl = true;
            // Every row's visibility is decided by PopupView_CustomRowFilter instead of the grid's
            // own find logic.
            Properties.PopupView.CustomRowFilter += PopupView_CustomRowFilter;
            Properties.PopupView.OptionsFind.ShowFindButton = false;
            // Unnecessary popup controls
            var popup = (GridView)Properties.PopupView;
            popup.OptionsView.ShowGroupPanel = false;
            popup.OptionsView.ShowColumnHeaders = false;
            popup.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            popup.OptionsView.ShowIndicator = false;
            // Each change in the filtered row count resizes the popup through UpdataFormSize.
            popup.RowCountChanged += PopupView_RowCountChanged;
            popup.Appearance.Row.Font = new Font("Tahoma", 8, FontStyle.Regular);
            Properties.Popup += Properties_Popup;
            Properties.CloseUp += Properties_CloseUp;
            
            // Starts with no prompt; the HintText setter replaces this only while unfocused and
            // with ShowHintText set.
            Properties.NullValuePrompt = "";
            // With this handler the edit value can never become a non-null value.
            this.EditValueChanging += DevAutoCompleteTextBox_EditValueChanging;
        }

        public event EventHandler<SelectionEventArgs> SelectionConfirmed;
        public bool AllowRegExSearch { get; set; }
        public bool ShowHintText { get; set; }

        private string _HintText = "";
        /// <summary>
        /// Setting the text updates the prompt only when the control is unfocused and ShowHintText
        /// is true; otherwise only the stored text changes.
        /// </summary>
        public string HintText
        {
            get { return _HintText; }
            set
            {
                _HintText = value;
                if (!this.Focused && ShowHintText)
                {
                    Properties.NullValuePrompt = this.HintText;
                }
            }
        }
        private object _SelectedItem;

        public object SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
            }
        }

        /// <summary>
        /// Cached on first read, because reaching it means walking the popup's control tree.
        /// </summary>
        private LayoutControlItem _GridItem;

        LayoutControlItem GridItem
        {
            get
            {
                if (_GridItem == null)
                {
                    // Takes the first root item of the popup's layout control as the grid's layout
                    // item; this needs the popup window to already exist.
                    _GridItem = (((PopupSearchLookUpEditForm)((IPopupControl)this).PopupWindow).Controls.OfType<SearchEditLookUpPopup>().FirstOrDefault().Controls.OfType<LayoutControl>().FirstOrDefault().Root.Items[0] as LayoutControlItem);
                }
                return _GridItem;
            }
        }

        private TextEdit _FindEditor;

        private TextEdit FindEditor
        {
            get
            {
                if (_FindEditor == null)
                {
                    PopupSearchLookUpEditForm form = (PopupSearchLookUpEditForm)((IPopupControl)this).PopupWindow;
                    // FindEdit is a non-public property of the popup form, so it is read through
                    // reflection; a missing property would surface as a null-reference failure
                    // here.
                    TextEdit editor = (TextEdit)typeof(PopupSearchLookUpEditForm).GetProperty("FindEdit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form, null);
                    _FindEditor = editor;
                }
                return _FindEditor;
            }
        }

        private LayoutControlGroup _FindGroup;

        private LayoutControlGroup FindGroup
        {
            get
            {
                if (_FindGroup == null)
                {
                    // Treats the third item of the popup layout as the find group, cached after
                    // the first read.
                    LayoutControlGroup group = ((PopupSearchLookUpEditForm)((IPopupControl)this).PopupWindow).Controls.OfType<SearchEditLookUpPopup>().FirstOrDefault().Controls.OfType<LayoutControl>().FirstOrDefault().Items[2] as LayoutControlGroup;
                    _FindGroup = group;
                }
                return _FindGroup;
            }
        }

        //Remove repeat column name
        private void RemoveColumns()
        {
            var view = ((GridView)Properties.PopupView);
            // Walks backwards so that RemoveAt does not shift the columns still to be checked,
            // leaving only the column bound to DisplayMember.
            for (int i = view.Columns.Count - 1; i >= 0; i--)
            {
                if (view.Columns[i].FieldName != Properties.DisplayMember)
                {
                    view.Columns.RemoveAt(i);
                }
            }
        }

        //Hide find edit buttom.
        private void HideFindButton(Form form)
        {
            LayoutControl layoutControl = form.Controls.OfType<SearchEditLookUpPopup>().FirstOrDefault().Controls.OfType<LayoutControl>().FirstOrDefault();

            // The find button sits in its own layout item, so that item is hidden rather than the
            // button itself.
            Control button = layoutControl.GetControlByName("btFind");
            layoutControl.GetItemByControl(button).Visibility = LayoutVisibility.Never;
        }

        private int GetRowsHeight()
        {
            int height = 0;
            var view = Properties.PopupView;
            var viewInfo = (GridViewInfo)view.GetViewInfo();
            // Adds up each visible row's computed height. For example, three 18-pixel rows give
            // 54.
            for (int i = 0; i < view.RowCount; i++)
            {
                var rowHandle = view.GetVisibleRowHandle(i);
                height += viewInfo.CalcRowHeight(null, rowHandle, 1, 0);
            }
            return height;
        }

        private void Properties_Popup(object sender, EventArgs e)
        {
            var form = GetPopupEditForm();
            // KeyPreview lets the form see Enter before the find editor consumes it.
            form.KeyPreview = true;
            form.KeyDown += FindEditor_KeyDown;
            // Re-runs the custom filter, which hides every row while the find text is empty.
            Properties.PopupView.RefreshData();
            // On opening, the grid area is collapsed and its height taken off the form, so only
            // the find box shows until rows match.
            if (GridItem.Visibility != LayoutVisibility.Never)
            {
                // Hide TextBox
                GridItem.Visibility = LayoutVisibility.Never;

                // Updata Form Size
                form.Height = form.Height - GridItem.Height;
                // Recomputes the bounds so the shrunken form stays placed relative to the editor.
                form.Bounds = CalcPopupFormBounds(form.Size);
            }

        }


        private void Properties_CloseUp(object sender, CloseUpEventArgs e)
        {
            //Show TextBox
            GridItem.Visibility = LayoutVisibility.Always;
            FindEditor.KeyDown -= FindEditor_KeyDown;
        }

        protected override PopupBaseForm CreatePopupForm()
        {
            // Runs when the popup form is first built, which is where the find button and extra
            // columns can be removed.
            var form = base.CreatePopupForm();
            HideFindButton(form);
            RemoveColumns();
            return form;

        }

        private void FindEditor_KeyDown(object sender, KeyEventArgs e)
        {
            var form = sender as PopupSearchLookUpEditForm;
            // Enter focuses handle 0, the first filtered row, and then closes the popup.
            if (e.KeyData == Return)
            {
                ((GridView)form.OwnerEdit.Properties.PopupView).FocusedRowHandle = 0;
                form.OwnerEdit.ClosePopup();
            }
        }

        private void PopupView_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            var view = sender as GridView;
            var data = view.DataController.GetListSourceRow(e.ListSourceRow);
            var matchStrings = (string[])view.GetListSourceRowCellValue(e.ListSourceRow, "MatchStrings");
            // Rows start hidden, and setting Handled at the end makes the grid keep this choice.
            e.Visible = false;
            if (data == null)
            {
                e.Handled = true;
                return;
            }
            // An empty find text hides every row, so the list stays blank until something is
            // typed.
            if (string.IsNullOrEmpty(view.FindFilterText))
            {
                e.Visible = false;
            }
            else if (!AllowRegExSearch)
            {
                // Case-insensitive prefix match on the row text, then on each MatchStrings entry.
                // Typing "ab" shows "Abc" but not "xabc".
                if (data.ToString().ToUpper().StartsWith(view.FindFilterText.ToUpper()))
                {
                    e.Visible = true;
                }
                else if (matchStrings != null)
                {
                    foreach (string item in matchStrings)
                    {
                        if (item.ToUpper().StartsWith(view.FindFilterText.ToUpper()))
                        {
                            e.Visible = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // In this mode any case-insensitive substring counts, so "ab" also shows "xabc".
                if (data.ToString().IndexOf(view.FindFilterText, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    e.Visible = true;
                }
                else if (matchStrings != null)
                {
                    foreach (string item in matchStrings)
                    {
                        if (item.IndexOf(view.FindFilterText, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            e.Visible = true;
                            break;
                        }
                    }
                }
            }

            e.Handled = true;
        }

        private void PopupView_RowCountChanged(object sender, EventArgs e)
        {
            var view = sender as GridView;
            UpdataFormSize(view);
        }

        private void DevAutoCompleteTextBox_EditValueChanging(object sender, ChangingEventArgs e)
        {
            object value = e.NewValue;
            if (value != null)
            {
                // Any non-null new value is cancelled, which keeps the edit value at null.
                e.Cancel = true;
            }
        }

        private void UpdataFormSize(GridView grid)
        {
            var form = GetPopupEditForm();
            // With matches, the form grows by the rows' total height plus the grid item's padding.
            if (grid.RowCount > 0)
            {
                int height = GetRowsHeight() + GridItem.Padding.Height;
                if (GridItem.Visibility != LayoutVisibility.Always)
                {
                    // When the grid is hidden, its full needed height is added. For example, 3
                    // rows of 18 plus 4 padding add 58.
                    form.Height += height;
                    GridItem.Visibility = LayoutVisibility.Always;
                }
                else
                {
                    // When the grid is already shown, only the difference is applied. For example,
                    // 58 needed against an item height of 40 adds 18.
                    form.Height += height - GridItem.Height;
                }
            }
            else
            {
                // With no matches, the grid is collapsed once and its height taken off the form.
                if (GridItem.Visibility != LayoutVisibility.Never)
                {
                    GridItem.Visibility = LayoutVisibility.Never;
                    form.Height = form.Height - GridItem.Height;
                }
            }
            // Recomputes the bounds so the resized form stays placed relative to the editor.
            form.Bounds = CalcPopupFormBounds(form.Size);
        }
        #region "Designer"

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit fProperties;
        private DevExpress.XtraGrid.Views.Grid.GridView fPropertiesView;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; everything else goes through the
            // base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fProperties = new DevExpress.XtraEditors.Repository.RepositoryItemSearchLookUpEdit();
            this.fPropertiesView = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.fProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fPropertiesView)).BeginInit();
            this.SuspendLayout();
            // 
            // fProperties
            // 
            this.fProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.fProperties.Name = "fProperties";
            this.fProperties.PopupView = this.fPropertiesView;
            // 
            // fPropertiesView
            // 
            this.fPropertiesView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.fPropertiesView.Name = "fPropertiesView";
            this.fPropertiesView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.fPropertiesView.OptionsView.ShowGroupPanel = false;
            ((System.ComponentModel.ISupportInitialize)(this.fProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fPropertiesView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
    /// <summary>
    /// Holds the item passed with SelectionConfirmed.
    /// </summary>
    public class SelectionEventArgs : EventArgs
    {
        public object SelectedItem { get; set; }
    }

}
