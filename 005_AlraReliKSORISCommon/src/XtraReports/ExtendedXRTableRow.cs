/*
 * Report table row that can stretch one named cell to fill the table width the other cells leave
 * free.
 */
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Common.XtraReports
{
    public class ExtendedXRTableRow : XRTableRow
    {
        
        public void SetColumnFill(string columnName)
        {
            XRTableCell fillCell = null;
            float widthSum = 0;
            
            foreach (XRTableCell c in this.Cells)
            {
                
                if (c.Name == columnName)
                {
                    fillCell = c;
                }
                else
                {
                    widthSum += c.WidthF;
                }
            }

            // For a table 500 wide whose other cells are 120 and 80, the named cell gets 300. If
            // no cell has that name, or the row has no table, the widths stay as they are.
            if (fillCell != null && this.Table != null)
            {
                fillCell.WidthF = this.Table.WidthF - widthSum;
            }
        }
    }
}
