using System;
using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class DateRangeFilter
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.dateEditOd = new DevExpress.XtraEditors.DateEdit();
            this.panelControl1 = new SimplePanel();
            this.dateEditDo = new DevExpress.XtraEditors.DateEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.devBindableComboBox1 = new AlraRel.DevExpressTools.ComboBox.DevBindableComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditOd.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditOd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDo.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devBindableComboBox1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // dateEditOd
            // 
            this.dateEditOd.Dock = System.Windows.Forms.DockStyle.Left;
            this.dateEditOd.EditValue = null;
            this.dateEditOd.Location = new System.Drawing.Point(20, 0);
            this.dateEditOd.Name = "dateEditOd";
            this.dateEditOd.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateEditOd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditOd.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditOd.Size = new System.Drawing.Size(100, 20);
            this.dateEditOd.TabIndex = 1;
            this.dateEditOd.EditValueChanged += new System.EventHandler(this.dateEditOd_EditValueChanged);
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.dateEditDo);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.dateEditOd);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Location = new System.Drawing.Point(152, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.panelControl1.Size = new System.Drawing.Size(275, 22);
            this.panelControl1.TabIndex = 3;
            // 
            // dateEditDo
            // 
            this.dateEditDo.Dock = System.Windows.Forms.DockStyle.Left;
            this.dateEditDo.EditValue = null;
            this.dateEditDo.Location = new System.Drawing.Point(144, 0);
            this.dateEditDo.Name = "dateEditDo";
            this.dateEditDo.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.dateEditDo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditDo.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditDo.Size = new System.Drawing.Size(100, 20);
            this.dateEditDo.TabIndex = 3;
            this.dateEditDo.EditValueChanged += new System.EventHandler(this.dateEditDo_EditValueChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl2.Location = new System.Drawing.Point(120, 0);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Padding = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.labelControl2.Size = new System.Drawing.Size(24, 19);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "do";
            // 
            // devBindableComboBox1
            // 
            this.devBindableComboBox1.DataSource = null;
            this.devBindableComboBox1.DisplayMember = null;
            this.devBindableComboBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.devBindableComboBox1.EmptyLabel = "{wybierz}".Translate("Wybierz");
            this.devBindableComboBox1.EmptyValue = 0;
            this.devBindableComboBox1.EnableEmptyValue = false;
            this.devBindableComboBox1.Location = new System.Drawing.Point(0, 0);
            this.devBindableComboBox1.Name = "devBindableComboBox1";
            this.devBindableComboBox1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.devBindableComboBox1.Properties.DisplayMember = "DisplayValue";
            this.devBindableComboBox1.Properties.DropDownRows = 1;
            this.devBindableComboBox1.Properties.ShowFooter = false;
            this.devBindableComboBox1.Properties.ShowHeader = false;
            this.devBindableComboBox1.Properties.ValueMember = "Value";
            this.devBindableComboBox1.ScrollEnabled = true;
            this.devBindableComboBox1.SelectedIndex = -1;
            this.devBindableComboBox1.SelectedItemTag = null;
            this.devBindableComboBox1.SelectedValue = null;
            this.devBindableComboBox1.Size = new System.Drawing.Size(152, 20);
            this.devBindableComboBox1.TabIndex = 0;
            this.devBindableComboBox1.ValueMember = null;
            this.devBindableComboBox1.EditValueChanged += new System.EventHandler(this.devBindableComboBox1_EditValueChanged);
            // 
            // DateRangeFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.devBindableComboBox1);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(430, 22);
            this.Name = "DateRangeFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(732, 22);
            ((System.ComponentModel.ISupportInitialize)(this.dateEditOd.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditOd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDo.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devBindableComboBox1.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AlraRel.DevExpressTools.ComboBox.DevBindableComboBox devBindableComboBox1;
        private DevExpress.XtraEditors.DateEdit dateEditOd;
        private SimplePanel panelControl1;
        private DevExpress.XtraEditors.DateEdit dateEditDo;
        private DevExpress.XtraEditors.LabelControl labelControl2;
    }
}
