/*
 * Builds and refreshes the report filters shown in the filter panel. GetFilter reuses or creates
 * one filter control per name in the shared _FilterInstances cache and reapplies its settings.
 * UpdateFilters rebuilds AvailableFilters (every filter not switched off) and CurrentFilters (the
 * visible subset), then repopulates the panel. GetFilterData and UpdateValuesJSON walk the visible
 * filters to write or load values, and BeginUpdate/EndUpdate bracket panel changes with a nesting
 * counter.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters
{
	public static partial class FilterManager
	{
		private static BaseFilter GetFilter(string name, FilterInformation information)
		{
			BaseFilter result = null;
			if (_FilterInstances.ContainsKey(name))
			{
				result = _FilterInstances[name];
			}

			// With no explicit information the name must be one of the standard filters, otherwise
			// adding it is refused; this runs even for a cached instance.
			if (information == null)
			{
				if (!StandardFiltersInformation.ContainsKey(name))
				{
					throw new iKsorisException($"Nie można dodać filtra bez określenia jego ustawień oraz typu - {name}");
				}
				information = StandardFiltersInformation[name];
			}

			if (information.FilterType == FILTER_TYPE.UNDEFINED)
			{
				throw new iKsorisException($"Nie można dodać filtra bez określenia jego typu - {name}");
			}

			// Only a name seen for the first time gets a new control; later calls reuse the cached
			// instance as it is.
			if (result == null)
			{
				switch (information.FilterType)
				{
					case FILTER_TYPE.MULTISELECTFILTER:
						result = new MultiSelectFilter();
						break;
					case FILTER_TYPE.COMBOFILTER:
						result = new ComboFilter();
						break;
					case FILTER_TYPE.NUMERICRANGEFILTER:
						result = new NumericRangeFilter();
						break;
					case FILTER_TYPE.TEXTSEARCHFILTER:
						result = new TextSearchFilter();
						break;
					case FILTER_TYPE.TEXTFILTER:
						result = new TextFilter();
						break;
					case FILTER_TYPE.ZAKRES_DAT_PELNY:
					case FILTER_TYPE.ZAKRES_DAT_PELNY_WYMAGANY:
						result = new DateRangeFilter();
						break;
					case FILTER_TYPE.DATA:
						result = new DateFilter();
						break;
					case FILTER_TYPE.ZAKRES_GODZIN:
						result = new TimeFilter();
						break;
					case FILTER_TYPE.POLA_GRUPOWANIA:
						result = new PolaGrupowaniaFilter();
						break;
					case FILTER_TYPE.POLA_GRUPOWANIA_PIVOT:
						result = new PolaGrupowaniaPivotFilter();
						break;
					case FILTER_TYPE.POLE_SZCZEGOLOW:
						result = new PoleSzczegolowFilter();
						break;
					case FILTER_TYPE.ADDITIONALFIELDS_BOOL:
						result = new AdditionalFieldsBooleanFilter();
						break;
					case FILTER_TYPE.SLOWNIKI:
						result = new SlownikiFilter();
						break;
					case FILTER_TYPE.KONTRAHENT_ZGODY:
						result = new KontrahentZgodyFilter2();
						break;
					case FILTER_TYPE.BASE_OBJECT_FILTER:
						result = new BaseObjectFilter();
						break;
					case FILTER_TYPE.WYDRUK_PIVOT:
						result = new WydrukPivotFilter();
						break;
					case FILTER_TYPE.WYDRUK_WLASNY:
						result = new WydrukWlasnyFilter();
						break;
					case FILTER_TYPE.ZAIKS:
						result = new ZAIKSFilter();
						break;
					default:
						throw new iKsorisException($"Nieznany typ filtra - {name}", "FilterManager::getFilter");
				}
				_FilterInstances.Add(name, result);
			}

			// Applied on every call, cached or new, so a second call with the same name swaps in
			// the new settings and reruns UpdateSettings on the existing control.
			result.DataName = name;
			result.FilterType = information.FilterType;
			result.Settings = information.Settings;
			result.UpdateSettings();

			return _FilterInstances[name];
		}

		public static void UpdateFilters(Dictionary<string, FilterInformation> filtry, List<string> domyslneFiltry)
		{
			AlraRel.Tools.Testing.TestTimer.Start();

			try
			{
				// Paired with EndUpdate in finally so the update counter stays balanced even when
				// a filter fails to build.
				BeginUpdate();
				CurrentFilters.Clear();
				AvailableFilters.Clear();

				Console.WriteLine("Czyszczenie:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

				foreach (KeyValuePair<string, FilterInformation> item in filtry)
				{
					BaseFilter filter = GetFilter(item.Key, item.Value);

					// Filters that mark themselves Wylaczony during UpdateSettings, for example a
					// field list that came back empty, are left out entirely.
					if (filter != null && !filter.Wylaczony)
					{
						AvailableFilters.Add(filter);
					}
				}

				Console.WriteLine("Petla:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

				// OrderByDescending is a stable sort, so required filters move to the front while
				// each group keeps the dictionary's enumeration order.
				AvailableFilters = AvailableFilters.OrderByDescending(bf => bf.Settings.Required).ToList();

				Console.WriteLine("Sortowanie:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

				CurrentFilters.AddRange(AvailableFilters);

				Console.WriteLine("Dodanie do current:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

				// A filter stays visible only if it is listed as a default, is required, or is
				// always visible; the rest remain available but hidden.
				CurrentFilters.RemoveAll((f) => !domyslneFiltry.Contains(f.Name) && !f.Settings.Required && !f.Settings.AlwaysVisible);

				Console.WriteLine("Usunięcie domyślnie wyłączonch:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

				if (FilterPanelControl != null)
				{
					ClearLayoutControl();

					Console.WriteLine("Czyszczenie layout control:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

					List<FilterItem> list = new List<FilterItem>();
					foreach (BaseFilter filter in AvailableFilters)
					{
						if (filter.Item == null)
						{
							filter.Item = new FilterItem();
							filter.Item.Filter = filter;
							filter.Item.Dock = DockStyle.Top;
						}
						filter.Item.Dock = DockStyle.Top;
						// Hidden filters still get an item in the panel, just with Visible false.
						filter.Item.Visible = CurrentFilters.Contains(filter);
						// Inserting at index 0 reverses the list; WinForms docks the last control
						// in a collection first, so the first available filter ends up at the top
						// of the panel.
						list.Insert(0, filter.Item);
						filter.Item.UpdateItem();
					}

					Console.WriteLine("Utworzenie kolejki:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());

					if (FilterPanelControl != null)
					{
						FilterPanelControl.Controls.AddRange(list.ToArray());
					}

					Console.WriteLine("Wstawienie do controlki:" + AlraRel.Tools.Testing.TestTimer.GetMiliSecondsFromLast());
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				EndUpdate();
			}
		}

		public static void CheckRequired()
		{
			foreach (BaseFilter filter in CurrentFilters)
			{
				filter.CheckRequired();
			}
		}

		public static FilterData GetFilterData()
		{
			FilterData filters = new FilterData();
			// Iterates AvailableFilters rather than CurrentFilters to keep the required-first
			// order, and skips disabled filters; each filter adds its own entries to the shared
			// FilterData.
			foreach (BaseFilter filter in AvailableFilters.Where((f) => CurrentFilters.Contains(f) && f.Enabled))
			{
				filter.GetFilterData(filters);
			}
			return filters;
		}

		public static void UpdateValuesJSON(Newtonsoft.Json.Linq.JObject values)
		{
			// Unlike GetFilterData, disabled filters still receive values here.
			foreach (BaseFilter filter in AvailableFilters.Where((f) => CurrentFilters.Contains(f)))
			{
				Console.WriteLine(filter.Settings.DisplayName);
				filter.UpdateValuesJSON(values);
				Console.WriteLine(filter.Settings.DisplayName);
			}
		}

		public static void BeginUpdate()
		{
			if (FilterPanelControl == null)
			{
				return;
			}
			// Only the outermost call suspends layout and locks window redraw; nested calls just
			// count.
			if (_BeginUpdateCounter == 0)
			{
				FilterPanelControl.SuspendLayout();
				LockWindowUpdate(FilterPanelControl.Handle);
			}
			_BeginUpdateCounter++;
		}

		public static void EndUpdate()
		{
			if (FilterPanelControl == null)
			{
				return;
			}
			// Calls beyond the matching BeginUpdates are ignored, and the zero handle releases the
			// redraw lock once the count returns to zero.
			if (_BeginUpdateCounter > 0)
			{
				_BeginUpdateCounter--;
				if (_BeginUpdateCounter == 0)
				{
					LockWindowUpdate(IntPtr.Zero);
					FilterPanelControl.ResumeLayout();
				}
			}
		}
	}
}
