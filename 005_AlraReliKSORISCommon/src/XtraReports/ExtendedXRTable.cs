/*
 * Report table that adds each cell as its own new row, so the cells stack in a single column.
 */
using System.Collections.Generic;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Common.XtraReports
{
    public class ExtendedXRTable : XRTable
    {
        public XRTableCell AddSimpleCell(XRTableCell cell)
        {
            XRTableRow row = new XRTableRow();
            row.Cells.Add(cell);
            this.Rows.Add(row);
            return cell;
        }

        public void AddSimpleCellRange(List<XRTableCell> cells)
        {
            foreach (XRTableCell cell in cells)
            {
                this.AddSimpleCell(cell);
            }
        }

        /// <summary>
        /// Wraps the control in a new cell before adding it as a one-cell row, and returns the cell
        /// so the caller can set its size or style.
        /// </summary>
        public XRTableCell AddSimpleCell(XRControl control)
        {
            XRTableRow row = new XRTableRow();
            XRTableCell cell = new XRTableCell();
            cell.Controls.Add(control);
            row.Cells.Add(cell);
            this.Rows.Add(row);
            return cell;
        }
    }
}
