/*
 * Keeps a static registry of report filters: standard filter descriptions keyed by name, named
 * groups of those names, and lists of current and available filter instances. Both lookups reset
 * each matched description before returning it. Group lookups use an explicit name list when one
 * exists and otherwise match on each description's own group setting. StandardFiltersInformation
 * must be assigned before either lookup runs, because both read it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.Views.Grid;
using Newtonsoft.Json.Linq;
using AlraRel.Tools;
using DevExpress.XtraGrid;
using System.Runtime.InteropServices;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    public static partial class FilterManager
    {
        /// <summary>
        /// Win32 call that suspends drawing of the given window; passing IntPtr.Zero releases the
        /// lock.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool LockWindowUpdate(IntPtr hWndLock);

        public static List<string> CurrentFiltersNames
        {
            get
            {
                // Builds a new list sorted by name on every read, so editing the result does not
                // change CurrentFilters.
                return CurrentFilters.OrderBy(f => f.Name).Select(f => f.Name).ToList();
            }
        }

        private static bool _Initialized = false;

        /// <summary>
        /// Maps a group name to an ordered list of filter names; a group listed here takes
        /// precedence over matching by Settings.Group.
        /// </summary>
        private static Dictionary<string,List<string>> _FilterGroups = new Dictionary<string, List<string>>();

        public static XtraScrollableControl FilterPanelControl;

        public static Dictionary<string, FilterInformation> StandardFiltersInformation { get; private set; }

        private static Dictionary<string, BaseFilter> _FilterInstances = new Dictionary<string, BaseFilter>();

        private static int _BeginUpdateCounter = 0;

        public static FilterInformation GetStandardFilterInformation(string name)
        {
            if (StandardFiltersInformation.ContainsKey(name))
            {
                var filter = StandardFiltersInformation[name];
                filter.Reset();
                return filter;
            }
            return null;
        }
        public static Dictionary<string, FilterInformation> GetStandardFilterInformationByGroup(string groupname)
        {
            Dictionary<string, FilterInformation> results = new Dictionary<string, FilterInformation>();
            // Explicit group: results follow the listed order, names without a description are
            // logged and skipped, and a name listed twice makes Add throw.
            if (_FilterGroups.ContainsKey(groupname))
            {
                foreach (var filtername in _FilterGroups[groupname])
                {
                    if (StandardFiltersInformation.ContainsKey(filtername))
                    {
                        StandardFiltersInformation[filtername].Reset();
                        results.Add(filtername, StandardFiltersInformation[filtername]);
                    }
                    else
                    {
                        Console.WriteLine("Nie znaleziono filtra z grupy:" + groupname + ", " + filtername);
                    }
                }
            }
            else
            {
                // Fallback: includes every description whose Settings.Group equals groupname
                // exactly, so an unknown group yields an empty dictionary.
                foreach (var filter in StandardFiltersInformation.Where(f => f.Value.Settings.Group==groupname))
                {
                    filter.Value.Reset();
                    results.Add(filter.Key, filter.Value);
                }
            }
            return results;
        }
        public static List<BaseFilter> CurrentFilters { get; set; } = new List<BaseFilter>();

        public static List<BaseFilter> AvailableFilters { get; set; } = new List<BaseFilter>();
    }
}
