/*
 * Shows one date editor switched on and off by a check box, and turns the chosen day into report
 * filter data. When the box is checked, GetFilterData adds a formatted header entry, a JSON
 * setting and a DB parameter, all keyed by DataName, plus an optional SQL fragment from
 * DateFilterSettings. UpdateSettings forces the box on for required filters, and UpdateValuesJSON
 * restores a saved date. IsSet reads only the box, whose CheckedChanged handler enables the editor
 * to match.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class DateFilter : BaseFilter
    {
        public DateFilter():base()
        {
            this.InitializeComponent();
            //ustawiamy domyślny komponent filtrów
            this.Settings = new DateFilterSettings();
            // Starts on today, and the designer disallows null input, so an enabled filter always
            // has a date to report.
            this.dateEdit.EditValue = DateTime.Today;
        }

        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // The time part is cut off with .Date, so a value of 14:30 on a given day reaches
                // the header, JSON and DB parameter as midnight of that day.
                data.HeaderParams.Add(this.Settings.DisplayName, this.dateEdit.DateTime.Date.ToString(Config.DateFormat));
                data.JSONSettings.Add(DataName, this.dateEdit.DateTime.Date);
                data.DBParams.Add(DataName, this.dateEdit.DateTime.Date);
                // If Settings holds another BaseSettings type there is no template, and only the
                // parameters are emitted.
                String sql = this.Settings as DateFilterSettings != null ? (this.Settings as DateFilterSettings).SQL : null;
                if (!String.IsNullOrEmpty(sql))
                {
                    // Every "$1" becomes a reference to the parameter added above, e.g. DataName
                    // "data" and "x >= $1" give "x >= :data".
                    sql = sql.Replace("$1", ":" + DataName);
                    data.SQL.Add(DataName, sql);
                }
            }
        }

        public override void UpdateSettings()
        {
            // A required filter must always report, so the box is forced on and hidden where the
            // user can't clear it.
            if (this.Settings.Required)
            {
                this.cbWlaczony.Checked = true;
                this.cbWlaczony.Visible = false;
                return;
            }
            this.cbWlaczony.Visible = true;
        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken value = new JObject();
            // A missing key falls back to Required; a key present but not holding a date leaves
            // both controls unchanged.
            if (values.TryGetValue(DataName, out value))
            {
                if (value != null && value.Type == JTokenType.Date)
                {
                    this.dateEdit.DateTime = (DateTime)value;
                    this.cbWlaczony.Checked = true;
                    return;
                }
            }
            else
            {
                this.cbWlaczony.Checked = this.Settings.Required;
            }
        }

        public override bool IsSet()
        {
            return this.cbWlaczony.Checked;
        }

        private void cbWlaczony_CheckedChanged(object sender, EventArgs e)
        {
            this.dateEdit.Enabled = this.cbWlaczony.Checked;
        }
    }
}
