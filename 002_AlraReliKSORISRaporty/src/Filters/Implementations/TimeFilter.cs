/*
 * Shows a from–to pair of time editors switched on and off by a check box, and turns them into
 * report filter data. When the box is checked, GetFilterData adds a header, a JSON object with
 * "od" and "do", two DB parameters and an optional SQL fragment. UpdateValuesJSON restores a saved
 * pair and checks the box. IsSet reads only the box, whose handler enables both editors.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class TimeFilter : BaseFilter
    {
        public TimeFilter()
        {
            InitializeComponent();
            this.Settings = new TimeFilterSettings();
        }

        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // Uses the editors' displayed text in the HH:mm mask, e.g. "08:00 - 16:30".
                data.HeaderParams.Add(Settings.DisplayName, teOd.Text + " - " + teDo.Text);
                JObject values = new JObject();
                values.Add("od", teOd.Text);
                values.Add("do", teDo.Text);
                data.JSONSettings.Add(DataName, values);
                // The _od and _do suffixes match the names that $1 and $2 are turned into below.
                data.DBParams.Add(DataName + "_od", teOd.Text);
                data.DBParams.Add(DataName + "_do", teDo.Text);
                String sql = this.Settings as TimeFilterSettings != null ? (this.Settings as TimeFilterSettings).SQL : null;
                if (!String.IsNullOrEmpty(sql))
                {
                    // E.g. DataName "godz" and "t between $1 and $2" give "t between :godz_od and
                    // :godz_do".
                    sql = sql.Replace("$1", ":" + DataName + "_od");
                    sql = sql.Replace("$2", ":" + DataName + "_do");
                    data.SQL.Add(DataName, sql);
                }
            }
        }

        /// <summary>
        /// No settings are applied, so Required is not consulted and the check box stays visible.
        /// </summary>
        public override void UpdateSettings()
        {

        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken value = new JObject();
            // Only a JSON object is applied, with "od" and "do" cast to DateTime; a missing key
            // clears the box, and any other token leaves both controls unchanged.
            if (values.TryGetValue(DataName, out value))
            {
                if (value != null && value.Type == JTokenType.Object)
                {
                    this.teOd.EditValue = (DateTime)value["od"];
                    this.teDo.EditValue = (DateTime)value["do"];
                    this.cbWlaczony.Checked = true;
                    return;
                }
            }
            else
            {
                this.cbWlaczony.Checked = false;
            }
        }

        public override bool IsSet()
        {
            return this.cbWlaczony.Checked;
        }

        private void cbWlaczony_CheckedChanged(object sender, EventArgs e)
        {
            // Both editors follow the box; the designer starts them disabled and unchecked.
            teOd.Enabled = cbWlaczony.Checked;
            teDo.Enabled = cbWlaczony.Checked;
        }
    }
}
