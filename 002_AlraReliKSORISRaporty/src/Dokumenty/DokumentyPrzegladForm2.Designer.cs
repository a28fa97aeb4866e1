namespace AlraRel.iKSORIS.Raporty.Dokumenty {
    partial class DokumentyPrzegladForm2 {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DokumentyPrzegladForm2));
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnDrukujZaznaczone = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.btnZamknij = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.btnDrukujDokument = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.btnSzczegoly = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.btnPrzejdzDo = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.dokumentyGridUC21 = new DokumentyGridUC2();
            this.dokumentyFilterUC21 = new DokumentyFilterUC2();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.BorderColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.Appearance.Options.UseBorderColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.btnDrukujZaznaczone);
            this.panelControl1.Controls.Add(this.btnZamknij);
            this.panelControl1.Controls.Add(this.btnDrukujDokument);
            this.panelControl1.Controls.Add(this.btnSzczegoly);
            this.panelControl1.Controls.Add(this.btnPrzejdzDo);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(994, 73);
            this.panelControl1.TabIndex = 2;
            // 
            // btnDrukujZaznaczone
            // 
            this.btnDrukujZaznaczone.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnDrukujZaznaczone.Appearance.Options.UseFont = true;
            this.btnDrukujZaznaczone.ImageOptions.Image = Ikony32.Print;
            this.btnDrukujZaznaczone.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnDrukujZaznaczone.Location = new System.Drawing.Point(453, 6);
            this.btnDrukujZaznaczone.Margin = new System.Windows.Forms.Padding(5);
            this.btnDrukujZaznaczone.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnDrukujZaznaczone.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnDrukujZaznaczone.Name = "btnDrukujZaznaczone";
            this.btnDrukujZaznaczone.Size = new System.Drawing.Size(120, 61);
            this.btnDrukujZaznaczone.TabIndex = 18;
            this.btnDrukujZaznaczone.Text = "Drukuj zaznaczone";
            this.btnDrukujZaznaczone.Click += new System.EventHandler(this.btnDrukujZaznaczone_Click);
            // 
            // btnZamknij
            // 
            this.btnZamknij.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnZamknij.Appearance.Options.UseFont = true;
            this.btnZamknij.ImageOptions.Image = Ikony32.Exit;
            this.btnZamknij.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnZamknij.Location = new System.Drawing.Point(859, 5);
            this.btnZamknij.Margin = new System.Windows.Forms.Padding(5);
            this.btnZamknij.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnZamknij.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnZamknij.Name = "btnZamknij";
            this.btnZamknij.Size = new System.Drawing.Size(111, 61);
            this.btnZamknij.TabIndex = 17;
            this.btnZamknij.Text = "Zamknij";
            this.btnZamknij.Click += new System.EventHandler(this.btnZamknij_Click);
            // 
            // btnDrukujDokument
            // 
            this.btnDrukujDokument.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnDrukujDokument.Appearance.Options.UseFont = true;
            this.btnDrukujDokument.ImageOptions.Image = Ikony32.Print;
            this.btnDrukujDokument.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnDrukujDokument.Location = new System.Drawing.Point(7, 5);
            this.btnDrukujDokument.Margin = new System.Windows.Forms.Padding(5);
            this.btnDrukujDokument.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnDrukujDokument.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnDrukujDokument.Name = "btnDrukujDokument";
            this.btnDrukujDokument.Size = new System.Drawing.Size(89, 61);
            this.btnDrukujDokument.TabIndex = 12;
            this.btnDrukujDokument.Text = "Drukuj";
            this.btnDrukujDokument.Click += new System.EventHandler(this.btnDrukujDokument_Click);
            // 
            // btnSzczegoly
            // 
            this.btnSzczegoly.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnSzczegoly.Appearance.Options.UseFont = true;
            this.btnSzczegoly.ImageOptions.Image = Ikony32.Zoom;
            this.btnSzczegoly.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnSzczegoly.Location = new System.Drawing.Point(106, 5);
            this.btnSzczegoly.Margin = new System.Windows.Forms.Padding(5);
            this.btnSzczegoly.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnSzczegoly.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnSzczegoly.Name = "btnSzczegoly";
            this.btnSzczegoly.Size = new System.Drawing.Size(89, 61);
            this.btnSzczegoly.TabIndex = 13;
            this.btnSzczegoly.Text = "Szczegóły";
            this.btnSzczegoly.Click += new System.EventHandler(this.btnSzczegoly_Click);
            // 
            // btnPrzejdzDo
            // 
            this.btnPrzejdzDo.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnPrzejdzDo.Appearance.Options.UseFont = true;
            this.btnPrzejdzDo.ImageOptions.Image = Ikony32.Forward;
            this.btnPrzejdzDo.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnPrzejdzDo.Location = new System.Drawing.Point(205, 5);
            this.btnPrzejdzDo.Margin = new System.Windows.Forms.Padding(5);
            this.btnPrzejdzDo.MaximumSize = new System.Drawing.Size(120, 90);
            this.btnPrzejdzDo.MinimumSize = new System.Drawing.Size(0, 50);
            this.btnPrzejdzDo.Name = "btnPrzejdzDo";
            this.btnPrzejdzDo.Size = new System.Drawing.Size(89, 61);
            this.btnPrzejdzDo.TabIndex = 14;
            this.btnPrzejdzDo.Text = "Przejdź do";
            this.btnPrzejdzDo.Click += new System.EventHandler(this.btnPrzejdzDo_Click);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // dokumentyGridUC21
            // 
            this.dokumentyGridUC21.ButtonPrzejdzDoColumnVisible = false;
            this.dokumentyGridUC21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dokumentyGridUC21.Location = new System.Drawing.Point(239, 73);
            this.dokumentyGridUC21.Name = "dokumentyGridUC21";
            this.dokumentyGridUC21.Padding = new System.Windows.Forms.Padding(2);
            this.dokumentyGridUC21.ShowPopupMenu = true;
            this.dokumentyGridUC21.Size = new System.Drawing.Size(755, 589);
            this.dokumentyGridUC21.TabIndex = 3;
            this.dokumentyGridUC21.WybraneColumnVisible = true;
            this.dokumentyGridUC21.OnDoubleClickEvent += new DokumentyGridUC2.OnDoubleClickDelegate(this.dokumentyGridUC21_OnDoubleClickEvent);
            // 
            // dokumentyFilterUC21
            // 
            this.dokumentyFilterUC21.Dock = System.Windows.Forms.DockStyle.Left;
            this.dokumentyFilterUC21.Location = new System.Drawing.Point(0, 73);
            this.dokumentyFilterUC21.Name = "dokumentyFilterUC21";
            this.dokumentyFilterUC21.Padding = new System.Windows.Forms.Padding(2);
            this.dokumentyFilterUC21.Size = new System.Drawing.Size(239, 589);
            this.dokumentyFilterUC21.TabIndex = 4;
            this.dokumentyFilterUC21.OnZastosujClickEvent += new DokumentyFilterUC2.OnZastosujClickDelegate(this.dokumentyFilterUC21_OnZastosujClickEvent);
            // 
            // DokumentyPrzegladForm2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(994, 662);
            this.Controls.Add(this.dokumentyGridUC21);
            this.Controls.Add(this.dokumentyFilterUC21);
            this.Controls.Add(this.panelControl1);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("DokumentyPrzegladForm2.IconOptions.Icon")));
            this.MaximizeBox = true;
            this.Name = "DokumentyPrzegladForm2";
            this.Text = "Przegląd dokumentów";
            this.Activated += new System.EventHandler(this.DokumentyPrzegladForm2_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ZamowieniaForm2_FormClosing);
            this.Load += new System.EventHandler(this.ZamowieniaForm2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl panelControl1;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnZamknij;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnDrukujDokument;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnSzczegoly;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnPrzejdzDo;
        private DokumentyGridUC2 dokumentyGridUC21;
        private DokumentyFilterUC2 dokumentyFilterUC21;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnDrukujZaznaczone;
        private System.Windows.Forms.PrintDialog printDialog1;
    }
}
