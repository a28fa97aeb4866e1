/*
 * Extends the Krypton grid with five features. Columns can get custom sort expressions, and
 * sorting one writes the chosen ascending or descending string to the bound BindingSource or
 * DataSet table view. A header context menu toggles column visibility. Overlay panels show loading
 * and "no results" states and block clicks while loading. Type-ahead search jumps to rows in the
 * sorted column and is reset by a timer. Column layout and sort are saved to and restored from
 * XML, keyed by control Name and version. The _UserSortedColumn and _UserSortDirection state feeds
 * the new SortOrder and SortedColumn properties, which search and the settings code read. Columns
 * must exist before RefreshContextMenuItems or LoadSettingsFromXml run, and SaveSort must run
 * before LoadSort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using ComponentFactory.Krypton.Toolkit;
using AlraRel.Tools.Forms.DGV;
using AlraRel.Tools.Configuration;
namespace AlraRel.Tools.Forms
{
    [Obsolete("Używa Kryptona")]
    public class DataGridView : KryptonDataGridView
    {

        #region Zmienne
        #region private fields
        /// <summary>
        /// Set by startLoadingData and cleared by endLoadingData. While it is true, the cell click,
        /// double-click and context-menu overrides skip their base handlers.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Names of columns left out of the header menu, so the user cannot hide them there;
        /// RefreshContextMenuItems checks this list.
        /// </summary>
        private List<string> alwaysVisibleColumns = new List<string>();
        private KryptonContextMenu ColumnContextMenu = new KryptonContextMenu();
        private SearchField searchField = new SearchField();
        /// <summary>
        /// Restarted on each accepted keystroke. Its Tick clears the typed text, so letters typed
        /// after a pause longer than the interval start a new search.
        /// </summary>
        private System.Windows.Forms.Timer tSearcherRester = new System.Windows.Forms.Timer();
        /// <summary>
        /// Columns sorted by a custom expression on the data source instead of by the grid; Sort
        /// and the header click handler match them by column Name.
        /// </summary>
        private List<DataGridViewSortExpression> UserSortedColumns = new List<DataGridViewSortExpression>();
        /// <summary>
        /// Non-null only while the current sort came from a custom expression. The new SortOrder
        /// and SortedColumn properties then report this column and _UserSortDirection instead of
        /// the base values.
        /// </summary>
        private DataGridViewColumn _UserSortedColumn;
        private SortOrder _UserSortDirection;
        /// <summary>
        /// Panels are found and removed by these names, so each overlay exists at most once.
        /// </summary>
        private static string loadingPanelName = "LoadingPanel";
        private static string msgPanelName = "MessagePanel";
        private bool isColumnContextMenuShow;
        private static Image loadingImage = Properties.Resources.loading;
        private string _searchString = string.Empty;
        private bool _EnableFastSearch = true;
        /// <summary>
        /// Snapshot filled by SaveSort and replayed by LoadSort. sort_save_so starts as
        /// SortOrder.None, so calling LoadSort before any SaveSort does nothing.
        /// </summary>
        private DataGridViewColumn sort_save_col;
        private SortOrder sort_save_so;
        private ListSortDirection sort_save_direction;
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// czas resetu wyszukiwania
        /// </summary>
        public int SearchFiledInterval
        {
            // Value in milliseconds; the constructor sets 1500.
            get { return tSearcherRester.Interval; }
            set { tSearcherRester.Interval = value; }
        }

        #endregion

        #region Constructor
        public DataGridView()
        {
            tSearcherRester.Tick += new EventHandler(tSearcherRester_Tick);
            tSearcherRester.Interval = 1500;
            //wyszukiwarka
            Controls.Add(searchField);
            searchField.Visible = false;
            searchField.Location = new System.Drawing.Point(10, 10);
            searchField.Size = new System.Drawing.Size(176, 24);

        }

        /// <summary>
        /// Zapisuje informacj? o tym, ktora kolumna jest sortowana i w ktory spoob
        /// </summary>
        public void SaveSort()
        {
            // Reads the new SortedColumn, so an expression sort is captured too.
            sort_save_col = SortedColumn;

            if (sort_save_col == null)
            {
                // With nothing sorted, the first column is stored, which needs at least one
                // column. The stored order stays None, so LoadSort skips it.
                sort_save_col = Columns[0];
            }
            sort_save_so = SortOrder;
            sort_save_direction = SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        /// <summary>
        /// Sortuje kolumny w podanej kolejnosci
        /// </summary>
        /// <param name="kolejnosc"></param>
        public void SortColumns(Dictionary<int, List<string>> kolejnosc)
        {
            // Keys are sorted ascending and index rises once per key, so each column listed under
            // one key gets the same DisplayIndex value in turn. Example: {5:["A"], 2:["B","C"]}
            // sets B to 0, then C to 0, then A to 1.
            int[] klucze = new int[kolejnosc.Keys.Count];
            kolejnosc.Keys.CopyTo(klucze, 0);
            List<int> posortowaneKlucze = new List<int>(klucze);
            posortowaneKlucze.Sort();
            int index = 0;
            foreach (int key in posortowaneKlucze)
            {
                foreach (string columnName in kolejnosc[key])
                {
                    // Each listed name must match an existing column.
                    this.Columns[columnName].DisplayIndex = index;
                }
                index++;
            }
        }

        /// <summary>
        /// Metoda ?aduje wcze?niej zapisana informacj? o kolumnie i trybie sortowania
        /// </summary>
        public void LoadSort()
        {
            if (sort_save_so != SortOrder.None)
            {
                // Goes through the Sort override, so a saved expression column is re-sorted with
                // its expression.
                this.Sort(sort_save_col, sort_save_direction);
            }
        }
        #endregion

        private void tSearcherRester_Tick(object sender, EventArgs e)
        {
            // Clearing through the property also hides the search box and repaints. The timer is
            // stopped so it fires once per pause.
            SearchString = string.Empty;
            tSearcherRester.Enabled = false;
        }

        #region Methods
        /// <summary>
        /// Dodaje kolumn?, kt?ra zawsze ma by? widoczna
        /// </summary>
        /// <param name="columnName"></param>
        public void AddAlwaysVisibleColumn(string columnName)
        {
            alwaysVisibleColumns.Add(columnName);
            // Rebuilds the menu at once so the named column drops out of it.
            RefreshContextMenuItems();
        }

        /// <summary>
        /// Dodaje definicje sortowania
        /// </summary>
        /// <param name="se"></param>
        public void AddUserSortedColumn(DataGridViewSortExpression se)
        {
            // Duplicates are not checked; Sort and the header click use the first entry whose
            // ColumnName matches.
            UserSortedColumns.Add(se);
        }

        /// <summary>
        /// Kierunek sortowania
        /// </summary>
        public new SortOrder SortOrder
        {
            get
            {
                // While an expression sort is active, its column and direction are reported,
                // otherwise the base grid's. Being new members, these are only seen by callers
                // typed as this class.
                if (_UserSortedColumn != null)
                {
                    return _UserSortDirection;
                }
                return base.SortOrder;
            }
        }

        /// <summary>
        /// Kolumna po ktorej jest sortowanie
        /// </summary>
        public new DataGridViewColumn SortedColumn
        {
            get
            {
                if (_UserSortedColumn != null)
                {
                    return _UserSortedColumn;
                }
                return base.SortedColumn;
            }
        }

        /// <summary>
        /// Od?wie?a informacje o sortowaniu w naglowku kolumny
        /// </summary>
        public void RefreshSortGlyph()
        {
            // The column is looked up again by name, so nothing happens if it has since been
            // removed from the grid.
            if (_UserSortedColumn != null && Columns[_UserSortedColumn.Name] != null)
            {
                Columns[_UserSortedColumn.Name].HeaderCell.SortGlyphDirection =
                    _UserSortDirection == SortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
            }
        }

        /// <summary>
        /// Sortowanie po zdefiniowanej kolumnie
        /// </summary>
        /// <param name="dataGridViewColumn"></param>
        /// <param name="direction"></param>
        public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
        {
            // Non-sortable columns are ignored, leaving the current sort as it was.
            if (dataGridViewColumn.SortMode != DataGridViewColumnSortMode.NotSortable)
            {
                // The grid's own sort runs first for every sortable column. For a column with an
                // expression, the sort string set on the data source afterwards decides the final
                // order.
                base.Sort(dataGridViewColumn, direction);
                // Cleared before the search, so when no expression matches, SortOrder and
                // SortedColumn fall back to the base grid.
                _UserSortedColumn = null;

                foreach (DataGridViewSortExpression se in UserSortedColumns)
                {
                    if (se.ColumnName == dataGridViewColumn.Name)
                    {
                        if (_UserSortDirection == SortOrder.None && direction == ListSortDirection.Descending)
                        {
                            _UserSortDirection = SortOrder.Descending;
                        }
                        else if (_UserSortDirection == SortOrder.None || _UserSortDirection == SortOrder.Descending)
                        {
                            _UserSortDirection = SortOrder.Ascending;
                        }
                        else
                        {
                            _UserSortDirection = SortOrder.Descending;
                        }
                        // The requested direction sets the final value. This must come before
                        // UserSort, which picks the ascending or descending expression from this
                        // field.
                        _UserSortDirection = direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                        UserSort(se);
                        // Recorded after the data source has been sorted, with the header glyph
                        // set by hand to match.
                        _UserSortedColumn = dataGridViewColumn;
                        dataGridViewColumn.HeaderCell.SortGlyphDirection =
                            _UserSortDirection == SortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                        return;
                    }
                }
                if (_UserSortedColumn != null)
                {
                    _UserSortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
                    _UserSortDirection = SortOrder.None;
                }
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Only left clicks on a column with an expression are taken over; right clicks and
            // other columns go to the base handler.
            if (e.Button == MouseButtons.Left)
            {
                foreach (DataGridViewSortExpression se in UserSortedColumns)
                {
                    if (se.ColumnName == this.Columns[e.ColumnIndex].Name)
                    {
                        // Clicking the column already sorted by expression flips its direction,
                        // e.g. Descending becomes Ascending. A first click on another such column
                        // sorts Ascending.
                        if (_UserSortedColumn == Columns[e.ColumnIndex])
                        {
                            Sort(Columns[e.ColumnIndex], _UserSortDirection == SortOrder.Descending
                                                                                ? (ListSortDirection.Ascending)
                                                                                : (ListSortDirection.Descending));
                        }
                        else
                        {
                            Sort(Columns[e.ColumnIndex], (ListSortDirection.Ascending));
                        }
                        // Returning skips the base handler, so the grid's automatic header sort
                        // does not run after the expression sort.
                        return;
                    }
                }
            }
            base.OnColumnHeaderMouseClick(e);
        }

        private void UserSort(DataGridViewSortExpression se)
        {
            String sortExpression
                = _UserSortDirection == SortOrder.Ascending
                    ? se.AscSortExpression
                    : se.DescSortExpression;

            // Only a BindingSource or DataSet source gets the expression. For a DataSet, the
            // default view of the table named by DataMember is sorted; other sources are left as
            // they are.
            if (DataSource is BindingSource)
            {
                ((BindingSource)DataSource).Sort = sortExpression;
            }
            else if (DataSource is DataSet)
            {
                ((DataSet)DataSource).Tables[DataMember].DefaultView.Sort = sortExpression;
            }
        }


        public void RefreshContextMenuItems()
        {
            // Items are rebuilt from scratch, so call this again whenever columns are added,
            // removed or renamed.
            ColumnContextMenu.Items.Clear();
            foreach (DataGridViewColumn column in Columns)
            {
                if (!alwaysVisibleColumns.Contains(column.Name))
                {
                    KryptonContextMenuCheckBox columnItem = new KryptonContextMenuCheckBox();
                    columnItem.Text = column.HeaderText;
                    columnItem.Tag = column;
                    // Each check box holds its column in Tag and starts with the column's current
                    // visibility.
                    columnItem.Checked = column.Visible;
                    columnItem.CheckedChanged += new EventHandler(item_CheckedChanged);
                    columnItem.AutoClose = true;
                    ColumnContextMenu.Items.Add(columnItem);
                }
            }

            // Removing the handler before adding it keeps exactly one subscription however often
            // the menu is rebuilt.
            CellContextMenuStripNeeded -= new DataGridViewCellContextMenuStripNeededEventHandler(SollevexDataGridView_CellContextMenuStripNeeded);
            CellContextMenuStripNeeded += new DataGridViewCellContextMenuStripNeededEventHandler(SollevexDataGridView_CellContextMenuStripNeeded);
        }


        private void SollevexDataGridView_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            // Row index -1 is the column header row, so the menu appears only on headers.
            if (e.RowIndex == -1)
            {
                ColumnContextMenu.Show(sender);
            }
        }

        private void item_CheckedChanged(object sender, EventArgs e)
        {
            ((DataGridViewColumn)((KryptonContextMenuCheckBox)sender).Tag).Visible = ((KryptonContextMenuCheckBox)sender).Checked;
        }


        public bool IsLoading { get { return isLoading; } }

        public void ShowLoadingPanel()
        {
            // Any earlier overlay, such as the message panel, is removed first.
            HideAllPanels();
            if (!Controls.ContainsKey(loadingPanelName))
            {
                // Scroll bars are turned off while the panel covers the grid; HideLoadingPanel or
                // HideAllPanels turns both back on.
                ScrollBars = ScrollBars.None;
                KryptonPanel panel = new KryptonPanel();
                Controls.Add(panel);                //dodajemy panel
                panel.Dock = DockStyle.Fill;
                panel.Name = loadingPanelName;
                PictureBox pictureBox = new PictureBox();
                pictureBox.Image = loadingImage;
                pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                pictureBox.Size = new Size(100, 100);
                // Centred on the parent's size, not the grid's, so the grid must already have a
                // parent. Example: a 500×300 parent puts the 100×100 image at (200, 100).
                pictureBox.Location = new Point((this.Parent.Width - pictureBox.Width) / 2, (this.Parent.Height - pictureBox.Height) / 2);
                pictureBox.BackColor = Color.Transparent;
                KryptonLabel label = new KryptonLabel();
                label.Text = "TRWA ŁADOWANIE...";
                // The label sits directly under the image, centred horizontally on the parent.
                label.Location = new Point((this.Parent.Width - label.Width) / 2, pictureBox.Location.Y + pictureBox.Height);
                panel.Controls.Add(label);
                panel.Controls.Add(pictureBox);
            }
        }

        public void HideLoadingPanel()
        {
            Controls.RemoveByKey(loadingPanelName);
            // Both scroll bars are switched on whatever they were before the panel was shown.
            ScrollBars = ScrollBars.Both;
        }

        /// <param name="msg"></param>
        public void ShowMsgPanel(string msg)
        {
            HideAllPanels();
            ScrollBars = ScrollBars.None;
            if (!Controls.ContainsKey(msgPanelName))
            {
                KryptonPanel panel = new KryptonPanel();
                Controls.Add(panel);                //dodajemy panel

                panel.Dock = DockStyle.Fill;
                panel.Name = msgPanelName;

                KryptonLabel label = new KryptonLabel();
                label.Text = msg;
                // The message is centred horizontally on the parent and placed one label height
                // below the top.
                label.Location = new Point((this.Parent.Width - label.Width) / 2, (label.Height));
                panel.Controls.Add(label);


            }
        }

        public void ShowMsgPanel()
        {
            // Default text for an empty result; endLoadingData uses this overload.
            ShowMsgPanel("Brak wyników do wyświetlenia");
        }

        public void HideMsgPanel()
        {
            Controls.RemoveByKey(msgPanelName);
        }

        public void startLoadingData()
        {
            // Set before the panel appears, so clicks during loading are already ignored.
            isLoading = true;
            ShowLoadingPanel();
        }
        public void endLoadingData()
        {
            isLoading = false;
            HideAllPanels();
            // If loading finishes with no rows, the empty-result message replaces the loading
            // panel.
            if (Rows.Count <= 0)
            {
                ShowMsgPanel();
            }
        }

        private void HideAllPanels()
        {
            foreach (Control c in Controls)
            {
                // Every KryptonPanel child is removed, which covers both overlays, and both scroll
                // bars are then switched on.
                if (c is KryptonPanel)
                {
                    c.Dispose();
                    Controls.Remove(c);
                }
            }
            ScrollBars = ScrollBars.Both;
        }

        #endregion

        #region Settings

        public void SaveSettingsToXml(string fileName)
        {
            // Uses version 0; loading must also use version 0, or the stored view is erased.
            SaveSettingsToXml(fileName, 0);
        }

        public void SaveSettingsToXml(string fileName, int version)
        {
            // All entries live under Views/<control Name>, so each grid needs a distinct Name
            // within one file.
            XmlConfig settings = new XmlConfig(fileName, true);
            settings.Settings["Views"][this.Name]["Version"].Value = version.ToString();
            if (SortedColumn != null)
            {
                // Stored as the column Index, not its name. The direction is stored as the enum
                // name "Ascending" or "Descending".
                settings.Settings["Views"][this.Name]["SortColumn"].Value = SortedColumn.Index.ToString();
                settings.Settings["Views"][this.Name]["SortMode"].Value = SortOrder == System.Windows.Forms.SortOrder.Descending ? Enum.GetName(typeof(ListSortDirection), ListSortDirection.Descending) : Enum.GetName(typeof(ListSortDirection), ListSortDirection.Ascending);
            }
            else if (_UserSortedColumn != null)
            {
                settings.Settings["Views"][this.Name]["SortColumn"].Value = _UserSortedColumn.Index.ToString();
                settings.Settings["Views"][this.Name]["SortMode"].Value = _UserSortDirection == SortOrder.Descending ? Enum.GetName(typeof(ListSortDirection), ListSortDirection.Descending) : Enum.GetName(typeof(ListSortDirection), ListSortDirection.Ascending);
            }
            foreach (DataGridViewColumn dgvC in Columns)
            {
                // Per column, keyed by its Name: display position, pixel width and visibility.
                ConfigSetting sC = settings.Settings["Views"][this.Name][dgvC.Name];
                sC["position"].Value = dgvC.DisplayIndex.ToString();
                sC["width"].Value = dgvC.Width.ToString();
                sC["visible"].Value = dgvC.Visible.ToString();
            }
            settings.Save(fileName);
        }

        public void LoadSettingsFromXml(string fileName)
        {
            LoadSettingsFromXml(fileName, 0);
        }

        public void LoadSettingsFromXml(string fileName, int version)
        {
            XmlConfig settings = new XmlConfig(fileName, true);
            // Versions are compared as strings. Example: a view saved with version 2 and loaded
            // with 0 fails ("2" vs "0"), so its stored entries are erased and saved back instead
            // of applied.
            if (settings.Settings["Views"][this.Name]["Version"].Value == version.ToString())
            {
                foreach (DataGridViewColumn dgvC in Columns)
                {
                    if (settings.Settings["Views"][this.Name][dgvC.Name]["position"].IsSet)
                    {
                        int displayIndex = settings.Settings["Views"][this.Name][dgvC.Name]["position"].intValue;
                        // Positions at or beyond the current column count are skipped, so a layout
                        // saved with more columns is still applied in part.
                        if (displayIndex < this.ColumnCount)
                        {
                            dgvC.DisplayIndex = displayIndex;
                        }
                    }

                    if (settings.Settings["Views"][this.Name][dgvC.Name]["width"].IsSet)
                    {
                        dgvC.Width = settings.Settings["Views"][this.Name][dgvC.Name]["width"].intValue;
                    }

                    if (settings.Settings["Views"][this.Name][dgvC.Name]["visible"].IsSet)
                    {
                        dgvC.Visible = settings.Settings["Views"][this.Name][dgvC.Name]["visible"].boolValue;
                    }
                }
                // The sort column is found by its saved Index; if no sort was saved or the index
                // is outside the current columns, no sort is applied.
                DataGridViewColumn sortColumn = null;
                if (settings.Settings["Views"][this.Name]["SortColumn"].IsSet)
                {
                    int sortIndex = settings.Settings["Views"][this.Name]["SortColumn"].intValue;
                    if (sortIndex >= 0 && sortIndex < this.ColumnCount)
                    {
                        sortColumn = this.Columns[sortIndex];
                    }
                }
                if (sortColumn != null && sortColumn.SortMode != DataGridViewColumnSortMode.NotSortable)
                {
                    // Enum.IsDefined on a string needs an exact, case-sensitive member name; any
                    // other stored text falls back to Ascending.
                    if (settings.Settings["Views"][this.Name]["SortMode"].IsSet && Enum.IsDefined(typeof(ListSortDirection), settings.Settings["Views"][this.Name]["SortMode"].Value))
                    {
                        ListSortDirection so = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), settings.Settings["Views"][this.Name]["SortMode"].Value);
                        // Goes through the Sort override, so a column with an expression is sorted
                        // by its expression.
                        Sort(sortColumn, so);
                    }
                    else
                    {
                        Sort(sortColumn, ListSortDirection.Ascending);
                    }
                }
            }
            else
            {
                settings.Settings["Views"][this.Name].RemoveChildren();
                settings.Save(fileName);
            }
            // Rebuilt in both branches so the menu check boxes reflect the restored visibility.
            RefreshContextMenuItems();
        }
        #endregion

        #region override


        /// <param name="e"></param>
        protected override void OnCellContextMenuStripNeeded(DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            // While loading, context menus, cell clicks and double clicks are swallowed without
            // raising their events.
            if (!isLoading)
            {
                base.OnCellContextMenuStripNeeded(e);
            }
        }

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            if (!isLoading)
            {
                base.OnCellClick(e);
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            if (!isLoading)
            {
                base.OnCellDoubleClick(e);
            }
        }

        // szybkie wyszukiwanie
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Backspace is handled here because the character filter in OnKeyPress never accepts
            // it.
            base.OnKeyDown(e);
            if (EnableFastSearch)
            {
                Keys KeyData = e.KeyCode;

                // Check for the BACKSPACE key  
                if (KeyData == Keys.Back)
                {

                    if (this.SearchString.Length > 0)
                        this.SearchString = this.SearchString.Substring(0, this.SearchString.Length - 1);

                    // Disabling then re-enabling restarts the countdown; once the text is empty
                    // the timer stays off.
                    tSearcherRester.Enabled = false;
                    if (SearchString.Length > 0)
                    {
                        tSearcherRester.Enabled = true;
                    }

                }

            }
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (EnableFastSearch)
            {
                // Only printable characters extend the search: letters, digits, punctuation,
                // separators, symbols and white space.
                if (char.IsLetterOrDigit(e.KeyChar)
                        || char.IsPunctuation(e.KeyChar)
                        || char.IsSeparator(e.KeyChar)
                        || char.IsSymbol(e.KeyChar)
                        || char.IsWhiteSpace(e.KeyChar))
                {
                    tSearcherRester.Enabled = false;
                    // Lowercased to match the lowercased cell text below. Example: typing "K" then
                    // "o" within the interval gives "ko".
                    SearchString += e.KeyChar.ToString().ToLower();

                    // Only the currently sorted column is searched, including an expression sort.
                    // With no sorted column, the text is still collected and shown but no row is
                    // selected.
                    DataGridViewColumn column = SortedColumn;

                    if (column != null)
                    {
                        for (Int32 rwIndex = 0; rwIndex < this.Rows.Count; rwIndex++)
                        {
                            DataGridViewRow row = this.Rows[rwIndex];

                            // Rows are scanned from the top, and the first whose cell text starts
                            // with the typed text is selected and made current. Null cells are
                            // skipped, and with no match the selection is unchanged.
                            if (row.Cells[column.Name].Value != null && row.Cells[column.Name].Value.ToString().ToLower().StartsWith(SearchString))
                            {
                                row.Selected = true;
                                this.CurrentCell = row.Cells[column.Index];
                                break;
                            }
                        }
                    }
                    // Started after the scan, so the reset interval counts from the last
                    // keystroke.
                    tSearcherRester.Enabled = true;
                }

            }
        }

        private string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                searchField.SearchString = value;
                // The box is shown only while there is text; Refresh repaints the grid with it.
                if (string.IsNullOrEmpty(value))
                {
                    searchField.Visible = false;
                }
                else
                {
                    searchField.Visible = true;
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Czy wyszukiwarka powinna by? aktywna
        /// </summary>
        public bool EnableFastSearch
        {
            get
            {
                return _EnableFastSearch;
            }
            set
            {
                _EnableFastSearch = value;
            }
        }
        #endregion



        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Any mouse button on a data cell selects its row, so a right click selects the row
            // too. Header clicks (row -1) do not.
            if (e.RowIndex >= 0)
                Rows[e.RowIndex].Selected = true;
            base.OnCellMouseClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The base grid is disposed first, then the menu, timer and search box owned by this
            // grid.
            base.Dispose(disposing);
            if (ColumnContextMenu != null)
            {
                ColumnContextMenu.Dispose();
            }
            if (tSearcherRester != null)
            {
                tSearcherRester.Dispose();
            }
            if (searchField != null)
            {
                searchField.Dispose();
            }
        }

    }
}
