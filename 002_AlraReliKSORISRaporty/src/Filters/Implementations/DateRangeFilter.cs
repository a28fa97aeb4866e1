/*
 * Lets the user pick a date-range mode from a combo box and up to two dates, then writes that
 * choice into a report's header text, JSON settings, DB parameters and SQL fragments.
 * UpdateSettings picks which option list the combo shows, and UpdateValuesJSON restores the
 * editors and the combo from saved JSON. The combo handler shows or hides the date editors,
 * records the mode and pushes the stored dates back into the editors. The two date handlers copy
 * editor values into _Value, which IsSet and GetFilterData then read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.DevExpressTools.Translations;
using Newtonsoft.Json;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    /// <summary>
    /// Kontrolka służąca do wyboru zakresu dat
    /// </summary>
    public partial class DateRangeFilter : BaseFilter
    {
        /// <summary>
        /// Single shared state: Typ is the selected mode and Od/Do are nullable dates, written by
        /// the edit-value handlers and read when building filter data.
        /// </summary>
        private DateRangeValue _Value = new DateRangeValue();

        // Ustawiony typ filtra
        private FILTER_TYPE _USTAWIONY_TYP;

        /// <summary>
        /// Default konstruktor
        /// </summary>
        public DateRangeFilter()
        {
            InitializeComponent();

            // GetFilterData casts Settings to this type to read the SQL, SQL_Od and SQL_Do
            // templates.
            Settings = new DateRangeFilterSettings();

            this.devBindableComboBox1.DisplayMember = nameof(ComboBoxItem.Nazwa);
            // The selected item's IntValue becomes EditValue, which the combo handler casts to int
            // as the mode.
            this.devBindableComboBox1.ValueMember = nameof(ComboBoxItem.IntValue);
            this.devBindableComboBox1.EmptyLabel = "{wybierz}".Translate("Wybierz");
        }


        private void devBindableComboBox1_EditValueChanged(object sender, EventArgs e)
        {
            // With no selection the layout and Typ stay as they were, but UpdateItem still runs.
            if (this.devBindableComboBox1.EditValue != null)
            {
                // Everything is made visible first so each case only hides what it does not need,
                // whatever the previous mode hid.
                this.panelControl1.Visible = true;
                this.dateEditOd.Visible = true;
                this.labelControl2.Visible = true;
                this.dateEditDo.Visible = true;
                var t = (int)this.devBindableComboBox1.EditValue;

                switch (t)
                {
                    // Mode 0 hides the whole panel; IsSet then returns false, so no filter data is
                    // produced.
                    case 0:
                        {
                            this.dateEditOd.Enabled = false;
                            this.dateEditDo.Enabled = false;
                            this.panelControl1.Visible = false;
                            break;
                        }
                    // Mode 1 is the full range with both editors active.
                    case 1:
                        {
                            this.dateEditOd.Enabled = true;
                            this.dateEditDo.Enabled = true;
                            break;
                        }
                    // Modes 2 and 7 behave the same: only the Do editor is shown and enabled.
                    case 2:
                        {
                            this.labelControl2.Visible = false;
                            this.dateEditOd.Visible = false;
                            this.dateEditOd.Enabled = false;
                            this.dateEditDo.Enabled = true;
                            break;
                        }
                    // Mode 3 shows and enables only the Od editor.
                    case 3:
                        {
                            this.labelControl2.Visible = false;
                            this.dateEditDo.Visible = false;
                            this.dateEditOd.Enabled = true;
                            this.dateEditDo.Enabled = false;
                            break;
                        }
                    case 7:
                        {
                            this.labelControl2.Visible = false;
                            this.dateEditOd.Visible = false;
                            this.dateEditOd.Enabled = false;
                            this.dateEditDo.Enabled = true;
                            break;
                        }
                    // Other modes keep both editors visible but disabled, so their dates are left
                    // out of JSON yet still go to DBParams and SQL if set.
                    default:
                        {
                            this.dateEditOd.Enabled = false;
                            this.dateEditDo.Enabled = false;
                            break;
                        }
                }

                // The mode is stored before the dates are pushed back into the editors.
                this._Value.Typ = t;

                // Re-applies the remembered dates so the editors match _Value after the layout
                // change.
                this.dateEditOd.EditValue = this._Value.Od;
                this.dateEditDo.EditValue = this._Value.Do;
            }

            UpdateItem();
        }


        /// <summary>
        /// Wypytuj filtr o dane
        /// </summary>
        /// <param name="data"></param>
        public override void GetFilterData(FilterData data)
        {
            // When the filter is not set, nothing is added to data.
            if (IsSet())
            {
                // Nagłówek raportu
                if (_Value.Typ != 0)
                {
                    if (_Value.Od != null && _Value.Do != null)
                    {
                        // Equal ends give a single date, e.g. Od = Do = 5 March shows one date
                        // instead of "5 March - 5 March".
                        if (_Value.Od.Value.Equals(_Value.Do.Value))
                        {
                            data.HeaderParams.Add(FullName, _Value.Od.Value.ToString(Config.DateFormat));
                        }
                        else
                        {
                            data.HeaderParams.Add(FullName, _Value.Od.Value.ToString(Config.DateFormat) + " - " + _Value.Do.Value.ToString(Config.DateFormat));
                        }
                    }
                    else if (_Value.Od != null)
                    {
                        // One-sided ranges get a literal "Od " or "Do " prefix before the date.
                        data.HeaderParams.Add(FullName, "Od " + _Value.Od.Value.ToString(Config.DateFormat));
                    }
                    else if (_Value.Do != null)
                    {
                        data.HeaderParams.Add(FullName, "Do " + _Value.Do.Value.ToString(Config.DateFormat));
                    }
                }

                // JSONSettings

                var temp = new JObject
                {
                    { "typ", _Value.Typ }
                };

                // Od
                if (this.dateEditOd.Enabled)
                {
                    // A date is saved to JSON only while its editor is enabled, e.g. mode 2 stores
                    // just "typ" and "do".
                    if (_Value.Od != null)
                        temp.Add("od", (DateTime)_Value.Od);
                }

                // Do
                if (this.dateEditDo.Enabled)
                {
                    if (_Value.Do != null)
                        temp.Add("do", (DateTime)_Value.Do);
                }

                // Stored under DataName in the same shape that UpdateValuesJSON reads back.
                data.JSONSettings.Add(DataName, temp);

                // Parametry danych

                if (_Value.Od != null)
                    data.DBParams.Add(DataName + "_od", _Value.Od.Value);

                // Parameter names are DataName plus a suffix, e.g. DataName "d" gives "d_od" and
                // "d_do".
                if (_Value.Do != null)
                    data.DBParams.Add(DataName + "_do", _Value.Do.Value);

                // SQL

                DateRangeFilterSettings s = Settings as DateRangeFilterSettings;

                // The combined template is used only when both dates exist and SQL is configured;
                // otherwise the per-side templates are tried.
                if (this._Value.Od != null && this._Value.Do != null && !string.IsNullOrEmpty(s.SQL))
                {
                    string sql = s.SQL;
                    // Placeholders become named parameters, e.g. "x BETWEEN $1 AND $2" with
                    // DataName "d" gives "x BETWEEN :d_od AND :d_do".
                    sql = sql.Replace("$1", ":" + DataName + "_od");
                    sql = sql.Replace("$2", ":" + DataName + "_do");
                    data.SQL.Add(DataName, sql);
                }
                else
                {
                    // Fallback: each side's template uses $1 for its own date, and the pieces
                    // present are joined with AND.
                    var list = new List<string>();
                    if (_Value.Od != null && !string.IsNullOrEmpty(s.SQL_Od))
                    {
                        string sql_od = s.SQL_Od;
                        sql_od = sql_od.Replace("$1", ":" + DataName + "_od");
                        list.Add(sql_od);
                    }

                    if (_Value.Do != null && !string.IsNullOrEmpty(s.SQL_Do))
                    {
                        string sql_do = s.SQL_Do;
                        sql_do = sql_do.Replace("$1", ":" + DataName + "_do");
                        list.Add(sql_do);
                    }

                    // With no usable template no SQL entry is added for this filter.
                    if (list.Count > 0)
                        data.SQL.Add(DataName, string.Join(" AND ", list.ToArray()));
                }
            }

        }

        /// <summary>
        /// Zmień ustawienia filtra
        /// </summary>
        public override void UpdateSettings()
        {

            // Jak są inne obiekty podpięte pod data sourca 
            // reaguj tylko na pierwszą zmianę typu filtra
            if (_USTAWIONY_TYP == FILTER_TYPE.PUSTY)
            {
                // The filter type is latched on the first call, so later calls skip this block and
                // only the Required check below applies.
                _USTAWIONY_TYP = FilterType;

                // The required full-range type gets the OPCJE_OKRESLONE list.
                if (FilterType == FILTER_TYPE.ZAKRES_DAT_PELNY_WYMAGANY)
                {
                    devBindableComboBox1.DataSource = DateRangeValue.OPCJE_OKRESLONE;
                }
                else
                {
                    devBindableComboBox1.DataSource = DateRangeValue.OPCJE;
                }
            }

            // Runs on every call: the Required setting swaps between the two lists, compared by
            // reference, so any other data source is left as is.
            if (Settings.Required)
            {
                if (this.devBindableComboBox1.DataSource == DateRangeValue.OPCJE)
                {
                    devBindableComboBox1.DataSource = DateRangeValue.OPCJE_OKRESLONE;
                }
            }
            else
            {
                if (this.devBindableComboBox1.DataSource == DateRangeValue.OPCJE_OKRESLONE)
                {
                    devBindableComboBox1.DataSource = DateRangeValue.OPCJE;
                }
            }
        }

        /// <summary>
        /// Aktualizuje wartość kontrolki ze słownika JSON
        /// </summary>
        /// <param name="values"></param>
        public override void UpdateValuesJSON(JObject values)
        {
            JToken val = new JObject();

            // A missing key resets both dates to today and selects the first combo item.
            if (values.TryGetValue(DataName, out val))
            {
                JToken val2;

                // ODczyt danych z obiektu
                if ((val as JObject).TryGetValue("od", out val2) && val2.Type == JTokenType.Date)
                {
                    // Only date-typed tokens are applied; any other value leaves the editor
                    // unchanged. Dates are set before the mode so the combo handler pushes back
                    // dates that the date handlers have already copied into _Value.
                    this.dateEditOd.EditValue = val2.Value<DateTime>();
                }
                if ((val as JObject).TryGetValue("do", out val2) && val2.Type == JTokenType.Date)
                {
                    this.dateEditDo.EditValue = val2.Value<DateTime>();
                }

                JToken val3;
                if ((val as JObject).TryGetValue("typ", out val3))
                {
                    if (val3.Type == JTokenType.Integer)
                    {
                        // An integer selects the matching mode, a non-integer falls back to the
                        // first item, and a missing "typ" leaves the combo unchanged.
                        this.devBindableComboBox1.EditValue = ((int)val3);
                    }
                    else
                    {
                        this.devBindableComboBox1.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                // Date drops the time part so both ends start at midnight today.
                this.dateEditOd.EditValue = DateTime.Now.Date;
                this.dateEditDo.EditValue = DateTime.Now.Date;
                this.devBindableComboBox1.SelectedIndex = 0;
            }
        }

        private void dateEditOd_EditValueChanged(object sender, EventArgs e)
        {
            // DateTime.MinValue counts as "no date", so an empty editor stores null rather than
            // year 1.
            if (this.dateEditOd.DateTime == DateTime.MinValue)
                this._Value.Od = null;
            else
                this._Value.Od = this.dateEditOd.DateTime;
        }

        private void dateEditDo_EditValueChanged(object sender, EventArgs e)
        {
            if (this.dateEditDo.DateTime == DateTime.MinValue)
                this._Value.Do = null;
            else
                this._Value.Do = this.dateEditDo.DateTime;
        }

        /// <summary>
        /// Czy filtr jest ustawiony
        /// </summary>
        public override bool IsSet()
        {
            // Set only when at least one date exists and the mode is not 0.
            if (_Value.Od != null || _Value.Do != null)
                return _Value.Typ != 0;

            return false;
        }
    }
}
