namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    partial class TextSearchFilter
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
            this.textSearchFilterRow1 = new AlraRel.iKSORIS.Raporty.Filters.Implementations.TextSearchFilterRow();
            this.SuspendLayout();
            // 
            // textSearchFilterRow1
            // 
            this.textSearchFilterRow1.Dock = System.Windows.Forms.DockStyle.Top;
            this.textSearchFilterRow1.Location = new System.Drawing.Point(0, 0);
            this.textSearchFilterRow1.Name = "textSearchFilterRow1";
            this.textSearchFilterRow1.SearchField = null;
            this.textSearchFilterRow1.SearchText = "";
            this.textSearchFilterRow1.Size = new System.Drawing.Size(697, 24);
            this.textSearchFilterRow1.TabIndex = 0;
            this.textSearchFilterRow1.Typ = -1;
            this.textSearchFilterRow1.ButtonClick += new AlraRel.iKSORIS.Raporty.Filters.Implementations.TextSearchFilterRow.ButtonClickDelegate(this.textSearchFilterRow1_ButtonClick);
            this.textSearchFilterRow1.UpdateFilterEvent += new AlraRel.iKSORIS.Raporty.Filters.Implementations.TextSearchFilterRow.UpdateFilterDelegate(this.row_UpdateFilterEvent);
            // 
            // TextSearchFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textSearchFilterRow1);
            this.MinimumSize = new System.Drawing.Size(600, 20);
            this.Name = "TextSearchFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(697, 23);
            this.ResumeLayout(false);

        }

        #endregion

        private TextSearchFilterRow textSearchFilterRow1;
    }
}
