/*
 * Extends a report group header so that, on each print, summary cells placed anywhere inside it
 * show aggregates over the data rows of the current group, and the band alternates between even
 * and odd styles. The group is defined by the grouping fields of this band and of bands at the
 * same or higher level, gathered once into a cached list. Before printing, the band collects its
 * summary cells, filters the current row's table by those field values and fills each cell. It
 * then picks a style from a counter that persists between prints.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
	class ExtendedGroupHeaderBand : DevExpress.XtraReports.UI.GroupHeaderBand
	{
		/// <summary>
		/// Cache for GroupFieldsNames; it stays null until the first read or until it is set.
		/// </summary>
		List<string> _GroupFieldsNames = null;
		/// <summary>
		/// Counts headers printed since the last reset; its parity chooses the even or odd style.
		/// </summary>
		int printcounter = 0;
		/// <summary>
		/// Row seen by the previous print, compared with the next one to decide whether
		/// printcounter restarts.
		/// </summary>
		DataRow printrow = null;

		/// <summary>
		/// Rebuilt only on prints that have summary cells; otherwise it keeps the rows from an
		/// earlier group.
		/// </summary>
		public List<DataRow> CurrentDataRows { get; set; } = new List<DataRow>();

		public ExtendedGroupHeaderBand()
		{
			BeforePrint += ExtendedGroupHeaderBand_BeforePrint;
		}

		public List<string> GroupFieldsNames
		{
			get
			{
				// Built once on first read, so Report must already be set, and later changes to
				// the report's groupings are not picked up.
				if (_GroupFieldsNames == null)
				{
					_GroupFieldsNames = new List<string>();
					foreach (var band in Report.Bands)
					{
						// Names are added in band order, duplicates included; bands with a lower
						// Level than this one are skipped.
						if (band is DevExpress.XtraReports.UI.GroupHeaderBand && (band as DevExpress.XtraReports.UI.GroupHeaderBand).Level >= this.Level)
						{
							foreach (var groupField in (band as DevExpress.XtraReports.UI.GroupHeaderBand).GroupFields)
							{
								_GroupFieldsNames.Add(groupField.FieldName);
							}
						}
					}
				}
				return _GroupFieldsNames;
			}

			set
			{
				_GroupFieldsNames = value;
			}
		}

		private void ExtendedGroupHeaderBand_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			List<XR_GroupHeaderSummaryCell> SummaryCellList = new List<XR_GroupHeaderSummaryCell>();
			RecurseFindXR_GroupHeaderSummaryCell(SummaryCellList, this);

			DataRow row = null;
			// Without a DataRowView current row there is nothing to group on, so no cell is filled
			// and the style counter does not advance.
			if (Report.GetCurrentRow() as System.Data.DataRowView != null)
			{
				row = (Report.GetCurrentRow() as System.Data.DataRowView).Row;
			}

			if (row == null)
			{
				return;
			}

			if (SummaryCellList.Count > 0)
			{
				CurrentDataRows = new List<DataRow>();

				if (row != null)
				{
					// Fields ending in _cf are left out of both this check and the filter below;
					// any other grouping field missing from the table stops the report with an
					// exception.
					if (!GroupFieldsNames.Where(p => !p.EndsWith("_cf")).All(p => row.Table.Columns.Contains(p))) throw new Common.Exceptions.iKsorisException("Niepoprawne pole grupowania - jedno z pól grupowania nie występuje w danych");
					// Scans the whole table for rows that match the current row in every grouping
					// field. For example, with fields A and B and a current row of A=1, B=2, only
					// rows with A=1 and B=2 are kept.
					var rows = row.Table.AsEnumerable().Where(rekord => GroupFieldsNames.Where(p => !p.EndsWith("_cf")).All(p => rekord[p].Equals(row[p])));
					CurrentDataRows = rows.ToList();
				}

				foreach (var cell in SummaryCellList)
				{
					// A cell bound to a column the table lacks shows a dash instead of a value.
					if (!row.Table.Columns.Contains(cell.DataField))
						cell.Text = "-";
					else
					{
						var t = row.Table.Columns[cell.DataField].DataType;
						var sFunc = cell.SummaryFunc;
						object result = null;
						// Only Int16, Int32, Int64, Decimal and Double columns are aggregated; for
						// any other type result stays null and the cell keeps its current text and
						// Tag.
						switch (Type.GetTypeCode(t))
						{
							case TypeCode.Int16:
								switch (sFunc)
								{
									case SummaryFunc.Sum:
										result = CurrentDataRows.Sum(rekord => rekord.Field<Int16>(cell.DataField));
										break;
									case SummaryFunc.Max:
										result = CurrentDataRows.Max(rekord => rekord.Field<Int16>(cell.DataField));
										break;
									case SummaryFunc.Min:
										result = CurrentDataRows.Min(rekord => rekord.Field<Int16>(cell.DataField));
										break;
									case SummaryFunc.Average:
										result = CurrentDataRows.Average(rekord => rekord.Field<Int16>(cell.DataField));
										break;
									case SummaryFunc.Count:
										// Count is the number of rows in the group, regardless of
										// the column's values.
										result = CurrentDataRows.Count;
										break;
								}
								break;

							case TypeCode.Int32:
								switch (sFunc)
								{
									case SummaryFunc.Sum:
										result = CurrentDataRows.Sum(rekord => rekord.Field<Int32>(cell.DataField));
										break;
									case SummaryFunc.Max:
										result = CurrentDataRows.Max(rekord => rekord.Field<Int32>(cell.DataField));
										break;
									case SummaryFunc.Min:
										result = CurrentDataRows.Min(rekord => rekord.Field<Int32>(cell.DataField));
										break;
									case SummaryFunc.Average:
										result = CurrentDataRows.Average(rekord => rekord.Field<Int32>(cell.DataField));
										break;
									case SummaryFunc.Count:
										result = CurrentDataRows.Count;
										break;
								}
								break;

							case TypeCode.Int64:
								switch (sFunc)
								{
									case SummaryFunc.Sum:
										// Reading Int64? here, as with decimal? below, lets Sum
										// skip DBNull values.
										result = CurrentDataRows.Sum(rekord => rekord.Field<Int64?>(cell.DataField));
										break;
									case SummaryFunc.Max:
										result = CurrentDataRows.Max(rekord => rekord.Field<Int64>(cell.DataField));
										break;
									case SummaryFunc.Min:
										result = CurrentDataRows.Min(rekord => rekord.Field<Int64>(cell.DataField));
										break;
									case SummaryFunc.Average:
										result = CurrentDataRows.Average(rekord => rekord.Field<Int64>(cell.DataField));
										break;
									case SummaryFunc.Count:
										result = CurrentDataRows.Count;
										break;
								}
								break;

							case TypeCode.Decimal:
								switch (sFunc)
								{
									case SummaryFunc.Sum:
										result = CurrentDataRows.Sum(rekord => rekord.Field<decimal?>(cell.DataField));
										break;
									case SummaryFunc.Max:
										result = CurrentDataRows.Max(rekord => rekord.Field<decimal>(cell.DataField));
										break;
									case SummaryFunc.Min:
										result = CurrentDataRows.Min(rekord => rekord.Field<decimal>(cell.DataField));
										break;
									case SummaryFunc.Average:
										result = CurrentDataRows.Average(rekord => rekord.Field<decimal>(cell.DataField));
										break;
									case SummaryFunc.Count:
										result = CurrentDataRows.Count;
										break;
								}
								break;

							case TypeCode.Double:
								switch (sFunc)
								{
									case SummaryFunc.Sum:
										result = CurrentDataRows.Sum(rekord => rekord.Field<double>(cell.DataField));
										break;
									case SummaryFunc.Max:
										result = CurrentDataRows.Max(rekord => rekord.Field<double>(cell.DataField));
										break;
									case SummaryFunc.Min:
										result = CurrentDataRows.Min(rekord => rekord.Field<double>(cell.DataField));
										break;
									case SummaryFunc.Average:
										result = CurrentDataRows.Average(rekord => rekord.Field<double>(cell.DataField));
										break;
									case SummaryFunc.Count:
										result = CurrentDataRows.Count;
										break;
								}
								break;
						}

						if (result != null)
						{
							// The raw aggregate is kept in Tag alongside the formatted text.
							cell.Tag = result;
							if (cell.SummaryFormat != string.Empty)
							{
								// SummaryFormat is a composite format string; for example,
								// "{0:N2}" turns a decimal result of 12.5 into "12.50".
								cell.Text = string.Format(cell.SummaryFormat, result);
							}
							else
							{
								cell.Text = result.ToString();
							}
						}
					}

				}
			}

			// Alternating styles require every grouping field, including the _cf ones, to be a
			// column of the table.
			if (GroupFieldsNames.All(p => row.Table.Columns.Contains(p)))
			{
				if (Styles.EvenStyle != null || Styles.OddStyle != null)
				{
					if (printrow == null)
					{
						printrow = row;
					}
					// Only the names after the first two are compared; with two or fewer names the
					// counter never resets and styles alternate across the whole report.
					if (GroupFieldsNames.Count > 2)
					{
						// If any compared field differs from the previously printed row, the count
						// restarts, so the next header gets the even style again.
						if (!GroupFieldsNames.Skip(2).All(p => row.Table.Columns.Contains(p) && row[p].Equals(printrow[p])))
						{
							printcounter = 0;
						}
						if (!GroupFieldsNames.Skip(2).All(p => row[p].Equals(printrow[p])))
						{
							printcounter = 0;
						}
						printrow = row;
					}
				}
				// Counter values 0, 1, 2 give even, odd, even; if only one style is set, the other
				// parity leaves Styles.Style unchanged.
				if (Styles.EvenStyle != null && (printcounter % 2) == 0)
				{
					Styles.Style = Styles.EvenStyle;
				}
				else if (Styles.OddStyle != null && (printcounter % 2) != 0)
				{
					Styles.Style = Styles.OddStyle;
				}

				// Advances on every print that reaches this point, even when neither style is set.
				printcounter++;
			}
		}

		/// <summary>
		/// Depth-first walk of the band's control tree that appends each summary cell, including
		/// those nested in containers, in visit order.
		/// </summary>
		private void RecurseFindXR_GroupHeaderSummaryCell(List<XR_GroupHeaderSummaryCell> list, XRControl control)
		{
			foreach (XRControl item in control.Controls)
			{
				if (item is XR_GroupHeaderSummaryCell)
				{
					list.Add(item as XR_GroupHeaderSummaryCell);
				}

				if (item.Controls.Count > 0)
				{
					RecurseFindXR_GroupHeaderSummaryCell(list, item);
				}
			}
		}
	}
}
