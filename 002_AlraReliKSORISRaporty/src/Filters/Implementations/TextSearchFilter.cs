/*
 * Holds a vertical stack of TextSearchFilterRow controls, each picking a field, a match type and a
 * text. Each row's ButtonClick adds or removes rows, and its UpdateFilterEvent calls UpdateItem;
 * after an add or a remove the control resizes to fit its rows. GetFilterData turns the set rows
 * into header text, a JSON array under DataName and an SQL condition, and UpdateValuesJSON reads
 * that same JSON array back into rows.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.Tools;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class TextSearchFilter : BaseFilter
    {
        public TextSearchFilterSettings SearchSettings
        {
            get { return Settings as TextSearchFilterSettings; }
            set { Settings = value; }
        }

        public TextSearchFilter()
        {
            InitializeComponent();
            Settings = new TextSearchFilterSettings();
        }

        /// <summary>
        /// Removes every child control, last first, unsubscribing each one, then adds one new row
        /// bound to SearchSettings.Fields and resizes to fit it.
        /// </summary>
        public override void UpdateSettings()
        {
            while (Controls.Count >= 1)
            {
                RemoveRow((Controls[Controls.Count - 1] as TextSearchFilterRow));
            }

            AddRow();

            this.textSearchFilterRow1.SearchFields = SearchSettings.Fields;
            textSearchFilterRow1.SearchText = string.Empty;
            textSearchFilterRow1.Typ = 0;

            UpdateHeight();
        }

        /// <summary>
        /// Runs only if some row is set. Each set row adds a header entry, a JSON object and an SQL
        /// condition, and the conditions are joined inside one pair of parentheses, e.g. (a ILIKE
        /// ... AND COALESCE(b,'') = '').
        /// </summary>
        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                JArray ja = new JArray();

                List<string> ls = new List<string>();

                foreach (TextSearchFilterRow row in Controls)
                {
                    if (row.IsSet)
                    {
                        // Two set rows on one field share a header key, so the second value is
                        // appended on a new line rather than added under the same key again.
                        if (data.HeaderParams.ContainsKey(this.Settings.GroupDisplayName + " " + row.SearchField.DisplayName))
                            data.HeaderParams[this.Settings.GroupDisplayName + " " + row.SearchField.DisplayName] += Environment.NewLine + row.TypString + " " + row.SearchText;
                        else
                            data.HeaderParams.Add(this.Settings.GroupDisplayName + " " + row.SearchField.DisplayName, row.TypString + " " + row.SearchText);

                        JObject jo = new JObject();
                        jo.Add("field", row.SearchField.FieldName);
                        jo.Add("typ", row.Typ);
                        jo.Add("wartosc", row.SearchText);
                        ja.Add(jo);

                        // Typ is the row's type-combo index. Any other index adds no SQL, though
                        // its JSON object is still stored.
                        switch (row.Typ)
                        {
                            case 0://słowo
                                ls.Add(row.SearchField.FieldName + " ILIKE " + DBHelper.ParseStringToDB(row.SearchText));
                                break;
                            case 1://nie słowo
                                ls.Add(row.SearchField.FieldName + " NOT ILIKE " + DBHelper.ParseStringToDB(row.SearchText));
                                break;
                            case 2://puste
                                // COALESCE makes NULL count as empty, so both NULL and '' match.
                                ls.Add(string.Format("COALESCE({0},'') = ''", row.SearchField.FieldName));
                                break;
                            case 3://nie puste
                                ls.Add(string.Format("COALESCE({0},'') <> ''", row.SearchField.FieldName));
                                break;
                            case 4://regex
                                ls.Add(row.SearchField.FieldName + " ~* " + DBHelper.ParseStringToDB(row.SearchText));
                                break;
                            default:
                                break;
                        }
                    }
                }

                data.JSONSettings.Add(DataName, ja);
                data.SQL.Add(DataName, "(" + String.Join(" AND ", ls.ToArray()) + ")");
            }
        }

        /// <summary>
        /// Skips entries lacking field, typ or wartosc, and entries whose field is not in
        /// SearchSettings.Fields. The first kept entry fills the existing Controls[0], so one row
        /// must already exist; each later entry adds a row first.
        /// </summary>
        public override void UpdateValuesJSON(JObject values)
        {
            JToken jtoken = new JObject();
            if (values.TryGetValue(DataName, out jtoken))
            {
                int rowCount = 0;

                // Entries are reversed because AddRow makes each new row Controls[0]. For [A,B,C]
                // the rows end up in Controls as A,B,C, the order GetFilterData reads them in.
                foreach (JToken jwhere in jtoken.ToArray().Where(f => f.HasValues && f["field"] != null && f["typ"] != null && f["wartosc"] != null).Reverse())
                {
                    string fn = jwhere["field"].Value<string>();

                    if (SearchSettings.Fields.Exists(sf => sf.FieldName == fn))
                    {
                        if (rowCount > 0)
                            AddRow();

                        TextSearchFilterRow row = Controls[0] as TextSearchFilterRow;
                        rowCount++;

                        row.SearchField = SearchSettings.Fields.FirstOrDefault(sf => sf.FieldName == fn);
                        row.Typ = jwhere["typ"].Value<int>();
                        row.SearchText = jwhere["wartosc"].Value<string>();
                    }
                }
                UpdateHeight();
            }
        }

        public override bool IsSet()
        {
            foreach (TextSearchFilterRow item in this.Controls)
            {
                if (item.IsSet)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// REMOVE is ignored for the only row, so one row always remains. The row has already reset
        /// its own inputs before raising the event, so that last row is left reset.
        /// </summary>
        void textSearchFilterRow1_ButtonClick(TextSearchFilterRow sender, OPERATION operation)
        {
            if (operation == OPERATION.REMOVE)
            {
                if (Controls.Count > 1)
                {
                    this.RemoveRow(sender);
                }
            }
            else
                AddRow();

            UpdateHeight();
        }

        
        /// <summary>
        /// Height is the row count times textSearchFilterRow1's height, e.g. 3 × 24 = 72.
        /// MinimumSize is set first so that Size can take exactly that value.
        /// </summary>
        private void UpdateHeight()
        {
            int newHeight = this.Controls.Count * textSearchFilterRow1.Height;

            this.MinimumSize = new Size(this.MinimumSize.Width, newHeight);
            this.Size = MinimumSize;
                
            this.Update();

            UpdateItem();
        }

        /// <summary>
        /// Unsubscribes first so a removed row no longer reaches this filter's handlers.
        /// </summary>
        private void RemoveRow(TextSearchFilterRow row)
        {
            row.ButtonClick -= textSearchFilterRow1_ButtonClick;
            row.UpdateFilterEvent -= row_UpdateFilterEvent;
            Controls.Remove(row);
        }

        private void AddRow()
        {
            TextSearchFilterRow row = new TextSearchFilterRow();
            row.ButtonClick += textSearchFilterRow1_ButtonClick;
            row.UpdateFilterEvent += row_UpdateFilterEvent;
            row.Dock = DockStyle.Top;
            row.SearchFields = SearchSettings.Fields;
            Controls.Add(row);
            // Moves the new row to index 0 of Controls, which UpdateValuesJSON relies on.
            row.BringToFront();
        }

        void row_UpdateFilterEvent()
        {
            UpdateItem();
        }

    }
}
