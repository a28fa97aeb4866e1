/*
 * A Label with a single border and the system tooltip colours. SearchString is another name for
 * its Text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.Tools.Forms.DGV
{
    /// <summary>
    /// Pole z tekstem szybkiego wyszukiwania, pokazywane nad siatką (Forms.DataGridView).
    /// </summary>
    public class SearchField : Label
    {
        public SearchField()
        {
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public string SearchString
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
