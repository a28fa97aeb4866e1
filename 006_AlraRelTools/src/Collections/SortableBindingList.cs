/*
 * Adds column sorting to BindingList so that a bound grid can sort by any property. ApplySortCore
 * reorders the underlying list in place with a stable sort, records the property and direction,
 * and raises one Reset change so bound controls redraw. CompareItems lets a pair of
 * ISortableObject items decide their own order; in all other cases CompareValues orders by
 * IComparable or by string form. RemoveSortCore only clears the sorted state and leaves the items
 * in their sorted order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.Tools.Collections
{
    /// <summary>
    /// Obiekt, który dla wybranych właściwości sam ustala kolejność w SortableBindingList.
    /// </summary>
    public interface ISortableObject
    {
        /// <summary>
        /// Returning true makes the list call Compare for that property instead of comparing the
        /// property values.
        /// </summary>
        bool HasSpecificComparer(string propertyName);

        /// <summary>
        /// Porównanie z y dla właściwości propertyName, już z uwzględnieniem kierunku.
        /// </summary>
        int Compare(ISortableObject y, string propertyName, ListSortDirection sortDirection);
    }

    /// <summary>
    /// BindingList sortowana przez powiązaną siatkę (kliknięcie nagłówka kolumny). Elementy
    /// ISortableObject mogą porównywać się same; pozostałe właściwości porównywane są przez
    /// IComparable wartości, null przed wartością.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _IsSorted;
        private ListSortDirection _SortDirection;
        private PropertyDescriptor _SortProperty;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _IsSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _SortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _SortProperty; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Sorting works on the inner List<T> directly. If the list was built over another
            // IList type, the cast fails and the call returns without sorting or changing the sort
            // state.
            List<T> items = Items as List<T>;
            if (items == null)
                return;

            Comparison<T> comparison = (x, y) => CompareItems(x, y, prop, direction);
            // Sortowanie stabilne: elementy równe zachowują dotychczasową kolejność.
            List<KeyValuePair<int, T>> indexed = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < items.Count; i++)
                indexed.Add(new KeyValuePair<int, T>(i, items[i]));
            // List.Sort is not stable, so ties are broken by the original index. For example, two
            // equal rows at positions 2 and 5 keep 2 before 5.
            indexed.Sort((a, b) =>
            {
                int result = comparison(a.Value, b.Value);
                return result != 0 ? result : a.Key.CompareTo(b.Key);
            });
            // Items are written back into the inner list rather than through BindingList's
            // SetItem, so no per-item change events fire; the single Reset at the end covers them
            // all.
            for (int i = 0; i < items.Count; i++)
                items[i] = indexed[i].Value;

            _SortProperty = prop;
            _SortDirection = direction;
            _IsSorted = true;
            // Reset with index -1 tells bound controls to read the whole list again.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            // The last direction is kept but is no longer reported once IsSortedCore is false.
            _IsSorted = false;
            _SortProperty = null;
        }

        private static int CompareItems(T x, T y, PropertyDescriptor prop, ListSortDirection direction)
        {
            ISortableObject sx = x as ISortableObject;
            // Both items must implement ISortableObject, but only x decides whether the property
            // has its own comparer. Its Compare gets the direction and is not negated here.
            if (sx != null && y is ISortableObject && sx.HasSpecificComparer(prop.Name))
            {
                return sx.Compare((ISortableObject)y, prop.Name, direction);
            }

            int result = CompareValues(prop.GetValue(x), prop.GetValue(y));
            // Descending order negates the result; for example, 1 becomes -1. With this, nulls
            // come first in ascending order and last in descending order.
            return direction == ListSortDirection.Ascending ? result : -result;
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null)
                return b == null ? 0 : -1;
            if (b == null)
                return 1;
            if (a is IComparable)
                return ((IComparable)a).CompareTo(b);
            // Values that are not IComparable are compared by their ToString text with
            // Comparer.Default, which uses the current culture.
            return Comparer.Default.Compare(a.ToString(), b.ToString());
        }
    }
}
