namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class TextSearchFilterRow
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
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.btnUsun = new DevExpress.XtraEditors.SimpleButton();
            this.btnDodaj = new DevExpress.XtraEditors.SimpleButton();
            this.cbTyp = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxFields = new AlraRel.DevExpressTools.ComboBox.DevBindableComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTyp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxFields.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // textEdit1
            // 
            this.textEdit1.Location = new System.Drawing.Point(304, 1);
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Size = new System.Drawing.Size(149, 20);
            this.textEdit1.TabIndex = 4;
            this.textEdit1.ToolTip = "użyj %  dla dowolnego ciągu znaków\r\nużyj _ dla dowolnego znaku";
            this.textEdit1.EditValueChanged += new System.EventHandler(this.textEdit1_EditValueChanged);
            // 
            // btnUsun
            // 
            this.btnUsun.Location = new System.Drawing.Point(472, 0);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(30, 23);
            this.btnUsun.TabIndex = 5;
            this.btnUsun.Text = "X";
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // btnDodaj
            // 
            this.btnDodaj.Location = new System.Drawing.Point(508, 0);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.Size = new System.Drawing.Size(30, 23);
            this.btnDodaj.TabIndex = 6;
            this.btnDodaj.Text = "+";
            this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
            // 
            // cbTyp
            // 
            this.cbTyp.EditValue = "RÓWNE";
            this.cbTyp.Location = new System.Drawing.Point(201, 1);
            this.cbTyp.Name = "cbTyp";
            this.cbTyp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbTyp.Properties.Items.AddRange(new object[] {
            "RÓWNE",
            "NIE RÓWNE",
            "PUSTE",
            "NIE PUSTE",
            "REGEX"});
            this.cbTyp.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbTyp.Size = new System.Drawing.Size(95, 20);
            this.cbTyp.TabIndex = 1;
            this.cbTyp.SelectedIndexChanged += new System.EventHandler(this.cbTyp_SelectedIndexChanged);
            // 
            // comboBoxFields
            // 
            this.comboBoxFields.DataSource = null;
            this.comboBoxFields.DisplayMember = null;
            this.comboBoxFields.EmptyLabel = "Wybierz";
            this.comboBoxFields.EmptyValue = ((object)(0));
            this.comboBoxFields.EnableEmptyValue = true;
            this.comboBoxFields.Location = new System.Drawing.Point(0, 1);
            this.comboBoxFields.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.comboBoxFields.Name = "comboBoxFields";
            this.comboBoxFields.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxFields.Properties.DisplayMember = "DisplayValue";
            this.comboBoxFields.Properties.DropDownRows = 1;
            this.comboBoxFields.Properties.ShowFooter = false;
            this.comboBoxFields.Properties.ShowHeader = false;
            this.comboBoxFields.Properties.ValueMember = "Value";
            this.comboBoxFields.ScrollEnabled = true;
            this.comboBoxFields.SelectedIndex = -1;
            this.comboBoxFields.SelectedItemTag = null;
            this.comboBoxFields.SelectedValue = null;
            this.comboBoxFields.Size = new System.Drawing.Size(194, 20);
            this.comboBoxFields.TabIndex = 3;
            this.comboBoxFields.ValueMember = null;
            this.comboBoxFields.EditValueChanged += new System.EventHandler(this.comboBoxFields_EditValueChanged);
            // 
            // TextSearchFilterRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDodaj);
            this.Controls.Add(this.btnUsun);
            this.Controls.Add(this.textEdit1);
            this.Controls.Add(this.comboBoxFields);
            this.Controls.Add(this.cbTyp);
            this.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.Name = "TextSearchFilterRow";
            this.Size = new System.Drawing.Size(684, 24);
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTyp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxFields.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraEditors.SimpleButton btnUsun;
        private DevExpress.XtraEditors.SimpleButton btnDodaj;
        private DevExpress.XtraEditors.ComboBoxEdit cbTyp;
        private AlraRel.DevExpressTools.ComboBox.DevBindableComboBox comboBoxFields;
    }
}
