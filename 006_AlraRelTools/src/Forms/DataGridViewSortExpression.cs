/*
 * Pairs a grid column name with two sort strings. DataGridView uses the entry whose ColumnName
 * matches and writes AscSortExpression or DescSortExpression to the bound BindingSource.Sort or
 * DataView.Sort, depending on the direction.
 */
namespace AlraRel.Tools.Forms
{
    // definicja sortowania
    public class DataGridViewSortExpression
    {

        #region Fields
        private string _ColumnName;
        private string _AscSortExpression;
        private string _DescSortExpression;


        #endregion


        #region Properties
        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }

        public string AscSortExpression
        {
            get { return _AscSortExpression; }
            set { _AscSortExpression = value; }
        }

        public string DescSortExpression
        {
            get { return _DescSortExpression; }
            set { _DescSortExpression = value; }
        }



        #endregion
    }
}
