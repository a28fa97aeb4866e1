using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions3 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject10 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject11 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject12 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panelMain = new DevExpress.XtraEditors.PanelControl();
            this.panelRight = new DevExpress.XtraEditors.PanelControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.tpSzablony = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.gridSzablony = new DevExpress.XtraGrid.GridControl();
            this.szablonRaportuBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.gridViewSzablony = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colNazwa = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colUwagi = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colRaport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colWlasciciel = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colWlasny = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSzablonPrzejdz = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repItemSzablonPrzejdz = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colSzablonEdytuj = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repItemSzablonEdytuj = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colSzablonUsun = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repItemSzablonUsun = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colPubliczny = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.barManagerPopup = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem2 = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonWlaczWszystkieFiltry = new DevExpress.XtraBars.BarButtonItem();
            this.barLinkContainerItem1 = new DevExpress.XtraBars.BarLinkContainerItem();
            this.barButtonWylaczWszystkieFiltry = new DevExpress.XtraBars.BarButtonItem();
            this.barLinkContainerItem2 = new DevExpress.XtraBars.BarLinkContainerItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonResetujWartosci = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonDomyslneFiltry = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSzablonWczytaj = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSzablonZapisz = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSzablonZapiszJako = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSzablonUsuń = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem5 = new DevExpress.XtraBars.BarButtonItem();
            this.barItemWczytaj = new DevExpress.XtraBars.BarSubItem();
            this.barButtonWyloguj = new DevExpress.XtraBars.BarButtonItem();
            this.barHeaderItem1 = new DevExpress.XtraBars.BarHeaderItem();
            this.bbiSzablonEdytuj = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonZmianaHasla = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonKomunikaty = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonOProgramie = new DevExpress.XtraBars.BarButtonItem();
            this.barLargeButtonItem1 = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barButtonZapiszDomyslneFiltry = new DevExpress.XtraBars.BarButtonItem();
            this.ddbSzablony = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuSzablony = new DevExpress.XtraBars.PopupMenu(this.components);
            this.ddbFiltry = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuFiltry = new DevExpress.XtraBars.PopupMenu(this.components);
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.tpRaport = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.panelFilters = new DevExpress.XtraEditors.XtraScrollableControl();
            this.panelReportInfo = new DevExpress.XtraEditors.PanelControl();
            this.labelNazwaRaportu = new DevExpress.XtraEditors.LabelControl();
            this.panelOptions = new DevExpress.XtraEditors.PanelControl();
            this.btnWykres = new DevExpress.XtraEditors.SimpleButton();
            this.btnPodglad = new DevExpress.XtraEditors.SimpleButton();
            this.btnEksportuj = new DevExpress.XtraEditors.SimpleButton();
            this.btnDrukujInna = new DevExpress.XtraEditors.SimpleButton();
            this.btnDrukujDomyslna = new DevExpress.XtraEditors.SimpleButton();
            this.panelLeft2 = new DevExpress.XtraEditors.PanelControl();
            this.accordionControl1 = new DevExpress.XtraBars.Navigation.AccordionControl();
            this.accElementSzablony = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.panelStatusBar = new DevExpress.XtraEditors.PanelControl();
            this.labelKomunikaty = new DevExpress.XtraEditors.LabelControl();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.sfDialog = new System.Windows.Forms.SaveFileDialog();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).BeginInit();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelRight)).BeginInit();
            this.panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.tpSzablony.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSzablony)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.szablonRaportuBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSzablony)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repItemSzablonPrzejdz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repItemSzablonEdytuj)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repItemSzablonUsun)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerPopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuSzablony)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuFiltry)).BeginInit();
            this.tpRaport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelReportInfo)).BeginInit();
            this.panelReportInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelOptions)).BeginInit();
            this.panelOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft2)).BeginInit();
            this.panelLeft2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accordionControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelStatusBar)).BeginInit();
            this.panelStatusBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelMain.Controls.Add(this.panelRight);
            this.panelMain.Controls.Add(this.panelLeft2);
            this.panelMain.Controls.Add(this.panelStatusBar);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 20);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panelMain.Size = new System.Drawing.Size(1008, 680);
            this.panelMain.TabIndex = 0;
            // 
            // panelRight
            // 
            this.panelRight.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelRight.Controls.Add(this.xtraTabControl1);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(200, 5);
            this.panelRight.Name = "panelRight";
            this.panelRight.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panelRight.Size = new System.Drawing.Size(808, 657);
            this.panelRight.TabIndex = 0;
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.xtraTabControl1.BorderStylePage = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(3, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.tpSzablony;
            this.xtraTabControl1.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.xtraTabControl1.Size = new System.Drawing.Size(805, 657);
            this.xtraTabControl1.TabIndex = 10;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpRaport,
            this.tpSzablony});
            // 
            // tpSzablony
            // 
            this.tpSzablony.Controls.Add(this.panelControl2);
            this.tpSzablony.Name = "tpSzablony";
            this.tpSzablony.Size = new System.Drawing.Size(803, 655);
            this.tpSzablony.Text = "{szablony}".Translate("Szablony");
            // 
            // panelControl2
            // 
            this.panelControl2.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelControl2.Appearance.Options.UseBackColor = true;
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.gridSzablony);
            this.panelControl2.Controls.Add(this.labelControl1);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Padding = new System.Windows.Forms.Padding(5);
            this.panelControl2.Size = new System.Drawing.Size(803, 655);
            this.panelControl2.TabIndex = 0;
            // 
            // gridSzablony
            // 
            this.gridSzablony.DataSource = this.szablonRaportuBindingSource;
            this.gridSzablony.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSzablony.Location = new System.Drawing.Point(5, 37);
            this.gridSzablony.MainView = this.gridViewSzablony;
            this.gridSzablony.MenuManager = this.barManagerPopup;
            this.gridSzablony.Name = "gridSzablony";
            this.gridSzablony.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repItemSzablonPrzejdz,
            this.repItemSzablonEdytuj,
            this.repItemSzablonUsun,
            this.repositoryItemCheckEdit1});
            this.gridSzablony.Size = new System.Drawing.Size(793, 613);
            this.gridSzablony.TabIndex = 1;
            this.gridSzablony.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewSzablony});
            this.gridSzablony.DoubleClick += new System.EventHandler(this.gridSzablony_DoubleClick);
            // 
            // szablonRaportuBindingSource
            // 
            this.szablonRaportuBindingSource.DataSource = typeof(AlraRel.iKSORIS.Raporty.Raporty.SzablonRaportu);
            // 
            // gridViewSzablony
            // 
            this.gridViewSzablony.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colNazwa,
            this.colUwagi,
            this.colRaport,
            this.colWlasciciel,
            this.colWlasny,
            this.colSzablonPrzejdz,
            this.colSzablonEdytuj,
            this.colSzablonUsun,
            this.colPubliczny});
            this.gridViewSzablony.GridControl = this.gridSzablony;
            this.gridViewSzablony.GroupCount = 1;
            this.gridViewSzablony.Name = "gridViewSzablony";
            this.gridViewSzablony.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewSzablony.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewSzablony.OptionsDetail.AllowZoomDetail = false;
            this.gridViewSzablony.OptionsDetail.EnableMasterViewMode = false;
            this.gridViewSzablony.OptionsDetail.ShowDetailTabs = false;
            this.gridViewSzablony.OptionsDetail.SmartDetailExpand = false;
            this.gridViewSzablony.OptionsView.ShowDetailButtons = false;
            this.gridViewSzablony.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewSzablony.OptionsView.ShowGroupPanel = false;
            this.gridViewSzablony.OptionsView.ShowIndicator = false;
            this.gridViewSzablony.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colWlasny, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridViewSzablony.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            this.gridViewSzablony.CustomDrawGroupRow += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.gridViewSzablony_CustomDrawGroupRow);
            this.gridViewSzablony.ShownEditor += new System.EventHandler(this.gridView1_ShownEditor);
            this.gridViewSzablony.EndGrouping += new System.EventHandler(this.gridViewSzablony_EndGrouping);
            // 
            // colNazwa
            // 
            this.colNazwa.Caption = "{szablon}";
            this.colNazwa.FieldName = "Nazwa";
            this.colNazwa.Name = "colNazwa";
            this.colNazwa.OptionsColumn.AllowEdit = false;
            this.colNazwa.OptionsColumn.ReadOnly = true;
            this.colNazwa.Visible = true;
            this.colNazwa.VisibleIndex = 2;
            this.colNazwa.Width = 133;
            // 
            // colUwagi
            // 
            this.colUwagi.Caption = "{opis}";
            this.colUwagi.FieldName = "Uwagi";
            this.colUwagi.Name = "colUwagi";
            this.colUwagi.OptionsColumn.AllowEdit = false;
            this.colUwagi.OptionsColumn.ReadOnly = true;
            this.colUwagi.Visible = true;
            this.colUwagi.VisibleIndex = 3;
            this.colUwagi.Width = 184;
            // 
            // colRaport
            // 
            this.colRaport.Caption = "{raport}";
            this.colRaport.FieldName = "Raport.Nazwa";
            this.colRaport.Name = "colRaport";
            this.colRaport.OptionsColumn.AllowEdit = false;
            this.colRaport.OptionsColumn.ReadOnly = true;
            this.colRaport.Visible = true;
            this.colRaport.VisibleIndex = 1;
            this.colRaport.Width = 133;
            // 
            // colWlasciciel
            // 
            this.colWlasciciel.Caption = "{wlasciciel}";
            this.colWlasciciel.FieldName = "Wlascieciel.ImieNazwisko";
            this.colWlasciciel.Name = "colWlasciciel";
            this.colWlasciciel.OptionsColumn.AllowEdit = false;
            this.colWlasciciel.OptionsColumn.ReadOnly = true;
            this.colWlasciciel.Visible = true;
            this.colWlasciciel.VisibleIndex = 4;
            this.colWlasciciel.Width = 146;
            // 
            // colWlasny
            // 
            this.colWlasny.Caption = "gridColumn1";
            this.colWlasny.FieldName = "Wlasny";
            this.colWlasny.Name = "colWlasny";
            this.colWlasny.Visible = true;
            this.colWlasny.VisibleIndex = 4;
            // 
            // colSzablonPrzejdz
            // 
            this.colSzablonPrzejdz.ColumnEdit = this.repItemSzablonPrzejdz;
            this.colSzablonPrzejdz.MaxWidth = 50;
            this.colSzablonPrzejdz.MinWidth = 50;
            this.colSzablonPrzejdz.Name = "colSzablonPrzejdz";
            this.colSzablonPrzejdz.Visible = true;
            this.colSzablonPrzejdz.VisibleIndex = 5;
            this.colSzablonPrzejdz.Width = 50;
            // 
            // repItemSzablonPrzejdz
            // 
            this.repItemSzablonPrzejdz.AutoHeight = false;
            editorButtonImageOptions1.Image = Ikony16.Zoom;
            serializableAppearanceObject1.BackColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject1.BackColor2 = System.Drawing.Color.Transparent;
            serializableAppearanceObject1.BorderColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject1.Options.UseBackColor = true;
            serializableAppearanceObject1.Options.UseBorderColor = true;
            serializableAppearanceObject4.BackColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject4.Options.UseBackColor = true;
            this.repItemSzablonPrzejdz.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repItemSzablonPrzejdz.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.repItemSzablonPrzejdz.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.repItemSzablonPrzejdz.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repItemSzablonPrzejdz.Name = "repItemSzablonPrzejdz";
            this.repItemSzablonPrzejdz.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repItemSzablonPrzejdz.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repItemSzablonPrzejdz_ButtonClick);
            // 
            // colSzablonEdytuj
            // 
            this.colSzablonEdytuj.ColumnEdit = this.repItemSzablonEdytuj;
            this.colSzablonEdytuj.MaxWidth = 50;
            this.colSzablonEdytuj.MinWidth = 50;
            this.colSzablonEdytuj.Name = "colSzablonEdytuj";
            this.colSzablonEdytuj.Visible = true;
            this.colSzablonEdytuj.VisibleIndex = 6;
            this.colSzablonEdytuj.Width = 50;
            // 
            // repItemSzablonEdytuj
            // 
            this.repItemSzablonEdytuj.AutoHeight = false;
            editorButtonImageOptions2.Image = Ikony16.Edit_document_v2;
            serializableAppearanceObject5.BackColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject5.BackColor2 = System.Drawing.Color.Transparent;
            serializableAppearanceObject5.BorderColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject5.Options.UseBackColor = true;
            serializableAppearanceObject5.Options.UseBorderColor = true;
            serializableAppearanceObject8.BackColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject8.Options.UseBackColor = true;
            this.repItemSzablonEdytuj.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repItemSzablonEdytuj.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.repItemSzablonEdytuj.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.repItemSzablonEdytuj.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repItemSzablonEdytuj.Name = "repItemSzablonEdytuj";
            this.repItemSzablonEdytuj.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repItemSzablonEdytuj.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repItemSzablonEdytuj_ButtonClick);
            // 
            // colSzablonUsun
            // 
            this.colSzablonUsun.ColumnEdit = this.repItemSzablonUsun;
            this.colSzablonUsun.MaxWidth = 50;
            this.colSzablonUsun.MinWidth = 50;
            this.colSzablonUsun.Name = "colSzablonUsun";
            this.colSzablonUsun.Visible = true;
            this.colSzablonUsun.VisibleIndex = 7;
            this.colSzablonUsun.Width = 50;
            // 
            // repItemSzablonUsun
            // 
            this.repItemSzablonUsun.AutoHeight = false;
            editorButtonImageOptions3.Image = Ikony16.Erase;
            serializableAppearanceObject9.BackColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject9.BorderColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject9.Options.UseBackColor = true;
            serializableAppearanceObject9.Options.UseBorderColor = true;
            serializableAppearanceObject12.BackColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject12.BorderColor = System.Drawing.Color.Transparent;
            serializableAppearanceObject12.Options.UseBackColor = true;
            serializableAppearanceObject12.Options.UseBorderColor = true;
            this.repItemSzablonUsun.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions3, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject9, serializableAppearanceObject10, serializableAppearanceObject11, serializableAppearanceObject12, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repItemSzablonUsun.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.repItemSzablonUsun.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.repItemSzablonUsun.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repItemSzablonUsun.Name = "repItemSzablonUsun";
            this.repItemSzablonUsun.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repItemSzablonUsun.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repItemSzablonUsun_ButtonClick);
            // 
            // colPubliczny
            // 
            this.colPubliczny.Caption = " ";
            this.colPubliczny.ColumnEdit = this.repositoryItemCheckEdit1;
            this.colPubliczny.FieldName = "Publiczny";
            this.colPubliczny.MaxWidth = 40;
            this.colPubliczny.MinWidth = 40;
            this.colPubliczny.Name = "colPubliczny";
            this.colPubliczny.OptionsColumn.AllowEdit = false;
            this.colPubliczny.OptionsColumn.ReadOnly = true;
            this.colPubliczny.Visible = true;
            this.colPubliczny.VisibleIndex = 0;
            this.colPubliczny.Width = 40;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.repositoryItemCheckEdit1.ImageOptions.ImageIndexChecked = 5;
            this.repositoryItemCheckEdit1.ImageOptions.ImageIndexGrayed = 4;
            this.repositoryItemCheckEdit1.ImageOptions.ImageIndexUnchecked = 4;
            this.repositoryItemCheckEdit1.ImageOptions.Images = this.imageList1;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Erase.gif");
            this.imageList1.Images.SetKeyName(1, "Save.png");
            this.imageList1.Images.SetKeyName(2, "Open file.png");
            this.imageList1.Images.SetKeyName(3, "Lock.png");
            this.imageList1.Images.SetKeyName(4, "Access key.png");
            this.imageList1.Images.SetKeyName(5, "People.png");
            this.imageList1.Images.SetKeyName(6, "Edit document v2.gif");
            // 
            // barManagerPopup
            // 
            this.barManagerPopup.AllowCustomization = false;
            this.barManagerPopup.AllowMoveBarOnToolbar = false;
            this.barManagerPopup.AllowQuickCustomization = false;
            this.barManagerPopup.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManagerPopup.DockControls.Add(this.barDockControlTop);
            this.barManagerPopup.DockControls.Add(this.barDockControlBottom);
            this.barManagerPopup.DockControls.Add(this.barDockControlLeft);
            this.barManagerPopup.DockControls.Add(this.barDockControlRight);
            this.barManagerPopup.Form = this;
            this.barManagerPopup.Images = this.imageList1;
            this.barManagerPopup.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barCheckItem1,
            this.barCheckItem2,
            this.barButtonWlaczWszystkieFiltry,
            this.barLinkContainerItem1,
            this.barButtonWylaczWszystkieFiltry,
            this.barLinkContainerItem2,
            this.barStaticItem1,
            this.barButtonResetujWartosci,
            this.barStaticItem2,
            this.barButtonDomyslneFiltry,
            this.barButtonItem2,
            this.bbiSzablonWczytaj,
            this.bbiSzablonZapisz,
            this.bbiSzablonZapiszJako,
            this.bbiSzablonUsuń,
            this.barButtonItem1,
            this.barButtonItem3,
            this.barButtonItem4,
            this.barButtonItem5,
            this.barItemWczytaj,
            this.barButtonWyloguj,
            this.barHeaderItem1,
            this.bbiSzablonEdytuj,
            this.barButtonZmianaHasla,
            this.barButtonKomunikaty,
            this.barButtonOProgramie,
            this.barLargeButtonItem1,
            this.barButtonZapiszDomyslneFiltry});
            this.barManagerPopup.MaxItemId = 33;
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 3";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "Custom 3";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManagerPopup;
            this.barDockControlTop.Size = new System.Drawing.Size(1008, 20);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 700);
            this.barDockControlBottom.Manager = this.barManagerPopup;
            this.barDockControlBottom.Size = new System.Drawing.Size(1008, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 20);
            this.barDockControlLeft.Manager = this.barManagerPopup;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 680);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1008, 20);
            this.barDockControlRight.Manager = this.barManagerPopup;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 680);
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "c1";
            this.barCheckItem1.Id = 0;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // barCheckItem2
            // 
            this.barCheckItem2.Caption = "c2";
            this.barCheckItem2.Id = 1;
            this.barCheckItem2.Name = "barCheckItem2";
            // 
            // barButtonWlaczWszystkieFiltry
            // 
            this.barButtonWlaczWszystkieFiltry.Caption = "{wlacz_wszystkie}".Translate("Włącz wszystkie");
            this.barButtonWlaczWszystkieFiltry.Id = 2;
            this.barButtonWlaczWszystkieFiltry.Name = "barButtonWlaczWszystkieFiltry";
            this.barButtonWlaczWszystkieFiltry.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonWlaczWszystkieFiltry_ItemClick);
            // 
            // barLinkContainerItem1
            // 
            this.barLinkContainerItem1.Caption = "barLinkContainerItem1";
            this.barLinkContainerItem1.Id = 3;
            this.barLinkContainerItem1.Name = "barLinkContainerItem1";
            // 
            // barButtonWylaczWszystkieFiltry
            // 
            this.barButtonWylaczWszystkieFiltry.Caption = "{wylacz_wszystkie}".Translate("Wyłącz wszystkie");
            this.barButtonWylaczWszystkieFiltry.Id = 4;
            this.barButtonWylaczWszystkieFiltry.Name = "barButtonWylaczWszystkieFiltry";
            this.barButtonWylaczWszystkieFiltry.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonWylaczWszystkieFiltry_ItemClick);
            // 
            // barLinkContainerItem2
            // 
            this.barLinkContainerItem2.Caption = "barLinkContainerItem2";
            this.barLinkContainerItem2.Id = 5;
            this.barLinkContainerItem2.Name = "barLinkContainerItem2";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "---------------------";
            this.barStaticItem1.Id = 6;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // barButtonResetujWartosci
            // 
            this.barButtonResetujWartosci.Caption = "{resetuj_wartosci}".Translate("Resetuj wartości");
            this.barButtonResetujWartosci.Id = 7;
            this.barButtonResetujWartosci.Name = "barButtonResetujWartosci";
            this.barButtonResetujWartosci.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonResetujWartosci_ItemClick);
            // 
            // barStaticItem2
            // 
            this.barStaticItem2.Caption = "{dostepne_filtry}".Translate("Dostępne filtry");
            this.barStaticItem2.Id = 8;
            this.barStaticItem2.Name = "barStaticItem2";
            // 
            // barButtonDomyslneFiltry
            // 
            this.barButtonDomyslneFiltry.Caption = "{domyslne_filtry}".Translate("Domyślne filtry");
            this.barButtonDomyslneFiltry.Id = 9;
            this.barButtonDomyslneFiltry.Name = "barButtonDomyslneFiltry";
            this.barButtonDomyslneFiltry.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonDomyslneFiltry_ItemClick);
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "barButtonItem2";
            this.barButtonItem2.Id = 11;
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // bbiSzablonWczytaj
            // 
            this.bbiSzablonWczytaj.Caption = "{wczytaj}".Translate("Wczytaj");
            this.bbiSzablonWczytaj.Id = 12;
            this.bbiSzablonWczytaj.Name = "bbiSzablonWczytaj";
            // 
            // bbiSzablonZapisz
            // 
            this.bbiSzablonZapisz.Caption = "{zapisz}".Translate("Zapisz");
            this.bbiSzablonZapisz.Id = 13;
            this.bbiSzablonZapisz.ImageOptions.ImageIndex = 1;
            this.bbiSzablonZapisz.ImageOptions.LargeImage = Ikony16.Save;
            this.bbiSzablonZapisz.Name = "bbiSzablonZapisz";
            this.bbiSzablonZapisz.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSzablonZapisz_ItemClick);
            // 
            // bbiSzablonZapiszJako
            // 
            this.bbiSzablonZapiszJako.Caption = "{zapisz_jako}".Translate("Zapisz jako");
            this.bbiSzablonZapiszJako.Id = 14;
            this.bbiSzablonZapiszJako.ImageOptions.ImageIndex = 1;
            this.bbiSzablonZapiszJako.Name = "bbiSzablonZapiszJako";
            this.bbiSzablonZapiszJako.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSzablonZapiszJako_ItemClick);
            // 
            // bbiSzablonUsuń
            // 
            this.bbiSzablonUsuń.Caption = "{usun}".Translate("Usuń");
            this.bbiSzablonUsuń.Id = 15;
            this.bbiSzablonUsuń.ImageOptions.ImageIndex = 0;
            this.bbiSzablonUsuń.Name = "bbiSzablonUsuń";
            this.bbiSzablonUsuń.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSzablonUsuń_ItemClick);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "{dokumenty}".Translate("Dokumenty");
            this.barButtonItem1.Id = 16;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "{opcje}".Translate("Opcje");
            this.barButtonItem3.Id = 17;
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = "{zmiana_hasla}".Translate("Zmiana hasła");
            this.barButtonItem4.Id = 18;
            this.barButtonItem4.Name = "barButtonItem4";
            // 
            // barButtonItem5
            // 
            this.barButtonItem5.Caption = "{wyloguj}".Translate("Wyloguj");
            this.barButtonItem5.Id = 19;
            this.barButtonItem5.Name = "barButtonItem5";
            // 
            // barItemWczytaj
            // 
            this.barItemWczytaj.Caption = "{wczytaj}".Translate("Wczytaj");
            this.barItemWczytaj.Id = 20;
            this.barItemWczytaj.ImageOptions.ImageIndex = 2;
            this.barItemWczytaj.Name = "barItemWczytaj";
            // 
            // barButtonWyloguj
            // 
            this.barButtonWyloguj.Caption = "{wyloguj}".Translate("Wyloguj");
            this.barButtonWyloguj.Id = 22;
            this.barButtonWyloguj.Name = "barButtonWyloguj";
            // 
            // barHeaderItem1
            // 
            this.barHeaderItem1.Caption = "barHeaderItem1";
            this.barHeaderItem1.Id = 23;
            this.barHeaderItem1.Name = "barHeaderItem1";
            // 
            // bbiSzablonEdytuj
            // 
            this.bbiSzablonEdytuj.Caption = "{edytuj}".Translate("Edytuj");
            this.bbiSzablonEdytuj.Id = 24;
            this.bbiSzablonEdytuj.ImageOptions.ImageIndex = 6;
            this.bbiSzablonEdytuj.Name = "bbiSzablonEdytuj";
            this.bbiSzablonEdytuj.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSzablonEdytuj_ItemClick);
            // 
            // barButtonZmianaHasla
            // 
            this.barButtonZmianaHasla.Caption = "{zmiana_hasla}".Translate("Zmiana hasła");
            this.barButtonZmianaHasla.Id = 27;
            this.barButtonZmianaHasla.Name = "barButtonZmianaHasla";
            // 
            // barButtonKomunikaty
            // 
            this.barButtonKomunikaty.Caption = "{komunikaty}".Translate("Komunikaty");
            this.barButtonKomunikaty.Id = 28;
            this.barButtonKomunikaty.Name = "barButtonKomunikaty";
            // 
            // barButtonOProgramie
            // 
            this.barButtonOProgramie.Caption = "{o_programie}".Translate("O programie");
            this.barButtonOProgramie.Id = 30;
            this.barButtonOProgramie.Name = "barButtonOProgramie";
            // 
            // barLargeButtonItem1
            // 
            this.barLargeButtonItem1.Caption = "test";
            this.barLargeButtonItem1.Id = 31;
            this.barLargeButtonItem1.Name = "barLargeButtonItem1";
            // 
            // barButtonZapiszDomyslneFiltry
            // 
            this.barButtonZapiszDomyslneFiltry.Caption = "{zapisz_domyslne_filtry}".Translate("Zapisz domyślne filtry");
            this.barButtonZapiszDomyslneFiltry.Id = 32;
            this.barButtonZapiszDomyslneFiltry.Name = "barButtonZapiszDomyslneFiltry";
            this.barButtonZapiszDomyslneFiltry.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonZapiszDomyslneFiltry_ItemClick);
            // 
            // ddbSzablony
            // 
            this.ddbSzablony.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ddbSzablony.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
            this.ddbSzablony.DropDownControl = this.popupMenuSzablony;
            this.ddbSzablony.Location = new System.Drawing.Point(675, 36);
            this.ddbSzablony.MenuManager = this.barManagerPopup;
            this.ddbSzablony.Name = "ddbSzablony";
            this.barManagerPopup.SetPopupContextMenu(this.ddbSzablony, this.popupMenuSzablony);
            this.ddbSzablony.Size = new System.Drawing.Size(105, 27);
            this.ddbSzablony.TabIndex = 6;
            this.ddbSzablony.Text = "{szablony}".Translate("Szablony");
            // 
            // popupMenuSzablony
            // 
            this.popupMenuSzablony.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemWczytaj),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSzablonZapisz),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSzablonZapiszJako),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSzablonEdytuj),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSzablonUsuń)});
            this.popupMenuSzablony.Manager = this.barManagerPopup;
            this.popupMenuSzablony.Name = "popupMenuSzablony";
            this.popupMenuSzablony.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuSzablony_BeforePopup);
            // 
            // ddbFiltry
            // 
            this.ddbFiltry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ddbFiltry.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
            this.ddbFiltry.DropDownControl = this.popupMenuFiltry;
            this.ddbFiltry.Location = new System.Drawing.Point(675, 5);
            this.ddbFiltry.MenuManager = this.barManagerPopup;
            this.ddbFiltry.Name = "ddbFiltry";
            this.barManagerPopup.SetPopupContextMenu(this.ddbFiltry, this.popupMenuFiltry);
            this.ddbFiltry.Size = new System.Drawing.Size(105, 27);
            this.ddbFiltry.TabIndex = 5;
            this.ddbFiltry.Text = "{filtry}".Translate("Filtry");
            // 
            // popupMenuFiltry
            // 
            this.popupMenuFiltry.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonWlaczWszystkieFiltry),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonWylaczWszystkieFiltry),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDomyslneFiltry),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonResetujWartosci),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonZapiszDomyslneFiltry)});
            this.popupMenuFiltry.Manager = this.barManagerPopup;
            this.popupMenuFiltry.Name = "popupMenuFiltry";
            this.popupMenuFiltry.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuFiltry_BeforePopup);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelControl1.Appearance.Options.UseBackColor = true;
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseTextOptions = true;
            this.labelControl1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl1.Location = new System.Drawing.Point(5, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(793, 32);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "{szablony_raportow}";
            // 
            // tpRaport
            // 
            this.tpRaport.Controls.Add(this.panelControl1);
            this.tpRaport.Name = "tpRaport";
            this.tpRaport.Size = new System.Drawing.Size(803, 655);
            this.tpRaport.Text = "{raport}".Translate("Raport");
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.panelFilters);
            this.panelControl1.Controls.Add(this.panelReportInfo);
            this.panelControl1.Controls.Add(this.panelOptions);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Padding = new System.Windows.Forms.Padding(5);
            this.panelControl1.Size = new System.Drawing.Size(803, 655);
            this.panelControl1.TabIndex = 3;
            // 
            // panelFilters
            // 
            this.panelFilters.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panelFilters.Appearance.Options.UseBackColor = true;
            this.panelFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFilters.Location = new System.Drawing.Point(5, 107);
            this.panelFilters.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelFilters.Name = "panelFilters";
            this.panelFilters.Size = new System.Drawing.Size(793, 543);
            this.panelFilters.TabIndex = 0;
            // 
            // panelReportInfo
            // 
            this.panelReportInfo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelReportInfo.Controls.Add(this.labelNazwaRaportu);
            this.panelReportInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelReportInfo.Location = new System.Drawing.Point(5, 75);
            this.panelReportInfo.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.panelReportInfo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelReportInfo.Name = "panelReportInfo";
            this.panelReportInfo.Size = new System.Drawing.Size(793, 32);
            this.panelReportInfo.TabIndex = 0;
            // 
            // labelNazwaRaportu
            // 
            this.labelNazwaRaportu.Appearance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelNazwaRaportu.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelNazwaRaportu.Appearance.Options.UseBackColor = true;
            this.labelNazwaRaportu.Appearance.Options.UseFont = true;
            this.labelNazwaRaportu.Appearance.Options.UseTextOptions = true;
            this.labelNazwaRaportu.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelNazwaRaportu.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelNazwaRaportu.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelNazwaRaportu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNazwaRaportu.Location = new System.Drawing.Point(0, 0);
            this.labelNazwaRaportu.Name = "labelNazwaRaportu";
            this.labelNazwaRaportu.Size = new System.Drawing.Size(793, 32);
            this.labelNazwaRaportu.TabIndex = 0;
            this.labelNazwaRaportu.Text = "labelControl2";
            // 
            // panelOptions
            // 
            this.panelOptions.Controls.Add(this.ddbSzablony);
            this.panelOptions.Controls.Add(this.btnWykres);
            this.panelOptions.Controls.Add(this.ddbFiltry);
            this.panelOptions.Controls.Add(this.btnPodglad);
            this.panelOptions.Controls.Add(this.btnEksportuj);
            this.panelOptions.Controls.Add(this.btnDrukujInna);
            this.panelOptions.Controls.Add(this.btnDrukujDomyslna);
            this.panelOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelOptions.Enabled = false;
            this.panelOptions.Location = new System.Drawing.Point(5, 5);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Size = new System.Drawing.Size(793, 70);
            this.panelOptions.TabIndex = 0;
            // 
            // btnWykres
            // 
            this.btnWykres.ImageOptions.Image = Ikony16.Graph;
            this.btnWykres.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btnWykres.Location = new System.Drawing.Point(122, 9);
            this.btnWykres.Name = "btnWykres";
            this.btnWykres.Size = new System.Drawing.Size(107, 50);
            this.btnWykres.TabIndex = 9;
            this.btnWykres.Text = "{wykres}".Translate("Wykres");
            this.btnWykres.Click += new System.EventHandler(this.btnWykres_Click);
            // 
            // btnPodglad
            // 
            this.btnPodglad.ImageOptions.Image = Ikony16.Zoom;
            this.btnPodglad.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btnPodglad.Location = new System.Drawing.Point(10, 9);
            this.btnPodglad.Name = "btnPodglad";
            this.btnPodglad.Size = new System.Drawing.Size(107, 50);
            this.btnPodglad.TabIndex = 8;
            this.btnPodglad.Text = "{podglad}".Translate("Podgląd");
            this.btnPodglad.Click += new System.EventHandler(this.btnPodglad_Click);
            // 
            // btnEksportuj
            // 
            this.btnEksportuj.ImageOptions.Image = Ikony16.Save;
            this.btnEksportuj.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btnEksportuj.Location = new System.Drawing.Point(458, 9);
            this.btnEksportuj.Name = "btnEksportuj";
            this.btnEksportuj.Size = new System.Drawing.Size(107, 50);
            this.btnEksportuj.TabIndex = 7;
            this.btnEksportuj.Text = "{eksportuj}".Translate("Eksportuj");
            this.btnEksportuj.Click += new System.EventHandler(this.btnEksportuj_Click);
            // 
            // btnDrukujInna
            // 
            this.btnDrukujInna.ImageOptions.Image = Ikony16.Print;
            this.btnDrukujInna.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btnDrukujInna.Location = new System.Drawing.Point(346, 9);
            this.btnDrukujInna.Name = "btnDrukujInna";
            this.btnDrukujInna.Size = new System.Drawing.Size(107, 50);
            this.btnDrukujInna.TabIndex = 6;
            this.btnDrukujInna.Text = "{drukuj_na_inna}".Translate("Drukuj na inną");
            this.btnDrukujInna.Click += new System.EventHandler(this.btnDrukujInna_Click);
            // 
            // btnDrukujDomyslna
            // 
            this.btnDrukujDomyslna.ImageOptions.Image = Ikony16.Print;
            this.btnDrukujDomyslna.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btnDrukujDomyslna.Location = new System.Drawing.Point(234, 9);
            this.btnDrukujDomyslna.Name = "btnDrukujDomyslna";
            this.btnDrukujDomyslna.Size = new System.Drawing.Size(107, 50);
            this.btnDrukujDomyslna.TabIndex = 5;
            this.btnDrukujDomyslna.Text = "{drukuj_na_domyslna}".Translate("Drukuj na domyślną");
            this.btnDrukujDomyslna.Click += new System.EventHandler(this.btnDrukujDomyslna_Click);
            // 
            // panelLeft2
            // 
            this.panelLeft2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelLeft2.Controls.Add(this.accordionControl1);
            this.panelLeft2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft2.Location = new System.Drawing.Point(0, 5);
            this.panelLeft2.Name = "panelLeft2";
            this.panelLeft2.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.panelLeft2.Size = new System.Drawing.Size(200, 657);
            this.panelLeft2.TabIndex = 3;
            // 
            // accordionControl1
            // 
            this.accordionControl1.AllowItemSelection = true;
            this.accordionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accordionControl1.Elements.AddRange(new DevExpress.XtraBars.Navigation.AccordionControlElement[] {
            this.accElementSzablony});
            this.accordionControl1.ExpandElementMode = DevExpress.XtraBars.Navigation.ExpandElementMode.Single;
            this.accordionControl1.Location = new System.Drawing.Point(5, 0);
            this.accordionControl1.Name = "accordionControl1";
            this.accordionControl1.ScrollBarMode = DevExpress.XtraBars.Navigation.ScrollBarMode.Touch;
            this.accordionControl1.Size = new System.Drawing.Size(195, 657);
            this.accordionControl1.TabIndex = 0;
            this.accordionControl1.Text = "accordionControl1";
            // 
            // accElementSzablony
            // 
            this.accElementSzablony.ImageOptions.Image = Ikony16.Home;
            this.accElementSzablony.Name = "accElementSzablony";
            this.accElementSzablony.Style = DevExpress.XtraBars.Navigation.ElementStyle.Item;
            this.accElementSzablony.Text = "{^szablony_raportow}";
            this.accElementSzablony.Click += new System.EventHandler(this.accElementSzablony_Click);
            // 
            // panelStatusBar
            // 
            this.panelStatusBar.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelStatusBar.Controls.Add(this.labelKomunikaty);
            this.panelStatusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelStatusBar.Location = new System.Drawing.Point(0, 662);
            this.panelStatusBar.Name = "panelStatusBar";
            this.panelStatusBar.Size = new System.Drawing.Size(1008, 18);
            this.panelStatusBar.TabIndex = 1;
            this.panelStatusBar.Visible = false;
            // 
            // labelKomunikaty
            // 
            this.labelKomunikaty.Location = new System.Drawing.Point(7, 3);
            this.labelKomunikaty.Name = "labelKomunikaty";
            this.labelKomunikaty.Size = new System.Drawing.Size(185, 13);
            this.labelKomunikaty.TabIndex = 3;
            this.labelKomunikaty.Text = "Masz 0 nieprzeczytanych komunikatów";
            this.labelKomunikaty.Click += new System.EventHandler(this.labelKomunikaty_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "XML|*.xml";
            // 
            // sfDialog
            // 
            this.sfDialog.Filter = "PDF|*.pdf|Excel|*.xls|Excel|*.xlsx";
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControl1);
            this.barManager1.DockControls.Add(this.barDockControl2);
            this.barManager1.DockControls.Add(this.barDockControl3);
            this.barManager1.DockControls.Add(this.barDockControl4);
            this.barManager1.Form = this;
            // 
            // barDockControl1
            // 
            this.barDockControl1.CausesValidation = false;
            this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControl1.Location = new System.Drawing.Point(0, 0);
            this.barDockControl1.Manager = this.barManager1;
            this.barDockControl1.Size = new System.Drawing.Size(1008, 0);
            // 
            // barDockControl2
            // 
            this.barDockControl2.CausesValidation = false;
            this.barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControl2.Location = new System.Drawing.Point(0, 700);
            this.barDockControl2.Manager = this.barManager1;
            this.barDockControl2.Size = new System.Drawing.Size(1008, 0);
            // 
            // barDockControl3
            // 
            this.barDockControl3.CausesValidation = false;
            this.barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControl3.Location = new System.Drawing.Point(0, 0);
            this.barDockControl3.Manager = this.barManager1;
            this.barDockControl3.Size = new System.Drawing.Size(0, 700);
            // 
            // barDockControl4
            // 
            this.barDockControl4.CausesValidation = false;
            this.barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControl4.Location = new System.Drawing.Point(1008, 0);
            this.barDockControl4.Manager = this.barManager1;
            this.barDockControl4.Size = new System.Drawing.Size(0, 700);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 700);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.barDockControl3);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl2);
            this.Controls.Add(this.barDockControl1);
            this.DoubleBuffered = true;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("MainForm.IconOptions.Icon")));
            this.Name = "MainForm";
            this.Text = "iKSORIS-Raporty";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).EndInit();
            this.panelMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelRight)).EndInit();
            this.panelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.tpSzablony.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSzablony)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.szablonRaportuBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewSzablony)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repItemSzablonPrzejdz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repItemSzablonEdytuj)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repItemSzablonUsun)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerPopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuSzablony)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuFiltry)).EndInit();
            this.tpRaport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelReportInfo)).EndInit();
            this.panelReportInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelOptions)).EndInit();
            this.panelOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft2)).EndInit();
            this.panelLeft2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.accordionControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelStatusBar)).EndInit();
            this.panelStatusBar.ResumeLayout(false);
            this.panelStatusBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelMain;
        private DevExpress.XtraEditors.PanelControl panelStatusBar;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private DevExpress.XtraEditors.LabelControl labelKomunikaty;
        private DevExpress.XtraEditors.PanelControl panelReportInfo;
        private DevExpress.XtraEditors.XtraScrollableControl panelFilters;
        private DevExpress.XtraEditors.DropDownButton ddbFiltry;
        private DevExpress.XtraBars.BarManager barManagerPopup;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.BarCheckItem barCheckItem2;
        private DevExpress.XtraBars.PopupMenu popupMenuFiltry;
        private DevExpress.XtraBars.BarButtonItem barButtonWlaczWszystkieFiltry;
        private DevExpress.XtraBars.BarButtonItem barButtonWylaczWszystkieFiltry;
        private DevExpress.XtraBars.BarLinkContainerItem barLinkContainerItem1;
        private DevExpress.XtraEditors.LabelControl labelNazwaRaportu;
        private DevExpress.XtraBars.BarButtonItem barButtonResetujWartosci;
        private DevExpress.XtraBars.BarLinkContainerItem barLinkContainerItem2;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonDomyslneFiltry;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.DropDownButton ddbSzablony;
        private DevExpress.XtraEditors.PanelControl panelOptions;
        private DevExpress.XtraEditors.SimpleButton btnWykres;
        private DevExpress.XtraEditors.SimpleButton btnPodglad;
        private DevExpress.XtraEditors.SimpleButton btnEksportuj;
        private DevExpress.XtraEditors.SimpleButton btnDrukujInna;
        private DevExpress.XtraEditors.SimpleButton btnDrukujDomyslna;
        private DevExpress.XtraBars.PopupMenu popupMenuSzablony;
        private DevExpress.XtraBars.BarButtonItem bbiSzablonWczytaj;
        private DevExpress.XtraBars.BarButtonItem bbiSzablonZapisz;
        private DevExpress.XtraBars.BarButtonItem bbiSzablonZapiszJako;
        private DevExpress.XtraBars.BarButtonItem bbiSzablonUsuń;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarSubItem barItemWczytaj;
        private DevExpress.XtraBars.BarButtonItem barButtonWyloguj;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem1;
        private System.Windows.Forms.ImageList imageList1;
        private DevExpress.XtraBars.BarButtonItem bbiSzablonEdytuj;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage tpRaport;
        private DevExpress.XtraTab.XtraTabPage tpSzablony;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraGrid.GridControl gridSzablony;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewSzablony;
        private System.Windows.Forms.BindingSource szablonRaportuBindingSource;
        private DevExpress.XtraGrid.Columns.GridColumn colNazwa;
        private DevExpress.XtraGrid.Columns.GridColumn colUwagi;
        private DevExpress.XtraGrid.Columns.GridColumn colRaport;
        private DevExpress.XtraEditors.PanelControl panelRight;
        private DevExpress.XtraGrid.Columns.GridColumn colWlasciciel;
        private DevExpress.XtraGrid.Columns.GridColumn colWlasny;
        private DevExpress.XtraGrid.Columns.GridColumn colSzablonPrzejdz;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repItemSzablonPrzejdz;
        private DevExpress.XtraGrid.Columns.GridColumn colSzablonEdytuj;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repItemSzablonEdytuj;
        private DevExpress.XtraGrid.Columns.GridColumn colSzablonUsun;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repItemSzablonUsun;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraGrid.Columns.GridColumn colPubliczny;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.SaveFileDialog sfDialog;
        private DevExpress.XtraEditors.PanelControl panelLeft2;
        private DevExpress.XtraBars.Navigation.AccordionControl accordionControl1;
        private DevExpress.XtraBars.Navigation.AccordionControlElement accElementSzablony;
        private DevExpress.XtraBars.BarButtonItem barButtonZmianaHasla;
        private DevExpress.XtraBars.BarButtonItem barButtonKomunikaty;
        private DevExpress.XtraBars.BarButtonItem barButtonOProgramie;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarButtonItem barButtonZapiszDomyslneFiltry;
    }
}
