namespace AlraRel.iKSORIS.Common.Controls
{
    partial class InfoUC2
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

        #region Kod wygenerowany przez Projektanta składników

        /// <summary> 
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelClose = new System.Windows.Forms.Label();
            this.labelInfo = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // labelClose
            // 
            this.labelClose.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelClose.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelClose.Location = new System.Drawing.Point(3, 3);
            this.labelClose.Name = "labelClose";
            this.labelClose.Size = new System.Drawing.Size(23, 17);
            this.labelClose.TabIndex = 1;
            this.labelClose.Text = "X";
            this.labelClose.Visible = false;
            this.labelClose.Click += new System.EventHandler(this.labelClose_Click);
            // 
            // labelInfo
            // 
            this.labelInfo.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelInfo.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.labelInfo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelInfo.Location = new System.Drawing.Point(26, 3);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(357, 17);
            this.labelInfo.TabIndex = 0;
            // 
            // InfoUC2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelClose);
            this.Name = "InfoUC2";
            this.Size = new System.Drawing.Size(386, 23);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelClose;
        private DevExpress.XtraEditors.LabelControl labelInfo;



    }
}
