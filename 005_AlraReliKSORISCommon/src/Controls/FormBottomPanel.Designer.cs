namespace AlraRel.iKSORIS.Common.Controls
{
    partial class FormBottomPanel
    {
        private System.ComponentModel.IContainer components = null;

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
            this.pAccept = new DevExpress.XtraEditors.PanelControl();
            this.pCancel = new DevExpress.XtraEditors.PanelControl();
            this.labelClose = new System.Windows.Forms.Label();
            this.labelInfo = new DevExpress.XtraEditors.LabelControl();
            this.pClose = new DevExpress.XtraEditors.PanelControl();
            this.pAcceptPrint = new DevExpress.XtraEditors.PanelControl();
            this.pKoszyk = new DevExpress.XtraEditors.PanelControl();
            this.btnKoszyk = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.btnAcceptPrint = new DevExpress.XtraEditors.SimpleButton();
            this.btnAccept = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.pAccept)).BeginInit();
            this.pAccept.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pCancel)).BeginInit();
            this.pCancel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pClose)).BeginInit();
            this.pClose.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pAcceptPrint)).BeginInit();
            this.pAcceptPrint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pKoszyk)).BeginInit();
            this.pKoszyk.SuspendLayout();
            this.SuspendLayout();
            // 
            // pAccept
            // 
            this.pAccept.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pAccept.Appearance.Options.UseBackColor = true;
            this.pAccept.AutoSize = true;
            this.pAccept.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pAccept.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pAccept.Controls.Add(this.btnAccept);
            this.pAccept.Dock = System.Windows.Forms.DockStyle.Right;
            this.pAccept.Location = new System.Drawing.Point(544, 0);
            this.pAccept.Name = "pAccept";
            this.pAccept.Padding = new System.Windows.Forms.Padding(5);
            this.pAccept.Size = new System.Drawing.Size(78, 40);
            this.pAccept.TabIndex = 3;
            // 
            // pCancel
            // 
            this.pCancel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pCancel.Appearance.Options.UseBackColor = true;
            this.pCancel.AutoSize = true;
            this.pCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pCancel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pCancel.Controls.Add(this.btnCancel);
            this.pCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.pCancel.Location = new System.Drawing.Point(622, 0);
            this.pCancel.Name = "pCancel";
            this.pCancel.Padding = new System.Windows.Forms.Padding(5);
            this.pCancel.Size = new System.Drawing.Size(78, 40);
            this.pCancel.TabIndex = 2;
            // 
            // labelClose
            // 
            this.labelClose.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelClose.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelClose.Location = new System.Drawing.Point(0, 0);
            this.labelClose.Name = "labelClose";
            this.labelClose.Size = new System.Drawing.Size(23, 40);
            this.labelClose.TabIndex = 4;
            this.labelClose.Text = "X";
            this.labelClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelClose.Visible = false;
            this.labelClose.Click += new System.EventHandler(this.labelClose_Click);
            // 
            // labelInfo
            // 
            this.labelInfo.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelInfo.Appearance.Options.UseBackColor = true;
            this.labelInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelInfo.Location = new System.Drawing.Point(23, 0);
            this.labelInfo.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.labelInfo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(521, 40);
            this.labelInfo.TabIndex = 5;
            // 
            // pClose
            // 
            this.pClose.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pClose.Appearance.Options.UseBackColor = true;
            this.pClose.AutoSize = true;
            this.pClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pClose.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pClose.Controls.Add(this.btnClose);
            this.pClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.pClose.Location = new System.Drawing.Point(330, 0);
            this.pClose.Name = "pClose";
            this.pClose.Padding = new System.Windows.Forms.Padding(5);
            this.pClose.Size = new System.Drawing.Size(84, 40);
            this.pClose.TabIndex = 6;
            this.pClose.Visible = false;
            // 
            // pAcceptPrint
            // 
            this.pAcceptPrint.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pAcceptPrint.Appearance.Options.UseBackColor = true;
            this.pAcceptPrint.AutoSize = true;
            this.pAcceptPrint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pAcceptPrint.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pAcceptPrint.Controls.Add(this.btnAcceptPrint);
            this.pAcceptPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.pAcceptPrint.Location = new System.Drawing.Point(414, 0);
            this.pAcceptPrint.Name = "pAcceptPrint";
            this.pAcceptPrint.Padding = new System.Windows.Forms.Padding(5);
            this.pAcceptPrint.Size = new System.Drawing.Size(130, 40);
            this.pAcceptPrint.TabIndex = 7;
            this.pAcceptPrint.Visible = false;
            // 
            // pKoszyk
            // 
            this.pKoszyk.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pKoszyk.Appearance.Options.UseBackColor = true;
            this.pKoszyk.AutoSize = true;
            this.pKoszyk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pKoszyk.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pKoszyk.Controls.Add(this.btnKoszyk);
            this.pKoszyk.Dock = System.Windows.Forms.DockStyle.Right;
            this.pKoszyk.Location = new System.Drawing.Point(176, 0);
            this.pKoszyk.Name = "pKoszyk";
            this.pKoszyk.Padding = new System.Windows.Forms.Padding(5, 5, 70, 5);
            this.pKoszyk.Size = new System.Drawing.Size(154, 40);
            this.pKoszyk.TabIndex = 8;
            this.pKoszyk.Visible = false;
            // 
            // btnKoszyk
            // 
            this.btnKoszyk.AutoSize = true;
            this.btnKoszyk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnKoszyk.ImageOptions.Image = Ikony.Check_out_cart;
            this.btnKoszyk.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnKoszyk.Location = new System.Drawing.Point(5, 5);
            this.btnKoszyk.Name = "btnKoszyk";
            this.btnKoszyk.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnKoszyk.Size = new System.Drawing.Size(79, 30);
            this.btnKoszyk.TabIndex = 3;
            this.btnKoszyk.Text = "Koszyk";
            // 
            // btnClose
            // 
            this.btnClose.AutoSize = true;
            this.btnClose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnClose.ImageOptions.Image = Ikony.Exit;
            this.btnClose.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnClose.Location = new System.Drawing.Point(5, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnClose.Size = new System.Drawing.Size(74, 30);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Zamknij";
            // 
            // btnAcceptPrint
            // 
            this.btnAcceptPrint.AutoSize = true;
            this.btnAcceptPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAcceptPrint.ImageOptions.Image = Ikony.Yes;
            this.btnAcceptPrint.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnAcceptPrint.Location = new System.Drawing.Point(5, 5);
            this.btnAcceptPrint.Name = "btnAcceptPrint";
            this.btnAcceptPrint.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnAcceptPrint.Size = new System.Drawing.Size(120, 30);
            this.btnAcceptPrint.TabIndex = 3;
            this.btnAcceptPrint.Text = "Zapisz i wydrukuj";
            // 
            // btnAccept
            // 
            this.btnAccept.AutoSize = true;
            this.btnAccept.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAccept.ImageOptions.Image = Ikony.Yes;
            this.btnAccept.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnAccept.Location = new System.Drawing.Point(5, 5);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnAccept.Size = new System.Drawing.Size(68, 30);
            this.btnAccept.TabIndex = 3;
            this.btnAccept.Text = "Zapisz";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancel.ImageOptions.Image = Ikony.No;
            this.btnCancel.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnCancel.Location = new System.Drawing.Point(5, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnCancel.Size = new System.Drawing.Size(68, 30);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Anuluj";
            // 
            // FormBottomPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pKoszyk);
            this.Controls.Add(this.pClose);
            this.Controls.Add(this.pAcceptPrint);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelClose);
            this.Controls.Add(this.pAccept);
            this.Controls.Add(this.pCancel);
            this.MaximumSize = new System.Drawing.Size(0, 40);
            this.MinimumSize = new System.Drawing.Size(200, 40);
            this.Name = "FormBottomPanel";
            this.Size = new System.Drawing.Size(700, 40);
            ((System.ComponentModel.ISupportInitialize)(this.pAccept)).EndInit();
            this.pAccept.ResumeLayout(false);
            this.pAccept.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pCancel)).EndInit();
            this.pCancel.ResumeLayout(false);
            this.pCancel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pClose)).EndInit();
            this.pClose.ResumeLayout(false);
            this.pClose.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pAcceptPrint)).EndInit();
            this.pAcceptPrint.ResumeLayout(false);
            this.pAcceptPrint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pKoszyk)).EndInit();
            this.pKoszyk.ResumeLayout(false);
            this.pKoszyk.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.PanelControl pAccept;
        private DevExpress.XtraEditors.SimpleButton btnAccept;
        private DevExpress.XtraEditors.PanelControl pCancel;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.Label labelClose;
        private DevExpress.XtraEditors.LabelControl labelInfo;
        private DevExpress.XtraEditors.PanelControl pClose;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.PanelControl pAcceptPrint;
        private DevExpress.XtraEditors.SimpleButton btnAcceptPrint;
        private DevExpress.XtraEditors.PanelControl pKoszyk;
        private DevExpress.XtraEditors.SimpleButton btnKoszyk;
    }
}
