/*
 * Builds one tri-state KontrahentZgodyFilterPanel for each Zgoda whose Aktywna matches the
 * settings, and only on the first UpdateSettings call. A panel left Indeterminate is ignored.
 * Every other panel adds a header row, a boolean JSON entry keyed by the Zgoda Id, a boolean DB
 * parameter and an SQL condition on the prefixed kon_zgody array. The conditions are joined with
 * AND. UpdateValuesJSON sets the panels back from the saved object, and each panel change reaches
 * the enclosing FilterItem through UpdateItem.
 */
using AlraRel.iKSORIS.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class KontrahentZgodyFilter2 : BaseFilter
    {
        public KontrahentZgodyFilter2()
        {
            InitializeComponent();
            Settings = new KontrahentZgodyFilterSettings();
        }

        private bool _Initialized = false;

        private KontrahentZgodyFilterSettings KontrahentSettings { get => Settings as KontrahentZgodyFilterSettings; }

        public override void UpdateSettings()
        {

            // The guard builds the panels once, so changing Aktywne after the first call has no
            // effect.
            if (!_Initialized)
            {
                List<KontrahentZgodyFilterPanel> panele = new List<KontrahentZgodyFilterPanel>();

                foreach (Zgoda zg in Zgoda.Zgody.Where(zg => zg.Aktywna == KontrahentSettings.Aktywne))
                {
                    KontrahentZgodyFilterPanel panel = new KontrahentZgodyFilterPanel();

                    panel.Zgoda = zg;
                    panel.Dock = System.Windows.Forms.DockStyle.Top;

                    panel.ValueChanged += new KontrahentZgodyFilterPanel.ValueChangedDelegate(panel_ValueChanged);

                    // Inserting at the front leaves the list in the reverse of Zgoda.Zgody order
                    // before AddRange.
                    panele.Insert(0, panel);
                }
                Controls.AddRange(panele.ToArray());

                // The minimum height allows 25 pixels per panel, so 4 panels give 100. With no
                // matching Zgoda the filter is marked Wylaczony.
                MinimumSize = new System.Drawing.Size(0, panele.Count * 25);

                if (panele.Count == 0)
                {
                    Wylaczony = true;
                }

                _Initialized = true;
            }
        }

        private void panel_ValueChanged()
        {
            UpdateItem();
        }

        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                Newtonsoft.Json.Linq.JObject j = new Newtonsoft.Json.Linq.JObject();

                List<string> sso = new List<string>();

                // The foreach casts every child control, so Controls must hold nothing but these
                // panels.
                foreach (KontrahentZgodyFilterPanel panel in Controls)
                {
                    if (panel.Wartosci != System.Windows.Forms.CheckState.Indeterminate)
                    {
                        // Example with prefix P: Id 2 checked and Id 5 unchecked give "2
                        // =ANY(Pkon_zgody) AND (NOT 5 =ANY(Pkon_zgody))" and DB parameters P2 =
                        // true and P5 = false.
                        data.HeaderParams.Add(Settings.GroupDisplayName + " - " + panel.Zgoda.Nazwa, panel.Wartosci == System.Windows.Forms.CheckState.Checked ? "TAK" : "NIE");
                        j.Add(panel.Zgoda.Id.ToString(), panel.Wartosci == System.Windows.Forms.CheckState.Checked);
                        data.DBParams.Add(KontrahentSettings.Prefix + panel.Zgoda.Id, panel.Wartosci == System.Windows.Forms.CheckState.Checked);

                        if (panel.Wartosci == System.Windows.Forms.CheckState.Checked)
                        {
                            sso.Add(panel.Zgoda.Id + " =ANY(" + KontrahentSettings.Prefix + "kon_zgody)");
                        }
                        else
                        {
                            sso.Add("(NOT " + panel.Zgoda.Id + " =ANY(" + KontrahentSettings.Prefix + "kon_zgody))");
                        }
                    }
                }

                data.JSONSettings.Add(DataName, j);
                data.SQL.Add(DataName, string.Join(" AND ", sso));
            }
        }

        /// <summary>
        /// First resets each panel to Indeterminate, then applies a boolean found under its Id. For
        /// Ids 4, 5 and 6, a boolean under "regulamin", "polityka" or "newsletter" is read
        /// afterwards and takes precedence. Without a DataName key the panels keep their state.
        /// </summary>
        public override void UpdateValuesJSON(Newtonsoft.Json.Linq.JObject values)
        {
            Newtonsoft.Json.Linq.JToken token = new Newtonsoft.Json.Linq.JObject();

            if (values.TryGetValue(DataName, out token))
            {
                foreach (KontrahentZgodyFilterPanel panel in Controls)
                {
                    panel.Wartosci = System.Windows.Forms.CheckState.Indeterminate;

                    Newtonsoft.Json.Linq.JToken itoken;

                    if ((token as Newtonsoft.Json.Linq.JObject).TryGetValue(panel.Zgoda.Id.ToString(), out itoken) && itoken.Type == Newtonsoft.Json.Linq.JTokenType.Boolean)
                    {
                        panel.Wartosci = (bool)itoken ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                    }

                    if (panel.Zgoda.Id <= 6)
                    {
                        string ksh = string.Empty;

                        switch (panel.Zgoda.Id)
                        {
                            case 4:
                                ksh = "regulamin";
                                break;
                            case 5:
                                ksh = "polityka";
                                break;
                            case 6:
                                ksh = "newsletter";
                                break;
                        }

                        if ((token as Newtonsoft.Json.Linq.JObject).TryGetValue(ksh, out itoken) && itoken.Type == Newtonsoft.Json.Linq.JTokenType.Boolean)
                        {
                            panel.Wartosci = (bool)itoken ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The filter counts as set as soon as any panel is Checked or Unchecked.
        /// </summary>
        public override bool IsSet()
        {
            foreach (KontrahentZgodyFilterPanel panel in Controls)
            {
                if (panel.Wartosci != System.Windows.Forms.CheckState.Indeterminate)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Forwards the change two levels up, and only when the grandparent is a FilterItem.
        /// </summary>
        public void UpdateItem()
        {
            if (Parent != null && Parent.Parent is FilterItem)
            {
                (Parent.Parent as FilterItem).UpdateItem();
            }
        }
    }
}
