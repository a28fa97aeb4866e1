/*
 * A single-text-box report filter. GetFilterData copies the entered text into the header, JSON and
 * database parameter sets of a FilterData, and UpdateValuesJSON restores it from saved JSON.
 * UpdateSettings can switch the box to a numeric mask, which changes the value sent to the
 * database from string to decimal.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using System;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class TextFilter : BaseFilter
    {
        public TextFilter()
        {
            InitializeComponent();
            // With a plain BaseSettings here, UpdateSettings does nothing until Settings is
            // replaced with a TextFilterSettings.
            this.Settings = new BaseSettings();
        }

        public override void GetFilterData(FilterData data)
        {
            if (this.IsSet())
            {
                if (this.Settings.ShowInHeader)
                {
                    data.HeaderParams.Add(this.Settings.DisplayName, this.textEdit1.Text);
                }
                data.JSONSettings.Add(this.DataName, this.textEdit1.Text);
                // With a numeric mask the value goes to DBParams as a decimal. TryParse uses the
                // current culture and leaves value at 0 when parsing fails, so unparseable text is
                // sent as 0.
                if (textEdit1.Properties.Mask.MaskType == DevExpress.XtraEditors.Mask.MaskType.Numeric)
                {
                    decimal value;
                    decimal.TryParse(this.textEdit1.Text, out value);
                    data.DBParams.Add(this.DataName, value);
                }
                else
                    data.DBParams.Add(this.DataName, this.textEdit1.Text);
            }
        }

        

        public override void UpdateSettings()
        {
            TextFilterSettings settings = this.Settings as TextFilterSettings;
            if (settings != null)
            {
                // Any non-empty mask forces the Numeric mask type, and the mask string is applied
                // as its numeric edit mask.
                if (settings.Mask.Length > 0)
                {
                    textEdit1.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
                    textEdit1.Properties.Mask.EditMask = settings.Mask;
                }
                if (settings.Width > 0)
                {
                    textEdit1.Width = settings.Width;
                }
            }
        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken data = new JObject();

            // A missing key clears the box, while a present key whose token is not a JSON string
            // leaves the current text unchanged.
            if (values.TryGetValue(this.DataName, out data))
            {
                if (data.Type == JTokenType.String)
                    textEdit1.Text = (string)data;
            }
            else
                textEdit1.Text = string.Empty;
        }

        /// <summary>
        /// Whitespace-only text counts as set; only an empty box makes GetFilterData add nothing.
        /// </summary>
        public override bool IsSet()
        {
            return this.textEdit1.Text.Length > 0;
        }
    }
}
