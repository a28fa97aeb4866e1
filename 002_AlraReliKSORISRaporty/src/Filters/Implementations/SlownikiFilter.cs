/*
 * Builds one SlownikFilterPanel for each Slownik linked to the kartoteka chosen in
 * SlownikiFilterSettings, and turns the panels' selections into report filter data. UpdateSettings
 * rebuilds the panels and the JSON column name only on its first call or when Kartoteka changes. A
 * change in any panel travels through UpdateItem to the enclosing FilterItem. GetFilterData and
 * IsSet walk this.Controls, so they rely on it holding only the panels added in UpdateSettings.
 * The SQL joins values of one slownik with OR and different slowniki with AND.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class SlownikiFilter : BaseFilter
    {
        /// <summary>
        /// Column name used in the SQL; while it is empty GetFilterData adds nothing.
        /// </summary>
        private string _FieldName = String.Empty;
        private List<Slownik> _Slowniki = new List<Slownik>();

        /// <summary>
        /// Last applied kartoteka, compared in UpdateSettings to skip rebuilding when nothing
        /// changed.
        /// </summary>
        private KARTOTEKA_ENUM _AKTUALNA_KARTOTEKA;
        /// <summary>
        /// Forces the first build even when Kartoteka equals the enum's default value.
        /// </summary>
        private bool _Initialized = false;

        public SlownikiFilter()
            : base()
        {
            this.InitializeComponent();
            this.Settings = new SlownikiFilterSettings();
        }

        public override void UpdateSettings()
        {
            // Settings is cast to SlownikiFilterSettings, so any other settings type makes this
            // throw NullReferenceException.
            if (!_Initialized || (this.Settings as SlownikiFilterSettings).Kartoteka != this._AKTUALNA_KARTOTEKA)
            {
                this._AKTUALNA_KARTOTEKA = (this.Settings as SlownikiFilterSettings).Kartoteka;
                // Kartoteki holds ints, so the enum is cast before the Contains test.
                this._Slowniki = Slownik.Slowniki.Where(sl => sl.Kartoteki.Contains((int)_AKTUALNA_KARTOTEKA)).ToList();
                // Dodaj kontrolki
                List<SlownikFilterPanel> panele = new List<SlownikFilterPanel>();
                foreach (Slownik s in this._Slowniki)
                {
                    SlownikFilterPanel panel = new SlownikFilterPanel();
                    panel.Slownik = s;
                    panel.Dock = DockStyle.Top;
                    panel.ValueChanged += panel_ValueChanged;
                    // Inserting at the front reverses the list; with Dock Top, WinForms stacks the
                    // last-added control highest, so the panels show top to bottom in _Slowniki
                    // order.
                    panele.Insert(0, panel);
                }
                // Earlier panels are removed first, so a kartoteka change replaces the old set.
                List<Control> stare = this.Controls.Cast<Control>().ToList();
                this.Controls.Clear();
                // Controls.Clear only detaches the old panels, so they are disposed here
                // explicitly.
                stare.ForEach(c => c.Dispose());
                this.Controls.AddRange(panele.ToArray());
                // Maps the kartoteka to its column; an unlisted kartoteka gives an empty name.
                switch (_AKTUALNA_KARTOTEKA)
                {
                    case KARTOTEKA_ENUM.WYDARZENIA:
                        _FieldName = "wyd_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.GRUPY_WYDARZEN:
                        _FieldName = "wyg_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.LOKALIZACJE:
                        _FieldName = "lok_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.DEFINICJEKARNETOW:
                        _FieldName = "kdf_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.KARTYKLIENTA:
                        _FieldName = "kkl_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.KATEGORIEPRZEPUSTEK:
                        _FieldName = "prk_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.KATEGORIETEMATOWWYDARZEN:
                        _FieldName = "ktw_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.KONTRAHENCI:
                        _FieldName = "kon_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.OBIEKTY:
                        _FieldName = "obi_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.RABATY:
                        _FieldName = "rab_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.TEMATYWYDARZEN:
                        _FieldName = "twd_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.TERMINY:
                        _FieldName = "ter_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.TOWARY:
                        _FieldName = "tow_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.REZERWACJA:
                        _FieldName = "rez_wartoscislownikow";
                        break;
                    case KARTOTEKA_ENUM.POZYCJECENNIKA:
                        _FieldName = "cpo_wartoscislownikow";
                        break;
                    default:
                        _FieldName = String.Empty;
                        break;
                }
                // The Prefix is prepended, e.g. "t." with TOWARY gives "t.tow_wartoscislownikow";
                // for an unlisted kartoteka with a non-empty Prefix the name is just the Prefix.
                _FieldName = ((this.Settings as SlownikiFilterSettings).Prefix + _FieldName);
                // Allows 25 px per panel, the panel's designed height, so three slowniki give 75.
                this.MinimumSize = new Size(0, this._Slowniki.Count * 25);
                if (this._Slowniki.Count == 0)
                {
                    // With no slowniki for this kartoteka, the filter is marked Wylaczony.
                    this.Wylaczony = true;
                }
                _Initialized = true;
            }
        }

        private void panel_ValueChanged()
        {
            // Passes each panel's change up to the FilterItem.
            this.UpdateItem();
        }

        public override void GetFilterData(FilterData data)
        {
            if (IsSet() && !String.IsNullOrEmpty(_FieldName))
            {
                JObject values = new JObject();
                List<String> fragments = new List<string>();
                // Every control is cast to SlownikFilterPanel, so any other child control would
                // throw here.
                foreach (SlownikFilterPanel panel in this.Controls)
                {
                    if (panel.Wartosci != null && panel.Wartosci.Count > 0)
                    {
                        // Header entry such as "Group - Nazwa" with the chosen value names joined
                        // by commas.
                        data.HeaderParams.Add(this.Settings.GroupDisplayName + " - " + panel.Slownik.Nazwa, String.Join(",", panel.Wartosci.Select(w => w.Nazwa).ToArray()));
                        // JSON maps the slownik Id, as a string, to an array of the chosen value
                        // Ids.
                        values.Add(panel.Slownik.Id.ToString(), new JArray(panel.Wartosci.Select(w => w.Id).ToArray()));
                        // One parameter per slownik, named DataName plus the slownik Id (e.g.
                        // "sl7"), holding the value Ids; the SQL below writes the Ids into the
                        // text itself.
                        data.DBParams.Add(DataName + panel.Slownik.Id, panel.Wartosci.Select(w => w.Id).ToArray());

                        List<String> fragment = new List<String>();
                        foreach (SlownikWartosc sw in panel.Wartosci)
                        {
                            // PostgreSQL jsonb containment, e.g. slownik 7 with values 3 and 5
                            // gives tow_wartoscislownikow @> '{"7":[3]}' OR tow_wartoscislownikow
                            // @> '{"7":[5]}'.
                            fragment.Add(this._FieldName + " @> '{\"" + panel.Slownik.Id.ToString() + "\":[" + sw.Id.ToString() + "]}'");
                        }
                        fragments.Add(String.Join(" OR ", fragment.ToArray()));
                    }
                }
                data.JSONSettings.Add(DataName, values);
                // Fragments from different slowniki are joined with AND, and no parentheses are
                // added around each OR group.
                data.SQL.Add(DataName, String.Join(" AND ", fragments));
            }
        }

        /// <summary>
        /// Saved values are not restored, so each panel keeps its current selection.
        /// </summary>
        public override void UpdateValuesJSON(JObject values)
        {
        }

        public override bool IsSet()
        {
            // True as soon as any panel has at least one value chosen.
            foreach(SlownikFilterPanel panel in this.Controls)
            {
                if(panel.Wartosci != null && panel.Wartosci.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void UpdateItem()
        {
            // Only notifies when the grandparent is a FilterItem; otherwise the change is not
            // passed on.
            if (this.Parent != null && this.Parent.Parent is FilterItem)
            {
                ((FilterItem)this.Parent.Parent).UpdateItem();
            }
        }
    }
}
