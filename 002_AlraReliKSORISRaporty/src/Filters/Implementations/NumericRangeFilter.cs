/*
 * A WinForms user control that lets the user enter a lower and upper number, switched on by a
 * check box, and turns them into report filter data. UpdateSettings copies the limits and the
 * number format from NumericRangeFilterSettings into both spin editors, so it must run after
 * NumericSettings is assigned. GetFilterData does nothing unless the box is ticked. When it is, it
 * writes a header entry, a JSON object with "od" and "do", two database parameters named DataName
 * plus "_od" and "_do", and an optional SQL fragment. UpdateValuesJSON restores the two numbers
 * from that JSON and leaves the check box as it is.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class NumericRangeFilter : BaseFilter
    {

        private IContainer components;
        private SpinEdit seOd;
        private LabelControl labelControl1;
        private SpinEdit seDo;
        private LabelControl labelControl2;
        private CheckEdit checkEdit1;

        /// <summary>
        /// Returns null if Settings has been replaced by a different settings type.
        /// </summary>
        public NumericRangeFilterSettings NumericSettings
        {
            get { return Settings as NumericRangeFilterSettings; }
            set { Settings = value; }
        }
        public NumericRangeFilter() : base()
        {
            InitializeComponent();

            // A default settings object is created here, so UpdateSettings has values to read even
            // before a caller assigns NumericSettings.
            Settings = new NumericRangeFilterSettings();
        }


        public override void UpdateSettings()
        {
            seOd.Properties.MinValue = NumericSettings.MinValue;
            seOd.Properties.MaxValue = NumericSettings.MaxValue;
            seOd.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            // The mask follows the settings: with AllowDecimal and Precision 2 the mask is "N2",
            // and without AllowDecimal it is "D", which allows whole numbers only.
            if (NumericSettings.AllowDecimal)
                seOd.Properties.Mask.EditMask = "N" + NumericSettings.Precision;
            else
                seOd.Properties.Mask.EditMask = "D";

            seDo.Properties.MinValue = NumericSettings.MinValue;
            seDo.Properties.MaxValue = NumericSettings.MaxValue;
            seDo.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            if (NumericSettings.AllowDecimal)
                seDo.Properties.Mask.EditMask = "N" + NumericSettings.Precision;
            else
                seDo.Properties.Mask.EditMask = "D";
        }


        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // The header uses the text shown in the editors, so bounds 5 and 10 give "5-10".
                data.HeaderParams.Add(Settings.DisplayName, seOd.Text + "-" + seDo.Text);

                var jsonSettings = new JObject();
                jsonSettings.Add("od", seOd.Value);
                jsonSettings.Add("do", seDo.Value);

                data.JSONSettings.Add(DataName, jsonSettings);

                // Whole-number filters pass int parameters. ToIntRange clamps each value first, so
                // the decimal to int cast cannot overflow.
                if (!NumericSettings.AllowDecimal)
                {
                    data.DBParams.Add(DataName + "_od", ToIntRange(seOd.Value));
                    data.DBParams.Add(DataName + "_do", ToIntRange(seDo.Value));
                }
                else
                {
                    data.DBParams.Add(DataName + "_od", seOd.Value);
                    data.DBParams.Add(DataName + "_do", seDo.Value);
                }


                // The placeholders become named parameters. With DataName "kwota", the SQL "x
                // BETWEEN $1 AND $2" becomes "x BETWEEN :kwota_od AND :kwota_do".
                if (!string.IsNullOrEmpty(NumericSettings.SQL))
                    data.SQL.Add(DataName,
                        NumericSettings.SQL.Replace("$1", ":" + DataName + "_od")
                        .Replace("$2", ":" + DataName + "_do"));
            }
        }

        /// <summary>
        /// Clamps to the int range and then truncates toward zero. For example, 3000000000 becomes
        /// 2147483647 and 2.7 becomes 2.
        /// </summary>
        private static int ToIntRange(decimal value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken value = new JObject();
            if (values.TryGetValue(DataName, out value))
            {
                // A missing "od" key resets the editor to 0. A key that is present but not a Float
                // token leaves the current value unchanged. Values written by GetFilterData are
                // decimals, so they come back as Float.
                if ((value as JObject).TryGetValue("od", out JToken valueOd))
                {
                    if (valueOd.Type == JTokenType.Float)
                    {
                        seOd.Value = (decimal)valueOd;
                    }
                }
                else 
                {
                    seOd.Value = 0;
                }

                // The upper bound follows the same rules as "od": a missing key gives 0, and a
                // token that is not a Float is ignored.
                if ((value as JObject).TryGetValue("do", out JToken valueDo))
                {
                    if (valueDo.Type == JTokenType.Float)
                    {
                        seDo.Value = (decimal)valueDo;
                    }
                }
                else
                {
                    seDo.Value = 0;
                }
            }
        }

        /// <summary>
        /// Only the check box decides whether the filter is active. The entered values play no
        /// part.
        /// </summary>
        public override bool IsSet()
        {
            return checkEdit1.Checked;
        }

        #region Zdarzenia

        /// <summary>
        /// Calls UpdateItem first, then enables the labels and editors only while the box is
        /// ticked. The designer creates them disabled, and this keeps them in step with the box.
        /// </summary>
        private void checkEdit1_CheckedChanged_1(object sender, EventArgs e)
        {
            UpdateItem();
            labelControl1.Enabled = checkEdit1.Checked;
            labelControl2.Enabled = checkEdit1.Checked;
            seOd.Enabled = checkEdit1.Checked;
            seDo.Enabled = checkEdit1.Checked;
        }

        #endregion

        #region Kod wygenerowany przez Projektanta składników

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

        #region Kod generowany przez Projektanta składników

        /// <summary> 
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            seOd = new DevExpress.XtraEditors.SpinEdit();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            seDo = new DevExpress.XtraEditors.SpinEdit();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)seOd.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)seDo.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).BeginInit();
            SuspendLayout();
            // 
            // seOd
            // 
            seOd.Dock = System.Windows.Forms.DockStyle.Left;
            seOd.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            seOd.Enabled = false;
            seOd.Location = new System.Drawing.Point(39, 0);
            seOd.Name = "seOd";
            seOd.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            seOd.Size = new System.Drawing.Size(100, 20);
            seOd.TabIndex = 0;
            // 
            // labelControl1
            // 
            labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            labelControl1.Enabled = false;
            labelControl1.Location = new System.Drawing.Point(0, 0);
            labelControl1.Name = "labelControl1";
            labelControl1.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            labelControl1.Size = new System.Drawing.Size(39, 23);
            labelControl1.TabIndex = 1;
            labelControl1.Text = "Od";
            // 
            // seDo
            // 
            seDo.Dock = System.Windows.Forms.DockStyle.Left;
            seDo.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            seDo.Enabled = false;
            seDo.Location = new System.Drawing.Point(184, 0);
            seDo.Name = "seDo";
            seDo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            seDo.Size = new System.Drawing.Size(100, 20);
            seDo.TabIndex = 2;
            // 
            // labelControl2
            // 
            labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl2.Dock = System.Windows.Forms.DockStyle.Left;
            labelControl2.Enabled = false;
            labelControl2.Location = new System.Drawing.Point(139, 0);
            labelControl2.Name = "labelControl2";
            labelControl2.Padding = new System.Windows.Forms.Padding(20, 0, 10, 0);
            labelControl2.Size = new System.Drawing.Size(45, 23);
            labelControl2.TabIndex = 3;
            labelControl2.Text = "Do";
            // 
            // checkEdit1
            // 
            checkEdit1.Location = new System.Drawing.Point(309, 0);
            checkEdit1.Name = "checkEdit1";
            checkEdit1.Properties.Caption = "";
            checkEdit1.Size = new System.Drawing.Size(75, 19);
            checkEdit1.TabIndex = 4;
            checkEdit1.CheckedChanged += checkEdit1_CheckedChanged_1;
            // 
            // NumericRangeFilter
            // 
            Appearance.BackColor = System.Drawing.Color.Transparent;
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(checkEdit1);
            Controls.Add(seDo);
            Controls.Add(labelControl2);
            Controls.Add(seOd);
            Controls.Add(labelControl1);
            LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            LookAndFeel.UseDefaultLookAndFeel = false;
            MinimumSize = new System.Drawing.Size(500, 20);
            Name = "NumericRangeFilter";
            Padding = new System.Windows.Forms.Padding(0);
            Size = new System.Drawing.Size(697, 23);
            ((System.ComponentModel.ISupportInitialize)seOd.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)seDo.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).EndInit();
            ResumeLayout(false);
        }

        #endregion

    }
    #endregion
}
