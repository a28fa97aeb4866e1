using System;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace AlraRel.DevExpressTools.Grid
{
    /// <summary>
    /// Widok z co najwyżej jednym wybranym wierszem: SelectedItem to obiekt wiersza z fokusem
    /// (null, gdy brak wierszy), a zmiana fokusu zgłasza SelectedItemChanged.
    /// </summary>
    public class SingleOrNoSelectionBindableGridView : GridView, ISelectableGridView
    {
        public SingleOrNoSelectionBindableGridView() : this(null) { }
        public SingleOrNoSelectionBindableGridView(GridControl grid) : base(grid) { SingleSelection.Attach(this, e => SelectedItemChanged?.Invoke(this, e)); }
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
        public object SelectedItem { get { return SingleSelection.Get(this); } set { SingleSelection.Set(this, value); } }
        public object SelectedDetail { get; set; }
    }

    /// <summary>
    /// Wersja pasmowa (banded) widoku z pojedynczym wyborem.
    /// </summary>
    public class SingleOrNoSelectionBindableBandedGridView : BandedGridView, ISelectableGridView
    {
        public SingleOrNoSelectionBindableBandedGridView() : this(null) { }
        public SingleOrNoSelectionBindableBandedGridView(GridControl grid) : base(grid) { SingleSelection.Attach(this, e => SelectedItemChanged?.Invoke(this, e)); }
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
        public object SelectedItem { get { return SingleSelection.Get(this); } set { SingleSelection.Set(this, value); } }
        public object SelectedDetail { get; set; }
    }

    static class SingleSelection
    {
        /// <summary>
        /// Każda zmiana fokusu zgłasza nowy SelectedItem.
        /// </summary>
        public static void Attach(ColumnView view, Action<SelectedItemChangedEventArgs> raise)
        {
            view.FocusedRowChanged += (s, e) => raise(new SelectedItemChangedEventArgs { Item = Get(view) });
        }

        public static object Get(ColumnView view)
        {
            return view.RowCount == 0 ? null : view.GetFocusedRow();
        }

        /// <summary>
        /// Ustawia fokus na wierszu z podanym obiektem; obiekt spoza listy nie zmienia fokusu.
        /// </summary>
        public static void Set(ColumnView view, object item)
        {
            for (int i = 0; i < view.RowCount; i++)
            {
                if (Equals(view.GetRow(i), item))
                {
                    view.FocusedRowHandle = i;
                    return;
                }
            }
        }
    }
}
