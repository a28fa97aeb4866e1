/*
 * Builds a print-options filter panel whose rows (columns, sorting, calculation precision,
 * row-number column, details, summary, orientation, title) are shown or hidden from the
 * WydrukWlasnyFilterSettings flags. UpdateSettings must run first: it fills the two combos and
 * sets each row's panel visibility, and both GetFilterData and UpdateValuesJSON act only on rows
 * whose panel is visible. GetFilterData writes the chosen values to header, print and database
 * parameters, and also to a JSON object stored under DataName. UpdateValuesJSON reads that same
 * JSON shape back into the controls, so the keys used by the two methods must stay in step.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty;
using AlraRel.DevExpressTools.ComboBox;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class WydrukWlasnyFilter : BaseFilter
    {
        public WydrukWlasnyFilter()
        {
            InitializeComponent();
            Settings = new WydrukWlasnyFilterSettings();

            // With ValueMember set to Name, the combo's EditValue holds column names rather than
            // column objects, which is why UpdateSettings fills it with names and GetFilterData
            // casts its items to String.
            comboPolaDanych.DisplayMember = "DisplayName";
            comboPolaDanych.ValueMember = "Name";
            comboPolaDanych.EmptyLabel = "{wybierz}".Translate("Wybierz");

            DoTranslate();
        }

        private void DoTranslate()
        {
            // The markup suffix renders as a red asterisk only because the designer turns on
            // AllowHtmlString for this label; the other labels get plain translated text.
            this.labelControl1.Text = "{kolumny}".Translate("Kolumny") + "<color=red>*</color>";
            this.labelControl2.Text = "{dokladnosc_obliczen}".Translate("Dokładność obliczeń");
            this.labelControl3.Text = "{sortowanie}".Translate("Sortowanie");
            this.labelControl4.Text = "{kolumna_lp}".Translate("Kolimna L.P.");
            this.labelControl5.Text = "{szczegoly}".Translate("Szczegóły");
            this.labelControl6.Text = "{orientacja}".Translate("Orientacja");
            this.labelControl7.Text = "{tytul}".Translate("Tytuł");
            this.labelControl8.Text = "{podsumowanie}".Translate("Podsumowanie");

        }

        /// <summary>
        /// The `as` cast yields null when Settings holds any other settings type.
        /// </summary>
        public WydrukWlasnyFilterSettings WydrukSettings
        {
            get { return Settings as WydrukWlasnyFilterSettings; }
            set { Settings = value; }
        }

        /// <summary>
        /// Each enabled option raises itemsCount by one, so the height at the end grows with the
        /// number of shown rows.
        /// </summary>
        public override void UpdateSettings()
        {
            int itemsCount = 0;
            if (WydrukSettings.OptionWyborKolumn)
            {
                itemsCount += 1;
                // EditValue is set after DataSource so the default column names can be matched
                // against the newly bound items.
                comboPolaDanych.DataSource = WydrukSettings.Kolumny;
                comboPolaDanych.EditValue = WydrukSettings.DomyslneKolumny.Select(k => k.Name).ToList();
                comboPolaDanych.RefreshEditValue();

                pcKolumny.Visible = true;
            }
            else
                pcKolumny.Visible = false;

            if (WydrukSettings.OptionSortowanie)
            {
                itemsCount += 1;
                // The sort combo binds Name for display and SQL as its value; GetFilterData uses
                // the selected SortOption object directly, so it reads both fields.
                cbSortowanie.DataSource = WydrukSettings.OpcjeSortowania;
                cbSortowanie.DisplayMember = "Name";
                cbSortowanie.ValueMember = "SQL";
                cbSortowanie.EmptyLabel = "{wybierz}".Translate("Wybierz");
                cbSortowanie.RefreshEditValue();

                pcSortowanie.Visible = true;
            }
            else
                pcSortowanie.Visible = false;

            if (WydrukSettings.OptionDokladnoscObliczen)
            {
                pcDokladnoscObliczen.Visible = true;
                itemsCount += 1;
            }
            else
                pcDokladnoscObliczen.Visible = false;

            if (WydrukSettings.KolumnaLP)
            {
                pcKolumnaLP.Visible = true;
                itemsCount += 1;
            }
            else
                pcKolumnaLP.Visible = false;

            if (WydrukSettings.OptionSzczegoly)
            {
                pcPokazSzczegoly.Visible = true;
                itemsCount += 1;
            }
            else
                pcPokazSzczegoly.Visible = false;

            if (WydrukSettings.OptionPodsumowanie)
            {
                pcPodsumowanie.Visible = true;
                itemsCount += 1;
            }
            else
                pcPodsumowanie.Visible = false;

            if (WydrukSettings.OptionOrientacja)
            {
                pcOrientacja.Visible = true;
                itemsCount += 1;
            }
            else
                pcOrientacja.Visible = false;

            if (WydrukSettings.OptionTytul)
            {
                pcTytuł.Visible = true;
                itemsCount += 1;
            }
            else
                pcTytuł.Visible = false;

            // When no option is enabled the whole filter is hidden and MinimumSize is left
            // unchanged.
            if (itemsCount == 0)
            {
                Visible = false;
                return;
            }
            // Width is kept and height becomes 25 px per shown row; for example, three enabled
            // options give a minimum height of 75.
            MinimumSize = new Size(MinimumSize.Width, itemsCount * 25);
        }

        public override void GetFilterData(FilterData data)
        {
            // Any visible row sets this flag, even an unchecked checkbox, so JSON is stored
            // whenever at least one row is shown and has data to save.
            bool filterIsNotDefault = false;
            if (IsSet())
            {
                JObject filterSettings = new JObject();

                // EditValue is expected to be a List<object> of column names; an empty list leaves
                // columns out of every output.
                if (pcKolumny.Visible && ((comboPolaDanych.EditValue as List<object>).Count > 0))
                {
                    filterIsNotDefault = true;
                    data.HeaderParams.Add("{kolumny}".Translate("Kolumny"), comboPolaDanych.Text);
                    filterSettings.Add("kolumny", new JArray(((comboPolaDanych.EditValue as List<object>).Cast<String>().ToList())));
                    data.WydrukParams.Add("kolumny", ((comboPolaDanych.EditValue as List<object>).Cast<String>().ToList()));
                }

                if (pcSortowanie.Visible && cbSortowanie.SelectedItems.Count > 0)
                {
                    filterIsNotDefault = true;
                    data.HeaderParams.Add("{sortowanie}".Translate("Sortowanie"), cbSortowanie.Text);
                    // Only the first selected item is used, which matches the designer setting
                    // Multiple to false for this combo.
                    filterSettings.Add("sortowanie", (cbSortowanie.SelectedItems.First() as SortOption).Name);
                    data.DBParams.Add("sortsql", (cbSortowanie.SelectedItems.First() as SortOption).SQL);
                }

                if (pcDokladnoscObliczen.Visible)
                {
                    filterIsNotDefault = true;
                    // Two is the designer's default value, so the header and print parameters get
                    // precision only when it differs; DBParams and the JSON always get it. For
                    // example, 4 adds "4" to the header and 4 to DBParams, while 2 adds only the
                    // DBParams and JSON entries.
                    if (spinEdit1.Value != 2)
                    {
                        data.HeaderParams.Add("Dokładność obliczeń", spinEdit1.Value.ToString());
                    }
                    filterSettings.Add("dokladnosc_obliczen", (int)spinEdit1.Value);
                    data.DBParams.Add("dokladnosc_obliczen", (int)spinEdit1.Value);

                    if (spinEdit1.Value != 2)
                    {
                        data.WydrukParams.Add("dokladnosc_obliczen", spinEdit1.Value.ToString());
                    }
                }

                if (pcKolumnaLP.Visible)
                {
                    filterIsNotDefault = true;
                    filterSettings.Add("lp", cbKolumnaLP.Checked);
                    data.WydrukParams.Add("lp", cbKolumnaLP.Checked);
                }

                if (pcPokazSzczegoly.Visible)
                {
                    filterIsNotDefault = true;
                    filterSettings.Add("szczegoly", cbPokazSzczegoly.Checked);
                    data.WydrukParams.Add("szczegoly", cbPokazSzczegoly.Checked);
                }

                if (pcPodsumowanie.Visible)
                {
                    filterIsNotDefault = true;
                    filterSettings.Add("podsumowanie", cbPodsumowanie.Checked);
                    data.WydrukParams.Add("podsumowanie", cbPodsumowanie.Checked);
                }

                if (pcOrientacja.Visible)
                {
                    filterIsNotDefault = true;
                    // Orientation is stored as an item index, where 0 is the first designer item
                    // and 1 the second; UpdateValuesJSON restores it by the same index.
                    filterSettings.Add("orientacja", cbOrientacja.SelectedIndex);
                    data.WydrukParams.Add("orientacja", cbOrientacja.SelectedIndex);
                }

                // An empty title is skipped, so it neither marks the filter as changed nor
                // overwrites a title elsewhere.
                if (pcTytuł.Visible && tbTytul.Text.Length > 0)
                {
                    filterIsNotDefault = true;
                    filterSettings.Add("tytul", tbTytul.Text);
                    data.WydrukParams.Add("tytul", tbTytul.Text);
                }

                if (filterIsNotDefault)
                {
                    // The JSON is keyed by DataName, and UpdateValuesJSON looks up that same key
                    // to restore the values.
                    data.JSONSettings.Add(DataName, filterSettings);
                }
            }
        }

        public override void UpdateValuesJSON(JObject values)
        {
            JToken filterValue = new JObject();
            // Without an entry for DataName no control changes, but both combos are still
            // refreshed below.
            if (values.TryGetValue(DataName, out filterValue))
            {
                // Each key is applied only when present and its row is visible, so restoring after
                // UpdateSettings hid a row leaves that control untouched.
                if (filterValue["kolumny"] != null && pcKolumny.Visible)
                {
                    List<string> kolList = (filterValue["kolumny"] as JArray).Values<string>().ToList();

                    comboPolaDanych.EditValue = kolList;
                }

                // Sorting is saved by Name, matching what GetFilterData saves, and the option of
                // that name is selected as an item, since the item values follow the ValueMember
                // in effect when UpdateSettings set the DataSource.
                if (filterValue["sortowanie"] != null && pcSortowanie.Visible)
                {
                    string val = filterValue["sortowanie"].Value<string>();
                    cbSortowanie.SelectedItems = WydrukSettings.OpcjeSortowania.Where(o => o.Name == val).Cast<object>().ToList();
                }

                if (filterValue["dokladnosc_obliczen"] != null && pcDokladnoscObliczen.Visible)
                {
                    // Precision is accepted either as an array, taking its first element (for
                    // example [3] gives 3), or as a single integer like the one GetFilterData
                    // writes.
                    if (filterValue["dokladnosc_obliczen"].Type == JTokenType.Array)
                    {
                        List<int> val = filterValue["dokladnosc_obliczen"].Values<int>().ToList();
                        spinEdit1.Value = val[0];
                    }
                    else
                    {
                        int val = filterValue["dokladnosc_obliczen"].Value<int>();
                        spinEdit1.Value = val;
                    }
                }

                if (filterValue["lp"] != null && pcKolumnaLP.Visible)
                {
                    bool val = filterValue["lp"].Value<bool>();
                    cbKolumnaLP.Checked = val;
                }

                if (filterValue["szczegoly"] != null && pcPokazSzczegoly.Visible)
                {
                    bool val = filterValue["szczegoly"].Value<bool>();
                    cbPokazSzczegoly.Checked = val;
                }

                if (filterValue["podsumowanie"] != null && pcPodsumowanie.Visible)
                {
                    bool val = filterValue["podsumowanie"].Value<bool>();
                    cbPodsumowanie.Checked = val;
                }

                if (filterValue["orientacja"] != null && pcOrientacja.Visible)
                {
                    // The saved index is applied as is, so it must fit the orientation combo's
                    // item list.
                    int val = filterValue["orientacja"].Value<int>();
                    cbOrientacja.SelectedIndex = val;
                }

                if (filterValue["tytul"] != null && pcTytuł.Visible)
                {
                    string val = filterValue["tytul"].Value<string>();
                    tbTytul.Text = val;
                }
            }

            // The refresh runs after EditValue or SelectedItems may have been replaced above.
            comboPolaDanych.RefreshEditValue();
            cbSortowanie.RefreshEditValue();
        }

        private void spinEdit1_EditValueChanged(object sender, EventArgs e)
        {

        }

        public override void CheckRequired()
        {

        }
    }
}
