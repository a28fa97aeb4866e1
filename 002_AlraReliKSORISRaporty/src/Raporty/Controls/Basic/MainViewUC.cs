/*
 * Builds a report view: a panel docked to the bottom holds five same-sized buttons for preview,
 * chart, print to the default printer, print to another printer and save. A save dialog is also
 * created, filtered to PDF and two Excel formats.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Raporty.Controls.Basic
{
    public class MainViewUC : XtraUserControl
    {
        public MainViewUC()
        {
            // The panel, buttons and dialog exist only after this call.
            InitializeComponent();
        }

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
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.sfDialog = new System.Windows.Forms.SaveFileDialog();
            this.btnWykres = new DevExpress.XtraEditors.SimpleButton();
            this.btnPodglad = new DevExpress.XtraEditors.SimpleButton();
            this.btnZapisz = new DevExpress.XtraEditors.SimpleButton();
            this.btnDrukujInna = new DevExpress.XtraEditors.SimpleButton();
            this.btnDrukujDomyslna = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl4
            // 
            this.panelControl4.Controls.Add(this.btnWykres);
            this.panelControl4.Controls.Add(this.btnPodglad);
            this.panelControl4.Controls.Add(this.btnZapisz);
            this.panelControl4.Controls.Add(this.btnDrukujInna);
            this.panelControl4.Controls.Add(this.btnDrukujDomyslna);
            this.panelControl4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl4.Location = new System.Drawing.Point(0, 541);
            this.panelControl4.Name = "panelControl4";
            this.panelControl4.Size = new System.Drawing.Size(1003, 73);
            this.panelControl4.TabIndex = 0;
            // 
            // sfDialog
            // 
            this.sfDialog.Filter = "PDF|*.pdf|Excel|*.xls|Excel|*.xlsx";
            // 
            // btnWykres
            // 
            this.btnWykres.Image = Ikony32.Graph;
            this.btnWykres.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnWykres.Location = new System.Drawing.Point(131, 7);
            this.btnWykres.Name = "btnWykres";
            this.btnWykres.Size = new System.Drawing.Size(107, 61);
            this.btnWykres.TabIndex = 4;
            this.btnWykres.Text = "Wykres";
            // 
            // btnPodglad
            // 
            this.btnPodglad.Image = Ikony32.Zoom;
            this.btnPodglad.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnPodglad.Location = new System.Drawing.Point(4, 7);
            this.btnPodglad.Name = "btnPodglad";
            this.btnPodglad.Size = new System.Drawing.Size(107, 61);
            this.btnPodglad.TabIndex = 3;
            this.btnPodglad.Text = "Podgląd";
            // 
            // btnZapisz
            // 
            this.btnZapisz.Image = Ikony32.Save;
            this.btnZapisz.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnZapisz.Location = new System.Drawing.Point(484, 7);
            this.btnZapisz.Name = "btnZapisz";
            this.btnZapisz.Size = new System.Drawing.Size(107, 61);
            this.btnZapisz.TabIndex = 2;
            this.btnZapisz.Text = "Zapisz";
            // 
            // btnDrukujInna
            // 
            this.btnDrukujInna.Image = Ikony32.Print;
            this.btnDrukujInna.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnDrukujInna.Location = new System.Drawing.Point(371, 7);
            this.btnDrukujInna.Name = "btnDrukujInna";
            this.btnDrukujInna.Size = new System.Drawing.Size(107, 61);
            this.btnDrukujInna.TabIndex = 1;
            this.btnDrukujInna.Text = "Drukuj na inną";
            // 
            // btnDrukujDomyslna
            // 
            this.btnDrukujDomyslna.Image = Ikony32.Print;
            this.btnDrukujDomyslna.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopCenter;
            this.btnDrukujDomyslna.Location = new System.Drawing.Point(258, 7);
            this.btnDrukujDomyslna.Name = "btnDrukujDomyslna";
            this.btnDrukujDomyslna.Size = new System.Drawing.Size(107, 61);
            this.btnDrukujDomyslna.TabIndex = 0;
            this.btnDrukujDomyslna.Text = "Drukuj na domyślną";
            // 
            // MainViewUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl4);
            this.Name = "MainViewUC";
            this.Size = new System.Drawing.Size(1003, 614);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private IContainer components;
        private SimpleButton btnZapisz;
        private SimpleButton btnDrukujInna;
        private SimpleButton btnDrukujDomyslna;
        private PanelControl panelControl4;
        private SimpleButton btnPodglad;
        private SaveFileDialog sfDialog;
        private SimpleButton btnWykres;
    }
}
