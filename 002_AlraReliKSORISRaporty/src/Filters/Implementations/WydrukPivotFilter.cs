/*
 * Filter for choosing which pivot data fields are printed. UpdateSettings loads the field list
 * from WydrukPivotFilterSettings and selects every field. GetFilterData writes the selection into
 * the header, the JSON settings and the print parameters, but only when at least one field is
 * chosen. UpdateValuesJSON restores a saved selection. Every edit calls UpdateItem, so the label's
 * bold style follows IsSet.
 */
using AlraRel.DevExpressTools.ComboBox;
using AlraRel.DevExpressTools.Translations;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Wybór pól danych wydruku pivot; Raport_WlasnyPivotXR czyta je z "wybrane_pola_danych".
    /// </summary>
    public class WydrukPivotFilter : BaseFilter
    {
        private DevBindableMultiComboBox comboPolaDanych;

        public WydrukPivotFilter()
        {
            comboPolaDanych = new DevBindableMultiComboBox();
            comboPolaDanych.Dock = DockStyle.Left;
            comboPolaDanych.Width = 351;
            comboPolaDanych.Multiple = true;
            comboPolaDanych.DisplayMember = "DisplayName";
            comboPolaDanych.ValueMember = "Name";
            comboPolaDanych.EmptyLabel = "{wybierz}".Translate("Wybierz");
            comboPolaDanych.EditValueChanged += comboPolaDanych_EditValueChanged;
            Controls.Add(comboPolaDanych);

            MinimumSize = new System.Drawing.Size(500, 20);
            // Settings is replaced with the subtype that WydrukSettings casts to; if plain
            // BaseSettings were assigned, WydrukSettings would return null.
            Settings = new WydrukPivotFilterSettings();
        }

        public WydrukPivotFilterSettings WydrukSettings
        {
            get { return Settings as WydrukPivotFilterSettings; }
            set { Settings = value; }
        }

        private List<string> WybranePola
        {
            get
            {
                // EditValue is read as a list of selected values. Null or any non-list value gives
                // an empty list, so IsSet is false.
                var values = comboPolaDanych.EditValue as System.Collections.IList;
                if (values == null)
                    return new List<string>();
                // Each selected value goes through ToString, so the list holds the field Names as
                // strings.
                return values.Cast<object>().Select(v => v.ToString()).ToList();
            }
        }

        /// <summary>
        /// Lista pól z ustawień; domyślnie wybrane są wszystkie pola danych
        /// </summary>
        public override void UpdateSettings()
        {
            comboPolaDanych.DataSource = WydrukSettings.PolaDanych;
            // The selection is assigned after the DataSource so that every Name can be matched; a
            // fresh filter therefore starts with all fields chosen.
            comboPolaDanych.EditValue = WydrukSettings.PolaDanych.Select(k => k.Name).ToList();
            comboPolaDanych.RefreshEditValue();
        }

        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // The header shows the combo's display text, while the JSON and the print
                // parameter store the field Names.
                data.HeaderParams.Add("{pola_danych}".Translate("Pola danych"), comboPolaDanych.Text);
                // The saved shape is { DataName: { "pola_danych": [Names] } }, which is the shape
                // UpdateValuesJSON reads back.
                data.JSONSettings.Add(DataName, new JObject { { "pola_danych", new JArray(WybranePola) } });
                data.WydrukParams.Add("wybrane_pola_danych", WybranePola);
            }
        }

        /// <summary>
        /// Bez zapisanej wartości zostaje bieżący wybór
        /// </summary>
        public override void UpdateValuesJSON(JObject values)
        {
            JToken filterValue;
            // If the key is missing or "pola_danych" is not an array, the current selection stays.
            // RefreshEditValue runs either way.
            if (values.TryGetValue(DataName, out filterValue) && filterValue["pola_danych"] is JArray)
            {
                comboPolaDanych.EditValue = (filterValue["pola_danych"] as JArray).Values<string>().ToList();
            }
            comboPolaDanych.RefreshEditValue();
        }

        public override bool IsSet()
        {
            // With no field selected the filter counts as unset, so CheckRequired throws when
            // Required is on.
            return WybranePola.Count > 0;
        }

        private void comboPolaDanych_EditValueChanged(object sender, EventArgs e)
        {
            UpdateItem();
        }
    }
}
