/*
 * A DevExpress user control that shows Dokument objects in a grid, bound through a BindingSource,
 * and turns grid actions into its own events. Focus changes, data source changes, double clicks,
 * the two cell buttons and the context menu items each read the focused row, cast it to Dokument
 * and pass it to the matching event. Each handler does nothing when that event has no subscriber.
 * Hosts read the selection back through AktualnyDokument and WybraneDokumenty, which use the
 * selected rows rather than the focused one. Captions are translated in the constructor after
 * InitializeComponent, so the translated texts replace the designer's Polish defaults.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Dokumenty;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Dokumenty
{
    public class DokumentyGridUC2 : DevExpress.XtraEditors.XtraUserControl
    {
        #region Zdarzenia

        /// <summary>
        /// One delegate type serves both the Opcje and the Przejdź do button events.
        /// </summary>
        public delegate void OnButtonClickDelegate(Dokument dokument);
        public event OnButtonClickDelegate OnButtonOpcjeClickEvent;
        public event OnButtonClickDelegate OnButtonPrzejdzDoClickEvent;
        public delegate void OnDoubleClickDelegate(Dokument dokument);
        public event OnDoubleClickDelegate OnDoubleClickEvent;
        public delegate void OnDokumentChangedDelegate(Dokument dokument);
        public event OnDokumentChangedDelegate OnDokumentChangedEvent;
        public delegate void OnContextMenuItemClickedDelegate(Dokument dokument, ItemClickEventArgs e);
        public event OnContextMenuItemClickedDelegate OnContextMenuItemClickedEvent;

        #endregion

        #region Właściwości

        /// <summary>
        /// Returns the first selected row, not the focused one; in checkbox selection mode these
        /// can differ, and the result is null when nothing is selected.
        /// </summary>
        public Dokument AktualnyDokument
        {
            get
            {
                // Without this guard, indexing the empty array from GetSelectedRows would throw.
                if (GridView.SelectedRowsCount == 0) return null;
                return GridView.GetRow(GridView.GetSelectedRows()[0]) as Dokument;
            }
        }
        /// <summary>
        /// Builds a new list on every read, in the order GetSelectedRows returns; it is empty when
        /// nothing is selected, and any row that is not a Dokument becomes a null entry.
        /// </summary>
        public List<Dokument> WybraneDokumenty
        {
            get
            {
                List<Dokument> dokumenty = new List<Dokument>();
                for(int i = 0; i < GridView.GetSelectedRows().Length; i++)
                {
                    dokumenty.Add(GridView.GetRow(GridView.GetSelectedRows()[i]) as Dokument);
                }
                return dokumenty;
            }
        }
        /// <summary>
        /// Switches between checkbox multi-row selection and single-row selection. The getter
        /// reports only the mode, so it reads true until set, because the designer starts in
        /// CheckBoxRowSelect.
        /// </summary>
        public bool WybraneColumnVisible
        {
            get
            {
                return GridView.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CheckBoxRowSelect;
            }
            set
            {
                if (value)
                {
                    GridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CheckBoxRowSelect;
                    GridView.OptionsSelection.MultiSelect = true;
                }
                else
                {
                    GridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
                    GridView.OptionsSelection.MultiSelect = false;
                }
            }
        }
        public bool ButtonPrzejdzDoColumnVisible
        {
            get
            {
                return przejdzDoButtonColumn.Visible;
            }
            set
            {
                przejdzDoButtonColumn.Visible = value;
                // After the button column is shown, the Numer column is given visible index 1
                // again, the index the designer gives it.
                if (value) colNumerPelny.VisibleIndex = 1;
            }
        }
        /// <summary>
        /// Only row menus check this flag; column header menus are trimmed whatever its value.
        /// </summary>
        public bool ShowPopupMenu { get; set; } = true;

        #endregion

        public DokumentyGridUC2()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the column fields are null until it has
            // run.
            DoTranslate();
        }

        private void DoTranslate()
        {
            this.colNumerPelny.Caption = "{numer}".Translate("Numer");
            this.colDataUtworzenia.Caption = "{data_utworzenia}".Translate("Data utworzenia");
            this.colTypDokumentuSkrot.Caption = "{typ}".Translate("Typ");
            this.colWartoscBrutto.Caption = "{wartosc}".Translate("Wartość");
            this.colBilans.Caption = "{bilans}".Translate("Bilans");
            this.colFormaPlatosciNazwa.Caption = "{forma_platnosci}".Translate("Forma płatności");
            this.colKontrahent.Caption = "{klient}".Translate("Klient");
            this.colStatusString.Caption = "{status}".Translate("Status");
            this.colSplacony.Caption = "{zap}".Translate("Zap.");
            this.opcjeButtonColumn.Caption = "{opcje}".Translate("Opcje");
        }

        /// <summary>
        /// Sends the focused row, not the selected rows, so a host that needs the whole checkbox
        /// selection must read WybraneDokumenty instead.
        /// </summary>
        private void repositoryItemButtonEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if(this.OnButtonOpcjeClickEvent != null)
            {
                Dokument dokument = GridView.GetFocusedRow() as Dokument;
                this.OnButtonOpcjeClickEvent(dokument);
            }
        }

        private void przejdzDoButton_Click(object sender, EventArgs e)
        {
            if (this.OnButtonPrzejdzDoClickEvent != null)
            {
                Dokument dokument = GridView.GetFocusedRow() as Dokument;
                this.OnButtonPrzejdzDoClickEvent(dokument);
            }
        }

        private void gridView1_ShownEditor(object sender, EventArgs e)
        {
            var view = (GridView)sender;
            if(view.FocusedColumn.Name == "opcjeButtonColumn")
            {
                var edit = ((ButtonEdit)view.ActiveEditor);
                var currentRow = GridView.GetFocusedRow();
            }
        }

        private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if(e.Column.Name == "opcjeButtonColumn")
            {
                ButtonEditViewInfo cellInfo = ((GridCellInfo)e.Cell).ViewInfo as ButtonEditViewInfo;
                var currentRow = GridView.GetRow(e.RowHandle);
            }
        }

        /// <summary>
        /// The designer sets the Numer column's SortMode to Custom, so this comparer orders by Rok,
        /// then Miesiac, then Numer instead of by the NumerPelny text. A document with an earlier
        /// Rok sorts first even with a higher Miesiac or Numer; Numer decides only when Rok and
        /// Miesiac both match, e.g. Numer 9 before Numer 10.
        /// </summary>
        private void gridView1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (e.Column.Name == "colNumerPelny")
            {
                Dokument dokument1 = e.RowObject1 as Dokument;
                Dokument dokument2 = e.RowObject2 as Dokument;
                if (dokument1.Rok != dokument2.Rok) e.Result = dokument1.Rok.CompareTo(dokument2.Rok);
                else if (dokument1.Miesiac != dokument2.Miesiac) e.Result = dokument1.Miesiac.CompareTo(dokument2.Miesiac);
                else e.Result = dokument1.Numer.CompareTo(dokument2.Numer);
                // Without Handled set, the grid ignores e.Result and falls back to its own
                // comparison.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The document sent may be null when focus is on no data row.
        /// </summary>
        private void gridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (this.OnDokumentChangedEvent != null)
            {
                Dokument dokument = GridView.GetFocusedRow() as Dokument;
                this.OnDokumentChangedEvent(dokument);
            }
        }

        /// <summary>
        /// Paints a fixed message when the view has no rows to show. The text box is inset 5 pixels
        /// from the top-left, e.g. bounds of 757 by 534 give a rectangle at (5, 5) sized 752 by
        /// 529.
        /// </summary>
        private void gridView1_CustomDrawEmptyForeground(object sender, CustomDrawEventArgs e)
        {
            var gridView = ((BaseView)(sender as ColumnView));
            var grid = gridView.DataSource;
            string info = "Brak dokumentów spełniających kryteria";

            Font f = new Font("Tahoma", 10, FontStyle.Bold);
            Rectangle r = new Rectangle(e.Bounds.Left + 5, e.Bounds.Top + 5, e.Bounds.Width - 5, e.Bounds.Height - 5);

            e.Graphics.DrawString(info, f, Brushes.Black, r);
        }

        /// <summary>
        /// Wired to the whole grid control, so a double click on a header or on empty space also
        /// fires, passing whatever row is focused at that moment.
        /// </summary>
        private void gridControl1_DoubleClick(object sender, EventArgs e)
        {
            if(this.OnDoubleClickEvent != null)
            {
                Dokument dokument = GridView.GetFocusedRow() as Dokument;
                this.OnDoubleClickEvent(dokument);
            }
        }

        private void gridView1_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                GridView view = sender as GridView;
                GridHitInfo hitInfo = view.CalcHitInfo(e.Point);
                if (hitInfo.InRow && this.ShowPopupMenu)
                {
                    // The row under the cursor is focused before the menu opens, so the focused
                    // row, which a menu item acts on, is the right-clicked document.
                    view.FocusedRowHandle = hitInfo.RowHandle;
                    // ShowPopup takes screen coordinates, so the cursor's screen position is used
                    // rather than e.Point, which is relative to the view.
                    this.Menu.ShowPopup(barManager1, Control.MousePosition);
                }
            }
            else if (e.MenuType == GridMenuType.Column)
            {
                // Walks backwards so that removing an item does not shift the items still to be
                // visited; removing index 3 of 5 leaves indexes 0 to 2 where they were.
                for (int i = e.Menu.Items.Count - 1; i >= 0; i--)
                {
                    var menuItem = e.Menu.Items[i];
                    if (GridStringId.MenuCustomizationCustomize.Equals(menuItem.Tag) ||
                        GridStringId.MenuColumnAutoFilter.Equals(menuItem.Tag) ||
                        GridStringId.MenuColumnGroup.Equals(menuItem.Tag))
                        e.Menu.Items.Remove(menuItem);
                }
            }
        }

        /// <summary>
        /// Runs for every item of barManager1, sending the focused document together with the
        /// clicked item so subscribers can tell which one was chosen.
        /// </summary>
        private void barManager1_ItemClick(object sender, ItemClickEventArgs e)
        {
            if(this.OnContextMenuItemClickedEvent != null)
            {
                this.OnContextMenuItemClickedEvent(GridView.GetFocusedRow() as Dokument, e);
            }
        }

        /// <summary>
        /// Also reports the focused document when a new list is bound, so subscribers refresh even
        /// if no focus change event fires.
        /// </summary>
        private void gridView1_DataSourceChanged(object sender, EventArgs e)
        {
            if (this.OnDokumentChangedEvent != null)
            {
                Dokument dokument = GridView.GetFocusedRow() as Dokument;
                this.OnDokumentChangedEvent(dokument);
            }
        }

        private void gridControl1_Click(object sender, EventArgs e)
        {

        }

        #region Designer

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container owns the binding source, popup menu and bar manager, which are
        /// created with it. The grid and dock controls are child controls and are disposed by the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit and EndInit bracket the settings so each component applies them together. The
        /// opcje and Przejdź do columns are never set visible here and stay hidden until a host
        /// shows them. Menu items have no handlers of their own; barManager1.ItemClick handles them
        /// all.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            this.Grid = new DevExpress.XtraGrid.GridControl();
            this.dokumentBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.GridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colNumerPelny = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDataUtworzenia = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTypDokumentuSkrot = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colWartoscBrutto = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colBilans = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFormaPlatosciNazwa = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colKontrahent = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colStatusString = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSplacony = new DevExpress.XtraGrid.Columns.GridColumn();
            this.opcjeButtonColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.przejdzDoButtonColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.Menu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barItemSzczegoly = new DevExpress.XtraBars.BarButtonItem();
            this.barItemEdytuj = new DevExpress.XtraBars.BarButtonItem();
            this.barItemDrukujDokument = new DevExpress.XtraBars.BarButtonItem();
            this.barItemDrukujBilety = new DevExpress.XtraBars.BarButtonItem();
            this.barItemFiskalizuj = new DevExpress.XtraBars.BarButtonItem();
            this.barItemWystawDuplikat = new DevExpress.XtraBars.BarButtonItem();
            this.barItemDrukujZestawienia = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dokumentBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Menu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // Grid
            // 
            this.Grid.DataSource = this.dokumentBindingSource;
            this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid.Location = new System.Drawing.Point(0, 0);
            this.Grid.MainView = this.GridView;
            this.Grid.Name = "gridControl1";
            this.Grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEdit1,
            this.repositoryItemCheckEdit1,
            this.repositoryItemButtonEdit2});
            this.Grid.Size = new System.Drawing.Size(757, 534);
            this.Grid.TabIndex = 0;
            this.Grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.GridView});
            this.Grid.Click += new System.EventHandler(this.gridControl1_Click);
            this.Grid.DoubleClick += new System.EventHandler(this.gridControl1_DoubleClick);
            // 
            // dokumentBindingSource
            // 
            this.dokumentBindingSource.DataSource = typeof(AlraRel.iKSORIS.Common.Dokumenty.Dokument);
            // 
            // GridView
            // 
            this.GridView.ColumnPanelRowHeight = 35;
            this.GridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colNumerPelny,
            this.colDataUtworzenia,
            this.colTypDokumentuSkrot,
            this.colWartoscBrutto,
            this.colBilans,
            this.colFormaPlatosciNazwa,
            this.colKontrahent,
            this.colStatusString,
            this.colSplacony,
            this.opcjeButtonColumn,
            this.przejdzDoButtonColumn});
            this.GridView.GridControl = this.Grid;
            this.GridView.Name = "gridView1";
            this.GridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.GridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.GridView.OptionsBehavior.AllowFixedGroups = DevExpress.Utils.DefaultBoolean.False;
            this.GridView.OptionsCustomization.AllowColumnMoving = false;
            this.GridView.OptionsCustomization.AllowGroup = false;
            this.GridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.GridView.OptionsDetail.EnableMasterViewMode = false;
            this.GridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.GridView.OptionsSelection.CheckBoxSelectorColumnWidth = 30;
            this.GridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.GridView.OptionsSelection.MultiSelect = true;
            this.GridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            this.GridView.OptionsSelection.ResetSelectionClickOutsideCheckboxSelector = true;
            this.GridView.OptionsSelection.UseIndicatorForSelection = false;
            this.GridView.OptionsView.ShowGroupPanel = false;
            this.GridView.OptionsView.ShowIndicator = false;
            this.GridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            this.GridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView1_PopupMenuShowing);
            this.GridView.CustomDrawEmptyForeground += new DevExpress.XtraGrid.Views.Base.CustomDrawEventHandler(this.gridView1_CustomDrawEmptyForeground);
            this.GridView.ShownEditor += new System.EventHandler(this.gridView1_ShownEditor);
            this.GridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            this.GridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.gridView1_CustomColumnSort);
            this.GridView.DataSourceChanged += new System.EventHandler(this.gridView1_DataSourceChanged);
            // 
            // colNumerPelny
            // 
            this.colNumerPelny.AppearanceCell.Options.UseTextOptions = true;
            this.colNumerPelny.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.colNumerPelny.Caption = "Numer";
            this.colNumerPelny.FieldName = "NumerPelny";
            this.colNumerPelny.Name = "colNumerPelny";
            this.colNumerPelny.OptionsColumn.AllowEdit = false;
            this.colNumerPelny.OptionsColumn.FixedWidth = true;
            this.colNumerPelny.OptionsColumn.ReadOnly = true;
            this.colNumerPelny.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.colNumerPelny.Visible = true;
            this.colNumerPelny.VisibleIndex = 1;
            this.colNumerPelny.Width = 110;
            // 
            // colDataUtworzenia
            // 
            this.colDataUtworzenia.AppearanceCell.Options.UseTextOptions = true;
            this.colDataUtworzenia.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.colDataUtworzenia.Caption = "Data utworzenia";
            this.colDataUtworzenia.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.colDataUtworzenia.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colDataUtworzenia.FieldName = "DataUtworzenia";
            this.colDataUtworzenia.Name = "colDataUtworzenia";
            this.colDataUtworzenia.OptionsColumn.AllowEdit = false;
            this.colDataUtworzenia.OptionsColumn.FixedWidth = true;
            this.colDataUtworzenia.OptionsColumn.ReadOnly = true;
            this.colDataUtworzenia.Visible = true;
            this.colDataUtworzenia.VisibleIndex = 2;
            this.colDataUtworzenia.Width = 102;
            // 
            // colTypDokumentuSkrot
            // 
            this.colTypDokumentuSkrot.AppearanceCell.Options.UseTextOptions = true;
            this.colTypDokumentuSkrot.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colTypDokumentuSkrot.Caption = "Typ";
            this.colTypDokumentuSkrot.FieldName = "TypDokumentuSkrot";
            this.colTypDokumentuSkrot.Name = "colTypDokumentuSkrot";
            this.colTypDokumentuSkrot.OptionsColumn.AllowEdit = false;
            this.colTypDokumentuSkrot.OptionsColumn.FixedWidth = true;
            this.colTypDokumentuSkrot.OptionsColumn.ReadOnly = true;
            this.colTypDokumentuSkrot.Visible = true;
            this.colTypDokumentuSkrot.VisibleIndex = 3;
            this.colTypDokumentuSkrot.Width = 40;
            // 
            // colWartoscBrutto
            // 
            this.colWartoscBrutto.AppearanceCell.Options.UseTextOptions = true;
            this.colWartoscBrutto.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.colWartoscBrutto.Caption = "Wartość";
            this.colWartoscBrutto.FieldName = "WartoscBrutto";
            this.colWartoscBrutto.Name = "colWartoscBrutto";
            this.colWartoscBrutto.OptionsColumn.AllowEdit = false;
            this.colWartoscBrutto.OptionsColumn.FixedWidth = true;
            this.colWartoscBrutto.OptionsColumn.ReadOnly = true;
            this.colWartoscBrutto.Visible = true;
            this.colWartoscBrutto.VisibleIndex = 4;
            this.colWartoscBrutto.Width = 70;
            // 
            // colBilans
            // 
            this.colBilans.Caption = "Bilans";
            this.colBilans.FieldName = "Bilans";
            this.colBilans.Name = "colBilans";
            this.colBilans.OptionsColumn.AllowEdit = false;
            this.colBilans.OptionsColumn.FixedWidth = true;
            this.colBilans.OptionsColumn.ReadOnly = true;
            this.colBilans.Visible = true;
            this.colBilans.VisibleIndex = 5;
            this.colBilans.Width = 70;
            // 
            // colFormaPlatosciNazwa
            // 
            this.colFormaPlatosciNazwa.Caption = "Forma płatności";
            this.colFormaPlatosciNazwa.FieldName = "FormaPlatosciNazwa";
            this.colFormaPlatosciNazwa.Name = "colFormaPlatosciNazwa";
            this.colFormaPlatosciNazwa.OptionsColumn.AllowEdit = false;
            this.colFormaPlatosciNazwa.OptionsColumn.FixedWidth = true;
            this.colFormaPlatosciNazwa.Visible = true;
            this.colFormaPlatosciNazwa.VisibleIndex = 6;
            this.colFormaPlatosciNazwa.Width = 97;
            // 
            // colKontrahent
            // 
            this.colKontrahent.AppearanceCell.Options.UseTextOptions = true;
            this.colKontrahent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.colKontrahent.Caption = "Klient";
            this.colKontrahent.FieldName = "Kontrahent";
            this.colKontrahent.Name = "colKontrahent";
            this.colKontrahent.OptionsColumn.AllowEdit = false;
            this.colKontrahent.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.colKontrahent.OptionsColumn.ReadOnly = true;
            this.colKontrahent.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText;
            this.colKontrahent.Visible = true;
            this.colKontrahent.VisibleIndex = 7;
            this.colKontrahent.Width = 113;
            // 
            // colStatusString
            // 
            this.colStatusString.AppearanceCell.Options.UseTextOptions = true;
            this.colStatusString.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.colStatusString.Caption = "Status";
            this.colStatusString.FieldName = "StatusString";
            this.colStatusString.Name = "colStatusString";
            this.colStatusString.OptionsColumn.AllowEdit = false;
            this.colStatusString.OptionsColumn.FixedWidth = true;
            this.colStatusString.OptionsColumn.ReadOnly = true;
            this.colStatusString.Visible = true;
            this.colStatusString.VisibleIndex = 8;
            this.colStatusString.Width = 94;
            // 
            // colSplacony
            // 
            this.colSplacony.Caption = "Zap.";
            this.colSplacony.FieldName = "Splacony";
            this.colSplacony.Name = "colSplacony";
            this.colSplacony.OptionsColumn.AllowEdit = false;
            this.colSplacony.OptionsColumn.FixedWidth = true;
            this.colSplacony.OptionsColumn.ReadOnly = true;
            this.colSplacony.Visible = true;
            this.colSplacony.VisibleIndex = 9;
            this.colSplacony.Width = 34;
            // 
            // opcjeButtonColumn
            // 
            this.opcjeButtonColumn.Caption = "Opcje";
            this.opcjeButtonColumn.ColumnEdit = this.repositoryItemButtonEdit1;
            this.opcjeButtonColumn.Name = "opcjeButtonColumn";
            this.opcjeButtonColumn.OptionsColumn.FixedWidth = true;
            this.opcjeButtonColumn.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.opcjeButtonColumn.Width = 41;
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, Ikony16.Check_out_cart, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true)});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            this.repositoryItemButtonEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.repositoryItemButtonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit1_ButtonClick);
            // 
            // przejdzDoButtonColumn
            // 
            this.przejdzDoButtonColumn.Caption = " ";
            this.przejdzDoButtonColumn.ColumnEdit = this.repositoryItemButtonEdit2;
            this.przejdzDoButtonColumn.FieldName = "przejdzDoButtonColumn";
            this.przejdzDoButtonColumn.Name = "przejdzDoButtonColumn";
            this.przejdzDoButtonColumn.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.przejdzDoButtonColumn.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.przejdzDoButtonColumn.Width = 140;
            // 
            // repositoryItemButtonEdit2
            // 
            this.repositoryItemButtonEdit2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "{przejdz_do}".Translate("Przejdź do"), -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, "", null, null, true)});
            this.repositoryItemButtonEdit2.Name = "repositoryItemButtonEdit2";
            this.repositoryItemButtonEdit2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.repositoryItemButtonEdit2.Click += new System.EventHandler(this.przejdzDoButton_Click);
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Caption = "{wybrane}".Translate("Wybrane");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            // 
            // Menu
            // 
            this.Menu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemSzczegoly),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemEdytuj),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDrukujDokument),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDrukujBilety),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFiskalizuj),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemWystawDuplikat),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemDrukujZestawienia)});
            this.Menu.Manager = this.barManager1;
            this.Menu.Name = "popupMenu1";
            // 
            // barItemSzczegoly
            // 
            this.barItemSzczegoly.Caption = "{szczegoly}".Translate("Szczegóły");
            this.barItemSzczegoly.Id = 0;
            this.barItemSzczegoly.Name = "barItemSzczegoly";
            // 
            // barItemEdytuj
            // 
            this.barItemEdytuj.Caption = "{edytuj}".Translate("Edytuj");
            this.barItemEdytuj.Id = 1;
            this.barItemEdytuj.Name = "barItemEdytuj";
            // 
            // barItemDrukujDokument
            // 
            this.barItemDrukujDokument.Caption = "{drukuj_dokument}".Translate("Drukuj dokument");
            this.barItemDrukujDokument.Id = 2;
            this.barItemDrukujDokument.Name = "barItemDrukujDokument";
            // 
            // barItemDrukujBilety
            // 
            this.barItemDrukujBilety.Caption = "{drukuj_bilety}".Translate("Drukuj bilety");
            this.barItemDrukujBilety.Id = 3;
            this.barItemDrukujBilety.Name = "barItemDrukujBilety";
            // 
            // barItemFiskalizuj
            // 
            this.barItemFiskalizuj.Caption = "{fiskalizuj}".Translate("Fiskalizuj");
            this.barItemFiskalizuj.Id = 4;
            this.barItemFiskalizuj.Name = "barItemFiskalizuj";
            // 
            // barItemWystawDuplikat
            // 
            this.barItemWystawDuplikat.Caption = "{wystaw_duplikat}".Translate("Wystaw duplikat");
            this.barItemWystawDuplikat.Id = 5;
            this.barItemWystawDuplikat.Name = "barItemWystawDuplikat";
            // 
            // barItemDrukujZestawienia
            // 
            this.barItemDrukujZestawienia.Caption = "{drukuj_zestawienia_biletow}".Translate("Drukuj zestawienia biletów");
            this.barItemDrukujZestawienia.Id = 6;
            this.barItemDrukujZestawienia.Name = "barItemDrukujZestawienia";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemSzczegoly,
            this.barItemEdytuj,
            this.barItemDrukujDokument,
            this.barItemDrukujBilety,
            this.barItemFiskalizuj,
            this.barItemWystawDuplikat,
            this.barItemDrukujZestawienia});
            this.barManager1.MaxItemId = 7;
            this.barManager1.ShowFullMenusAfterDelay = false;
            this.barManager1.ShowScreenTipsInToolbars = false;
            this.barManager1.ShowShortcutInScreenTips = false;
            this.barManager1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barManager1_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(757, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 534);
            this.barDockControlBottom.Size = new System.Drawing.Size(757, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 534);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(757, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 534);
            // 
            // DokumentyGridUC2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Grid);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "DokumentyGridUC2";
            this.Size = new System.Drawing.Size(757, 534);
            ((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dokumentBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Menu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Public, so hosts can change the menu; an item registered with barManager1 still raises
        /// OnContextMenuItemClickedEvent.
        /// </summary>
        public DevExpress.XtraBars.PopupMenu Menu;
        /// <summary>
        /// Public, so hosts can reach the view's selection and options directly; the properties
        /// above change it as well.
        /// </summary>
        public DevExpress.XtraGrid.Views.Grid.GridView GridView;
        public DevExpress.XtraGrid.GridControl Grid;
        /// <summary>
        /// gridView1_CustomColumnSort finds this column by its Name string, so renaming it means
        /// changing that check too.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn colNumerPelny;
        private DevExpress.XtraGrid.Columns.GridColumn colWartoscBrutto;
        private DevExpress.XtraGrid.Columns.GridColumn colDataUtworzenia;
        private DevExpress.XtraGrid.Columns.GridColumn colKontrahent;
        private DevExpress.XtraGrid.Columns.GridColumn colStatusString;
        /// <summary>
        /// Unbound and without a FieldName; gridView1_ShownEditor and gridView1_CustomDrawCell find
        /// it by its Name string.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn opcjeButtonColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.BindingSource dokumentBindingSource;
        private DevExpress.XtraGrid.Columns.GridColumn colTypDokumentuSkrot;
        private DevExpress.XtraGrid.Columns.GridColumn colBilans;
        private DevExpress.XtraGrid.Columns.GridColumn colFormaPlatosciNazwa;
        private DevExpress.XtraGrid.Columns.GridColumn colSplacony;
        private DevExpress.XtraBars.BarButtonItem barItemSzczegoly;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barItemEdytuj;
        private DevExpress.XtraBars.BarButtonItem barItemDrukujDokument;
        private DevExpress.XtraBars.BarButtonItem barItemDrukujBilety;
        private DevExpress.XtraBars.BarButtonItem barItemFiskalizuj;
        private DevExpress.XtraBars.BarButtonItem barItemWystawDuplikat;
        private DevExpress.XtraBars.BarButtonItem barItemDrukujZestawienia;
        private DevExpress.XtraGrid.Columns.GridColumn przejdzDoButtonColumn;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit2;

        #endregion
    }
}
