namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    partial class InitializationForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitializationForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lAkcja = new DevExpress.XtraEditors.LabelControl();
            this.progresBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.lWersja = new DevExpress.XtraEditors.LabelControl();
            this.btnAnuluj = new AlraRel.DevExpressTools.Buttons.DevSimpleButton();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progresBar.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(31, 28);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(270, 59);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lAkcja
            // 
            this.lAkcja.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lAkcja.Appearance.Options.UseFont = true;
            this.lAkcja.Appearance.Options.UseTextOptions = true;
            this.lAkcja.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lAkcja.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lAkcja.Location = new System.Drawing.Point(21, 112);
            this.lAkcja.Name = "lAkcja";
            this.lAkcja.Size = new System.Drawing.Size(289, 16);
            this.lAkcja.TabIndex = 1;
            this.lAkcja.Text = "Ładowanie systemu";
            // 
            // progresBar
            // 
            this.progresBar.Location = new System.Drawing.Point(21, 134);
            this.progresBar.Name = "progresBar";
            this.progresBar.Size = new System.Drawing.Size(289, 13);
            this.progresBar.TabIndex = 2;
            // 
            // lWersja
            // 
            this.lWersja.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lWersja.Appearance.Options.UseFont = true;
            this.lWersja.Location = new System.Drawing.Point(145, 153);
            this.lWersja.Name = "lWersja";
            this.lWersja.Size = new System.Drawing.Size(40, 16);
            this.lWersja.TabIndex = 3;
            this.lWersja.Text = "0.0.0.0";
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnAnuluj.Appearance.Options.UseFont = true;
            this.btnAnuluj.Location = new System.Drawing.Point(130, 175);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(75, 34);
            this.btnAnuluj.TabIndex = 4;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // InitializationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 219);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.lWersja);
            this.Controls.Add(this.progresBar);
            this.Controls.Add(this.lAkcja);
            this.Controls.Add(this.pictureBox1);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("InitializationForm.IconOptions.Icon")));
            this.Name = "InitializationForm";
            this.Text = "Ładowanie systemu";
            this.Shown += new System.EventHandler(this.InitializationForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progresBar.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private DevExpress.XtraEditors.LabelControl lAkcja;
        private DevExpress.XtraEditors.ProgressBarControl progresBar;
        private DevExpress.XtraEditors.LabelControl lWersja;
        private AlraRel.DevExpressTools.Buttons.DevSimpleButton btnAnuluj;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
