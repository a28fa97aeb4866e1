/*
 * Holds paging state: current page, page size, item total, derived page count and the filter to
 * apply. TotalPages is recomputed only when TotalItems is set, using the page size at that moment,
 * so set ItemsOnPage first.
 */
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Database
{
    public class Pager<T>
    {
        private int _CurrentPage = 1;
        public int CurrentPage
        {
            get { return _CurrentPage; }
            set
            {
                // A page past the end falls back to the first page; with 3 pages, 5 becomes 1.
                if (value > TotalPages) _CurrentPage = 1;
                else _CurrentPage = value;
            }
        }

        private int _TotalPages = 1;
        public int TotalPages
        {
            get { return _TotalPages; }
            set
            {
                _TotalPages = value;
            }
        }

        private int _TotalItems = 1;
        public int TotalItems
        {
            get { return _TotalItems; }
            set
            {
                _TotalItems = value;
                // Ceiling division: 2500 items at 1000 per page give 2 here, then 3 because 500
                // remain.
                TotalPages = TotalItems / ItemsOnPage;
                if (TotalItems % ItemsOnPage > 0) { TotalPages++; }
            }
        }

        private int _ItemsOnPage = 1000;
        public int ItemsOnPage
        {
            get { return _ItemsOnPage; }
            set
            {
                _ItemsOnPage = value;
            }
        }

        private DBFilterData _Filter;
        public DBFilterData Filter
        {
            get { return _Filter; }
            set { _Filter = value; }
        }
    }
}
