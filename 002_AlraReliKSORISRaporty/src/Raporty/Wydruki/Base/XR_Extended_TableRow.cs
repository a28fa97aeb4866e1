using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    /// <summary>
    /// Klasa reprezentująca wiersz w tabeli
    /// </summary>
    public class XR_Extended_TableRow : XRTableRow
    {
        /// <summary>
        /// Dopasowuje szerokość wynikową wiersza tabeli, do szerokości max tabeli przez rozmiar jednego wskazanego komórki
        /// </summary>
        /// <param name="columnName" value=" XRTableRow.Name"></param>
        /// <param name="minWidth" value="Min. szerokość komórki wynikowej"></param>
        public void SetColumnFill(string columnName, int minWidth = 0)
        {
            // Every cell whose name does not match adds to the fixed width. If several cells share
            // the name, the last one found is stretched, and the earlier ones are counted as
            // neither fixed nor stretched.
            float widh = 0;
            XRTableCell fillCell = null;
            foreach (XRTableCell cell in Cells)
            {
                if (cell.Name == columnName)
                {
                    fillCell = cell;
                    continue;
                }
                widh += cell.WidthF;
            }

            // Nothing changes when no cell matches or the row is not yet in a table.
            if (fillCell != null&& Table!=null)
            {
                // Example: table 500 and fixed cells 300 give a fill cell of 200. Fixed cells of
                // 480 leave 20, which is not above a minWidth of 50, so the cell gets 50 and the
                // row exceeds the table.
                if (Table.WidthF - widh <= minWidth)
                    fillCell.WidthF = minWidth;
                else
                    fillCell.WidthF = Table.WidthF - widh;
            }
        }

        /// <summary>
        /// Dopasowuje szerokość wynikową wiersza tabeli, do szerokości max tablicy rozciągając wszystkie wskazane komórki 
        /// </summary>
        /// <param name="columnsNames">Lista XRTableRow.Name</param>
        /// <param name="minWidth" value="Min. szerokość komórki wynikowej"></param>
        public void SetColumnFill(List<string> columnsNames, int minWidth = 0)
        {
            // Widths of cells not named in the list are summed as fixed width. A null list throws
            // on the first cell.
            float widh = 0;
            List<XRTableCell> fillCells = new List<XRTableCell>();
            foreach (XRTableCell cell in Cells)
            {
                if (columnsNames.Contains(cell.Name))
                {
                    fillCells.Add(cell);
                    continue;
                }
                widh += cell.WidthF;
            }

            if (fillCells.Count > 0 && Table != null)
            {
                // The free space is split evenly. Example: table 500 and fixed cells 300 with two
                // fill cells give 100 each.
                float columnWidth = (Table.WidthF - widh) / fillCells.Count;
                foreach (var fillCell in fillCells)
                {
                    // Each share is clamped to minWidth, so the row can end up wider than the
                    // table.
                    if (columnWidth <= minWidth)
                        fillCell.WidthF = minWidth;
                    else
                        fillCell.WidthF = columnWidth;
                }
            }
        }
    }
}
