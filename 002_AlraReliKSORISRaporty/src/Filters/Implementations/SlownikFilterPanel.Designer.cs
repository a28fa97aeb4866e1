using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class SlownikFilterPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlownikFilterPanel));
            this.devBindableMultiComboBox1 = new AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox();
            this.labelSlownikNazwa = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.devBindableMultiComboBox1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // devBindableMultiComboBox1
            // 
            this.devBindableMultiComboBox1.DataSource = ((System.Collections.IEnumerable)(resources.GetObject("devBindableMultiComboBox1.DataSource")));
            this.devBindableMultiComboBox1.DisplayMember = "Nazwa";
            this.devBindableMultiComboBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.devBindableMultiComboBox1.EditValue = resources.GetObject("devBindableMultiComboBox1.EditValue");
            this.devBindableMultiComboBox1.EmptyLabel = "{wybierz}".Translate("Wybierz");
            this.devBindableMultiComboBox1.Location = new System.Drawing.Point(175, 3);
            this.devBindableMultiComboBox1.Multiple = true;
            this.devBindableMultiComboBox1.Name = "devBindableMultiComboBox1";
            this.devBindableMultiComboBox1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.devBindableMultiComboBox1.Properties.DataSource = resources.GetObject("devBindableMultiComboBox1.Properties.DataSource");
            this.devBindableMultiComboBox1.Properties.DisplayMember = "Nazwa";
            this.devBindableMultiComboBox1.Properties.EditValueType = DevExpress.XtraEditors.Repository.EditValueTypeCollection.List;
            this.devBindableMultiComboBox1.Properties.ValueMember = "Id";
            this.devBindableMultiComboBox1.ScrollEnabled = true;
            this.devBindableMultiComboBox1.SelectedItems = ((System.Collections.Generic.List<object>)(resources.GetObject("devBindableMultiComboBox1.SelectedItems")));
            this.devBindableMultiComboBox1.Size = new System.Drawing.Size(351, 20);
            this.devBindableMultiComboBox1.TabIndex = 1;
            this.devBindableMultiComboBox1.ValueMember = "Id";
            this.devBindableMultiComboBox1.EditValueChanged += new System.EventHandler(this.devBindableMultiComboBox1_EditValueChanged);
            // 
            // labelSlownikNazwa
            // 
            this.labelSlownikNazwa.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelSlownikNazwa.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelSlownikNazwa.Location = new System.Drawing.Point(3, 3);
            this.labelSlownikNazwa.Name = "labelSlownikNazwa";
            this.labelSlownikNazwa.Size = new System.Drawing.Size(172, 19);
            this.labelSlownikNazwa.TabIndex = 2;
            this.labelSlownikNazwa.Text = "labelControl1";
            // 
            // SlownikFilterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.devBindableMultiComboBox1);
            this.Controls.Add(this.labelSlownikNazwa);
            this.Name = "SlownikFilterPanel";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(668, 25);
            ((System.ComponentModel.ISupportInitialize)(this.devBindableMultiComboBox1.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox devBindableMultiComboBox1;
        private DevExpress.XtraEditors.LabelControl labelSlownikNazwa;
    }
}
