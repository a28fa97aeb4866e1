namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class TimeFilter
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
            this.cbWlaczony = new DevExpress.XtraEditors.CheckEdit();
            this.teOd = new DevExpress.XtraEditors.TimeEdit();
            this.teDo = new DevExpress.XtraEditors.TimeEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.cbWlaczony.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teOd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDo.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cbWlaczony
            // 
            this.cbWlaczony.Location = new System.Drawing.Point(3, 2);
            this.cbWlaczony.Name = "cbWlaczony";
            this.cbWlaczony.Properties.Caption = "";
            this.cbWlaczony.Size = new System.Drawing.Size(31, 19);
            this.cbWlaczony.TabIndex = 2;
            this.cbWlaczony.CheckedChanged += new System.EventHandler(this.cbWlaczony_CheckedChanged);
            // 
            // teOd
            // 
            this.teOd.EditValue = new System.DateTime(2017, 6, 6, 0, 0, 0, 0);
            this.teOd.Enabled = false;
            this.teOd.Location = new System.Drawing.Point(29, 1);
            this.teOd.Name = "teOd";
            this.teOd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.teOd.Properties.Mask.EditMask = "HH:mm";
            this.teOd.Properties.TimeEditStyle = DevExpress.XtraEditors.Repository.TimeEditStyle.TouchUI;
            this.teOd.Size = new System.Drawing.Size(57, 20);
            this.teOd.TabIndex = 3;
            // 
            // teDo
            // 
            this.teDo.EditValue = new System.DateTime(2017, 6, 6, 0, 0, 0, 0);
            this.teDo.Enabled = false;
            this.teDo.Location = new System.Drawing.Point(104, 1);
            this.teDo.Name = "teDo";
            this.teDo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.teDo.Properties.Mask.EditMask = "HH:mm";
            this.teDo.Properties.TimeEditStyle = DevExpress.XtraEditors.Repository.TimeEditStyle.TouchUI;
            this.teDo.Size = new System.Drawing.Size(57, 20);
            this.teDo.TabIndex = 4;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(92, 5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(4, 13);
            this.labelControl1.TabIndex = 5;
            this.labelControl1.Text = "-";
            // 
            // TimeFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.teDo);
            this.Controls.Add(this.teOd);
            this.Controls.Add(this.cbWlaczony);
            this.MinimumSize = new System.Drawing.Size(430, 22);
            this.Name = "TimeFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(732, 22);
            ((System.ComponentModel.ISupportInitialize)(this.cbWlaczony.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teOd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDo.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.CheckEdit cbWlaczony;
        private DevExpress.XtraEditors.TimeEdit teOd;
        private DevExpress.XtraEditors.TimeEdit teDo;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
