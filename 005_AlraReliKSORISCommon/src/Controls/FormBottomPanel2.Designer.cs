namespace AlraRel.iKSORIS.Common.Controls
{
    partial class FormBottomPanel2
    {
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">ustawiona wartość true, jeżeli zarządzane zasoby powinny zostać zlikwidowane; false w przeciwnym wypadku.</param>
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
        /// Wymagana metoda obsługi projektanta — nie należy modyfikować 
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAccept = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.btnKoszyk = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.btnAcceptPrint = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.itemZapisz = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemZapiszIWydrukuj = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemZamknij = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemKoszyk = new DevExpress.XtraLayout.LayoutControlItem();
            this.itemAnuluj = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemZapisz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemZapiszIWydrukuj)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemZamknij)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemKoszyk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemAnuluj)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAccept
            // 
            this.btnAccept.AutoWidthInLayoutControl = true;
            this.btnAccept.ImageOptions.Image = AlraRel.iKSORIS.Common.Ikony.Yes;
            this.btnAccept.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnAccept.Location = new System.Drawing.Point(369, 2);
            this.btnAccept.MinimumSize = new System.Drawing.Size(0, 46);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnAccept.Size = new System.Drawing.Size(66, 46);
            this.btnAccept.StyleController = this.layoutControl1;
            this.btnAccept.TabIndex = 3;
            this.btnAccept.Text = "Zapisz";
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.btnKoszyk);
            this.layoutControl1.Controls.Add(this.btnClose);
            this.layoutControl1.Controls.Add(this.btnAcceptPrint);
            this.layoutControl1.Controls.Add(this.btnAccept);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(373, 131, 585, 486);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(200, 50);
            this.layoutControl1.TabIndex = 5;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // btnKoszyk
            // 
            this.btnKoszyk.ImageOptions.Image = AlraRel.iKSORIS.Common.Ikony.Check_out_cart;
            this.btnKoszyk.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnKoszyk.Location = new System.Drawing.Point(12, 2);
            this.btnKoszyk.MaximumSize = new System.Drawing.Size(100, 0);
            this.btnKoszyk.MinimumSize = new System.Drawing.Size(0, 46);
            this.btnKoszyk.Name = "btnKoszyk";
            this.btnKoszyk.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnKoszyk.Size = new System.Drawing.Size(77, 46);
            this.btnKoszyk.StyleController = this.layoutControl1;
            this.btnKoszyk.TabIndex = 3;
            this.btnKoszyk.Text = "Koszyk";
            // 
            // btnClose
            // 
            this.btnClose.AutoWidthInLayoutControl = true;
            this.btnClose.ImageOptions.Image = AlraRel.iKSORIS.Common.Ikony.Exit;
            this.btnClose.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnClose.Location = new System.Drawing.Point(171, 2);
            this.btnClose.MinimumSize = new System.Drawing.Size(0, 46);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnClose.Size = new System.Drawing.Size(72, 46);
            this.btnClose.StyleController = this.layoutControl1;
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Zamknij";
            // 
            // btnAcceptPrint
            // 
            this.btnAcceptPrint.AutoWidthInLayoutControl = true;
            this.btnAcceptPrint.ImageOptions.Image = AlraRel.iKSORIS.Common.Ikony.Yes;
            this.btnAcceptPrint.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnAcceptPrint.Location = new System.Drawing.Point(247, 2);
            this.btnAcceptPrint.MinimumSize = new System.Drawing.Size(0, 46);
            this.btnAcceptPrint.Name = "btnAcceptPrint";
            this.btnAcceptPrint.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnAcceptPrint.Size = new System.Drawing.Size(118, 46);
            this.btnAcceptPrint.StyleController = this.layoutControl1;
            this.btnAcceptPrint.TabIndex = 3;
            this.btnAcceptPrint.Text = "Zapisz i wydrukuj";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoWidthInLayoutControl = true;
            this.btnCancel.ImageOptions.Image = AlraRel.iKSORIS.Common.Ikony.No;
            this.btnCancel.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.btnCancel.Location = new System.Drawing.Point(439, 2);
            this.btnCancel.MinimumSize = new System.Drawing.Size(0, 46);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnCancel.Size = new System.Drawing.Size(66, 46);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Anuluj";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.itemZapisz,
            this.itemZapiszIWydrukuj,
            this.itemZamknij,
            this.itemKoszyk,
            this.itemAnuluj,
            this.emptySpaceItem2});
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(507, 50);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // itemZapisz
            // 
            this.itemZapisz.Control = this.btnAccept;
            this.itemZapisz.Location = new System.Drawing.Point(367, 0);
            this.itemZapisz.Name = "itemZapisz";
            this.itemZapisz.Size = new System.Drawing.Size(70, 50);
            this.itemZapisz.TextSize = new System.Drawing.Size(0, 0);
            this.itemZapisz.TextVisible = false;
            // 
            // itemZapiszIWydrukuj
            // 
            this.itemZapiszIWydrukuj.Control = this.btnAcceptPrint;
            this.itemZapiszIWydrukuj.Location = new System.Drawing.Point(245, 0);
            this.itemZapiszIWydrukuj.Name = "itemZapiszIWydrukuj";
            this.itemZapiszIWydrukuj.Size = new System.Drawing.Size(122, 50);
            this.itemZapiszIWydrukuj.TextSize = new System.Drawing.Size(0, 0);
            this.itemZapiszIWydrukuj.TextVisible = false;
            // 
            // itemZamknij
            // 
            this.itemZamknij.Control = this.btnClose;
            this.itemZamknij.Location = new System.Drawing.Point(169, 0);
            this.itemZamknij.Name = "itemZamknij";
            this.itemZamknij.Size = new System.Drawing.Size(76, 50);
            this.itemZamknij.TextSize = new System.Drawing.Size(0, 0);
            this.itemZamknij.TextVisible = false;
            // 
            // itemKoszyk
            // 
            this.itemKoszyk.Control = this.btnKoszyk;
            this.itemKoszyk.Location = new System.Drawing.Point(10, 0);
            this.itemKoszyk.Name = "itemKoszyk";
            this.itemKoszyk.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 80, 2, 2);
            this.itemKoszyk.Size = new System.Drawing.Size(159, 50);
            this.itemKoszyk.TextSize = new System.Drawing.Size(0, 0);
            this.itemKoszyk.TextVisible = false;
            // 
            // itemAnuluj
            // 
            this.itemAnuluj.Control = this.btnCancel;
            this.itemAnuluj.Location = new System.Drawing.Point(437, 0);
            this.itemAnuluj.Name = "itemAnuluj";
            this.itemAnuluj.Size = new System.Drawing.Size(70, 50);
            this.itemAnuluj.TextSize = new System.Drawing.Size(0, 0);
            this.itemAnuluj.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 0);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(10, 50);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // FormBottomPanel2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.MaximumSize = new System.Drawing.Size(0, 50);
            this.MinimumSize = new System.Drawing.Size(200, 50);
            this.Name = "FormBottomPanel2";
            this.Size = new System.Drawing.Size(200, 50);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemZapisz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemZapiszIWydrukuj)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemZamknij)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemKoszyk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemAnuluj)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private DevExpress.XtraEditors.SimpleButton btnAccept;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.SimpleButton btnAcceptPrint;
        private DevExpress.XtraEditors.SimpleButton btnKoszyk;

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem itemAnuluj;
        private DevExpress.XtraLayout.LayoutControlItem itemZapisz;
        private DevExpress.XtraLayout.LayoutControlItem itemZapiszIWydrukuj;
        private DevExpress.XtraLayout.LayoutControlItem itemZamknij;
        private DevExpress.XtraLayout.LayoutControlItem itemKoszyk;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
    }
}
