/*
 * Shows a combo box from which the user picks one or more items, and turns the chosen ids into
 * report parameters. UpdateSettings reads the MultiSelectFilterSettings held in the base Settings
 * property. It then shows or hides the checkbox, picks which items are listed and switches between
 * single and multiple selection. Value reads the selection back as ints, and IsSet and
 * GetFilterData use it to write header text, JSON, a database parameter and an optional SQL
 * fragment. UpdateValuesJSON restores a selection from JSON in the shape GetFilterData writes.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using AlraRel.DevExpressTools.ComboBox;
using AlraRel.iKSORIS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using static AlraRel.DevExpressTools.Translations.TranslatorExtension;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class MultiSelectFilter : BaseFilter
    {
        private IContainer components;
        private DevBindableMultiComboBox devBindableMultiComboBox1;
        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        private SimplePanel panelControl1;

        public MultiSelectFilter()
        {
            InitializeComponent();
            // MultiSelectSettings casts Settings with "as", so UpdateSettings and GetFilterData
            // depend on it holding this type.
            Settings = new MultiSelectFilterSettings();
            devBindableMultiComboBox1.DisplayMember = "Nazwa";
            devBindableMultiComboBox1.ValueMember = "Id";
            devBindableMultiComboBox1.EmptyLabel = "{wybierz}".Translate("Wybierz");
        }

        private List<BaseObject> _DataFiltered = new List<BaseObject>();

        public List<BaseObject> DataFiltered
        {
            get { return _DataFiltered; }
            // Assigning a list rebinds the combo box and refreshes its shown value against the new
            // items.
            set
            {
                _DataFiltered = value;
                devBindableMultiComboBox1.DataSource = _DataFiltered;
                devBindableMultiComboBox1.RefreshEditValue();
            }
        }

        public List<int> Value
        {
            get
            {
                // A disabled filter reports no value, so IsSet is false and GetFilterData adds
                // nothing.
                if (!Enabled)
                    return null;
                var SelValue = devBindableMultiComboBox1.EditValue as List<object>;

                if (SelValue == null)
                    return null;

                // An empty selection is treated as no selection, so a non-null Value always has at
                // least one id.
                if (SelValue.Count == 0)
                    return null;

                // Convert back to integers
                return SelValue.Cast<int>().ToList();
            }
        }

        public bool isChecked
        {
            get
            {
                // A hidden checkbox counts as unchecked even when its Checked state is true.
                return checkEdit1.Checked && checkEdit1.Visible;
            }
        }

        public MultiSelectFilterSettings MultiSelectSettings
        {
            get
            {
                return Settings as MultiSelectFilterSettings;
            }
            set
            {
                Settings = value;
            }
        }

        public override void UpdateSettings()
        {
            if (MultiSelectSettings.CheckboxVisible)
            {
                checkEdit1.Text = MultiSelectSettings.CheckboxLabel;
                checkEdit1.Visible = true;
            }
            else
            {
                checkEdit1.Visible = false;
            }

            // Checked lists every item in Data; unchecked keeps only items whose IsActive()
            // returns true.
            if (isChecked)
            {
                DataFiltered = MultiSelectSettings.Data;
            }
            else
            {
                DataFiltered = MultiSelectSettings.Data.Where(o => o.IsActive()).ToList();
            }

            devBindableMultiComboBox1.Multiple = MultiSelectSettings.Multiple;

            // Switching to single selection clears a multi-item selection: ids [3, 7] become null,
            // while [3] is kept.
            if (!MultiSelectSettings.Multiple && Value != null && Value.Count > 1)
                devBindableMultiComboBox1.EditValue = null;

            devBindableMultiComboBox1.EmptyLabel = MultiSelectSettings.EmptyLabel;
        }

        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // For ids [3, 7] this stores the combo text under FullName, {"ids":[3,7]} under
                // DataName, and the id list as the database parameter.
                data.HeaderParams.Add(FullName, devBindableMultiComboBox1.Text);
                var json = new JArray(Value);
                data.JSONSettings.Add(DataName, new JObject() { { "ids", json } });
                data.DBParams.Add(DataName, Value);

                if (!string.IsNullOrEmpty(MultiSelectSettings.SQL))
                {
                    // Each "$1" in the SQL becomes the named parameter ":" + DataName.
                    data.SQL.Add(DataName, MultiSelectSettings.SQL.Replace("$1", ":" + DataName));
                }
            }
        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken parms = new JObject();

            // A missing DataName entry or a missing "ids" key clears the selection.
            if (values.TryGetValue(DataName, out parms))
            {
                JToken ids;
                if ((parms as JObject).TryGetValue("ids", out ids))
                {
                    // Read as ints so the restored ids match the int ids that Value returns.
                    var values1 = (ids as JArray).Values<int>().ToList();
                    devBindableMultiComboBox1.EditValue = values1;
                }
                else
                {
                    devBindableMultiComboBox1.EditValue = null;
                }
            }
            else
            {
                devBindableMultiComboBox1.EditValue = null;
            }

            devBindableMultiComboBox1.RefreshEditValue();
        }

        public override bool IsSet()
        {
            return Value != null;
        }

        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilding the item list first means UpdateItem runs against the list that matches
            // the new checkbox state.
            UpdateSettings();
            UpdateItem();
        }

        private void devBindableMultiComboBox1_EditValueChanged(object sender, EventArgs e)
        {
            UpdateItem();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSelectFilter));
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.devBindableMultiComboBox1 = new AlraRel.DevExpressTools.ComboBox.DevBindableMultiComboBox();
            this.panelControl1 = new SimplePanel();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devBindableMultiComboBox1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEdit1
            // 
            this.checkEdit1.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkEdit1.Location = new System.Drawing.Point(374, 0);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "checkEdit1";
            this.checkEdit1.Size = new System.Drawing.Size(146, 23);
            this.checkEdit1.TabIndex = 1;
            this.checkEdit1.Visible = false;
            this.checkEdit1.CheckedChanged += new System.EventHandler(this.checkEdit1_CheckedChanged);
            // 
            // devBindableMultiComboBox1
            // 
            this.devBindableMultiComboBox1.DataSource = ((System.Collections.IEnumerable)(resources.GetObject("devBindableMultiComboBox1.DataSource")));
            this.devBindableMultiComboBox1.DisplayMember = "";
            this.devBindableMultiComboBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.devBindableMultiComboBox1.EditValue = resources.GetObject("devBindableMultiComboBox1.EditValue");
            this.devBindableMultiComboBox1.EmptyLabel = "{wybierz}".Translate("Wybierz");
            this.devBindableMultiComboBox1.Location = new System.Drawing.Point(0, 0);
            this.devBindableMultiComboBox1.Multiple = true;
            this.devBindableMultiComboBox1.Name = "devBindableMultiComboBox1";
            this.devBindableMultiComboBox1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.devBindableMultiComboBox1.Properties.DataSource = resources.GetObject("devBindableMultiComboBox1.Properties.DataSource");
            this.devBindableMultiComboBox1.Properties.EditValueType = DevExpress.XtraEditors.Repository.EditValueTypeCollection.List;
            this.devBindableMultiComboBox1.ScrollEnabled = true;
            this.devBindableMultiComboBox1.SelectedItems = ((System.Collections.Generic.List<object>)(resources.GetObject("devBindableMultiComboBox1.SelectedItems")));
            this.devBindableMultiComboBox1.Size = new System.Drawing.Size(351, 20);
            this.devBindableMultiComboBox1.TabIndex = 0;
            this.devBindableMultiComboBox1.ValueMember = "";
            this.devBindableMultiComboBox1.EditValueChanged += new System.EventHandler(this.devBindableMultiComboBox1_EditValueChanged);
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Location = new System.Drawing.Point(351, 0);
            this.panelControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(23, 23);
            this.panelControl1.TabIndex = 2;
            // 
            // MultiSelectFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkEdit1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.devBindableMultiComboBox1);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MinimumSize = new System.Drawing.Size(500, 20);
            this.Name = "MultiSelectFilter";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(697, 23);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devBindableMultiComboBox1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
