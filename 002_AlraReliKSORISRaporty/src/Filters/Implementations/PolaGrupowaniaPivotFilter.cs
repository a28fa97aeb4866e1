/*
 * Lets the user choose grouping fields for a pivot report by moving entries from an available list
 * into an ordered rows list or an ordered columns list, with up to seven entries in each.
 * UpdateSettings builds the pool of allowed fields from the categories in the settings.
 * UpdateLists then redraws all three lists so that the available list holds only pool fields that
 * are not already selected. The button and double-click handlers change one list and then call
 * UpdateLists. GetFilterData publishes the choice as header, JSON, database and print parameters,
 * and UpdateValuesJSON restores it from JSON. UpdateValuesJSON matches stored values against the
 * pool, so UpdateSettings has to run before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class PolaGrupowaniaPivotFilter : BaseFilter
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton btnDownWiersze;
        private DevExpress.XtraEditors.SimpleButton btnUpWiersze;
        private DevExpress.XtraEditors.ListBoxControl lbWybraneWiersze;
        private DevExpress.XtraEditors.SimpleButton btnUsunZWierszy;
        private DevExpress.XtraEditors.SimpleButton btnDodajDoWierszy;
        private DevExpress.XtraEditors.ListBoxControl lbDostepne;
        private SimplePanel panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnDodajDoKolumn;
        private DevExpress.XtraEditors.SimpleButton btnUsunZKolumn;
        private SimplePanel panelControl2;
        private DevExpress.XtraEditors.ListBoxControl lbWybraneKolumny;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton btnDownKolumny;
        private DevExpress.XtraEditors.SimpleButton btnUpKolumny;
        private SimplePanel simplePanel1;

        /// <summary>
        /// Copies the current rows entries into a new list, so later changes to the list box do not
        /// affect the copy. Any item that is not a PoleGrupowania would become null here.
        /// </summary>
        private List<PoleGrupowania> WybraneWiersze
        {
            get
            {
                List<PoleGrupowania> pola = new List<PoleGrupowania>();

                foreach (var pole in lbWybraneWiersze.Items)
                {
                    pola.Add(pole as PoleGrupowania);
                }

                return pola;
            }
        }
        /// <summary>
        /// Works the same way as WybraneWiersze, but for the columns list.
        /// </summary>
        private List<PoleGrupowania> WybraneKolumny
        {
            get
            {
                List<PoleGrupowania> pola = new List<PoleGrupowania>();

                foreach (var pole in lbWybraneKolumny.Items)
                {
                    pola.Add(pole as PoleGrupowania);
                }

                return pola;
            }
        }

        /// <summary>
        /// Holds the pool of fields that the current categories allow. It stays empty until
        /// UpdateSettings runs, and while it is empty UpdateLists clears all three lists.
        /// </summary>
        private List<PoleGrupowania> _Dostepne = new List<PoleGrupowania>();

        /// <summary>
        /// Sets the entry limit, which applies to the rows list and the columns list separately.
        /// Only the two add handlers check it.
        /// </summary>
        private static Int32 _MaksIloscPol = 7;

        public PolaGrupowaniaPivotFilter()
        {
            InitializeComponent();

            // Starts the control with settings of the matching type, so the typed
            // PolaGrupowaniaFilterSettings property returns non-null until something replaces
            // Settings.
            Settings = new PolaGrupowaniaFilterSettings();
        }

        /// <summary>
        /// Gives a typed view of Settings. Because it uses as, it yields null if Settings holds
        /// another type.
        /// </summary>
        public PolaGrupowaniaFilterSettings PolaGrupowaniaFilterSettings
        {
            get
            {
                return Settings as PolaGrupowaniaFilterSettings;
            }
            set
            {
                Settings = value;
            }
        }

        public override void UpdateSettings()
        {
            // Keeps each field whose Kategoria appears in the settings' Kategorie, in the order
            // that DostepnePola.Values enumerates them.
            _Dostepne = PoleGrupowania.DostepnePola.Values.Where((pg) => PolaGrupowaniaFilterSettings.Kategorie.Contains(pg.Kategoria)).ToList();
            UpdateLists();
        }

        private void UpdateLists()
        {
            // The selections are copied before the lists are cleared, because the properties read
            // the list boxes. If these copies were taken after Clear, every selection would be
            // lost.
            var WybraneWiersze = this.WybraneWiersze;
            var WybraneKolumny = this.WybraneKolumny;

            lbDostepne.Items.Clear();
            lbWybraneWiersze.Items.Clear();
            lbWybraneKolumny.Items.Clear();
            
            // Fills the available list with the pool minus both selections. For example, with pool
            // A, B, C, D, rows [B] and columns [D], the available list becomes A, C.
            foreach (var pole in _Dostepne)
            {
                if (!WybraneWiersze.Contains(pole) && !WybraneKolumny.Contains(pole))
                {
                    lbDostepne.Items.Add(pole);
                }
            }

            // Puts back only the selected fields that are still in the pool, and keeps their
            // order. A field whose category was removed drops out of the selection this way.
            foreach (var pole in WybraneWiersze)
            {
                if (_Dostepne.Contains(pole))
                {
                    lbWybraneWiersze.Items.Add(pole);
                }
            }
            foreach (var pole in WybraneKolumny)
            {
                if (_Dostepne.Contains(pole))
                {
                    lbWybraneKolumny.Items.Add(pole);
                }
            }
        }

        /// <summary>
        /// Sends the field back to the available list and selects it there, the same way
        /// btnUsunWiersze_Click does.
        /// </summary>
        private void lbWybraneWiersze_DoubleClick(object sender, EventArgs e)
        {
            if (lbWybraneWiersze.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneWiersze.SelectedItem;
                lbWybraneWiersze.Items.Remove(lbWybraneWiersze.SelectedItem);
                UpdateLists();

                // Checks that the field is in the available list before selecting it, since it is
                // absent when the pool no longer contains it.
                if (lbDostepne.Items.IndexOf(pole) > -1)
                {
                    lbDostepne.SetSelected(lbDostepne.Items.IndexOf(pole), true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }
        private void lbWybraneKolumny_DoubleClick(object sender, EventArgs e)
        {
            if (lbWybraneKolumny.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneKolumny.SelectedItem;
                lbWybraneKolumny.Items.Remove(lbWybraneKolumny.SelectedItem);
                UpdateLists();

                if (lbDostepne.Items.IndexOf(pole) > -1)
                {
                    lbDostepne.SetSelected(lbDostepne.Items.IndexOf(pole), true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Moves the highlighted available field into the rows list if the rows list has fewer than
        /// seven entries. After the move, the highlight stays at the same position in the available
        /// list.
        /// </summary>
        private void btnDodajWiersze_Click(object sender, EventArgs e)
        {
            if (lbDostepne.SelectedItem != null && lbWybraneWiersze.Items.Count < _MaksIloscPol)
            {
                int selectedIndex = lbDostepne.SelectedIndex;

                lbWybraneWiersze.Items.Add(lbDostepne.SelectedItem);
                UpdateLists();

                if (lbDostepne.Items.Count > 0)
                {
                    // Clamps the old position to the shrunken list. For example, with five
                    // available fields and index 4 (the last) moved, four remain and index 3 is
                    // selected.
                    lbDostepne.SetSelected(selectedIndex < lbDostepne.Items.Count ? selectedIndex : lbDostepne.Items.Count-1, true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Removes the highlighted rows entry and highlights it again in the available list if it
        /// is still in the pool.
        /// </summary>
        private void btnUsunWiersze_Click(object sender, EventArgs e)
        {
            if (lbWybraneWiersze.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneWiersze.SelectedItem;
                lbWybraneWiersze.Items.Remove(lbWybraneWiersze.SelectedItem);
                UpdateLists();

                if (lbDostepne.Items.IndexOf(pole) > -1)
                {
                    lbDostepne.SetSelected(lbDostepne.Items.IndexOf(pole), true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Works like btnDodajWiersze_Click, but targets the columns list and its separate limit of
        /// seven.
        /// </summary>
        private void btnDodajKolumny_Click(object sender, EventArgs e)
        {
            if (lbDostepne.SelectedItem != null && lbWybraneKolumny.Items.Count < _MaksIloscPol)
            {
                int selectedIndex = lbDostepne.SelectedIndex;

                lbWybraneKolumny.Items.Add(lbDostepne.SelectedItem);
                UpdateLists();

                if (lbDostepne.Items.Count > 0)
                {
                    lbDostepne.SetSelected(selectedIndex < lbDostepne.Items.Count ? selectedIndex : lbDostepne.Items.Count-1, true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Works like btnUsunWiersze_Click, but for the columns list.
        /// </summary>
        private void btnUsunKolumny_Click(object sender, EventArgs e)
        {
            if (lbWybraneKolumny.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneKolumny.SelectedItem;
                lbWybraneKolumny.Items.Remove(lbWybraneKolumny.SelectedItem);
                UpdateLists();

                if (lbDostepne.Items.IndexOf(pole) > -1)
                {
                    lbDostepne.SetSelected(lbDostepne.Items.IndexOf(pole), true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Moves the highlighted rows entry one place down by removing it and inserting it at index
        /// + 1. For example, index 1 of 3 moves to 2. The last entry does not move.
        /// </summary>
        private void btnDownWiersze_Click(object sender, EventArgs e)
        {
            if (lbWybraneWiersze.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneWiersze.SelectedItem;
                int selectedIndex = lbWybraneWiersze.SelectedIndex;
                if(selectedIndex < lbWybraneWiersze.Items.Count - 1)
                {
                    lbWybraneWiersze.Items.Remove(pole);
                    lbWybraneWiersze.Items.Insert(selectedIndex + 1, pole);
                    lbWybraneWiersze.SetSelected(selectedIndex + 1, true);
                    lbWybraneWiersze.MakeItemVisible(lbWybraneWiersze.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Moves the highlighted rows entry one place up by inserting it at index − 1. The first
        /// entry does not move.
        /// </summary>
        private void btnUpWiersze_Click(object sender, EventArgs e)
        {
            if (lbWybraneWiersze.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneWiersze.SelectedItem;
                int selectedIndex = lbWybraneWiersze.SelectedIndex;
                if (selectedIndex > 0)
                {
                    lbWybraneWiersze.Items.Remove(pole);
                    lbWybraneWiersze.Items.Insert(selectedIndex - 1, pole);
                    lbWybraneWiersze.SetSelected(selectedIndex - 1, true);
                    lbWybraneWiersze.MakeItemVisible(lbWybraneWiersze.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Works like btnDownWiersze_Click, but for the columns list.
        /// </summary>
        private void btnDownKolumny_Click(object sender, EventArgs e)
        {
            if (lbWybraneKolumny.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneKolumny.SelectedItem;
                int selectedIndex = lbWybraneKolumny.SelectedIndex;
                if (selectedIndex < lbWybraneKolumny.Items.Count - 1)
                {
                    lbWybraneKolumny.Items.Remove(pole);
                    lbWybraneKolumny.Items.Insert(selectedIndex + 1, pole);
                    lbWybraneKolumny.SetSelected(selectedIndex + 1, true);
                    lbWybraneKolumny.MakeItemVisible(lbWybraneKolumny.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// Works like btnUpWiersze_Click, but for the columns list.
        /// </summary>
        private void btnUpKolumny_Click(object sender, EventArgs e)
        {
            if (lbWybraneKolumny.SelectedItem != null)
            {
                PoleGrupowania pole = (PoleGrupowania)lbWybraneKolumny.SelectedItem;
                int selectedIndex = lbWybraneKolumny.SelectedIndex;
                if (selectedIndex > 0)
                {
                    lbWybraneKolumny.Items.Remove(pole);
                    lbWybraneKolumny.Items.Insert(selectedIndex - 1, pole);
                    lbWybraneKolumny.SetSelected(selectedIndex - 1, true);
                    lbWybraneKolumny.MakeItemVisible(lbWybraneKolumny.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Writes the selection only when IsSet() is true, and contributes nothing otherwise. Rows
        /// come before columns in the combined list values.
        /// </summary>
        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                var values = new List<string>();

                var wierszeDisplayValues = new List<string>();
                var kolumnyDisplayValues = new List<string>();

                var wierszePolaValues = new List<string>();
                var kolumnyPolaValues = new List<string>();

                foreach (var item in lbWybraneWiersze.Items)
                {
                    PoleGrupowania pole = (PoleGrupowania)item;
                    values.Add(pole.Value);

                    wierszeDisplayValues.Add(pole.ToString());
                    wierszePolaValues.Add(pole.Value);
                }
                foreach (var item in lbWybraneKolumny.Items)
                {
                    PoleGrupowania pole = (PoleGrupowania)item;
                    values.Add(pole.Value);

                    kolumnyDisplayValues.Add(pole.ToString());
                    kolumnyPolaValues.Add(pole.Value);
                }

                // The header gets display text, built with ToString and joined with commas. The
                // other outputs carry each field's Value.
                data.HeaderParams.Add(Settings.DisplayName + "-wiersze", string.Join(",", wierszeDisplayValues.ToArray()));
                data.HeaderParams.Add(Settings.DisplayName + "-kolumny", string.Join(",", kolumnyDisplayValues.ToArray()));

                JObject jsonData = new JObject();

                // Stores the two arrays under the keys that UpdateValuesJSON reads back, so the
                // two methods must keep the same key names.
                jsonData.Add("pola-wiersze", new JArray(wierszePolaValues));
                jsonData.Add("pola-kolumny", new JArray(kolumnyPolaValues));

                data.JSONSettings.Add(DataName, jsonData);

                // The database receives only the combined list, so it cannot tell rows from
                // columns. The print parameters get the combined list and also each list
                // separately.
                data.DBParams.Add("pola_grupowania", values);
                
                data.WydrukParams.Add("pola_grupowania", values);
                data.WydrukParams.Add("pola_grupowania-wiersze", wierszePolaValues);
                data.WydrukParams.Add("pola_grupowania-kolumny", kolumnyPolaValues);
            }
        }

        /// <summary>
        /// Restores the selections from the object stored under DataName. A missing key for rows or
        /// columns leaves that list unchanged. A stored value with no matching pool field is
        /// skipped, so the pool must already be built.
        /// </summary>
        public override void UpdateValuesJSON(JObject values)
        {
            // This placeholder is replaced by TryGetValue, which writes the out variable whether
            // or not the key is found.
            JToken dataToken = new JObject();

            if (values.TryGetValue(DataName, out dataToken))
            {
                JToken valueTokenWiersze;
                if ((dataToken as JObject).TryGetValue("pola-wiersze", out valueTokenWiersze))
                {
                    var valueWiersze = (valueTokenWiersze as JArray).Values<String>().ToList();

                    lbWybraneWiersze.Items.Clear();
                    foreach(var pole in valueWiersze)
                    {
                        // Uses the first pool field whose Value equals the stored string. If a
                        // value appears twice in the JSON, the same field is added twice.
                        if(_Dostepne.Where(pg => pg.Value == pole).Count() > 0)
                            lbWybraneWiersze.Items.Add(_Dostepne.Where(pg => pg.Value == pole).First());
                    }

                }
                JToken valueTokenKolumny;
                if ((dataToken as JObject).TryGetValue("pola-kolumny", out valueTokenKolumny))
                {
                    var valueKolumny = (valueTokenKolumny as JArray).Values<String>().ToList();

                    lbWybraneKolumny.Items.Clear();
                    foreach (var pole in valueKolumny)
                    {
                        if (_Dostepne.Where(pg => pg.Value == pole).Count() > 0)
                            lbWybraneKolumny.Items.Add(_Dostepne.Where(pg => pg.Value == pole).First());
                    }

                }
                // Rebuilds the available list so it excludes the restored selections.
                UpdateLists();
            }
        }

        /// <summary>
        /// Splits the width left over by the two fixed 45-pixel button panels between the available
        /// list and the selected-lists panel. For example, a width of 500 gives 500 − 45 − 45 =
        /// 410, so each side gets 205.
        /// </summary>
        private void PolaGrupowaniaPivotFilter_Resize(object sender, EventArgs e)
        {
            var width = this.Width - panelControl1.Width - simplePanel1.Width;

            lbDostepne.Width = width / 2;
            panelControl2.Width = width / 2;
        }

        /// <summary>
        /// Disposes the designer component container, if there is one, before the base class
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout as four left-docked parts: the available list, the add/remove buttons,
        /// the rows and columns lists stacked vertically, then the up/down buttons. Windows Forms
        /// docks the control added last first, so lbDostepne is leftmost. The Resize handler relies
        /// on the two 45-pixel button panels having a fixed width through their minimum and maximum
        /// sizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnDownWiersze = new DevExpress.XtraEditors.SimpleButton();
            this.btnUpWiersze = new DevExpress.XtraEditors.SimpleButton();
            this.lbWybraneWiersze = new DevExpress.XtraEditors.ListBoxControl();
            this.btnUsunZWierszy = new DevExpress.XtraEditors.SimpleButton();
            this.btnDodajDoWierszy = new DevExpress.XtraEditors.SimpleButton();
            this.lbDostepne = new DevExpress.XtraEditors.ListBoxControl();
            this.panelControl1 = new SimplePanel();
            this.btnDodajDoKolumn = new DevExpress.XtraEditors.SimpleButton();
            this.btnUsunZKolumn = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl2 = new SimplePanel();
            this.lbWybraneKolumny = new DevExpress.XtraEditors.ListBoxControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.btnDownKolumny = new DevExpress.XtraEditors.SimpleButton();
            this.btnUpKolumny = new DevExpress.XtraEditors.SimpleButton();
            this.simplePanel1 = new SimplePanel();
            ((System.ComponentModel.ISupportInitialize)(this.lbWybraneWiersze)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDostepne)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbWybraneKolumny)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel1)).BeginInit();
            this.simplePanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(356, -19);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(78, 13);
            this.labelControl2.TabIndex = 17;
            this.labelControl2.Text = "POLA WYBRANE";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(55, -19);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(81, 13);
            this.labelControl1.TabIndex = 16;
            this.labelControl1.Text = "POLA DOSTĘPNE";
            // 
            // btnDownWiersze
            // 
            this.btnDownWiersze.ImageOptions.Image = Ikony16.Down;
            this.btnDownWiersze.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDownWiersze.Location = new System.Drawing.Point(6, 65);
            this.btnDownWiersze.Name = "btnDownWiersze";
            this.btnDownWiersze.Size = new System.Drawing.Size(33, 31);
            this.btnDownWiersze.TabIndex = 15;
            this.btnDownWiersze.Click += new System.EventHandler(this.btnDownWiersze_Click);
            // 
            // btnUpWiersze
            // 
            this.btnUpWiersze.ImageOptions.Image = Ikony16.Up;
            this.btnUpWiersze.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnUpWiersze.Location = new System.Drawing.Point(6, 25);
            this.btnUpWiersze.Name = "btnUpWiersze";
            this.btnUpWiersze.Size = new System.Drawing.Size(33, 31);
            this.btnUpWiersze.TabIndex = 14;
            this.btnUpWiersze.Click += new System.EventHandler(this.btnUpWiersze_Click);
            // 
            // lbWybraneWiersze
            // 
            this.lbWybraneWiersze.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbWybraneWiersze.Location = new System.Drawing.Point(0, 23);
            this.lbWybraneWiersze.Name = "lbWybraneWiersze";
            this.lbWybraneWiersze.Size = new System.Drawing.Size(185, 109);
            this.lbWybraneWiersze.TabIndex = 13;
            this.lbWybraneWiersze.DoubleClick += new System.EventHandler(this.lbWybraneWiersze_DoubleClick);
            // 
            // btnUsunZWierszy
            // 
            this.btnUsunZWierszy.ImageOptions.Image = Ikony16.Go_back;
            this.btnUsunZWierszy.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnUsunZWierszy.Location = new System.Drawing.Point(6, 65);
            this.btnUsunZWierszy.Name = "btnUsunZWierszy";
            this.btnUsunZWierszy.Size = new System.Drawing.Size(33, 31);
            this.btnUsunZWierszy.TabIndex = 12;
            this.btnUsunZWierszy.Click += new System.EventHandler(this.btnUsunWiersze_Click);
            // 
            // btnDodajDoWierszy
            // 
            this.btnDodajDoWierszy.ImageOptions.Image = Ikony16.Go_forward;
            this.btnDodajDoWierszy.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDodajDoWierszy.Location = new System.Drawing.Point(6, 25);
            this.btnDodajDoWierszy.Margin = new System.Windows.Forms.Padding(0);
            this.btnDodajDoWierszy.Name = "btnDodajDoWierszy";
            this.btnDodajDoWierszy.Size = new System.Drawing.Size(33, 31);
            this.btnDodajDoWierszy.TabIndex = 11;
            this.btnDodajDoWierszy.Click += new System.EventHandler(this.btnDodajWiersze_Click);
            // 
            // lbDostepne
            // 
            this.lbDostepne.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbDostepne.Location = new System.Drawing.Point(5, 2);
            this.lbDostepne.Name = "lbDostepne";
            this.lbDostepne.Size = new System.Drawing.Size(215, 266);
            this.lbDostepne.TabIndex = 10;
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.btnDodajDoKolumn);
            this.panelControl1.Controls.Add(this.btnUsunZKolumn);
            this.panelControl1.Controls.Add(this.btnDodajDoWierszy);
            this.panelControl1.Controls.Add(this.btnUsunZWierszy);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl1.Location = new System.Drawing.Point(220, 2);
            this.panelControl1.MaximumSize = new System.Drawing.Size(45, 0);
            this.panelControl1.MinimumSize = new System.Drawing.Size(45, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(45, 266);
            this.panelControl1.TabIndex = 18;
            // 
            // btnDodajDoKolumn
            // 
            this.btnDodajDoKolumn.ImageOptions.Image = Ikony16.Go_forward;
            this.btnDodajDoKolumn.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDodajDoKolumn.Location = new System.Drawing.Point(6, 164);
            this.btnDodajDoKolumn.Margin = new System.Windows.Forms.Padding(0);
            this.btnDodajDoKolumn.Name = "btnDodajDoKolumn";
            this.btnDodajDoKolumn.Size = new System.Drawing.Size(33, 31);
            this.btnDodajDoKolumn.TabIndex = 13;
            this.btnDodajDoKolumn.Click += new System.EventHandler(this.btnDodajKolumny_Click);
            // 
            // btnUsunZKolumn
            // 
            this.btnUsunZKolumn.ImageOptions.Image = Ikony16.Go_back;
            this.btnUsunZKolumn.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnUsunZKolumn.Location = new System.Drawing.Point(6, 204);
            this.btnUsunZKolumn.Name = "btnUsunZKolumn";
            this.btnUsunZKolumn.Size = new System.Drawing.Size(33, 31);
            this.btnUsunZKolumn.TabIndex = 14;
            this.btnUsunZKolumn.Click += new System.EventHandler(this.btnUsunKolumny_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.panelControl2.Appearance.Options.UseBackColor = true;
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.lbWybraneKolumny);
            this.panelControl2.Controls.Add(this.labelControl4);
            this.panelControl2.Controls.Add(this.lbWybraneWiersze);
            this.panelControl2.Controls.Add(this.labelControl3);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControl2.Location = new System.Drawing.Point(265, 2);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(185, 266);
            this.panelControl2.TabIndex = 19;
            // 
            // lbWybraneKolumny
            // 
            this.lbWybraneKolumny.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbWybraneKolumny.Location = new System.Drawing.Point(0, 155);
            this.lbWybraneKolumny.Name = "lbWybraneKolumny";
            this.lbWybraneKolumny.Size = new System.Drawing.Size(185, 109);
            this.lbWybraneKolumny.TabIndex = 15;
            this.lbWybraneKolumny.DoubleClick += new System.EventHandler(this.lbWybraneKolumny_DoubleClick);
            // 
            // labelControl4
            // 
            this.labelControl4.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl4.Location = new System.Drawing.Point(0, 132);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Padding = new System.Windows.Forms.Padding(5);
            this.labelControl4.Size = new System.Drawing.Size(50, 23);
            this.labelControl4.TabIndex = 14;
            this.labelControl4.Text = "Kolumny";
            // 
            // labelControl3
            // 
            this.labelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl3.Location = new System.Drawing.Point(0, 0);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Padding = new System.Windows.Forms.Padding(5);
            this.labelControl3.Size = new System.Drawing.Size(48, 23);
            this.labelControl3.TabIndex = 0;
            this.labelControl3.Text = "Wiersze";
            // 
            // btnDownKolumny
            // 
            this.btnDownKolumny.ImageOptions.Image = Ikony16.Down;
            this.btnDownKolumny.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnDownKolumny.Location = new System.Drawing.Point(6, 204);
            this.btnDownKolumny.Name = "btnDownKolumny";
            this.btnDownKolumny.Size = new System.Drawing.Size(33, 31);
            this.btnDownKolumny.TabIndex = 21;
            this.btnDownKolumny.Click += new System.EventHandler(this.btnDownKolumny_Click);
            // 
            // btnUpKolumny
            // 
            this.btnUpKolumny.ImageOptions.Image = Ikony16.Up;
            this.btnUpKolumny.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnUpKolumny.Location = new System.Drawing.Point(6, 164);
            this.btnUpKolumny.Name = "btnUpKolumny";
            this.btnUpKolumny.Size = new System.Drawing.Size(33, 31);
            this.btnUpKolumny.TabIndex = 20;
            this.btnUpKolumny.Click += new System.EventHandler(this.btnUpKolumny_Click);
            // 
            // simplePanel1
            // 
            this.simplePanel1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.simplePanel1.Appearance.Options.UseBackColor = true;
            this.simplePanel1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.simplePanel1.Controls.Add(this.btnUpKolumny);
            this.simplePanel1.Controls.Add(this.btnDownKolumny);
            this.simplePanel1.Controls.Add(this.btnUpWiersze);
            this.simplePanel1.Controls.Add(this.btnDownWiersze);
            this.simplePanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.simplePanel1.Location = new System.Drawing.Point(450, 2);
            this.simplePanel1.MaximumSize = new System.Drawing.Size(45, 0);
            this.simplePanel1.MinimumSize = new System.Drawing.Size(45, 0);
            this.simplePanel1.Name = "simplePanel1";
            this.simplePanel1.Size = new System.Drawing.Size(45, 266);
            this.simplePanel1.TabIndex = 22;
            // 
            // PolaGrupowaniaPivotFilter
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.simplePanel1);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.lbDostepne);
            this.LookAndFeel.SkinName = "DevExpressSkin_Office_2010_Blue";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximumSize = new System.Drawing.Size(0, 300);
            this.MinimumSize = new System.Drawing.Size(500, 270);
            this.Name = "PolaGrupowaniaPivotFilter";
            this.Size = new System.Drawing.Size(500, 270);
            this.Resize += new System.EventHandler(this.PolaGrupowaniaPivotFilter_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.lbWybraneWiersze)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDostepne)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbWybraneKolumny)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simplePanel1)).EndInit();
            this.simplePanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
