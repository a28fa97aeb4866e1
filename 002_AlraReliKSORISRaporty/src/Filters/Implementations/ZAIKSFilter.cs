/*
 * A fixed-layout report filter holding an inspectorate number and a contract number, a percentage
 * and a VAT rate for each of ZAIKS, SFP and STOART, and a choice of which of the three to generate
 * for. GetFilterData writes these nine values twice: once as one nested JSON object under
 * DataName, and once as flat, fixed-name DBParams entries. UpdateValuesJSON reads the nested
 * object back. The typed EditValue values set in the constructor are what GetFilterData's decimal
 * and int casts expect.
 */
using Newtonsoft.Json.Linq;
using AlraRel.DevExpressTools;
using AlraRel.DevExpressTools.Translations;
using System;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class ZAIKSFilter : BaseFilter
    {
        public ZAIKSFilter()
        {
            InitializeComponent();
            // Settings is a DateFilterSettings, and UpdateSettings ignores it, so settings have no
            // effect on these editors.
            this.Settings = new DateFilterSettings();

            //Values
            tbProcentDlaZaiks.EditValue = 0m;
            // Together with the ZAIKS percentage above, these lines replace the designer's string
            // defaults with a boxed decimal 0 for each percentage and a boxed int 0 for each VAT
            // rate. GetFilterData unboxes with (decimal) and (int), and unboxing a boxed string
            // that way throws InvalidCastException.
            tbProcentDlaSFP.EditValue = 0m;
            tbProcentDlaStoart.EditValue = 0m;
            tbStawkaVatDlaZaiks.EditValue = 0;
            tbStawkaVatDlaSFP.EditValue = 0;
            tbStawkaVatDlaSTOART.EditValue = 0;

            //Texts
            labelControl1.Text = "{numer_inspektoratu}".Translate("Numer inspektoratu");
            // Like the label above, each label's designer text is overwritten with the result of
            // Translate for a key, with the Polish text passed as the second argument.
            labelControl2.Text = "{numer_umowy}".Translate("Numer umowy");
            labelControl3.Text = "{procent_dla_zaiks}".Translate("Procent dla ZAIKS");
            labelControl4.Text = "{stawka_vat_dla_zaiks}".Translate("Stawka VAT dla ZAIKS");
            labelControl6.Text = "{procent_dla_spf}".Translate("Procent dla SFP");
            labelControl5.Text = "{stawka_vat_dla_spf}".Translate("Stawka VAT dla SFP");
            labelControl7.Text = "{generuj_dla}".Translate("Generuj dla");
            labelControl8.Text = "{stawka_vat_dla_stoart}".Translate("Stawka VAT dla STOART");
            labelControl9.Text = "{procent_dla_stoart}".Translate("Procent dla STOART");
        }

        public override void GetFilterData(FilterData data)
        {
            Newtonsoft.Json.Linq.JObject settings = new Newtonsoft.Json.Linq.JObject();
            settings.Add("NrInspektoratu", tbNumerInspektoratu.Text);
            settings.Add("NrUmowy", tbNumerUmowy.Text);
            // Percentages go out as decimal and VAT rates as int, relying on the types the
            // constructor put into EditValue.
            settings.Add("ProcentZaiks", (decimal)tbProcentDlaZaiks.EditValue);
            settings.Add("ProcentSFP", (decimal)tbProcentDlaSFP.EditValue);
            settings.Add("ProcentStoart", (decimal)tbProcentDlaStoart.EditValue);
            settings.Add("StawkaZaiks", (int)tbStawkaVatDlaZaiks.EditValue);
            settings.Add("StawkaSFP", (int)tbStawkaVatDlaSFP.EditValue);
            settings.Add("StawkaStoart", (int)tbStawkaVatDlaSTOART.EditValue);
            // GenerujDla is the combo's index, not its text: 0 is ZAIKS, 1 is SFP and 2 is STOART,
            // following the designer's item order.
            settings.Add("GenerujDla", comboBoxEdit1.SelectedIndex);
            data.JSONSettings.Add(DataName, settings);

            // The same nine values go to DBParams as separate top-level keys with fixed names that
            // do not depend on DataName. Nothing is added to HeaderParams.
            data.DBParams.Add("NrInspektoratu", tbNumerInspektoratu.Text);
            data.DBParams.Add("NrUmowy", tbNumerUmowy.Text);
            data.DBParams.Add("ProcentZaiks", (decimal)tbProcentDlaZaiks.EditValue);
            data.DBParams.Add("ProcentSFP", (decimal)tbProcentDlaSFP.EditValue);
            data.DBParams.Add("ProcentStoart", (decimal)tbProcentDlaStoart.EditValue);
            data.DBParams.Add("StawkaZaiks", (int)tbStawkaVatDlaZaiks.EditValue);
            data.DBParams.Add("StawkaSFP", (int)tbStawkaVatDlaSFP.EditValue);
            data.DBParams.Add("StawkaStoart", (int)tbStawkaVatDlaSTOART.EditValue);
            data.DBParams.Add("GenerujDla", comboBoxEdit1.SelectedIndex);
        }

        /// <summary>
        /// Settings are not applied to this filter's editors.
        /// </summary>
        public override void UpdateSettings()
        {
            
        }

        public override void UpdateValuesJSON(Newtonsoft.Json.Linq.JObject values)
        {
            Newtonsoft.Json.Linq.JToken data = new Newtonsoft.Json.Linq.JObject();

            // Only a JSON object stored under DataName is read; otherwise every editor keeps its
            // current value.
            if (values.TryGetValue(DataName, out data) && data.Type == Newtonsoft.Json.Linq.JTokenType.Object)
            {
                // Each property is restored only when it is present, so a saved object lacking a
                // key leaves that editor unchanged.
                if (data["NrInspektoratu"] != null)
                {
                    tbNumerInspektoratu.Text = data["NrInspektoratu"].Value<string>();
                }
                if (data["NrUmowy"] != null)
                {
                    tbNumerUmowy.Text = data["NrUmowy"].Value<string>();
                }
                if (data["ProcentZaiks"] != null)
                {
                    tbProcentDlaZaiks.EditValue = data["ProcentZaiks"].Value<decimal>();
                }
                if (data["ProcentSFP"] != null)
                {
                    tbProcentDlaSFP.EditValue = data["ProcentSFP"].Value<decimal>();
                }
                if (data["ProcentStoart"] != null)
                {
                    tbProcentDlaStoart.EditValue = data["ProcentStoart"].Value<decimal>();
                }
                if (data["StawkaZaiks"] != null)
                {
                    tbStawkaVatDlaZaiks.EditValue = data["StawkaZaiks"].Value<int>();
                }
                if (data["StawkaSFP"] != null)
                {
                    tbStawkaVatDlaSFP.EditValue = data["StawkaSFP"].Value<int>();
                }
                if (data["StawkaStoart"] != null)
                {
                    tbStawkaVatDlaSTOART.EditValue = data["StawkaStoart"].Value<int>();
                }
                if (data["GenerujDla"] != null)
                {
                    // The stored index is put back as SelectedIndex, matching the index
                    // GetFilterData wrote.
                    comboBoxEdit1.SelectedIndex = data["GenerujDla"].Value<int>();
                }
            }
        }

        public override bool IsSet()
        {
            // The filter reports itself as set whatever has been entered.
            return true;
        }
    }
}
