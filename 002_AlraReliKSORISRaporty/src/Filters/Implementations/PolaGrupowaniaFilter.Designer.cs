namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class PolaGrupowaniaFilter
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
            this.lbWybrane = new DevExpress.XtraEditors.ListBoxControl();
            this.lbDostepne = new DevExpress.XtraEditors.ListBoxControl();
            this.panelControl1 = new SimplePanel();
            this.btnDodaj = new DevExpress.XtraEditors.SimpleButton();
            this.btnUsun = new DevExpress.XtraEditors.SimpleButton();
            this.btnDown = new DevExpress.XtraEditors.SimpleButton();
            this.btnUp = new DevExpress.XtraEditors.SimpleButton();
            this.simplePanel1 = new SimplePanel();
            this.simplePanel2 = new SimplePanel();
            this.simplePanel3 = new SimplePanel();
            this.cbPokazDaneWKolumnach = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.lbWybrane)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDostepne)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel1)).BeginInit();
            this.simplePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel2)).BeginInit();
            this.simplePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel3)).BeginInit();
            this.simplePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbPokazDaneWKolumnach.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbWybrane
            // 
            this.lbWybrane.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbWybrane.Location = new System.Drawing.Point(245, 0);
            this.lbWybrane.Name = "lbWybrane";
            this.lbWybrane.ShowToolTipForTrimmedText = DevExpress.Utils.DefaultBoolean.True;
            this.lbWybrane.Size = new System.Drawing.Size(196, 206);
            this.lbWybrane.TabIndex = 13;
            this.lbWybrane.DoubleClick += new System.EventHandler(this.lbWybrane_DoubleClick);
            // 
            // lbDostepne
            // 
            this.lbDostepne.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbDostepne.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbDostepne.Location = new System.Drawing.Point(0, 0);
            this.lbDostepne.Name = "lbDostepne";
            this.lbDostepne.ShowToolTipForTrimmedText = DevExpress.Utils.DefaultBoolean.True;
            this.lbDostepne.Size = new System.Drawing.Size(200, 206);
            this.lbDostepne.TabIndex = 10;
            this.lbDostepne.DoubleClick += new System.EventHandler(this.lbDostepne_DoubleClick);
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.btnDodaj);
            this.panelControl1.Controls.Add(this.btnUsun);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Location = new System.Drawing.Point(200, 0);
            this.panelControl1.MaximumSize = new System.Drawing.Size(45, 0);
            this.panelControl1.MinimumSize = new System.Drawing.Size(45, 206);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(45, 206);
            this.panelControl1.TabIndex = 18;
            // 
            // btnDodaj
            // 
            this.btnDodaj.ImageOptions.Image = Ikony16.Go_forward;
            this.btnDodaj.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDodaj.Location = new System.Drawing.Point(6, 52);
            this.btnDodaj.Margin = new System.Windows.Forms.Padding(0);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.Size = new System.Drawing.Size(33, 31);
            this.btnDodaj.TabIndex = 11;
            this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
            // 
            // btnUsun
            // 
            this.btnUsun.ImageOptions.Image = Ikony16.Go_back;
            this.btnUsun.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnUsun.Location = new System.Drawing.Point(6, 92);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(33, 31);
            this.btnUsun.TabIndex = 12;
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // btnDown
            // 
            this.btnDown.ImageOptions.Image = Ikony16.Down;
            this.btnDown.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDown.Location = new System.Drawing.Point(5, 92);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(34, 31);
            this.btnDown.TabIndex = 15;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.ImageOptions.Image = Ikony16.Up;
            this.btnUp.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnUp.Location = new System.Drawing.Point(5, 52);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(34, 31);
            this.btnUp.TabIndex = 14;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // simplePanel1
            // 
            this.simplePanel1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.simplePanel1.Appearance.Options.UseBackColor = true;
            this.simplePanel1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.simplePanel1.Controls.Add(this.btnDown);
            this.simplePanel1.Controls.Add(this.btnUp);
            this.simplePanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.simplePanel1.Location = new System.Drawing.Point(441, 0);
            this.simplePanel1.MaximumSize = new System.Drawing.Size(45, 0);
            this.simplePanel1.MinimumSize = new System.Drawing.Size(45, 206);
            this.simplePanel1.Name = "simplePanel1";
            this.simplePanel1.Size = new System.Drawing.Size(45, 206);
            this.simplePanel1.TabIndex = 19;
            // 
            // simplePanel2
            // 
            this.simplePanel2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.simplePanel2.Appearance.Options.UseBackColor = true;
            this.simplePanel2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.simplePanel2.Controls.Add(this.simplePanel1);
            this.simplePanel2.Controls.Add(this.lbWybrane);
            this.simplePanel2.Controls.Add(this.panelControl1);
            this.simplePanel2.Controls.Add(this.lbDostepne);
            this.simplePanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.simplePanel2.Location = new System.Drawing.Point(2, 2);
            this.simplePanel2.MinimumSize = new System.Drawing.Size(45, 206);
            this.simplePanel2.Name = "simplePanel2";
            this.simplePanel2.Size = new System.Drawing.Size(493, 206);
            this.simplePanel2.TabIndex = 19;
            // 
            // simplePanel3
            // 
            this.simplePanel3.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.simplePanel3.Appearance.Options.UseBackColor = true;
            this.simplePanel3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.simplePanel3.Controls.Add(this.cbPokazDaneWKolumnach);
            this.simplePanel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.simplePanel3.Location = new System.Drawing.Point(2, 205);
            this.simplePanel3.Name = "simplePanel3";
            this.simplePanel3.Size = new System.Drawing.Size(493, 23);
            this.simplePanel3.TabIndex = 20;
            // 
            // cbPokazDaneWKolumnach
            // 
            this.cbPokazDaneWKolumnach.Location = new System.Drawing.Point(5, 2);
            this.cbPokazDaneWKolumnach.Name = "cbPokazDaneWKolumnach";
            this.cbPokazDaneWKolumnach.Properties.Caption = "Pokaż dane w kolumnach";
            this.cbPokazDaneWKolumnach.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.cbPokazDaneWKolumnach.Size = new System.Drawing.Size(148, 19);
            this.cbPokazDaneWKolumnach.TabIndex = 0;
            // 
            // PolaGrupowaniaFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.simplePanel2);
            this.Controls.Add(this.simplePanel3);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximumSize = new System.Drawing.Size(0, 230);
            this.MinimumSize = new System.Drawing.Size(500, 230);
            this.Name = "PolaGrupowaniaFilter";
            this.Padding = new System.Windows.Forms.Padding(2, 2, 5, 2);
            this.Size = new System.Drawing.Size(500, 230);
            this.Resize += new System.EventHandler(this.PolaGrupowaniaFilter_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.lbWybrane)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDostepne)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel1)).EndInit();
            this.simplePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel2)).EndInit();
            this.simplePanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel3)).EndInit();
            this.simplePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbPokazDaneWKolumnach.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnDown;
        private DevExpress.XtraEditors.SimpleButton btnUp;
        private DevExpress.XtraEditors.ListBoxControl lbWybrane;
        private DevExpress.XtraEditors.SimpleButton btnUsun;
        private DevExpress.XtraEditors.SimpleButton btnDodaj;
        private DevExpress.XtraEditors.ListBoxControl lbDostepne;
        private SimplePanel panelControl1;
        private SimplePanel simplePanel1;
        private SimplePanel simplePanel2;
        private SimplePanel simplePanel3;
        private DevExpress.XtraEditors.CheckEdit cbPokazDaneWKolumnach;
    }
}
