using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    /// <summary>
    /// Klasa reprezentująca kontrolkę tabelaryczną 
    /// </summary>
    public class XR_Extended_Table : XRTable
    {
        #region public
        /// <summary>
        /// Metoda pomocnicza - tworzy jeden wiersz z jedną kolumną z komórkami o gotowej zawartości 
        /// </summary>
        /// <param name="cell">Komórka z gotową zawartością</param>
        /// <returns></returns>
        public XRTableCell AddSimpleCell(XRTableCell cell)
        {
            // Each call adds a new single-cell row, so cells stack vertically in the order they
            // are added.
            XRTableRow row = new XRTableRow();
            row.Cells.Add(cell);
            Rows.Add(row);
            return cell;
        }

        /// <summary>
        /// Metoda pomocnicza - tworzy jeden wiersz z jedną kolumną z komórkami o gotowej zawartości 
        /// </summary>
        /// <param name="cells">Lista komórek z gotową zawartością</param>
        public void AddSimpleCellRange(List<XRTableCell> cells)
        {
            // The list order becomes the row order. An empty list adds no rows.
            foreach (var c in cells)
            {
                AddSimpleCell(c);
            }
        }

        /// <summary>
        /// Metoda pomocnicza - tworzy jeden wiersz z jedną kolumną z zadaną komórką 
        /// </summary>
        /// <param name="control">Kontrolka do umieszczenia w komórce tabeli</param>
        public XRTableCell AddSimpleCell(XRControl control)
        {
            // The control is wrapped in a new cell, and the cell is returned so the caller can
            // adjust its size or style.
            XRTableRow row = new XRTableRow();
            XRTableCell cell = new XRTableCell();
            cell.Controls.Add(control);
            row.Cells.Add(cell);
            Rows.Add(row);
            return cell;
        }
        #endregion
    }
}
