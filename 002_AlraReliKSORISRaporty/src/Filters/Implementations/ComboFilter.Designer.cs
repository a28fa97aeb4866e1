using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class ComboFilter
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
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.comboBox = new AlraRel.DevExpressTools.ComboBox.DevBindableComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEdit1
            // 
            this.checkEdit1.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkEdit1.Location = new System.Drawing.Point(302, 0);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "checkEdit1";
            this.checkEdit1.Size = new System.Drawing.Size(146, 23);
            this.checkEdit1.TabIndex = 1;
            this.checkEdit1.Visible = false;
            this.checkEdit1.CheckedChanged += new System.EventHandler(this.checkEdit1_CheckedChanged);
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Location = new System.Drawing.Point(279, 0);
            this.panelControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(23, 23);
            this.panelControl1.TabIndex = 2;
            // 
            // comboBox
            // 
            this.comboBox.DataSource = null;
            this.comboBox.DisplayMember = null;
            this.comboBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.comboBox.EmptyLabel = "{wybierz}".Translate("Wybierz");
            this.comboBox.EmptyValue = 0;
            this.comboBox.EnableEmptyValue = true;
            this.comboBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox.Name = "comboBox";
            this.comboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBox.Properties.DisplayMember = "DisplayValue";
            this.comboBox.Properties.DropDownRows = 1;
            this.comboBox.Properties.ShowFooter = false;
            this.comboBox.Properties.ShowHeader = false;
            this.comboBox.Properties.ValueMember = "Value";
            this.comboBox.ScrollEnabled = true;
            this.comboBox.SelectedIndex = -1;
            this.comboBox.SelectedItemTag = null;
            this.comboBox.SelectedValue = null;
            this.comboBox.Size = new System.Drawing.Size(279, 20);
            this.comboBox.TabIndex = 2;
            this.comboBox.ValueMember = null;
            this.comboBox.EditValueChanged += new System.EventHandler(this.comboBox_EditValueChanged);
            // 
            // ComboFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkEdit1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.comboBox);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(500, 20);
            this.Name = "ComboFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(697, 23);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private AlraRel.DevExpressTools.ComboBox.DevBindableComboBox comboBox;
    }
}
