namespace AlraRel.iKSORIS.Raporty.Dokumenty
{
    partial class DokumentyDrukujForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DokumentyDrukujForm));
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.gbUstawienia = new DevExpress.XtraEditors.GroupControl();
            this.cbTylkoKopie = new DevExpress.XtraEditors.CheckEdit();
            this.speLiczbaKopii = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cbDrukarka = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnDrukuj = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.teLog = new DevExpress.XtraEditors.MemoEdit();
            this.btnAnuluj = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gbUstawienia)).BeginInit();
            this.gbUstawienia.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbTylkoKopie.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.speLiczbaKopii.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDrukarka.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teLog.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // gbUstawienia
            // 
            this.gbUstawienia.Controls.Add(this.cbTylkoKopie);
            this.gbUstawienia.Controls.Add(this.speLiczbaKopii);
            this.gbUstawienia.Controls.Add(this.labelControl2);
            this.gbUstawienia.Controls.Add(this.labelControl1);
            this.gbUstawienia.Controls.Add(this.cbDrukarka);
            this.gbUstawienia.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbUstawienia.Location = new System.Drawing.Point(0, 0);
            this.gbUstawienia.Name = "gbUstawienia";
            this.gbUstawienia.Size = new System.Drawing.Size(520, 85);
            this.gbUstawienia.TabIndex = 0;
            // 
            // cbTylkoKopie
            // 
            this.cbTylkoKopie.Location = new System.Drawing.Point(170, 56);
            this.cbTylkoKopie.Name = "cbTylkoKopie";
            this.cbTylkoKopie.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.cbTylkoKopie.Size = new System.Drawing.Size(129, 19);
            this.cbTylkoKopie.TabIndex = 5;
            // 
            // speLiczbaKopii
            // 
            this.speLiczbaKopii.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.speLiczbaKopii.Location = new System.Drawing.Point(82, 55);
            this.speLiczbaKopii.Name = "speLiczbaKopii";
            this.speLiczbaKopii.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.speLiczbaKopii.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.speLiczbaKopii.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.speLiczbaKopii.Size = new System.Drawing.Size(73, 20);
            this.speLiczbaKopii.TabIndex = 4;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(5, 58);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(53, 13);
            this.labelControl2.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 27);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(43, 13);
            this.labelControl1.TabIndex = 1;
            // 
            // cbDrukarka
            // 
            this.cbDrukarka.Location = new System.Drawing.Point(82, 24);
            this.cbDrukarka.Name = "cbDrukarka";
            this.cbDrukarka.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDrukarka.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDrukarka.Size = new System.Drawing.Size(433, 20);
            this.cbDrukarka.TabIndex = 0;
            // 
            // btnDrukuj
            // 
            this.btnDrukuj.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnDrukuj.Appearance.Options.UseFont = true;
            this.btnDrukuj.Image = global::AlraRel.iKSORIS.Raporty.Ikony32.Print;
            this.btnDrukuj.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDrukuj.Location = new System.Drawing.Point(12, 97);
            this.btnDrukuj.Margin = new System.Windows.Forms.Padding(5);
            this.btnDrukuj.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnDrukuj.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnDrukuj.Name = "btnDrukuj";
            this.btnDrukuj.Size = new System.Drawing.Size(115, 57);
            this.btnDrukuj.TabIndex = 15;
            this.btnDrukuj.Click += new System.EventHandler(this.btnDrukuj_Click);
            // 
            // teLog
            // 
            this.teLog.Enabled = false;
            this.teLog.Location = new System.Drawing.Point(12, 162);
            this.teLog.Name = "teLog";
            this.teLog.Size = new System.Drawing.Size(496, 169);
            this.teLog.TabIndex = 16;
            this.teLog.UseOptimizedRendering = true;
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnAnuluj.Appearance.Options.UseFont = true;
            this.btnAnuluj.Enabled = false;
            this.btnAnuluj.Image = global::AlraRel.iKSORIS.Raporty.Ikony32.Erase;
            this.btnAnuluj.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnAnuluj.Location = new System.Drawing.Point(391, 97);
            this.btnAnuluj.Margin = new System.Windows.Forms.Padding(5);
            this.btnAnuluj.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnAnuluj.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(115, 57);
            this.btnAnuluj.TabIndex = 17;
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // DokumentyDrukujForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(520, 343);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.btnDrukuj);
            this.Controls.Add(this.gbUstawienia);
            this.Controls.Add(this.teLog);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DokumentyDrukujForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ZamowieniaForm2_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gbUstawienia)).EndInit();
            this.gbUstawienia.ResumeLayout(false);
            this.gbUstawienia.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbTylkoKopie.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.speLiczbaKopii.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDrukarka.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teLog.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PrintDialog printDialog1;
        private DevExpress.XtraEditors.GroupControl gbUstawienia;
        private DevExpress.XtraEditors.ComboBoxEdit cbDrukarka;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnDrukuj;
        private DevExpress.XtraEditors.SpinEdit speLiczbaKopii;
        private DevExpress.XtraEditors.MemoEdit teLog;
        private DevExpress.XtraEditors.CheckEdit cbTylkoKopie;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnAnuluj;
    }
}
