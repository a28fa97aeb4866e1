namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class ZAIKSFilter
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
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tbStawkaVatDlaSFP = new DevExpress.XtraEditors.TextEdit();
            this.tbProcentDlaSFP = new DevExpress.XtraEditors.TextEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.tbStawkaVatDlaZaiks = new DevExpress.XtraEditors.TextEdit();
            this.tbProcentDlaZaiks = new DevExpress.XtraEditors.TextEdit();
            this.tbNumerUmowy = new DevExpress.XtraEditors.TextEdit();
            this.tbNumerInspektoratu = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.tbStawkaVatDlaSTOART = new DevExpress.XtraEditors.TextEdit();
            this.tbProcentDlaStoart = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbStawkaVatDlaSFP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcentDlaSFP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbStawkaVatDlaZaiks.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcentDlaZaiks.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNumerUmowy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNumerInspektoratu.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbStawkaVatDlaSTOART.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcentDlaStoart.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(7, 124);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(55, 13);
            this.labelControl7.TabIndex = 30;
            this.labelControl7.Text = "Generuj dla";
            // 
            // comboBoxEdit1
            // 
            this.comboBoxEdit1.EditValue = "ZAIKS";
            this.comboBoxEdit1.Location = new System.Drawing.Point(110, 120);
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxEdit1.Properties.Items.AddRange(new object[] {
            "ZAIKS",
            "SFP",
            "STOART"});
            this.comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEdit1.Size = new System.Drawing.Size(121, 20);
            this.comboBoxEdit1.TabIndex = 29;
            // 
            // tbStawkaVatDlaSFP
            // 
            this.tbStawkaVatDlaSFP.EditValue = "23";
            this.tbStawkaVatDlaSFP.Location = new System.Drawing.Point(327, 67);
            this.tbStawkaVatDlaSFP.Name = "tbStawkaVatDlaSFP";
            this.tbStawkaVatDlaSFP.Properties.Mask.EditMask = "P0";
            this.tbStawkaVatDlaSFP.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tbStawkaVatDlaSFP.Size = new System.Drawing.Size(43, 20);
            this.tbStawkaVatDlaSFP.TabIndex = 28;
            // 
            // tbProcentDlaSFP
            // 
            this.tbProcentDlaSFP.EditValue = "0";
            this.tbProcentDlaSFP.Location = new System.Drawing.Point(110, 67);
            this.tbProcentDlaSFP.Name = "tbProcentDlaSFP";
            this.tbProcentDlaSFP.Properties.Mask.EditMask = "P";
            this.tbProcentDlaSFP.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tbProcentDlaSFP.Size = new System.Drawing.Size(81, 20);
            this.tbProcentDlaSFP.TabIndex = 27;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(203, 71);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(95, 13);
            this.labelControl5.TabIndex = 26;
            this.labelControl5.Text = "Stawka VAT dla SFP";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(7, 71);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(75, 13);
            this.labelControl6.TabIndex = 25;
            this.labelControl6.Text = "Procent dla SFP";
            // 
            // tbStawkaVatDlaZaiks
            // 
            this.tbStawkaVatDlaZaiks.EditValue = "23";
            this.tbStawkaVatDlaZaiks.Location = new System.Drawing.Point(327, 41);
            this.tbStawkaVatDlaZaiks.Name = "tbStawkaVatDlaZaiks";
            this.tbStawkaVatDlaZaiks.Properties.Mask.EditMask = "P0";
            this.tbStawkaVatDlaZaiks.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tbStawkaVatDlaZaiks.Size = new System.Drawing.Size(43, 20);
            this.tbStawkaVatDlaZaiks.TabIndex = 24;
            // 
            // tbProcentDlaZaiks
            // 
            this.tbProcentDlaZaiks.EditValue = "0";
            this.tbProcentDlaZaiks.Location = new System.Drawing.Point(110, 41);
            this.tbProcentDlaZaiks.Name = "tbProcentDlaZaiks";
            this.tbProcentDlaZaiks.Properties.Mask.EditMask = "P";
            this.tbProcentDlaZaiks.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tbProcentDlaZaiks.Size = new System.Drawing.Size(81, 20);
            this.tbProcentDlaZaiks.TabIndex = 23;
            // 
            // tbNumerUmowy
            // 
            this.tbNumerUmowy.Location = new System.Drawing.Point(289, 7);
            this.tbNumerUmowy.Name = "tbNumerUmowy";
            this.tbNumerUmowy.Size = new System.Drawing.Size(81, 20);
            this.tbNumerUmowy.TabIndex = 22;
            // 
            // tbNumerInspektoratu
            // 
            this.tbNumerInspektoratu.Location = new System.Drawing.Point(110, 7);
            this.tbNumerInspektoratu.Name = "tbNumerInspektoratu";
            this.tbNumerInspektoratu.Size = new System.Drawing.Size(81, 20);
            this.tbNumerInspektoratu.TabIndex = 21;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(203, 45);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(106, 13);
            this.labelControl4.TabIndex = 20;
            this.labelControl4.Text = "Stawka VAT dla ZAIKS";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(7, 45);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(86, 13);
            this.labelControl3.TabIndex = 19;
            this.labelControl3.Text = "Procent dla ZAIKS";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(203, 11);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(68, 13);
            this.labelControl2.TabIndex = 18;
            this.labelControl2.Text = "Numer umowy";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(7, 11);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(94, 13);
            this.labelControl1.TabIndex = 17;
            this.labelControl1.Text = "Numer inspektoratu";
            // 
            // tbStawkaVatDlaSTOART
            // 
            this.tbStawkaVatDlaSTOART.EditValue = "23";
            this.tbStawkaVatDlaSTOART.Location = new System.Drawing.Point(327, 95);
            this.tbStawkaVatDlaSTOART.Name = "tbStawkaVatDlaSTOART";
            this.tbStawkaVatDlaSTOART.Properties.Mask.EditMask = "P0";
            this.tbStawkaVatDlaSTOART.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tbStawkaVatDlaSTOART.Size = new System.Drawing.Size(43, 20);
            this.tbStawkaVatDlaSTOART.TabIndex = 34;
            // 
            // tbProcentDlaStoart
            // 
            this.tbProcentDlaStoart.EditValue = "0";
            this.tbProcentDlaStoart.Location = new System.Drawing.Point(110, 95);
            this.tbProcentDlaStoart.Name = "tbProcentDlaStoart";
            this.tbProcentDlaStoart.Properties.Mask.EditMask = "P";
            this.tbProcentDlaStoart.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.tbProcentDlaStoart.Size = new System.Drawing.Size(81, 20);
            this.tbProcentDlaStoart.TabIndex = 33;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(203, 99);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(117, 13);
            this.labelControl8.TabIndex = 32;
            this.labelControl8.Text = "Stawka VAT dla STOART";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(7, 99);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(97, 13);
            this.labelControl9.TabIndex = 31;
            this.labelControl9.Text = "Procent dla STOART";
            // 
            // ZAIKSFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbStawkaVatDlaSTOART);
            this.Controls.Add(this.tbProcentDlaStoart);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.labelControl9);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.comboBoxEdit1);
            this.Controls.Add(this.tbStawkaVatDlaSFP);
            this.Controls.Add(this.tbProcentDlaSFP);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.tbStawkaVatDlaZaiks);
            this.Controls.Add(this.tbProcentDlaZaiks);
            this.Controls.Add(this.tbNumerUmowy);
            this.Controls.Add(this.tbNumerInspektoratu);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(430, 153);
            this.Name = "ZAIKSFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(732, 153);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbStawkaVatDlaSFP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcentDlaSFP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbStawkaVatDlaZaiks.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcentDlaZaiks.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNumerUmowy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbNumerInspektoratu.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbStawkaVatDlaSTOART.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbProcentDlaStoart.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;
        private DevExpress.XtraEditors.TextEdit tbStawkaVatDlaSFP;
        private DevExpress.XtraEditors.TextEdit tbProcentDlaSFP;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit tbStawkaVatDlaZaiks;
        private DevExpress.XtraEditors.TextEdit tbProcentDlaZaiks;
        private DevExpress.XtraEditors.TextEdit tbNumerUmowy;
        private DevExpress.XtraEditors.TextEdit tbNumerInspektoratu;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit tbStawkaVatDlaSTOART;
        private DevExpress.XtraEditors.TextEdit tbProcentDlaStoart;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl9;
    }
}
