/*
 * Lets the user pick one BaseObject from a bindable combo that shows Nazwa and stores Id. It has
 * an optional checkbox: when the box is shown and checked, inactive items are listed too.
 * UpdateSettings rebuilds the list from SelectSettings.Data, and toggling the checkbox calls it
 * again. Value is the selected Id, or 0 when nothing is selected or the control is disabled, and 0
 * means the filter is not set. GetFilterData saves the Id as {"id": Value}, and UpdateValuesJSON
 * reads that same shape back.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.DevExpressTools.Translations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class ComboFilter : BaseFilter
    {
        /// <summary>
        /// Rebinding would lose the selection, so the setter records it first. It restores the
        /// selection only if the new list still has an item with that Id. Example: with 7 selected
        /// and no Id 7 in the new list, the selection is not restored.
        /// </summary>
        public List<BaseObject> DataFiltered            { get => _DataFiltered;  set { _DataFiltered = value; 
                object selectedVal = comboBox.SelectedValue;
                comboBox.DataSource = _DataFiltered;
                if (selectedVal != null && selectedVal is int && _DataFiltered.Exists(bo => bo.Id == (int)selectedVal))
                {
                    comboBox.SelectedValue = (int)selectedVal;
                }
                comboBox.RefreshEditValue(); 
            } }
        private List<BaseObject> _DataFiltered = new List<BaseObject>(); 


        /// <summary>
        /// A disabled filter always reports 0, so IsSet is false for it and GetFilterData writes
        /// nothing.
        /// </summary>
        public int Value            { get => Enabled ? ( comboBox.SelectedValue != null ? (int)comboBox.SelectedValue : 0) :0 ; }
        /// <summary>
        /// A checkbox that is checked but hidden does not count, so inactive items stay excluded.
        /// </summary>
        public bool isChecked { get => checkEdit1.Checked && checkEdit1.Visible; } 
   
        public ComboFilter()
        {
            InitializeComponent();
            Settings = new ComboFilterSettings();

            // These bindings replace the null members set in the designer.
            comboBox.DisplayMember = "Nazwa";
            comboBox.EmptyLabel = "{wybierz}".Translate("Wybierz");
            comboBox.ValueMember = "Id";
        }

        /// <summary>
        /// The checkbox's visibility is set first because isChecked depends on it. The list is
        /// rebuilt afterwards.
        /// </summary>
        public override void UpdateSettings()
        {
            if (SelectSettings.CheckboxVisible)
            {
                checkEdit1.Text = SelectSettings.CheckboxLabel;
                checkEdit1.Visible = true;
            }
            else
            {
                checkEdit1.Visible = false;
            }

            if (isChecked)
            {
                DataFiltered = SelectSettings.Data;
            }
            else
            {
                DataFiltered = SelectSettings.Data.Where(o => o.IsActive()).ToList();
            }

            comboBox.EnableEmptyValue = SelectSettings.EnableEmpty;
            // This runs on every call, including checkbox toggles, so a positive default replaces
            // any selection that the DataFiltered setter kept.
            if(SelectSettings.DefaultValue > 0) comboBox.SelectedValue = SelectSettings.DefaultValue;

        }


        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                if (string.IsNullOrEmpty(Settings.Group))
                {
                    // The header value is the combo's visible text, not the Id.
                    data.HeaderParams.Add(Settings.DisplayName, comboBox.Text);
                }
                else
                {
                    data.HeaderParams.Add(Settings.GroupDisplayName + " - " + Settings.DisplayName, comboBox.Text);
                }
                Newtonsoft.Json.Linq.JObject j = new Newtonsoft.Json.Linq.JObject();
                j.Add("id", Value);
                data.JSONSettings.Add(DataName, j);
                data.DBParams.Add(DataName, Value);

                if (!string.IsNullOrEmpty(SelectSettings.SQL))
                {
                    data.SQL.Add(DataName, SelectSettings.SQL.Replace("$1", ":" + DataName));
                }
            }
        }

        /// <summary>
        /// A missing DataName key or a missing "id" resets the combo to index 0. A non-integer "id"
        /// leaves the selection as it was. UpdateItem runs in every case.
        /// </summary>
        public override void UpdateValuesJSON(Newtonsoft.Json.Linq.JObject values)
        {
            Newtonsoft.Json.Linq.JToken token = new Newtonsoft.Json.Linq.JObject();
            
            if(values.TryGetValue(DataName, out token))
            {
                if((token as Newtonsoft.Json.Linq.JObject).TryGetValue("id", out Newtonsoft.Json.Linq.JToken val))
                {
                    if(val.Type == Newtonsoft.Json.Linq.JTokenType.Integer)
                    {
                        comboBox.SelectedValue = (int)val;
                    }
                }
                else
                {
                    comboBox.SelectedIndex = 0;
                }
            }
            else
            {
                comboBox.SelectedIndex = 0;
            }

            UpdateItem();
        }

        public override bool IsSet()
        {
            if (Value != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Rebuilds the list so that inactive items appear or disappear. A selection that is still
        /// present survives through the DataFiltered setter.
        /// </summary>
        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSettings();
        }

        public ComboFilterSettings SelectSettings { get => (Settings as ComboFilterSettings); set { Settings = value; } }

        private void comboBox_EditValueChanged(object sender, EventArgs e)
        {
            UpdateItem();
        }
    }

    public class ComboFilterSettings : BaseSettings
    {
        public List<BaseObject> Data { get; set; } = new List<BaseObject>();

        public int DefaultValue { get; set; }

        public bool CheckboxVisible { get; set; }
        public string CheckboxLabel { get; set; } = string.Empty;

        public bool EnableEmpty { get; set; }

        public string SQL { get; set; }
    }
}
