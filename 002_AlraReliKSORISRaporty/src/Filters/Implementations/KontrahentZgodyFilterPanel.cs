/*
 * Shows one consent as a filter row: setting Zgoda puts its Nazwa on the label and its Tresc in
 * the tooltip. Wartosci reads and writes the three-state checkbox, and each edit of that checkbox
 * raises ValueChanged.
 */
using DevExpress.XtraEditors;
using AlraRel.iKSORIS.Common;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class KontrahentZgodyFilterPanel : XtraUserControl
    {
        public delegate void ValueChangedDelegate();
        /// <summary>
        /// Declared with new, so it hides the inherited ValueChanged, and the checkbox handler
        /// raises only this one.
        /// </summary>
        new public event ValueChangedDelegate ValueChanged;

        private Zgoda _Zgoda;
        public Zgoda Zgoda
        {
            get { return _Zgoda; }
            set
            {
                _Zgoda = value;
                // A null value is still stored but leaves the label text and tooltip as they were.
                if (value != null)
                {
                    this.labelSlownikNazwa.Text = _Zgoda.Nazwa;
                    this.labelSlownikNazwa.ToolTip = _Zgoda.Tresc;
                }
            }
        }

        /// <summary>
        /// Can be Indeterminate as well, because the checkbox allows the grayed state.
        /// </summary>
        public CheckState Wartosci
        {
            get
            {
                return cbZgoda.CheckState;
            }

            set
            {
                cbZgoda.CheckState = value;
            }
        }

        public KontrahentZgodyFilterPanel() : base()
        {
            InitializeComponent();
        }

        private void devBindableMultiComboBox1_EditValueChanged(object sender, System.EventArgs e)
        {
            if (ValueChanged != null) ValueChanged();
        }
    }
}
