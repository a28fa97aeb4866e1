namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class KontrahentZgodyFilterPanel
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
            this.labelSlownikNazwa = new DevExpress.XtraEditors.LabelControl();
            this.cbZgoda = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cbZgoda.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSlownikNazwa
            // 
            this.labelSlownikNazwa.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelSlownikNazwa.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelSlownikNazwa.Location = new System.Drawing.Point(3, 3);
            this.labelSlownikNazwa.Name = "labelSlownikNazwa";
            this.labelSlownikNazwa.Size = new System.Drawing.Size(172, 19);
            this.labelSlownikNazwa.TabIndex = 2;
            this.labelSlownikNazwa.Text = "labelControl1";
            // 
            // cbZgoda
            // 
            this.cbZgoda.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbZgoda.EditValue = null;
            this.cbZgoda.Location = new System.Drawing.Point(175, 3);
            this.cbZgoda.Name = "cbZgoda";
            this.cbZgoda.Properties.AllowGrayed = true;
            this.cbZgoda.Properties.Caption = "";
            this.cbZgoda.Size = new System.Drawing.Size(490, 20);
            this.cbZgoda.TabIndex = 5;
            this.cbZgoda.EditValueChanged += new System.EventHandler(this.devBindableMultiComboBox1_EditValueChanged);
            // 
            // KontrahentZgodyFilterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbZgoda);
            this.Controls.Add(this.labelSlownikNazwa);
            this.Name = "KontrahentZgodyFilterPanel";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(668, 25);
            ((System.ComponentModel.ISupportInitialize)(this.cbZgoda.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelSlownikNazwa;
        private DevExpress.XtraEditors.CheckEdit cbZgoda;
    }
}
