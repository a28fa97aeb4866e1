/*
 * Pairs a filter type with its settings object and keeps a snapshot of those settings so they can
 * be restored. CreateSettingsForType picks the settings class for a type. SaveDefaultSettings
 * copies the current display, group, required and visibility values, plus some type-specific data,
 * into the Reset* properties, and Reset copies them back. SaveDefaultSettings must therefore run
 * before Reset for the restore to mean anything.
 */
using DevExpress.XtraPrinting;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters
{
	public class FilterInformation
	{
		public FILTER_TYPE FilterType { get; set; }

		public BaseSettings Settings { get; set; }

		/// <summary>
		/// Leaves FilterType at its default and Settings null; SaveDefaultSettings and Reset both
		/// dereference Settings, so it must be assigned before either is called.
		/// </summary>
		public FilterInformation()
		{

		}

		public FilterInformation(FILTER_TYPE type, BaseSettings settings)
		{
			FilterType = type;
			Settings = settings;
		}

		/// <summary>
		/// Builds a fresh settings object that matches the type instead of taking one from the
		/// caller.
		/// </summary>
		public FilterInformation(FILTER_TYPE type)
		{
			FilterType = type;
			Settings = CreateSettingsForType(type);
		}

		public static BaseSettings CreateSettingsForType(FILTER_TYPE type)
		{
			switch (type)
			{
				case FILTER_TYPE.MULTISELECTFILTER:
					return new MultiSelectFilterSettings();
				case FILTER_TYPE.COMBOFILTER:
					return new ComboFilterSettings();
				case FILTER_TYPE.TEXTSEARCHFILTER:
					return new TextSearchFilterSettings();
				case FILTER_TYPE.TEXTFILTER:
					return new BaseSettings();
				case FILTER_TYPE.NUMERICRANGEFILTER:
					return new NumericRangeFilterSettings();
				case FILTER_TYPE.SLOWNIKI:
					return new SlownikiFilterSettings();
				case FILTER_TYPE.ZAKRES_DAT_PELNY:
					return new DateRangeFilterSettings();
				case FILTER_TYPE.DATA:
					return new DateFilterSettings();
				case FILTER_TYPE.ZAKRES_GODZIN:
					return new TimeFilterSettings();
				case FILTER_TYPE.BASE_OBJECT_FILTER:
					return new BaseObjectFilterSettings();
                case FILTER_TYPE.KONTRAHENT_ZGODY:
                    return new KontrahentZgodyFilterSettings();
				// Types not listed here, such as ZAKRES_DAT_PELNY_WYMAGANY or WYDRUK_WLASNY, fall
				// back to a plain BaseSettings, the same as TEXTFILTER.
				default:
					return new BaseSettings();
			}
		}

		public void SaveDefaultSettings()
		{
			Settings.ResetAlwaysVisible = Settings.AlwaysVisible;
			Settings.ResetGroup = Settings.Group;
			Settings.ResetGroupDisplayName = Settings.GroupDisplayName;
			Settings.ResetRequired = Settings.Required;
			Settings.ResetDisplayName = Settings.DisplayName;
			if (FilterType == FILTER_TYPE.MULTISELECTFILTER)
			{
				(Settings as MultiSelectFilterSettings).ResetData = (Settings as MultiSelectFilterSettings).Data;
				(Settings as MultiSelectFilterSettings).ResetMultiple = (Settings as MultiSelectFilterSettings).Multiple;
			}
			// Tested on the settings' runtime class rather than on FilterType, so date-range
			// settings passed in through the two-argument constructor are snapshotted whatever
			// type they are paired with.
			if (Settings is DateRangeFilterSettings)
			{
				(Settings as DateRangeFilterSettings).Reset_SQL = (Settings as DateRangeFilterSettings).SQL;
				(Settings as DateRangeFilterSettings).Reset_SQL_Od = (Settings as DateRangeFilterSettings).SQL_Od;
				(Settings as DateRangeFilterSettings).Reset_SQL_Do = (Settings as DateRangeFilterSettings).SQL_Do;
			}
		}

		public void Reset()
		{
			try {
				Settings.AlwaysVisible = Settings.ResetAlwaysVisible;
				Settings.Group = Settings.ResetGroup;
				Settings.GroupDisplayName = Settings.ResetGroupDisplayName;
				Settings.Required = Settings.ResetRequired;
				Settings.DisplayName = Settings.ResetDisplayName;
				if (FilterType == FILTER_TYPE.MULTISELECTFILTER)
				{
					(Settings as MultiSelectFilterSettings).Data = (Settings as MultiSelectFilterSettings).ResetData;
					(Settings as MultiSelectFilterSettings).Multiple = (Settings as MultiSelectFilterSettings).ResetMultiple;
				}
				// Custom-print settings restore themselves through their own Reset;
				// SaveDefaultSettings takes no snapshot for them.
				if (FilterType == FILTER_TYPE.WYDRUK_WLASNY && Settings is WydrukWlasnyFilterSettings)
				{
					(Settings as WydrukWlasnyFilterSettings).Reset();
				}
				if (Settings is DateRangeFilterSettings)
				{
					(Settings as DateRangeFilterSettings).SQL = (Settings as DateRangeFilterSettings).Reset_SQL;
					(Settings as DateRangeFilterSettings).SQL_Od = (Settings as DateRangeFilterSettings).Reset_SQL_Od;
					(Settings as DateRangeFilterSettings).SQL_Do = (Settings as DateRangeFilterSettings).Reset_SQL_Do;
				}
			}
			catch
			{
				// Logs the failing filter's name and rethrows, so callers still receive the
				// original exception.
				Console.WriteLine(Settings.DisplayName);
				throw;
			}
		}
	}
}
