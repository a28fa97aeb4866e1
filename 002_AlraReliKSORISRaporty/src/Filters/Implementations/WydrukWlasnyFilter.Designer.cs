using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class WydrukWlasnyFilter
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

        private void InitializeComponent()
        {
            this.comboPolaDanych = new AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox();
            this.pcKolumny = new SimplePanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl2 = new SimplePanel();
            this.pcPodsumowanie = new SimplePanel();
            this.cbPodsumowanie = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.pcTytuł = new SimplePanel();
            this.tbTytul = new DevExpress.XtraEditors.TextEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.pcOrientacja = new SimplePanel();
            this.cbOrientacja = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.pcPokazSzczegoly = new SimplePanel();
            this.cbPokazSzczegoly = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.pcKolumnaLP = new SimplePanel();
            this.cbKolumnaLP = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.pcSortowanie = new SimplePanel();
            this.cbSortowanie = new AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.pcDokladnoscObliczen = new SimplePanel();
            this.spinEdit1 = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.comboPolaDanych.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcKolumny)).BeginInit();
            this.pcKolumny.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcPodsumowanie)).BeginInit();
            this.pcPodsumowanie.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbPodsumowanie.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcTytuł)).BeginInit();
            this.pcTytuł.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbTytul.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcOrientacja)).BeginInit();
            this.pcOrientacja.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOrientacja.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcPokazSzczegoly)).BeginInit();
            this.pcPokazSzczegoly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbPokazSzczegoly.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcKolumnaLP)).BeginInit();
            this.pcKolumnaLP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbKolumnaLP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcSortowanie)).BeginInit();
            this.pcSortowanie.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbSortowanie.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDokladnoscObliczen)).BeginInit();
            this.pcDokladnoscObliczen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // comboPolaDanych
            // 
            this.comboPolaDanych.DisplayMember = "";
            this.comboPolaDanych.Dock = System.Windows.Forms.DockStyle.Left;
            this.comboPolaDanych.EmptyLabel = "Wybierz";
            this.comboPolaDanych.Location = new System.Drawing.Point(120, 0);
            this.comboPolaDanych.Multiple = true;
            this.comboPolaDanych.Name = "comboPolaDanych";
            this.comboPolaDanych.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboPolaDanych.Properties.EditValueType = DevExpress.XtraEditors.Repository.EditValueTypeCollection.List;
            this.comboPolaDanych.ScrollEnabled = true;
            this.comboPolaDanych.SelectedItems = null;
            this.comboPolaDanych.Size = new System.Drawing.Size(324, 20);
            this.comboPolaDanych.TabIndex = 1;
            this.comboPolaDanych.ValueMember = "";
            // 
            // pcKolumny
            // 
            this.pcKolumny.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcKolumny.Controls.Add(this.comboPolaDanych);
            this.pcKolumny.Controls.Add(this.labelControl1);
            this.pcKolumny.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcKolumny.Location = new System.Drawing.Point(0, 0);
            this.pcKolumny.Name = "pcKolumny";
            this.pcKolumny.Size = new System.Drawing.Size(475, 23);
            this.pcKolumny.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.AllowHtmlString = true;
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl1.Location = new System.Drawing.Point(0, 0);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl1.Size = new System.Drawing.Size(120, 23);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Kolumny <color=red>*</color>";
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.pcPodsumowanie);
            this.panelControl2.Controls.Add(this.pcTytuł);
            this.panelControl2.Controls.Add(this.pcOrientacja);
            this.panelControl2.Controls.Add(this.pcPokazSzczegoly);
            this.panelControl2.Controls.Add(this.pcKolumnaLP);
            this.panelControl2.Controls.Add(this.pcSortowanie);
            this.panelControl2.Controls.Add(this.pcDokladnoscObliczen);
            this.panelControl2.Controls.Add(this.pcKolumny);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(475, 195);
            this.panelControl2.TabIndex = 3;
            // 
            // pcPodsumowanie
            // 
            this.pcPodsumowanie.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcPodsumowanie.Controls.Add(this.cbPodsumowanie);
            this.pcPodsumowanie.Controls.Add(this.labelControl8);
            this.pcPodsumowanie.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcPodsumowanie.Location = new System.Drawing.Point(0, 161);
            this.pcPodsumowanie.Name = "pcPodsumowanie";
            this.pcPodsumowanie.Size = new System.Drawing.Size(475, 23);
            this.pcPodsumowanie.TabIndex = 9;
            // 
            // cbPodsumowanie
            // 
            this.cbPodsumowanie.Location = new System.Drawing.Point(120, 2);
            this.cbPodsumowanie.Name = "cbPodsumowanie";
            this.cbPodsumowanie.Properties.Caption = "";
            this.cbPodsumowanie.Size = new System.Drawing.Size(75, 19);
            this.cbPodsumowanie.TabIndex = 1;
            // 
            // labelControl8
            // 
            this.labelControl8.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl8.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl8.Location = new System.Drawing.Point(0, 0);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl8.Size = new System.Drawing.Size(120, 23);
            this.labelControl8.TabIndex = 0;
            this.labelControl8.Text = "Podsumowanie";
            // 
            // pcTytuł
            // 
            this.pcTytuł.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcTytuł.Controls.Add(this.tbTytul);
            this.pcTytuł.Controls.Add(this.labelControl7);
            this.pcTytuł.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcTytuł.Location = new System.Drawing.Point(0, 138);
            this.pcTytuł.Name = "pcTytuł";
            this.pcTytuł.Size = new System.Drawing.Size(475, 23);
            this.pcTytuł.TabIndex = 8;
            // 
            // tbTytul
            // 
            this.tbTytul.Location = new System.Drawing.Point(120, 2);
            this.tbTytul.Name = "tbTytul";
            this.tbTytul.Size = new System.Drawing.Size(324, 20);
            this.tbTytul.TabIndex = 1;
            // 
            // labelControl7
            // 
            this.labelControl7.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl7.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl7.Location = new System.Drawing.Point(0, 0);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl7.Size = new System.Drawing.Size(120, 23);
            this.labelControl7.TabIndex = 0;
            this.labelControl7.Text = "Tytuł";
            // 
            // pcOrientacja
            // 
            this.pcOrientacja.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcOrientacja.Controls.Add(this.cbOrientacja);
            this.pcOrientacja.Controls.Add(this.labelControl6);
            this.pcOrientacja.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcOrientacja.Location = new System.Drawing.Point(0, 115);
            this.pcOrientacja.Name = "pcOrientacja";
            this.pcOrientacja.Size = new System.Drawing.Size(475, 23);
            this.pcOrientacja.TabIndex = 7;
            // 
            // cbOrientacja
            // 
            this.cbOrientacja.EditValue = "{pozioma}".Translate("Pozioma");
            this.cbOrientacja.Location = new System.Drawing.Point(120, 2);
            this.cbOrientacja.Name = "cbOrientacja";
            this.cbOrientacja.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbOrientacja.Properties.Items.AddRange(new object[] {
            "{pozioma}".Translate("Pozioma"),
            "{pionowa}".Translate("Pionowa")});
            this.cbOrientacja.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbOrientacja.Size = new System.Drawing.Size(165, 20);
            this.cbOrientacja.TabIndex = 1;
            // 
            // labelControl6
            // 
            this.labelControl6.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl6.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl6.Location = new System.Drawing.Point(0, 0);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl6.Size = new System.Drawing.Size(120, 23);
            this.labelControl6.TabIndex = 0;
            this.labelControl6.Text = "Orientacja";
            // 
            // pcPokazSzczegoly
            // 
            this.pcPokazSzczegoly.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcPokazSzczegoly.Controls.Add(this.cbPokazSzczegoly);
            this.pcPokazSzczegoly.Controls.Add(this.labelControl5);
            this.pcPokazSzczegoly.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcPokazSzczegoly.Location = new System.Drawing.Point(0, 92);
            this.pcPokazSzczegoly.Name = "pcPokazSzczegoly";
            this.pcPokazSzczegoly.Size = new System.Drawing.Size(475, 23);
            this.pcPokazSzczegoly.TabIndex = 6;
            // 
            // cbPokazSzczegoly
            // 
            this.cbPokazSzczegoly.Location = new System.Drawing.Point(120, 2);
            this.cbPokazSzczegoly.Name = "cbPokazSzczegoly";
            this.cbPokazSzczegoly.Properties.Caption = "";
            this.cbPokazSzczegoly.Size = new System.Drawing.Size(75, 19);
            this.cbPokazSzczegoly.TabIndex = 1;
            // 
            // labelControl5
            // 
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl5.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl5.Location = new System.Drawing.Point(0, 0);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl5.Size = new System.Drawing.Size(120, 23);
            this.labelControl5.TabIndex = 0;
            this.labelControl5.Text = "Szczegóły";
            // 
            // pcKolumnaLP
            // 
            this.pcKolumnaLP.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcKolumnaLP.Controls.Add(this.cbKolumnaLP);
            this.pcKolumnaLP.Controls.Add(this.labelControl4);
            this.pcKolumnaLP.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcKolumnaLP.Location = new System.Drawing.Point(0, 69);
            this.pcKolumnaLP.Name = "pcKolumnaLP";
            this.pcKolumnaLP.Size = new System.Drawing.Size(475, 23);
            this.pcKolumnaLP.TabIndex = 5;
            // 
            // cbKolumnaLP
            // 
            this.cbKolumnaLP.Location = new System.Drawing.Point(120, 2);
            this.cbKolumnaLP.Name = "cbKolumnaLP";
            this.cbKolumnaLP.Properties.Caption = "";
            this.cbKolumnaLP.Size = new System.Drawing.Size(75, 19);
            this.cbKolumnaLP.TabIndex = 1;
            // 
            // labelControl4
            // 
            this.labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl4.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl4.Location = new System.Drawing.Point(0, 0);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl4.Size = new System.Drawing.Size(120, 23);
            this.labelControl4.TabIndex = 0;
            this.labelControl4.Text = "Kolumna L.P.";
            // 
            // pcSortowanie
            // 
            this.pcSortowanie.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcSortowanie.Controls.Add(this.cbSortowanie);
            this.pcSortowanie.Controls.Add(this.labelControl3);
            this.pcSortowanie.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcSortowanie.Location = new System.Drawing.Point(0, 46);
            this.pcSortowanie.Name = "pcSortowanie";
            this.pcSortowanie.Size = new System.Drawing.Size(475, 23);
            this.pcSortowanie.TabIndex = 4;
            // 
            // cbSortowanie
            // 
            this.cbSortowanie.DisplayMember = "";
            this.cbSortowanie.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbSortowanie.EmptyLabel = "Wybierz";
            this.cbSortowanie.Location = new System.Drawing.Point(120, 0);
            this.cbSortowanie.Multiple = false;
            this.cbSortowanie.Name = "cbSortowanie";
            this.cbSortowanie.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbSortowanie.Properties.EditValueType = DevExpress.XtraEditors.Repository.EditValueTypeCollection.List;
            this.cbSortowanie.Properties.SelectAllItemVisible = false;
            this.cbSortowanie.Properties.ShowButtons = false;
            this.cbSortowanie.ScrollEnabled = true;
            this.cbSortowanie.SelectedItems = null;
            this.cbSortowanie.Size = new System.Drawing.Size(324, 20);
            this.cbSortowanie.TabIndex = 1;
            this.cbSortowanie.ValueMember = "";
            // 
            // labelControl3
            // 
            this.labelControl3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl3.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl3.Location = new System.Drawing.Point(0, 0);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl3.Size = new System.Drawing.Size(120, 23);
            this.labelControl3.TabIndex = 0;
            this.labelControl3.Text = "Sortowanie";
            // 
            // pcDokladnoscObliczen
            // 
            this.pcDokladnoscObliczen.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcDokladnoscObliczen.Controls.Add(this.spinEdit1);
            this.pcDokladnoscObliczen.Controls.Add(this.labelControl2);
            this.pcDokladnoscObliczen.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcDokladnoscObliczen.Location = new System.Drawing.Point(0, 23);
            this.pcDokladnoscObliczen.Name = "pcDokladnoscObliczen";
            this.pcDokladnoscObliczen.Size = new System.Drawing.Size(475, 23);
            this.pcDokladnoscObliczen.TabIndex = 3;
            // 
            // spinEdit1
            // 
            this.spinEdit1.Dock = System.Windows.Forms.DockStyle.Left;
            this.spinEdit1.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.spinEdit1.Location = new System.Drawing.Point(120, 0);
            this.spinEdit1.Name = "spinEdit1";
            this.spinEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEdit1.Properties.IsFloatValue = false;
            this.spinEdit1.Properties.Mask.EditMask = "N00";
            this.spinEdit1.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEdit1.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEdit1.Size = new System.Drawing.Size(43, 20);
            this.spinEdit1.TabIndex = 1;
            this.spinEdit1.EditValueChanged += new System.EventHandler(this.spinEdit1_EditValueChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl2.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl2.Location = new System.Drawing.Point(0, 0);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.labelControl2.Size = new System.Drawing.Size(120, 23);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "Dokładność obliczeń";
            // 
            // WydrukWlasnyFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl2);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(680, 47);
            this.Name = "WydrukWlasnyFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(680, 195);
            ((System.ComponentModel.ISupportInitialize)(this.comboPolaDanych.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcKolumny)).EndInit();
            this.pcKolumny.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcPodsumowanie)).EndInit();
            this.pcPodsumowanie.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbPodsumowanie.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcTytuł)).EndInit();
            this.pcTytuł.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbTytul.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcOrientacja)).EndInit();
            this.pcOrientacja.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbOrientacja.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcPokazSzczegoly)).EndInit();
            this.pcPokazSzczegoly.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbPokazSzczegoly.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcKolumnaLP)).EndInit();
            this.pcKolumnaLP.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbKolumnaLP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcSortowanie)).EndInit();
            this.pcSortowanie.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbSortowanie.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDokladnoscObliczen)).EndInit();
            this.pcDokladnoscObliczen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox comboPolaDanych;
        private SimplePanel pcKolumny;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private SimplePanel panelControl2;
        private SimplePanel pcDokladnoscObliczen;
        private DevExpress.XtraEditors.SpinEdit spinEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private SimplePanel pcKolumnaLP;
        private DevExpress.XtraEditors.CheckEdit cbKolumnaLP;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private SimplePanel pcSortowanie;
        private AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox cbSortowanie;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private SimplePanel pcPokazSzczegoly;
        private DevExpress.XtraEditors.CheckEdit cbPokazSzczegoly;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private SimplePanel pcTytuł;
        private DevExpress.XtraEditors.TextEdit tbTytul;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private SimplePanel pcOrientacja;
        private DevExpress.XtraEditors.ComboBoxEdit cbOrientacja;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private SimplePanel pcPodsumowanie;
        private DevExpress.XtraEditors.CheckEdit cbPodsumowanie;
        private DevExpress.XtraEditors.LabelControl labelControl8;
    }
}
