namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
partial class RaportPodgladForm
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
		if (disposing && components != null)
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
		this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
		this.devPrintControl1 = new AlraRel.DevExpressTools.PrintControll.DevPrintControl();
		this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
		this.btnZamknij = new DevExpress.XtraEditors.SimpleButton();
		this.btnZapisz = new DevExpress.XtraEditors.SimpleButton();
		this.btnDrukujInna = new DevExpress.XtraEditors.SimpleButton();
		this.btnDrukujDomyslna = new DevExpress.XtraEditors.SimpleButton();
		this.sfDialog = new System.Windows.Forms.SaveFileDialog();
		((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
		this.panelControl1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
		this.panelControl2.SuspendLayout();
		this.SuspendLayout();
		// 
		// panelControl1
		// 
		this.panelControl1.Controls.Add(this.devPrintControl1);
		this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.panelControl1.Location = new System.Drawing.Point(0, 75);
		this.panelControl1.Name = "panelControl1";
		this.panelControl1.Size = new System.Drawing.Size(970, 571);
		this.panelControl1.TabIndex = 0;
		// 
		// devPrintControl1
		// 
		this.devPrintControl1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.devPrintControl1.Location = new System.Drawing.Point(2, 2);
		this.devPrintControl1.Name = "devPrintControl1";
		this.devPrintControl1.Size = new System.Drawing.Size(966, 567);
		this.devPrintControl1.TabIndex = 2;
		// 
		// panelControl2
		// 
		this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		this.panelControl2.Controls.Add(this.btnZamknij);
		this.panelControl2.Controls.Add(this.btnZapisz);
		this.panelControl2.Controls.Add(this.btnDrukujInna);
		this.panelControl2.Controls.Add(this.btnDrukujDomyslna);
		this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
		this.panelControl2.Location = new System.Drawing.Point(0, 0);
		this.panelControl2.Name = "panelControl2";
		this.panelControl2.Size = new System.Drawing.Size(970, 75);
		this.panelControl2.TabIndex = 1;
		// 
		// btnZamknij
		// 
		this.btnZamknij.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnZamknij.ImageOptions.Image = global::AlraRel.iKSORIS.Raporty.Ikony32.Exit;
		this.btnZamknij.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
		this.btnZamknij.Location = new System.Drawing.Point(858, 5);
		this.btnZamknij.Name = "btnZamknij";
		this.btnZamknij.Size = new System.Drawing.Size(107, 61);
		this.btnZamknij.TabIndex = 6;
		this.btnZamknij.Text = AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{zamknij}", "Zamknij");
		this.btnZamknij.Click += new System.EventHandler(this.btnZamknij_Click);
		// 
		// btnZapisz
		// 
		this.btnZapisz.Enabled = false;
		this.btnZapisz.ImageOptions.Image = global::AlraRel.iKSORIS.Raporty.Ikony32.Save;
		this.btnZapisz.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
		this.btnZapisz.Location = new System.Drawing.Point(231, 5);
		this.btnZapisz.Name = "btnZapisz";
		this.btnZapisz.Size = new System.Drawing.Size(107, 61);
		this.btnZapisz.TabIndex = 5;
		this.btnZapisz.Text = AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{zapisz}", "Zapisz");
		this.btnZapisz.Click += new System.EventHandler(this.btnZapisz_Click);
		// 
		// btnDrukujInna
		// 
		this.btnDrukujInna.Enabled = false;
		this.btnDrukujInna.ImageOptions.Image = global::AlraRel.iKSORIS.Raporty.Ikony32.Print;
		this.btnDrukujInna.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
		this.btnDrukujInna.Location = new System.Drawing.Point(118, 5);
		this.btnDrukujInna.Name = "btnDrukujInna";
		this.btnDrukujInna.Size = new System.Drawing.Size(107, 61);
		this.btnDrukujInna.TabIndex = 4;
		this.btnDrukujInna.Text = AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{drukuj_na_inna}", "Drukuj na inną");
		this.btnDrukujInna.Click += new System.EventHandler(this.btnDrukujInna_Click);
		// 
		// btnDrukujDomyslna
		// 
		this.btnDrukujDomyslna.Enabled = false;
		this.btnDrukujDomyslna.ImageOptions.Image = global::AlraRel.iKSORIS.Raporty.Ikony32.Print;
		this.btnDrukujDomyslna.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
		this.btnDrukujDomyslna.Location = new System.Drawing.Point(5, 5);
		this.btnDrukujDomyslna.Name = "btnDrukujDomyslna";
		this.btnDrukujDomyslna.Size = new System.Drawing.Size(107, 61);
		this.btnDrukujDomyslna.TabIndex = 3;
		this.btnDrukujDomyslna.Text = AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{drukuj_na_domyslna}", "Drukuj na domyślną");
		this.btnDrukujDomyslna.Click += new System.EventHandler(this.btnDrukujDomyslna_Click);
		// 
		// sfDialog
		// 
		this.sfDialog.Filter = "PDF|*.pdf|Excel|*.xls|Excel|*.xlsx";
		// 
		// RaportPodgladForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(970, 646);
		this.Controls.Add(this.panelControl1);
		this.Controls.Add(this.panelControl2);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
		this.IconOptions.ShowIcon = false;
		this.MaximizeBox = true;
		this.Name = "RaportPodgladForm";
		this.Text = AlraRel.DevExpressTools.Translations.TranslatorExtension.Translate("{podglad_raportu}", "Podgląd raportu");
		this.Load += new System.EventHandler(this.RaportPodgladForm_Load);
		((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
		this.panelControl1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
		this.panelControl2.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	#endregion
	private DevExpress.XtraEditors.PanelControl panelControl1;
	private AlraRel.DevExpressTools.PrintControll.DevPrintControl devPrintControl1;
	private DevExpress.XtraEditors.PanelControl panelControl2;
	private DevExpress.XtraEditors.SimpleButton btnZamknij;
	private DevExpress.XtraEditors.SimpleButton btnZapisz;
	private DevExpress.XtraEditors.SimpleButton btnDrukujInna;
	private DevExpress.XtraEditors.SimpleButton btnDrukujDomyslna;
	private System.Windows.Forms.SaveFileDialog sfDialog;
}
}
