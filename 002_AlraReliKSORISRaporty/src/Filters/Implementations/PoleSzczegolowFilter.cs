/*
 * A WinForms filter control with a single combo box for choosing one entry from
 * SelectSettings.Data. Each entry is shown by its DisplayName and identified by its Name. The
 * Value property turns the selection into a string. It gives an empty string when the control is
 * disabled, nothing is selected, or the int empty entry is chosen, and IsSet depends on exactly
 * this. GetFilterData passes the chosen name on as header text, as JSON under "id" and as a
 * database parameter. UpdateValuesJSON restores the selection from that JSON. Both restoring and
 * each edit of the combo end in UpdateItem.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using AlraRel.DevExpressTools.Translations;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class PoleSzczegolowFilter : BaseFilter
    {

        private IContainer components;
        private AlraRel.DevExpressTools.ComboBox.DevBindableComboBox comboBox;
        #region Właściwości

        public string Value
        {
            get
            {
                if (!Enabled) return string.Empty;
                // The designer sets EmptyValue to 0, so the "{wybierz}" entry yields an int and
                // counts as not chosen. Null means no selection. Any other value must be a string,
                // or the cast below throws.
                if(comboBox.SelectedValue is int || comboBox.SelectedValue == null)
                {
                    return string.Empty;
                    
                   
                }
                else
                {
                    return (string)comboBox.SelectedValue;
                }
                
            }
        }

        /// <summary>
        /// Returns null if Settings has been replaced by a different settings type.
        /// </summary>
        public PoleSzczegolowFilterSettings SelectSettings { get { return Settings as PoleSzczegolowFilterSettings; } set { Settings = value; } }





        #endregion



        #region Konstruktor

        public PoleSzczegolowFilter()
        {
            InitializeComponent();

            Settings = new PoleSzczegolowFilterSettings();

            // Replaces the designer's null members, so items in Data are bound by their
            // DisplayName and Name members.
            comboBox.DisplayMember = "DisplayName";
            comboBox.ValueMember = "Name";
            comboBox.EmptyLabel = "{wybierz}".Translate("Wybierz");

        }



        #endregion

        #region Funkcje

        /// <summary>
        /// Metoda aktualizacji ustawień
        /// </summary>
        public override void UpdateSettings()
        {
            // Binds the list from the settings and decides whether the empty entry is offered. Run
            // this after assigning SelectSettings.
            comboBox.DataSource = SelectSettings.Data;
            comboBox.EnableEmptyValue = SelectSettings.EnableEmpty;

            
        }

        /// <summary>
        /// Metoda pobierania danych
        /// </summary>
        /// <param name="data">Dane filtra</param>
        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // The header shows the displayed text of the selection, while the JSON and the
                // database parameter carry the Name value.
                data.HeaderParams.Add(Settings.DisplayName, comboBox.Text);
                var jsonSettings = new JObject();
                jsonSettings.Add("id", Value);

                data.JSONSettings.Add(DataName, jsonSettings);
                data.DBParams.Add(DataName, Value);
            }
        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken value = new JObject();
            if (values.TryGetValue(DataName, out value))
            {
                if ((value as JObject).TryGetValue("id", out JToken valueId))
                {
                    if (valueId.Type == JTokenType.String)
                    {
                        // A string id selects the matching entry. An id of any other token type
                        // leaves the current selection unchanged.
                        comboBox.SelectedValue = (string)valueId;

                    }
                }
                else
                {
                    // A missing "id", or a missing DataName key as in the else branch below, falls
                    // back to the first entry.
                    comboBox.SelectedIndex = 0;
                }
            }
            else
            {
                comboBox.SelectedIndex = 0;
            }
            // Runs whichever branch was taken above.
            UpdateItem();
        }

        /// <summary>
        /// Metoda sprawdzająca, czy filtr został wybrany
        /// </summary>
        public override bool IsSet()
        {
            return Value != string.Empty;
        }

        #endregion

        #region Zdarzenia

        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSettings();
        }

        private void comboBox_EditValueChanged(object sender, EventArgs e)
        {
            // Every change of the selection calls UpdateItem, so the base class sees the edit
            // right away.
            UpdateItem();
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
			this.comboBox = new AlraRel.DevExpressTools.ComboBox.DevBindableComboBox();
			((System.ComponentModel.ISupportInitialize)(this.comboBox.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// comboBox
			// 
			this.comboBox.DataSource = null;
			this.comboBox.DisplayMember = null;
			this.comboBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.comboBox.EmptyLabel = "{wybierz}".Translate("Wybierz");
			this.comboBox.EmptyValue = 0;
			this.comboBox.EnableEmptyValue = true;
			this.comboBox.Location = new System.Drawing.Point(0, 0);
			this.comboBox.Name = "comboBox";
			this.comboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboBox.Properties.DisplayMember = "DisplayValue";
			this.comboBox.Properties.DropDownRows = 1;
			this.comboBox.Properties.ShowFooter = false;
			this.comboBox.Properties.ShowHeader = false;
			this.comboBox.Properties.ValueMember = "Value";
			this.comboBox.ScrollEnabled = true;
			this.comboBox.SelectedIndex = -1;
			this.comboBox.SelectedItemTag = null;
			this.comboBox.SelectedValue = null;
			this.comboBox.Size = new System.Drawing.Size(279, 20);
			this.comboBox.TabIndex = 2;
			this.comboBox.ValueMember = null;
			this.comboBox.EditValueChanged += new System.EventHandler(this.comboBox_EditValueChanged);
			// 
			// PoleSzczegolowFilter
			// 
			this.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboBox);
			this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.MinimumSize = new System.Drawing.Size(500, 20);
			this.Name = "PoleSzczegolowFilter";
			this.Padding = new System.Windows.Forms.Padding(0);
			this.Size = new System.Drawing.Size(697, 23);
			((System.ComponentModel.ISupportInitialize)(this.comboBox.Properties)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
