using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    /// <summary>
    /// Element panelu filtrów: etykieta z nazwą filtra i panel, w którym leży kontrolka filtra
    /// (filtr.Parent.Parent to ten element).
    /// </summary>
    public class FilterItem : XtraUserControl
    {
        private Label labelNazwa;
        private SimplePanel panelFiltr;
        private BaseFilter _Filter;

        public FilterItem()
        {
            labelNazwa = new Label();
            labelNazwa.Dock = DockStyle.Left;
            labelNazwa.Width = 180;
            labelNazwa.TextAlign = ContentAlignment.MiddleLeft;

            panelFiltr = new SimplePanel();
            panelFiltr.Dock = DockStyle.Fill;
            panelFiltr.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

            Padding = new Padding(2);
            Controls.Add(panelFiltr);
            Controls.Add(labelNazwa);
        }

        public BaseFilter Filter
        {
            get { return _Filter; }
            set
            {
                panelFiltr.Controls.Clear();
                _Filter = value;
                if (_Filter != null)
                {
                    _Filter.Dock = DockStyle.Fill;
                    panelFiltr.Controls.Add(_Filter);
                }
                UpdateItem();
            }
        }

        /// <summary>
        /// Nazwa filtra (z gwiazdką dla wymaganych), pogrubiona gdy filtr jest ustawiony; wysokość
        /// elementu wg minimalnej wysokości filtra.
        /// </summary>
        public void UpdateItem()
        {
            if (_Filter == null)
                return;

            labelNazwa.Text = _Filter.FullName + (_Filter.Settings.Required ? " *" : string.Empty);
            labelNazwa.Font = new Font(labelNazwa.Font, _Filter.IsSet() ? FontStyle.Bold : FontStyle.Regular);
            Height = Math.Max(_Filter.MinimumSize.Height, 23) + Padding.Vertical;
        }
    }
}
