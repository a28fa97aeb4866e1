/*
 * Shows one tri-state checkbox per boolean additional field of a kartoteka and turns the set ones
 * into report parameters. UpdateSettings builds the checkboxes once, and an Indeterminate box
 * means the field is not filtered. GetFilterData writes header labels, a JSON object, database
 * parameters and an SQL condition from the set boxes. UpdateValuesJSON loads that JSON back into
 * the boxes.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
	public class AdditionalFieldsBooleanFilter : BaseFilter
	{
		private KARTOTEKA_ENUM? _AKTUALNA_KARTOTEKA;

		private System.ComponentModel.IContainer components;

		public AdditionalFieldsBooleanFilter()
		{
			this.InitializeComponent();
			Settings = new AdditionalFieldsBooleanFilterSettings();
		}

		public override void UpdateSettings()
		{
			// Built only on the first call; later settings updates, including ones with a
			// different Kartoteka, leave the existing checkboxes as they are.
			if (!_AKTUALNA_KARTOTEKA.HasValue)
			{
				_AKTUALNA_KARTOTEKA = (Settings as AdditionalFieldsBooleanFilterSettings).Kartoteka;
				IEnumerable<PoleDodatkowe> pola = PoleDodatkowe.getPolaDlaKartoteki(_AKTUALNA_KARTOTEKA.Value).Where((p) => p.Typ == "BOOL");
				foreach (PoleDodatkowe pole in pola)
				{
					CheckEdit control = new CheckEdit();
					control.Name = "cb" + pole.Nazwa;
					control.Properties.AllowGrayed = true;
					control.CheckState = CheckState.Indeterminate;
					control.Dock = DockStyle.Top;
					control.Tag = pole;
					control.Text = pole.Etykieta;
					control.CheckedChanged += checkEdit_CheckedChanged;
					control.EditValueChanged += checkEdit_EditValueChanged;
					Controls.Add(control);
					// Each new box goes to the front, and with top docking this stacks the fields
					// top-down in the order returned.
					control.BringToFront();
				}
				// Replaces the designer's 500x20 minimum with 20 pixels of height per field; with
				// no fields the filter marks itself Wylaczony, so UpdateFilters leaves it out.
				MinimumSize = new Size(0, pola.Count() * 20);
				if (pola.Count() == 0)
				{
					Wylaczony = true;
				}
			}
		}

		private void checkEdit_EditValueChanged(object sender, System.EventArgs e)
		{
			UpdateItem();
		}

		private void checkEdit_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		public override void GetFilterData(FilterData data)
		{
			if (IsSet())
			{
				foreach (CheckEdit checkEdit in base.Controls)
				{
					if (checkEdit.CheckState != CheckState.Indeterminate)
					{
						data.HeaderParams.Add(base.Settings.GroupDisplayName + " - " + checkEdit.Text, checkEdit.Checked.ToString());
					}
				}
				JObject json = new JObject();
				foreach (CheckEdit checkEdit in base.Controls)
				{
					PoleDodatkowe pole = checkEdit.Tag as PoleDodatkowe;
					if (checkEdit.CheckState != CheckState.Indeterminate)
					{
						json.Add(pole.Nazwa, checkEdit.Checked);
					}
				}
				data.JSONSettings.Add(DataName, json);
				foreach (CheckEdit checkEdit in base.Controls)
				{
					PoleDodatkowe pole = checkEdit.Tag as PoleDodatkowe;
					if (checkEdit.CheckState != CheckState.Indeterminate)
					{
						// Lower-cased because bool.ToString gives True/False, while the SQL below
						// compares the ->> text result against true/false.
						data.DBParams.Add(DataName + pole.Nazwa, checkEdit.Checked.ToString().ToLower());
					}
				}
				if (!string.IsNullOrEmpty((Settings as AdditionalFieldsBooleanFilterSettings).FieldName))
				{
					List<string> sqlIf = new List<string>();
					string fieldName = (Settings as AdditionalFieldsBooleanFilterSettings).FieldName;
					foreach (CheckEdit checkEdit in base.Controls)
					{
						if (checkEdit.CheckState != CheckState.Indeterminate)
						{
							PoleDodatkowe pole = checkEdit.Tag as PoleDodatkowe;
							// Example: DataName pd, FieldName dane, VIP checked and NEWS unchecked
							// give dane->>'VIP' = :pdVIP AND dane->>'NEWS' = :pdNEWS, with pdVIP
							// set to true and pdNEWS to false.
							sqlIf.Add(fieldName + "->>'" + pole.Nazwa + "' = :" + DataName + pole.Nazwa + "");
						}
					}
					if (sqlIf.Count > 0)
					{
						data.SQL.Add(DataName, string.Join(" AND ", sqlIf.ToArray()));
					}
				}
			}
		}

		public override void UpdateValuesJSON(JObject values)
		{
			JToken objectToken = new JObject();
			// A filter with no entry under DataName keeps its current state; fields missing from
			// the entry are also left untouched.
			if (!values.TryGetValue(DataName, out objectToken))
			{
				return;
			}
			foreach (CheckEdit checkEdit in base.Controls)
			{
				PoleDodatkowe pole = checkEdit.Tag as PoleDodatkowe;
				JToken token = objectToken[pole.Nazwa];
				if (token != null)
				{
					// Assigning Checked moves the box out of Indeterminate, so loaded fields count
					// as set.
					checkEdit.Checked = token.Value<bool>();
				}
			}
		}

		public override bool IsSet()
		{
			foreach (CheckEdit checkEdit in base.Controls)
			{
				if (checkEdit.CheckState != CheckState.Indeterminate)
				{
					return true;
				}
			}
			return false;
		}

		public void UpdateItem()
		{
			// Refreshes the enclosing FilterItem, two levels up, whenever a checkbox value
			// changes.
			if (base.Parent != null && base.Parent.Parent is FilterItem)
			{
				(base.Parent.Parent as FilterItem).UpdateItem();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.MinimumSize = new System.Drawing.Size(500, 20);
			this.Name = "AdditionalCheckBoxFilter";
			this.Padding = new System.Windows.Forms.Padding(0);
			this.Size = new System.Drawing.Size(697, 23);
			this.ResumeLayout(false);
		}
	}
}
