namespace AlraRel.iKSORIS.Common.Controls
{
    partial class MainEmptyPanel
    {
        /// <summary> 
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kod generowany przez Projektanta składników

        /// <summary> 
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainEmptyPanel));
            this.pDaneFirmy = new DevExpress.XtraEditors.PanelControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.panelMain = new DevExpress.XtraEditors.PanelControl();
            this.pTrybTestowy = new DevExpress.XtraEditors.PanelControl();
            this.lTrybTestowy = new DevExpress.XtraEditors.LabelControl();
            this.lModul = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pDaneFirmy)).BeginInit();
            this.pDaneFirmy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).BeginInit();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pTrybTestowy)).BeginInit();
            this.pTrybTestowy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pDaneFirmy
            // 
            this.pDaneFirmy.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pDaneFirmy.Controls.Add(this.pictureBox2);
            this.pDaneFirmy.Controls.Add(this.labelControl5);
            this.pDaneFirmy.Location = new System.Drawing.Point(410, 410);
            this.pDaneFirmy.Name = "pDaneFirmy";
            this.pDaneFirmy.Size = new System.Drawing.Size(136, 107);
            this.pDaneFirmy.TabIndex = 5;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(6, 27);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(121, 65);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 6;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelControl5.Location = new System.Drawing.Point(6, 5);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(62, 16);
            this.labelControl5.TabIndex = 2;
            this.labelControl5.Text = "Producent:";
            // 
            // panelMain
            // 
            this.panelMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelMain.Controls.Add(this.pTrybTestowy);
            this.panelMain.Controls.Add(this.lModul);
            this.panelMain.Controls.Add(this.labelControl3);
            this.panelMain.Controls.Add(this.pictureBox1);
            this.panelMain.Location = new System.Drawing.Point(226, 33);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(312, 302);
            this.panelMain.TabIndex = 4;
            // 
            // pTrybTestowy
            // 
            this.pTrybTestowy.Appearance.BackColor = System.Drawing.Color.Red;
            this.pTrybTestowy.Appearance.Options.UseBackColor = true;
            this.pTrybTestowy.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pTrybTestowy.Controls.Add(this.lTrybTestowy);
            this.pTrybTestowy.Location = new System.Drawing.Point(36, 175);
            this.pTrybTestowy.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.pTrybTestowy.LookAndFeel.UseDefaultLookAndFeel = false;
            this.pTrybTestowy.Name = "pTrybTestowy";
            this.pTrybTestowy.Size = new System.Drawing.Size(240, 33);
            this.pTrybTestowy.TabIndex = 21;
            // 
            // lTrybTestowy
            // 
            this.lTrybTestowy.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lTrybTestowy.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lTrybTestowy.Appearance.ForeColor = System.Drawing.Color.White;
            this.lTrybTestowy.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lTrybTestowy.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lTrybTestowy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lTrybTestowy.Location = new System.Drawing.Point(0, 0);
            this.lTrybTestowy.Name = "lTrybTestowy";
            this.lTrybTestowy.Size = new System.Drawing.Size(240, 33);
            this.lTrybTestowy.TabIndex = 1;
            this.lTrybTestowy.Text = "System w trybie testowym!";
            // 
            // lModul
            // 
            this.lModul.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lModul.Appearance.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.lModul.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lModul.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lModul.Location = new System.Drawing.Point(3, 134);
            this.lModul.Name = "lModul";
            this.lModul.Size = new System.Drawing.Size(306, 23);
            this.lModul.TabIndex = 3;
            this.lModul.Text = "MODUŁ";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelControl3.Location = new System.Drawing.Point(47, 97);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(219, 16);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "System rezerwacji i sprzedaży biletów";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(68, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(176, 89);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // MainEmptyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pDaneFirmy);
            this.Controls.Add(this.panelMain);
            this.Name = "MainEmptyPanel";
            this.Size = new System.Drawing.Size(772, 550);
            this.Resize += new System.EventHandler(this.LoginScreen_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pDaneFirmy)).EndInit();
            this.pDaneFirmy.ResumeLayout(false);
            this.pDaneFirmy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMain)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pTrybTestowy)).EndInit();
            this.pTrybTestowy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraEditors.PanelControl pDaneFirmy;
        private System.Windows.Forms.PictureBox pictureBox2;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.PanelControl panelMain;
        private DevExpress.XtraEditors.LabelControl lModul;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevExpress.XtraEditors.PanelControl pTrybTestowy;
        private DevExpress.XtraEditors.LabelControl lTrybTestowy;

    }
}
